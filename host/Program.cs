// Does Unity's part: creates what the scene would hold, runs the frame loop and takes commands on
// standard input, one a line: wait S | down [UI PATH] | up | click UI PATH | screen | quit.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;

static class Program
{
    static void Main()
    {
        new GameObject("GameServiceHelper").AddComponent<GameServiceHelper>();
        new GameObject("MainStart").AddComponent<MainGame.MainStart>();
        HostLoop.RunFrame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var parts = line.Trim().Split(' ', 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : null;
            switch (parts[0])
            {
                case "wait":
                    HostLoop.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "down":
                    if (arg == null)
                        HostInput.Down();
                    else
                        HostInput.Down(arg);
                    HostLoop.RunFrame();
                    break;
                case "up":
                    HostInput.Up();
                    HostLoop.RunFrame();
                    break;
                case "click":
                    HostInput.Click(arg);
                    HostLoop.RunFrame();
                    break;
                case "screen":
                    Console.WriteLine(HostInput.Screen());
                    break;
                case "quit":
                    return;
            }
        }
    }
}
