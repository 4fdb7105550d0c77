// Stand-in for the Unity player (the host's part): loads a placeholder scene and runs the frame loop
// until Application.Quit or --seconds N, feeding the mouse input of an --input file
// (lines "<seconds> down|drag|up <x> <y>").
//   Player --scene Assets/Scenes/Main.txt [--seconds N] [--persistent DIR] [--screen 1280x720] [--input FILE]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityStandIn;

static class Program
{
    static int Main(string[] args)
    {
        string scene = "Assets/Scenes/Main.txt", input = null;
        float seconds = -1f;
        for (int i = 0; i < args.Length; i += 2)
        {
            string value = i + 1 < args.Length ? args[i + 1] : "";
            switch (args[i])
            {
                case "--scene": scene = value; break;
                case "--seconds": seconds = Number(value); break;
                case "--persistent": Host.PersistentDataPath = Path.GetFullPath(value); break;
                case "--input": input = value; break;
                case "--screen":
                    string[] size = value.Split('x');
                    Host.ScreenWidth = int.Parse(size[0]);
                    Host.ScreenHeight = int.Parse(size[1]);
                    break;
                default:
                    Console.Error.WriteLine("unknown option " + args[i]);
                    return 2;
            }
        }

        var events = new List<string[]>();
        if (input != null)
            foreach (string line in File.ReadAllLines(input))
            {
                string[] f = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 4 && !line.StartsWith("#")) events.Add(f);
            }
        events.Sort((a, b) => Number(a[0]).CompareTo(Number(b[0])));

        Host.LoadScene(scene);
        var clock = System.Diagnostics.Stopwatch.StartNew();
        int next = 0;
        while (!Host.QuitRequested && (seconds < 0f || UnityEngine.Time.time + Host.FrameStep / 2 < seconds))
        {
            // Input due by the coming frame's time is seen in that frame.
            float frameTime = UnityEngine.Time.time + Host.FrameStep;
            for (; next < events.Count && Number(events[next][0]) <= frameTime + 1e-4f; next++)
            {
                float x = Number(events[next][2]), y = Number(events[next][3]);
                switch (events[next][1])
                {
                    case "down": Host.MouseDown(x, y); break;
                    case "drag": Host.MouseDrag(x, y); break;
                    case "up": Host.MouseUp(x, y); break;
                }
            }
            Host.Step();
            // Frames are paced in real time, so downloads and servers keep up as on a device.
            int ahead = (int)(UnityEngine.Time.time * 1000 - clock.ElapsedMilliseconds);
            if (ahead > 0) System.Threading.Thread.Sleep(ahead);
        }
        return 0;
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
