// The start: builds the game's two scenes in code and runs the stand-in player on typed commands.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
    const string Help = "commands: wait <seconds> | click <ObjectName> | back | focus on|off | show | quit";

    public static int Main(string[] args)
    {
        string save = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--save" && i + 1 < args.Length) save = args[++i];
            else if (args[i] == "--platform" && i + 1 < args.Length)
            {
                object platform;
                if (!Enum.TryParse(typeof(RuntimePlatform), args[++i], true, out platform))
                {
                    Console.Error.WriteLine("unknown platform '" + args[i] + "'; one of: " + string.Join(", ", Enum.GetNames(typeof(RuntimePlatform))));
                    return 2;
                }
                Host.Platform = (RuntimePlatform)platform;
            }
            else
            {
                Console.Error.WriteLine("usage: player [--save <folder>] [--platform <RuntimePlatform>]");
                return 2;
            }
        }
        Host.PersistentDataPath = Path.GetFullPath(save ?? DefaultSaveFolder());
        Directory.CreateDirectory(Host.PersistentDataPath);

        SceneBuilder.Register();
        Host.LoadScene(0);
        Host.Step(3);

        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            string[] words = line.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            if (words[0] == "quit") break;
            try
            {
                Run(words[0], arg);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e);
            }
        }
        if (Host.QuitRequested) Console.WriteLine("(the game quit)");
        return 0;
    }

    static void Run(string command, string arg)
    {
        switch (command)
        {
            case "wait":
                float seconds;
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
                {
                    Console.WriteLine("wait needs a number of seconds");
                    return;
                }
                // Frame by frame, so a quit asked for by the game ends the wait.
                for (int frames = (int)Math.Round(seconds * 60.0); frames > 0 && !Host.QuitRequested; frames--) Host.Step();
                break;
            case "click":
                if (!Host.Click(arg)) Console.WriteLine("no clickable object named '" + arg + "'");
                break;
            case "back":
                Host.PressKey(KeyCode.Escape);
                Host.Step();
                break;
            case "focus":
                if (arg == "on" || arg == "off") Host.SetFocus(arg == "on");
                else Console.WriteLine("focus needs on or off");
                break;
            case "show":
                Console.Write(ScreenPrinter.Print());
                break;
            default:
                Console.WriteLine(Help);
                break;
        }
    }

    static string DefaultSaveFolder()
    {
        string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        return string.IsNullOrEmpty(local) ? Path.Combine(".", "save") : Path.Combine(local, "melnotra");
    }
}
