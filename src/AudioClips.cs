using System;

using UnityEngine;

/// <summary>
/// Скрипт знаходиться на об'єкті Resources і містить клипи, 
/// які вільно можна завантажувати з eазового проекту ресурсів.
/// </summary>
public class AudioClips : MonoBehaviour
{
    public AudioClip[] clips;

    /// <summary>
    /// Linear search by exact name. Returns null when no clip matches.
    /// </summary>
    public AudioClip findClip(string clipName)
    {
        foreach (var cp in clips)
        {
            if (clipName.Equals(cp.name))
            {
                return cp;
            }
        }
        return null;
    }
}
