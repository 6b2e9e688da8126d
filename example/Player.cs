using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of the game: loads the scene, runs frames of a fixed length and turns the
/// player's typed commands into taps and clicks. "show" is a plain stand-in for the renderer.
/// </summary>
public class Player
{
    public const float FrameTime = 0.02f;

    public const string Commands = "tap light N, tap grid N, click NAME [N], wait S, show, quit";

    private readonly TextWriter output;

    public Player(TextWriter output)
    {
        this.output = output;
    }

    public void Start(string saveFolder)
    {
        Host.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        Host.Start(Scene.Name, Scene.Build, saveFolder);
        Host.Step(FrameTime);
    }

    /// <summary>Runs one command; false once the game has quit.</summary>
    public bool Execute(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int number = 0;
        bool hasNumber = words.Length > 1 && int.TryParse(words[^1], out number);
        switch (words.FirstOrDefault())
        {
            case "show":
                Show();
                return true;
            case "quit":
                return false;
            case "wait" when words.Length == 2 && float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds) && seconds >= 0:
                Host.Run(seconds, FrameTime);
                break;
            case "tap" when words.Length == 3 && words[1] == "light" && hasNumber:
                TapLight(number);
                break;
            case "tap" when words.Length == 3 && words[1] == "grid" && hasNumber:
                TapGrid(number);
                break;
            case "click" when words.Length == 2 || words.Length == 3 && hasNumber:
                Click(words[1], words.Length == 3 ? number : 0);
                break;
            case null:
                return true;
            default:
                output.WriteLine("Unknown command or bad number: " + line + ". Commands: " + Commands + ".");
                return true;
        }
        Host.Step(FrameTime);
        return !Host.QuitRequested;
    }

    private void TapLight(int levelId)
    {
        var light = UnityEngine.Object.FindObjectsOfType<MyLight>().FirstOrDefault(l => l.LevelId == levelId);
        var panel = UnityEngine.Object.FindObjectOfType<TouchLightPanel>();
        if (light == null)
        {
            output.WriteLine("There is no light " + levelId + ".");
        }
        else if (panel == null || !panel.GetComponent<Image>().enabled)
        {
            output.WriteLine("The lights take no taps now.");
        }
        else
        {
            Host.PointerDown(panel, Camera.main.WorldToScreenPoint(light.transform.position));
        }
    }

    private void TapGrid(int id)
    {
        var grids = GameSystem.Instance.LightMap.LightGrids;
        if (grids == null || id < 0 || id >= grids.Count)
        {
            output.WriteLine("There is no cell " + id + " in play.");
        }
        else if (Scene.GridBlockers.Any(go => go.activeInHierarchy))
        {
            output.WriteLine("A window in front takes the tap.");
        }
        else
        {
            Host.PointerDown(grids[id].GetComponent<TouchGrid>(), Camera.main.WorldToScreenPoint(grids[id].transform.position));
        }
    }

    /// <summary>Clicks the shown button with that name or path; N picks among buttons of one name.</summary>
    private void Click(string name, int number)
    {
        var found = Buttons(Scene.Canvas.transform, string.Empty).Where(b => b.path == name || b.path.EndsWith("/" + name)).ToList();
        if (found.Count == 0 || number > found.Count || number < 0)
        {
            output.WriteLine("No shown button " + name + (number > 0 ? " " + number : string.Empty) + ".");
        }
        else if (found.Count > 1 && number == 0)
        {
            output.WriteLine(name + " is not unique: add a number or use one of " + string.Join(", ", found.Select(b => b.path)) + ".");
        }
        else
        {
            Host.Click(found[Math.Max(number, 1) - 1].button);
        }
    }

    private static IEnumerable<(string path, Button button)> Buttons(Transform parent, string path)
    {
        foreach (var child in parent.gameObject.activeInHierarchy ? Children(parent) : Enumerable.Empty<Transform>())
        {
            var childPath = path + (path.Length > 0 ? "/" : string.Empty) + Name(child);
            var button = child.GetComponent<Button>();
            if (button != null && button.enabled && child.gameObject.activeInHierarchy)
            {
                yield return (childPath, button);
            }
            foreach (var inner in Buttons(child, childPath))
            {
                yield return inner;
            }
        }
    }

    /// <summary>Prints what the screen shows: the lights, every shown part of the UI, and the map in play.</summary>
    public void Show()
    {
        output.WriteLine("Lights:");
        foreach (var light in UnityEngine.Object.FindObjectsOfType<MyLight>().OrderBy(l => l.LevelId))
        {
            var shown = Children(light.transform).Where(c => c.gameObject.activeSelf).Select(Name).ToList();
            var renderer = light.GetComponentInChildren<SpriteRenderer>();
            var picture = renderer != null && renderer.gameObject.activeSelf ? "; picture: " + (renderer.sprite != null ? renderer.sprite.name : "none") : string.Empty;
            output.WriteLine($"  light {light.LevelId}: {light.LightUnlockState}; shows {(shown.Count > 0 ? string.Join(", ", shown) : "nothing")}{picture}");
        }
        output.WriteLine("Screen:");
        foreach (var line in Children(Scene.Canvas.transform).SelectMany(child => ShowPart(child, "  ")))
        {
            output.WriteLine(line);
        }
        ShowMap();
    }

    /// <summary>The lines an object and its children show; none when nothing of it is seen.</summary>
    private static List<string> ShowPart(Transform part, string indent)
    {
        var lines = new List<string>();
        if (!part.gameObject.activeInHierarchy || part.GetComponent<LightMap>() != null)
        {
            return lines;
        }
        var text = part.GetComponent<Text>();
        var image = part.GetComponent<Image>();
        var says = new List<string>();
        if (text != null && text.enabled)
        {
            says.Add("\"" + text.text.Replace("\n", " / ") + "\"" + Colour(text.color));
        }
        if (part.GetComponent<Button>() != null)
        {
            says.Add("[button]");
        }
        else if (image != null && image.enabled)
        {
            says.Add("[image" + Colour(image.color) + (image.fillAmount < 1f ? " filled " + image.fillAmount.ToString("0.##") : string.Empty) + "]");
        }
        var inner = Children(part).SelectMany(child => ShowPart(child, indent + "  ")).ToList();
        if (says.Count == 0 && inner.Count == 0)
        {
            return lines;
        }
        var animator = part.GetComponent<Animator>();
        var played = animator == null ? string.Empty : string.Join(string.Empty, animator.PlayedTriggers.Distinct().Select(t => " (" + t + ")"))
            + (animator.GetBool("Selected") ? " (Selected)" : string.Empty);
        lines.Add(indent + Name(part) + played + (says.Count > 0 ? " " + string.Join(" ", says) : string.Empty));
        lines.AddRange(inner);
        return lines;
    }

    private void ShowMap()
    {
        var map = GameSystem.Instance.LightMap;
        if (map.LightGrids == null || map.LightGrids.Count == 0)
        {
            return;
        }
        var marker = UnityEngine.Object.FindObjectOfType<LockSign>();
        var current = marker.transform.GetChild(0).gameObject.activeSelf
            ? map.LightGrids.FirstOrDefault(g => ((Vector2)g.transform.position - (Vector2)marker.transform.position).magnitude < 0.01f) : null;
        output.WriteLine($"Map {map.WidthNum}x{map.HeightNum}" + (current != null ? $", marker on cell {current.Id}" : string.Empty) + ":");
        for (int row = 0; row < map.HeightNum; row++)
        {
            var cells = map.LightGrids.Skip(row * map.WidthNum).Take(map.WidthNum).Select(g => $"{g.Id} {g.State} {Signs(g)}".Trim());
            output.WriteLine("  " + string.Join(" | ", cells));
        }
    }

    /// <summary>Each shown sign: its direction with the distance, or • for the icon; * where it is yellow.</summary>
    private static string Signs(LightGrid grid)
    {
        var arrows = new Dictionary<string, string> { { "up", "↑" }, { "bottom", "↓" }, { "left", "←" }, { "right", "→" } };
        var signs = new List<string>();
        foreach (var sign in Children(grid.transform).Where(c => arrows.ContainsKey(c.name) && c.gameObject.activeSelf))
        {
            var text = sign.GetChild(0).GetComponent<Text>();
            var icon = sign.GetChild(1).GetComponent<Image>();
            bool number = text.gameObject.activeSelf;
            var colour = number ? text.color : icon.color;
            signs.Add(arrows[sign.name] + (number ? text.text : "•") + (colour.b < 0.5f && colour.r > 0.5f ? "*" : string.Empty));
        }
        return string.Join(" ", signs);
    }

    private static IEnumerable<Transform> Children(Transform parent) => Enumerable.Range(0, parent.childCount).Select(parent.GetChild).ToList();

    private static string Name(Transform part) => part.name.Replace("(Clone)", string.Empty);

    private static string Colour(Color c) =>
        c.r > 0.99f && c.g > 0.99f && c.b > 0.99f && c.a > 0.99f ? string.Empty : $" rgba({c.r:0.##},{c.g:0.##},{c.b:0.##},{c.a:0.##})";
}
