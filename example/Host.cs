using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The host's part that Unity plays for the game: it loads the scenes, runs the frames and passes
/// on the player's keys, clicks, pointer and slider drags.
/// </summary>
public static class Host
{
    /// <summary>Forgets every object and loads the scene, as a fresh start of the game.</summary>
    public static void Start(string scene)
    {
        Engine.Reset();
        // Engine.Reset clears the scene list, so the scenes must be registered after it. LoadScene
        // with an unregistered name throws, because its index is -1.
        Scenes.Register();
        Engine.LoadScene(scene);
    }

    /// <summary>Runs frames with these keys held; stops early when the game quits.</summary>
    public static void Hold(int frames, params KeyCode[] keys)
    {
        // The quit flag is checked before each frame, so no frame runs after the one that quit.
        // Zero or negative frames run none.
        for (int i = 0; i < frames && !Engine.QuitRequested; i++)
        {
            Engine.Frame(keys);
        }
    }

    public static void Wait(int frames) => Hold(frames);

    /// <summary>Every active object of that name.</summary>
    public static List<GameObject> FindAll(string name)
    {
        List<GameObject> found = new List<GameObject>();
        // FindObjectsSortMode.None promises no order, so when several objects share a name it is
        // not fixed which comes first.
        foreach (Transform t in UnityEngine.Object.FindObjectsByType<Transform>(FindObjectsSortMode.None))
        {
            if (t.gameObject.name == name) found.Add(t.gameObject);
        }
        return found;
    }

    public static GameObject Find(string name)
    {
        List<GameObject> found = FindAll(name);
        if (found.Count == 0) throw new ArgumentException("no active object named " + name);
        return found[0];
    }

    public static bool Click(string name) => Engine.Click(Find(name));

    public static void Hover(string name)
    {
        // Click takes only the first match, but here the pointer enters every object of that name.
        foreach (GameObject go in FindAll(name)) Engine.Hover(go);
    }

    public static void Slide(string name, float value) => Engine.Slide(Find(name).GetComponent<Slider>(), value);

    /// <summary>Plays one command line; see the README for the commands.</summary>
    public static void Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        // The rest keeps its inner spaces, so "click Main Menu" names the object "Main Menu".
        string rest = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "wait":
                Wait(int.Parse(words[1]));
                break;
            case "hold":
                // Keys start at the third word, so "hold 30" with no keys runs 30 frames holding
                // nothing. Enum.TryParse is case-sensitive and also accepts numbers.
                KeyCode[] keys = new KeyCode[words.Length - 2];
                for (int i = 2; i < words.Length; i++)
                {
                    if (!Enum.TryParse(words[i], out keys[i - 2])) throw new ArgumentException("unknown key " + words[i]);
                }
                Hold(int.Parse(words[1]), keys);
                break;
            case "click":
                if (!Click(rest)) Console.WriteLine("(" + rest + " is not clickable now)");
                break;
            case "hover":
                Hover(rest);
                break;
            case "slide":
                // The value follows the last space, so the name may hold spaces: "slide Health Bar
                // 0.5" moves "Health Bar" to 0.5. The invariant culture makes the point the
                // decimal separator.
                int cut = rest.LastIndexOf(' ');
                Slide(rest.Substring(0, cut), float.Parse(rest.Substring(cut + 1), CultureInfo.InvariantCulture));
                break;
            case "show":
                Console.WriteLine(Show(rest));
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    /// <summary>What the screen shows of an object: active, position, rotation, text, slider, image, group, materials, light, animator, mesh.</summary>
    public static string Show(string name)
    {
        List<GameObject> found = FindAll(name);
        // Find would throw for an absent object; here it is reported instead.
        if (found.Count == 0) return name + ": not shown (inactive or absent)";
        GameObject go = found[0];
        StringBuilder s = new StringBuilder(name + ": active, at " + go.transform.position + ", turned " + go.transform.eulerAngles);
        TMP_Text text = go.GetComponent<TMP_Text>();
        if (text != null) s.Append(", text \"" + text.text + "\"");
        Slider slider = go.GetComponent<Slider>();
        if (slider != null) s.Append(", value " + slider.value.ToString("0.###", CultureInfo.InvariantCulture));
        Image image = go.GetComponent<Image>();
        if (image != null) s.Append(", fill " + image.fillAmount.ToString("0.###", CultureInfo.InvariantCulture) + ", colour " + image.color);
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        if (group != null) s.Append(", alpha " + group.alpha.ToString("0.###", CultureInfo.InvariantCulture));
        Renderer renderer = go.GetComponent<Renderer>();
        if (renderer != null)
        {
            foreach (Material m in renderer.materials) s.Append(", material " + m.name + " " + m.color + (m.HasProperty("_EmissionColor") ? " emission " + m.GetColor("_EmissionColor") : ""));
        }
        Light light = go.GetComponent<Light>();
        if (light != null) s.Append(", light intensity " + light.intensity.ToString("0.###", CultureInfo.InvariantCulture) + " range " + light.range.ToString("0.###", CultureInfo.InvariantCulture));
        Animator animator = go.GetComponent<Animator>();
        if (animator != null) s.Append(", animator state " + animator.Describe());
        MeshFilter mesh = go.GetComponent<MeshFilter>();
        // An empty vertex list gives the zero vector.
        if (mesh != null) s.Append(", highest vertex " + mesh.mesh.vertices.OrderByDescending(v => v.y).FirstOrDefault());
        return s.ToString();
    }
}
