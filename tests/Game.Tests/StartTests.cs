using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FreshGameStartsAndSecondStartLoadsTheSave()
    {
        List<string> errors = new List<string>();
        Application.LogCallback log = (text, stack, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(text); };
        Application.logMessageReceived += log;
        try
        {
            string data = TestGame.Start();
            PlayerState player = Singleton.Instance.gameDataManager.playerState;
            Assert.Equal(1, player.Lvl);
            Assert.Equal("1", Singleton.Instance.gameDataManager.curWorkshopId);
            Assert.Empty(errors);
            player.MoneyRUB += 12345;
            double money = player.MoneyRUB;
            UnityEngine.EngineLoop.SendApplicationQuit();

            TestGame.Start(data);
            Assert.Equal(money, Singleton.Instance.gameDataManager.playerState.MoneyRUB);
            Assert.Empty(errors);
        }
        finally
        {
            Application.logMessageReceived -= log;
        }
    }
}
