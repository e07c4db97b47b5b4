// The start: loads the scene as scene 0, then takes the player's commands, one a line, and after
// each prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Application.quitRequested is checked before each read, so a command that makes the game quit
    /// ends the loop without waiting for more input; the end of input also ends it.
    /// </summary>
    public static void Main()
    {
        GameScene.Load();
        Console.WriteLine(Screen());
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            Console.WriteLine(Run(line));
    }

    public static string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Each word after the command is read as an invariant-culture float, and one that doesn't
        // parse becomes NaN; for "tap 3 x", n is [3, NaN] and numbers is false.
        var n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : float.NaN).ToArray();
        bool numbers = !n.Any(float.IsNaN);
        switch (words.FirstOrDefault())
        {
            case "wait" when n.Length == 1 && numbers:
                // Seconds become whole frames: at a frameTime of 1/64, "wait 0.5" steps 32 frames,
                // while "wait 0.005" rounds to 0 and steps none.
                for (int frames = (int)Math.Round(n[0] / Engine.frameTime); frames > 0; frames--) Engine.Frame();
                break;
            case "tap" when n.Length == 2 && numbers:
                Input.mousePosition = new Vector2(n[0], n[1]);
                Input.mouseButton = true;
                Engine.Frame();
                // The button is down for exactly one frame before it is released.
                Input.mouseButton = false;
                break;
            case "click" when words.Length == 2:
                // Finds a public field of Game by that name through reflection; an unknown name,
                // or a field that is not a Button, gives null and so the not-shown reply.
                var button = typeof(Game).GetField(words[1])?.GetValue(Game.instance) as Button;
                if (button == null || !button.gameObject.activeInHierarchy) return words[1] + " is not shown";
                button.onClick.Invoke();
                Engine.Frame();
                break;
            case "language" when words.Length == 2 && int.TryParse(words[1], out var item):
                var dropdown = Game.instance.languageDropdown;
                if (!dropdown.gameObject.activeInHierarchy) return "the language list is not shown";
                if (item < 0 || item >= dropdown.options.Count) return "the language list has no item " + item;
                dropdown.value = item;
                Engine.Frame();
                break;
            default:
                // A known command whose guard fails, such as "tap 1", comes here as well.
                return "can't read \"" + line + "\"; the commands are: wait S, tap X Z, click NAME, language N";
        }
        return Screen();
    }

    // The dog's place, the three needs, and each Text on show.
    public static string Screen()
    {
        var gs = GlobalSettings.instance;
        var dog = Game.instance.dog.transform.position;
        var texts = Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Text>())
            .Where(t => t != null && t.text != "").Select(t => "  " + t.gameObject.name + ": " + t.text);
        return string.Join("\n", texts.Prepend(FormattableString.Invariant(
            $"dog ({dog.x:F2}, {dog.z:F2})  happiness {gs.currentHappiness:F2}  hunger {gs.currentHunger:F2}  tiredness {gs.currentTiredness:F2}")));
    }
}
