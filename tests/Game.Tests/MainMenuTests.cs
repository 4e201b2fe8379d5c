/*
 * Plays the main menu from a fresh start. The first test watches the music, title tilt, logo
 * animation, narration, bullets and the chase on the menu, which restarts from the left once a run
 * ends. The second checks that Play reaches the bridge with each kept manager present exactly
 * once.
 */
using System.Linq;
using OBTAVEL;
using Spine.Unity;
using UnityEngine;
using Xunit;
using static Game.Tests.Player;

namespace Game.Tests
{
    public class MainMenuTests
    {
        [Fact]
        public void MenuOpensWithMusicNarrationAnimationsAndALoopingChase()
        {
            StartGame();
            Assert.Equal("MainMenu", Scene);
            Assert.Contains("playing: MainMenuMusic", Do("look"));
            Transform title = GameObject.Find("Title").transform;
            float start = Hero().position.x;
            Do("wait 2.5");
            Assert.NotEqual(0f, title.eulerAngles.z);
            Assert.Equal("Idle", GameObject.Find("Logo").GetComponent<SkeletonAnimation>().state.GetCurrent(0).Animation.Name);
            Assert.Contains("n-1_English", Do("look"));
            Assert.Contains(Object.FindObjectsOfType<BuletOnMenu>(), b => b.gameObject.activeSelf);
            float chased = Hero().position.x;
            // The chaser covers over 5 units in 2.5 seconds.
            Assert.True(chased > start + 5);
            Do("wait 8");
            // The first run is over and a new pair runs on from the start.
            float again = Hero().position.x;
            // Eight seconds on, its x has fallen back below the earlier mark, so a new run began
            // from the start. One more second moves it over 2 units again.
            Assert.True(again < chased);
            Do("wait 1");
            Assert.True(Hero().position.x > again + 2);
        }

        /// <summary>
        /// Single fails the test unless the menu holds exactly one MainMenuDog.
        /// </summary>
        static Transform Hero() => Object.FindObjectsOfType<MainMenuDog>().Single().transform;

        [Fact]
        public void PlayGoesToTheBridgeAndTheKeptObjectsLiveOnOnce()
        {
            StartGame();
            // A second tap while the first one's fade runs (it clears every tween) still gets there.
            Do("tap Play");
            Do("tap Play");
            Do("wait 1");
            Assert.Equal("LevelSelectScene", Scene);
            // After the scene load, each kept object type is counted; Single requires exactly one
            // to be left.
            Assert.Single(Object.FindObjectsOfType<NoDestroyOnLoad>());
            Assert.Single(Object.FindObjectsOfType<LevelManager>());
            Assert.Single(Object.FindObjectsOfType<SkinsManager>());
            Assert.Null(GameObject.Find("Logo"));
        }
    }
}
