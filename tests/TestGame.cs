// Starts the game for a test as a fresh process would: every static of the game's assembly back to
// its initial value, the engine emptied, PlayerPrefs in a file of the test's own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestGame
{
    public static string PrefsFile;

    /// <summary>The folder standing in for the ad servers in the next Start, or null for no network.</summary>
    public static string ServerFolder;

    /// <summary>Boots the example's scene on new prefs (key=value ints) and runs ten frames.</summary>
    public static void Start(params string[] prefs)
    {
        if (PrefsFile != null) File.Delete(PrefsFile);
        PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
        PlayerPrefs.FilePath = PrefsFile;
        foreach (string p in prefs)
            PlayerPrefs.SetInt(p.Split('=')[0], int.Parse(p.Split('=')[1]));
        PlayerPrefs.Save();
        Boot();
    }

    /// <summary>Starts again on the same prefs file, as a player reopening the game.</summary>
    public static void Boot()
    {
        EngineHost.Reset();
        if (initial == null)
        {
            initial = new List<KeyValuePair<FieldInfo, object>>();
            foreach (Type t in typeof(LevelManager).Assembly.GetTypes())
            {
                if (t.IsGenericTypeDefinition) continue;
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsLiteral && (!f.IsInitOnly || f.GetValue(null) is IEnumerable)) initial.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
            }
        }
        foreach (KeyValuePair<FieldInfo, object> p in initial)
        {
            if (!p.Key.IsInitOnly)
            {
                p.Key.SetValue(null, Copy(p.Value));
                continue;
            }
            // a readonly collection is emptied and refilled in place
            object live = p.Key.GetValue(null);
            if (live == null || live is Array || live is string) continue;
            live.GetType().GetMethod("Clear").Invoke(live, null);
            foreach (object item in (IEnumerable)p.Value)
            {
                if (live is IDictionary) ((IDictionary)live).Add(item.GetType().GetProperty("Key").GetValue(item), item.GetType().GetProperty("Value").GetValue(item));
                else live.GetType().GetMethod("Add").Invoke(live, new[] { item });
            }
        }
        GameHost.PrefsFile = PrefsFile;
        WWW.ServerFolder = ServerFolder;
        GameHost.Boot();
        GameHost.Frames(10);
    }

    static List<KeyValuePair<FieldInfo, object>> initial;

    /// <summary>A fresh copy of a collection or array, so no run sees another's contents.</summary>
    static object Copy(object v)
    {
        if (v is Array) return ((Array)v).Clone();
        if (v != null && v.GetType().IsGenericType && v is IEnumerable && v.GetType().Namespace == "System.Collections.Generic")
            return Activator.CreateInstance(v.GetType(), v);
        return v;
    }

    /// <summary>Loads a level as the briefing's play does and runs until it is being ridden.</summary>
    public static void Ride(int level)
    {
        LevelManager.briefCache = level;
        LevelManager.loadFromBrief();
        GameHost.Frames(90);
    }

    /// <summary>The first object of that name under t, at any depth.</summary>
    public static Transform Child(Transform t, string name)
    {
        foreach (Transform c in t)
        {
            if (c.name == name) return c;
            Transform deeper = Child(c, name);
            if (deeper != null) return deeper;
        }
        return null;
    }

    public static string Menu { get { return LandenexManager.self.getCurrentMenuName(); } }

    public static T Get<T>(string menu) where T : Component
    {
        return GameHost.Menu(menu).GetComponent<T>();
    }

    /// <summary>Runs commands as typed into the example and returns what they printed.</summary>
    public static string Run(params string[] commands)
    {
        StringWriter output = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (string c in commands) GameHost.Command(c);
        }
        finally
        {
            Console.SetOut(old);
        }
        return output.ToString();
    }
}
