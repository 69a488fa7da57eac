// The start: the buttons' listeners that the lost scene and prefab files held (the inspector's
// "On Click ()" lists), each to the handler it is named for. They are persistent listeners, as
// the inspector adds them, so those on a prefab reach each copy of it. A button that the scene
// had and no field holds is a new child of the object it belongs to. Where the code adds a
// button's listener itself, it is left to the code.
using System.Collections.Generic;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    /// <summary>
    /// WireButtons runs after Fill and depends on the fields it filled. An s_Prefabs name that no
    /// script field produced makes the lookup throw KeyNotFoundException.
    /// </summary>
    private static void WireButtons(List<Component> all, GameObject canvas)
    {
        // The main menu: its buttons on the main canvas, in the panel whose buttons an open
        // window locks.
        UIManager ui = Find<UIManager>(all);
        // The main buttons panel moves under the main canvas. The targets button has no field, so
        // it is made as a new child of the panel.
        ui.mainButtonsPanel.transform.SetParent(canvas.transform, false);
        GameObject targets = NewButton(ui.mainButtonsPanel, "targetsButton").gameObject;
        // The six buttons are moved into the panel with their local placement kept.
        foreach (GameObject button in new[] { ui.shopButton, ui.emplShopButton, ui.ordersButton, ui.takeOrderButton, ui.researchButton, targets })
            button.transform.SetParent(ui.mainButtonsPanel.transform, false);
        // Each alarm circle is placed on the button whose count it marks.
        ui.targetAlarmCircle.transform.SetParent(targets.transform, false);
        ui.orderAlarmCircle.transform.SetParent(ui.ordersButton.transform, false);
        // ShowDefaultWindow takes an int, so each window type is cast from its enum. The orders
        // button and the take-order button both open OrderList.
        OnClick(AddButton(ui.shopButton), ui.ShowDefaultWindow, (int)WindowDefaultController.DefaultWindowType.Shop);
        OnClick(AddButton(ui.emplShopButton), ui.ShowRecruitEmplWindow);
        OnClick(AddButton(ui.ordersButton), ui.ShowDefaultWindow, (int)WindowDefaultController.DefaultWindowType.OrderList);
        OnClick(AddButton(ui.takeOrderButton), ui.ShowDefaultWindow, (int)WindowDefaultController.DefaultWindowType.OrderList);
        OnClick(AddButton(ui.researchButton), ui.ShowDefaultWindow, (int)WindowDefaultController.DefaultWindowType.Research);
        OnClick(AddButton(targets), ui.ShowDefaultWindow, (int)WindowDefaultController.DefaultWindowType.PlayersTarget);
        // No field holds these three buttons, so each is a new child of the panel.
        OnClick(NewButton(ui.mainButtonsPanel, "storeButton"), ui.ShowDefaultWindow, (int)WindowDefaultController.DefaultWindowType.Store);
        OnClick(NewButton(ui.mainButtonsPanel, "emplListButton"), ui.ShowDefaultWindow, (int)WindowDefaultController.DefaultWindowType.EmplList);
        FactoryPanelWindowController factory = Find<FactoryPanelWindowController>(all);
        OnClick(NewButton(ui.mainButtonsPanel, "factoryPanelButton"), factory.Show);

        // The panels: the machine counter, the workshop's name, the player's status and the money.
        InfoPanelController info = Find<InfoPanelController>(all);
        // AddButton puts a bare Button on each text's own object, with no Image or Text child, so
        // the text itself becomes clickable.
        OnClick(AddButton(info.machineCounterText.gameObject), ui.ShowDefaultWindow, (int)WindowDefaultController.DefaultWindowType.MachineList);
        OnClick(AddButton(info.workshopNameText.gameObject), ui.ShowDefaultWindow, (int)WindowDefaultController.DefaultWindowType.WorkshopGoToList);
        OnClick(AddButton(info.playerStatusText.gameObject), info.ShowPlayerStatusWindow);
        MoneyPanelController money = Find<MoneyPanelController>(all);
        DonateWindowController donate = Find<DonateWindowController>(all);
        // The whole money panel opens the donate window.
        OnClick(AddButton(money.gameObject), donate.ShowDonateWindow);
        BotButtonsController bot = Find<BotButtonsController>(all);
        // These Button fields were created by Fill, so they only need listeners.
        OnClick(bot.payAllSalaryButton, bot.PayAllSalary);
        OnClick(bot.repaireAllMachinesButton, bot.RepairAllMachines);
        OnClick(bot.getAllProfitButton, bot.GetAllProfitOnClick);
        OnClick(bot.getAllOrdersButton, bot.GetAllOrdersOnClick);

        // The windows' close buttons.
        foreach (Component c in all)
        {
            // For components that are not windows, `as` gives null and every `is` test is false,
            // so they are skipped. Windows not listed here have their closeButton wired below or
            // have no close button.
            WindowController window = c as WindowController;
            if (window is FactoryPanelWindowController || window is ImproveFactoryServicesWindow || window is GoToWorkshopWindowController
                || window is DonateWindowController || window is StockWindowController || window is MEMessageEveryDayRewardController
                || window is PlayerStatusWindowController || window is WindowMachineStateController || window is WindowOrdersInfoController
                || window is RatingNameEditWindow || window is SettingWindowController || window is PromocodeWindowController)
                OnClick(NewButton(window.gameObject, "closeButton"), window.CloseWindow);
        }
        // The close button is added to the prefab template, so each window copied from it carries
        // the listener.
        WindowDefaultController defaultWindow = s_Prefabs["prefabDefaultWindow"].GetComponent<WindowDefaultController>();
        OnClick(NewButton(defaultWindow.gameObject, "closeButton"), defaultWindow.CloseWindow);
        NewsWindowController news = Find<NewsWindowController>(all);
        OnClick(news.closeButton, news.CloseWindow);
        FraudMessageWindow fraudMessage = Find<FraudMessageWindow>(all);
        OnClick(fraudMessage.closeButton, fraudMessage.CloseWindow);
        DonateHelpWindowController help = Find<DonateHelpWindowController>(all);
        OnClick(help.closeButton, help.CloseWindow);
        MainEngineerMessageWindowController engineer = Find<MainEngineerMessageWindowController>(all);
        // closeButton is a GameObject, so a Button is added to that object.
        OnClick(AddButton(engineer.closeButton), engineer.CloseWindow);
        // The factory panel button sits inside the text-only content panel.
        OnClick(NewButton(engineer.onlyTxtContentPanel, "factoryPanelButton"), engineer.ShowFactoryPanel);

        // The machine window.
        WindowMachineStateController machine = Find<WindowMachineStateController>(all);
        OnClick(machine.moveMachineButton, machine.MoveMachine);
        OnClick(machine.sellMachineButton, machine.SellMachine);
        OnClick(machine.toStoreMachineButton, machine.ToStoreMachine);
        OnClick(machine.repairMachineButton, machine.RepairMachine);
        OnClick(machine.fastRepaiMachineButton, machine.FastRepairMachine);
        OnClick(machine.overhaulMachineButton, machine.OverhaulMachine);
        OnClick(machine.overhaulMachineRUBButton, machine.OverhaulMachineRUB);
        OnClick(machine.addPerformanceButton, machine.AddPerformanceOnClick);
        OnClick(machine.addReliabilityButton, machine.AddReliabilityOnClick);
        OnClick(machine.addDurabilityButton, machine.AddDurabilityOnClick);
        OnClick(machine.paySalaryWorkerButton, machine.OnClickPaySalaryWorker);
        OnClick(machine.paySalaryEngineerButton, machine.OnClickPaySalaryEngineer);
        // The int argument selects which box ClearMachineBox empties, Product or Trash.
        OnClick(AddButton(machine.boxProductPercentTextOutline.gameObject), machine.ClearMachineBox, (int)MachineController.BoxType.Product);
        OnClick(AddButton(machine.boxTrashPercentTextOutline.gameObject), machine.ClearMachineBox, (int)MachineController.BoxType.Trash);
        OnClick(AddButton(machine.depricationProgressBackground.gameObject), machine.DepricationDetailOnClick);
        OnClick(AddButton(machine.performanceProgressBackground.gameObject), machine.PerformanceDetailOnClick);
        OnClick(AddButton(machine.reliabilityProgressBackground.gameObject), machine.ReliabilityDetailOnClick);
        OnClick(AddButton(machine.durabilityProgressBackground.gameObject), machine.DurabilityDetailOnClick);
        OnClick(NewButton(machine.gameObject, "orderButton"), machine.ShowOrderActiveState);

        // The order window.
        WindowOrdersInfoController order = Find<WindowOrdersInfoController>(all);
        // All three of these Button fields already exist from Fill.
        OnClick(order.acceptButton, order.TakeOrder);
        OnClick(order.buyAllButton, order.BuyAll4Order);
        OnClick(order.cancelOrderButton, order.CancelOrder);
        OnClick(NewButton(order.gameObject, "goToWorkshopButton"), order.GoToWorkshop);

        // The new-level, feedback, sign-in, promo code, ratings, locker, donate and settings windows.
        NewLevelInfoController level = Find<NewLevelInfoController>(all);
        // Both advert buttons call the same ShowAdvert.
        OnClick(NewButton(level.gameObject, "okButton"), level.OkOnClick);
        OnClick(level.addButtonX2SmallWindow, level.ShowAdvert);
        OnClick(level.addButtonX2BigWindow, level.ShowAdvert);
        FeedbackController feedback = Find<FeedbackController>(all);
        OnClick(NewButton(feedback.gameObject, "laterButton"), feedback.LaterAction);
        // The yes and no buttons start hidden. Their runtime listeners were added in BuildMain.
        feedback.yesButton.gameObject.SetActive(false);
        feedback.noButton.gameObject.SetActive(false);
        ProfileSyncDialog sync = Find<ProfileSyncDialog>(all);
        // Each info panel gets new buttons under its own object.
        OnClick(NewButton(sync.userLogInRequestInfoPanel, "logInButton"), sync.LogInOnClick);
        OnClick(NewButton(sync.userLogInRequestInfoPanel, "laterButton"), sync.LogInLaterOnClick);
        OnClick(NewButton(sync.userLogInRequestInfoPanel, "notShowButton"), sync.LogInNotShowOnClick);
        OnClick(NewButton(sync.userLogInErrorInfoPanel, "laterButton"), sync.LoginLetterRequest);
        OnClick(NewButton(sync.userLogInErrorInfoPanel, "logOffButton"), sync.LogOffUser);
        OnClick(sync.closeBotButton_1, sync.CloseWindow);
        SettingWindowController setting = Find<SettingWindowController>(all);
        OnClick(NewButton(setting.gameObject, "promoCodeButton"), setting.PromoCodeOnclick);
        OnClick(NewButton(setting.gameObject, "vkButton"), setting.GoToVKOnClick);
        OnClick(NewButton(setting.gameObject, "webSiteButton"), setting.GoToWebSiteOnClick);
        PromocodeWindowController promo = Find<PromocodeWindowController>(all);
        OnClick(promo.activateButton, promo.ActivatePCOnClick);
        // Value-changed events pass their new value to the handler, the string for the promo field
        // and the int index for the dropdown.
        UnityEventTools.AddPersistentListener(promo.pcField.onValueChanged, promo.OnValuePCFieldChanged);
        RatingNameEditWindow ratingName = Find<RatingNameEditWindow>(all);
        OnClick(ratingName.saveButton, ratingName.SaveButtonOnClick);
        UnityEventTools.AddPersistentListener(ratingName.countryDropdown.onValueChanged, ratingName.LookupValueChanged);
        // The status controller is the nested script that Fill created inside the factory window.
        FactoryStatusController status = factory.factoryStatusController;
        RatingManager rating = Find<RatingManager>(all);
        OnClick(status.ratingButton, rating.ShowRatingsWindow);
        OnClick(AddButton(status.editButtonRectTransform.gameObject), rating.EditPlayerNameOnClick);
        // All three direction tiles get the same pair: their manage button and a new help button.
        foreach (FactoryDirectionTileController tile in new[] { factory.fameDierectionTileController, factory.technologyDierectionTileController, factory.emplDierectionTileController })
        {
            OnClick(tile.manageButton, tile.ManageButtonOnClick);
            OnClick(NewButton(tile.gameObject, "helpButton"), tile.HelpButtonOnClick);
        }
        FraudSceneLocker locker = Find<FraudSceneLocker>(all);
        // The locker's exit and support buttons are new children, since it has no fields for them.
        OnClick(NewButton(locker.gameObject, "exitButton"), locker.ExitApplicationOnClick);
        OnClick(NewButton(locker.gameObject, "supportButton"), locker.SupportOnClick);
        OnClick(NewButton(help.gameObject, "emailButton"), help.EmailButtonOnClick);
        OnClick(NewButton(donate.gameObject, "supportButton"), donate.SupportInfoDialog);
        ChangeLanguagePreloaderController languagePreloader = Find<ChangeLanguagePreloaderController>(all);
        // Clicking the language preloader's own object hides it.
        OnClick(AddButton(languagePreloader.gameObject), languagePreloader.HideIfActive);

        // The material dialog's slider, its value text and its - and + buttons.
        InfoActionDialogController dialog = Find<InfoActionDialogController>(all);
        // SliderController is added here, after Fill, so none of its fields are generated and each
        // is assigned below.
        SliderController slider = dialog.slider.gameObject.AddComponent<SliderController>();
        slider.slider = dialog.slider;
        slider.sliderText = dialog.sliderText;
        slider.minusButton = NewButton(dialog.slider.gameObject, "minusButton");
        slider.plusButton = NewButton(dialog.slider.gameObject, "plusButton");
        // The slider's value event drives the controller's ValueChanged.
        UnityEventTools.AddPersistentListener(dialog.slider.onValueChanged, slider.ValueChanged);
        // The minus and plus buttons pass a step of −1 and +1 to the same handler.
        OnClick(slider.minusButton, slider.SliderButtonDown, -1);
        OnClick(slider.plusButton, slider.SliderButtonDown, 1);

        // The prefabs' tiles and contents.
        WindowTileIniterMachineList machineTile = s_Prefabs["prefabWindowTileMachineList"].GetComponent<WindowTileIniterMachineList>();
        OnClick(machineTile.manageButton, machineTile.ManageButtonOnClick);
        OnClick(NewButton(machineTile.gameObject, "clearBoxButton"), machineTile.ClearBoxOnClick);
        WindowTileIniterOrderListAll orderTile = s_Prefabs["prefabWindowTileOrderListAll"].GetComponent<WindowTileIniterOrderListAll>();
        OnClick(orderTile.orderToStopListButton, orderTile.OrderToStopListOnClick);
        OnClick(orderTile.orderToWhiteListButton, orderTile.OrderToWhiteListOnClick);
        // The default and premium research tiles both get an info button.
        foreach (string name in new[] { "prefabWindowTileResearchDefault", "prefabWindowTileResearchPremium" })
        {
            WindowTileIniterResearch researchTile = s_Prefabs[name].GetComponent<WindowTileIniterResearch>();
            OnClick(NewButton(researchTile.gameObject, "infoButton"), researchTile.ShowReserchInfo);
        }
        WindowTileIniterWorkshopGoTo workshopTile = s_Prefabs["prefabWindowTileWorkdhopGoTo"].GetComponent<WindowTileIniterWorkshopGoTo>();
        // The whole workshop tile is the go-to button. Accelerate has its own button.
        OnClick(AddButton(workshopTile.gameObject), workshopTile.GoToWorkshop);
        OnClick(workshopTile.accelerateButton, workshopTile.AccelerateConstructing);
        WindowContentScrollVController content = s_Prefabs["prefabWindowContentScrollV"].GetComponent<WindowContentScrollVController>();
        OnClick(content.helpButton, content.HelpButtonOnClick);
        foreach (string name in new[] { "prefabStatGraphWindowTabPhone", "prefabStatGraphWindowTabPad" })
        {
            WindowContentStatGraph graph = s_Prefabs[name].GetComponent<WindowContentStatGraph>();
            // The position in this array sets the graph index, from incomeAndCostsRub as 0 through
            // doneOrders as 5.
            GraphTabButtonController[] tabs = { graph.incomeAndCostsRubButtonController, graph.incomeAndCostsGoldButtonController, graph.profitRubButtonController,
                graph.profitGoldButtonController, graph.machineDegradationButtonController, graph.doneOrdersButtonController };
            for (int i = 0; i < tabs.Length; i++)
            {
                Button tab = AddButton(tabs[i].gameObject);
                // The int argument is fixed when the listener is added, so unlike the star buttons
                // no closure is involved.
                OnClick(tab, graph.SelectGraphType, i);
                // Each tab carries two listeners: one selects the graph, the other marks the tab
                // as pressed.
                OnClick(tab, tabs[i].SetPressedTrue);
            }
        }
    }

    /// <summary>
    /// Find returns the first component of that type from `all`, or null, which later fails with
    /// NullReferenceException when its fields are read.
    /// </summary>
    private static T Find<T>(List<Component> all) where T : Component
    {
        return (T)all.Find(c => c is T);
    }

    private static Button AddButton(GameObject go)
    {
        // AddButton reuses an existing Button. Unlike NewButton, it adds no Image and no "Text"
        // child.
        return go.GetComponent<Button>() ?? go.AddComponent<Button>();
    }

    private static Button NewButton(GameObject parent, string name)
    {
        // NewButton goes through AddParts, so the new child also gets an Image and a "Text" child.
        return (Button)AddChild(parent.transform, name, typeof(Button));
    }

    private static void OnClick(Button button, UnityAction call)
    {
        // The listener is persistent, so it is stored in the event's serialized call list rather
        // than added at runtime.
        UnityEventTools.AddPersistentListener(button.onClick, call);
    }

    private static void OnClick(Button button, UnityAction<int> call, int argument)
    {
        // The argument is stored with the listener and passed on every click.
        UnityEventTools.AddIntPersistentListener(button.onClick, call, argument);
    }
}
