/*
 * Plays a clip at a transform's position on a new object of its own. A one-shot is destroyed once
 * the clip's length has passed, while a looping sound stays until something else destroys it.
 */
using UnityEngine;

public static class SoundManager
{
    public static void PlaySound(AudioClip clip, float volume, bool loop, Transform at)
    {
        var go = new GameObject("Sound");
        go.transform.position = at.position;
        var source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.Play();
        if (!loop)
            Object.Destroy(go, clip.length);
    }
}
