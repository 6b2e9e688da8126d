/*
 * Drives the game end to end. Each test opens a Game, which starts the scene on a fresh temporary
 * save and takes text commands: taps, clicks, waits and "show", which returns the screen dump. The
 * test then checks that dump and the GameRecord. Progress a test needs is written straight into
 * the record, and Restart starts the program again on the same save so the screen is rebuilt from
 * it. Disposing the Game deletes the save folder and fails the test on any logged error, which is
 * why every game sits in a using declaration.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each job a player does, through the example's scene and commands.</summary>
public class JobTests
{
    [Fact]
    public void StartShowsEveryLightsState()
    {
        using var game = new Game();
        var screen = game.Screen();
        Assert.Contains("light 1: CanBeUnlocked; shows hideEffect", screen);
        Assert.Contains("light 2: CannotUnlocked; shows nothing", screen);

        // The progress is written straight into the record, and Restart rebuilds the scene so the
        // next screen reflects it.
        var level = game.Record.GetLevelRecord(1);
        level.UnlockLight();
        for (int i = 0; i < 4; i++)
        {
            level.UnLock();
        }
        level.GetLevelIndexRecord(5).SetMinTime(40);
        game.Restart();

        // The expected picture 05 belongs to index 5, the index given a time after the four UnLock
        // calls.
        Assert.Contains("light 1: Unlocked; shows appearance, lightEffect; picture: 05", game.Screen());
    }

    [Fact]
    public void UnlockingALightSpendsItsCoins()
    {
        using var game = new Game();
        // On a fresh save, light 1 reads 0 coins held of 0 needed, so one click unlocks it.
        Assert.Contains("consumeText \"光明：0/0\"", game.Do("tap light 1", "show"));
        game.Do("click btn");
        Assert.Contains("light 1: Unlocked; shows unlockEffect", game.Screen());

        // Worked number for light 3: 130 coins against a price of 100 leaves 30 after the click,
        // which the Coin assertion checks.
        game.Record.AddCoin(130);
        game.Record.GetLevelRecord(3).SetCanbeUnlockLightState();
        game.Restart();
        Assert.Contains("consumeText \"光明：130/100\"", game.Do("tap light 3", "show"));
        game.Do("click btn");

        Assert.Equal(30, game.Record.Coin);
        Assert.Contains("light 3: Unlocked", game.Screen());
    }

    [Fact]
    public void TappingAnUnlockedLightOpensItsLevelWindow()
    {
        using var game = new Game();
        var screen = game.Do("tap light 1", "click btn", "tap light 1", "wait 0.2", "show");
        Assert.Contains("lockSign (Shake)\n          lockImgGo [image]\n        indexText \"1\"", screen);
        // Splitting on a marker gives one more piece than there are matches, so subtracting one
        // counts them. Here that is four locked indices besides the open index 1.
        Assert.Equal(4, screen.Split("lockImg [image]").Length - 1);
        Assert.Contains("openBtn [button]", screen);
        Assert.DoesNotContain("startBtn", screen);
        // While the level window is open, taps on lights are refused with this message.
        Assert.Contains("The lights take no taps now.", game.Do("tap light 1"));

        screen = game.Do("click closeBtn", "show");
        Assert.DoesNotContain("SelectLevelWindow", screen);
        Assert.Contains("SelectLevelWindow", game.Do("tap light 1", "show"));

        // Light 3 has its first index played. After Restart its window is expected to open with a
        // current index, marked by curBtnSign, and with the start button already shown.
        var played = game.Record.GetLevelRecord(3);
        played.UnlockLight();
        played.GetLevelIndexRecord(1).SetMinTime(12);
        game.Restart();
        screen = game.Do("tap light 1", "click closeBtn", "tap light 3", "show");
        Assert.Contains("curBtnSign [image]", screen);
        Assert.Contains("startBtn [button]", screen);
    }

    [Fact]
    public void TappingTheCurrentIndexCyclesItsModes()
    {
        using var game = new Game();
        game.OpenFirstLight();
        // For an index never played, the first tap makes it current with a start button. A second
        // tap leaves no contentText, so no mode text is shown.
        var screen = game.Do("click levelIndexBtn 1", "show");
        Assert.Contains("startBtn [button]", screen);
        Assert.Contains("curBtnSign [image]", screen);
        Assert.DoesNotContain("contentText", game.Do("click levelIndexBtn 1", "show"));

        // Once index 1 holds a time, each further tap steps to Time (30 seconds), then to Num (15
        // taps), then back to a state without contentText. The challenge shows its price as 0
        // coins held of 5, in red.
        game.Record.GetLevelRecord(1).GetLevelIndexRecord(1).SetMinTime(12);
        screen = game.Do("click closeBtn", "tap light 1", "click levelIndexBtn 1", "wait 0.2", "show");
        Assert.Contains("<size=100>30</size>秒", screen);
        Assert.Contains("enterModeConsumeText \"光明：<color=red>0</color>/5\"", screen);
        Assert.Contains("time (Selected)", screen);
        Assert.Contains("<size=100>15</size>次", game.Do("click levelIndexBtn 1", "show"));
        Assert.DoesNotContain("contentText", game.Do("click levelIndexBtn 1", "show"));

        // With both challenges done on all five indices, the index shows the completion sign and
        // no start button. The layout button then switches its label on each click.
        var level = game.Record.GetLevelRecord(1);
        for (int index = 1; index <= 5; index++)
        {
            level.GetLevelIndexRecord(index).CompleteChallenge(LevelMode.Time);
            level.GetLevelIndexRecord(index).CompleteChallenge(LevelMode.Num);
        }
        screen = game.Do("click closeBtn", "tap light 1", "click levelIndexBtn 1", "show");
        Assert.Contains("completeChallengeSignGo [image]", screen);
        Assert.DoesNotContain("startBtn", screen);
        Assert.Contains("startGameRandomlyBtnText \"固定布局\"", screen);
        Assert.Contains("startGameRandomlyBtnText \"随机布局\"", game.Do("click startGameRandomlyBtn", "show"));
    }

    [Fact]
    public void TappingACellTogglesItAndItsLinkedCells()
    {
        using var game = new Game();
        game.StartFirstLevel();
        var screen = game.Screen();
        // The first level is a 3 by 5 map of 15 cells. The pattern expects cell 0 first, with its
        // state, an arrow sign and a dot. Every cell is linked to at least one other.
        Assert.Contains("Map 3x5:", screen);
        Assert.Matches(@"Map 3x5:\n  0 (On|Off) [↑↓←→]•", screen);
        var grids = game.Map.LightGrids;
        Assert.All(grids, g => Assert.NotEmpty(g.NeighborIds));

        // Tapping cell 4 must flip exactly cell 4 and the ids in its NeighborIds. For each id, the
        // state differs from before precisely when the id is in that list.
        var before = grids.Select(g => g.State).ToArray();
        var linked = grids[4].NeighborIds.Append(4).ToList();
        screen = game.Do("tap grid 4", "show");
        Assert.Contains("marker on cell 4", screen);
        for (int id = 0; id < grids.Count; id++)
        {
            Assert.Equal(linked.Contains(id), grids[id].State != before[id]);
        }

        // A second tap on the current cell, where the marker stands, is refused: touchFail plays
        // and no state changes. Solve likewise never picks the current cell.
        var audio = Object.FindObjectOfType<AudioSystem>().GetComponent<AudioSource>();
        var after = grids.Select(g => g.State).ToArray();
        game.Do("tap grid 4");
        Assert.Equal("touchFail", audio.Played.Last().name);
        Assert.Equal(after, grids.Select(g => g.State));

        // A level whose folder holds one picture more than it has cells still starts.
        var pictures = Path.Combine(game.SaveFolder, "Resources", "Sprites", "Lights", "1", "1");
        // One empty PNG is written per number from 00 up to grids.Count, which is 16 files for 15
        // cells, and ResourcesPath is pointed at that folder. Leaving with btn and starting index
        // 1 again must still open the 3x5 map.
        Directory.CreateDirectory(pictures);
        for (int i = 0; i <= grids.Count; i++)
        {
            File.WriteAllBytes(Path.Combine(pictures, i.ToString("00") + ".png"), new byte[0]);
        }
        StandIn.Host.ResourcesPath = Path.Combine(game.SaveFolder, "Resources");
        screen = game.Do("click btn", "click levelIndexBtn 1", "click startBtn", "show");
        Assert.DoesNotContain("SelectLevelWindow", screen);
        Assert.Contains("Map 3x5:", screen);
    }

    [Fact]
    public void FinishingALevelShowsTheResultAndUnlocksTheNextIndex()
    {
        using var game = new Game();
        game.StartFirstLevel();
        // One second after the last tap, the grid's spacing is zero, but the result is not on
        // screen yet.
        int taps = game.Solve();
        game.Do("wait 1");
        Assert.Equal(Vector2.zero, Object.FindObjectOfType<UnityEngine.UI.GridLayoutGroup>().spacing);
        Assert.DoesNotContain("timeTxt", game.Screen());

        // A further 0.6 seconds brings the result: Solve's tap count, a time, the new-record sign
        // and 8 coins paid into the record. Index 2 is also unlocked.
        var screen = game.Do("wait 0.6", "show");
        Assert.Contains($"numTxt \"{taps}\"", screen);
        Assert.Contains("timeTxt \"00:", screen);
        Assert.Contains("newTimeRecordSign [image]", screen);
        Assert.Contains("coinTxt \"8\"", screen);
        Assert.Equal(8, game.Record.Coin);
        Assert.Equal(2, game.Record.GetLevelRecord(1).MaxUnlockLevelIndex);

        // Confirming returns to the level window, now with three locked indices where a fresh save
        // has four.
        screen = game.Do("click confirmBtn", "show");
        Assert.Contains("SelectLevelWindow", screen);
        Assert.Equal(3, screen.Split("lockImg [image]").Length - 1);
    }

    [Fact]
    public void WinningATimeChallengePaysAndMarksIt()
    {
        // StartChallenge gives 5 coins and a recorded time, and its one tap enters the Time
        // challenge. Entering spends all 5 coins, so the balance is 0 before play.
        using var game = Game.StartChallenge(1);
        Assert.Equal(0, game.Record.Coin);

        // The win pays 10 coins from that 0, marks the Time challenge and shows no fail window.
        game.Solve();
        var screen = game.Do("wait 2", "show");
        Assert.Contains("successGetCoinNumText \"10\"", screen);
        Assert.Equal(10, game.Record.Coin);
        Assert.True(game.Record.GetLevelRecord(1).GetLevelIndexRecord(1).HasCompleteTimeChallenge);
        Assert.DoesNotContain("ChallengeFailWindow", screen);
    }

    [Fact]
    public void StoppingAGameReturnsToItsLevelWindow()
    {
        using var game = new Game();
        game.StartFirstLevel();
        // One tap is made, then the stop button is clicked. The map is torn down, leaving
        // LightGrids null, and index 1 keeps no record despite the tap.
        game.Do("tap grid 2", "click btn");
        var screen = game.Screen();
        Assert.DoesNotContain("Map", screen);
        Assert.Contains("SelectLevelWindow", screen);
        Assert.Null(game.Map.LightGrids);
        Assert.False(game.Record.GetLevelRecord(1).GetLevelIndexRecord(1).HasRecord);
    }

    [Fact]
    public void TheInfoButtonRevealsTheNameThenTheEarnedInfo()
    {
        using var game = new Game();
        var level = game.Record.GetLevelRecord(1);
        // With two indices given times, the new-info sign appears while the name is still hidden.
        // Each openBtn click raises HasUnlockedInfoNum by one. The first click reveals the name;
        // the second reveals the second description and leaves the third masked, and after it the
        // sign is gone.
        level.GetLevelIndexRecord(1).SetMinTime(12);
        level.GetLevelIndexRecord(2).SetMinTime(14);
        game.OpenFirstLight();
        Assert.Contains("openBtn [button]\n      newInfoSign [image]\n    nameTxt \"？？？\"", game.Screen());

        var screen = game.Do("click openBtn", "show");
        Assert.Contains("openBtn [button]\n      newInfoSign [image]\n    nameTxt \"Light 1\"", screen);
        Assert.DoesNotContain("descTxt", screen);
        Assert.Equal(1, level.HasUnlockedInfoNum);

        screen = game.Do("click openBtn", "show");
        Assert.Contains("nameTxt \"Light 1\"", screen);
        Assert.DoesNotContain("newInfoSign", screen);
        Assert.Contains("desc2\n        descTxt \"Light 1, info 2\"\n      desc3\n        descTxt \"Light 1, info 3\"\n        mask [image]", screen);
        Assert.Equal(2, level.HasUnlockedInfoNum);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        using var game = new Game();
        game.StartFirstLevel();
        game.Solve();
        // The level is solved, its result confirmed and one info revealed, and a Num challenge is
        // set straight on the record. After Restart, every value must come back from the save.
        game.Do("wait 2", "click confirmBtn", "click openBtn");
        game.Record.GetLevelRecord(1).GetLevelIndexRecord(1).CompleteChallenge(LevelMode.Num);
        game.Restart();

        var level = game.Record.GetLevelRecord(1);
        Assert.Equal(8, game.Record.Coin);
        Assert.Equal(LightUnlockState.Unlocked, level.LightUnlockState);
        Assert.Equal(2, level.MaxUnlockLevelIndex);
        Assert.True(level.GetLevelIndexRecord(1).HasRecord);
        Assert.True(level.GetLevelIndexRecord(1).HasCompleteNumChallenge);
        Assert.Equal(1, level.HasUnlockedInfoNum);
    }

    [Fact]
    public void SettingsDeleteTheSaveAndQuit()
    {
        using var game = new Game();
        game.Do("tap light 1", "click btn");
        Assert.Contains("delDataBtn [button]", game.Do("click settingBtn", "show"));
        Assert.DoesNotContain("delDataBtn", game.Do("click closeBtn", "show"));

        // Deleting the data removes GameData.json and returns light 1 to CanBeUnlocked, though it
        // had been unlocked.
        game.Do("click settingBtn", "click delDataBtn");
        Assert.False(File.Exists(Path.Combine(game.SaveFolder, "GameData.json")));
        Assert.Contains("light 1: CanBeUnlocked", game.Screen());

        // Execute is expected to return true for an ordinary command and false once the exit
        // button is clicked.
        Assert.True(game.Player.Execute("click settingBtn"));
        Assert.False(game.Player.Execute("click exitBtn"));
    }

    [Fact]
    public void TheEndingTellsTheStoryRollsTheCreditsAndStartsAfresh()
    {
        using var game = new Game();
        // Both challenges on every index of every light bring the ending: after Restart, an end
        // button replaces the settings button.
        foreach (var level in game.Record.LevelRecordDict.Values)
        {
            for (int index = 1; index <= 5; index++)
            {
                level.GetLevelIndexRecord(index).CompleteChallenge(LevelMode.Time);
                level.GetLevelIndexRecord(index).CompleteChallenge(LevelMode.Num);
            }
        }
        game.Restart();
        var screen = game.Screen();
        Assert.Contains("endBtn [button]", screen);
        Assert.DoesNotContain("settingBtn", screen);

        screen = game.Do("click endBtn", "show");
        Assert.Contains("text \"Story page 1 (placeholder).\"", screen);
        Assert.Contains("label \"Close\"", screen);
        // Two clicks on btnTemplate 1 keep page 1 showing. A third click, then btnTemplate 2 and a
        // 1.5-second wait, end the story and bring the credits, whose music is the single clip
        // played.
        Assert.Contains("text \"Story page 1 (placeholder).\"", game.Do("click btnTemplate 1", "click btnTemplate 1", "show"));
        screen = game.Do("click btnTemplate 1", "click btnTemplate 2", "wait 1.5", "show");
        Assert.DoesNotContain("Story page", screen);
        Assert.Contains("text \"Credits (placeholder)", screen);
        Assert.Contains("credits music", Object.FindObjectOfType<AudioLifeTime>().GetComponent<AudioSource>().Played.Single().name);

        // After 8 more seconds the thanks line shows. The end button then wipes the save and
        // starts afresh with light 1 back at CanBeUnlocked, while an AudioLifeTime object still
        // exists.
        screen = game.Do("wait 8", "show");
        Assert.Contains("Thank you for playing.", screen);
        game.Do("click endBtn", "wait 1.5");
        Assert.False(File.Exists(Path.Combine(game.SaveFolder, "GameData.json")));
        Assert.Contains("light 1: CanBeUnlocked", game.Screen());
        Assert.NotNull(Object.FindObjectOfType<AudioLifeTime>());
    }
}
