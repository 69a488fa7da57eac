/*
 * Tutorial step that shows a message about the engineer after EduFirstEmpl is done and counts as
 * done once that message has been shown. Closing the message completes the step, which then
 * activates EduBuyMaterial.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayersTargetEduState_EngineerInfo : PlayersTargetEduState
{
	//было ли отображено сообщение об инженере
	protected bool messageIsShown = false;

	public PlayersTargetEduState_EngineerInfo(string _itemId)
		: base(_itemId)
	{
		type = TargetType.EduEngineerInfo;
	}

	public override bool ValidateActivate()
	{
		var ret = TargetIsDone(TargetType.EduFirstEmpl);
		return ret;
	}

	//действие выполнено, когда было показано сообщение об инженере
	public override bool ValidateDone()
	{
		var ret = messageIsShown;
		return ret;
	}
	
	public override void ShowMessage(MessageType _messageType)
	{
		base.ShowMessage(_messageType);
		// Set after the base call; this flag is the only condition ValidateDone checks.
		messageIsShown = true;
	}

	public override void Activate(bool _activateOtherIfEmpty = true)
	{
		// Windows are closed first, so activation starts from a screen with no open windows.
		UIManager.CloseAllWindows();
		base.Activate(_activateOtherIfEmpty);
	}

	public override void SetDone(bool _showMessage = true, bool _activateIfEmpty = true)
	{
		base.SetDone(_showMessage, _activateIfEmpty);
		ActivateTarget(TargetType.EduBuyMaterial);
	}

	public override void CloseMessageAction()
	{
		base.CloseMessageAction();
		SetDone();
	}


	public override string ActivateTxt()
	{
		string ret = LangManager.Translate("LBLY0315");
		return ret;
	}
}
