/*
 * Top attack that spawns two effects as children of the bot and plays the attack clip at once.
 * After 1.3 s it switches layer 1 to idle and releases the bat particles. After 1.5 s more, it
 * removes temporary transformation objects and both effects.
 */
using System;
using UnityEngine;
using System.Collections;
using Object = UnityEngine.Object;

public class DraculaAni : BotAnimations {

    public GameObject transCPrefab;
    public GameObject batEffectPrefab;

    protected IEnumerator attack_top() {
        // A fixed length is used instead of the clip length; the waits in this coroutine add up to
        // 2.8 s.
        trm.AniLength = 5.2f;
        trm.getAnimation(0, Vector3.up);
        GameObject transC = createTransformationPrefab(transCPrefab, Vector3.zero);
        GameObject batEffect = createTransformationPrefab(batEffectPrefab, Vector3.up);
        // Stopped and set not to loop, so the bats play once when started later.
        batEffect.particleSystem.Stop();
        batEffect.particleSystem.loop = false;
        trm.playAnimation(0, Transformation.Actions.attack_top.ToString(), null, QueueMode.PlayNow);
        playSound("mo_battle_attack_07", 0.7f);
        yield return new WaitForSeconds(1.3f);
        trm.playAnimation1(1, Transformation.Actions.idle.ToString(), Vector3.zero);
        batEffect.particleSystem.Play();
        playLastIdle();
        yield return new WaitForSeconds(1.5f);
        trm.destroyTmp();
        Destroy(transC);
        Destroy(batEffect);
        yield return null;
    }

    private GameObject createTransformationPrefab(GameObject prefab, Vector3 pos) {
        GameObject transC = (GameObject)Instantiate(prefab);
        Transform transformTransC = transC.transform;
        // Parented so the effect follows the bot; pos is an offset in the bot's local space.
        transformTransC.parent = transform;
        transformTransC.localPosition = pos;
        return transC;
    }

}
