/*
 * Base component that loads content for a window tab from a server. Download stores the target
 * controller and tab, shows a preloader and flags a request. The next Update then starts the
 * RunRequest coroutine, which posts the subclass's BuildForm to GetUrl. A good reply goes to
 * ProcessResponse and any other reply goes to ShowRequestError.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


public abstract class ContentDownloader : MonoBehaviour
{
	public WindowContentController windowContentController;

	public WindowContentScrollVController windowContentScrollVController
	{
		get
		{
			return (WindowContentScrollVController)windowContentController;
		}
	}

	public WindowTabContent windowTabContent;

	protected bool isRequestRunned = false;

	protected bool needRunRequest = false;


	public virtual void Download(WindowContentController _windowContentController, WindowTabContent _windowTabContent)
	{
		windowContentController = _windowContentController;
		windowTabContent = _windowTabContent;
		_windowContentController.ShowPreloader(LangManager.Translate("LBLY0655"));

		DoRunRequest();
	}

	public void DoRunRequest()
	{
        // While a request is in flight, a new call is dropped rather than queued. Several calls
        // before the next Update start only one request.
        if (!isRequestRunned)
        {
            needRunRequest = true;
        }
	}

	IEnumerator RunRequest()
	{
        isRequestRunned = true;
		WWWForm form = BuildForm();
		UnityWebRequest www = UnityWebRequest.Post(GetUrl(), form);
		yield return www.Send();

        isRequestRunned = false;

		// Success needs three things: no transport error, the expected PHP response code and a
		// non-empty body.
		if (!www.isError && www.responseCode == RatingManager.IS_OK_PHP_RESPONSE && !string.IsNullOrEmpty(www.downloadHandler.text))
		{
			ProcessResponse(www.downloadHandler.text);
		}
		else
		{
			ShowRequestError();
		}
	}

	public abstract WWWForm BuildForm();
	public abstract string GetUrl();
	public abstract void ProcessResponse(string _response);
	public abstract void ShowRequestError();

	public virtual void OnDisable()
	{
		isRequestRunned = false;

		StopAllCoroutines();
	}

	protected virtual void Update()
	{
        // The request always starts from Update on a later frame, not inside the DoRunRequest
        // caller. Because Update does not run while the component is disabled, a pending flag
        // waits until it is enabled again.
        if (needRunRequest)
        {
            needRunRequest = false;
            StartCoroutine(RunRequest());
        }
	}
}
