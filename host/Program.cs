// The start: plays Unity's part for the game's scripts and reads commands, one a line.
// Usage: dotnet run --project host [-- --seed N --prefs FILE --script FILE]
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int seed = 1;
            string prefsPath = "player.prefs";
            string scriptPath = null;

            // Any unknown option, or an option given without its value, ends the run with exit
            // code 2 before a session starts.
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                bool hasValue = i + 1 < args.Length;
                // A seed that is not an int falls through to the usage error; TryParse has then
                // set seed to 0, but that value is never used.
                if (arg == "--seed" && hasValue && int.TryParse(args[i + 1], out seed))
                {
                    i++;
                }
                else if (arg == "--prefs" && hasValue)
                {
                    prefsPath = args[++i];
                }
                else if (arg == "--script" && hasValue)
                {
                    scriptPath = args[++i];
                }
                else
                {
                    Console.Error.WriteLine("usage: Host [--seed N] [--prefs FILE] [--script FILE]");
                    return 2;
                }
            }

            TextReader input;
            if (scriptPath != null)
            {
                if (!File.Exists(scriptPath))
                {
                    Console.Error.WriteLine("no script file \"" + scriptPath + "\"");
                    return 2;
                }
                input = new StreamReader(scriptPath);
            }
            else
            {
                input = Console.In;
            }

            Session session = new Session(Console.Out, seed, prefsPath);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                string command = line.Trim();
                // Blank lines and lines starting with # are skipped, so scripts can hold comments.
                if (command.Length == 0 || command.StartsWith("#"))
                {
                    continue;
                }
                // False means quit was asked for, by command or by the game; no further lines are
                // read.
                if (!session.Execute(command))
                {
                    break;
                }
            }
            Console.Out.Flush();
            return 0;
        }
    }
}
