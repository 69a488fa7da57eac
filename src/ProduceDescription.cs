/*
 * Describes something a machine produces: base time per unit, product and trash weight, and
 * experience per unit, with icons under "Produce/".
 */
using UnityEngine;

public class ProduceDescription : ItemDescription {
	public const string RESOURCES_PATH_PRODUCE = "Produce/";
	protected float timeOnCreate;
	public float weight;
	public float trashWeight;
	public float expPerOne;
	public ProduceDescription(string _produceId) : base(_produceId) {
	}
	
	/// <summary>
	/// The stored base time is divided by the player-level speed factor on every read. For example,
	/// 10 s with factor 2 gives 5 s, so weight 4 yields 0.8 per second in ProductPerSec.
	/// </summary>
	public float TimeOnCreate {
		get { return timeOnCreate / OrderDescription.GetPlayrLvlSpeedFactor();	}
		set { timeOnCreate = value;	}
	}
	public override string ResourcesPath() {
		return RESOURCES_PATH_PRODUCE;
	}
	public override bool BuyMethod(Singleton.Currency _currency) {
		return true;
	}
	public override void AddShopTileButtonListeners(UnityEngine.UI.Button _button, WindowTileIniter _shopTileIniter, Singleton.Currency _currency) {
	}

	public float TrashPerSec() {
		return trashWeight / TimeOnCreate;
	}

	public float ProductPerSec() {
		return weight / TimeOnCreate;
	}

	public override bool ShowInLvlInfoWindow() {
		return false;
	}
}
