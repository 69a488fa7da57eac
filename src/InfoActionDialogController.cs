/*
 * Drives one shared modal dialog with a title, a message, up to two buttons and an optional
 * slider. Every ShowDialog overload fills in defaults and passes into the twelve-parameter
 * version. That version configures the widgets only while the dialog object is inactive; while it
 * is active, plain one-button messages are appended to a queue on gameDataManager instead.
 * ShowMessageFromQueue drains that queue one message at a time, and each button click runs
 * CloseWindow before the caller's action.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Linq;

public class InfoActionDialogController : WindowController {
	private static InfoActionDialogController instance;
    
	/// <summary>
	/// Colors are passed around as hex strings and turned into Color values by
	/// Singleton.ParseHexStringColor when a button is tinted.
	/// </summary>
	public const string COLOR_WHITE_STRING = @"#FFFFFFFF";
    public const string COLOR_GREEN_BUTTON_STRING = @"#00FF56FF";
    public const string COLOR_RED_BUTTON_STRING = @"#FD5E5EFF";

    /// <summary>
    /// Default slider maximum for overloads that take none; with a value of 1 the label reads 1/20.
    /// </summary>
    public const int DEFAULT_SLIDER_MAXVALUE = 20;
    public const int DEFAULT_SLIDER_MINVALUE = 1;

    /// <summary>
    /// The left button's x is rewritten on every showing: DEFAULT when a right button is shown,
    /// OFFSETED when the right text is empty.
    /// </summary>
    public const float DEFAULT_LEFT_BUTTON_POSX = -106f;
    public const float OFFSETED_LEFT_BUTTON_POSX = 20f;
	
	public Text titleText;
	public Text messageText;
	public Text leftButtonTxt;
	public Text rightButtonTxt;

	public Button leftButton;
	public Button rightButton;

	public Slider slider;
	public Text sliderText;

	/// <summary>
	/// Finds the dialog lazily with Resources.FindObjectsOfTypeAll, which also returns inactive
	/// objects, and caches the first result. If none is found it logs an error and returns null,
	/// and the search runs again on the next call.
	/// </summary>
	public static InfoActionDialogController Instance() {
		if (!instance) {
			InfoActionDialogController[] controllers = Resources.FindObjectsOfTypeAll<InfoActionDialogController>();
			if (controllers.Length > 0) {
				instance = controllers[0];
			}
			if (!instance){
				Debug.LogError(@"InfoActionDialogController не найден");
			}
		}
		return instance;
	}


    /// <summary>
    /// Two-button prompt. The left button closes the dialog and then opens the buy window with
    /// false; the right button only closes. Left is tinted green, right red, and the default title
    /// is used.
    /// </summary>
    public void ShowDialogAddMoney(string _message){
        this.ShowDialog(_message, 
                        LangManager.Translate("LBLY0634"), 
                        LangManager.Translate("LBLY0303"), 
                        delegate{
                            Singleton.Instance.uiManager.ShowBuyPlayMoneyWindow(false);
                        }, 
                        null, 
                        false, 
                        COLOR_GREEN_BUTTON_STRING,
                        COLOR_RED_BUTTON_STRING);

    }

	/// <summary>
	/// One-button notice. This exact form, with the translated left text, an empty right text and
	/// no actions, is the one that gets queued when the dialog is already open.
	/// </summary>
	public void ShowMessage(string _message) {
        this.ShowDialog(_message, LangManager.Translate("LBLY0424"));
	}

    /// <summary>
    /// Eleven-parameter overload: passes its arguments through with a starting slider value of 1.
    /// </summary>
    public void ShowDialog(string _message, 
            string _leftButtonTxt,
            string _rightButtonTxt,
            UnityEngine.Events.UnityAction _leftButtonAction,
            UnityEngine.Events.UnityAction _rightButtonAction, 
            bool _showSlider, 
            string _leftButtonColor,
            string _rightButtonColor,
            string _title,
            int _sliderMaxValue,
            int _sliderMinValue)
    {
        this.ShowDialog(_message, 
                        _leftButtonTxt,
                        _rightButtonTxt, 
                        _leftButtonAction, 
                        _rightButtonAction, 
                        _showSlider, 
                        _leftButtonColor, 
                        _rightButtonColor, 
                        _title, 
                        _sliderMaxValue, 
                        _sliderMinValue,
                        1);
    }

    /// <summary>
    /// Slider minimum and starting value both become 1.
    /// </summary>
    public void ShowDialog(string _message, 
                           string _leftButtonTxt,
                           string _rightButtonTxt,
                           UnityEngine.Events.UnityAction _leftButtonAction,
                           UnityEngine.Events.UnityAction _rightButtonAction, 
                           bool _showSlider, 
                           string _leftButtonColor,
                           string _rightButtonColor,
                           string _title,
                           int _sliderMaxValue)
    { 
        this.ShowDialog(_message, 
                        _leftButtonTxt,
                        _rightButtonTxt, 
                        _leftButtonAction, 
                        _rightButtonAction, 
                        _showSlider, 
                        _leftButtonColor, 
                        _rightButtonColor, 
                        _title, 
                        _sliderMaxValue,
                        1,
                        1);

    }

    /// <summary>
    /// Adds DEFAULT_SLIDER_MAXVALUE, so the slider spans 1 to 20 and starts at 1.
    /// </summary>
    public void ShowDialog(string _message, 
                           string _leftButtonTxt,
                           string _rightButtonTxt,
                           UnityEngine.Events.UnityAction _leftButtonAction,
                           UnityEngine.Events.UnityAction _rightButtonAction, 
                           bool _showSlider, 
                           string _leftButtonColor,
                           string _rightButtonColor,
                           string _title)
    {

        this.ShowDialog(_message, 
                        _leftButtonTxt,
                        _rightButtonTxt, 
                        _leftButtonAction, 
                        _rightButtonAction, 
                        _showSlider, 
                        _leftButtonColor, 
                        _rightButtonColor, 
                        _title, 
                        DEFAULT_SLIDER_MAXVALUE,
                        1,
                        1);


    }

    /// <summary>
    /// Supplies the default translated title.
    /// </summary>
    public void ShowDialog(string _message, 
                           string _leftButtonTxt,
                           string _rightButtonTxt,
                           UnityEngine.Events.UnityAction _leftButtonAction,
                           UnityEngine.Events.UnityAction _rightButtonAction, 
                           bool _showSlider, 
                           string _leftButtonColor,
                           string _rightButtonColor)
    {
       
        this.ShowDialog(_message, 
                        _leftButtonTxt,
                        _rightButtonTxt, 
                        _leftButtonAction, 
                        _rightButtonAction, 
                        _showSlider, 
                        _leftButtonColor, 
                        _rightButtonColor, 
                        LangManager.Translate("LBLY0633"), 
                        DEFAULT_SLIDER_MAXVALUE,
                        1,
                        1);
    }

    /// <summary>
    /// The right button falls back to white.
    /// </summary>
    public void ShowDialog(string _message, 
                           string _leftButtonTxt,
                           string _rightButtonTxt,
                           UnityEngine.Events.UnityAction _leftButtonAction,
                           UnityEngine.Events.UnityAction _rightButtonAction, 
                           bool _showSlider, 
                           string _leftButtonColor)
    {
       
        this.ShowDialog(_message, 
                        _leftButtonTxt, 
                        _rightButtonTxt, 
                        _leftButtonAction, 
                        _rightButtonAction, 
                        _showSlider, 
                        _leftButtonColor, 
                        COLOR_WHITE_STRING, 
                        LangManager.Translate("LBLY0633"), 
                        DEFAULT_SLIDER_MAXVALUE,
                        1,
                        1);
    }

    /// <summary>
    /// Both buttons fall back to white.
    /// </summary>
    public void ShowDialog(string _message, 
                           string _leftButtonTxt,
                           string _rightButtonTxt,
                           UnityEngine.Events.UnityAction _leftButtonAction,
                           UnityEngine.Events.UnityAction _rightButtonAction, 
                           bool _showSlider)
    {
        
        this.ShowDialog(_message, 
                        _leftButtonTxt, 
                        _rightButtonTxt, 
                        _leftButtonAction, 
                        _rightButtonAction, 
                        _showSlider, 
                        COLOR_WHITE_STRING, 
                        COLOR_WHITE_STRING, 
                        LangManager.Translate("LBLY0633"), 
                        DEFAULT_SLIDER_MAXVALUE,
                        1,
                        1);
    }

    /// <summary>
    /// No slider is shown.
    /// </summary>
    public void ShowDialog(string _message, 
                           string _leftButtonTxt,
                           string _rightButtonTxt,
                           UnityEngine.Events.UnityAction _leftButtonAction,
                           UnityEngine.Events.UnityAction _rightButtonAction)
    {
        
        this.ShowDialog(_message, 
                        _leftButtonTxt, 
                        _rightButtonTxt, 
                        _leftButtonAction, 
                        _rightButtonAction, 
                        false, 
                        COLOR_WHITE_STRING, 
                        COLOR_WHITE_STRING, 
                        LangManager.Translate("LBLY0633"), 
                        DEFAULT_SLIDER_MAXVALUE,
                        1,
                        1);
    }

    /// <summary>
    /// The right button gets only the CloseWindow listener, since its action is null.
    /// </summary>
    public void ShowDialog(string _message,
                           string _leftButtonTxt,
                           string _rightButtonTxt,
                           UnityEngine.Events.UnityAction _leftButtonAction)
    {
       
        this.ShowDialog(_message, 
                        _leftButtonTxt, 
                        _rightButtonTxt, 
                        _leftButtonAction, 
                        null, 
                        false, 
                        COLOR_WHITE_STRING, 
                        COLOR_WHITE_STRING, 
                        LangManager.Translate("LBLY0633"), 
                        DEFAULT_SLIDER_MAXVALUE, 
                        1,
                        1);
    }

    /// <summary>
    /// Neither button gets an action beyond closing the dialog.
    /// </summary>
    public void ShowDialog(string _message,
                           string _leftButtonTxt,
                           string _rightButtonTxt)
    { 
        this.ShowDialog(_message, 
                        _leftButtonTxt, 
                        _rightButtonTxt, 
                        null, 
                        null, 
                        false, 
                        COLOR_WHITE_STRING, 
                        COLOR_WHITE_STRING, 
                        LangManager.Translate("LBLY0633"), 
                        DEFAULT_SLIDER_MAXVALUE, 
                        1,
                        1);
    }

    /// <summary>
    /// An empty right text hides the right button and moves the left one to
    /// OFFSETED_LEFT_BUTTON_POSX; ShowMessage and ShowMessageFromQueue both go through this
    /// overload.
    /// </summary>
    public void ShowDialog(string _message,
                           string _leftButtonTxt)
    { 
        this.ShowDialog(_message, 
                        _leftButtonTxt, 
                        string.Empty, 
                        null, 
                        null, 
                        false, 
                        COLOR_WHITE_STRING, 
                        COLOR_WHITE_STRING, 
                        LangManager.Translate("LBLY0633"), 
                        DEFAULT_SLIDER_MAXVALUE, 
                        1,
                        1);
    }

    /// <summary>
    /// Both texts are empty, so neither button is shown.
    /// </summary>
    public void ShowDialog(string _message )
    {
        this.ShowDialog(_message, 
                        string.Empty, 
                        string.Empty ,
                        null, 
                        null, 
                        false, 
                        COLOR_WHITE_STRING, 
                        COLOR_WHITE_STRING, 
                        LangManager.Translate("LBLY0633"), 
                        DEFAULT_SLIDER_MAXVALUE, 
                        1,
                        1);
    }

	/// <summary>
	/// Full setup that every other overload reaches. Nothing is reconfigured while the dialog is
	/// already active; in that case only the queueing branch below can act.
	/// </summary>
	public void ShowDialog(string _message, 
                           string _leftButtonTxt,
                           string _rightButtonTxt,
                           UnityEngine.Events.UnityAction _leftButtonAction,
                           UnityEngine.Events.UnityAction _rightButtonAction, 
                           bool _showSlider, 
                           string _leftButtonColor,
                           string _rightButtonColor,
                           string _title,
                           int _sliderMaxValue,
                           int _sliderMinValue,
                           int _sliderValue) {
		if (!this.gameObject.activeSelf) {
			
			// Passing true includes inactive children, so every button, even one hidden by a
			// previous showing, is made interactable again before the dialog is reused.
			Button[] buttons = this.gameObject.GetComponentsInChildren<Button>(true);
            for (int i = 0; i < buttons.Length; ++i) {
                buttons[i].interactable = true;               
			}

			this.ShowWindow(0);
			
            this.slider.maxValue = _sliderMaxValue;
            this.slider.minValue = _sliderMinValue;
			
            // The label shows value over maximum; for example, value 1 and maximum 20 give 1/20.
            this.sliderText.text = string.Format(@"{0}/{1}", _sliderValue, _sliderMaxValue);
            // While education is active and the EduBuyMaterial target is active, the slider starts
            // at 2 instead of the requested value.
            if(Singleton.Instance.gameDataManager.educationIsActive && PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduBuyMaterial)){
                this.slider.value = 2;
			}else{
                this.slider.value = _sliderValue;
			}
			this.titleText.text = _title; 

			this.messageText.text = _message;
			// Only an exactly empty message hides the text object; a null message leaves it
			// visible.
			this.messageText.gameObject.SetActive(_message != string.Empty);

			this.leftButtonTxt.text = _leftButtonTxt;
            this.leftButton.gameObject.GetComponent<Image>().color = Singleton.ParseHexStringColor(_leftButtonColor);
			// The left button is shown only when its text is not empty, and the close listener is
			// added only in that case.
			this.leftButton.gameObject.SetActive(_leftButtonTxt != string.Empty);
			// RemoveAllListeners drops the listeners added by earlier showings, so actions do not
			// pile up. CloseWindow is added before the caller's action, so UnityEvent invokes it
			// first.
			this.leftButton.onClick.RemoveAllListeners();
			if (this.leftButton.gameObject.activeSelf){
				this.leftButton.onClick.AddListener(this.CloseWindow);
			}
			if (_leftButtonAction != null){
				this.leftButton.onClick.AddListener(_leftButtonAction);
			}
            Vector3 leftButtonPos = this.leftButton.gameObject.transform.localPosition;
            // Example: an empty right text sets x to 20, otherwise x becomes -106; y and z keep
            // their values.
            leftButtonPos.x = (_rightButtonTxt != string.Empty) ? DEFAULT_LEFT_BUTTON_POSX : OFFSETED_LEFT_BUTTON_POSX;
            this.leftButton.gameObject.transform.localPosition = leftButtonPos;

			this.rightButtonTxt.text = _rightButtonTxt;
            this.rightButton.gameObject.GetComponent<Image>().color = Singleton.ParseHexStringColor(_rightButtonColor);
			// The right button follows the same rules as the left, without any repositioning.
			this.rightButton.gameObject.SetActive(_rightButtonTxt != string.Empty);
			this.rightButton.onClick.RemoveAllListeners();
            if (this.rightButton.gameObject.activeSelf) {
                this.rightButton.onClick.AddListener(this.CloseWindow);
            }
			if (_rightButtonAction != null){
				this.rightButton.onClick.AddListener(_rightButtonAction);
			}

            // The slider is hidden unless requested, but its range, value and label are set either
            // way.
            this.slider.gameObject.SetActive(_showSlider);

		}else{
			// While the dialog is open, a request is queued only when it has no actions, the same
			// translated left text that ShowMessage uses and an empty right text; any other
			// request has no effect.
			if(_leftButtonAction == null && _rightButtonAction == null && _leftButtonTxt == LangManager.Translate("LBLY0424") && _rightButtonTxt == string.Empty){
                // The queue is created on first use.
                if(Singleton.Instance.gameDataManager.messageQueue == null){
                    Singleton.Instance.gameDataManager.messageQueue = new List<string>();
				}
                Singleton.Instance.gameDataManager.messageQueue.Add(_message);
			}
		}
	}

    public void ShowMessageFromQueue()
    {
        // Does nothing while the dialog is active, or when gameDataManager or its queue is missing
        // or empty.
        if (!gameObject.activeSelf && Singleton.Instance.gameDataManager != null && Singleton.Instance.gameDataManager.messageQueue != null && Singleton.Instance.gameDataManager.messageQueue.Count > 0)
        {
            // First in, first out: the oldest message is removed and shown as a one-button notice.
            // Because the dialog is inactive here, the message is displayed directly rather than
            // queued again.
            string message = Singleton.Instance.gameDataManager.messageQueue.First();
            Singleton.Instance.gameDataManager.messageQueue.RemoveAt(0);
            ShowDialog(message, LangManager.Translate("LBLY0424"));
        }
    }
}
