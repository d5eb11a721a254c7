/*
 * Turns bird animations and smoke particle systems on cumulatively as the environment step rises,
 * using child objects that Awake caches by name.
 */
using UnityEngine;

public class Canyon : Env
{
	protected override void setStep (int st)
	{
		base.setStep (st);

		// Step 1 animates bird1, 2 adds bird2, 3 adds smoke2 and 4 adds smoke1; any other step,
		// such as 0 or 5, switches all four off.
		switch (step) {
		case 1:
			if(bird1!=null)Env.goAniOn(bird1);
			if(bird2!=null)Env.goAniOff(bird2);
			if(smoke1!=null)Env.psOff(smoke1);
			if(smoke2!=null)Env.psOff(smoke2);
			break;
		case 2:
			if(bird1!=null)Env.goAniOn(bird1);
			if(bird2!=null)Env.goAniOn(bird2);
			if(smoke1!=null)Env.psOff(smoke1);
			if(smoke2!=null)Env.psOff(smoke2);
			break;
		case 3:
			if(bird1!=null)Env.goAniOn(bird1);
			if(bird2!=null)Env.goAniOn(bird2);
			if(smoke1!=null)Env.psOff(smoke1);
			if(smoke2!=null)Env.psOn(smoke2);
			break;
		case 4:
			if(bird1!=null)Env.goAniOn(bird1);
			if(bird2!=null)Env.goAniOn(bird2);
			if(smoke1!=null)Env.psOn(smoke1);
			if(smoke2!=null)Env.psOn(smoke2);
			break;
		default:
			if(smoke1!=null)Env.psOff(smoke1);
			if(smoke2!=null)Env.psOff(smoke2);
			if(bird1!=null)Env.goAniOff(bird1);
			if(bird2!=null)Env.goAniOff(bird2);
			break;
		}
	}

	ParticleSystem smoke1, smoke2;
	GameObject bird1, bird2;

	/// <summary>
	/// Each lookup needs a child with exactly this name, or the member access on the missing result
	/// throws.
	/// </summary>
	void Awake ()
	{
		Transform t = transform;
		bird1 = t.Find ("bird1").gameObject;
		bird2 = t.Find ("bird2").gameObject;
		smoke1 = t.Find ("CanyonSmoke1").particleSystem;
		smoke2 = t.Find ("CanyonSmoke2").particleSystem;
	}
}
