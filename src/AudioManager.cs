/*
 * Keeps one persistent AudioManager whose static methods control the mixer's master volume and the
 * background music source. Awake registers the first instance, destroys later duplicates and keeps
 * the survivor across scene loads. The volume setters and getters convert between a 0–1 linear
 * slider value and the decibels the mixer expects. Every static method reads the registered
 * instance, so an AudioManager must have run Awake before any of them is called.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    public static readonly string MASTER_MIXER_VOLUME = "Master Volume";

    private static AudioManager instance;
    public static AudioManager Instance {

        get {
            return instance; 
        }
    }

    [SerializeField]
    private AudioMixer audioMixer;

    [SerializeField]
    private AudioSource musicSource;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;    // No queremos que destruya el AudioManager si no lo elimina nadie
        }

        // Only the registered instance reaches this line, so it alone survives scene changes.
        DontDestroyOnLoad(gameObject);
    }

    public static void SetMasterMixerVolume(float linearNormalizedValue)
    {
        instance.audioMixer.SetFloat(MASTER_MIXER_VOLUME,LinearToDecibel(linearNormalizedValue));
    }

    public static float GetMasterMixerVolume()
    {
        float value;

        // Output parameters are useful in C# instead of tuples because of garbage collector
        instance.audioMixer.GetFloat(MASTER_MIXER_VOLUME, out value);

        return DecibelToLinear(value);
    }

    private static float LinearToDecibel(float linearValue)
    {
        // Inputs at or below Mathf.Epsilon map to -80 dB and skip Log10, which would give negative
        // infinity for zero.
        float dB = -80f;

        if (linearValue > Mathf.Epsilon)
        {
            // For example, 0.5 gives 20 × log10(0.5) ≈ -6.02 dB, and inputs above 1 are clamped to
            // 0 dB.
            dB = 20f * Mathf.Log10(Mathf.Clamp01(linearValue));
        }

        return dB;
    }

    private static float DecibelToLinear(float decibelValue)
    {
       // Inverse of LinearToDecibel: -6.02 dB gives about 0.5, and -80 dB gives 0.0001.
       return Mathf.Clamp01(Mathf.Pow(10f, decibelValue / 20f));
    }

    internal static void PlayBackgroundMusic(AudioClip backgroundMusic, float delay = 0)
    {
        Instance.musicSource.clip = backgroundMusic;
        Instance.musicSource.PlayDelayed(delay);
    }

    public static void ChangeAudioClip(AudioClip newSong){
        Instance.musicSource.clip = newSong;
        Instance.musicSource.Play();
    }

}
