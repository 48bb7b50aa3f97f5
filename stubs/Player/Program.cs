// Stand-in for the Unity player: builds the scene (one GameObject holding GameStart), runs frames
// in game time and reads typed commands from standard input, one a line:
//   click PATH | press PATH SECONDS | drag PATH TARGET | type PATH TEXT | key KEYCODE
//   wait SECONDS | screen | quit
// PATH: names on the way down from a canvas ("UIShop/BtnBack"), "[i]" for the i-th of like-named
// siblings; a path with spaces goes in double quotes.
// Options: --data DIR (persistentDataPath, where saves go), --seed N (fixes UnityEngine.Random).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        string data = Path.Combine(Path.GetTempPath(), "card-game");
        int? seed = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data") data = args[i + 1];
            else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
        }
        Engine.Init(data, seed);
        new GameObject("GameStart").AddComponent<GameStart>();
        Engine.Frame();

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = Split(line);
            if (words.Count == 0) continue;
            try
            {
                if (!Run(words)) Console.WriteLine("? " + line);
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + line + ": " + e);
            }
        }
        if (Engine.QuitRequested) Console.WriteLine("(quit)");
        return 0;
    }

    static bool Run(List<string> w)
    {
        switch (w[0])
        {
            case "click": return w.Count == 2 && Engine.Click(Engine.Find(w[1]));
            case "press": return w.Count == 3 && Engine.Hold(Engine.Find(w[1]), float.Parse(w[2]));
            case "drag": return w.Count == 3 && Engine.Drag(Engine.Find(w[1]), Engine.Find(w[2]));
            case "type": return w.Count >= 2 && Engine.Type(Engine.Find(w[1]), string.Join(" ", w.GetRange(2, w.Count - 2)));
            case "key":
                if (w.Count != 2 || !Enum.TryParse(w[1], out KeyCode key)) return false;
                Engine.Key(key);
                return true;
            case "wait": Engine.Run(float.Parse(w[1])); return true;
            case "screen":
                Console.WriteLine("--- screen ---");
                Console.Write(Engine.Screen());
                Console.WriteLine("--- end ---");
                return true;
            case "quit": Application.Quit(); return true;
        }
        return false;
    }

    static List<string> Split(string line)
    {
        var words = new List<string>();
        foreach (Match m in Regex.Matches(line, "\"([^\"]*)\"|(\\S+)"))
            words.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
        return words;
    }
}
