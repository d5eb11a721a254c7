/*
 * Switches a child particle system and a realtime light by environment step: Awake caches both by
 * child name, and setStep applies them after the base class sets step.
 */
using UnityEngine;

public class Canalizacia : Env
{
	protected override void setStep (int st)
	{
		base.setStep (st);

		switch (step) {
		case 1:
			if(rtLight1!=null)rtLight1.SetActive(false);
			if(ps!=null)Env.psOn(ps);
			break;
		// Only step 2 shows the realtime light, while steps 1 and 2 both turn the particles on.
		case 2:
			if(rtLight1!=null)rtLight1.SetActive(true);
			if(ps!=null)Env.psOn(ps);
			break;
		default:
			if(rtLight1!=null)rtLight1.SetActive(false);
			Env.psOff(ps);
			break;
		}
	}

	ParticleSystem ps;
	GameObject rtLight1;

	void Awake ()
	{
		Transform t = transform;
		ps = t.Find ("Particle System").particleSystem;
		rtLight1 = t.Find ("RealTime1").gameObject;
	}
}
