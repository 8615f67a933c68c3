// The start: loads the game's scene, then turns each line of standard input into an input the
// engine would deliver and prints the game's status after it.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

static class Program
{
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static int Main(string[] args)
    {
        string storage = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "digit-example");
        Directory.CreateDirectory(storage);
        Scene.Load(storage);
        Host.Step(0.1f);
        Console.WriteLine(Scene.Status());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            try
            {
                switch (w[0])
                {
                    case "step": Host.Step(F(w[1])); break;
                    case "tap": Scene.Tap(w[1], w.Skip(2).ToArray()); break;
                    case "drag": Scene.Drag(F(w[1]), F(w[2]), F(w[3]), F(w[4])); break;
                    case "ball": Scene.Ball(F(w[1]), F(w[2]), F(w[3]), F(w[4])); break;
                    case "hit": Scene.Hit(w[1], F(w[2]), F(w[3])); break;
                    default: Console.Error.WriteLine("unknown command: " + w[0]); continue;
                }
            }
            catch (Exception e)
            {
                // As the engine does, a script's exception is logged and the game goes on.
                Console.Error.WriteLine((e.InnerException ?? e).Message);
            }
            Console.WriteLine(Scene.Status());
        }
        return 0;
    }
}
