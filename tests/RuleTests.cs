/*
 * Drives the whole game through the Game harness with text commands (tap, click, wait, show) and
 * checks the rendered screen text and the saved record. It covers challenge failure by time and by
 * clicks, a stopped game that counts nothing more, energy timing, a full energy bar, short coins
 * and the chain of light unlocks.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: challenges failing, energy, coins and the unlock chain.</summary>
public class RuleTests
{
    /// <summary>
    /// Each read searches the scene again, so the value comes from the first active
    /// TimeAndNumRecord found at that moment.
    /// </summary>
    private static TimeAndNumRecord Counter => Object.FindObjectOfType<TimeAndNumRecord>();

    [Fact]
    public void TimeChallengeFailsWhenItsSecondsRunOut()
    {
        using var game = Game.StartChallenge(1);
        // No failure at 29.5 seconds but one a second later, so the time limit lies in between.
        Assert.DoesNotContain("ChallengeFailWindow", game.Do("wait 29.5", "show"));

        var screen = game.Do("wait 1", "show");
        // While the fail window is open, the energy bar is hidden and grid taps are blocked.
        Assert.Contains("ChallengeFailWindow\n    windowGo\n      confirmBtn [button]", screen);
        Assert.DoesNotContain("EnergyProgressBar", screen);
        Assert.Contains("A window in front takes the tap.", game.Do("tap grid 0"));

        screen = game.Do("click confirmBtn", "show");
        Assert.Contains("SelectLevelWindow", screen);
        Assert.DoesNotContain("Map", screen);
        // Confirming a failure goes back to level select, marks nothing as completed and pays no
        // coins.
        Assert.False(game.Record.GetLevelRecord(1).GetLevelIndexRecord(1).HasCompleteTimeChallenge);
        Assert.Equal(0, game.Record.Coin);
    }

    [Fact]
    public void NumChallengeFailsWhenItsClicksAreUsed()
    {
        using var game = Game.StartChallenge(2);
        // Taps alternate between grids 0 and 1; fifteen taps pass, and the sixteenth opens the
        // fail window while Num reads 15.
        for (int i = 0; i < 14; i++)
        {
            game.Do("tap grid " + i % 2);
        }
        Assert.DoesNotContain("ChallengeFailWindow", game.Do("tap grid 1", "show"));

        Assert.Contains("ChallengeFailWindow", game.Do("tap grid 0", "show"));
        Assert.Equal(15, Counter.Num);
    }

    [Fact]
    public void AStoppedGameCountsNothingMore()
    {
        using var game = Game.StartChallenge(1);
        // The tap counts once; after btn stops the game, waiting 40 seconds, past the time limit,
        // neither fails the challenge nor adds time.
        game.Do("tap grid 3", "click btn", "wait 40");

        Assert.DoesNotContain("ChallengeFailWindow", game.Screen());
        Assert.Equal(0, Counter.MyTime);
        Assert.Equal(1, Counter.Num);
    }

    [Fact]
    public void EnergyIsAddedWhenItsParticleArrives()
    {
        using var game = new Game();
        game.StartFirstLevel();
        var grids = game.Map.LightGrids;
        // Picks the first cell whose tap group, the cell and its neighbours, holds an Off grid;
        // lit counts those Off grids, the energy the tap should add.
        var cell = grids.First(g => g.NeighborIds.Append(g.Id).Any(id => grids[id].State == GridState.Off));
        int lit = cell.NeighborIds.Append(cell.Id).Count(id => grids[id].State == GridState.Off);

        // The bar is still 0 at 0.9 seconds and shows the gain by 1.1 seconds, so energy lands
        // with the particle, not with the tap.
        Assert.Contains("text \"0/10\"", game.Do("tap grid " + cell.Id, "wait 0.9", "show"));
        Assert.Contains($"text \"{lit}/10\"", game.Do("wait 0.2", "show"));
    }

    [Fact]
    public void AFullBarsTapLightsWithoutToggling()
    {
        using var game = new Game();
        game.StartFirstLevel();
        GameSystem.Instance.EnergyProgress.AddValue(EnergyProgress.MaxValue);
        Assert.Contains("effect [image]", game.Screen());
        var grids = game.Map.LightGrids;
        // A group mixing On and Off would stay mixed if toggled; with a full bar, every grid in it
        // turns On, the bar resets to 0 and the effect disappears.
        var cell = grids.First(g => g.NeighborIds.Append(g.Id).Select(id => grids[id].State).Distinct().Count() == 2);

        var screen = game.Do("tap grid " + cell.Id, "show");
        Assert.All(cell.NeighborIds.Append(cell.Id), id => Assert.Equal(GridState.On, grids[id].State));
        Assert.Contains("text \"0/10\"", screen);
        Assert.DoesNotContain("effect [image]", screen);
    }

    [Fact]
    public void ShortOfCoinsNothingIsBought()
    {
        using var game = new Game();
        game.Record.GetLevelRecord(2).SetCanbeUnlockLightState();
        game.Restart();
        // Light 2 costs 200, shown in red against 0 coins; buying opens CoinNotEnoughWindow and
        // leaves its state unchanged.
        Assert.Contains("consumeText \"光明：<color=red>0</color>/200\"", game.Do("tap light 2", "show"));
        Assert.Contains("CoinNotEnoughWindow", game.Do("click btn", "show"));
        Assert.Equal(LightUnlockState.CanBeUnlocked, game.Record.GetLevelRecord(2).LightUnlockState);

        game.Do("click closeBtn");
        // Once index 1 has a time record, starting the first level without coins opens
        // CoinNotEnoughWindow instead of the map.
        game.Record.GetLevelRecord(1).GetLevelIndexRecord(1).SetMinTime(12);
        game.StartFirstLevel();
        var screen = game.Screen();
        Assert.Contains("CoinNotEnoughWindow", screen);
        Assert.DoesNotContain("Map", screen);
    }

    [Fact]
    public void FinishedLightsOpenTheNextOnes()
    {
        using var game = new Game();
        var level = game.Record.GetLevelRecord(1);
        // Four UnLock calls take level 1 to index 5, which is then played and solved.
        for (int i = 0; i < 4; i++)
        {
            level.UnLock();
        }
        game.OpenFirstLight();
        game.Do("wait 0.2", "click levelIndexBtn 5", "click startBtn");
        game.Solve();
        var screen = game.Do("wait 2", "show");
        Assert.Contains("light 2: CanBeUnlocked", screen);
        Assert.Contains("light 3: CanBeUnlocked", screen);
        Assert.Contains("light 4: CannotUnlocked", screen);
        Assert.Contains("light 1: Unlocked; shows appearance, lightEffect", screen);

        // After levels 3 and 2 finish normal mode, light 4 opens and 5 stays closed; finishing
        // level 4 then opens 5.
        game.Record.GetLevelRecord(3).NormalModeCompleted();
        game.Record.GetLevelRecord(2).NormalModeCompleted();
        screen = game.Screen();
        Assert.Contains("light 4: CanBeUnlocked", screen);
        Assert.Contains("light 5: CannotUnlocked", screen);
        game.Record.GetLevelRecord(4).NormalModeCompleted();
        Assert.Contains("light 5: CanBeUnlocked", game.Screen());
    }
}
