/*
 * A shared OK/Cancel dialog. ShowDialog stores the options, opens the window, rewires both buttons
 * and sets the text. Opening hides all UI arrows and, if requested, disables every collider;
 * CloseWindow undoes both.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class OkCancelGlobalDialogController : WindowController
{
    public const float CANCEL_BUTTON_XPOS = 131f;
    private static OkCancelGlobalDialogController instance;
    public Button okButton;
    public Button cancelButton;
    public Text dialogText;
    protected bool disableColliders;

    public static OkCancelGlobalDialogController Instance()
    {
        if (!(bool)instance)
        {
            instance = Resources.FindObjectsOfTypeAll(typeof (OkCancelGlobalDialogController))[0] as OkCancelGlobalDialogController;
            if (!(bool)instance)
                Debug.LogError("OkCancelGlobalDialogController не найден");
        }
        return instance;
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        // Colliders are re-enabled only when this dialog disabled them.
        if (disableColliders)
            UIManager.SetActiveAllColliders(true);
        UIArrowController.ActivateAll(true);
    }

    protected override void ShowWindow(int _activeTabNum = 0)
    {
        UIArrowController.ActivateAll(false);
        base.ShowWindow(_activeTabNum);
        if (!disableColliders)
            return;
        UIManager.SetActiveAllColliders(false);
    }

    /// <summary>
    /// disableColliders must be set before ShowWindow, which reads it. Old listeners are removed so
    /// that earlier dialogs' actions do not fire. OK runs its action and then closes, and it is
    /// hidden when no action is given; Cancel always closes.
    /// </summary>
    public void ShowDialog(UnityAction _okAction, UnityAction _cancelAction, string _txt, bool _disableColliders = true, bool _camIsMoveble = false)
    {
        camIsMoveble = _camIsMoveble;
        disableColliders = _disableColliders;
        ShowWindow(0);
        okButton.onClick.RemoveAllListeners();
        if (_okAction != null)
        {
            okButton.onClick.AddListener(_okAction);
            okButton.onClick.AddListener(CloseWindow);
        }
        okButton.gameObject.SetActive(_okAction != null);
        cancelButton.onClick.RemoveAllListeners();
        if (_cancelAction != null)
            cancelButton.onClick.AddListener(_cancelAction);
        cancelButton.onClick.AddListener(CloseWindow);
        Vector3 localPosition = cancelButton.gameObject.transform.localPosition;
        // With no OK button, Cancel moves to x = 0; otherwise it goes to CANCEL_BUTTON_XPOS (131).
        localPosition.x = _okAction == null ? 0.0f : CANCEL_BUTTON_XPOS;
        cancelButton.gameObject.transform.localPosition = localPosition;
        dialogText.text = _txt;
    }
}
