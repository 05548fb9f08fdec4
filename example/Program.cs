/*
 * Drives the game without a screen. Boot registers the scene builders and runs one frame, and at
 * the end of that frame the scene manager builds the Game scene. Main then passes each line of
 * standard input to Step and prints what Step returns. Step turns the line into held keys or a
 * click, advances the frames and describes the result through Screen, which reads the objects that
 * Scenes keeps in static properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using RENDAREL.Controller;
using RENDAREL.Item;
using RENDAREL.UIElement;

// Does the engine's part: loads the scenes, reads each frame's keys from standard input, runs the
// frame loop and prints a line of text in place of the screen.
public static class Program
{
    public static void Main()
    {
        Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Step(line));
        }
    }

    public static void Boot()
    {
        Scenes.Register();
        SceneManager.LoadScene("Game");
        // LoadScene only queues the name, and the scene is built at the end of this frame. Its
        // scripts are therefore awake after Boot but first get Start in the first frame of the
        // first Step.
        Engine.Frame();
    }

    // One input line: "[count] KEY KEY ...", "click NAME" or "click restart".
    public static string Step(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A leading number sets the frame count: "3 r" gives frames = 3 and keys [R]. A count of
        // zero or less runs no frame, and words that do not parse as a KeyCode name are dropped.
        int frames = 1;
        if (words.Length > 0 && words[0] == "click")
        {
            Click(string.Join(" ", words.Skip(1)));
            // A click line holds no keys and runs exactly one frame after the click has been
            // handled.
            words = new string[0];
        }
        else if (words.Length > 0 && int.TryParse(words[0], out int count))
        {
            frames = count;
            words = words.Skip(1).ToArray();
        }
        var keys = new List<KeyCode>();
        foreach (string word in words)
        {
            if (Enum.TryParse(word, true, out KeyCode key))
            {
                keys.Add(key);
            }
        }
        Input.Hold(keys);
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
        return Screen();
    }

    private static void Click(string name)
    {
        if (name == "restart")
        {
            // RestartButton is set only by BuildWin, so this line needs the Win scene to have been
            // built at least once.
            Scenes.RestartButton.LoadScene("Game");
            return;
        }
        // A name that is not in the bag finds no item, so nothing is clicked, but the frame still
        // runs.
        BagItems().FirstOrDefault(item => item.itemInformation.objectName == name)?.OnPointerClick(new PointerEventData());
    }

    /// <summary>
    /// Reads the holder's direct children in order, so the bag is printed in the children's order.
    /// </summary>
    private static IEnumerable<BagItem> BagItems() => BagController.Instance.bagItemHolder.Cast<Transform>().Select(child => child.GetComponent<BagItem>());

    public static string Screen()
    {
        string scene = SceneManager.GetActiveScene().name;
        var parts = new List<string> { $"{scene} frame {Time.frameCount}" };
        if (scene == "Game")
        {
            Transform player = Scenes.Player.transform;
            // Facing comes from the sign of the x scale: a scale of -1 prints left, and any other
            // value prints right.
            parts.Add($"player {player.position} {(player.localScale.x < 0 ? "left" : "right")} "
                + $"{Scenes.Player.animator.state} order {Scenes.Player.playerSpriteRenderer.sortingOrder}"
                + (Scenes.Player.exclamationpoint.enabled ? " !" : "") + (Scenes.Player.accessingIndicator.enabled ? " ?" : ""));
            if (Textbox.Instance.animator.state == "OpenTextBox")
            {
                parts.Add($"text \"{Textbox.Instance.textElement.text}\"");
            }
            // A selected item is marked with a star, as in bag [head*, shaft].
            parts.Add($"bag [{string.Join(", ", BagItems().Select(item => item.itemInformation.objectName + (item.selectedIndicator.enabled ? "*" : "")))}]");
            parts.Add($"camera {Camera.main.transform.position.x:0.00} {Camera.main.backgroundColor}");
            parts.Add($"rail {Scenes.Rail.transform.position.x:0.00}");
        }
        // This part is added for every scene, not only for Game.
        AudioSource music = MusicController.Instance.audioSource;
        parts.Add($"music {(music.isPlaying ? "on" : "off")} {music.volume:0.00}");
        return string.Join(" | ", parts);
    }
}
