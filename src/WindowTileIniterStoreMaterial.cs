/*
 * Fills a material-store tile from its MaterialStoreCellState and wires the sell button to a
 * confirmation dialog. After a confirmed sale the material manager sells the cell and Init runs
 * again, so the tile redraws from the updated state. A blank cell hides the icon, the sell button
 * and the quantity.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WindowTileIniterStoreMaterial : WindowTileIniter 
{
	public Button sellButton;
	public Image productIcon;

	public Text productDescriptionText;
	public Text qtyText;

	public const float TILE_SIZE_FACTOR = 1.5f;

	public WindowTileIniterStoreMaterial()
	{
	}

	public override void Init()
	{
		base.Init();

		var currentMaterialStoreCellState = (MaterialStoreCellState) sceneObjectState;
		
		itemDescription = currentMaterialStoreCellState.GetItemDescription();

		productDescriptionText.text = itemDescription.TileTxt();

		productIcon.gameObject.SetActive( !currentMaterialStoreCellState.IsBlank() );
				
		sellButton.gameObject.SetActive( !currentMaterialStoreCellState.IsBlank() );
		
		qtyText.gameObject.SetActive( !currentMaterialStoreCellState.IsBlank() );
		
		if( !currentMaterialStoreCellState.IsBlank() )
		{
			// The icon is loaded only for non-blank cells, because blank cells keep the icon
			// hidden.
			SetSpriteImage(productIcon, itemDescription.FullIconFileName(), TILE_SIZE_FACTOR);
		}

		if( sceneObjectState != null )
		{
			// The quantity is shown as the current amount over the store cap, in the form qty/cap.
			qtyText.text = String.Format( "{0}/{1}", currentMaterialStoreCellState.qty, MaterialManager.MAX_QTY_TILE_STORE_MATERIAL );
		}
	}

	protected override void Start()
	{
		// The cell is cast before base.Start. Its qty is read only when the button is clicked, so
		// the dialog gets the quantity at click time from the object held at Start.
		var currentStoreCellState = (StoreCellState) sceneObjectState;
		
		base.Start();

		sellButton.onClick.AddListener(delegate {
			InfoActionDialogController.Instance().ShowDialog(
				String.Empty, 
				LangManager.Translate("LBLY0307"),
				LangManager.Translate("LBLY0308"), 
				delegate
				{
					// The state is cast again when the dialog is confirmed. Init then redraws the
					// quantity and visibility to match the sale.
					Singleton.Instance.materialManager.SellMaterial( (MaterialStoreCellState) sceneObjectState );
					Init();				
				}, 
				null, 
				true, 
				"#FFFFFFFF" , 
				"#FFFFFFFF" ,
				LangManager.Translate("LBLY0633"),
				(int) currentStoreCellState.qty,
				0,
				(int) currentStoreCellState.qty					
			);				
		});
	}
}
