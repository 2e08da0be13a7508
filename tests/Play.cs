// Test harness: starts the host in this process on saved data of the test's own, types commands and returns what they printed.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Play : IDisposable
{
    readonly StringWriter output = new StringWriter();
    public readonly string PrefsFile = Path.GetTempFileName();

    /// <summary>Starts the game on the given saved data (a JSON object of PlayerPrefs keys).</summary>
    public Play(string prefs = "{}", bool android = false, bool menuWait = true)
    {
        File.WriteAllText(PrefsFile, prefs);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", PrefsFile);
        Engine.Output = output;
        UnityEngine.Random.InitState(7);
        Host.Start(android);
        if (menuWait)
            Do("wait 0.1");
    }

    /// <summary>Types the commands and returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        foreach (var c in commands)
            Host.Command(c);
        return output.ToString().Substring(from);
    }

    public string Screen() => Do("screen");

    public string All => output.ToString();

    public void Dispose()
    {
        Engine.Output = Console.Out;
        Engine.Reset();
        File.Delete(PrefsFile);
    }
}
