/*
 * Builds a row of upper platforms for the current world, each carrying a set of coins. Init picks
 * the platform pools and starts the MovePrefs loop. StartGener then places countPool platforms
 * under platfParent, end to end with interimDistance gaps. MovePrefs runs again every fixed
 * timestep and deactivates platforms that fall behind the camera. activePlatforms and
 * activePlatformControls are parallel lists: a platform and its FlyingPlatformControl are added
 * and removed together at the same index.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpWorldManager : MonoBehaviour {
    public static UpWorldManager Instance;

    /// <summary>
    /// Sets how many platforms StartGener places; no platforms are added after that call.
    /// </summary>
    [SerializeField] private int countPool;
    [SerializeField] private float interimDistance;

    [SerializeField] private GameObject[] junglePlatforms;
    [SerializeField] private GameObject[] winterPlatforms;
    [SerializeField] private GameObject[] desertPlatforms;
    [SerializeField] private GameObject[] volcanoPlatforms;

    PlayGroundControl playGroundControl;
    PoolManager poolManager;

    [SerializeField] private Transform platfParent;

    /// <summary>
    /// Gives the coin offsets from each platform's anchor point. The loop runs over the Y array's
    /// length, so the X array needs at least as many entries.
    /// </summary>
    [SerializeField] private float[] monetPositionsX;
    [SerializeField] private float[] monetPositionsY;

    Pool monetsPool;

    float endLeftPos;

    private List<FlyingPlatformControl> activePlatformControls = new List<FlyingPlatformControl>();
    private List<GameObject> activePlatforms = new List<GameObject>();

    /// <summary>
    /// Index 0 is the short platform pool and index 1 the long one.
    /// </summary>
    private Pool[] platformsPools = new Pool[2];

    private bool instEnabled = true;

    public bool  InstEnabled  {
        get  {
            return instEnabled;
        }

        set  {
            instEnabled = value;
        }
    }

    public float InterimDistance {
        get {
            return interimDistance;
        }
    }

    private void Awake() {
        Instance = this;
    }

    public void Init(LevelManager.WorldType worldType) {
        monetsPool = PoolManager.GetPoolByName("Monetka");
        endLeftPos = WorldManager.Instance.EndLeftPos;
        playGroundControl = PlayGroundControl.Instance;
        // The pools must exist before StartGener runs, because InstPlatf draws only from
        // platformsPools.
        InitializePools(worldType);
        MovePrefs();
    }
	
	void Start () {
    }

    private void InitializePools(LevelManager.WorldType worldType) {
        poolManager = PoolManager.instance;
        // Any other WorldType leaves both entries of platformsPools null.
        switch (worldType) {
            case LevelManager.WorldType.Jungle: DesignationPlatfroms(junglePlatforms);
                break;
            case LevelManager.WorldType.Winter: DesignationPlatfroms(winterPlatforms);
                break;
            case LevelManager.WorldType.Desert: DesignationPlatfroms(desertPlatforms);
                break;
            case LevelManager.WorldType.Volcano: DesignationPlatfroms(volcanoPlatforms);
                break;
        }
    }

    private void DesignationPlatfroms(GameObject[] needListPlatf) {
        // Each call registers two pools of 4 objects under fixed names, then fetches them back by
        // name.
        PoolManager.AddNewPool("ShortUpPlatforms", needListPlatf[0], 4);
        PoolManager.AddNewPool("LongUpPlatforms", needListPlatf[1], 4);
        platformsPools[0] = PoolManager.GetPoolByName("ShortUpPlatforms");
        platformsPools[1] = PoolManager.GetPoolByName("LongUpPlatforms");
    }

    public void StartGener(float startPosX) {
        // The row starts interimDistance ahead of startPosX.
        platfParent.position = new Vector3(startPosX + interimDistance, platfParent.position.y, platfParent.position.z);
        for (int i = 0; i < countPool; i++) {
            InstPlatf();
        }
    }

    void CheckPlatfInstPos(int i) {
        if (i == 0) {
            activePlatforms[i].transform.localPosition = new Vector3(0, 0, 0);
        }
        else {
            // Each platform starts at the previous platform's local x plus SprRendCount("x") plus
            // the gap; for example 0 + 6 + 2 = 8.
            float platfPosX = activePlatforms[i - 1].transform.localPosition.x + activePlatformControls[i-1].SprRendCount("x") + interimDistance;
            // The z offset of i*0.1 gives each platform its own depth.
            Vector3 posPlatf = new Vector3(platfPosX, 0, i*.1f);
            activePlatforms[i].transform.localPosition = posPlatf;
        }
    }

    public void MovePrefs() {
        // Culling happens only while the game is running, but the Invoke below reschedules the
        // call regardless, so the loop never ends.
        if (!playGroundControl.IsEndGame && !playGroundControl.IsPause()) {
            for (int i = 0; i < activePlatforms.Count; i++) {
                // A platform whose position is left of the camera x plus endLeftPos is hidden and
                // removed from both lists at the same index.
                if (activePlatforms[i].transform.position.x < CameraControl.Instance.transform.position.x + endLeftPos) {
                    GameObject obj = activePlatforms[i];
                    activePlatformControls.RemoveAt(i);
                    activePlatforms.RemoveAt(i);
                    obj.SetActive(false);
                }
            }
        }
        Invoke("MovePrefs", Time.fixedDeltaTime);
    }

    void InstPlatf() {
        // The int overload returns 0 or 1, so short and long platforms are equally likely.
        int poolIndex = UnityEngine.Random.Range(0,2);

        GameObject platf = platformsPools[poolIndex].GetPooledObject();
        activePlatforms.Add(platf);
        int currentIndex = activePlatforms.Count - 1;

        platf.transform.parent = platfParent;
        FlyingPlatformControl fpc = platf.GetComponent<FlyingPlatformControl>();
        activePlatformControls.Add(fpc);
        // The platform is positioned before activation, so it first appears at its final place.
        CheckPlatfInstPos(currentIndex);
        platf.SetActive(true);

        // Coins are placed from SprRendCount("x") and SprRendCount("y") minus 0.5. They are
        // children of the platform, so they move and deactivate with it.
        InstManyMonet(activePlatforms[currentIndex].transform, activePlatformControls[currentIndex].SprRendCount("x"), activePlatformControls[currentIndex].SprRendCount("y") - .5f);
    }

    /// <summary>
    /// The platfParent parameter hides the field of the same name; here it is the platform that
    /// gets the coins, not the row parent.
    /// </summary>
    void InstManyMonet (Transform platfParent, float startPosX, float startPosY) {
        for (int i = 0; i < monetPositionsY.Length; i++) {
            GameObject monet = monetsPool.GetPooledObject();
            monet.transform.parent = platfParent;
            // A z of -1 puts each coin in front of its platform.
            monet.transform.localPosition = new Vector3(startPosX + monetPositionsX[i], startPosY + monetPositionsY[i], -1);
            monet.SetActive(true);
        }
    }
}
