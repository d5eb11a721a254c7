using UnityEngine;

/// <summary>
/// Окно прогресса загрузки файлов.
/// </summary>
public class ProgressWindow : MelnoBexMonoBehaviour {
	/// <summary>
	/// размерность кБайт
	/// </summary>
	private const string kb = "kb";

	/// <summary>
	/// разделитель в строке
	/// </summary>
	private const string slesh = " / ";

	/// <summary>
	/// Полоса загрузки.
	/// </summary>
	private UISlider progressBar;
	
	/// <summary>
	/// Надпись "Порционно загружено".
	/// </summary>
	private UILabel countLabel;
	
	/// <summary>
	/// Надпись "Загружено кБайт".
	/// </summary>
	private UILabel sliderLabel;
	
	/// <summary>
	/// Задать количество загруженного и сколько всего.
	/// </summary>
	/// <param name="current">Сколько загружено</param>
	/// <param name="total">Сколько всего</param>
	public void setCount(int current, int total) {
		countLabel.text = current.ToString() + slesh + total.ToString();
	}
	
	/// <summary>
	/// Индикатор загрузки.
	/// </summary>
	/// <param name="current">Сколько загружено</param>
	/// <param name="total">Сколько всего</param>
	public void setSize(long current, long total) {
		// A total of zero shows an empty bar and avoids dividing by zero. For example, 300 of 1200
		// gives 0.25.
		progressBar.value = total > 0 ? 1f * current / total : 0f;
		// The numbers are printed exactly as passed in and are not converted, so callers must
		// already pass kilobytes.
		sliderLabel.text = current.ToString() + ' ' + kb + slesh + total.ToString() + ' ' + kb;
	}

	/// <summary>
	/// Автозагрузка.
	/// </summary>
	private void Start() {
		ready = true;
	}
	
	/// <summary>
	/// Автозагрузка.
	/// </summary>
	private void Awake() {
		ready = false;
		
		var lable = "Progress Bar";
		progressBar = find<UISlider>(lable);
		sliderLabel = find<UILabel>(lable + "/Label");
		countLabel = find<UILabel>("LabelCount");
		
		// Clears the placeholder text that came from the prefab; the zero total leaves the bar
		// empty.
		setCount(0, 0);
		setSize(0, 0);
	}
}
