/*
 * Applies fixed quality and frame-rate settings in Awake, reads the default interface orientation
 * from the settings resource, and keeps ready false until the screen has reached that orientation
 * on Android or iOS. Awake fills the static orientation before Start runs the init coroutine,
 * which hands off to waitScreenOrientation to poll once per frame. Pausing clears ready, and
 * resuming reruns init before setting ready again.
 */
using UnityEngine;

/// <summary>
/// Задание настроек для графического интерфейса пользователя.
/// </summary>
public class UISettings : MelnoBexMonoBehaviour {
	/// <summary>
	/// Имя файла с настройками проекта.
	/// </summary>
	private const string playerSettingsFileName = "settings";
	
	/// <summary>
	/// Имя раздела с умолчательными настройками проекта.
	/// </summary>
	private const string sectionName = "PlayerSettings";
	
	/// <summary>
	/// Имя ключа с указанием ориентации приложения.
	/// </summary>
	private const string UIOrientationName = "UIOrientation";

	/// <summary>
	/// Возможные варианты ориентации приложения.
	/// </summary>
	public enum UIOrientation {
		/// <summary>
		/// readPlayerSettings turns the stored text into one of these with Enum.Parse, so the
		/// settings value must spell a name here exactly, case included, or give its number.
		/// </summary>
		Portrait = 0, 
		PortraitUpsideDown = 1, 
		LandscapeRight = 2, 
		LandscapeLeft = 3, 
		AutoRotation = 4
	}

	/// <summary>
	/// Ориентация приложения на экране.
	/// </summary>
	private static UIOrientation defaultInterfaceOrientation;

	/// <summary>
	/// Инициализация настроек.
	/// </summary>
	/// <returns>Ожидатьм процесс.</returns>
	private System.Collections.IEnumerator init() {
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			// ожидать выставления ориентации экрана
			yield return StartCoroutine(waitScreenOrientation());
		}
	}
	
	/// <summary>
	/// Ожидать выставления ориентации экрана.
	/// </summary>
	/// <returns>Ожидатьм процесс.</returns>
	private System.Collections.IEnumerator waitScreenOrientation() {
		// With AutoRotation the loop yields a frame first, then ends once the current orientation
		// is one that autorotation allows; for example, if only the two landscape rotations are
		// allowed, a Portrait screen keeps it waiting.
		if (defaultInterfaceOrientation == UIOrientation.AutoRotation) {
			var rot = false;
			do {
				yield return null;
				if (!rot && Screen.autorotateToLandscapeLeft) {
					rot = Screen.orientation == ScreenOrientation.LandscapeLeft;
				}
				if (!rot && Screen.autorotateToLandscapeRight) {
					rot = Screen.orientation == ScreenOrientation.LandscapeRight;
				}
				if (!rot && Screen.autorotateToPortrait) {
					rot = Screen.orientation == ScreenOrientation.Portrait;
				}
				if (!rot && Screen.autorotateToPortraitUpsideDown) {
					rot = Screen.orientation == ScreenOrientation.PortraitUpsideDown;
				}
			} while (rot == false);
		} else {
			// Each fixed orientation maps to its ScreenOrientation; a value outside these cases
			// leaves Unknown and skips the wait.
			var scrOrientation = ScreenOrientation.Unknown;
			switch (defaultInterfaceOrientation) {
				case UIOrientation.LandscapeLeft:
					scrOrientation = ScreenOrientation.LandscapeLeft;
					break;
				case UIOrientation.LandscapeRight:
					scrOrientation = ScreenOrientation.LandscapeRight;
					break;
				case UIOrientation.Portrait:
					scrOrientation = ScreenOrientation.Portrait;
					break;
				case UIOrientation.PortraitUpsideDown:
					scrOrientation = ScreenOrientation.PortraitUpsideDown;
					break;
			}
			if (scrOrientation != ScreenOrientation.Unknown) {
				// Yields at least one frame, then waits with no time limit until the screen
				// reports the configured orientation.
				do {
					yield return null;
				} while (Screen.orientation != scrOrientation);
			}
		}
	}
	
	/// <summary>
	/// Автозагрузка.
	/// </summary>
	/// <param name="pause">Если <c>true</c>, то сворачивание.</param>
	/// <returns>Ожидатьм процесс.</returns>
	private System.Collections.IEnumerator OnApplicationPause(bool pause) {
		// Going to the background only clears ready; init runs again on resume only if ready is
		// false, so a resume with no prior pause does not wait again.
		if (pause) {
			ready = false;
		} else {
			if (!ready) {
				yield return StartCoroutine(init());
				ready = true;
			}
		}
	}
	
	/// <summary>
	/// Автозагрузка.
	/// </summary>
	/// <returns>Ожидатьм процесс.</returns>
	private System.Collections.IEnumerator Start() {
		yield return StartCoroutine(init());
		ready = true;
	}

	/// <summary>
	/// Автозагрузка.
	/// </summary>
	private void Awake() {
		// ready stays false from here until init has finished in Start.
		ready = false;

		QualitySettings.antiAliasing = 2;
		QualitySettings.vSyncCount = 0;
		QualitySettings.masterTextureLimit = 0;
		QualitySettings.blendWeights = BlendWeights.FourBones;
		QualitySettings.pixelLightCount = 2;
		
		// With vSyncCount set to 0 above, this target of 30 is what limits the frame rate.
		Application.targetFrameRate = 30;
		
		Debug.Log(string.Format("antiAliasing={0}, vSyncCount={1}, masterTextureLimit={2}, targetFrameRate={3}, activeColorSpace={4}, anisotropicFiltering={5}, desiredColorSpace={6}, lodBias={7}, maximumLODLevel={8}, maxQueuedFrames={9}, particleRaycastBudget={10}, pixelLightCount={11}, shadowCascades={12}, shadowDistance={13}, shadowProjection={14}, softVegetation={15}",
			QualitySettings.antiAliasing,
			QualitySettings.vSyncCount,
			QualitySettings.masterTextureLimit,
			Application.targetFrameRate,
			QualitySettings.activeColorSpace,
			QualitySettings.anisotropicFiltering,
			QualitySettings.desiredColorSpace,
			QualitySettings.lodBias,
			QualitySettings.maximumLODLevel,
			QualitySettings.maxQueuedFrames,
			QualitySettings.particleRaycastBudget,
			QualitySettings.pixelLightCount,
			QualitySettings.shadowCascades,
			QualitySettings.shadowDistance,
			QualitySettings.shadowProjection,
			QualitySettings.softVegetation
			));

		// Runs in Awake so defaultInterfaceOrientation is set before Start calls init.
		readPlayerSettings();
	}

	/// <summary>
	/// Чтение настроек проекта из файла.
	/// </summary>
	private static void readPlayerSettings() {
		// Loads the TextAsset named settings from a Resources folder; IniFile parses it and the
		// PlayerSettings section supplies the UIOrientation value.
		var csv = Resources.Load<TextAsset>(playerSettingsFileName);
		
		var ini = new IniFile();
		ini.load(csv);
		
		var section = ini.getSection(sectionName);

		// A value that is not an enum name or number makes Enum.Parse throw, which ends Awake at
		// this call.
		defaultInterfaceOrientation = (UIOrientation) System.Enum.Parse(typeof(UIOrientation), section.getValue(UIOrientationName));
	}
}
