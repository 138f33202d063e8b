/*
 * Sends GET and POST requests with WWW and reports to a callback: the finished WWW on success, or
 * null when there is no network, the request fails, or it runs longer than the timeout in seconds.
 */
using System.Collections;
using UnityEngine;

public class DGWWW : DGSingleton<DGWWW>
{
	#region Public Methods *

	public void GET(string url, System.Action<WWW> callback, float timeout = 10.0f)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
			callback.Invoke(null);
            return;
        }

        var www = new WWW(url);
        // The coroutine runs on the singleton, so it is not tied to the caller's lifetime.
        StartCoroutine(DGWWW.Instance.WaitForRequest(www, callback, timeout));
    }

    public void POST(string url, WWWForm form, System.Action<WWW> callback, float timeout = 10F)
    {
        Debug.Log(string.Format("{0}?{1}", url, DGMisc.ByteToString(form.data)));

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
			callback.Invoke(null);
            return;
        }

        var www = new WWW(url, form);
        StartCoroutine(DGWWW.Instance.WaitForRequest(www, callback, timeout));
    }

    private IEnumerator WaitForRequest(WWW www, System.Action<WWW> callback, float timeout)
    {
        var timer = 0f;
        bool isDisposed = false;

        do
        {
            // Check for timeout.
            if (timer > timeout)
            {
                isDisposed = true;
                www.Dispose();
                break;
            }

            // The timer adds frame time, so with the default 10 s the request is disposed on the
            // first frame after 10 s have passed.
            timer += Time.deltaTime;
            yield return null;
        } while (!www.isDone && string.IsNullOrEmpty(www.error));

        if (!isDisposed && www.isDone && string.IsNullOrEmpty(www.error))
        {
			// A successful WWW is not disposed here; disposing it is left to the callback.
			callback.Invoke(www);
        }
        else
        {
            if (!isDisposed)
                www.Dispose();
			callback.Invoke(null);
        }
    }

	#endregion



}
