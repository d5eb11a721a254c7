/*
 * Plays audioClip through NGUITools.PlaySound when the NGUI event chosen by trigger reaches this
 * object, and only while the component is enabled. Hover and press events carry a bool, which
 * splits each of them into two triggers: over and out, press and release.
 */
using UnityEngine;

public class UICustomPlaySound : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
    }

    public AudioClip audioClip;
    public Trigger trigger = Trigger.OnClick;

    [Range(0f, 1f)]
    public float volume = 1f;

    [Range(0f, 2f)]
    public float pitch = 1f;

    /// <summary>
    /// Holds the AudioSource of the latest playback; UICustomPlaySoundOnce watches it to know when
    /// the sound ends.
    /// </summary>
    protected AudioSource source;

    void OnHover(bool isOver)
    {
        if (enabled)
        {
            if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))
            {
                source = NGUITools.PlaySound(audioClip, volume, pitch);
            }
        }
    }

    void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))
            {
                source = NGUITools.PlaySound(audioClip, volume, pitch);
            }
        }
    }

    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick)
        {
             source = NGUITools.PlaySound(audioClip, volume, pitch);
        }
    }
}
