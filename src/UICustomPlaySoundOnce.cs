/*
 * Plays its clip once at Start, then removes this component on the first frame that sound is no
 * longer playing.
 */
using UnityEngine;

public class UICustomPlaySoundOnce : UICustomPlaySound
{
    private void Start()
    {
        if (enabled)
        {
            source = NGUITools.PlaySound(audioClip, volume, pitch);
        }
    }

    private void Update()
    {
        if (source != null && source.isPlaying == false)
        {
            Destroy(this);
        }
    }
}
