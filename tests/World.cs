// Test helper: a fresh game (every static back to its start value), then the example's host runs the steps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests share every static field of the game, so test parallelization is turned off for the whole
/// assembly.
/// </summary>
public static class World
{
    static List<KeyValuePair<FieldInfo, object>> start;

    // Every static field back to the value it had before the first game: collections anew and empty.
    public static void Reset()
    {
        // The snapshot is taken only on the first call, so that call must come before any game
        // step changes a static.
        if (start == null)
        {
            start = new List<KeyValuePair<FieldInfo, object>>();
            foreach (Assembly a in new[] { typeof(Engine).Assembly, typeof(Play).Assembly, typeof(Host).Assembly })
            {
                foreach (Type t in a.GetTypes())
                {
                    // Open generic types have no static fields that can be read.
                    if (t.IsGenericTypeDefinition) continue;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Const and readonly fields are neither recorded nor set back.
                        if (!f.IsLiteral && !f.IsInitOnly) start.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
                    }
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> field in start)
        {
            object value = field.Value;
            // The snapshot holds the same collection object the last game filled, so a new empty
            // one of the same type replaces it. The type needs a parameterless constructor.
            if (value is System.Collections.ICollection && !(value is Array)) value = Activator.CreateInstance(value.GetType());
            // A fixed seed makes every run draw the same numbers.
            if (value is System.Random) value = new System.Random(0);
            field.Key.SetValue(null, value);
        }
    }

    // A fresh game running the steps; the output it printed.
    public static string Run(params string[] steps)
    {
        Reset();
        return More(steps);
    }

    // More steps in the same game; the output printed by them.
    public static string More(params string[] steps)
    {
        // Only lines printed after this point are returned, and earlier output stays in
        // Engine.Output.
        int from = Engine.Output.Count;
        Host.Run(steps);
        return string.Join("\n", Engine.Output.Skip(from));
    }

    public static GameObject Get(string name)
    {
        // Null when no scene object has that name.
        return Engine.SceneObjects().FirstOrDefault(o => o.name == name);
    }

    public static T Get<T>(string name) where T : class { return Get(name).GetComponent<T>(); }

    public static string Text(string name) { return Get<tk2dTextMesh>(name).committedText; }

    public static string Sprite(string name) { return Get<tk2dSprite>(name).CurrentSpriteName; }

    public static Vector3 Local(string name) { return Get(name).transform.localPosition; }

    public static Vector3 At(string name) { return Get(name).transform.position; }

    public static object Field(object target, string field)
    {
        return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    public static void Near(float expected, float actual, float tolerance = 0.01f)
    {
        // A difference within the tolerance passes: expected 1 and actual 1.005 is within 0.01.
        Assert.True(Math.Abs(expected - actual) <= tolerance, "expected " + expected + " but was " + actual);
    }

    public const string Cam = "Main Camera";
    public const string AfterGo = "wait=6";
}
