/*
 * Animates the bird only at quality step 1 and hides it at every other step, including 0.
 */
using UnityEngine;

public class Crossroad : Env
{
	private GameObject bird;

	protected override void setStep(int st)
	{
		base.setStep(st);

		switch (step)
		{
			default:
				if (bird != null)
				{
					goAniOff(bird);
				}
				break;
			case 1:
				if (bird != null)
				{
					goAniOn(bird);
				}
				break;
		}
	}

	private void Awake()
	{
		Transform t = transform;
		bird = t.Find("bird2").gameObject;
	}
}
