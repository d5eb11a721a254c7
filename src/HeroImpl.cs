/*
 * Plays a hero's extra actions and stages the effects of its two super attacks. Each action method
 * plays a clip by the action's name and stores the returned length in trm.AniLength. Each super
 * attack starts a coroutine that spawns a spark at the weapon's super point through showSuperKick,
 * waits for its particles and then destroys it. The second coroutine also times extra effects off
 * the spark's duration.
 */
using UnityEngine;
using System.Collections;

public class HeroImpl : AnimationsImpl
{
	public GameObject superSplesh;
	public GameObject superSplesh1;
	public GameObject superSplesh2;
	public GameObject superSplesh3;
	public GameObject superAttack2;
	public GameObject wave;
	public GameObject superSprey;

	public HeroImpl()
	{}

	protected void reaction_shield()
	{
		trm.AniLength = play(Transformation.Actions.reaction_shield.ToString());
		// Only the shield reaction also calls blood among the shield actions here.
		blood();
	}

	protected void idle_shield()
	{
		trm.AniLength = playIdle(Transformation.Actions.idle_shield.ToString());
	}

	protected void block()
	{
		trm.AniLength = play(Transformation.Actions.block.ToString());
	}

	protected void dodge_shield()
	{
		trm.AniLength = play(Transformation.Actions.dodge_shield.ToString());
	}

	protected void drink()
	{
		trm.AniLength = play(Transformation.Actions.drink.ToString());
	}

	protected void cast_spell()
	{
		trm.AniLength = play(Transformation.Actions.cast_spell.ToString());
	}

	protected override void reaction()
	{
		base.reaction();
		CameraAnimation.jolting();
	}

	protected void attack_super_1()
	{
		// StartCoroutine runs the coroutine up to its first yield at once, so the spark and the
		// camera move happen before the clip starts.
		StartCoroutine(showSuperKick1());
		trm.AniLength = play(Transformation.Actions.attack_super_1.ToString());
		playSound("super_hit", 0.3f);
	}

	protected void attack_super_2()
	{
		StartCoroutine(showSuperKick2());
		trm.AniLength = play(Transformation.Actions.attack_super_2.ToString());
		playSound("super_hit", 0.3f);
	}

	protected IEnumerator showSuperKick1()
	{
		GameObject splash = showSuperKick(superSplesh, superSplesh1);
		if (splash != null)
		{
			ParticleSystem ps = splash.particleSystem;
			while (ps.isPlaying)
				yield return null;

			Destroy(splash);
		}
	}

	protected IEnumerator showSuperKick2()
	{
		Transform tr = trm.transform;
		Vector3 pos = tr.position;
		// Effects sit at the hero's mirrored x and are stacked at heights -0.5, 0 and 1. All three
		// are stopped so nothing plays until the spark is nearly done.
		pos.x = -pos.x;
		
		pos.y = - 0.5f;
		var sa2 = Instantiate(superAttack2) as GameObject;
		sa2.transform.parent = tr;
		sa2.transform.position = pos;
		var ani = sa2.transform.GetChild(0).animation;
		ani.Stop();
		ani.playAutomatically = false;

		pos.y = 0;
		var w = Instantiate(wave) as GameObject;
		w.transform.parent = tr;
		w.transform.position = pos;
		var waveAni = w.transform.GetChild(0).animation;
		waveAni.Stop();
		waveAni.wrapMode = WrapMode.Once;
		waveAni.playAutomatically = false;

		pos.y = 1f;
		var sprey = Instantiate(superSprey) as GameObject;
		sprey.transform.parent = tr;
		sprey.transform.position = pos;
		sprey.particleSystem.Stop();
		sprey.particleSystem.playOnAwake = false;

		GameObject splash = showSuperKick(superSplesh2, superSplesh3);
		if (splash != null)
		{
			ParticleSystem ps = splash.particleSystem;
			const float off = 0.2f;
			float dur = ps.duration - off;
			// Fires 0.2 seconds before the spark's duration ends, so a 1.5 second system triggers
			// 1.3 seconds after start. Setting time to -1 makes the trigger run once.
			float time = Time.time + dur;
			while (ps.isPlaying)
			{
				if (time > 0 && Time.time > time)
				{
					time = -1f;
					
					ani.Play();
					sprey.particleSystem.Play();
					waveAni.Play();
				}

				yield return null;
			}
			
			Destroy(splash);
		}

		// Reached whether or not a spark existed; with no spark only this animation starts, and
		// the wait below ends once all three effects are idle.
		ani.Play();
		while (ani.isPlaying || waveAni.isPlaying || sprey.particleSystem.isPlaying)
			yield return null;

		Destroy(sa2);
		Destroy(w);
		Destroy(sprey);
	}

	protected GameObject showSuperKick(GameObject prefabSpark, GameObject prefabSparkForSword)
	{
		var arm = trm.transform.GetComponent<Armament>();
		GameObject superPointModel = arm.getArm();
		GameObject instSpark = null;
		// Returns null without spawning when the armament has no arm model or the model has no
		// super point, and callers then skip their particle wait.
		if (superPointModel != null)
		{
			GameObject prefab = Weapon.isSword(superPointModel) ? prefabSparkForSword : prefabSpark;
			Transform superPoint = Weapon.findSuperPoint(superPointModel.transform);
			if (superPoint != null)
			{
				instSpark = Instantiate(prefab) as GameObject;
				Transform t = instSpark.transform;
				t.parent = superPoint;
				t.localPosition = Vector3.zero;
				t.rotation = superPoint.rotation;

				// The camera sweep goes to the side opposite the hero's position.
				if (trm.isOnTheLeft)
				    CameraAnimation.superRight();
				else CameraAnimation.superLeft();

				var ps = t.particleSystem;
				ps.Play();
			}
		}

		return instSpark;
	}
}
