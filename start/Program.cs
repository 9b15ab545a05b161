// The host: plays Unity's part. It builds the scenes, runs the frames and passes on the player's taps,
// read as commands from standard input (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;

public static class Program
{
    public const string FirstScene = "MainMenuScene";

    public static int Main(string[] args)
    {
        Engine.PlayerPrefsPath = System.IO.Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        Scenes.RegisterAll();
        LoadFirstScene();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Run(line.Trim()))
                break;
        }
        Quit();
        return 0;
    }

    /// <summary>Quits as a phone does: OnApplicationQuit to every object, every object destroyed, PlayerPrefs saved.</summary>
    public static void Quit()
    {
        foreach (GameObject go in Engine.AllObjects().Where(o => o.transform.parent == null).SelectMany(Tree).Where(o => o.activeInHierarchy))
            go.SendMessage("OnApplicationQuit");
        Engine.Reset();
        PlayerPrefs.Save();
    }

    public static void LoadFirstScene()
    {
        if (!Scenes.Has(FirstScene))
            Console.WriteLine("no builder is registered for " + FirstScene + ": running an empty scene");
        UnityEngine.SceneManagement.SceneManager.LoadScene(FirstScene);
        Engine.RunFrame();
    }

    /// <summary>Runs one command; false on quit.</summary>
    public static bool Run(string line)
    {
        string[] parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return true;
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "click":
                if (!Click(arg))
                    Console.WriteLine("no active object named " + arg);
                break;
            case "wait":
                Engine.RunSeconds(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "show":
                Console.Write(Screen());
                break;
            case "drag":
                Drag(arg);
                break;
            case "scene":
                UnityEngine.SceneManagement.SceneManager.LoadScene(arg);
                Engine.RunFrame();
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("commands: click NAME, wait SECONDS, show, drag DX DY [NAME], scene NAME, quit");
                break;
        }
        return true;
    }

    /// <summary>Taps the active object of that name as NGUI does: OnClick, then its UIButton's onClick handlers.
    /// With no object of that name, the first active one that shows NAME (its label's text or its sprite)
    /// and takes taps: the cells that lists clone from one prefab, which share a name.</summary>
    public static bool Click(string name)
    {
        GameObject target = GameObject.Find(name) ?? Engine.AllObjects().FirstOrDefault(o => o.activeInHierarchy && Shows(o, name) && TakesTaps(o));
        if (target == null)
            return false;
        // The loading screen lies over everything while a scene loads: the tap lands on it.
        if (Engine.AllObjects().Any(o => o.activeInHierarchy && o.GetComponent<LoadingPanelView>() != null))
        {
            Console.WriteLine("the loading screen covers " + name);
            Engine.RunFrame();
            return true;
        }
        target.SendMessage("OnClick");
        UIButton button = target.GetComponent<UIButton>();
        if (button != null)
            EventDelegate.Execute(button.onClick);
        Engine.RunFrame();
        return true;
    }

    static bool Shows(GameObject go, string text)
    {
        UILabel label = go.GetComponent<UILabel>();
        UISprite sprite = go.GetComponent<UISprite>();
        return (label != null && label.text == text) || (sprite != null && sprite.spriteName == text);
    }

    static bool TakesTaps(GameObject go)
    {
        return go.GetComponent<UIButton>() != null || go.GetComponents<MonoBehaviour>().Any(c => c.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null);
    }

    /// <summary>Drags a finger (the left mouse button) from the screen's centre by DX, DY pixels, then prints where the cameras stand.
    /// With NAME, the finger starts on that active object, which NGUI sends OnPress and OnDrag (a swipe on the map).</summary>
    public static void Drag(string arg)
    {
        string[] d = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var delta = new Vector2(float.Parse(d[0], CultureInfo.InvariantCulture), float.Parse(d[1], CultureInfo.InvariantCulture));
        GameObject target = d.Length > 2 ? GameObject.Find(d[2]) : null;
        if (d.Length > 2 && target == null)
            Console.WriteLine("no active object named " + d[2]);
        Input.mousePosition = new Vector3(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2);
        Input.buttonHeld[0] = Input.buttonDown[0] = true;
        target?.SendMessage("OnPress", true);
        Engine.RunFrame();
        Input.buttonDown[0] = false;
        Input.mousePosition += (Vector3)delta;
        target?.SendMessage("OnDrag", delta);
        Engine.RunFrame();
        Input.buttonHeld[0] = false;
        Input.buttonUp[0] = true;
        target?.SendMessage("OnPress", false);
        Engine.RunFrame();
        Input.buttonUp[0] = false;
        foreach (Camera camera in Camera.allCameras)
            Console.WriteLine(camera.name + " at " + camera.transform.position);
    }

    /// <summary>The screen: the active objects with their labels' and text meshes' texts and sprites.</summary>
    public static string Screen()
    {
        var text = new System.Text.StringBuilder();
        foreach (GameObject go in Engine.AllObjects().Where(o => o.transform.parent == null).SelectMany(Tree).Where(o => o.activeInHierarchy))
        {
            string shown = "";
            UILabel label = go.GetComponent<UILabel>();
            if (label != null && !string.IsNullOrEmpty(label.text))
                shown += " \"" + label.text + "\"";
            UISprite sprite = go.GetComponent<UISprite>();
            if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
                shown += " [" + sprite.spriteName + "]";
            TextMesh mesh = go.GetComponent<TextMesh>();
            if (mesh != null && !string.IsNullOrEmpty(mesh.text))
                shown += " \"" + mesh.text + "\"";
            if (shown.Length > 0 || go.GetComponent<UIButton>() != null)
                text.AppendLine(Path(go.transform) + shown);
        }
        return text.ToString();
    }

    /// <summary>The object and all below it, depth first.</summary>
    static System.Collections.Generic.IEnumerable<GameObject> Tree(GameObject go)
    {
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
            foreach (GameObject child in Tree(go.transform.GetChild(i).gameObject))
                yield return child;
    }

    static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
