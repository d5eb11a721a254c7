/*
 * Shows the cave's particle system only at quality step 1. Every other step, including 0 and
 * anything above 1, stops, clears and hides it.
 */
using UnityEngine;

public class Cave : Env
{
	private ParticleSystem ps;

	protected override void setStep(int st)
	{
		base.setStep(st);
		switch (step)
		{
			case 1:
				if (ps != null)
				{
					psOn(ps);
				}
				break;
			default:
				if (ps != null)
				{
					psOff(ps);
				}
				break;
		}
	}

	private void Awake()
	{
		Transform t = transform;
		ps = t.Find("Particle System").particleSystem;
	}
}
