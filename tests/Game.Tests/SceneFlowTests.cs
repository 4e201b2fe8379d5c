/*
 * Two checks on a freshly reset world: a named pool hands out inactive objects, adds a new child
 * when every pooled object is active, and hands back one that was deactivated; and creating a
 * MainMenuController grants 250 coins on a fresh install but leaves a saved balance alone.
 */
using UnityEngine;
using Xunit;

public class SceneFlowTests
{
    [Fact]
    public void PoolHandsOutInactiveObjectsAndGrows()
    {
        Engine.Reset();
        GameObject prefab = new GameObject("Smoke") { isAsset = true };
        Engine.BeginBuild();
        PoolManager manager = new GameObject("PoolManager").AddComponent<PoolManager>();
        manager.pools.Add(new Pool { name = "Smoke", prefab = prefab, count = 1 });
        Engine.EndBuild();

        // The pool is found by the name it was registered under in the build above.
        Pool pool = PoolManager.GetPoolByName("Smoke");
        GameObject first = pool.GetPooledObject();
        Assert.False(first.activeSelf);
        first.SetActive(true);
        GameObject second = pool.GetPooledObject();
        Assert.False(second.activeSelf);
        Assert.NotSame(first, second);
        // One object from count plus the one grown on demand gives two children under the manager.
        Assert.Equal(2, manager.transform.childCount);

        first.SetActive(false);
        // Deactivating returns the object to the pool, so it is reused instead of growing a third.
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
