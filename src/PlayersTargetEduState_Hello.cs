using UnityEngine;
using System;

[System.Serializable]
public class PlayersTargetEduState_Hello : PlayersTargetEduState
{
	//было ли отображено приветственное сообщение
	protected bool messageIsShown = false;

	public PlayersTargetEduState_Hello(string _itemId)
		: base(_itemId)
	{
		type = TargetType.EduHello;
	}

	//Приветственный диалог обучающего движка автоматически активируется при создании (в начале игры)
	public override bool ValidateActivate()
	{
		var ret = true;
		return ret;
	}

	//действие выполнено, когда было показано приветственное сообщение
	public override bool ValidateDone()
	{
		var ret = messageIsShown;
		return ret;
	}

	public override void ShowMessage(MessageType _messageType)
	{
		base.ShowMessage(_messageType);
		messageIsShown = true;
	}

	public override string ActivateTxt()
	{
		string ret = LangManager.Translate("LBLY0318");
		return ret;
	}

	public override void SetDone(bool _showMessage = true, bool _activateIfEmpty = true)
	{
		base.SetDone(_showMessage, _activateIfEmpty);
		ActivateTarget(TargetType.EduFirstMachine);
	}

	public override void CloseMessageAction()
	{
		base.CloseMessageAction();
		// Closing the greeting finishes it and unlocks the first machine step.
		SetDone();
	}
}
