/*
 * Vertical scrolling tab content that carries optional extras for its window: a string-keyed title
 * header set, a header panel choice, salary and order info panel flags, help text, and top and
 * bottom buttons. ActivateTopButton and ActivateBotButton each store a caption and a click action
 * and set the matching flag. The read-only properties hand those values back. Its background is
 * the UI manager's vertical scroll prefab.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class WindowTabContentScrollV : WindowTabContentScroll {
    public enum HeaderPanel {
        None,
        OrderStatus,
    }

    public Dictionary<string, UIElementIniter> titleHeaderSet = new Dictionary<string, UIElementIniter>();

    public HeaderPanel headerPanel;
    public bool showSalaryInfoPanel;
    public bool showOrdersInfoPanel;

    protected string topButtonText;
    protected UnityEngine.Events.UnityAction topButtonAction;
    /// <summary>
    /// Stays false until ActivateTopButton runs, so a tab that never calls it has no top button
    /// caption or action stored.
    /// </summary>
    protected bool topButtonActivated = false;

    protected string botButtonText;
    protected UnityEngine.Events.UnityAction botButtonAction;
    protected bool botButtonActivated = false;

    public string helpText = string.Empty;

    public WindowTabContentScrollV () {
    }

    public string TopButtonText {
        get { return topButtonText; }
    }

    public UnityAction TopButtonAction {
        get { return topButtonAction; }
    }

    public bool TopButtonActivated {
        get { return topButtonActivated; }
    }

    public string BotButtonText {
        get { return botButtonText; }
    }

    public UnityAction BotButtonAction {
        get { return botButtonAction; }
    }

    public bool BotButtonActivated {
        get { return botButtonActivated; }
    }

    public override GameObject GetBackgroundPrefab () {
        return Singleton.Instance.uiManager.prefabWindowContentScrollV;
    }

    public override Vector3 TabButtonOffset () {
        return base.TabButtonOffset ();
    }

    public void ActivateTopButton(string _buttonText, UnityEngine.Events.UnityAction _buttonAction) {
        topButtonText = _buttonText;
        topButtonAction = _buttonAction;
        topButtonActivated = true;
    }

    public void ActivateBotButton(string _buttonText, UnityEngine.Events.UnityAction _buttonAction) {
        botButtonText = _buttonText;
        botButtonAction = _buttonAction;
        botButtonActivated = true;
    }

    /// <summary>
    /// Returns true unless a subclass overrides it.
    /// </summary>
    public virtual bool BotButtonEnable() {
        return true;
    }
}
