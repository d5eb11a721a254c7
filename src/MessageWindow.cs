using UnityEngine;

/// <summary>
/// Message window.
/// </summary>
public class MessageWindow : MelnoBexMonoBehaviour {
	/// <summary>
	/// Name of the message window game object instance.
	/// </summary>
	private const string messageWindowName = "MessageWindow";
	
	/// <summary>
	/// Reference to the "Ok" button callback method.
	/// </summary>
	private EventDelegate.Callback onOk;

	/// <summary>
	/// Reference to the "Cancel" button callback method.
	/// </summary>
	private EventDelegate.Callback onCancel;
	
	/// <summary>
	/// Reference to the "Ok" button GameObject.
	/// </summary>
	private GameObject buttonOk;
	
	/// <summary>
	/// Reference to the "Cancel" button GameObject.
	/// </summary>
	private GameObject buttonCancel;
	
	/// <summary>
	/// Reference to the message label.
	/// </summary>
	private UILabel messageLabel;
	
	/// <summary>
	/// This window is the only one.
	/// That is why this method has no any arguments.
	/// It simplifies working with this window.
	/// </summary>
	public void onOkButtonClick() {
		// A null callback makes the click do nothing; the window does not close itself, so callers
		// must call destroy().
		if (onOk != null) {
			onOk();
		}
	}
	
	/// <summary>
	/// Called when the window "Cancel" button has been clicked.
	/// </summary>
	public void onCancelButtonClick() {
		if (onCancel != null) {
			onCancel();
		}
	}
	
	/// <summary>
	/// Setting up the window "Ok" button caption.
	/// </summary>
	/// <param name='caption'>Caption.</param>
	public void setOkButtonCaption(string caption) {
		setButtonCaption(buttonOk, caption);
	}

	/// <summary>
	/// Setting up the window "Cancel" button caption.
	/// </summary>
	/// <param name='caption'>Caption.</param>
	public void setCancelButtonCaption(string caption) {
		setButtonCaption(buttonCancel, caption);
	}
	
	/// <summary>
	/// Sets up the "Ok" button on click callback method.
	/// </summary>
	/// <param name="onClick">On click callback method.</param>
	public void setOkButtonOnClick(EventDelegate.Callback onClick) {
		onOk = onClick;
	}
	
	/// <summary>
	/// Sets up the "Cancel" button on click callback method.
	/// </summary>
	/// <param name="onClick">On click callback method.</param>
	public void setCancelButtonOnClick(EventDelegate.Callback onClick) {
		onCancel = onClick;
	}

	/// <summary>
	/// Sets up the caption of the window button.
	/// </summary>
	/// <param name="button">Button game object reference.</param>
	/// <param name="caption">Caption.</param>
	private static void setButtonCaption(GameObject button, string caption) {
		// Requires a child named "Label" with a UILocalize component; the caption is set as a
		// localisation key, not as display text.
		var label = button.transform.Find("Label").GetComponent<UILocalize>();
		label.key = caption;
	}
	
	/// <summary>
	/// Sets up the message.
	/// </summary>
	/// <param name="message">Message.</param>
	public void setMessage(string message) {
		messageLabel.text = message;
	}

	/// <summary>
	/// Called automatically.
	/// </summary>
	private void Start() {
		ready = true;
	}
	
	/// <summary>
	/// Called automatically.
	/// </summary>
	private void Awake() {
		ready = false;
		
		onOk = null;
		onCancel = null;
		
		// Awake runs when the prefab is instantiated, so these references are already set before
		// create() configures the window.
		buttonOk = this.FindChild<UIButton>("ButtonOk").gameObject;
		buttonCancel = this.FindChild<UIButton>("ButtonCancel").gameObject;
		
		messageLabel = find<UILabel>("MessageLabel");
	}
	
	/// <summary>
	/// Создать окно сообщения в текущем UI.
	/// </summary>
	/// <param name="message">Текст сообщения</param>
	/// <param name="okCaption">Подпись кнопки Ok</param>
	/// <param name="cancelCaption">Подпись кнопки отмены</param>
	/// <param name="onOkClick">Коллбек кнопки Ok</param>
	/// <param name="onCancelClick">Коллбек кнопки отмены</param>
	public static void create(string message, string okCaption, string cancelCaption, EventDelegate.Callback onOkClick, EventDelegate.Callback onCancelClick) {
		// загрузить игровой объект с данными диалогового окна
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/MessageWindow");
		
		// найти "якорь", к которому будет привязанно данное диалоговое окно
		GameObject anchor = find<UIAnchor>("WindowPanel/AnchorTop").gameObject;
		
		// клонировать диалоговое окно в "якорь"
		GameObject go = NGUITools.AddChild(anchor, prefab);
		// The fixed name is what destroy() looks up, so create() must keep setting it.
		go.name = messageWindowName;
		
		// настроить содержимое диалогового окна
		MessageWindow script = go.GetComponent<MessageWindow>();
		script.setMessage(message);
		script.setOkButtonCaption(okCaption);
		script.setCancelButtonCaption(cancelCaption);
		// Passing null leaves that button without any action.
		script.setOkButtonOnClick(onOkClick);
		script.setCancelButtonOnClick(onCancelClick);
	}

	/// <summary>
	/// Уничтожить окно.
	/// </summary>
	public static void destroy() {
		// GameObject.Find returns only one active object with this name, so if two windows are
		// open, each call removes just one of them.
		var go = GameObject.Find(messageWindowName);
		if (go != null) {
			NGUITools.Destroy(go);
		}
	}
}
