using FenveFen;
using RateMePlugin;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class SceneFlowTests
{
    static void RegisterScene(string name)
    {
        SceneManager.RegisterBuilder(name, () => new GameObject(name + "Object"));
    }

    [Fact]
    public void SwitchingLoadsTheNewSceneAndKeepsOnlyDontDestroyOnLoadObjects()
    {
        Engine.Reset();
        RegisterScene("MainMenu");
        RegisterScene("LevelSelectScene");
        SceneManager.LoadScene("MainMenu");
        Object.DontDestroyOnLoad(new GameObject("Kept"));

        SceneLoader.Instance.SwitchToScene(Scenes.LevelSelectScene);
        Engine.Step(1f);

        Assert.Equal("LevelSelectScene", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("LevelSelectSceneObject"));
        Assert.Null(GameObject.Find("MainMenuObject"));
        Assert.NotNull(GameObject.Find("Kept"));
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
    }

    [Fact]
    public void RateMeSceneFollowsTheFinalBattleOnlyWhenEnabled()
    {
        Engine.Reset();
        RegisterScene("FinalBattle");
        RegisterScene("LevelSelectScene");
        SceneManager.LoadScene("FinalBattle");

        RateMeOffer.ShowRateUsEnable(false);
        SceneLoader.Instance.SwitchToScene(Scenes.LevelSelectScene);
        Engine.Step(1f);
        Assert.Equal("LevelSelectScene", SceneManager.GetActiveScene().name);

        SceneLoader.Instance.SwitchToScene(Scenes.FinalBattle);
        Engine.Step(1f);
        RateMeOffer.ShowRateUsEnable(true);
        SceneLoader.Instance.SwitchToScene(Scenes.LevelSelectScene);
        Engine.Step(1f);
        Assert.Equal("RateMeScene", SceneManager.GetActiveScene().name);

        Assert.True(PointerInput.Tap(GameObject.Find("RateMePanel")));
        Engine.Step(1f);
        Assert.Equal("LevelSelectScene", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("LevelSelectSceneObject"));
    }

    [Fact]
    public void PoolHandsOutInactiveObjectsAndGrows()
    {
        Engine.Reset();
        GameObject prefab = new GameObject("Smoke") { isAsset = true };
        Engine.BeginBuild();
        PoolManager manager = new GameObject("PoolManager").AddComponent<PoolManager>();
        manager.pools.Add(new Pool { name = "Smoke", prefab = prefab, count = 1 });
        Engine.EndBuild();

        Pool pool = PoolManager.GetPoolByName("Smoke");
        GameObject first = pool.GetPooledObject();
        Assert.False(first.activeSelf);
        first.SetActive(true);
        GameObject second = pool.GetPooledObject();
        Assert.False(second.activeSelf);
        Assert.NotSame(first, second);
        Assert.Equal(2, manager.transform.childCount);

        first.SetActive(false);
        Assert.Same(first, pool.GetPooledObject());
    }

    [Fact]
    public void FirstStartGivesTwoHundredFiftyCoinsOnce()
    {
        Engine.Reset();
        new GameObject("MainMenu", typeof(MainMenuController));
        Assert.Equal(250, PlayerPrefs.GetInt("HaveMoney"));

        PlayerPrefs.SetInt("HaveMoney", 40);
        new GameObject("MainMenu", typeof(MainMenuController));
        Assert.Equal(40, PlayerPrefs.GetInt("HaveMoney"));
    }
}
