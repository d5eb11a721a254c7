/*
 * Chooses a quality step for each scene from measured frame rate and stores it in PlayerPrefs;
 * subclasses override setStep to switch their scene effects. Start applies lightmaps, finds the
 * FPS component and calls setQuality, which either reuses the saved step or starts measuring.
 * While measuring, onCheckFPS runs on each FPS report: it climbs one step while the reading meets
 * fpsLimit and drops one step on the first failure above step 0. stopCheckFPS ends measuring,
 * restores the frame-rate cap and FPS interval, and saves. Once the same step has been saved three
 * times after checks, later sessions sample average FPS instead, and a low average forces a new
 * measurement.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class Env : MonoBehaviour
{
	protected const string ENV_PREFIX = "epic.Env";
	
	private const int avgFpsLimit = 25;
	private const int minStep = 0;

	private const string pathLightmaps = "Lightmaps/";

	public int id;
	public int version;
	public int maxStep;
	public int fpsLimit = 30;
	public float firstDelay = 5.0f;
	public float fpsInterval = 5.0f;

	public Texture2D lightmap;
	
	protected FPS fps;
	protected float oldFpsInterval;
	protected int step;

	private int oldTargetFrameRate;

	/// <summary>
	/// launches counts starts of this scene under a matching version. amt counts saves after checks
	/// that ended on the loaded step. oldStep stays -1 until a saved step is loaded.
	/// </summary>
	private int launches = 1;
	private int oldStep = -1;
	private int amt = 0;
	private int operations = 0;
	private int sumFPS = 0;
	private int countSumFPS = 0;
	private int oldAvgFpsCount = 0;

	/// <summary>
	/// Saved record for one scene, written as id_version_step_amt_launches_avgCount. For example,
	/// 3_1_2_0_4_0 is id 3, version 1, step 2, amt 0, launches 4 and avgCount 0.
	/// </summary>
	protected class EnvData
	{
		private const int st = 3;
		private const char sep = '_';
		
		private int id;
		private int version;
		private int step;
		private int launches;
		private int amt;
		private int avgCount;
		
		public EnvData(int id, int version, int step)
		{
			this.id = id;
			this.version = version;
			this.step = step;
		}
		
		public int Id
		{
			get
			{
				return id;
			}
		}
		
		public int Version
		{
			get
			{
				return version;
			}
		}
		
		public int Step
		{
			get
			{
				return step;
			}
		}
		
		public int Amt
		{
			get
			{
				return amt;
			}
			
			set
			{
				amt = value;
			}
		}
		
		public int Launches
		{
			get
			{
				return launches;
			}
			
			set
			{
				launches = value;
			}
		}
		
		public int AvgCount
		{
			get
			{
				return avgCount;
			}
			
			set
			{
				avgCount = value;
			}
		}
		
		public override string ToString()
		{
			return id.ToString() + sep + version + sep + step + sep + amt + sep + launches + sep + avgCount;
		}
		
		/// <summary>
		/// True for launches 1, 4, 7 and so on, one launch in every three; for launch 4, (4 - 1) %
		/// 3 is 0. Zero and negative launches give false.
		/// </summary>
		public static bool isInStep(int launch)
		{
			return 0 < launch && (launch - 1) % st == 0;
		}
		
		/// <summary>
		/// Parses the ToString form. The first three fields are required; the others are read only
		/// if present, so a shorter record leaves them at 0.
		/// </summary>
		public static EnvData create(string str)
		{
			string[] values = str.Split(sep);
			EnvData result = new EnvData(int.Parse(values[0]), int.Parse(values[1]), int.Parse(values[2]));
			if (3 < values.Length)
			{
				result.Amt = int.Parse(values[3]);
			}
			if (4 < values.Length)
			{
				result.Launches = int.Parse(values[4]);
			}
			if (5 < values.Length)
			{
				result.AvgCount = int.Parse(values[5]);
			}
			return result;
		}
	}

	/// <summary>
	/// Loads Lightmaps/LightmapFar-&lt;id&gt; and Lightmaps/LightmapNear-&lt;id&gt; from Resources.
	/// A given texture instead goes to the far slot if its name starts with LightmapFar- and to the
	/// near slot otherwise. setLightmaps picks Single mode when there is no near map and Dual
	/// otherwise.
	/// </summary>
	private LightmapData createLightmapData()
	{
		string lfpref = "LightmapFar-";
		string lnpref = "LightmapNear-";
		LightmapData lmd = new LightmapData();
		lmd.lightmapFar = Resources.Load<Texture2D>(pathLightmaps + lfpref + id);
		lmd.lightmapNear = Resources.Load<Texture2D>(pathLightmaps + lnpref + id);
		return lmd;
	}

	private static LightmapData createLightmapData(Texture2D txtr)
	{
		string lfpref = "LightmapFar-";
		LightmapData lmd = new LightmapData();
		if (txtr.name.StartsWith(lfpref))
		{
			lmd.lightmapFar = txtr;
			lmd.lightmapNear = null;
		}
		else
		{
			lmd.lightmapFar = null;
			lmd.lightmapNear = txtr;
		}
		return lmd;
	}

	private static void setLightmaps(LightmapData lmd)
	{
		LightmapData[] lmsda = new LightmapData[] {lmd};
		if (lmsda[0].lightmapNear == null)
		{
			LightmapSettings.lightmapsMode = LightmapsMode.Single;
		}
		else
		{
			LightmapSettings.lightmapsMode = LightmapsMode.Dual;
		}
		LightmapSettings.lightmaps = lmsda;
	}

	private static void setLightmaps(Texture2D txtr)
	{
		setLightmaps(createLightmapData(txtr));
	}
	
	private void setLightmaps()
	{
		setLightmaps(createLightmapData());
	}

	/// <summary>
	/// Meeting the limit counts as exceeding it: with fpsLimit 30, a reading of 30 makes this true
	/// and IsFpsBelowTheLimit false. Both are false without an FPS component.
	/// </summary>
	protected bool IsFpsExceedTheLimit
	{
		get
		{
			return fps != null && fpsLimit <= fps.Fps;
		}
	}
	
	protected bool IsFpsBelowTheLimit
	{
		get
		{
			return fps != null && fps.Fps < fpsLimit;
		}
	}

	private void checkFPS()
	{
		fps.setUpdateInterval(fpsInterval);
		fps.onFPS += onCheckFPS;
	}

	private void onCheckFPS()
	{
		operations++;
		Debug.Log(string.Format("{0} onCheckFPS: step={1}, Application.targetFrameRate={2}", GetType(), step, Application.targetFrameRate));
		if (0 < maxStep)
		{
			if (step == 0)
			{
				firstTimeCheck();
			}
			else
			{
				if (step == maxStep)
				{
					lastTimeCheck();
				}
				else
				{
					midTimeCheck();
				}
			}
		}
		else
		{
			stopCheckFPS();
		}
	}

	protected void firstTimeCheck()
	{
		if (IsFpsExceedTheLimit)
		{
			nextStep();
		}
		else
		{
			stopCheckFPS();
		}
	}

	/// <summary>
	/// A failed middle step drops back one step and ends measuring. Example with fpsLimit 30 and
	/// maxStep 3: readings of 32 at step 0 and 31 at step 1 raise the step to 2, then 28 at step 2
	/// settles on step 1.
	/// </summary>
	protected void midTimeCheck()
	{
		if (IsFpsExceedTheLimit)
		{
			nextStep();
		}
		else
		{
			previousStep();
		}
	}

	protected void lastTimeCheck()
	{
		if (IsFpsBelowTheLimit)
		{
			setStep(step - 1);
		}
		stopCheckFPS();
	}

	protected void nextStep()
	{
		setStep(step + 1);
		fps.setUpdateInterval(fpsInterval);
	}

	protected void previousStep()
	{
		setStep(step - 1);
		stopCheckFPS();
	}

	private void lightweightStart()
	{
		Debug.Log(string.Format("{0} start check FPS.", GetType()));
		// Caps the frame rate at 35 while measuring; stopCheckFPS puts back the cap recorded in
		// Start.
		Application.targetFrameRate = 35;
		setStep(0);
		// Invoke calls checkFPS by name, so that method's name must stay as written. CancelInvoke
		// in OnDestroy drops the call if the object goes first.
		Invoke("checkFPS", firstDelay);
	}
	
	private void checkAvgFPS()
	{
		fps.setUpdateInterval(oldFpsInterval);
		fps.onFPS += onCheckAvgFPS;
	}

	private void stopCheckAvgFPS()
	{
		fps.setUpdateInterval(oldFpsInterval);
		fps.onFPS -= onCheckAvgFPS;
	}

	private void onCheckAvgFPS()
	{
		operations++;
		sumFPS += fps.Fps;
		countSumFPS++;
	}

	/// <summary>
	/// Rounded mean of the samples, or 0 when none were taken; for example, samples of 24, 27 and
	/// 28 give 79 / 3 = 26.33, which rounds to 26.
	/// </summary>
	private int avgFPS()
	{
		return countSumFPS <= 0 ? 0 : Mathf.RoundToInt(1f * sumFPS / countSumFPS);
	}

	protected void stopCheckFPS()
	{
		fps.onFPS -= onCheckFPS;
		fps.onFPS -= onCheckAvgFPS;
		fps.setUpdateInterval(oldFpsInterval);

		Env[] envs = FindObjectsOfType<Env>();
		bool notFound = true;
		if (envs != null && 0 < envs.Length)
		{
			foreach (Env env in envs)
			{
				if (this != env)
				{
					notFound = false;
					break;
				}
			}
		}
		if (notFound)
		{
			Application.targetFrameRate = oldTargetFrameRate;
		}

		Debug.Log(string.Format("{0} stopCheckFPS: step={1}, Application.targetFrameRate={2}, envs.Length={3}", GetType(), step, Application.targetFrameRate, envs.Length));
		save();
	}

	protected virtual void setStep(int st)
	{
		step = st;
		Debug.Log(string.Format("{0} setStep: step={1}", GetType(), step));
	}

	private void save()
	{
		// amt changes only after a session that ran checks. It grows by one when the step matches
		// the loaded step or nothing was loaded, and resets to 0 when the step changed.
		if (0 < operations)
		{
			amt = step == oldStep || oldStep == -1 ? amt + 1 : 0;
		}
		int avgFpsCount = avgFPS();
		// Counts consecutive sessions whose average is under 25. An average of 25 or more, or a
		// session with no samples, resets it to 0; an average of 22 after a count of 0 gives 1.
		if (0 < avgFpsCount)
		{
			oldAvgFpsCount = avgFpsCount < avgFpsLimit ? oldAvgFpsCount + 1 : 0;
		}
		else
		{
			oldAvgFpsCount = 0;
		}
		EnvData envData = new EnvData(id, version, step);
		envData.Launches = launches;
		envData.Amt = amt;
		envData.AvgCount = oldAvgFpsCount;
		PlayerPrefs.SetString(getEnvKey(), envData.ToString());
		operations = 0;
		Debug.Log(string.Format("Env: id={0}, version={1}, step={2}, amt={3}, launches={4}, data saved. {5}={6}", id, version, step, amt, launches, getEnvKey(), envData.ToString()));
	}

	private EnvData load()
	{
		string str = PlayerPrefs.GetString(getEnvKey());
		if (!string.IsNullOrEmpty(str))
		{
			return EnvData.create(str);
		}
		return null;
	}

	protected void clearSavedData()
	{
		PlayerPrefs.DeleteKey(getEnvKey());
	}

	private string getEnvKey()
	{
		return ENV_PREFIX + id.ToString();
	}

	/// <summary>
	/// With a matching record and amt under 3, one launch in three measures again and the others
	/// reuse the saved step. Once amt reaches 3, a previous low-average session clears the record
	/// and measures from scratch. Otherwise the saved step is applied and, above step 0, average
	/// FPS is sampled for the next save. A missing record or one with another version starts
	/// measuring.
	/// </summary>
	private void setQuality()
	{
		EnvData envData = load();
		if(envData != null)
		{
			if(envData.Version == version)
			{
				Debug.Log(string.Format("Env: id={0}, version={1}, step={2}, amt={3}, launches={4}, avgCount={5}, data loaded.", envData.Id, envData.Version, envData.Step, envData.Amt, envData.Launches, envData.AvgCount));
				oldStep = envData.Step;
				amt = envData.Amt;
				// A fresh record is saved with launches 1, so the next three loads give 2 and 3,
				// which reuse the step, and then 4, which measures.
				launches = envData.Launches + 1;
				oldAvgFpsCount = envData.AvgCount;
				if (amt < 3)
				{
					if (EnvData.isInStep(launches))
					{
						lightweightStart();
					}
					else
					{
						setStep(oldStep);
						save();
					}
				}
				else
				{
					if (1 <= oldAvgFpsCount)
					{
						clearSavedData();
						oldStep = -1;
						amt = 0;
						launches = 1;
						oldAvgFpsCount = 0;
						lightweightStart();
					}
					else
					{
						setStep(oldStep);
						if (0 < oldStep)
						{
							checkAvgFPS();
						}
					}
				}
			}
			else
			{
				Debug.Log(string.Format("Env: id={0}, version={1}, step={2}, amt={3}, launches={4}, avgCount={5}, data not valid.", envData.Id, envData.Version, envData.Step, envData.Amt, envData.Launches, envData.AvgCount));
				clearSavedData();
				lightweightStart();
			}
		}
		else
		{
			Debug.Log(string.Format("Env: id={0}, version={1}, data not present.", id, version));
			lightweightStart();
		}
	}

	private void Start()
	{
		oldTargetFrameRate = Application.targetFrameRate;
		if (lightmap == null)
		{
			setLightmaps();
		}
		else
		{
			setLightmaps(lightmap);
		}
		fps = FindObjectOfType<FPS>();
		if (fps == null)
		{
			Debug.LogError("Can't find FPS.");
		}
		else
		{
			oldFpsInterval = fps.updateInterval;
			setQuality();
		}
	}
	
	protected void OnDestroy()
	{
		if (IsInvoking())
		{
			CancelInvoke();
		}
		if (fps != null)
		{
			stopCheckAvgFPS();
			stopCheckFPS();
		}
	}

	protected static void goAniOff(GameObject go)
	{
		if (go.animation != null && go.animation.isPlaying)
		{
			go.animation.Stop();
		}
		go.SetActive(false);
	}

	protected static void goAniOn(GameObject go)
	{
		if (go.animation != null)
		{
			go.SetActive(true);
			go.animation.Play();
		}
	}

	protected static void psOff(ParticleSystem ps)
	{
		ps.Stop();
		ps.Clear();
		ps.gameObject.SetActive(false);
	}

	protected static void psOn(ParticleSystem ps)
	{
		ps.gameObject.SetActive(true);
		ps.Play();
	}

	protected static void peOn(ParticleEmitter pe)
	{
		pe.gameObject.SetActive(true);
		pe.emit = true;
	}

	protected static void peOff(ParticleEmitter pe)
	{
		pe.emit = false;
		pe.ClearParticles();
		pe.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sets the idle clip's time to the given offset, then shows and plays the flag. Without an
	/// Animation or an idle state, the flag is left as it was.
	/// </summary>
	protected static void flagOn(GameObject flag, float time)
	{
		Animation animation = flag.animation;
		if (animation != null)
		{
			AnimationState state = animation["idle"];
			if (state != null)
			{
				state.time = time;
				goAniOn(flag);
			}
		}
	}
}
