/*
 * Starts a fresh game and checks the first state, including the gold shown on the money panel,
 * then quits and starts again from the returned save data to see that the money carries over. A
 * second test checks that factory fame decays with the hours passed since the last tick, and that
 * a message shown over an open dialog waits for a later tick.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FreshGameStartsAndSecondStartLoadsTheSave()
    {
        // Start returns the save data, which the second Start below loads.
        string data = TestGame.Start();
        PlayerState player = Singleton.Instance.gameDataManager.playerState;
        Assert.Equal(1, player.Lvl);
        Assert.Equal("1", Singleton.Instance.gameDataManager.curWorkshopId);
        Assert.Equal(Singleton.Double2StrInt(player.MoneyGold), MoneyPanelController.Instance.goldValueText.text);
        Assert.Empty(TestGame.Errors);
        player.MoneyRUB += 12345;
        double money = player.MoneyRUB;
        // Quitting the application is what writes the save that the second start reads.
        UnityEngine.EngineLoop.SendApplicationQuit();
        Assert.Empty(TestGame.Errors);

        TestGame.Start(data);
        Assert.Equal(money, Singleton.Instance.gameDataManager.playerState.MoneyRUB);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void TheTickDecaysTheFactoryByTheTimePassed()
    {
        TestGame.Start();
        GameDataManager data = Singleton.Instance.gameDataManager;
        data.isFactoryFameUnlocked = true;
        TestGame.Frames(2, 1f);   // the first tick after start only arms the timer
        double fame = data.factoryState.Fame;

        // Setting the last tick two hours back should take off 2 × FactoryFameDecrease, compared
        // to 2 decimal places.
        data.lastUpdateTick = Singleton.CurrentDateTime.AddHours(-2);
        TestGame.Frames(1, 1f);
        Assert.Equal(fame - 2 * StockManager.Instance.FactoryFameDecrease, data.factoryState.Fame, 2);
        // The tick moves lastUpdateTick back to the current time.
        Assert.True((Singleton.CurrentDateTime - data.lastUpdateTick).TotalSeconds < 5);

        // A message shown while the dialog is open waits for the tick after it is closed.
        InfoActionDialogController dialog = InfoActionDialogController.Instance();
        dialog.ShowMessage("first");
        dialog.ShowMessage("second");
        dialog.leftButton.onClick.Invoke();
        TestGame.Frames(1, 1f);
        Assert.True(dialog.gameObject.activeSelf);
        Assert.Equal("second", dialog.messageText.text);
    }
}
