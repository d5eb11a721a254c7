/*
 * Single live instance that replays a blood particle burst at a world position; the static show
 * forwards to that instance and does nothing when none exists.
 */
using UnityEngine;

public class Blood : MonoBehaviour {
    private static Blood I;

    public Transform floor;

    private Transform trnsfrm;
    private ParticleSystem ps1;
    
    public void s(Vector3 pos) {
        // Stopping first restarts a burst in progress at the new position instead of letting it
        // finish where it was.
        if (ps1.isPlaying) {
            ps1.Stop();
        }
        trnsfrm.position = pos;
        ps1.Play();
    }

    public static void show(Vector3 pos) {        
        if (I != null) {
            I.s(pos);
        }
    }

    private void Awake() {
        if (I == null) {
            I = this;
        } else {
            // Only this component is destroyed; the rest of Awake still runs on it.
            Destroy(this);
        }
        trnsfrm = transform;
        ps1 = particleSystem;
        ParticleSystem ps2 = trnsfrm.FindChild("Blood2").particleSystem;
        ParticleSystem ps3 = trnsfrm.FindChild("Blood2/Blood3").particleSystem;
        ParticleSystem ps4 = trnsfrm.FindChild("Blood4").particleSystem;
        ParticleSystem ps100 = trnsfrm.FindChild("SparkSplesh").particleSystem;
        // Looping is turned off on the root and the named children so each Play gives one burst. A
        // missing child path makes this Awake throw.
        ps1.loop = ps2.loop = ps3.loop = ps4.loop = ps100.loop = false;
    }
}
