/*
 * Shows one-off hint clouds that point at machine-window buttons, chained so that pressing OK on
 * one opens the next. ShowDialog fills the cloud and wires the OK button, while the static Show
 * methods guard each chain with a per-object flag and a flag in the game data manager, which the
 * last step of a chain sets to true so the chain is not offered again. ShowDialog returns early
 * while the object is active, so each chained step closes the previous cloud first.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoCloudDialog : MonoBehaviour {
	public const int FONT_SIZE_18 = 18;

	public GameObject cloudObject;
	public Text titleText;
	public Text infoText;
	public Button okButton;
	public CanvasScaler canvasScaller;
	public RectTransform cloudSpriteRectTransform;

	public Vector2 botButtonsPos; //позиция над нижним рядом кнопок
	public Vector2 machineStateRepairButton; //позиция кнопки "ремонт"
	public Vector2 machineStateFastRepairButton; //позиция кнопки "Работать сразу"
	public Vector2 machineSellFullDegradation; //позиция кнопки продажи машины
	public Vector2 machineRestoreRubButtonPos; //позиция кнопки востановить за рубли
	public Vector2 machineWindowOrderActiveState; //позиция кнопки активизации покупки за даму

	protected bool repairMachineButtonInfoShown; //показано сообщение про первый ремонт машины
	protected bool fullDegradationMachineInfoShown; //показано сообщение про невозможность ремонта из-за износа

	private static InfoCloudDialog instance;

	public InfoCloudDialog () {
	}

	public static InfoCloudDialog Instance {
		get {
			if (!instance) {
				instance = Resources.FindObjectsOfTypeAll<InfoCloudDialog>() [0];
			}
			return instance;
		}
	}

	public void SetCloudObjectPos(Vector2 _pos) {
		RectTransform rectTransform = cloudObject.GetComponent<RectTransform>();
		rectTransform.anchoredPosition = _pos;
	}

	/// <summary>
	/// Ignored while the cloud is already visible. Old OK listeners are removed before _closeAction
	/// is added, so steps never stack; with _closeDialog false the OK button does not hide the
	/// cloud and the action must do it. A negative scaleX, as in ShowMachineWindowOrderHint,
	/// mirrors the cloud sprite horizontally.
	/// </summary>
	public void ShowDialog(string _titleText, string _text, Vector2 _pos, int _textSize, UnityEngine.Events.UnityAction _closeAction, float _matchWidthOrHeight = 1f, bool _closeDialog = true, float scaleX = 1.0f) {
		if (!gameObject.activeSelf) {
			cloudSpriteRectTransform.localScale = new Vector3(scaleX, cloudSpriteRectTransform.localScale.y, cloudSpriteRectTransform.localScale.z);
			titleText.text = _titleText;
			infoText.text = _text;
			infoText.fontSize = _textSize;
			SetCloudObjectPos(_pos);
			canvasScaller.matchWidthOrHeight = _matchWidthOrHeight;
			okButton.onClick.RemoveAllListeners();
			okButton.onClick.AddListener(_closeAction);
			if (_closeDialog) {
				okButton.onClick.AddListener(CloseDialog);
			}
			gameObject.SetActive(true);
		}
	}

	public void CloseDialog() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// First step of the repair chain: OK calls ShowFastRepairMachineButtonInfo instead of closing.
	/// The instance flag stops a second start while the object lives, even before the stored flag
	/// is set.
	/// </summary>
	public static void ShowRepaiMachineButtonInfo() {
		if (!Instance.repairMachineButtonInfoShown && (Singleton.Instance.gameDataManager != null) && !Instance.gameObject.activeSelf && !Singleton.Instance.gameDataManager.repairButtonInfoShown) {
			Instance.repairMachineButtonInfoShown = true;
			Instance.ShowDialog(LangManager.Translate("LBLY0540"), LangManager.Translate("LBLY0541"), Instance.machineStateRepairButton, FONT_SIZE_18, ShowFastRepairMachineButtonInfo, 1f, false);
		}
	}
	
	/// <summary>
	/// Closing first lets the activeSelf check pass; this step's OK sets repairButtonInfoShown and,
	/// by default, closes the cloud.
	/// </summary>
	public static void ShowFastRepairMachineButtonInfo() {
		Instance.CloseDialog();
		if ((Singleton.Instance.gameDataManager != null) && !Instance.gameObject.activeSelf && !Singleton.Instance.gameDataManager.repairButtonInfoShown) {
			Instance.ShowDialog(LangManager.Translate("LBLY0542"), LangManager.Translate("LBLY0543"), Instance.machineStateFastRepairButton, FONT_SIZE_18, ()=>Singleton.Instance.gameDataManager.repairButtonInfoShown = true);
		}
	}

	/// <summary>
	/// Chain for a fully worn machine: this step, then ShowOverhaulMachineRubButtonInfo, then
	/// ShowOverhaulMachineButtonInfo, whose OK sets fullDegradationMachineInfoShown.
	/// </summary>
	public static void ShowRecoveryMachineButtonInfo() {
		if (!Instance.fullDegradationMachineInfoShown && (Singleton.Instance.gameDataManager != null) && !Instance.gameObject.activeSelf && !Singleton.Instance.gameDataManager.fullDegradationMachineInfoShown) {
			Instance.fullDegradationMachineInfoShown = true;
			Instance.ShowDialog(LangManager.Translate("LBLY0544"), LangManager.Translate("LBLY0545"), Instance.machineSellFullDegradation, FONT_SIZE_18, ShowOverhaulMachineRubButtonInfo, 1f, false);
		}
	}

	public static void ShowOverhaulMachineButtonInfo() {
		Instance.CloseDialog();
		if ((Singleton.Instance.gameDataManager != null) && !Instance.gameObject.activeSelf && !Singleton.Instance.gameDataManager.fullDegradationMachineInfoShown) {
			Instance.ShowDialog(LangManager.Translate("LBLY0546"), LangManager.Translate("LBLY0547"), Instance.machineStateFastRepairButton, FONT_SIZE_18, ()=>Singleton.Instance.gameDataManager.fullDegradationMachineInfoShown = true);
		}
	}
	
	public static void ShowOverhaulMachineRubButtonInfo() {
		Instance.CloseDialog();
		if ((Singleton.Instance.gameDataManager != null) && !Instance.gameObject.activeSelf && !Singleton.Instance.gameDataManager.fullDegradationMachineInfoShown) {
			Instance.ShowDialog(LangManager.Translate("LBLY0548"), LangManager.Translate("LBLY0549"), Instance.machineRestoreRubButtonPos, FONT_SIZE_18, ShowOverhaulMachineButtonInfo, 1f, false);
		}
	}

	/// <summary>
	/// Checks no flags before showing, so it appears on every call; its OK sets
	/// machineWindowOrderHintShown and closes the cloud.
	/// </summary>
	public static void ShowMachineWindowOrderHint() {
		Instance.CloseDialog();
		Instance.ShowDialog(LangManager.Translate("LBLY0550"), LangManager.Translate("LBLY0551"), Instance.machineWindowOrderActiveState, FONT_SIZE_18, MachineWindowOrderHintShown, 1f, true, -1f);
	}

	public static void MachineWindowOrderHintShown() {
		Singleton.Instance.gameDataManager.machineWindowOrderHintShown = true;
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
