// The host's part (what the Unity player and the phone would do): starts the player on the scene
// named by the first argument, then reads one command a line from standard input until `quit` or
// its end, printing the log as it goes.
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Without a scene argument the host exits with code 2 before starting the player.
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- SCENE");
            return 2;
        }
        Player.Start(args[0]);
        string line;
        // Ends with code 0 at end of input or on quit.
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // Only the first space splits, e.g. "type Name hello world" gives command "type" and
            // rest "Name hello world", which the type case splits again into "Name" and "hello
            // world".
            string[] parts = line.Split(new[] { ' ' }, 2);
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (parts[0])
                {
                    case "quit": return 0;
                    case "wait": Player.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                    case "tap": Player.Tap(rest); break;
                    case "type": { string[] p = rest.Split(new[] { ' ' }, 2); Player.Type(p[0], p.Length > 1 ? p[1] : ""); break; }
                    // An absent third word is passed as null, not empty.
                    case "send": { string[] p = rest.Split(new[] { ' ' }, 3); Player.UnitySendMessage(p[0], p[1], p.Length > 2 ? p[2] : null); break; }
                    // Invariant-culture parsing reads "drag Slider 0.5" as 0.5 under any locale.
                    case "drag": { string[] p = rest.Split(' '); Player.Drag(p[0], float.Parse(p[1], CultureInfo.InvariantCulture)); break; }
                    case "call": { object r = Player.Call(rest); if (r != null) Console.WriteLine(r); break; }
                    // Only "carrier" sets the reachability directly; "on" turns the network on and
                    // any other word turns it off.
                    case "net": if (rest == "carrier") Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork; else Player.SetNetwork(rest == "on"); break;
                    case "scene": UnityEngine.SceneManagement.SceneManager.LoadScene(rest); Player.Frame(); break;
                    case "show": Console.Write(Player.Show(rest.Length > 0 ? rest : null)); break;
                    default: Console.WriteLine("unknown command: " + parts[0]); break;
                }
            }
            catch (Exception e)
            {
                // A failing command, such as a missing argument, prints its message (the inner
                // exception's when present) and reading goes on.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
        return 0;
    }
}
