/*
 * Plays named clips from the inspector-filled clips array on this object's own AudioSource. Awake
 * indexes the array by clip name; play reuses the current clip when its name matches, otherwise
 * looks it up, and returns false when none is found. stop(name) stops only if that clip is the one
 * playing.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class AudioGroup : MonoBehaviour
{
    private Dictionary<string, AudioClip> dClips;

    public AudioClip[] clips;

    public bool play(string clipName, bool isLoop = false)
    {
        AudioClip clip = audio.clip;
        if (clip == null || !clip.name.Equals(clipName))
        {
            clip = findClip(clipName);
        }
        return clip != null && play(clip, isLoop);
    }

    public bool stop(string clipName)
    {
        if (audio.isPlaying && clipName.Equals(audio.clip.name))
        {
            stop();
            return true;
        }
        return false;
    }

    public void stop()
    {
        audio.Stop();
    }

    private bool play(AudioClip clp, bool isLoop = false)
    {
        audio.clip = clp;
        bool result = audio.clip != null;
        if (result)
        {
            audio.loop = isLoop;
            audio.Play();
        }
        return result;
    }

    private AudioClip findClip(string clipName)
    {
        AudioClip res = null;
        if (dClips.TryGetValue(clipName, out res))
        {
            return res;
        }
        return null;
    }

    void Awake()
    {
        dClips = new Dictionary<string, AudioClip>(clips.Length);
        foreach (AudioClip clip in clips)
        {
            // Dictionary.Add throws on a duplicate clip name, so every name in clips must be
            // unique.
            dClips.Add(clip.name, clip);
        }
    }
}
