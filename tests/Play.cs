using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game as the example does: the scenes it builds, pad input, frames.
public static class Play
{
    // A new Menu; the GameManager, kept across scenes, goes first.
    public static void Menu()
    {
        // Clears the kept GameManager so the one built by the new Menu scene becomes the instance.
        // Otherwise an earlier test's manager and its picks would carry over.
        typeof(GameManager).GetProperty("instance").SetValue(null, null);
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        // One frame so the scene's objects start before a test reads them.
        Engine.Frame();
    }

    public static void ToSelect()
    {
        Menu();
        Tap(1, CButton.A);
        // About 100 frames let each fade finish before the next press.
        Frames(101);
        Tap(1, CButton.A);
        Frames(101);
    }

    // Pad 1 plays the Bear, pad 2 the Slime, pad 3 the Mimic, as the menu would hand them.
    public static void Gameplay()
    {
        Menu();
        // Set before Gameplay loads, as the menu would leave them.
        GameManager.instance.playerOneCharacter = "sack";
        GameManager.instance.playerTwoCharacter = "slime";
        GameManager.instance.playerThreeCharacter = "mimic";
        SceneManager.LoadScene("Gameplay");
        Engine.Frame();
    }

    public static string scene => SceneManager.GetActiveScene().name;

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    // Pressed for a frame, then released for a frame.
    public static void Tap(int pad, CButton button)
    {
        Scenes.Button(pad, button, true);
        Engine.Frame();
        Scenes.Button(pad, button, false);
        Engine.Frame();
    }

    // A menu pad's stick pushed for a frame (y > 0 rolls up), then the 1 s roll.
    public static void Roll(int pad, float y)
    {
        Scenes.Stick(pad, 0, y);
        Engine.Frame();
        Scenes.Stick(pad, 0, 0);
        // 51 frames cover the roll of about one second.
        Frames(51);
    }

    // Steers the pad's stick towards (x, y) until the character is there, or the frames run out.
    public static void WalkTo(int pad, Character who, float x, float y, int frames = 1000)
    {
        var target = new Vector3(x, y, 0);
        for (int i = 0; i < frames && Vector3.Distance(who.transform.position, target) > 0.01f; i++)
        {
            Vector3 way = target - who.transform.position;
            // Keeps the stick at length at most 1, scaling it down only inside one unit. A way of
            // (3, 4) gives push 0.2 and a stick of (0.6, -0.8). The loop only runs while more than
            // 0.01 away, so the magnitude is never zero here.
            float push = Math.Min(1, way.magnitude) / way.magnitude;
            // World y is sent to the stick negated.
            Scenes.Stick(pad, way.x * push, -way.y * push);
            Engine.Frame();
        }
        // Releases the stick and gives a frame so the character stops.
        Scenes.Stick(pad, 0, 0);
        Engine.Frame();
    }

    public static GameObject At(string path) => GameObject.all.Find(g => _Path(g) == path);

    public static T At<T>(string path) where T : Component => At(path).GetComponent<T>();

    private static string _Path(GameObject g) => g.transform.parent == null ? g.name : _Path(g.transform.parent.gameObject) + "/" + g.name;
}
