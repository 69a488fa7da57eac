/*
 * Keeps the material store as a list of cells, each holding up to MAX_QTY_TILE_STORE_MATERIAL
 * units of one material type; an empty cell has type None. Buying tops up one partial cell and
 * then fills empty cells. Selling, spending for orders and OptimizeStore empty cells and merge
 * partial stacks. Quantities for buying (unless passed in) and for selling are read from the
 * shared InfoActionDialogController slider, so those calls depend on the dialog's current value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
public class MaterialManager {
 public const int MAX_QTY_TILE_STORE_MATERIAL = 8;
 public MaterialManager() {
 }
 /// <summary>
 /// The slider runs from 1 to the full store capacity and starts at 1, or at the order's need
 /// capped at capacity. For example, 3 cells give 24; a need of 30 becomes 24. Capacity includes
 /// occupied cells, so BuyMaterial still checks free room.
 /// </summary>
 public void BuyMaterialDialog(MaterialDescription _materialDescription, Singleton.Currency _currency) {
  int sliderValue = 1;
  int stotreCellCount = CountMaxStoreMaterialValue();
  if (MainEngineerMessageWindowController.Instance.MaterialPanelFromOrderInfoIsActive()) {
        // Need material for order
        sliderValue = MainEngineerMessageWindowController.Instance.GetMaterialNeed4Order();
        if (sliderValue > stotreCellCount) {
          sliderValue = stotreCellCount;
        }
    }  
  InfoActionDialogController.Instance().ShowDialog(string.Empty, LangManager.Translate("LBLY0307"), LangManager.Translate("LBLY0308"), delegate()
  {
    // Passing _qty 0 makes BuyMaterial use the slider value chosen in this dialog.
    bool buyResult = BuyMaterial(_materialDescription, _currency, false, 0f, null, true);
    if (buyResult)
    {
        if (MainEngineerMessageWindowController.Instance.MaterialPanelFromOrderInfoIsActive())
        {
            AnalyticsController.Instance.BuyMaterialEvent("Specification");
            MainEngineerMessageWindowController.Instance.CloseWindow();
        }            
        else
        {
            AnalyticsController.Instance.BuyMaterialEvent("Shop");            
        }                     
    }         
  }, null, true, "#FFFFFFFF", "#FFFFFFFF", LangManager.Translate("LBLY0478"), stotreCellCount, 1, sliderValue);
 }
 /// <summary>
 /// Capacity is cells × 8. For example, 5 cells give 40. An empty store list falls back to 20.
 /// </summary>
 public int CountMaxStoreMaterialValue() {
  int maxValue = Singleton.Instance.gameDataManager.materialStoreList.Count * MAX_QTY_TILE_STORE_MATERIAL;
  if (maxValue <= 0) {
    maxValue = 20;
  }
  return maxValue;
 }
 /// <summary>
 /// Puts the new cell where an empty one was by removing the first None cell and appending. With no
 /// None cell the list grows by one.
 /// </summary>
 public void AddMaterial2StoreList(MaterialStoreCellState _materialStoreCellStateNew, List<MaterialStoreCellState> _materialStoreList) {
  MaterialStoreCellState materialStoreCellState = _materialStoreList.Find((MaterialStoreCellState x) => {
   return x.materialType == MaterialDescription.MaterialType.None;
  });
  if (materialStoreCellState != null) {
   _materialStoreList.Remove(materialStoreCellState);
  }
  _materialStoreList.Add(_materialStoreCellStateNew);
 }
 /// <summary>
 /// Pays half the RUB price per unit, rounded. For example, price 10 and slider 3 give round(5 × 3)
 /// = 15. A cell that reaches 0 becomes empty, then stacks are merged and every store tile view is
 /// re-initialised.
 /// </summary>
 public void SellMaterial(MaterialStoreCellState _materialStoreCellState) {
  float value = InfoActionDialogController.Instance().slider.value;
  if (value <= 0f) {
   return;
  }
  MaterialDescription materialDescription = _materialStoreCellState.MaterialDescription;
  if (materialDescription != null) {
   Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(Singleton.Currency.RUB, Mathf.RoundToInt((float)materialDescription.PriceValue(Singleton.Currency.RUB) / 2f * value), 0, true);
  } else {
   Debug.LogError(string.Format("SellMaterial Не найден материал {0}", _materialStoreCellState.materialType));
  }
  _materialStoreCellState.qty -= value;
  if (_materialStoreCellState.qty <= 0f) {
   _materialStoreCellState.qty = 0f;
   _materialStoreCellState.materialType = MaterialDescription.MaterialType.None;
  }
  OptimizeStore();
  WindowTileIniterStoreMaterial[] array = UnityEngine.Object.FindObjectsOfType<WindowTileIniterStoreMaterial>();
  for (int i = 0; i < array.Length; i++) {
    array[i].Init();
  }
 }
 /// <summary>
 /// The slider value is used unless _qty is positive. With _onlyCheckStore, money is neither
 /// checked nor charged, but units are still placed into the list. The result is true unless money
 /// or free room runs short.
 /// </summary>
 public bool BuyMaterial(MaterialDescription _materialDescription, Singleton.Currency _currency, bool _onlyCheckStore = false, float _qty = 0f, List<MaterialStoreCellState> _materialStoreList = null, bool _updateOrderInfoWindow = true) {
  if (_materialStoreList == null) {
    _materialStoreList = Singleton.Instance.gameDataManager.materialStoreList;
  }
  float qty = InfoActionDialogController.Instance().slider.value;
  float cost = _materialDescription.PriceValue(_currency) * qty;
  if (_qty > 0f) {
   qty = _qty;
   cost = _materialDescription.PriceValue(_currency) * qty;
  }
  // value keeps the full bought amount for experience, because qty is decreased as units are
  // placed.
  float value = qty;
  if (!_onlyCheckStore && cost > Singleton.Instance.gameDataManager.playerState.GetMoneyValue(_currency)) {
   InfoActionDialogController.Instance().ShowDialogAddMoney(LangManager.Translate("LBLY0479"));
   return false;
  }
  // First tops up one partly filled cell of this type. When that cell cannot take everything, its
  // free room is saved in deferredRoom and added only after the rest is placed, so a failed buy
  // leaves the cell unchanged.
  MaterialStoreCellState materialStoreCellState = _materialStoreList.Find((MaterialStoreCellState x) => {
   return x.materialType == _materialDescription.materialType && x.qty < MAX_QTY_TILE_STORE_MATERIAL;
  });
  float deferredRoom = 0f;
  if (materialStoreCellState != null) {
   // For example, a cell holding 5 and a buy of 10 give freeRoom 3. deferredRoom becomes 3 and 7
   // remain. One new cell takes the 7, then the old cell gets +3 to reach 8.
   float freeRoom = MAX_QTY_TILE_STORE_MATERIAL - materialStoreCellState.qty;
   if (freeRoom >= qty) {
    materialStoreCellState.qty += qty;
    qty = 0f;
   } else {
    deferredRoom = freeRoom;
    qty -= deferredRoom;
   }
  }
  if (qty > 0f) {
   if (_materialStoreList.FindAll((MaterialStoreCellState x) => {
    return x.materialType == MaterialDescription.MaterialType.None;
   }).Count * MAX_QTY_TILE_STORE_MATERIAL >= qty) {
    int cellsAdded = 0;
    while (qty > 0f) {
     MaterialStoreCellState materialStoreCellState2 = new MaterialStoreCellState(_materialDescription.materialType);
     // Each new cell takes min(qty, 8). For example, 19 units give 8, 8 and 3.
     materialStoreCellState2.qty += ((qty <= MAX_QTY_TILE_STORE_MATERIAL) ? qty : MAX_QTY_TILE_STORE_MATERIAL);
     this.AddMaterial2StoreList(materialStoreCellState2, _materialStoreList);
     qty -= materialStoreCellState2.qty;
     cellsAdded++;
     if (cellsAdded > 1000) {
      break;
     }
    }
    if (deferredRoom > 0f) {
     materialStoreCellState.qty += deferredRoom;
    }
   } else {
    if (_onlyCheckStore) {
     return false;
    }
    InfoActionDialogController.Instance().ShowDialog(LangManager.Translate("LBLY0451"), LangManager.Translate("LBLY0452"), string.Empty, delegate()
    {
     UIManager.CloseAllWindows();
     Singleton.Instance.uiManager.ShowDefaultWindow((int)WindowDefaultController.DefaultWindowType.Store, 0);
    });
    PlayersTargetHintManager.ShowHint(PlayersTargetHintManager.HintType.SaleMaterialToClearStore);
    return false;
   }
  }
  // Money and experience (expUp × amount, truncated) are committed only when everything was
  // placed.
  if (qty <= 0f && !_onlyCheckStore) {
   Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(_currency, -cost, (int)(_materialDescription.expUp * value), true);
  }
  if (Singleton.Instance.gameDataManager.educationIsActive && PlayersTargetState.TargetIsActive(PlayersTargetState.TargetType.EduBuyMaterial)) {
    PlayersTargetState playersTargetState = PlayersTargetState.FindOrCreate(PlayersTargetState.TargetType.EduBuyMaterial);
    if (playersTargetState != null && playersTargetState.ValidateDone()) {
      playersTargetState.SetDone(true, true);
    }
  }
  if (!_onlyCheckStore && _updateOrderInfoWindow) {
    WindowOrdersInfoController.Instance().InitWindowControlsIfActive();
  }
  return true;
 }
 /// <summary>
 /// Returns partial cells (0 &lt; qty &lt; 8) of the same type, including the given cell itself,
 /// hence the reference checks in OptimizeStore.
 /// </summary>
 protected List<MaterialStoreCellState> GetDuplicateList(MaterialStoreCellState _materialCell) {
  return (from x in Singleton.Instance.gameDataManager.materialStoreList.FindAll((MaterialStoreCellState x) => {
   return x.materialType == _materialCell.materialType && x.qty < MAX_QTY_TILE_STORE_MATERIAL && x.qty > 0f;
  })
  select x).ToList<MaterialStoreCellState>();
 }
 /// <summary>
 /// A partial cell is emptied into the other partial cells of its type only when their combined
 /// free room can take all of it. Otherwise it stays. For example, cells of 2 and 5: the 2 fits
 /// into 3 free units, giving 7 and an empty cell. Cells of 3 and 6 stay as they are.
 /// </summary>
 public void OptimizeStore() {
  try {
  for (int i = 0; i < Singleton.Instance.gameDataManager.materialStoreList.Count; i++) {
   MaterialStoreCellState materialStoreCellState = Singleton.Instance.gameDataManager.materialStoreList[i];
   if (materialStoreCellState.qty > 0f && materialStoreCellState.qty < MAX_QTY_TILE_STORE_MATERIAL) {
    float totalFreeRoom = 0f;
    using (List<MaterialStoreCellState>.Enumerator enumerator = GetDuplicateList(materialStoreCellState).GetEnumerator()) {
     while (enumerator.MoveNext()) {
      MaterialStoreCellState materialStoreCellState2 = enumerator.Current;
      if (materialStoreCellState != materialStoreCellState2) {
       totalFreeRoom += MAX_QTY_TILE_STORE_MATERIAL - materialStoreCellState2.qty;
      }
     }
    }
    if (totalFreeRoom >= materialStoreCellState.qty) {
     using (List<MaterialStoreCellState>.Enumerator enumerator = GetDuplicateList(materialStoreCellState).GetEnumerator()) {
      while (enumerator.MoveNext()) {
       MaterialStoreCellState materialStoreCellState3 = enumerator.Current;
       if (materialStoreCellState != materialStoreCellState3) {
        // The other cell's qty is truncated to int here, so fractional amounts count as more free
        // room.
        int freeRoom = MAX_QTY_TILE_STORE_MATERIAL - (int)materialStoreCellState3.qty;
        if (freeRoom >= materialStoreCellState.qty) {
         materialStoreCellState3.qty += materialStoreCellState.qty;
         materialStoreCellState.qty = 0f;
         materialStoreCellState.materialType = MaterialDescription.MaterialType.None;
         break;
        }
        materialStoreCellState3.qty += (float)freeRoom;
        materialStoreCellState.qty -= (float)freeRoom;
       }
      }
     }
    }
   }
  }
  } catch {
    
  }
 }
 /// <summary>
 /// For each material the order needs, walks cells of that type in list order. Each cell is reduced
 /// by the remaining need, and the need by the cell's original whole quantity. For example, a need
 /// of 10 with cells 8 and 6 empties the first, leaves 4 in the second and stops. If stock is
 /// short, the cells are simply emptied.
 /// </summary>
 public void SpendMaterials(OrderDescription _orderDescription) {
    using (Dictionary<MaterialDescription, int>.KeyCollection.Enumerator enumerator = _orderDescription.materialList.Keys.GetEnumerator())
    {
        while (enumerator.MoveNext())
        {
            MaterialDescription md = enumerator.Current;
            int need = _orderDescription.materialList[md];
            foreach (MaterialStoreCellState materialStoreCellState in Singleton.Instance.gameDataManager.materialStoreList.FindAll((MaterialStoreCellState x) => {
                return x.materialType == md.materialType;
            })) {
                int cellQty = (int)materialStoreCellState.qty;
                materialStoreCellState.qty -= (float)need;
                if (materialStoreCellState.qty <= 0f) {
                    materialStoreCellState.qty = 0f;
                    materialStoreCellState.materialType = MaterialDescription.MaterialType.None;
                }
                need -= cellQty;
                if (need <= 0) {
                    break;
                }
            }
        }
    }
    // Merges the partial stacks left after spending.
    this.OptimizeStore();
 }
}
