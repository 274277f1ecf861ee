// The start: `dotnet run --project player -- EditScene` (or GameScene). Reads one command a line
// from standard input, runs a frame after each, and prints what the game logs.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: dotnet run --project player -- EditScene|GameScene");
            return 2;
        }
        Debug.Logged += (type, text) => Console.WriteLine((type == LogType.Log ? "log: " : type.ToString().ToLowerInvariant() + ": ") + text);
        Scene.Start(args[0]);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected && line.Trim().Length > 0) Console.WriteLine("> " + line);
            try
            {
                if (!Scene.Execute(line, Console.Out)) break;
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidOperationException || e is ArgumentOutOfRangeException)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        PlayerPrefs.Save();
        return 0;
    }
}
