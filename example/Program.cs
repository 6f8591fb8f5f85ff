// The start: the Unity stand-in's host. It builds the Menu, then reads pad commands from standard input.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Printed for an unknown first word and for any command whose arguments fail to parse.
/// </summary>
public static class Program
{
    private const string _usage = "commands: stick PAD X Y | press PAD BUTTON | release PAD BUTTON | wait FRAMES | show NAME";

    public static void Main()
    {
        // Builders must be registered before the first frame, because loading Menu looks its
        // builder up by name then.
        Scenes.Register();
        SceneManager.sceneLoaded += (_scene, _mode) => Console.WriteLine("scene " + _scene.name);
        // Only queues the load; the frame run next builds Menu and prints its scene line.
        SceneManager.LoadScene("Menu");
        Engine.Frame();

        string _line;
        while ((_line = Console.ReadLine()) != null)
        {
            string[] _words = _line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (_words.Length > 0 ? _words[0] : "")
                {
                    case "stick":
                        Scenes.Stick(int.Parse(_words[1]), float.Parse(_words[2]), float.Parse(_words[3]));
                        break;
                    case "press":
                    case "release":
                        // Button names match case-insensitively, so "press 1 a" holds pad 1's A;
                        // the first word alone picks down or up.
                        Scenes.Button(int.Parse(_words[1]), Enum.Parse<CButton>(_words[2], true), _words[0] == "press");
                        break;
                    case "wait":
                        // Runs that many frames; zero or a negative count runs none.
                        for (int _i = int.Parse(_words[1]); _i > 0; _i--) Engine.Frame();
                        break;
                    case "show":
                        Console.Write(Scenes.Show(_words[1]));
                        break;
                    case "":
                        break;
                    default:
                        Console.WriteLine(_usage);
                        break;
                }
            }
            catch (Exception _e) when (_e is FormatException || _e is IndexOutOfRangeException || _e is ArgumentException)
            {
                Console.WriteLine(_usage);
            }
        }
    }
}
