using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

// The engine stand-in keeps its objects and time in static state
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AudioTests
{
    [Fact]
    public void MasterVolumeGoesThroughTheMixerInDecibelsAndClipsChange()
    {
        Engine.Unload();
        GameObject holder = new GameObject("AudioManager");
        holder.SetActive(false);
        AudioMixer mixer = new AudioMixer(AudioManager.MASTER_MIXER_VOLUME);
        AudioSource music = holder.AddComponent<AudioSource>();
        AudioManager audioManager = holder.AddComponent<AudioManager>();
        typeof(AudioManager).GetField("audioMixer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(audioManager, mixer);
        typeof(AudioManager).GetField("musicSource", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(audioManager, music);
        holder.SetActive(true);

        AudioManager.SetMasterMixerVolume(0.5f);
        Assert.Equal(0.5f, AudioManager.GetMasterMixerVolume(), 4);
        AudioManager.SetMasterMixerVolume(0f);
        mixer.GetFloat(AudioManager.MASTER_MIXER_VOLUME, out float decibels);
        Assert.Equal(-80f, decibels);
        Assert.Equal(0.0001f, AudioManager.GetMasterMixerVolume(), 6);

        AudioClip song = new AudioClip { name = "Song" };
        AudioManager.ChangeAudioClip(song);
        Assert.Same(song, music.clip);
        Assert.True(music.isPlaying);
    }
}
