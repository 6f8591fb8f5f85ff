using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game as the example does: the scenes it builds, pad input, frames.
public static class Play
{
    public static void Menu()
    {
        foreach (var type in new[] { typeof(GameManager), typeof(Bear), typeof(Mimic), typeof(Slime) })
        {
            type.GetProperty("instance").SetValue(null, null);
        }
        Item.keys.Clear();
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Engine.Frame();
    }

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

    public static T Find<T>(string name) where T : Component => GameObject.all.Find(g => g.name == name).GetComponent<T>();
}
