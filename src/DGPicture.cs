/*
 * Loads a picture from a URL onto the Image or SpriteRenderer of its own GameObject, with an
 * optional spinning indicator shown while it loads. SetPicture starts the LoadTexture coroutine at
 * once if the object is active, or stores it in _loadFunction for OnEnable to start later. A
 * static counter shared by all DGPicture instances caps concurrent loads at 8, or 5 on low-memory
 * devices. Downloaded bytes are cached under persistentDataPath, so a later load of the same URL
 * reads the file instead.
 */
using System.Collections;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class DGPicture : MonoBehaviour
{
	#region Public Value

	public GameObject indicator;
	public IndicatorType indicatorType;

	public enum IndicatorType
	{
		Rotate
	}

	#endregion
	#region Private Value

	/// <summary>
	/// LoadTexture adds one when it takes a slot and removes one when it ends, and CancelLoad also
	/// removes one.
	/// </summary>
	private static int loadingCount = 0;
	private Texture2D _texture;
	private System.Action _callback;
	private System.Action _loadFunction;
	private bool isLoading;
	private int maxLoading;

	#endregion

	#region Instance Methods *

	#region Public Virtual Methods *

	private void Awake()
	{
		// DGNative.IsLowMemory is true below 900 MB of system memory, which gives a cap of 5.
		maxLoading = !DGNative.IsLowMemory() ? 8 : 5;
	}
	private void OnEnable()
	{
		// LoadTexture clears _loadFunction when it finishes, so a later re-enable does not reload;
		// if the object is disabled before that, the next OnEnable starts the load again.
		if (_loadFunction != null)
		{
			_loadFunction();
		}
	}

	private void OnDisable()
	{
		// Deactivating the GameObject stops its coroutines, so a running load never reaches its
		// own decrement and CancelLoad releases its slot instead.
		if (isLoading)
			CancelLoad();
	}

	#endregion


	#region Public Methods *

	public void SetPicture(ImageType type, string url, System.Action callback = null)
	{
		// A null or empty url leaves the callback, indicator and picture untouched.
		if (string.IsNullOrEmpty(url)) return;
		_callback = callback;

		StartIndicator();

		// A coroutine cannot start on an inactive GameObject, so the load is deferred until
		// OnEnable.
		if (gameObject.activeInHierarchy)
		{
            StartCoroutine(LoadTexture(type, url, gameObject, _texture));
        }
		else
		{
            // Only the latest call is kept, so a second SetPicture while inactive replaces the
            // first.
            _loadFunction = () =>
			{
				StartCoroutine(LoadTexture(type, url, gameObject, _texture));
			};
		}
    }

	public void SetPictureWithSprite(ImageType type, Sprite sprite)
	{
		if (type == ImageType.UIImage)
		{
			gameObject.GetComponent<Image>().sprite = sprite;
		}
		else if (type == ImageType.Sprite2D)
		{
			gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
		}
	}

	public void CancelLoad()
	{
		isLoading = false;
		loadingCount--;
		DestroyIndicator();
	}

	#endregion


	#region Event Handlers *




	#endregion


	#region Internal Methods *
	private IEnumerator LoadTexture(ImageType type, string url, GameObject obj, Texture2D texture)
	{
		// Waits in 0.1 s steps while maxLoading loads are running.
		while (loadingCount >= maxLoading)
		{
			yield return new WaitForSeconds(0.1f);
		}

		isLoading = true;
		loadingCount++;
		// The cache name holds the host and the whole path, so "http://host/a/b.png" is cached as
		// "host_a_b.png" and two pictures with the same file name in different folders differ.
		var uri = new System.Uri(url);
		var cacheFileName = (uri.Host + uri.AbsolutePath).Replace('/', '_');

		var localPath = string.Format("{0}/{1}", Application.persistentDataPath, cacheFileName);
		// The query is not part of the name, so "a.png?v=2" is cached as "host_a.png".
		localPath = localPath.Split('?')[0];
		url = url.Replace("\\", string.Empty);

		var isLocal = File.Exists(localPath);

		WWW www;
		// On WebGL the cache is never read, and the write below is skipped there too.
		if (isLocal && Application.platform != RuntimePlatform.WebGLPlayer)
		{
			www = new WWW(string.Format("file://{0}", localPath));
		}
		else
		{
			www = new WWW(url);
		}

		yield return www;

		if (www.error != null)
		{
			Debug.LogError(www.error);
		}
		else
		{
			// An 8x8 result is treated as an undecodable image, so nothing is cached or shown. Each
			// read of www.texture makes a new texture, so it is read once and destroyed after.
			Texture2D loaded = www.texture;
			if (loaded.width == 8 && loaded.height == 8)
			{
				Debug.Log("unsupported file");
			}
			else
			{
				if (!isLocal && Application.platform != RuntimePlatform.WebGLPlayer)
				{
					File.WriteAllBytes(localPath, www.bytes);
				}
				yield return new WaitForEndOfFrame();
				// LoadImageIntoTexture resizes the texture to the image, so the 4x4 size does not
				// limit it.
				texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
				www.LoadImageIntoTexture(texture);

				// The pivot is the centre and one pixel is one unit, so a 256x256 image is 256
				// units wide on a SpriteRenderer.
				var sprite = Sprite.Create(texture,
					new Rect(0, 0, texture.width,
						texture.height),
					Vector2.one * 0.5F,
					1.0f);

				if (type == ImageType.UIImage)
				{
					obj.GetComponent<Image>().sprite = sprite;
				}
				else if (type == ImageType.Sprite2D)
				{
					obj.GetComponent<SpriteRenderer>().sprite = sprite;
				}
			}
			Destroy(loaded);
		}
		www.Dispose();
		// The indicator object is destroyed, not hidden, so later calls on this DGPicture find no
		// indicator to show.
		DestroyIndicator();

		loadingCount--;
		isLoading = false;
		// The callback also runs after an error or an unsupported file, and is cleared so it runs
		// only once.
		if (_callback != null)
		{
			_callback();
			_callback = null;
		}

		if (_loadFunction != null)
		{
			_loadFunction = null;
		}
	}

	private void StartIndicator()
	{
		if (indicator != null)
		{
			indicator.SetActive(true);
			if (indicatorType == IndicatorType.Rotate)
			{
				// Each one-second loop turns the indicator a further -360 degrees relative to
				// where it is, so it spins without end.
				indicator.transform.DOLocalRotate(new Vector3(0, 0, -360), 1.0F, RotateMode.Fast).SetRelative(true).SetLoops(-1, LoopType.Incremental);
			}
		}
	}

	private void DestroyIndicator()
	{
		if (indicator != null)
		{
			Destroy(indicator);
		}
	}
	#endregion


	#endregion

	#region Public Value

	#endregion

	#region Private Methods *


	#endregion


	#region Properties *


	#endregion


}
