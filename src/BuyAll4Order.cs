/*
 * Buys, in one go, whatever an order still lacks: materials, staff and machines, plus a service
 * fee priced in gold. DoBuy first runs a dry pass that totals the costs, paying in RUB where
 * possible and moving to gold once RUB runs short. It then checks the gold total, tries the
 * material purchase against a copy of the store, checks that staff and machines are available and
 * finds free workshop space. Only when every check passes does it reset the totals and run the
 * item validation again with callbacks that make each real purchase. It also hires the staff
 * collected during the dry pass and places machines at the positions the space check reserved. A
 * failed check shows a dialog instead of buying.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Each instance holds the state of a single purchase, and Run builds a fresh one, so totals,
/// reservations and the hire list never carry over.
/// </summary>
public class BuyAll4Order {

	protected OrderDescription orderDescription;
	protected PayableServiceItemDescription payableServiceDescription;

	/// <summary>
	/// Set to false once that currency's check fails, or when a unit could be paid in neither
	/// currency; it stays false until ResetCostes.
	/// </summary>
	protected bool rubAmountIsValid = true;
	protected bool goldAmountIsValid = true;

	/// <summary>
	/// Running totals for the current pass; ResetCostes clears them before each pass.
	/// </summary>
	protected float rubCost;
	protected float goldCost;

	/// <summary>
	/// Filled by ValidateRecruitEmpl during the dry pass and hired from later; the real pass does
	/// not rebuild it.
	/// </summary>
	protected List<ManDescription> recruitManList = new List<ManDescription>();

	/// <summary>
	/// Tiles reserved by earlier machines of this same order, each with a one-tile margin, so later
	/// machines are not placed on or beside them.
	/// </summary>
	protected List<Vector2> busyTilesTmp = new List<Vector2>();
	/// <summary>
	/// Keyed by chosen position; FindPos4MachineInList takes entries out again as machines are
	/// spawned.
	/// </summary>
	protected Dictionary<Vector2,MachineDescription> posMachines = new Dictionary<Vector2,MachineDescription>();

	protected BuyAll4Order(OrderDescription _orderDescription, PayableServiceItemDescription _payableServiceDescription){
		orderDescription = _orderDescription;
		payableServiceDescription = _payableServiceDescription;
	}

	public static void Run(OrderDescription _orderDescription, PayableServiceItemDescription _payableServiceDescription){
		// Saving is disabled while DoBuy runs and re-enabled after it returns.
		GameManager.canSave = false;
		BuyAll4Order _buyAll4Order = new BuyAll4Order(_orderDescription, _payableServiceDescription);
		_buyAll4Order.DoBuy();
		GameManager.canSave = true;
	}

	protected bool ItemDescriptionIsEngineer(ItemDescription _itemDescription){
		bool _res = false;
		// Compares the exact runtime type, so a subclass of ManDescription does not count as an
		// engineer.
		if(_itemDescription.GetType() == typeof(ManDescription)){
			ManDescription _manDescription = (ManDescription)_itemDescription;
			_res = _manDescription.ManType == ManState.ManType.Engineer;
		}
		return _res;
	}

	protected virtual int CountItemAvailable(ItemDescription _itemDescription){
		return orderDescription.CountItemAvailable(_itemDescription, true);
	}

	/// <summary>
	/// Shortfall is required minus available, floored at 0: need 5, have 2 gives 3; a surplus gives
	/// 0. For engineers the result is divided by 3 and rounded up: a shortfall of 7 gives 3.
	/// </summary>
	protected float GetNeededQtyItem(ItemDescription _itemDescription){
		float _res = 0;
		float _descQty = orderDescription.GetNeededQtyItem(_itemDescription, false);
		float _posQty = CountItemAvailable(_itemDescription);			
		float _diffRes = _posQty - _descQty;
		if(_diffRes < 0){
			_res = _diffRes * (-1);
		}
		if(ItemDescriptionIsEngineer(_itemDescription)){
			_res = Mathf.CeilToInt(_res/3f);
		}
		return _res;
	}

	protected bool ValidateMoney(float _amount, Singleton.Currency _currency){
		// The limit is inclusive: spending the whole balance still passes.
		return _amount <= Singleton.Instance.gameDataManager.playerState.GetMoneyValue(_currency);
	}

	protected void ResetCostes(){
		rubCost = 0;
		goldCost = 0;
		rubAmountIsValid = true;
		goldAmountIsValid = true;
	}

	protected bool ValidatePlace4Machines(OrderDescription _orderDescription){
		bool _res = true;
		foreach(MachineDescription _machineDesciption in _orderDescription.machineList.Keys){
			float _count = GetNeededQtyItem(_machineDesciption);
			for(int i=1; i<=_count; i++){
				// The && short-circuits after the first failure, so no further tiles are reserved;
				// the break only leaves the inner loop, and the outer loop then runs without
				// effect.
				_res = _res && CheckFreePlace4MachineDescription(_machineDesciption);
				if(!_res) break;
			}
		}
		return _res;
	}

	protected bool CheckFreePlace4MachineDescription(MachineDescription _machineDescription){
		bool _res = true;
		Vector2 _tmpPos = Vector2.zero;
		// Candidates are scanned from the highest row and column down to 1, and the first fitting
		// position wins. Because no candidate has a 0 coordinate, Vector2.zero can serve as the
		// not-found value in FindPos4MachineInList.
		for(int j = Singleton.Instance.workshop.GetLenY()-0; j>0; j--)    
		{
			for(int i = Singleton.Instance.workshop.GetLenX()-1; i>0; i--)        
			{
				_tmpPos = new Vector2(i, j);
				_res = true;
				List<Vector2> _busyPosList = CalcUnwalkableTilesList4Pos(_tmpPos, _machineDescription);
				foreach(Vector2 _busyPos in _busyPosList){
					// A footprint tile is rejected when it is outside the interior bounds,
					// occupied in the workshop, or reserved earlier in this order.
					if(	_busyPos.x<1 || _busyPos.y<1 || 
					   	_busyPos.x>=Singleton.Instance.workshop.GetLenX()-1 || _busyPos.y>=Singleton.Instance.workshop.GetLenY() ||
					    Singleton.Instance.workshop.busyTilesList.Exists( (WorkshopTileState p) => { 
						return p.curIsoPos.x == _busyPos.x && p.curIsoPos.y == _busyPos.y; 
						} ) ||
					    busyTilesTmp.Contains(_busyPos) 
					   ){
						_res = false;
						break;
					}
				}
				if(_res) break;
			}
			if(_res) break;
		}
		// On success the position is recorded and the footprint plus its margin is reserved, so
		// the next call sees it as taken.
		if(_res){
			posMachines.Add(_tmpPos, _machineDescription);
			busyTilesTmp.AddRange(CalcBusyTiles4Pos(_tmpPos, _machineDescription));
		}
		return _res;
	}

	public static List<Vector2> CalcUnwalkableTilesList4Pos(Vector2 _pos, MachineDescription _machineDescription){
		List<Vector2> _sizeTilesList = new List<Vector2>();
		// The footprint covers tileWidth+1 columns starting one left of pos.x, and tileHeight rows
		// starting at pos.y. Example: width 2, height 1 at (5,4) gives x 4..6, y 4, which is three
		// tiles.
		for(int j = (int)_pos.x-1; j<=_pos.x+_machineDescription.tileWidth-1; j++){
			for(int i = (int)_pos.y; i<=_pos.y+_machineDescription.tileHeight-1; i++){
				_sizeTilesList.Add(new Vector2(j, i));
			}
		}
		return _sizeTilesList;
	}

	public static List<Vector2> CalcBusyTiles4Pos(Vector2 _pos, MachineDescription _machineDescription){
		List<Vector2> _busyTilesList = new List<Vector2>();
		// The footprint grown by one tile on every side. The same example gives x 3..7, y 3..5,
		// which is 15 tiles.
		for(int j = (int)_pos.x-2; j<=_pos.x+_machineDescription.tileWidth; j++){
			for(int i = (int)_pos.y-1; i<=_pos.y+_machineDescription.tileHeight; i++){
				_busyTilesList.Add(new Vector2(j, i));
			}
		}
		return _busyTilesList;
	}

	protected bool ValidateBuyItem(ItemDescription _itemDescription, UnityEngine.Events.UnityAction _buyAction = null){
		float _amount = GetNeededQtyItem(_itemDescription);
		if(_amount>0){
			for(int i=1; i<=_amount; i++){
				bool _mngMaterialBuyGoldCommit = false;
				bool _mngMaterialBuyRubCommit = false;
				//rub
				if(rubAmountIsValid && _itemDescription.priceRUB>0){
					rubCost += _itemDescription.PriceValue(Singleton.Currency.RUB);
					// Without an action, the running total is checked, e.g. a balance of 100 and
					// 40 per unit passes at 40 and 80 and fails at 120, so the third unit moves to
					// gold. With an action, only one unit's price is compared with the current
					// balance.
					rubAmountIsValid = rubAmountIsValid && ValidateMoney(_buyAction == null ? rubCost : _itemDescription.PriceValue(Singleton.Currency.RUB), Singleton.Currency.RUB);
					if(rubAmountIsValid){
						_mngMaterialBuyRubCommit = true;
					}
				}
				//gold
				if(goldAmountIsValid ){
					if(!rubAmountIsValid || _itemDescription.priceRUB<=0){
						if(_itemDescription.priceGold>0){
							goldCost += _itemDescription.PriceValue(Singleton.Currency.Gold);
							goldAmountIsValid = goldAmountIsValid && ValidateMoney(_buyAction == null ? goldCost : _itemDescription.PriceValue(Singleton.Currency.Gold), Singleton.Currency.Gold);
						}else{
							// An item with no gold price cannot take the overflow, so gold is
							// marked failed.
							goldAmountIsValid = false;
						}
						if(goldAmountIsValid){
							_mngMaterialBuyGoldCommit = true;
						}
					}
				}
				//check
				if(!_mngMaterialBuyRubCommit && !_mngMaterialBuyGoldCommit){
					// A unit paid in neither currency fails both flags, so every later unit and
					// item in this pass fails too, and DoBuy's loops stop.
					rubAmountIsValid = false;
					goldAmountIsValid = false;
				}
				//exec
				if(_buyAction != null) _buyAction.Invoke();
			}
		}
		// True while at least one currency can still pay.
		return rubAmountIsValid || goldAmountIsValid;
	}

	protected void AddRecruitMan2List(ManDescription _manDescription){
		recruitManList.Add(_manDescription);
	}

	protected bool ValidateRecruitEmpl(ManDescription _manDescription, UnityEngine.Events.UnityAction _buyAction = null){
		float _amount = GetNeededQtyItem(_manDescription);
		if(_amount>0){
			for(int i=1; i<=_amount; i++){
				bool _mngBuyGoldCommit = false;
				bool _mngBuyRubCommit = false;
				//rub
				if(rubAmountIsValid && _manDescription.priceRUB>0 && _manDescription.IsAvailable()){
					rubCost += _manDescription.AdvanceSalary();
					rubAmountIsValid = rubAmountIsValid && ValidateMoney(rubCost, Singleton.Currency.RUB);
					if(rubAmountIsValid){
						AddRecruitMan2List(_manDescription);
						_mngBuyRubCommit = true;
					}
				}
				//gold
				if(!rubAmountIsValid || _manDescription.priceRUB<=0 || !_manDescription.IsAvailable()){
					if(goldAmountIsValid){
						if(_manDescription.priceGold>0 && _manDescription.IsAvailable()){
							goldCost += _manDescription.AdvanceSalary();
							goldAmountIsValid = goldAmountIsValid && ValidateMoney(goldCost, Singleton.Currency.Gold);
							if(goldAmountIsValid){
								AddRecruitMan2List(_manDescription);
								_mngBuyGoldCommit = true;
							}				
						}else{
							// When this entry can't be paid in gold, the first staff entry of the
							// same ManType with a gold price is hired in its place.
							List<ManDescription> _tmpList = Singleton.Instance.emplAllList.OfType<ManDescription>().ToList();
							ManDescription _manDescription4Rub = _tmpList.Find(delegate(ManDescription x) {
								return x.ManType == _manDescription.ManType && x.priceGold>0;
							});
							if(_manDescription4Rub != null){
								goldCost += _manDescription4Rub.AdvanceSalary();
								goldAmountIsValid = goldAmountIsValid && ValidateMoney(goldCost, Singleton.Currency.Gold);
								if(goldAmountIsValid){
									AddRecruitMan2List(_manDescription4Rub);
									_mngBuyGoldCommit = true;
								}
							}else{
								goldAmountIsValid = false;
							}
						}
					}
				}			
				//check
				if(!_mngBuyRubCommit && !_mngBuyGoldCommit){
					rubAmountIsValid = false;
					goldAmountIsValid = false;
				}
				//exec
				if(_buyAction != null) _buyAction.Invoke();
			}
		}
		return rubAmountIsValid || goldAmountIsValid;
	}

	protected Vector2 FindPos4MachineInList(MachineDescription _machineDescription){
		Vector2 _res = Vector2.zero;
		foreach(Vector2 _pos in posMachines.Keys){
			if(posMachines[_pos] == _machineDescription){
				_res = _pos;
				break;
			}
		}
		// Vector2.zero means no reserved position matched this description.
		if(_res == Vector2.zero){
			Debug.LogError("Position for new machine was not found BuyALL4Order");
			throw new System.Exception();
		}else{
			// Removing the entry lets the next unit of the same description get the next reserved
			// position.
			posMachines.Remove(_res);
		}
		return _res;
	}

	protected void BuyMachine(Singleton.Currency _currency, MachineDescription _machineDescription){
		Vector2 _pos = FindPos4MachineInList(_machineDescription);
		MachineState _machineState = MachineState.ConstructFromMachineDescription(_machineDescription);
		MachineController _machineController = Singleton.Instance.workshop.SpawnMachine(_machineDescription, _machineState);
		_machineController.SetPositionIso(_pos);
		Singleton.Instance.machineManager.SaveBoughtMachinePos(_machineController, _currency);
	}

	protected bool ValidateAvailableMachines(){
		bool _res = true;
		foreach(MachineDescription _machineDesciption in orderDescription.machineList.Keys){
			_res = _res && _machineDesciption.IsAvailable();
			if(!_res) break;
		}
		return _res;
	}

	protected bool ValidateAvailableEmpls(){
		bool _res = true;
		foreach(ManDescription _manDesciption in orderDescription.manList.Keys){
			_res = _res && _manDesciption.IsAvailable();
			if(!_res) break;
		}
		return _res;
	}

	protected List<MaterialStoreCellState> MakeCopyMaterialStore(){
		List<MaterialStoreCellState> _res = new List<MaterialStoreCellState>();
		foreach(MaterialStoreCellState _state in Singleton.Instance.gameDataManager.materialStoreList){
			_res.Add(_state.Copy());
		}
		return _res;
	}

	public void DoBuy(){
		ResetCostes();
		// Dry pass: each loop stops at the first item that can't be paid.
		foreach(MaterialDescription _materialDescription in orderDescription.materialList.Keys){
			if(!ValidateBuyItem(_materialDescription)) break;
		}
		foreach(ManDescription _manDescription in orderDescription.manList.Keys){
			if(!ValidateRecruitEmpl(_manDescription)) break;
		}
		foreach(MachineDescription _machineDescription in orderDescription.machineList.Keys){
			if(!ValidateBuyItem(_machineDescription)) break;
		}
		// The service fee is gold only and is added to the gold that overflowed from the items, so
		// both are checked together.
		goldCost += payableServiceDescription.PriceValue(Singleton.Currency.Gold);
		goldAmountIsValid = goldAmountIsValid && ValidateMoney(goldCost, Singleton.Currency.Gold);
		if(!goldAmountIsValid){
			InfoActionDialogController.Instance().ShowDialogAddMoney(LangManager.Translate("LBLY0407"));
		}else{
			bool _canBuyMaterials = true;
			//validate exec materials
			List<MaterialStoreCellState> _tmpMaterialStoreList = MakeCopyMaterialStore();
			// Each material shortfall is tried in gold, and the call gets a copy of the store
			// cells instead of the live list.
			foreach(MaterialDescription _materialDescription in orderDescription.materialList.Keys){
				float _neededQty = GetNeededQtyItem(_materialDescription);
				if(_neededQty>0){
					_canBuyMaterials = _canBuyMaterials && Singleton.Instance.materialManager.BuyMaterial(_materialDescription, Singleton.Currency.Gold, true, _neededQty, _tmpMaterialStoreList, true);
				}					
			}
			if(!_canBuyMaterials){
				InfoActionDialogController.Instance().ShowDialog(LangManager.Translate("LBLY0451"), LangManager.Translate("LBLY0452"), string.Empty, delegate {
					UIManager.CloseAllWindows();
					Singleton.Instance.uiManager.ShowDefaultWindow(
						(int)WindowDefaultController.DefaultWindowType.Store, 
						0
					);
				});
			}else{
				// Checks run in this order, and only the first failure shows its dialog.
				if(!ValidateAvailableEmpls()){
					InfoActionDialogController.Instance().ShowDialog(LangManager.Translate("LBLY0453"));
				}else if(!ValidateAvailableMachines()){
					InfoActionDialogController.Instance().ShowDialog(LangManager.Translate("LBLY0454"), LangManager.Translate("LBLY0455"), string.Empty,  delegate {
						UIManager.CloseAllWindows();
						Singleton.Instance.uiManager.ShowDefaultWindow(
							(int)WindowDefaultController.DefaultWindowType.Research
							, 3
							);
					});
				}else if(!ValidatePlace4Machines(orderDescription)){
					InfoActionDialogController.Instance().ShowDialog(LangManager.Translate("LBLY0456"), LangManager.Translate("LBLY0457"), string.Empty,  delegate {
						UIManager.CloseAllWindows();
						Singleton.Instance.uiManager.ShowDefaultWindow(
							(int)WindowDefaultController.DefaultWindowType.MachineList
							, 0
						);
					});
				}else{
					//do buy
					ResetCostes();
					// The real pass runs the item validation again from reset totals, and the
					// callback runs after each unit's own check.
					foreach(MaterialDescription _materialDescription in orderDescription.materialList.Keys){
						ValidateBuyItem(_materialDescription, delegate {
							// The currency is read after this unit's validation has updated the
							// flags, so it follows the same choice the check made. One unit per
							// call, as validated (not the material dialog's slider amount).
							Singleton.Currency _currency = rubAmountIsValid && _materialDescription.priceRUB>0 ? Singleton.Currency.RUB : Singleton.Currency.Gold;
							Singleton.Instance.materialManager.BuyMaterial(_materialDescription, _currency, false, 1f);
						});
					}
					foreach(ManDescription _manDescription in recruitManList){
						Singleton.Instance.hrManager.RecruitMan(_manDescription);
					}
					foreach(MachineDescription _machineDescription in orderDescription.machineList.Keys){
						ValidateBuyItem(_machineDescription, delegate {
							Singleton.Currency _currency = rubAmountIsValid && _machineDescription.priceRUB>0 ? Singleton.Currency.RUB : Singleton.Currency.Gold;
							// Uses and removes a position reserved by ValidatePlace4Machines, so
							// that check must run before this loop.
							BuyMachine(_currency, _machineDescription);
						});
					}
					// The service fee is charged last, as a negative gold amount, together with
					// its experience gain.
					Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(Singleton.Currency.Gold, -payableServiceDescription.PriceValue(Singleton.Currency.Gold), payableServiceDescription.expUp, true);
					//close window to reinit
					if(MainEngineerMessageWindowController.Instance.gameObject.activeSelf){
						MainEngineerMessageWindowController.Instance.CloseWindow();
					}
					WindowOrdersInfoController.Instance().InitWindowControlsIfActive();
					WindowTileIniterOrderListAll.UpdateStateAvailableAllActive();
					// When automatic mode starts for this order, the orders window is closed too.
					if(OrderSelectMode.Instance.RunAutoMode(orderDescription, null, null, true)){
						WindowOrdersInfoController.Instance().CloseIfActive();
					}
					//analytic
					AnalyticsController.Instance.BuyAll4OrderEvent();
					PlayersTargetState.ProcessAllActive();
				}
			}			
		}
	}

}
