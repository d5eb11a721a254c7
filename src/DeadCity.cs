/*
 * Adds dead-city effects per quality step: the ghost appears at step 1, the first particle system
 * at step 2 and the second at step 3. Step 0 and any value outside 1 to 3 hide all three, and
 * psOff stops and clears the particle systems as it hides them.
 */
using UnityEngine;

public class DeadCity : Env
{
	private ParticleSystem ps1;
	private ParticleSystem ps2;
	private GameObject ghost;

	protected override void setStep(int st)
	{
		base.setStep(st);

		switch (step)
		{
			case 1:
				if (ghost != null)
				{
					goAniOn(ghost);
				}
				if (ps1 != null)
				{
					psOff(ps1);
				}
				if (ps2 != null)
				{
					psOff(ps2);
				}
				break;
			case 2:
				if (ghost != null)
				{
					goAniOn(ghost);
				}
				if (ps1 != null)
				{
					psOn(ps1);
				}
				if (ps2 != null)
				{
					psOff(ps2);
				}
				break;
			case 3:
				if (ghost != null)
				{
					goAniOn(ghost);
				}
				if (ps1 != null)
				{
					psOn(ps1);
				}
				if (ps2 != null)
				{
					psOn(ps2);
				}
				break;
			default:
				if (ghost != null)
				{
					goAniOff(ghost);
				}
				if (ps1 != null)
				{
					psOff(ps1);
				}
				if (ps2 != null)
				{
					psOff(ps2);
				}
				break;
		}
	}

	private void Awake()
	{
		Transform t = transform;
		ghost = t.Find("Ghost").gameObject;
		ps1 = t.Find("Particle System1").particleSystem;
		ps2 = t.Find("Particle System2").particleSystem;
	}
}
