// The start: does the engine host's part. It creates what the boot scene holds (the GameApp object and the view
// root under a Canvas, the resource manager), runs frames, and reads commands on standard input:
//   tap PATH | drag PATH PATH | wait SECONDS | look | quit      (PATH as `look` prints it; it may hold spaces)
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
        GameObject viewRoot = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/ViewRoot"), canvas.transform);
        viewRoot.name = "ViewRoot";
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/ResourceManager")).name = "[ResourceManager]";
        new GameObject("GameApp").AddComponent<GameApp>();
        // Lets the scene run for half a second of frames before the first command is read.
        EngineHost.RunRealtime(0.5f);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Splitting drops empty entries, so runs of spaces collapse: rejoining with single
            // spaces turns "tap A  B" into the path "A B".
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            switch (words[0])
            {
                case "tap":
                    // Everything after the command word is rejoined into one path, since paths may
                    // hold spaces.
                    GameObject tapped = Find(string.Join(" ", words, 1, words.Length - 1));
                    if (tapped != null)
                    {
                        Pointer.Tap(tapped);
                    }
                    break;
                case "drag":
                    // The split of the words where both paths name objects.
                    int split = 2;
                    // Tries each split from 2 upward and stops at the first where both halves name
                    // objects; Look.Find is used here so failed probes print nothing. E.g. "drag A
                    // B C" tries "A" with "B C", then "A B" with "C". If no split works, the
                    // target is the last word alone.
                    while (split < words.Length - 1 && (Look.Find(string.Join(" ", words, 1, split - 1)) == null
                        || Look.Find(string.Join(" ", words, split, words.Length - split)) == null))
                    {
                        split++;
                    }
                    // Find reports on standard error whichever half still has no object.
                    GameObject dragged = Find(string.Join(" ", words, 1, split - 1));
                    GameObject target = Find(string.Join(" ", words, split, words.Length - split));
                    if (dragged != null && target != null)
                    {
                        Pointer.Drag(dragged, target);
                    }
                    break;
                case "wait":
                    // The invariant culture makes a dot the decimal mark whatever the locale, as
                    // in "wait 1.5".
                    if (words.Length > 1 && float.TryParse(words[1], CultureInfo.InvariantCulture, out float seconds))
                    {
                        EngineHost.RunRealtime(seconds);
                    }
                    else
                    {
                        Console.Error.WriteLine("wait needs SECONDS");
                    }
                    continue;
                case "look":
                    Console.Write(Look.Screen());
                    Console.WriteLine();
                    continue;
                case "quit":
                    Quit();
                    return;
                default:
                    Console.Error.WriteLine("unknown command: " + words[0]);
                    continue;
            }
            // Reached only after tap and drag, since the other cases continue past it; it gives
            // the input 0.1 s of frames before the next command.
            EngineHost.RunRealtime(0.1f);
        }
        // End of input quits the same way as the quit command.
        Quit();
    }

    static GameObject Find(string path)
    {
        GameObject go = Look.Find(path);
        if (go == null)
        {
            Console.Error.WriteLine("no object at " + path);
        }
        return go;
    }

    static void Quit()
    {
        // Pause goes out before quit, the two messages GameManager saves on.
        EngineHost.SendToAll("OnApplicationPause", true);
        EngineHost.SendToAll("OnApplicationQuit", null);
    }
}
