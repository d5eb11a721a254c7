/*
 * Adds cemetery effects one per quality step: bats 1 to 3 appear at steps 1 to 3, rain joins at
 * step 4 and smoke at step 5. Step 0 or any other value hides all of them. Awake finds the
 * children by name before Env's Start triggers setStep.
 */
using UnityEngine;

public class Cemetery : Env
{
	private GameObject bat1;
	private GameObject bat2;
	private GameObject bat3;
	private GameObject rain;
	private ParticleSystem smoke;

	protected override void setStep(int st)
	{
		base.setStep(st);
		
		switch (step)
		{
			case 1:
				if (bat1 != null)
				{
					goAniOn(bat1);
				}
				if (bat2 != null)
				{
					goAniOff(bat2);
				}
				if (bat3 != null)
				{
					goAniOff(bat3);
				}
				if (rain != null)
				{
					rainOff();
				}
				if (smoke != null)
				{
					psOff(smoke);
				}
				break;
			case 2:
				if (bat1 != null)
				{
					goAniOn(bat1);
				}
				if (bat2 != null)
				{
					goAniOn(bat2);
				}
				if (bat3 != null)
				{
					goAniOff(bat3);
				}
				if (rain != null)
				{
					rainOff();
				}
				if (smoke != null)
				{
					psOff(smoke);
				}
				break;
			case 3:
				if (bat1 != null)
				{
					goAniOn(bat1);
				}
				if (bat2 != null)
				{
					goAniOn(bat2);
				}
				if (bat3 != null)
				{
					goAniOn(bat3);
				}
				if (rain != null)
				{
					rainOff();
				}
				if (smoke != null)
				{
					psOff(smoke);
				}
				break;
			case 4:
				if (bat1 != null)
				{
					goAniOn(bat1);
				}
				if (bat2 != null)
				{
					goAniOn(bat2);
				}
				if (bat3 != null)
				{
					goAniOn(bat3);
				}
				if (smoke != null)
				{
					psOff(smoke);
				}
				if (rain != null)
				{
					rainOn();
				}
				break;
			case 5:
				if (bat1 != null)
				{
					goAniOn(bat1);
				}
				if (bat2 != null)
				{
					goAniOn(bat2);
				}
				if (bat3 != null)
				{
					goAniOn(bat3);
				}
				if (smoke != null)
				{
					psOn(smoke);
				}
				if (rain != null)
				{
					rainOn();
				}
				break;
			default:
				if (bat1 != null)
				{
					goAniOff(bat1);
				}
				if (bat2 != null)
				{
					goAniOff(bat2);
				}
				if (bat3 != null)
				{
					goAniOff(bat3);
				}
				if (rain != null)
				{
					rainOff();
				}
				if (smoke != null)
				{
					psOff(smoke);
				}
				break;
		}
	}

	/// <summary>
	/// The rain effect is a root object with its own particle system plus Rain and Bounce children.
	/// The root is activated before all three systems are played.
	/// </summary>
	private void rainOn()
	{
		rain.SetActive(true);
		foreach (ParticleSystem ps in getRain())
		{
			ps.Play();
		}
	}

	/// <summary>
	/// Stops and clears all three rain systems before deactivating the root, so no leftover drops
	/// show when rain is turned back on.
	/// </summary>
	private void rainOff()
	{
		foreach (ParticleSystem ps in getRain())
		{
			ps.Stop();
			ps.Clear();
		}
		rain.SetActive(false);
	}

	/// <summary>
	/// Looks the children up again on each call and returns the systems in the order Rain, Bounce,
	/// root.
	/// </summary>
	private ParticleSystem[] getRain()
	{
		Transform t = rain.transform;
		ParticleSystem p1 = t.Find("Rain").particleSystem;
		ParticleSystem p2 = t.Find("Bounce").particleSystem;
		ParticleSystem p3 = rain.particleSystem;
		return new ParticleSystem[] {p1, p2, p3};
	}

	private void Awake()
	{
		Transform t = transform;
		bat1 = t.Find("Bat1").gameObject;
		bat2 = t.Find("Bat2").gameObject;
		bat3 = t.Find("Bat3").gameObject;
		rain = t.Find("CFXM2_RainLight").gameObject;
		smoke = t.Find("Smoke_Graveyard").particleSystem;
	}
}
