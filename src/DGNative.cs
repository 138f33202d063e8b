using System;
using System.IO;
using UnityEngine;

public class DGNative : DGSingleton<DGNative>
{
	#region Public Value

	public static bool IsLowMemory()
	{
		return (SystemInfo.systemMemorySize < 900);
	}

	#endregion


	#region Private Value

#if UNITY_ANDROID
	private AndroidJavaObject activity;
#endif
	#endregion





	#region instance Methods *
	public override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(gameObject);

#if UNITY_ANDROID
		var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
#endif
	}

	public string OSVersion
	{
		get
		{
#if UNITY_ANDROID
			using (var version = new AndroidJavaClass("android.os.Build$VERSION"))
			{
				return version.GetStatic<string>("RELEASE");
			}
#else
			return string.Empty;
#endif
		}
	}

	public string UserLocaleCountryCode
	{
		get
		{
#if UNITY_ANDROID
			var locale = new AndroidJavaClass("java.util.Locale");
			AndroidJavaObject localeObj = locale.CallStatic<AndroidJavaObject>("getDefault");
			string countryCode = localeObj.Call<string>("getCountry");
			return countryCode;
#else
			return string.Empty;
#endif
		}
	}

	#region Local Notification Methods

	public void scheduleLocalNotification(string message, int interval, int tag)
	{
	}
	public void cancelLocalNotification(int tag)
	{
	}

	#endregion

	#endregion

	#region Public Virtual Methods *



	#endregion


	#region Public Methods *

	public Texture2D Capture(Camera camera, int width, int height)
	{
		var rt = new RenderTexture(width, height, 24);
		camera.targetTexture = rt;
		var texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
		camera.Render();
		RenderTexture.active = rt;
		texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		camera.targetTexture = null;
		RenderTexture.active = null;
		Destroy(rt);
		return texture;
	}


	public void ShareTextNative(string text)
	{
#if UNITY_ANDROID
		var intentClass = new AndroidJavaClass("android.content.Intent");
		var intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("addFlags", intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION"));
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
		intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		activity.Call("startActivity", intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, text));
#endif
	}

	public void ShareImageNative(string text, Texture2D texture)
	{
#if UNITY_ANDROID
		byte[] bytes = texture.EncodeToPNG();
		Destroy(texture);

		//Save image to local storage
		string DestinationTo = Application.persistentDataPath + "/image.png";
		File.WriteAllBytes(DestinationTo, bytes);

		var intentClass = new AndroidJavaClass("android.content.Intent");
		var intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("addFlags", intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION"));
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);

		//Read from local storage
		var uriClass = new AndroidJavaClass("android.net.Uri");
		var fileObject = new AndroidJavaObject("java.io.File", DestinationTo);
		var exists = fileObject.Call<bool>("exists");
		if (exists)
		{
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject));
		}
		intentObject.Call<AndroidJavaObject>("setType", "image/*");
		activity.Call("startActivity", intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, text));
#endif
	}

	public void PopEmailWindow(string subject, string body, string recipient)
	{
#if UNITY_ANDROID
		var intentClass = new AndroidJavaClass("android.content.Intent");
		var intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "message/rfc822");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_EMAIL"), new string[] { recipient });
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);
		activity.Call("startActivity", intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Send email"));
#endif
	}

	public static bool IsFacebookAppInstalled()
	{
#if UNITY_ANDROID
		var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		var packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
		var packages = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
		int count = packages.Call<int>("size");

		for (int i = 0; i < count; ++i)
		{
			var package = packages.Call<AndroidJavaObject>("get", i);
			string packageName = package.Get<string>("packageName");
			if (packageName.CompareTo("com.facebook.katana") == 0)
			{
				return true;
			}
		}
		return false;
#else
		return false;
#endif
	}
	#endregion


	#region Event Handlers *



	#endregion


	#region Internal Methods *


	#endregion


	#region Properties *


	#endregion
}
