/*
 * Bot attacks: the top attack parents an elephants effect 0.7 units ahead on local z for the
 * clip's length, and the bottom attack plays its clip, a sound and a smoke particle system. Start
 * runs as a coroutine that waits for trm.Main to exist and then searches under it for a
 * RhastaSmoke transform to use as the smoke.
 */
using UnityEngine;
using System.Collections;

public class RastaAni : BotAnimations {

    public GameObject elephantsPrefab;
    public ParticleSystem psmoke;

    protected IEnumerator attack_top() {
        trm.AniLength = trm.getAnimationLength(0, Transformation.Actions.attack_top.ToString());
        GameObject elephants = Instantiate(elephantsPrefab) as GameObject;
        Transform t = elephants.transform;
        t.parent = transform;
        t.localPosition = new Vector3(0, 0, 0.7f);
        // Replaces the length set above with the value play returns.
        trm.AniLength = play(Transformation.Actions.attack_top.ToString());
        playSound("mo_battle_attack_06", 0.7f);
        yield return new WaitForSeconds(trm.AniLength);
        Destroy(elephants);
    }

    protected void attack_bottom() {
        trm.AniLength = play(Transformation.Actions.attack_bottom.ToString());
        playSound("mo_battle_attack_07", 1f);
        // Uses the found smoke, or the inspector value if the search found nothing.
        psmoke.Play();
    }

    private IEnumerator Start() {
        base.Start();
        // Polls once per frame until trm.Main is assigned.
        while (trm.Main == null) {
            yield return null;
        }
        Transform t = findRecursively(trm.Main.transform, "RhastaSmoke");
        if (t != null) {
            psmoke = t.particleSystem;
        }
    }

    /// <summary>
    /// Depth-first search: checks direct children first, then each child's subtree in order;
    /// returns null when no match exists.
    /// </summary>
    private static Transform findRecursively(Transform trnsfrm, string chName) {
        Transform ret = trnsfrm.Find(chName);
        if (ret == null && trnsfrm.childCount > 0) {
            foreach (Transform chTransform in trnsfrm) {
                ret = findRecursively(chTransform, chName);
                if (ret != null) {
                    break;
                }
            }
        }
        return ret;
    }
}
