using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>The start: a console host that does the engine's part, reading one command a line.</summary>
public static class Program
{
    public static void Main()
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Host.Do(line));
        }
    }
}

public static class Host
{
    private const float Frame = 1 / 60f;

    /// <summary>Registers the scene as scene 0, loads it and runs its first frame.</summary>
    public static void Start()
    {
        SceneManager.scenes.Clear();
        SceneManager.scenes.Add(Scene.Build);
        SceneManager.LoadScene(0);
        Engine.Frame(Frame);
    }

    /// <summary>Runs one command and returns what it prints.</summary>
    public static string Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            if (words.Length == 0)
                return "";
            if (words[0] == "wait" && words.Length == 2)
            {
                for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Frame); i > 0; i--)
                    Engine.Frame(Frame);
                return "";
            }
            if (words[0] == "mouse" && words.Length == 4 && new[] { "down", "drag", "up" }.Contains(words[1]))
            {
                Input.SetMouse(new Vector3(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture), 0), words[1] != "up");
                Engine.Frame(Frame);
                return "";
            }
            if (words[0] == "show" && words.Length == 1)
                return Show();
            return Click(words) ? "" : "unknown command: " + line + "\n";
        }
        catch (Exception e)
        {
            return "error: " + line + ": " + e.Message + "\n";
        }
    }

    /// <summary>What a UI button does: calls that public method of an active script of the game, then runs a frame.</summary>
    private static bool Click(string[] words)
    {
        // The host's answer to a video request is not a button.
        if (words[0] == "GetMessagesFromJava")
            return false;
        foreach (MonoBehaviour script in Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()))
        {
            MethodInfo method = script.GetType().GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (script.GetType().Assembly != typeof(GameManager).Assembly || method == null || method.GetParameters().Length != words.Length - 1)
                continue;
            object[] args = method.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
            Engine.Frame(Frame);
            return true;
        }
        return false;
    }

    /// <summary>
    /// One line for each panel on the screen (each world object and each child of the Canvas): texts in
    /// quotes, images' sprites in brackets, bars' values, positions of moving objects. Then what was heard
    /// since the last show: sounds, music and calls to the Android host.
    /// </summary>
    private static string Show()
    {
        string screen = "";
        foreach (GameObject panel in Engine.Objects.Where(o => o.activeInHierarchy && (o.transform.parent == null ? o.name != "Canvas" : o.transform.parent.parent == null)))
        {
            List<string> parts = new List<string>();
            foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy && Under(o.transform, panel.transform)))
            {
                string what = Describe(o);
                if (what != "")
                    parts.Add((o == panel ? "" : Name(o.transform, panel.transform) + " ") + what);
            }
            if (parts.Count > 0)
                screen += panel.name + ": " + string.Join(" | ", parts) + "\n";
        }
        if (Engine.log.Count > 0)
            screen += "heard: " + string.Join(", ", Engine.log) + "\n";
        Engine.log.Clear();
        return screen;
    }

    private static string Describe(GameObject o)
    {
        string what = "";
        if (o.GetComponent<Rigidbody>() != null || o.GetComponent<DOTweenAnimation>() != null)
            what += o.transform.position + " ";
        Text text = o.GetComponent<Text>();
        if (text != null && text.enabled && text.text != "")
            what += "\"" + text.text + "\" ";
        Image image = o.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null)
            what += "[" + image.sprite.name + "] ";
        SpriteRenderer sprite = o.GetComponent<SpriteRenderer>();
        if (sprite != null && sprite.sprite != null)
            what += "[" + sprite.sprite.name + (sprite.color.a == 0 ? " hidden" : "") + "] ";
        Slider bar = o.GetComponent<Slider>();
        if (bar != null)
            what += "=" + bar.value.ToString("0.00", CultureInfo.InvariantCulture) + " ";
        return what.TrimEnd();
    }

    private static bool Under(Transform t, Transform panel)
    {
        return t == panel || t.parent != null && Under(t.parent, panel);
    }

    private static string Name(Transform t, Transform panel)
    {
        return t.parent == panel ? t.gameObject.name : Name(t.parent, panel) + "/" + t.gameObject.name;
    }
}
