using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

/// <summary>Starts the built player (stubs/Player) as a process of its own, as a real start does.</summary>
static class PlayerRun
{
    public static string NewSave() => Directory.CreateTempSubdirectory("card-save").FullName;

    /// <summary>Feeds the commands, then quit; returns all the player printed.</summary>
    public static string Run(string save, string commands, int seed = 1, IDictionary<string, string> env = null)
    {
        var info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Player.dll")}\" --data \"{save}\" --seed {seed}")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        if (env != null) foreach (var e in env) info.Environment[e.Key] = e.Value;
        using var p = Process.Start(info);
        p.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
        p.StandardInput.Close();
        var output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output;
    }

    /// <summary>The last screen printed.</summary>
    public static string Screen(string output)
    {
        var all = Screens(output);
        return all[all.Length - 1];
    }

    /// <summary>Every screen printed, in order.</summary>
    public static string[] Screens(string output)
    {
        var list = new List<string>();
        foreach (var part in output.Split("--- screen ---")[1..])
            list.Add(part.Substring(0, part.IndexOf("--- end ---", StringComparison.Ordinal)));
        return list.ToArray();
    }
}
