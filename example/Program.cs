// The start: `dotnet run --project example -- [scene] [seconds]` loads the first scene (or, given a
// name, the first scene's kept objects and then that scene) and runs the frame loop for that much
// game time (30 s by default).
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register();
        Engine.Load(Scenes.First);
        if (args.Length > 0 && args[0] != Scenes.First) Engine.Load(args[0]);
        Engine.Run(args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 30f);
        return 0;
    }
}
