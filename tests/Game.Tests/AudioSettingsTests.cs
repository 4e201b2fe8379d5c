/*
 * Checks that starting a second music track stops the first. After five simulated seconds, only
 * one AudioSource on the AudioController object still plays, and its clip is the new track.
 */
using OBTAVEL;
using UnityEngine;
using Xunit;

public class AudioSettingsTests
{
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
}
