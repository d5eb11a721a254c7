/*
 * Attacks that play the base animation together with a particle effect spawned in world space, at
 * the x position mirrored across zero from the bot.
 */
using UnityEngine;
using System.Collections;

public class SpecterAni : BotAnimations {

    public GameObject bottomAttackEffect, topAttackEffect;

    protected IEnumerator attack_top() {
        trm.AniLength = 3.04f;
        Vector3 pos = transform.position;
        // The top effect starts 0.1 left of the bot at height 1.2 and moves 0.07 left each frame
        // until it passes the mirrored x or stops playing. A bot at x = 3 starts it at 2.9; it
        // moves 85 frames and stops just past -3.
        float x = -pos.x;
        pos.x -= 0.1f;
        pos.y = 1.2f;
        GameObject effect = createEffect(topAttackEffect, pos);
        ParticleSystem ps = effect.particleSystem;
        Transform etr = effect.transform;
        base.attack_top();
        ps.Play();
        while (ps.isPlaying && etr.position.x > x) {
            Vector3 p = etr.position;
            p.x -= 0.07f;
            etr.position = p;
            yield return null;
        }
        if (ps.isPlaying) {
            ps.Stop();
        }
        Destroy(effect);
    }

    protected IEnumerator attack_bottom() {
        trm.AniLength = 3.04f;
        Vector3 pos = transform.position;
        // The bottom effect sits on the ground at the mirrored x and is removed once it stops
        // playing on its own.
        pos.x = -pos.x;
        pos.y = 0;
        GameObject effect = createEffect(bottomAttackEffect, pos);
        ParticleSystem ps = effect.particleSystem;
        base.attack_bottom();
        ps.Play();
        while (ps.isPlaying) {
            yield return null;
        }
        Destroy(effect);
    }

    private GameObject createEffect(GameObject prefab, Vector3 pos) {
        GameObject effect = (GameObject)Instantiate(prefab, pos, Quaternion.identity);
        return effect;
    }

}
