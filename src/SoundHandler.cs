/*
 * Plays sound effects through a fixed pool of AudioSource channels created in Start, sending each
 * clip to the first idle channel with a slightly randomised pitch.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundHandler : MonoBehaviour
{
    public static SoundHandler instance;

    [SerializeField]
    private AudioSource musicSource;

    [SerializeField]
    private int channelsAmount = 10;
    private List<AudioSource> soundSources = new List<AudioSource>();

    [SerializeField]
    private AudioClip[] dogAudios;

    [SerializeField]
    private AudioClip sfx_button;

    private void Start()
    {
        instance = this;

        for (int i = 0; i < channelsAmount; i++)
        {
            var newSource = gameObject.AddComponent<AudioSource>();
            soundSources.Add(newSource);
        }
    }

    #region Play

    /// <summary>
    /// If every channel is busy, the clip is silently dropped. pitchPower widens the random pitch
    /// range from 0.85–1.15 to 0.6–1.4.
    /// </summary>
    public void PlayClip(AudioClip clip, bool pitchPower = false)
    {
        foreach (var item in soundSources)
        {
            if (!item.isPlaying)
            {
                item.clip = clip;

                if (pitchPower)
                    item.pitch = UnityEngine.Random.Range(0.6f, 1.4f);
                else
                    item.pitch = UnityEngine.Random.Range(0.85f, 1.15f);

                item.Play();
                return;
            }
        }
    }

    public void PlayButton()
    {
        PlayClip(sfx_button);
    }

    public void PlayDogSound()
    {
        // Picks a random dog clip with the wider pitch range. The int Range excludes Length, so
        // the index stays in bounds.
        PlayClip(dogAudios[UnityEngine.Random.Range(0, dogAudios.Length)], true);
    }

    #endregion
}
