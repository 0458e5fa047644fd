// The start: `dotnet run --project example -- [scene] [seconds]` loads the first scene (or, given a
// name, the first scene's kept objects and then that scene) and runs the frame loop for that much
// game time (30 s by default). With standard input redirected, it plays the rest of the host's part:
// each line `SECONDS COMMAND ARGS` is carried out when the run reaches that second, as the player's
// clicks and keys, the physics' contacts and the device's network would (see README). At each `show`
// and at the end, it prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    static int frame;

    public static int Main(string[] args)
    {
        var commands = new List<(int frame, string line)>();
        if (Console.IsInputRedirected)
            for (string line; (line = Console.ReadLine()) != null;)
            {
                string first = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
                if (first == null) continue;
                if (float.TryParse(first, NumberStyles.Float, CultureInfo.InvariantCulture, out float at)) commands.Add(((int)Math.Round(at / Engine.FrameStep), line));
                else Console.WriteLine("Can't carry out '" + line + "': it doesn't start with the second to carry it out at");
            }
        Scenes.Register();
        Engine.Load(Scenes.First);
        if (args.Length > 0 && args[0] != Scenes.First) Engine.Load(args[0]);
        int frames = (int)Math.Round((args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 30f) / Engine.FrameStep);
        for (; frame < frames; frame++)
        {
            foreach (var command in commands.Where(c => c.frame <= frame).ToList())
            {
                commands.Remove(command);
                Console.WriteLine("> " + command.line);
                string problem = CarryOut(command.line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                if (problem != null) Console.WriteLine("Can't carry out '" + command.line + "': " + problem);
            }
            Engine.Step();
        }
        string missing = Show("Canvas");
        if (missing != null) Console.WriteLine(missing);
        return 0;
    }

    /// <summary>Carries out one command; says why not where it can't.</summary>
    static string CarryOut(string[] words)
    {
        string command = words.Length > 1 ? words[1] : "";
        string Rest(int from) => string.Join(" ", words.Skip(from));
        if (command == "network" && words.Length == 3 && (words[2] == "on" || words[2] == "off"))
        {
            Engine.reachability = words[2] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            return null;
        }
        if ((command == "press" || command == "release") && words.Length == 3)
        {
            if (!Enum.TryParse(words[2], out KeyCode key)) return "no key named " + words[2];
            if (command == "press") Engine.Press(key); else Engine.Release(key);
            return null;
        }
        if (command == "show") return Show(words.Length > 2 ? Rest(2) : "Canvas");
        if ((command == "click" || command == "touch") && words.Length >= 4)
        {
            var target = GameObject.Find(words[2]);
            if (!target) return "no active object named " + words[2];
            // A button press calls the method that the button names, as GameObject.SendMessage does.
            if (command == "click") return Engine.Send(target, words[3], words.Length > 4 ? Rest(4) : null) ? null : "no script on " + words[2] + " has " + words[3];
            var other = GameObject.Find(Rest(3));
            if (!other) return "no active object named " + Rest(3);
            bool trigger = other.GetComponent<Collider>() && Engine.Send(target, "OnTriggerEnter", other.GetComponent<Collider>());
            bool collision = Engine.Send(target, "OnCollisionEnter", new Collision(other));
            return trigger || collision ? null : "no script on " + words[2] + " takes a contact";
        }
        return "unknown command";
    }

    /// <summary>Prints the active object of that name (the Canvas: the screen) and its active children, one a line.</summary>
    static string Show(string name)
    {
        var root = GameObject.Find(name);
        if (!root) return "no active object named " + name;
        Console.WriteLine("Screen of " + SceneManager.GetActiveScene().name + " at " + (frame * Engine.FrameStep).ToString("0.00", CultureInfo.InvariantCulture) + " s:");
        Print(root, root.name);
        return null;
    }

    static void Print(GameObject go, string path)
    {
        string line = "  " + path;
        var t = go.transform;
        if (go.GetComponent<Text>() is Text text) line += " \"" + text.text + "\"";
        if (go.GetComponent<Image>() is Image image && image.sprite) line += " [" + image.sprite.name + "]";
        if (t.localPosition.sqrMagnitude > 0) line += " at " + t.localPosition;
        if (t.rotation.eulerAngles.sqrMagnitude > 0) line += " turned " + t.rotation.eulerAngles;
        if (t.localScale.x != 1 || t.localScale.y != 1 || t.localScale.z != 1) line += " scale " + t.localScale;
        if (go.GetComponent<Rigidbody>() is Rigidbody body)
        {
            if (body.angularVelocity.sqrMagnitude > 0) line += " spin " + body.angularVelocity;
            if (body.constraints != RigidbodyConstraints.None) line += " " + body.constraints;
            if (body.freezeRotation) line += " rotation frozen";
            if (body.isKinematic) line += " kinematic";
        }
        if (go.GetComponent<AudioSource>() is AudioSource audio && (audio.volume != 1 || audio.pitch != 1))
            line += " volume " + audio.volume.ToString("0.00", CultureInfo.InvariantCulture) + " pitch " + audio.pitch.ToString("0.00", CultureInfo.InvariantCulture);
        if (go.GetComponent<ParticleSystem>() is ParticleSystem particles) line += " rate " + particles.emission.rateOverTime;
        Console.WriteLine(line);
        foreach (var child in Engine.Children(go).Where(child => child.activeSelf)) Print(child, path + "/" + child.name);
    }
}
