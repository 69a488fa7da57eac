/*
 * Fulfils every ready order card in one pass and charges a single combined gold fee at the end.
 * RunAllOrders builds a BuyAll4AllOrder per card and calls DoBuyWithRet. That method checks money
 * and materials, dry-runs the material purchases against a copy of the store, then buys materials,
 * recruits staff and starts automatic production. Failures are tallied per OrderCardStatus and
 * reported through BuildMessage, and saving is disabled while the run is in progress.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class BuyAll4AllOrder : BuyAll4Order
{    
    /// <summary>
    /// Card being fulfilled; it supplies the workshop state and machine ids used when counting
    /// items and starting production.
    /// </summary>
    protected OrderCard orderCard;

    public BuyAll4AllOrder(OrderDescription _orderDescription, PayableServiceItemDescription _payableServiceDescription, OrderCard _orderCard) 
        : base(_orderDescription, _payableServiceDescription)
    {
        this.orderCard = _orderCard;
    }

    public static void RunAllOrders()
    {
    // Saving is switched off for the whole run and switched back on only at the end of this
    // method.
    GameManager.canSave = false;

    if (Singleton.Instance.IsGameDataManagerNotNull())
        {        
            var _errorReasonList = new Dictionary<OrderCard.OrderCardStatus, int>();            
            int _doneCounter = 0;
            int price = 0;

        foreach (OrderCard _card in Singleton.Instance.gameDataManager.orderCardList.FindAll(x => x.IsReady()))
            {                
                // Status is refreshed before the second IsReady check, and a card that turns out
                // not to be ready is tallied under its new status. A card with no OrderDescription
                // is neither counted as done nor tallied.
                _card.InitStatus(true);

                if (_card.IsReady())
                {
                    if (_card.OrderDescription != null)
                    {
                        PayableServiceItemDescription _payableServiceDescription = PayableServiceItemDescription.BuyAll4OrderService(_card.OrderDescription);
                        // Projected fee if this order succeeds: one gold per started group of
                        // TakeAllOrdersPrice orders, never below 1. With TakeAllOrdersPrice 5,
                        // orders one to five are checked against 1 gold and the sixth against 2.
                        // DoBuyWithRet uses it only for its money check.
                        price = Mathf.CeilToInt((float)(_doneCounter + 1) / (float)StockManager.Instance.TakeAllOrdersPrice);
                        if (price < 1)
                        {
                            price = 1;
                        }

                        BuyAll4AllOrder _buyAll = new BuyAll4AllOrder(_card.OrderDescription, _payableServiceDescription, _card);
                        OrderCard.OrderCardStatus _errorReason = _buyAll.DoBuyWithRet(price);
                        if (_errorReason == OrderCard.OrderCardStatus.Active)
                        {
                            _doneCounter++;
                        }
                        else
                        {
                            _errorReasonList[_errorReason] = _errorReasonList.ContainsKey(_errorReason) ? _errorReasonList[_errorReason] + 1 : 1;                            
                        }
                    }
                }
                else
                {
                    _errorReasonList[_card.status] = _errorReasonList.ContainsKey(_card.status) ? _errorReasonList[_card.status] + 1 : 1;
                }                               
            }
            
            if (_doneCounter > 0)
            {
                SoundManager.Instance().PlayChoiseMachine2Order();

                // The fee is committed once, after the loop, for the actual number done: 7 done
                // with TakeAllOrdersPrice 5 charges ceil(1.4) = 2 gold.
                price = Mathf.CeilToInt((float)_doneCounter / (float)StockManager.Instance.TakeAllOrdersPrice);
            Singleton.Instance.gameDataManager.playerState.CommitBuyTrans(Singleton.Currency.Gold, -price, 10*_doneCounter, true); 
            }

            MainEngineerMessageWindowController.Instance.ShowOnlyTextMessage(BuildMessage(_errorReasonList, _doneCounter), LangManager.Translate("LBLY0347"));            
            PlayersTargetState.ProcessAllActive();
        }

    GameManager.canSave = true;
    }

    /// <summary>
    /// The first line gives the done count. When any failures were tallied, a total line follows,
    /// then one line per status with its count; for example MoneyNotEnough 2 and StoreIsFull 1 give
    /// a total of 3 and two detail lines.
    /// </summary>
    protected static string BuildMessage(Dictionary<OrderCard.OrderCardStatus, int> _errorReasonList, int _doneCounter)
    {
        string retVal = string.Format("{0} {1}\n\n", LangManager.Translate("LBLY0449"), _doneCounter);
        
        int _otherCounter = 0;
        foreach (OrderCard.OrderCardStatus _status in _errorReasonList.Keys)
        {
            _otherCounter += _errorReasonList[_status];            
        }                

        if (_otherCounter > 0)
        {
            retVal += string.Format("{0} {1}\n", LangManager.Translate("LBLY0450"), _otherCounter);

            foreach (OrderCard.OrderCardStatus _status in _errorReasonList.Keys)
            {                
                retVal += string.Format("    > {0} - {1}\n", _status.ToDescription(), _errorReasonList[_status]);
            }
        }

        return retVal;
    }

    protected override int CountItemAvailable(ItemDescription _itemDescription)
    {
        int retVal = 0;

        // Returns 0 when the card has no workshop state; otherwise items are counted against that
        // workshop.
        if (this.orderCard.WorkshopState != null)
        {
            retVal = this.orderDescription.CountItemAvailable(_itemDescription, this.orderCard.WorkshopState, true);
        }

        return retVal;
    }

    /// <summary>
    /// Returns Active on success and otherwise the failing reason. Money is checked before store
    /// space, and nothing is bought or recruited unless both checks pass.
    /// </summary>
    public OrderCard.OrderCardStatus DoBuyWithRet(int _currentPrice)
    {
        OrderCard.OrderCardStatus retVal = OrderCard.OrderCardStatus.Active;
        this.ResetCostes();

        //Проверяем что денег и материалов достаточно        
        foreach (MaterialDescription _matDescription in this.orderDescription.materialList.Keys)
        {
            // Each validation loop stops at the first item that fails.
            if (!this.ValidateBuyItem(_matDescription))
            {
                break;
            }
        }

        foreach (ManDescription _manDescription in this.orderDescription.manList.Keys)
        {
            if (!this.ValidateRecruitEmpl(_manDescription))
            {
                break;
            }
        }
        this.goldCost += _currentPrice;
        // Chaining keeps any earlier false value of goldAmountIsValid, and this order's share of
        // the fee is included in goldCost before the money check.
        this.goldAmountIsValid = this.goldAmountIsValid && this.ValidateMoney(this.goldCost, Singleton.Currency.Gold);
        if (!this.goldAmountIsValid)
        {
            retVal = OrderCard.OrderCardStatus.MoneyNotEnough;
        }        
        else
        {
            bool _success = true;
            // Purchases first run against a copy of the material store, so a full store is
            // detected before any real purchase; after the first failure, && skips the remaining
            // dry runs.
            List<MaterialStoreCellState> _bufferCopy = this.MakeCopyMaterialStore();

            foreach (MaterialDescription _matDescription in this.orderDescription.materialList.Keys)
            {
                float _neededQty = this.GetNeededQtyItem(_matDescription);
                if (_neededQty > 0)
                {
                    _success = _success && Singleton.Instance.materialManager.BuyMaterial(_matDescription, Singleton.Currency.Gold, true, _neededQty, _bufferCopy, true);                   
                }
            }                       

            if (!_success)
            {
                retVal = OrderCard.OrderCardStatus.StoreIsFull;
                return retVal;
            }

            // Costs are cleared again because the real purchases below run through ValidateBuyItem
            // a second time.
            this.ResetCostes();
            //Покупаем материалы на деньги игрока
            foreach (MaterialDescription _matDescription in this.orderDescription.materialList.Keys)
            {                
                this.ValidateBuyItem(_matDescription, delegate
                {
                    // Rub is used while the rub amount is valid and the material has a rub price;
                    // otherwise gold is used. One unit per call, as validated.
                    Singleton.Currency _currency = this.rubAmountIsValid && _matDescription.priceRUB > 0 ? Singleton.Currency.RUB : Singleton.Currency.Gold;         
                    Singleton.Instance.materialManager.BuyMaterial(_matDescription, _currency, false, 1f);                    
                });
            }

            //Нанимаем сотрудников
            foreach (ManDescription _manDescription in this.recruitManList)
            {
                Singleton.Instance.hrManager.RecruitMan(_manDescription, false, false);
            }
            // Open order windows and tiles are refreshed before automatic production is started on
            // the card's machines.
            WindowOrdersInfoController.Instance().InitWindowControlsIfActive();
            WindowTileIniterOrderListAll.UpdateStateAvailableAllActive();
            OrderSelectMode.Instance.RunAutoMode(this.orderDescription, orderCard.WorkshopState, this.orderCard.machineIdList, false);
        }

        return retVal;
    }
}
