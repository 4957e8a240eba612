using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: plays Unity's part for the game's scripts. It registers the build list, loads scene 0
/// and runs frames in simulated time while it reads the player's commands from stdin, one a line.
/// Saves go to PERSISTENT_DATA_PATH (else a folder in the user's local data).
/// </summary>
public static class Program
{
    public static void Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        EngineHost.Reset(Application.persistentDataPath);
        Application.logMessageReceived += (message, stack, type) =>
            Console.WriteLine("[{0,7:F2}] {1}{2}", Time.time, type == LogType.Log ? "" : type.ToString().ToUpper() + ": ", message);
        Scenes.Register();
        EngineHost.Boot();
        EngineHost.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            if (words[0] == "quit") break;
            try { Run(words); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine("? " + e.Message); }
        }
        EngineHost.Quit();
    }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait": EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case "tap": EngineHost.Tap(); break;
            case "hold":
                EngineHost.PointerDown();
                EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                EngineHost.PointerUp();
                break;
            case "click": Click(words[1], words[2], words.Skip(3).ToArray()); EngineHost.Step(); break;
            case "back": EngineHost.PressKey(KeyCode.Escape); break;
            case "network":
                EngineHost.SetReachability(words[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork);
                break;
            case "pause": EngineHost.Pause(true); break;
            case "resume": EngineHost.Pause(false); break;
            case "show": Show(string.Join(" ", words.Skip(1))); break;
            default: Console.WriteLine("? commands: wait S, tap, hold S, click OBJECT METHOD [ARG], back, network on|off, pause, resume, show OBJECT, quit"); break;
        }
    }

    /// <summary>A UI button: calls the method on the active object's components; parameters not
    /// given take their defaults.</summary>
    static void Click(string objectName, string method, string[] args)
    {
        GameObject go = GameObject.Find(objectName);
        if (go == null) { Console.WriteLine("? no active object " + objectName); return; }
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
            if (m == null) continue;
            object[] values = m.GetParameters().Select((p, i) =>
                i < args.Length ? (p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture))
                : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
            // An exception thrown by the button's method is logged and play goes on, as in Unity.
            try { m.Invoke(mb, values); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return;
        }
        Console.WriteLine("? " + objectName + " has no method " + method);
    }

    static void Show(string objectName)
    {
        GameObject go = EngineHost.Find(objectName);
        if (go == null) { Console.WriteLine("? no object " + objectName); return; }
        string state = go.activeInHierarchy ? "active" : "inactive";
        Console.Write(objectName + ": " + state + " at " + go.transform.position);
        Animator anim = go.GetComponent<Animator>();
        if (anim != null) Console.Write(", animator " + anim.CurrentStateName);
        UnityEngine.UI.Text text = go.GetComponent<UnityEngine.UI.Text>();
        if (text != null) Console.Write(", text \"" + text.text + "\"");
        UnityEngine.UI.Image image = go.GetComponent<UnityEngine.UI.Image>();
        if (image != null) Console.Write(", fill " + image.fillAmount.ToString("F2") + ", sprite " + (image.sprite != null ? image.sprite.name : "none"));
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        if (group != null) Console.Write(", alpha " + group.alpha.ToString("F1"));
        AudioSource audio = go.GetComponent<AudioSource>();
        // A paused source keeps its time; a stopped one is back at 0.
        if (audio != null) Console.Write(", clip " + (audio.clip != null ? audio.clip.name : "none") + " " + (audio.isPlaying ? "playing" : audio.time > 0 ? "paused" : "stopped") + ", volume " + audio.volume.ToString("F1"));
        if (go.transform.eulerAngles.z != 0) Console.Write(", rotation z " + go.transform.eulerAngles.z.ToString("F1"));
        Console.WriteLine();
    }
}
