using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game as a player runs it: the example's scene and commands, with a save folder of its own.
/// Any exception the scripts log fails the test.
/// </summary>
public sealed class Game : IDisposable
{
    private readonly StringWriter output = new StringWriter();
    private readonly List<string> errors = new List<string>();

    public Game(string saveFolder = null)
    {
        SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "light-grid-" + Guid.NewGuid().ToString("N"));
        Application.logMessageReceived += OnLog;
        Player = new Player(output);
        Player.Start(SaveFolder);
    }

    public string SaveFolder { get; }

    public Player Player { get; }

    public GameRecord Record => GameSystem.Instance.GameRecord;

    public LightMap Map => GameSystem.Instance.LightMap;

    /// <summary>Runs the commands and returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (var command in commands)
        {
            Player.Execute(command);
        }
        return output.ToString();
    }

    public string Screen() => Do("show");

    /// <summary>Starts the program again on the same save.</summary>
    public void Restart() => Player.Start(SaveFolder);

    /// <summary>Starts index 1 of light 1; the index's button, tapped again, moves on from a played index's normal mode.</summary>
    public void StartFirstLevel(int indexClicks = 1)
    {
        OpenFirstLight();
        for (int i = 0; i < indexClicks; i++)
        {
            Do("click levelIndexBtn 1");
        }
        Do("click startBtn");
    }

    /// <summary>Starts index 1 of light 1 as a challenge, given the 5 coins it costs: one more tap on the played index for Time, two for Num.</summary>
    public static Game StartChallenge(int indexClicks)
    {
        var game = new Game();
        game.Record.AddCoin(5);
        game.Record.GetLevelRecord(1).GetLevelIndexRecord(1).SetMinTime(12);
        game.StartFirstLevel(indexClicks);
        return game;
    }

    /// <summary>Unlocks light 1 and opens its level window at index 1.</summary>
    public void OpenFirstLight() => Do("tap light 1", "click btn", "tap light 1");

    /// <summary>
    /// Lights every cell as a player would: the taps worked out from the cells where they can light
    /// the map, else the tap that lights most, waiting for its energy; a full bar's tap forces cells on.
    /// </summary>
    public int Solve()
    {
        int taps = 0;
        while (Map.LightGrids != null && Map.LightGrids.Any(g => g.State == GridState.Off) && taps < 500)
        {
            var current = GameSystem.Instance.CurGrid;
            var choices = Plan();
            bool planned = choices.Count > 0 && !GameSystem.Instance.EnergyProgress.EnergyIsFull;
            if (!planned)
            {
                choices = Map.LightGrids.OrderByDescending(g => g.NeighborIds.Append(g.Id).Count(id => Map.LightGrids[id].State == GridState.Off)).Select(g => g.Id).ToList();
            }
            Do("tap grid " + choices.Where(id => current == null || id != current.Id).DefaultIfEmpty(current == null ? 0 : (current.Id + 1) % Map.LightGrids.Count).First());
            taps++;
            if (!planned && !GameSystem.Instance.EnergyProgress.EnergyIsFull && Map.LightGrids.Any(g => g.State == GridState.Off))
            {
                Do("wait 1");
            }
        }
        return taps;
    }

    /// <summary>The cells whose taps light the map, by elimination over GF(2); none when it can't be done.</summary>
    public List<int> Plan()
    {
        var grids = Map.LightGrids;
        int n = grids.Count;
        var rows = new ulong[n];
        var rhs = new bool[n];
        for (int j = 0; j < n; j++)
        {
            foreach (var i in grids[j].NeighborIds.Append(j))
            {
                rows[i] ^= 1UL << j;
            }
        }
        for (int i = 0; i < n; i++)
        {
            rhs[i] = grids[i].State == GridState.Off;
        }
        var pivots = new List<int>();
        int r = 0;
        for (int c = 0; c < n && r < n; c++)
        {
            int p = Enumerable.Range(r, n - r).FirstOrDefault(i => (rows[i] >> c & 1) == 1, -1);
            if (p < 0) continue;
            (rows[p], rows[r]) = (rows[r], rows[p]);
            (rhs[p], rhs[r]) = (rhs[r], rhs[p]);
            for (int i = 0; i < n; i++)
            {
                if (i != r && (rows[i] >> c & 1) == 1)
                {
                    rows[i] ^= rows[r];
                    rhs[i] ^= rhs[r];
                }
            }
            pivots.Add(c);
            r++;
        }
        if (Enumerable.Range(r, n - r).Any(i => rhs[i]))
        {
            return new List<int>();
        }
        return pivots.Where((c, i) => rhs[i]).ToList();
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error)
        {
            errors.Add(condition + "\n" + stackTrace);
        }
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        if (Directory.Exists(SaveFolder))
        {
            Directory.Delete(SaveFolder, true);
        }
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }
}
