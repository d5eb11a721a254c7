/*
 * Scales the castle's ambient motion with the quality step that Env chooses. Awake looks up the
 * child objects by name before Env's Start calls setStep. Each setStep call then sets every object
 * for the new step, so moving up or down ends in the same state.
 */
using UnityEngine;

public class Castle : Env
{
	private GameObject wheel1;
	private GameObject wheel2;
	private GameObject flag1;
	private GameObject flag2;
	private GameObject flag3;
	private GameObject flag4;
	private GameObject bird;

	/// <summary>
	/// Steps build on each other: 1 spins both wheels, 2 adds the bird, 3 adds flags 1 and 2, and 4
	/// adds flags 3 and 4. Step 0 and anything outside 1 to 4 stop the wheels and hide the rest.
	/// </summary>
	protected override void setStep(int st)
	{
		base.setStep(st);
		
		switch (step)
		{
			case 1:
				if (wheel1 != null)
				{
					wheel1.animation.Play();
				}
				if (wheel2 != null)
				{
					wheel2.animation.Play();
				}
				if (bird != null)
				{
					goAniOff(bird);
				}
				if (flag1 != null)
				{
					goAniOff(flag1);
				}
				if (flag2 != null)
				{
					goAniOff(flag2);
				}
				if (flag3 != null)
				{
					goAniOff(flag3);
				}
				if (flag4 != null)
				{
					goAniOff(flag4);
				}
				break;
			case 2:
				if (wheel1 != null)
				{
					wheel1.animation.Play();
				}
				if (wheel2 != null)
				{
					wheel2.animation.Play();
				}
				if (bird != null)
				{
					goAniOn(bird);
				}
				if (flag1 != null)
				{
					goAniOff(flag1);
				}
				if (flag2 != null)
				{
					goAniOff(flag2);
				}
				if (flag3 != null)
				{
					goAniOff(flag3);
				}
				if (flag4 != null)
				{
					goAniOff(flag4);
				}
				break;
			case 3:
				if (wheel1 != null)
				{
					wheel1.animation.Play();
				}
				if (wheel2 != null)
				{
					wheel2.animation.Play();
				}
				// An already active bird is skipped, so stepping up from 2 keeps its animation
				// running instead of restarting it.
				if (bird != null && !bird.activeSelf)
				{
					goAniOn(bird);
				}
				if (flag1 != null)
				{
					flag1On();
				}
				if (flag2 != null)
				{
					flag2On();
				}
				if (flag3 != null)
				{
					goAniOff(flag3);
				}
				if (flag4 != null)
				{
					goAniOff(flag4);
				}
				break;
			case 4:
				if (wheel1 != null)
				{
					wheel1.animation.Play();
				}
				if (wheel2 != null)
				{
					wheel2.animation.Play();
				}
				if (bird != null && !bird.activeSelf)
				{
					goAniOn(bird);
				}
				// Moving from 3 to 4 leaves flags 1 and 2 at their current idle time instead of
				// resetting them.
				if (flag1 != null && !flag1.activeSelf)
				{
					flag1On();
				}
				if (flag2 != null && !flag2.activeSelf)
				{
					flag2On();
				}
				if (flag3 != null)
				{
					flag3On();
				}
				if (flag4 != null)
				{
					flag4On();
				}
				break;
			default:
				if (wheel1 != null)
				{
					wheel1.animation.Stop();
				}
				if (wheel2 != null)
				{
					wheel2.animation.Stop();
				}
				if (bird != null)
				{
					goAniOff(bird);
				}
				if (flag1 != null)
				{
					goAniOff(flag1);
				}
				if (flag2 != null)
				{
					goAniOff(flag2);
				}
				if (flag3 != null)
				{
					goAniOff(flag3);
				}
				if (flag4 != null)
				{
					goAniOff(flag4);
				}
				break;
		}
	}

	/// <summary>
	/// Each flag's idle clip starts at its own offset of 0, 1, 3 or 4 seconds, so the flags wave
	/// out of phase.
	/// </summary>
	private void flag1On()
	{
		flagOn(flag1, 0.0f);
	}
	
	private void flag2On()
	{
		flagOn(flag2, 1.0f);
	}

	private void flag3On()
	{
		flagOn(flag3, 3.0f);
	}

	private void flag4On()
	{
		flagOn(flag4, 4.0f);
	}

	private void Awake()
	{
		Transform t = transform;
		wheel1 = t.Find("Vint1").gameObject;
		wheel2 = t.Find("Vint2").gameObject;
		bird = t.Find("bird2").gameObject;
		flag1 = t.Find("FlagFXtest1").gameObject;
		flag2 = t.Find("FlagFXtest2").gameObject;
		flag3 = t.Find("FlagFXtest3").gameObject;
		flag4 = t.Find("FlagFXtest4").gameObject;
	}
}
