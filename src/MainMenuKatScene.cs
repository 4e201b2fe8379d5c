/*
 * Loops an endless chase on the menu. Each cycle picks a random hero and a random monster, places
 * them at the start, moves both to the end x, and after a pause hides them and starts again. It
 * also exposes the shot timing and bullet speed that the dogs and bullets read in their Start. The
 * singleton is assigned in Awake so that those reads find it.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class MainMenuKatScene : MonoBehaviour
{
    public static MainMenuKatScene Instance;

    [SerializeField] GameObject[] dogs;
    [SerializeField] SkeletonAnimation[] monstersAnimation;
    [SerializeField] Transform startPosition, endPosition;
    [SerializeField] float distanceOnHeroAndMonster;
    [SerializeField] float moveSpeed;
    [SerializeField] float cycleRestartTime;
    [SerializeField] Ease easing;
    [SerializeField] float minTimeOnShot, maxTimeOnShot;
    [SerializeField] float buletsSpeed;


    public float MinTimeOnShot { get { return minTimeOnShot; } }
    public float MaxTimeOnShot { get { return maxTimeOnShot; } }
    public float BuletsSpeed { get { return buletsSpeed; } }

    private SkeletonAnimation selectDogAnimation;

    private SkinsManager skinsManager;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        skinsManager = SkinsManager.Instance;
        CheckCycle();
    }

    void CheckCycle()
    {
        // The integer Random.Range excludes the length, so any element can be picked; an empty
        // array would fail here.
        int heroID = UnityEngine.Random.Range(0, dogs.Length);
        int monsterID = UnityEngine.Random.Range(0, monstersAnimation.Length);
        GameObject hero = dogs[heroID];
        GameObject monster = monstersAnimation[monsterID].gameObject;

        Vector3 monsterSpawnPos = new Vector3(startPosition.position.x, startPosition.position.y, startPosition.position.z);
        // The hero spawns behind the monster; for example, a start x of 10 with distance 3 puts
        // the monster at 10 and the hero at 7.
        Vector3 dogSpawnPos = new Vector3(startPosition.position.x - distanceOnHeroAndMonster, startPosition.position.y, startPosition.position.z);

        monster.transform.position = monsterSpawnPos;
        hero.transform.position = dogSpawnPos;

        monster.SetActive(true);
        hero.SetActive(true);
        
        // With SetSpeedBased, moveSpeed is in units per second, so the hero, which has the longer
        // path, arrives after the monster.
        monster.transform.DOMoveX(endPosition.position.x, moveSpeed).SetSpeedBased(true).SetEase(easing);
        // Only the hero's arrival schedules the restart, which waits cycleRestartTime and then
        // recurses with a new random pair.
        hero.transform.DOMoveX(endPosition.position.x, moveSpeed).SetSpeedBased(true).SetEase(easing).OnComplete(() =>
        {
            DOVirtual.DelayedCall(cycleRestartTime, () =>
            {
                monster.SetActive(false);
                hero.SetActive(false);
                CheckCycle();
            });
        });
    }

    public void EndScene()
    {
        // Hands the end of the scene to whichever dog was enabled last.
        MainMenuDog.Instance.SceneEnd();
    }
}
