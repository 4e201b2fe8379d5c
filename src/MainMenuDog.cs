/*
 * Runs one hero dog in the menu cutscene. Each activation hooks the Spine events, loops a run on
 * track 0 and a fire animation on track 1, and picks a random body skin and gun. Every Fire event
 * from the animation spawns a muzzle flash and a bullet from pools named after the player type, as
 * long as the dog is left of x = 9. Unity calls OnEnable before Start, so the first activation is
 * set up in Start, once the singletons are fetched; later reactivations are set up in OnEnable.
 * Instance points at the most recently enabled dog.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using OBTAVEL;
using OBTAVEL.Audio;

public class MainMenuDog : MonoBehaviour
{
    public static MainMenuDog Instance;

    [SerializeField] PlayerControl.PlayerType playerType;
    [SerializeField] SkeletonAnimation dogAnimation;
    [SerializeField] float randomRotation;
    [SerializeField] GunInHero gun;
    [SerializeField] AudioSource audSrc;

    MainMenuKatScene mainMenuKatScene;

    Pool bulets;
    Pool firePool;

    private float minTime, maxTime;

    private DG.Tweening.Tween tween;
    private GameObject shotObj;
    private bool isEndScene = false,isFirstStart = true;

    private SkinsManager skinsManager;

    void Start()
    {
        mainMenuKatScene = MainMenuKatScene.Instance;
        skinsManager = SkinsManager.Instance;

        minTime = mainMenuKatScene.MinTimeOnShot;
        maxTime = mainMenuKatScene.MaxTimeOnShot;
        // Pool names are built from the enum name, so a player type named X needs pools called
        // XBulet and XFire.
        bulets = PoolManager.GetPoolByName(playerType.ToString() + "Bulet");
        firePool = PoolManager.GetPoolByName(playerType.ToString() + "Fire");

        if(isFirstStart)
        {
            Init();
            isFirstStart = false;
            RandomBodySkin();
            RandomGun();
        }
    }

    void OnEnable()
    {
        Instance = this;

        if (!isFirstStart)
        {
            Init();
            RandomBodySkin();
            RandomGun();
        }
    }

    void OnDisable()
    {
        // After SceneEnd the handlers are already removed, so this branch is skipped and the tween
        // is left running.
        if (!isEndScene)
        {
            dogAnimation.state.Complete -= State_Complete;
            dogAnimation.state.Event -= State_Event;
            TweenController.TweenKill(tween);
        }
    }

    void Init()
    {
        dogAnimation.state.Complete += State_Complete;
        dogAnimation.state.Event += State_Event;
        SetIdeRunAnimation();
    }

    public void SceneEnd()
    {
        isEndScene = true;
        dogAnimation.state.Complete -= State_Complete;
        dogAnimation.state.Event -= State_Event;
    }
    void SetIdeRunAnimation()
    {
        dogAnimation.state.SetAnimation(0, "RunBottom", true);
        dogAnimation.state.SetAnimation(1, "MenuFire", true);
    }

    void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        if(e.Data.Name == "Fire")
        {
            // 9 is a world x limit; past it the dog keeps animating but spawns nothing.
            if(transform.position.x < 9)
            {
                Shot();
            }
        }
    }
    void State_Complete(TrackEntry trackEntry)
    {
        if (trackEntry.animation.name == "MenuFire")
        {
            // Hides the flash spawned by the most recent Shot each time a MenuFire track
            // completes.
            shotObj.SetActive(false);
        }
    }   

    void CheckShot()
    {
        float time = Random.Range(minTime, maxTime);
        tween = DG.Tweening.DOVirtual.DelayedCall(time, () =>
        {
            if (transform.position.x < 9)
            {
                ShotStart();
            }
        });
    }

    void ShotStart()
    {
        dogAnimation.state.SetAnimation(1, "MenuFire", false);
    }

    void Shot()
    {
        AudioController.PlayStream(audSrc, LanguageAudio.GetSoundByName("Blaster_Fire"), false);
        audSrc.volume = 0.2f;
        
        shotObj = firePool.GetPooledObject();
        GameObject buletObj = bulets.GetPooledObject();
        // The bullet and the flash appear at the same point, 4 units right of and 3.2 units above
        // the dog's pivot.
        Vector3 buletPos = new Vector3(transform.position.x + 4.00f, transform.position.y + 3.20f, transform.position.z);
        Vector3 fireEffPos = new Vector3(transform.position.x + 4.00f, transform.position.y + 3.20f, transform.position.z);

        shotObj.transform.position = fireEffPos;
        buletObj.transform.position = buletPos;
        buletObj.transform.eulerAngles = RandomRotation();

        shotObj.SetActive(true);
        buletObj.SetActive(true);
    }

    Vector3 RandomRotation()
    {
        // Uses the float overload, so the tilt is any angle from -randomRotation to randomRotation
        // + 1 degrees; for example, 10 gives -10 to 11.
        return new Vector3(0, 0, Random.Range(-randomRotation, randomRotation + 1));
    }

    void RandomBodySkin()
    {
        // The integer Random.Range excludes the upper bound, so ids run from 0 to 5, and bodySkins
        // needs at least six entries.
        int id = Random.Range(0, 6);
        string skinName = skinsManager.bodySkins[id];

        dogAnimation.skeleton.SetSkin(skinName);
    }

    void RandomGun()
    {
        // Gun ids are likewise 0 to 5 for this player type.
        int id = Random.Range(0, 6);
        gun.ChangeGun(playerType, id);
    }
}
