/*
 * Adds birds per quality step: bird 1 at step 1, bird 2 at step 2 and bird 3 at step 3. Step 0 or
 * any other value hides all three.
 */
using UnityEngine;

public class Forest : Env
{
	private GameObject bird1;
	private GameObject bird2;
	private GameObject bird3;

	protected override void setStep(int st)
	{
		base.setStep(st);

		switch (step)
		{
			// Step 1 hides birds 2 and 3, which also covers stepping down from 2 or 3.
			case 1:
				if (bird1 != null)
				{
					goAniOn(bird1);
				}
				if (bird2 != null)
				{
					goAniOff(bird2);
				}
				if (bird3 != null)
				{
					goAniOff(bird3);
				}
				break;
			case 2:
				// Birds already showing from the step below are not restarted; only hidden ones
				// are started.
				if (bird1 != null && !bird1.activeSelf)
				{
					goAniOn(bird1);
				}
				if (bird2 != null)
				{
					goAniOn(bird2);
				}
				if (bird3 != null)
				{
					goAniOff(bird3);
				}
				break;
			case 3:
				if (bird1 != null && !bird1.activeSelf)
				{
					goAniOn(bird1);
				}
				if (bird2 != null && !bird2.activeSelf)
				{
					goAniOn(bird2);
				}
				if (bird3 != null)
				{
					goAniOn(bird3);
				}
				break;
			default:
				if (bird1 != null)
				{
					goAniOff(bird1);
				}
				if (bird2 != null)
				{
					goAniOff(bird2);
				}
				if (bird3 != null)
				{
					goAniOff(bird3);
				}
				break;
		}
	}

	private void Awake()
	{
		Transform t = transform;
		bird1 = t.Find("bird1").gameObject;
		bird2 = t.Find("bird2").gameObject;
		bird3 = t.Find("bird3").gameObject;
	}
}
