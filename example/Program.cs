// Starts the game and feeds it the commands typed on standard input, one a line, until it ends.
using System;
using System.IO;

public static class Program
{
    /// <summary>
    /// Arguments come in pairs. An unknown word, a missing value or a seed that is not an integer
    /// prints the usage and returns 2. Without --seed a random seed is printed so it can be passed
    /// back.
    /// </summary>
    public static int Main(string[] args)
    {
        string dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".program-game");
        int seed = new Random().Next();
        for (int i = 0; i < args.Length; i += 2)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            if (args[i] == "--data" && value != null)
            {
                dataDir = value;
            }
            else if (args[i] != "--seed" || !int.TryParse(value, out seed))
            {
                Console.Error.WriteLine("usage: dotnet run --project example [-- --data DIR] [--seed N]");
                return 2;
            }
        }
        Console.WriteLine("data " + Path.GetFullPath(dataDir) + ", seed " + seed + "; type help for the commands");
        GameHost host = new GameHost(dataDir, seed);
        // Start-up lines were only buffered because Echo was still null, so they print once here.
        // After that, each line prints as it happens.
        Console.Write(host.StartLog);
        host.Echo = Console.Out;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            host.Execute(line);
        }
        return 0;
    }
}
