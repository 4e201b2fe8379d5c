using System.IO;
using FenveFen;
using OBTAVEL;
using OBTAVEL.Audio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AudioSettingsTests
{
    // The settings screen's Sounds toggle, as the scene holds it.
    static Toggle SoundsToggle()
    {
        Engine.BeginBuild();
        GameObject go = new GameObject("SoundsToggle");
        Toggle toggle = go.AddComponent<Toggle>();
        go.AddComponent<AudioToggle>().ToggleType = AudioToggle.Toggles.Sounds;
        Engine.EndBuild();
        return toggle;
    }

    [Fact]
    public void SoundsSwitchedOffStayOffAfterRestart()
    {
        Engine.Reset();
        string prefs = Path.GetTempFileName();
        PlayerPrefs.FilePath = prefs;
        try
        {
            Toggle toggle = SoundsToggle();
            Assert.False(toggle.isOn);
            toggle.isOn = true; // the player switches sounds off

            Engine.Reset();
            PlayerPrefs.FilePath = prefs;

            Assert.False(GameSettings.IsSoundsEnabled());
            Assert.True(SoundsToggle().isOn);
            PlayingSound click = AudioController.PlaySound("Button - Click");
            Engine.Frame();
            Assert.True(click.Source.mute);
            Assert.Equal(0f, click.Source.audibleVolume);
        }
        finally
        {
            PlayerPrefs.FilePath = null;
            File.Delete(prefs);
        }
    }

    [Fact]
    public void PlayMusicReplacesTheMusicThatPlays()
    {
        Engine.Reset();
        AudioController.PlayMusic("epic");
        Engine.Step(1f);
        AudioController.PlayMusic("ShopBacgroundMusic", null);
        Engine.Step(5f);

        Assert.False(AudioController.IsSoundPlaying("epic", StreamGroup.MUSIC));
        Assert.True(AudioController.IsSoundPlaying("ShopBacgroundMusic", StreamGroup.MUSIC));
        AudioSource[] playing = System.Array.FindAll(
            GameObject.Find("AudioController").GetComponents<AudioSource>(), s => s.isPlaying);
        Assert.Single(playing);
        Assert.Equal("ShopBacgroundMusic", playing[0].clip.name);
    }

    [Fact]
    public void VoiceClipIsTakenForTheCurrentLanguage()
    {
        Engine.Reset();
        Application.systemLanguage = SystemLanguage.Russian;
        AudioSource narrator = new GameObject("Narrator").AddComponent<AudioSource>();

        AudioController.PlayStream(narrator, LanguageAudio.GetSoundByName("n-6", true));

        Assert.Equal("n-6_Russian", narrator.clip.name);
        Assert.True(narrator.isPlaying);
        Assert.Equal("JetPack", LanguageAudio.GetSoundByName("JetPack", true).name);
    }
}
