/*
 * Attack routines for a BotAnimations subclass. The bottom attack spawns fireball and splash
 * effects near the end of its clip and shakes the camera. The top attack parents a wave effect to
 * the bot for the clip's length. Spawned objects are held in fb and fs so destroyAttack, also run
 * on destroy, removes whatever is still alive.
 */
using System;
using UnityEngine;
using System.Collections;

public class DethraptorAni : BotAnimations {

    public GameObject fireball, firesplash, wavePrefab;
    public Vector3 fireballPosition = Vector3.zero, firesplashPosition = Vector3.zero;

    private GameObject fb, fs;

    protected IEnumerator attack_bottom() {
        String s = Transformation.Actions.attack_bottom.ToString();
        float len = trm.getAnimationLength(0, s);
        // AniLength is stretched 0.7 s past the clip.
        trm.AniLength = len + 0.7f;
        play(s);
        playSound("mo_battle_attack_06", 0.7f);
        // Effects appear 0.75 s before the clip ends: a 2 s clip spawns them at 1.25 s.
        yield return new WaitForSeconds(len - 0.75f);
        // Clears any effects left from an earlier attack before spawning new ones.
        destroyAttack();
        fb = Instantiate(fireball, fireballPosition, Quaternion.identity) as GameObject;
        fs = Instantiate(firesplash, firesplashPosition, Quaternion.identity) as GameObject;
        yield return new WaitForSeconds(0.5f);
        CameraAnimation.jolting();
        // Waits the full stretched AniLength after the shake, so with a 2 s clip the effects live
        // about 0.5 + 2.7 s.
        yield return new WaitForSeconds(trm.AniLength);
        destroyAttack();
    }

    protected IEnumerator attack_top() {
        String s = Transformation.Actions.attack_top.ToString();
        trm.AniLength = trm.getAnimationLength(0, s);
        Vector3 pos = transform.localPosition;
        pos.y += 1.1f;
        pos.z += 0.5f;
        // The offset is taken from the bot's own local position with x zeroed, then used as the
        // child's local position.
        pos.x = 0;
        play(s);
        fs = Instantiate(wavePrefab) as GameObject;
        fs.transform.parent = transform;
        fs.transform.localPosition = pos;
        playSound("mo_battle_attack_04", 0.3f);
        yield return new WaitForSeconds(trm.AniLength);
        destroyAttack();
    }

    private void destroyAttack() {
        if (fb != null) {
            Destroy(fb);
            fb = null;
        }
        if (fs != null) {
            Destroy(fs);
            fs = null;
        }
    }

    private void OnDestroy() {
        destroyAttack();
    }

    protected override void Start() {
        base.Start();
        trm.OnAttackTopFunctionName = trm.OnAttackBottomFunctionName;
    }
}
