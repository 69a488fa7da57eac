/*
 * Shows a loading message while the game language changes. Show does nothing when the target
 * already equals the current language; otherwise it records the target, resets the timer and
 * activates the object. The next Update performs the change once, and later frames keep checking
 * until the current language matches the target or the timeout passes. Hide resets all state and
 * deactivates the object, which also stops Update from running.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeLanguagePreloaderController : MonoBehaviour {
    private static ChangeLanguagePreloaderController instance;
    public Text messageText;
    protected float timeOutCounter;
    public float timeout = 3.0f;

    protected SystemLanguage targetLanguage = SystemLanguage.Unknown;
    protected bool changeLanguage;


    public static ChangeLanguagePreloaderController Instance
    {
        get
        {
            // Resources.FindObjectsOfTypeAll also finds inactive objects, so the hidden loader can
            // be located; the first match is cached, and if there is none the error is logged and
            // null is returned.
            if (!instance) {
                ChangeLanguagePreloaderController[] controllers = Resources.FindObjectsOfTypeAll<ChangeLanguagePreloaderController>();
                if (controllers.Length > 0) {
                    instance = controllers[0];
                } else {
                    Debug.LogError(@"ChangeLanguagePreloaderController не найден");
                }
            }
            return instance;
        }
    }

    private void Update()
    {
        if(this.changeLanguage){ //возможно, в следующем кадре лоадер не будет виден, и смена языка не будет пройдена
            if (this.targetLanguage != SystemLanguage.Unknown) {
                LangManager.Instance.ChangeLanguage(this.targetLanguage);
			}
            this.changeLanguage = false;
		}    
        
        // With the default timeout of 3 and a frame time of about 0.0167 at 60 fps, the loader
        // hides after roughly 180 frames if the language never matches.
        if(this.timeOutCounter > this.timeout || this.targetLanguage == LangManager.Instance.CurrentLanguage){
            this.Hide();
        }else{
            this.timeOutCounter += Time.deltaTime;
        }
        

    }

    protected void ResetTimeOut()
    {
        this.timeOutCounter = 0.0f;
    }

    public void Show(string _message, SystemLanguage _targetLanguage){        
        if(_targetLanguage != LangManager.Instance.CurrentLanguage){
            this.ResetTimeOut();
            this.messageText.text = _message;
            this.targetLanguage = _targetLanguage;
            this.changeLanguage = true;
            this.gameObject.SetActive(true);
		}
	}

    public void Hide(){
        this.changeLanguage = false;
        this.targetLanguage = SystemLanguage.Unknown;
        this.ResetTimeOut();
        this.gameObject.SetActive(false);
    }

    public bool IsActive(){
        return this.gameObject.activeSelf;
	}

    public void HideIfActive(){
        if (this.IsActive())
        {
            this.Hide();
        }
	}
}
