/*
 * Each play call makes a child GameObject with its own AudioSource, starts it and records it in
 * sources under the sound's key. Update and StopLoopSound destroy that object and drop its record,
 * so a looping sound lasts until it is stopped by its source or by its Sounds key.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays each sound on an AudioSource of its own, panned by the sound's world x against the game
/// camera. Finished one-shot sources are removed.
/// </summary>
public class SoundController : MonoBehaviour
{
    public static SoundController instance;
    /// <summary>
    /// One clip per Sounds member, in the enum's order.
    /// </summary>
    public AudioClip[] clips;

    /// <summary>
    /// Keys are Sounds names or clip names and may repeat; there is one entry per live source.
    /// </summary>
    private List<KeyValuePair<string, AudioSource>> sources = new List<KeyValuePair<string, AudioSource>>();

    void Awake()
    {
        instance = this;
    }

    public AudioSource PlaySound(Sounds sound, float volume = 1f, bool loop = false, float x = 0f)
    {
        // clips must hold an entry at each enum value, or this index throws.
        return Play(sound.ToString(), clips[(int)sound], volume, loop, x);
    }

    public AudioSource PlaySound(AudioClip clip, bool loop = false, float x = 0f)
    {
        return Play(clip.name, clip, 1f, loop, x);
    }

    public AudioSource PlaySound(AudioClip[] clips, bool loop = false, float x = 0f)
    {
        // The int Range excludes its top, so any clip can be picked; an empty array fails on the
        // index.
        return PlaySound(clips[Random.Range(0, clips.Length)], loop, x);
    }

    public AudioSource PlayLoopSound(Sounds sound, bool loop, float x)
    {
        return PlaySound(sound, 1f, loop, x);
    }

    public AudioSource PlayLoopSound(AudioClip clip, bool loop, float x)
    {
        return PlaySound(clip, loop, x);
    }

    public void PlaySoundCustomPitch(Sounds sound, float pitch)
    {
        PlaySound(sound).pitch = pitch;
    }

    public void StopLoopSound(AudioSource source)
    {
        // Dropping the record before Destroy keeps Update from reading a destroyed source.
        sources.RemoveAll(s => s.Value == source);
        source.Stop();
        Destroy(source.gameObject);
    }

    /// <summary>
    /// Stops every source playing that sound.
    /// </summary>
    public void StopLoopSound(Sounds sound)
    {
        // Iterates over a copy, since StopLoopSound removes from sources inside the loop.
        foreach (KeyValuePair<string, AudioSource> s in sources.ToArray())
        {
            if (s.Key == sound.ToString())
            {
                StopLoopSound(s.Value);
            }
        }
    }

    private AudioSource Play(string key, AudioClip clip, float volume, bool loop, float x)
    {
        GameObject go = new GameObject(key);
        go.transform.SetParent(transform, false);
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        if (World.instance != null)
        {
            Camera cam = World.instance.gameCamera;
            // With camera x 0, size 5 and aspect 2, the half width is 10, so a sound at x 5 pans
            // 0.5 and one at x 15 clamps to 1.
            source.panStereo = Mathf.Clamp((x - cam.transform.position.x) / (cam.orthographicSize * cam.aspect), -1f, 1f);
        }
        source.Play();
        sources.Add(new KeyValuePair<string, AudioSource>(key, source));
        return source;
    }

    void Update()
    {
        // Sources no longer playing, such as finished one-shots, are destroyed here.
        foreach (KeyValuePair<string, AudioSource> s in sources.ToArray())
        {
            if (!s.Value.isPlaying)
            {
                StopLoopSound(s.Value);
            }
        }
    }
}
