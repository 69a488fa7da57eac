/*
 * Shows a player-target message. InitView casts the scene state to PlayersTargetState and displays
 * the message of type messageNum. On close, CloseWindowAction forwards to that state's
 * CloseMessageAction.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MEMessagePlayersTargetController : MEMessageContentController
{
	public Text messageText;

	protected PlayersTargetState playersTargetState;

	public PlayersTargetState PlayersTargetState {
		get {
			return playersTargetState;
		}
	}

	public override void InitView (ItemDescription _itemDescription, bool _visibleBuyButtons = true, SceneObjectState _sceneObjectState = null)
	{
		base.InitView (_itemDescription, _visibleBuyButtons, _sceneObjectState);

		playersTargetState = (PlayersTargetState)_sceneObjectState;

		// messageNum is cast to the message type, so each instance shows the message its own
		// number selects.
		messageText.text = playersTargetState.GetMessageByType((PlayersTargetState.MessageType)messageNum, true);
	}

	public override void CloseWindowAction(){
		base.CloseWindowAction ();

		// Relies on InitView having stored the state first.
		playersTargetState.CloseMessageAction();
	}

}
