/*
 * Three settings-dialog tests driven through the statically imported Player commands. The first
 * keeps PlayerPrefs in a temp file so the sound and vibration toggles can be checked again after a
 * reset and a fresh boot. The second boots with Spanish as the system language and checks the play
 * label, the narration clip and a lower music volume. The third closes the dialog by tapping
 * outside it.
 */
using System.IO;
using System.Linq;
using OBTAVEL;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Player;

namespace Game.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SoundAndVibrationTogglesSwitchClicksAndVibrationOffAndAreKept()
        {
            StartGame();
            // A file-backed store lets the toggles outlive Engine.Reset; the finally block returns
            // PlayerPrefs to memory and deletes the file.
            string file = Path.GetTempFileName();
            PlayerPrefs.FilePath = file;
            try
            {
                Do("tap Settings");
                Do("tap VibroToggle");
                // The count is taken after vibration is switched off, so any click vibration would
                // show as an increase.
                int vibrations = Vibration.Count;
                Do("tap SoundsToggle");
                Assert.Equal(vibrations, Vibration.Count);
                Assert.Contains("Button - Click (muted)", Do("look"));

                Engine.Reset();
                // The new world is pointed at the same file before booting, so it reads the
                // settings saved above.
                PlayerPrefs.FilePath = file;
                Start.Program.Boot();
                Do("tap Settings");
                Assert.Contains("Button - Click (muted)", Do("look"));
                Assert.False(GameSettings.IsSoundsEnabled());
                // After reloading, sounds are disabled while the toggle is on, so on means muted.
                Assert.True(GameObject.Find("SoundsToggle").GetComponent<Toggle>().isOn);
                Do("tap VibroToggle");
                vibrations = Vibration.Count;
                Do("tap SoundsToggle");
                // With vibration switched back on, the click from the sound toggle adds exactly
                // one vibration.
                Assert.Equal(vibrations + 1, Vibration.Count);
                Assert.True(GameSettings.IsSoundsEnabled());
            }
            finally { PlayerPrefs.FilePath = null; File.Delete(file); }
        }

        [Fact]
        public void PlayLabelVoiceAndMusicVolumeFollowTheLanguage()
        {
            StartGame();
            // The English music volume is read first as the baseline for the Spanish boot.
            float englishMusic = AudioController.GetStreamVolume(StreamGroup.MUSIC);
            Engine.Reset();
            // Set between the reset and the boot so the boot picks up Spanish.
            Application.systemLanguage = SystemLanguage.Spanish;
            Start.Program.Boot();
            Do("wait 2.5");
            string look = Do("look");
            Assert.Contains("texts: Jugar", look);
            Assert.Contains("n-1_Spanish", look);
            // A sound with no voice in the language keeps its own name.
            Assert.Equal("Blaster_Fire", Object.FindObjectsOfType<MainMenuDog>().Single().GetComponent<AudioSource>().clip.name);
            Assert.True(AudioController.GetStreamVolume(StreamGroup.MUSIC) < englishMusic);
        }

        [Fact]
        public void DialogClosesWhenTheBlockerIsTapped()
        {
            StartGame();
            Do("tap Settings");
            Assert.Contains("SoundsToggle", Do("look"));
            Do("tap Blocker");
            Do("wait 0.5");
            Assert.DoesNotContain("SoundsToggle", Do("look"));
            // The blocker is no longer found in the scene at all.
            Assert.Null(GameObject.Find("Blocker"));
        }
    }
}
