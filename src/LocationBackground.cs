using UnityEngine;

/// <summary>
/// Подложка для меню навигации и экранов локаций.
/// </summary>
public class LocationBackground : MelnoBexMonoBehaviour {
	/// <summary>
	/// Путь к текстурам.
	/// </summary>
	private string path;
	
	/// <summary>
	/// Текстура.
	/// </summary>
	private UITexture texture;

	/// <summary>
	/// Перечислитель загрузки текстуры.
	/// </summary>
	private System.Collections.IEnumerator e;

	/// <summary>
	/// Сетевая загрузка.
	/// </summary>
	private WWW www;

	/// <summary>
	/// Задать текстуру подложки по имени файла.
	/// </summary>
	/// <param name="fileName">Имя файла</param>
	public void setTexture(string fileName) {
		// The file name is appended to the folder path from Awake, which already ends in '/', so
		// pass a bare name without a leading slash.
		var file = path + fileName;
		while (www != null) {
			;
		}
		// The coroutine is stepped by hand on the calling thread instead of being started with
		// StartCoroutine, so this call returns only after the download has finished.
		e = setTextureC(file);
		while (e.MoveNext()) {
			;
		}
	}

	/// <summary>
	/// Задать текстуру подложки из файла.
	/// </summary>
	/// <param name="fileName">Имя файла</param>
	private void setTextureFromFile(string fileName) {
		try {
			var bytes = System.IO.File.ReadAllBytes(fileName);
			if (bytes != null && bytes.Length > 0) {
				// убрать старую текстуру, если она уже была выделена
				if (texture.mainTexture != null) {
					if (!Application.isEditor) {
						Destroy(texture.mainTexture);
					} else {
						DestroyImmediate(texture.mainTexture, true);
					}
				}
				
				// загрузить новое изображение в текстуру
				texture.mainTexture = new Texture2D(1, 1);
				((Texture2D) texture.mainTexture).LoadImage(bytes);
				
				// масштабировать подложку
				if (texture.mainTexture != null) {
					scaleTexture();
				}
			}
		} catch {
			// ничего не делать
		}
	}

	/// <summary>
	/// Задать текстуру подложки из файла.
	/// </summary>
	/// <param name="fileName">Имя файла</param>
	private System.Collections.IEnumerator setTextureC(string fileName) {
		// загрузить текстуру
		www = new WWW(fileName);
		
		// ожидать загрузки текстуры из сети
		while (www == null) {
			yield return null;
		}
		// Each yield returns control to the MoveNext loop in setTexture, so this check is polled
		// with no frame wait between passes.
		while (!www.isDone) {
			yield return null;
		}
		
		if (string.IsNullOrEmpty(www.error)) {
			// убрать старую текстуру, если она уже была выделена
			if (texture.mainTexture != null) {
				// Outside the editor the old texture is destroyed with Destroy; in the editor
				// DestroyImmediate with allowDestroyingAssets true is used so it can also remove a
				// texture that is an asset.
				if (!Application.isEditor) {
					Destroy(texture.mainTexture);
				} else {
					DestroyImmediate(texture.mainTexture, true);
				}
			}
			
			// задать текстуру
			texture.mainTexture = www.textureNonReadable;
			
			// масштабировать подложку
			if (texture.mainTexture != null) {
				scaleTexture();
			}
		} else {
			// показать ошибку
			Debug.LogError(www.error);
		}
		
		// освободить загрузчик
		www.Dispose();
		www = null;
	}
	
	/// <summary>
	/// Подгонка подложки под размер экрана.
	/// </summary>
	private void scaleTexture() {
		// The texture keeps its own aspect ratio. For example, a 1024x512 image given a scale of
		// 1.5 becomes a 1536x768 widget.
		float scale = ScreenTools.getTextureScale(texture.mainTexture.width, texture.mainTexture.height, Screen.width, Screen.height);
		texture.width = Mathf.RoundToInt(texture.mainTexture.width * scale);
		texture.height = Mathf.RoundToInt(texture.mainTexture.height * scale);
	}

	/// <summary>
	/// Автозагрузка.
	/// </summary>
	private void Awake() {
		texture = GetComponent<UITexture>();
		path = AssetBundleManager.getFileProtocol() + AssetBundleManager.getTexturesPath("Backgrounds") + '/';
	}
}
