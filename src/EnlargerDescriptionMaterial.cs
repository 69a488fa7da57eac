/*
 * Store enlarger for materials: Enlarge appends one empty cell of material type None to the
 * material store list, and its validation also caps how long that list may grow.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnlargerDescriptionMaterial : EnlargerDescription {

	public EnlargerDescriptionMaterial(float _priceRUB, float _priceGold): base(_priceRUB, _priceGold){
		tileTxt = LangManager.Translate("LBLY0403");
	}
	
	public static MaterialStoreCellState EmptyStoreCellState(){
		return new MaterialStoreCellState(MaterialDescription.MaterialType.None);
	}

	//================
	public override StoreCellState GetEmptyStoreCellState(){
		return EmptyStoreCellState();
	}
	
	public override void Enlarge(){
		Singleton.Instance.gameDataManager.materialStoreList.Add(
			(MaterialStoreCellState)GetEmptyStoreCellState());
	}
	
	protected override bool ValidateEnlarge(){
		// A null buyAction is checked first, so the capacity dialog appears only for a purchase
		// that could otherwise go ahead.
		bool _result = base.ValidateEnlarge();
		
		if(_result){
			
			//count of material store cells is limited by researchStoreFactor
			if (Singleton.Instance.gameDataManager.materialStoreList.Count >= Singleton.Instance.gameDataManager.researchStoreFactor){
				// Reached when the list already holds researchStoreFactor cells or more, e.g. a
				// factor of 6 with 6 cells refuses a seventh; the dialog's action closes all
				// windows and opens default window (4, 2).
				_result = false;
				InfoActionDialogController.Instance().ShowDialog(
					LangManager.Translate("LBLY0404"),
					LangManager.Translate("LBLY0405"),
					string.Empty,
					() => {
					UIManager.CloseAllWindows();
					Singleton.Instance.uiManager.ShowDefaultWindow(4, 2);
					
				});
			}				
		}
		return _result;
	}

	public override string BuyRequestMessage(){

		return LangManager.Translate("LBLY0406");
	}

	public override bool ShowInLvlInfoWindow () {
		return false;
	}
}
