/*
 * Models one production order and answers questions about it: what machines, staff and materials
 * it needs, whether the player can take it, and what it yields. Each check reads live game state
 * through Singleton.Instance: workshop machines, workers inside and outside, the material store,
 * and the active, done and stop lists. Availability checks feed CanTake, which picks the order
 * icon. CalcAverageEfficiency feeds CalcProductionTime, and that time drives the depreciation and
 * salary costs. Profit, PureProfit and CalcAdditionalProfit call each other, and the false flag
 * passed to Profit is what stops the recursion.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Department;
using UnityEngine.UI;

// Заказ
public class OrderDescription : ItemDescription
{
	public const string FIRST_ORDER_ID = "1";
    /// <summary>
    /// Plain data set on the description; the three dictionaries below map each required item to
    /// the quantity the order needs.
    /// </summary>
    public string custName;
    public float profitRUB;
    public float profitGold;
    public bool oneOff;
    public string produceId;
    public float qtyOrdered;
    public bool isPremium;
    public float famePercent;
    public enum CurrencyType
    {
        Rub,
        Gold,
        None
    }
    public CurrencyType currencyType;
    public bool visible = true;

    /// <summary>
    /// Values are counts per machine type; MachinesCountAll sums them, while MachinesCount counts
    /// only the keys.
    /// </summary>
    public Dictionary<MachineDescription, int> machineList = new Dictionary<MachineDescription, int>();
	public Dictionary<ManDescription, int> manList = new Dictionary<ManDescription, int>();
	public Dictionary<MaterialDescription, int> materialList = new Dictionary<MaterialDescription, int>();

    public const string RESOURCES_PATH_MACHINE_ICONS = "Orders/";
	public const string VALID_ICON_NAME = "validOrderIcon";
	public const string INVALID_ICON_NAME = "invalidOrderIcon";

    protected ProduceDescription produceDescription;
    /// <summary>
    /// Looks up the product in the produce repository on first access and caches it; if no item
    /// matches produceId, the lookup runs again on every access.
    /// </summary>
    public ProduceDescription ProduceDescription
    {
        get
        {
            if (produceDescription == null)
            {
                produceDescription = (ProduceDescription)Singleton.Instance.produceItemRepository.itemList.Find (x => x.ItemId == produceId);
            }
            return produceDescription;
        }
    }
    
    public OrderDescription(string _orderId) : base(_orderId){}
    
    public override string ResourcesPath ()
    {
        return RESOURCES_PATH_MACHINE_ICONS;
    }
    
    public override bool BuyMethod (Singleton.Currency _currency)
    {
        return true;
    }

    public override void AddShopTileButtonListeners (Button _button, WindowTileIniter _shopTileIniter, Singleton.Currency _currency)
    {}

    public override GameObject GetTilePrefab (ItemPrefabType _prefabType = ItemPrefabType.Default)
    {
        return Singleton.Instance.uiManager.prefabWindowTileOrderListAll;
    }

    /// <summary>
    /// Returns the Lvl of the first key enumerated from manList, or 0 when no staff are listed;
    /// CalcAverageEfficiency subtracts it from actual levels.
    /// </summary>
    public int NeedEmplsLvl ()
    {
        int result = 0;

        if (this.manList.Count > 0)
        {
            result = manList.Keys.First ().Lvl;
        }

        return result;
    }

    /// <summary>
    /// Counts workshop machines of the same typeOfMachine that report themselves free for an order.
    /// </summary>
    public int CountMachinesAvailable (MachineDescription _machineDescription)
	{
        return Singleton.Instance.workshopState.machinesInsideList
            .FindAll (x => x.typeOfMachine == _machineDescription.typeOfMachine && x.IsAivailable4Order()).Count;
    }

    public int CountManAvailable (ManDescription _manDescription, bool _bySlots4Order = false)
	{
        return CountManAvailable (_manDescription, Singleton.Instance.workshopState, _bySlots4Order);
    }

	/// <summary>
	/// Only the inside list comes from _workshopState; staff outside the workshop are always read
	/// from gameDataManager. A candidate must match the type, be at least the required level and be
	/// free for an order.
	/// </summary>
	public int CountManAvailable (ManDescription _manDescription, WorkshopState _workshopState, bool _bySlots4Order = false)
	{
		int result = 0;

        List<ManState> manStateList = new List<ManState> ();
		manStateList.AddRange (_workshopState.workersInsideList
			.FindAll (x => x.manType == _manDescription.ManType && x.lvl >= _manDescription.Lvl && x.Available4Order ()));
		manStateList.AddRange (Singleton.Instance.gameDataManager.workersOutsideList
			.FindAll (x => x.manType == _manDescription.ManType && x.lvl >= _manDescription.Lvl && x.Available4Order ()));

		if (_manDescription.ManType == ManState.ManType.Engineer)
		{
			// For engineers counted by slots, each adds its remaining service capacity rather than
			// 1. If ENGINEER_MACHINE_SERVICE were 3, engineers already servicing 1 and 3 machines
			// would give 2 + 0 = 2.
			if (_bySlots4Order)
			{
				foreach (ManState manState in manStateList)
				{
					result += HRManager.ENGINEER_MACHINE_SERVICE - manState.CountServiceMachines (true);
				}
			}
			else
			{
				result = manStateList.Count;
			}
		}
		else
		{
			result = manStateList.Count;
		}

		return result;
	}

    /// <summary>
    /// Collects every free machine matching each required type, not capped at the count the order
    /// needs.
    /// </summary>
    public List<MachineState> GetAvailableMachines()
    {
        List<MachineState> result = new List<MachineState>();
        foreach (MachineDescription machineDescription in machineList.Keys)
        {
            foreach (MachineState machineState in Singleton.Instance.workshopState.machinesInsideList.FindAll 
                (x => x.typeOfMachine == machineDescription.typeOfMachine && x.IsAivailable4Order()))
            {
                result.Add(machineState);
            }
        }
        return result;
    }

    // Количество необходимых работников
    public int GetNeededEmpls(ManState.ManType _manType, bool _byMachineService = false)
	{
		int result = 0;

        // The total comes from machine counts, not from manList, so each staff type is assumed to
        // need one person per machine.
        foreach (int i in machineList.Values)
        {
            result += i;
        }

		// Если указали учитывать по количеству выполняемых работ, то инженер может выполнять работы на 3-х машинах
		if (_byMachineService && _manType == ManState.ManType.Engineer)
		{
			// Example with a service constant of 3: 7 machines need ceil(7 / 3) = 3 engineers.
			result = Mathf.CeilToInt (((float)result) / HRManager.ENGINEER_MACHINE_SERVICE);
		}

		return result;
	}

    // Количество необходимых ресурсов
    public int GetNeededQtyItem(ItemDescription _itemDescription, bool _byMachineService = false)
    {
        int result = 0;
        // Exact type comparison: a subclass of these descriptions matches no branch and yields 0.
        if (_itemDescription.GetType() == typeof(ManDescription))
        {
            ManDescription manDescription = (ManDescription)_itemDescription;
            result = GetNeededEmpls(manDescription.ManType, _byMachineService);
        }
        else if (_itemDescription.GetType() == typeof(MaterialDescription))
        {
            // Materials or machines absent from the order need 0.
            if (materialList.ContainsKey((MaterialDescription)_itemDescription))
            {
                result = materialList[(MaterialDescription)_itemDescription];
            }
        }
        else if (_itemDescription.GetType() == typeof(MachineDescription))
        {
            if (machineList.ContainsKey((MachineDescription)_itemDescription))
            {
                result = machineList[(MachineDescription)_itemDescription];
            }
        }
        return result;
    }

    // Количество доступых элементов (работников, материалов, машин)
    public int CountItemAvailable(ItemDescription _itemDescription, bool _bySlots4Order = false)
    {
        return CountItemAvailable(_itemDescription, Singleton.Instance.workshopState, _bySlots4Order);
    }

    // Количество доступых элементов (работников, материалов, машин)
    public int CountItemAvailable(ItemDescription _itemDescription, WorkshopState _workshopState, bool _bySlots4Order = false)
    {
        int result = 0;
        if (_itemDescription.GetType() == typeof(ManDescription))
        {
            ManDescription manDescription = (ManDescription)_itemDescription;
            result = CountManAvailable(manDescription, _workshopState, _bySlots4Order);
        }
        else if (_itemDescription.GetType() == typeof(MaterialDescription))
        {
            // Stored material quantities are floats and are truncated here, so 4.9 counts as 4.
            result = (int)CountMaterialAvailable((MaterialDescription)_itemDescription);
        }
        else if (_itemDescription.GetType() == typeof(MachineDescription))
        {
            result = CountMachinesAvailable((MachineDescription)_itemDescription);
        }
        return result;
    }

	// Количество доступных материалов на складе
	public float CountMaterialAvailable(MaterialDescription _materialDescription)
	{
		float result = 0;
		// Sums qty over every store cell holding this material type, so stock split across cells
		// adds up.
		List<MaterialStoreCellState> materialStoreCellStateList = Singleton.Instance.gameDataManager.materialStoreList.FindAll(x => x.materialType == _materialDescription.materialType);

		foreach (MaterialStoreCellState materialStoreCellState in materialStoreCellStateList)
		{
			result += materialStoreCellState.qty;
		}

		return result;
	}

    public bool MachinesIsAivailable()
    {
        bool result = true;
        foreach (MachineDescription machineDescription in machineList.Keys)
        {
            // Stops at the first machine type with fewer free machines than required.
            if (CountMachinesAvailable(machineDescription) < machineList[machineDescription])
            {
                result = false;
                break;
            }
        }
        return result;
    }

    public bool EmplsIsAivailable()
    {
        bool result = true;
        foreach (ManDescription manDescription in manList.Keys)
        {
            // Engineers are counted by free service slots and compared with the raw machine total.
            // Workers are counted by head and also compared with the machine total.
            if (CountManAvailable(manDescription, true) < GetNeededEmpls(manDescription.ManType))
            {
                result = false;
                break;
            }
        }
        return result;
    }

    public bool MaterialsIsAivailable()
    {
        bool result = true;
        foreach (MaterialDescription materialDescription in materialList.Keys)
        {
            if (CountMaterialAvailable(materialDescription) < materialList[materialDescription])
            {
                result = false;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// The &amp;&amp; chain skips the later, costlier checks once one fails.
    /// </summary>
    public bool CanTake()
    {
        bool result = true;
        result = result && MachinesIsAivailable();
        result = result && EmplsIsAivailable();
        result = result && MaterialsIsAivailable();
        return result;
    }

    public MachineDescription SpecOfferMachineDescription()
    {
        MachineDescription result = null;
        // First() on the keys throws if a special-offer order has no machines.
        if (isSpecOffer)
        {
            result = machineList.Keys.First();
        }
        return result;
    }

	public override bool Visible ()
	{
        // The special-offer branch below overwrites this value, so visible and base.Visible() only
        // count for ordinary orders.
        bool result = visible && base.Visible();
        if (isSpecOffer)
        {
            MachineDescription machineDescription = SpecOfferMachineDescription();
            result = Singleton.Instance.gameDataManager.specOfferManager.IsCurrentMachine(machineDescription) ||
                Singleton.Instance.gameDataManager.specOfferManager.IsNextMachine(machineDescription) ||
                MachineManager.HasMachine(machineDescription.typeOfMachine);
            
        }
        else if (Singleton.Instance.IsGameDataManagerNotNull())
        {
            // Ordinary orders stay hidden until factory fame reaches famePercent.
            result = result && famePercent <= Singleton.Instance.gameDataManager.factoryState.Fame;
        }

        // Final filters: not already active (matched by ItemId or by OrderId), player level at
        // least playerLvl, and, for one-off orders, not yet completed.
        result = result && !Singleton.Instance.gameDataManager.orderActiveList.Exists (x => x.ItemId == itemId) &&
           Singleton.Instance.gameDataManager.playerState.Lvl >= playerLvl &&
           (!oneOff || !Singleton.Instance.gameDataManager.orderDoneList.Exists (x => x == itemId)) &&
		   !Singleton.Instance.gameDataManager.orderActiveList.Exists (x => x.OrderId == itemId);
        return result;
	}

    public override string FullIconFileName ()
	{
		string result;

		// The icon is re-evaluated through CanTake on each call, so it follows current stock and
		// staff; for example, "Orders/" + "validOrderIcon".
		if (this.CanTake ())
			result = ResourcesPath () + OrderDescription.VALID_ICON_NAME;
		else
			result = ResourcesPath () + OrderDescription.INVALID_ICON_NAME;

		return result;
	}

    protected float CalcEfficiency(float _workerEfficiency, float _engineerEfficiency, int _needEmplsLvl = 0, int _currentWorkerLvl = 0, int _currentEngineerLvl = 0)
    {
        // Level gaps use integer division, so only whole tens count. A worker 12 levels above the
        // requirement adds 1; one 9 above adds 0. An engineer efficiency of 0 means no engineer
        // and a multiplier of 1.
        return (_workerEfficiency + (_currentWorkerLvl - _needEmplsLvl) / 10) * (_engineerEfficiency == 0 ? 1 : _engineerEfficiency + (_currentEngineerLvl - _needEmplsLvl) / 10);
    }

    // Средний КПД
    public float CalcAverageEfficiency(OrderActiveState _orderActiveState)
    {
        // Returns the mean efficiency per machine, later used as a divisor of production time.
        float result = 0;
        // требуемый уровень работника
        int needEmplsLvl = NeedEmplsLvl();

        // если заказа нет в работе, рассчитываем КПД "стандартных" работников и инженеров
        if (_orderActiveState == null)
        {
            // Before an order starts, listed default efficiencies at level 0 are used. Each
            // machine then gets the same value, so the average equals one CalcEfficiency call; for
            // example, worker 0.8 and engineer 1.5 give 1.2.
            float engineerEfficiency = 0;
            ManDescription engineerManDescription = manList.Keys.ToList().Find(x => x.ManType == ManState.ManType.Engineer);
            if (engineerManDescription != null)
            {
                engineerEfficiency = engineerManDescription.efficiency;
            }
            
            float workerEfficiency = 0;
            ManDescription workerManDescription = manList.Keys.ToList().Find(x => x.ManType == ManState.ManType.Worker);
            if (workerManDescription != null)
            {
                workerEfficiency = workerManDescription.efficiency;
            }
            
            for (int i = 1; i <= MachinesCountAll(); i++)
            {
                result += CalcEfficiency(workerEfficiency, engineerEfficiency);
            }
        }
        else // если заказ в работе
        {
            // расчитываем КПД для заказа, работники которого уже на своих местах
            foreach (MachineState machineState in _orderActiveState.MachineList)
            {
                // КПД и уровень инженера на машине
                float engineerEfficiency = 0;
                int engineerLvl = 0;
                ManState engineerManState = machineState.GetEmplState(ManState.ManType.Engineer);
                if (engineerManState != null)
                {
                    engineerEfficiency = engineerManState.ManDescription.efficiency;
                    engineerLvl = engineerManState.lvl;
                }

                float workerEfficiency = 0;
                int workerLvl = 0;
                ManState workerManState = machineState.GetEmplState(ManState.ManType.Worker);
                if (workerManState != null)
                {
                    workerEfficiency = workerManState.ManDescription.efficiency;
                    workerLvl = workerManState.lvl;
                }

                result += CalcEfficiency(workerEfficiency, engineerEfficiency, needEmplsLvl, workerLvl, engineerLvl);
            }
        }

        // Среднее вычесляется делением суммы КПД машин на кол-во машин для заказа
        int machinesCountAll = MachinesCountAll();
        // The divisor is the required machine total, not the number of machines in the active
        // order.
        result = (machinesCountAll != 0 ? result / machinesCountAll : 0);

        // The 0.5 fallback keeps CalcProductionTime from dividing by zero when no one is assigned
        // or no machines are listed.
        if (result == 0)
        {
            result = 0.5f;
        }

        return result;
    }

    /// <summary>
    /// Количество всех машин, участвующих в заказе 
    /// </summary>
    /// <returns></returns>
    public int MachinesCountAll()
    {
        int result = 0;
        foreach (int i in machineList.Values)
        {
            result += i;
        }
        return result;
    }

    /// <summary>
    /// Количество разных типов машин вообще, участвующих в заказе 
    /// </summary>
    /// <returns></returns>
    public int MachinesCount()
    {
        return machineList.Count;
    }

    /// <summary>
    /// Maps player levels 1 to 5 to fixed multipliers; every other level gets 1.
    /// </summary>
    public static float GetPlayrLvlSpeedFactor()
    {
        float cofficient = 1;
        switch (Singleton.Instance.gameDataManager.playerState.Lvl)
        {
            case 1:
                cofficient = 2;
                break;
            case 2:
                cofficient = 10f;
                break;
            case 3:
                cofficient = 8f;
                break;
            case 4:
                cofficient = 6f;
                break;
            case 5:
                cofficient = 3f;
                break;
        }
        return cofficient;
    }

    /// <summary>
    /// Splits the quantity across distinct machine types, not the machine total, then divides by
    /// efficiency. Example: time 60, quantity 10, 2 types, efficiency 1.2 give 250. A research
    /// factor of 0.2 leaves 200. An average machine performance of 0.5 then removes 200 / 2 * 0.5 =
    /// 100, giving 150. With no machine types the result is 0.
    /// </summary>
    public float CalcProductionTime(OrderActiveState _orderActiveState, float _qtyOrdered)
    {
        float result = 0;
        float engineerEfficiency = CalcAverageEfficiency(_orderActiveState);
        int machinesCount = MachinesCount();
        if (machinesCount != 0)
        {
            float timeOnCreate = this.ProduceDescription.TimeOnCreate;

            result = timeOnCreate * (_qtyOrdered / machinesCount) / engineerEfficiency;

            // коэфициент от количества средств, вложенных в исследование
            result -= Singleton.Instance.gameDataManager.productionResearchSpeedFactor * result;

            // поправка среднего значения от учавствующих в выполнении заказа машин
            if (_orderActiveState != null)
            {
                float performance = 0;
                foreach (MachineState mState in _orderActiveState.MachineList)
                {
                    performance += mState.Performance();
                }
                // Performance is averaged only when positive, and only an average within (0, 1]
                // shortens the time, by at most half.
                if (performance > 0 && _orderActiveState.MachineList.Count > 0)
                {
                    performance /= _orderActiveState.MachineList.Count;
                }
                if (performance > 0 && performance <= 1)
                {
                    result -= result / 2 * performance;
                }
            }
        }
        return result;
    }

    public float CalcProductionTime(OrderActiveState _orderActiveState)
    {
        float _qtyOrdered = qtyOrdered;
        // For a started order, only the unprocessed share is timed. Example: quantity 100 with 30
        // of 120 seconds processed removes 25 percent, leaving 75.
        if (_orderActiveState != null && _orderActiveState.ProcessedTime > 0)
        {
            float processedPerecentage = _orderActiveState.ProcessedTime / _orderActiveState.TotalTime;
            _qtyOrdered -= _qtyOrdered * processedPerecentage;
        }
        return CalcProductionTime(_orderActiveState, _qtyOrdered);
    }

    public override bool NeedLoadResource()
    {
        return false;
    }

    // Является первым заказом
    public bool IsFirstOrder()
    {
        // The constant is passed through the repository's id conversion before comparing with
        // itemId.
        return itemId == OrderItemRepository.Id2OrderId(FIRST_ORDER_ID);
    }

    // В процессе выполнения
    public bool IsActive()
    {
        return Singleton.Instance.gameDataManager.orderActiveList.Exists(x => x.OrderId == ItemId);
    }

    public override bool ShowInLvlInfoWindow()
    {
        return false;
    }

    /// <summary>
    /// Searches whichever list this order belongs to, stop list or white list, and returns the next
    /// visible order after it. It returns null at the end of the list or when none follows. If this
    /// order is not in the list, IndexOf gives -1 and the scan starts from the first entry.
    /// </summary>
    public OrderDescription GetNext()
    {
        OrderDescription result = null;
        try
        {
            List<ItemDescription> itemDescriptionList = this.IsInStopList() ?
                Singleton.Instance.orderItemRepository.GetStopList() :
                Singleton.Instance.orderItemRepository.GetWhiteList();

            int itemIndex = itemDescriptionList.IndexOf(this);
            if (itemIndex != itemDescriptionList.Count - 1)
            {
                int tempIndex = itemIndex;
                while (result == null && tempIndex < itemDescriptionList.Count - 1)
                {
                    tempIndex++;
                    OrderDescription orderDescription = (OrderDescription)itemDescriptionList[tempIndex];
                    if (orderDescription.Visible())
                    {
                        result = orderDescription;
                    }
                }
            }
        }
        catch
        {
            Debug.LogError("Ошибка поиска следующего заказа OrderDescription.GetNext()");
        }
        return result;
    }

    /// <summary>
    /// Mirror of GetNext, walking backwards to the nearest visible order. An order missing from the
    /// list (index -1) finds nothing, because the loop needs an index above 0.
    /// </summary>
    public OrderDescription GetPrevious()
    {
        OrderDescription result = null;
        try
        {
            List<ItemDescription> itemDescriptionList = this.IsInStopList() ?
                Singleton.Instance.orderItemRepository.GetStopList() :
                Singleton.Instance.orderItemRepository.GetWhiteList();

            int itemIndex = itemDescriptionList.IndexOf(this);
            if (itemIndex != 0)
            {
                int tempIndex = itemIndex;
                while (result == null && tempIndex > 0)
                {
                    tempIndex--;
                    OrderDescription orderDescription = (OrderDescription)itemDescriptionList[tempIndex];
                    if (orderDescription.Visible())
                    {
                        result = orderDescription;
                    }
                }
            }
        }
        catch
        {
            Debug.LogError("Ошибка поиска предыдущего заказа OrderDescription.GetPrevious()");
        }
        return result;
    }

    // Находится ли заказ в списке отложенных заказов/стоп листе
    public bool IsInStopList()
    {
        bool result = false;
        if (Singleton.Instance.gameDataManager != null)
        {
            result = Singleton.Instance.gameDataManager.ordersStopList.Contains(ItemId);
        }
        return result;
    }
    
    // Добавить в список отложенных заказов/стоп лист
    public void AddToStopList()
    {
        // The Contains guard stops duplicate ids from being added and skips the UI refresh when
        // nothing changed. After a change, the tile leaves the all-orders tab, alarm indicators
        // are recounted and the order card status is rebuilt.
        if (Singleton.Instance.gameDataManager != null)
        {
            if (!Singleton.Instance.gameDataManager.ordersStopList.Contains(ItemId))
            {
                Singleton.Instance.gameDataManager.ordersStopList.Add(ItemId);
                Singleton.Instance.uiManager.HideUITileOrder(this, "TAB_NAME_ORDER_ALL");
                OrderManager.RefrashOrdersAlarmCircle();
                UIManager.RunBlinkWindowTabOrderStopList();
                OrderCard.ReinitStatus(ItemId);
            }
        }
    }

    // Убрать из списка отложенных заказов/стоп листа
    public void RemoveFromStopList()
    {
        if (Singleton.Instance.gameDataManager != null)
        {
            // Removing hides the tile from the stop-list tab and refreshes the same indicators,
            // without the tab blink used on adding.
            if (Singleton.Instance.gameDataManager.ordersStopList.Contains(ItemId))
            {
                Singleton.Instance.gameDataManager.ordersStopList.Remove(ItemId);
                Singleton.Instance.uiManager.HideUITileOrder(this, "TAB_NAME_ORDER_STOPLIST");
                OrderManager.RefrashOrdersAlarmCircle();
                OrderCard.ReinitStatus(ItemId);
            }
        }
    }

    /// <summary>
    /// Same special-offer test as in Visible, without the other visibility filters; non-offer
    /// orders always pass.
    /// </summary>
    public bool IsSpecOfferVisible()
    {
        bool result = true;
        if (isSpecOffer)
        {
            MachineDescription machineDescription = SpecOfferMachineDescription();
            result = Singleton.Instance.gameDataManager.specOfferManager.IsCurrentMachine(machineDescription) ||
                Singleton.Instance.gameDataManager.specOfferManager.IsNextMachine(machineDescription) ||
                MachineManager.HasMachine(machineDescription.typeOfMachine);
        }
        return result;
    }

    public int MachineDepreciationAmount(Singleton.Currency _currency, OrderActiveState _orderActiveState = null)
    {
        float result = 0;
        try
        {
            // Production time is truncated to a whole number before use.
            int prodTime = (int)CalcProductionTime(_orderActiveState);
            foreach (MachineDescription machineDescription in machineList.Keys)
            {
                // срез машины по времени, в процессе выполнения заказа (где 100% - время выполнения заказа)
                float machineSlice = prodTime;
                
                // срез машины по сроку жизни где 100% - сколько проработает машин, если её ни разу не перезапускать
                machineSlice = machineSlice / machineDescription.lifeTime * 100;

                // Machines with no price in this currency add nothing.
                if (machineDescription.PriceValue(_currency) > 0)
                {
                    result += (machineList[machineDescription] * machineSlice / 100) * machineDescription.PriceValue(_currency);
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(string.Format("OrderDescription.MachineDepreciationAmount() | {0}", e.Message));
        }
        return (int)result;
    }

    public int CalcSalaryAmount(Singleton.Currency _currency, OrderActiveState _orderActiveState = null)
    {
        float result = 0;
        try
        {
            foreach (ManDescription manDescription in manList.Keys)
            {
                // Only staff paid in the requested currency are charged.
                if (manDescription.salaryCurrency == _currency)
                {
                    int needEmpls = manList[manDescription];
                    float priceValue = manDescription.PriceValue(manDescription.salaryCurrency);
                        
                    // Инженер может обслуживать до 3 машин, поэтому оплата за них пропорциональна
                    if (manDescription.ManType == ManState.ManType.Engineer)
                    {
                        // Engineers are charged per machine at a fraction of their price. Example
                        // with a constant of 3, price 90 and 6 machines: 30 * 6 = 180.
                        priceValue /= HRManager.ENGINEER_MACHINE_SERVICE;
                        int machinesCount = 0;
                        foreach (int i in machineList.Values)
                        {
                            machinesCount += i;
                        }
                        needEmpls = machinesCount;
                    }

                    result += priceValue * needEmpls;
                }
            }

            float prodTime = (int)CalcProductionTime(_orderActiveState);
            // The total is scaled by production time in hours. Under 2.5 it is divided by 5, under
            // 3.5 by 4, under 7 by 3 and under 13 by 2. From 13 to 24 hours it is unchanged.
            // Longer runs multiply by whole days rounded up, so 30 hours gives 2 days and doubles
            // the total.
            double hours = prodTime / 3600;
            if (hours < 2.5)
            {
                result /= 5;
            }
            else if (hours >= 2.5 && hours < 3.5)
            {
                result /= 4;
            }
            else if (hours >= 3.5 && hours < 7)
            {
                result /= 3;
            }
            else if (hours >= 7 && hours < 13)
            {
                result /= 2;
            }
            else if (hours >= 13)
            {
                int days = Mathf.CeilToInt((float)hours / 24);
                if (days >= 2)
                {
                    result *= days;
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(string.Format("OrderDescription.CalcSalaryAmount() | {0}", e.Message));
        }
        return (int)result;
    }

    public int MaterialCost(Singleton.Currency _currency)
    {
        float result = 0;
        try
        {
            foreach (MaterialDescription materialDescription in materialList.Keys)
            {
                // Charges each material's unit price in the given currency times its required
                // quantity, then truncates the sum.
                result += materialDescription.PriceValue(_currency) * materialList[materialDescription];
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(string.Format("OrderDescription.MaterialCost() | {0}", e.Message));
        }
        return (int)result;
    }

    public int PureProfit(Singleton.Currency _currency, OrderActiveState _orderActiveState = null)
    {
        // Materials are charged only in RUB. Machine wear is charged only when the currency
        // matches the order's currencyType.
        bool calcMaterials = _currency == Singleton.Currency.RUB;
        bool calcMachines = _currency == Singleton.Currency.Gold && currencyType == CurrencyType.Gold ||
            _currency == Singleton.Currency.RUB && currencyType == CurrencyType.Rub;

        return PureProfit(_currency, _orderActiveState, calcMaterials, calcMachines);
    }

    /// <summary>
    /// Net profit is the base reward minus the chosen costs. The bonus is left out (false) because
    /// CalcAdditionalProfit itself calls PureProfit, and including it would recurse without end.
    /// </summary>
    public int PureProfit(Singleton.Currency _currency, OrderActiveState _orderActiveState = null, 
        bool _calcMaterials = true, bool _calcMachines = true)
    {
        int result = 0;
        try
        {
            result = Profit(_currency, _orderActiveState, false) - (_calcMaterials ? MaterialCost(_currency) : 0) - 
                CalcSalaryAmount(_currency, _orderActiveState) - (_calcMachines ? MachineDepreciationAmount(_currency, _orderActiveState) : 0);
            // Negative results are clamped to 0; a loss in RUB is first reported to analytics with
            // its negative value.
            if (result < 0)
            {
                if(_currency == Singleton.Currency.RUB)
                {
                    AnalyticsController.Instance.BadOrderEvent(this.itemId, _currency.ToString(), result);
                }
                result = 0;
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(string.Format("OrderDescription.PureProfit() | {0}", e.Message));
        }
        return result;
    }

    /// <summary>
    /// Returns the fixed reward for the currency. The level-based bonus is added only when the
    /// currency matches the order's currencyType and the caller allows it.
    /// </summary>
    public int Profit (Singleton.Currency _currency, OrderActiveState _orderActiveState = null, bool _calcAdditionalProfit = true)
    {
        float result = 0;
        if (_currency == Singleton.Currency.Gold)
        {
            result = profitGold;
            if (_calcAdditionalProfit && currencyType == CurrencyType.Gold)
            {
                result += CalcAdditionalProfit (_currency, _orderActiveState);
            }
        }
        else
        {
            result = profitRUB;
            if (_calcAdditionalProfit && currencyType == CurrencyType.Rub)
            {
                result += CalcAdditionalProfit (_currency, _orderActiveState);
            }
        }

        return (int)result;
    }

    /// <summary>
    /// The bonus is a share of net profit; for example, factor 0.1 on a net 500 adds 50.
    /// </summary>
    public int CalcAdditionalProfit(Singleton.Currency _currency, OrderActiveState _orderActiveState = null)
    {
        float result = 0;
        float additionalFactor = GetAdditionalFactor ();
        if (additionalFactor != 0)
        {
            result = additionalFactor * PureProfit(_currency, _orderActiveState);
        }
        return (int)result;
    }

    /// <summary>
    /// Picks the stock manager's profit factor for the player's level bracket; levels below 1 get
    /// 0, so no bonus.
    /// </summary>
    public float GetAdditionalFactor()
    {
        float result = 0f;
            int playerLvl = Singleton.Instance.gameDataManager.playerState.Lvl;
            if (playerLvl >= 41)
            {
                result = StockManager.Instance.OrderProfitFactor_41_99;
            }
            else if (playerLvl >= 36 && playerLvl <= 40)
            {
                result = StockManager.Instance.OrderProfitFactor_36_40;
            }
            else if (playerLvl >= 31 && playerLvl <= 35)
            {
                result = StockManager.Instance.OrderProfitFactor_31_35;
            }
            else if (playerLvl >= 26 && playerLvl <= 30)
            {
                result = StockManager.Instance.OrderProfitFactor_26_30;
            }
            else if (playerLvl >= 21 && playerLvl <= 25)
            {
                result = StockManager.Instance.OrderProfitFactor_21_25;
            }
            else if (playerLvl >= 16 && playerLvl <= 20)
            {
                result = StockManager.Instance.OrderProfitFactor_16_20;
            }
            else if (playerLvl >= 11 && playerLvl <= 15)
            {
                result = StockManager.Instance.OrderProfitFactor_11_15;
            }
            else if (playerLvl >= 6 && playerLvl <= 10)
            {
                result = StockManager.Instance.OrderProfitFactor_06_10;
            }
            else if (playerLvl >= 1 && playerLvl <= 5)
            {
                result = StockManager.Instance.OrderProfitFactor_01_05;
            }
        return result;
    }
}
