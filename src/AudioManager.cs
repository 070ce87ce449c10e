/*
 * Plays game audio through one persistent AudioManager reached via the static instance. The
 * generic source plays single clips and one-shots, while PlayCrossAudio starts three layered clips
 * together and Update then fades the two extra layers toward targets set by SetVolume1Animated and
 * SetVolume2Animated. Each layer moves linearly at 1/TransitionLength per second, so with the
 * defaults layer one fades fully in 0.5 seconds and layer two in 2 seconds.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    [Header("Reference")]
    [SerializeField] AudioSource sourceGeneric;

    [SerializeField] AudioSource sourceCrossPlay1;
    [SerializeField] AudioSource sourceCrossPlay2;

    [Header("Debug")]
    [SerializeField] [ReadOnly] float volume0;
    [SerializeField] [ReadOnly] float volume1;
    [SerializeField] [ReadOnly] float volume2;

    [SerializeField] [ReadOnly] float targetVolume0;
    [SerializeField] [ReadOnly] float targetVolume1;
    [SerializeField] [ReadOnly] float targetVolume2;

    [Header("Parameter crossplay")]
    [SerializeField] [ReadOnly] float TransitionLength1 = 0.5f;
    [SerializeField] [ReadOnly] float TransitionLength2 = 2f;

    private void Awake()
    {
        // The first instance is kept and survives scene loads; any later copy, such as one in a
        // scene that is loaded again, destroys its whole GameObject so only one keeps playing.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void Update()
    {
        if(volume1 < targetVolume1)
        {
            // The step is capped at the target so it never overshoots; e.g. with deltaTime 0.1 the
            // step is 0.2, so a volume of 0.9 heading for 1 lands on exactly 1.
            volume1 = Mathf.Min(volume1 + (1 / TransitionLength1) * Time.deltaTime, targetVolume1);
        }
        else if(volume1 > targetVolume1)
        {
            volume1 = Mathf.Max(volume1 - (1 / TransitionLength1) * Time.deltaTime, targetVolume1);
        }
        // This is written every frame, so setting this source's volume directly elsewhere is
        // overwritten; change the targets through the setters instead.
        sourceCrossPlay1.volume = volume1;

        if (volume2 < targetVolume2)
        {
            volume2 = Mathf.Min(volume2 + (1 / TransitionLength2) * Time.deltaTime, targetVolume2);
        }
        else if (volume2 > targetVolume2)
        {
            volume2 = Mathf.Max(volume2 - (1 / TransitionLength2) * Time.deltaTime, targetVolume2);
        }
        sourceCrossPlay2.volume = volume2;
    }

    public void Play(AudioClip clip)
    {
        sourceGeneric.Stop();
        sourceGeneric.clip = clip;
        sourceGeneric.Play();
    }

    public void Stop()
    {
        sourceGeneric.Stop();
    }

    public void PlayOneShot(AudioClip clip, float volumeScale = 1.0f)
    {
        // The assigned clip keeps playing and this clip is layered on top, scaled by volumeScale.
        sourceGeneric.PlayOneShot(clip, volumeScale);
    }

    /// <summary>
    /// All three sources start together so the layers stay in sync; the extra layers start silent
    /// and their volumes and targets are reset so Update does not fade them back in.
    /// </summary>
    public void PlayCrossAudio(AudioClip clip0, AudioClip clip1, AudioClip clip2)
    {
        sourceGeneric.clip = clip0;
        sourceCrossPlay1.clip = clip1;
        sourceCrossPlay2.clip = clip2;

        sourceGeneric.volume = 1.0f;
        sourceCrossPlay1.volume = 0.0f;
        sourceCrossPlay2.volume = 0.0f;

        sourceGeneric.Play();
        sourceCrossPlay1.Play();
        sourceCrossPlay2.Play();

        volume1 = 0.0f;
        volume2 = 0.0f;
        targetVolume1 = 0.0f;
        targetVolume2 = 0.0f;
    }

    public void StopCrossAudio()
    {
        sourceGeneric.Stop();
        sourceCrossPlay1.Stop();
        sourceCrossPlay2.Stop();
    }

    /// <summary>
    /// Only the target changes here; Update reaches it over the next frames, and a later call
    /// during a fade turns the fade around from the current volume.
    /// </summary>
    public void SetVolume1Animated(float v)
    {
        targetVolume1 = v;
    }

    public void SetVolume2Animated(float v)
    {
        targetVolume2 = v;
    }
}
