/*
 * Single live instance that plays named camera clips through static calls. Each call crossfades
 * into the clip and then queues a crossfade back to idle; calls made while no instance exists do
 * nothing.
 */
using System;
using UnityEngine;

public class CameraAnimation : MonoBehaviour {
    private static CameraAnimation I;
    private Animation cameraAnimation;

    private void idle() {
        cameraAnimation.CrossFadeQueued("idle");
    }

    private void play(String aniName) {
        cameraAnimation.CrossFade(aniName);
        // Queued, so idle starts only once the named clip ends.
        idle();
    }

    public static void jolting() {
        if (I != null) {
            I.play("Jolting");
        }
    }

    public static void superLeft() {
        if (I != null) {
            I.play("SuperLeft");
        }
    }

    public static void superRight() {
        if (I != null) {
            I.play("SuperRight");
        }
    }

    private void Awake() {
        if (I == null) {
            I = this;
        } else {
            Destroy(this);
        }
        cameraAnimation = animation;
        // The camera starts in the idle clip.
        idle();
    }
}
