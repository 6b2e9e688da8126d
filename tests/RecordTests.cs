/*
 * Exercises LevelRecord alone, with no scene: how UnLock raises the index and reports it, which
 * light state a level starts in, how finished indices earn info unlocks, and when the
 * all-challenges event fires.
 */
using System.Collections.Generic;
using Xunit;

public class RecordTests
{
    [Fact]
    public void UnlockStopsAtTheLastIndexAndTellsEveryCall()
    {
        var record = new LevelRecord(2);
        var told = new List<int>();
        record.UnlockEvent += told.Add;

        for (int i = 0; i < 5; i++)
        {
            record.UnLock();
        }

        // The event reports the index after each call: the first gives 2, the fourth reaches 5,
        // and the fifth still fires but reports 5 again.
        Assert.Equal(new[] { 2, 3, 4, 5, 5 }, told);
        Assert.Equal(5, record.MaxUnlockLevelIndex);
    }

    [Fact]
    public void OnlyTheFirstLightStartsUnlockableAndEachMovesOn()
    {
        Assert.Equal(LightUnlockState.CanBeUnlocked, new LevelRecord(1).LightUnlockState);
        var record = new LevelRecord(3);
        Assert.Equal(LightUnlockState.CannotUnlocked, record.LightUnlockState);

        record.SetCanbeUnlockLightState();
        Assert.Equal(LightUnlockState.CanBeUnlocked, record.LightUnlockState);
        record.UnlockLight();
        Assert.Equal(LightUnlockState.Unlocked, record.LightUnlockState);
    }

    [Fact]
    public void InfoIsEarnedByFinishedIndicesAndShownByName()
    {
        var record = new LevelRecord(1);
        Assert.False(record.HaveUnlockInfo);

        // Index 1 finished by time and index 2 by count earn two infos: the name info uses one,
        // UnlockInfo the other, and none is left.
        record.GetLevelIndexRecord(1).SetMinTime(10);
        record.GetLevelIndexRecord(2).SetMinNum(7);
        Assert.True(record.HaveUnlockInfo);

        record.UnlockNameInfo();
        Assert.Equal(1, record.HasUnlockedInfoNum);
        Assert.True(record.HaveUnlockInfo);

        record.UnlockInfo();
        Assert.Equal(2, record.HasUnlockedInfoNum);
        Assert.False(record.HaveUnlockInfo);
    }

    [Fact]
    public void FinishingTheLastChallengeTellsOnce()
    {
        var record = new LevelRecord(4);
        record.Init();
        var told = new List<int>();
        record.CompleteAllChallengeEvent += told.Add;

        for (int index = 1; index <= 5; index++)
        {
            record.GetLevelIndexRecord(index).CompleteChallenge(LevelMode.Time);
            // A time completion never fires the event here; only the count completion of index 5
            // does, and repeating it afterwards still leaves one entry, the level number 4.
            Assert.Empty(told);
            record.GetLevelIndexRecord(index).CompleteChallenge(LevelMode.Num);
        }
        record.GetLevelIndexRecord(5).CompleteChallenge(LevelMode.Num);

        Assert.Equal(new[] { 4 }, told);
        Assert.True(record.HasCompletedAllChallenge());
    }
}
