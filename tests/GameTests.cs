/*
 * Each test boots the game and drives it one frame at a time by feeding text lines to
 * Program.Step, the same lines a user types. Each line names a frame count and the keys held, so
 * "20 d" holds D for 20 frames and "" runs one frame with no keys. Run returns the last screen
 * text. Heard drains the captured console, so that sound and particle lines can be matched per
 * step. At finds a scene object by probing a point on one layer. The game's statics survive
 * between tests, so the constructor resets them before every test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using RENDAREL;
using RENDAREL.Controller;
using RENDAREL.Item;
using RENDAREL.Sound;
using RENDAREL.UIElement;
using Xunit;

// Each test starts the game anew and drives the start's scenes with the start's own input lines.
public class GameTests
{
    /// <summary>
    /// Collects everything the game writes, including its "[sound]" and "[particles]" lines, until
    /// Heard clears it.
    /// </summary>
    private readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test. The output is
    /// redirected before Boot so that anything written while booting is captured too.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(output);
        Engine.Reset();
        // The effects player's static instance would outlive the reset, as it outlives a scene load.
        typeof(Singleton<SfxController>).GetProperty("Instance").SetValue(null, null);
        Program.Boot();
    }

    /// <summary>
    /// Gives null when no line is passed. Otherwise it gives only the screen after the last line;
    /// earlier screens are discarded.
    /// </summary>
    private static string Run(params string[] lines)
    {
        string screen = null;
        foreach (string line in lines)
        {
            screen = Program.Step(line);
        }
        return screen;
    }

    /// <summary>
    /// Clearing the builder after reading means the next call sees only output written since this
    /// one.
    /// </summary>
    private string Heard()
    {
        string heard = output.ToString();
        output.GetStringBuilder().Clear();
        return heard;
    }

    /// <summary>
    /// Probes a 0.1-radius circle at height 0.5 with the mask for one layer; layer 8, for example,
    /// gives 1 &lt;&lt; 8 = 256.
    /// </summary>
    private static T At<T>(float x, int layer) => Physics2D.OverlapCircle(new Vector2(x, 0.5f), 0.1f, 1 << layer).GetComponent<T>();

    /// <summary>
    /// The walk line moves the player, "e" opens the text, "3" waits three frames, the second "e"
    /// closes it, and "" releases the key so a later "e" counts as a fresh press.
    /// </summary>
    private static void Examine(string walk) => Run(walk, "e", "3", "e", "");

    [Fact]
    public void WalkMovesAtOneSpeedFacesTheLastWayAndWaitsForTheTextbox()
    {
        Transform player = Scenes.Player.transform;
        // At 0.02 s a frame, 20 frames last 0.4 s, so reaching x = 2 means a speed of 5.
        Run("20 rightarrow");
        Assert.Equal(2f, player.position.x, 3);
        Assert.Equal(Scenes.Player.speed, Scenes.Player.body.velocity.x);
        Assert.Equal("PlayerWalk", Scenes.Player.animator.state);
        // Only the frame that opens the text moves the player, giving 2 + 5 × 0.02 = 2.1. The five
        // frames after it leave the player in place.
        Run("e d", "5 d");
        Assert.Equal(2.1f, player.position.x, 3);
        Run("e", "", "10 a w");
        // Diagonal speed is also 5, so 10 frames cover 1 unit, split as 0.7071 on each axis.
        Assert.Equal(2.1f - 0.7071f, player.position.x, 3);
        Assert.Equal(0.7071f, player.position.y, 3);
        Assert.Equal(-1f, player.localScale.x);
        Run("w", "");
        // Holding only W leaves the scale at -1: vertical movement keeps the last horizontal
        // facing.
        Assert.Equal(-1f, player.localScale.x);
        Assert.Equal("PlayerIdle", Scenes.Player.animator.state);
    }

    [Fact]
    public void CameraFollowsThePlayersXAndTheRailJumpsNearIt()
    {
        Run("10 d w", "");
        Transform camera = Camera.main.transform;
        Assert.Equal(Scenes.Player.transform.position.x, camera.position.x);
        Assert.Equal(0f, camera.position.y);
        var railX = new HashSet<float>();
        for (int i = 0; i < 50; i++)
        {
            Run("");
            Vector3 rail = Scenes.Rail.transform.position;
            Assert.InRange(rail.x - camera.position.x, -14f, 14f);
            Assert.Equal(-2f, rail.y);
            railX.Add(rail.x);
        }
        // A rail that stayed put, or moved only now and then, would yield few distinct x values in
        // 50 frames.
        Assert.True(railX.Count > 25);
    }

    [Fact]
    public void LowerSpritesDrawInFrontAndStaticOnesKeepTheirOrder()
    {
        Run("7 s", "");
        // Seven frames down reach y = -0.7, so the sorting order is 70.
        int order = -(int)(Scenes.Player.transform.position.y * 100);
        Assert.True(order > 0);
        Assert.Equal(order, Scenes.Player.playerSpriteRenderer.sortingOrder);
        Assert.Equal(order, Scenes.Player.exclamationpoint.sortingOrder);
        Item statue = At<Item>(6, Scenes.SearchableLayer);
        statue.transform.position = new Vector3(6, -3);
        Run("");
        // At y = -3 the formula would give 300; -50 shows that the statue's order is not
        // recomputed.
        Assert.Equal(-50, statue.GetComponent<SpriteRenderer>().sortingOrder);
    }

    [Fact]
    public void ExaminingShowsEachTextInTurnThenNoMore()
    {
        Assert.Contains("!", Run("40 d"));
        Heard();
        Assert.Contains("text \"The shaft of a key.\"", Run("e"));
        // "The shaft of a key." has 19 characters, and the box is 8 pixels per character, so its
        // width is 152.
        Assert.Equal(8 * 19, Textbox.Instance.rect.sizeDelta.x);
        Assert.Matches(@"\[sound\] shaft .*\n\[sound\] open ", Heard());
        Assert.DoesNotContain("text", Run("3", "space"));
        Assert.Contains("[sound] close", Heard());
        Assert.Contains("text \"Nothing else in the drawer.\"", Run("", "e"));
        // The drawer has two texts. A third examination shows no text and clears the "!" prompt.
        string screen = Run("3", "e", "", "e");
        Assert.DoesNotContain("text", screen);
        Assert.DoesNotContain("!", screen);
        Item leaf = At<Item>(8, Scenes.SearchableLayer);
        // Forty more frames right reach x = 8, the leaf, which disappears once examined.
        Examine("40 d");
        Assert.False(leaf.gameObject.activeInHierarchy);
    }

    [Fact]
    public void FirstExaminationPutsTheItemInTheBagOnceSizedInPixels()
    {
        Examine("40 d");
        // Examining the same drawer again, and then the statue at x = 6, adds nothing, so the bag
        // holds a single icon.
        Examine("");
        Examine("20 d");
        Assert.Contains("bag [shaft]", Program.Screen());
        BagItem icon = BagController.Instance.bagItemHolder.Cast<Transform>().Single().GetComponent<BagItem>();
        Assert.Equal(16f, icon.image.rectTransform.sizeDelta.x);
        Assert.Equal(24f, icon.image.rectTransform.sizeDelta.y);
    }

    [Fact]
    public void ClickingTwoItemsThatNameEachOtherCombinesThem()
    {
        Examine("20 d");
        Examine("20 d");
        // A trailing "*" marks a selected item.
        Assert.Contains("bag [head, shaft*]", Run("click shaft"));
        Assert.Contains("bag [key]", Run("click head"));
    }

    [Fact]
    public void ClickingASelectedItemDeselectsItAndAThirdPushesOutTheOlder()
    {
        Examine("20 d");
        Examine("20 d");
        Examine("40 d");
        Run("click head");
        Assert.Contains("bag [head, shaft, leaf]", Run("click head"));
        Run("click leaf");
        Assert.Contains("bag [head*, shaft, leaf*]", Run("click head"));
        // Head was selected after leaf, so clicking shaft combines it with head and drops the
        // older selection, leaf.
        Assert.Contains("bag [leaf, key]", Run("click shaft"));
    }

    [Fact]
    public void TheDoorRefusesWithoutTheKeyThenOpensWithIt()
    {
        BlockingObject door = At<BlockingObject>(10, Scenes.BlockableLayer);
        void TryDoor(string text, string sound, bool opens)
        {
            Heard();
            Assert.Contains($"text \"{text}\"", Run("e"));
            Assert.Contains($"[sound] {sound}", Heard());
            Run("3", "e", "");
            Assert.Equal(!opens, door.toBeTurnedOff[0].activeSelf);
            Assert.Equal(opens, door.toBeTurnedON[0].activeSelf);
        }
        // Keeps the game scene open after the door, so that the bag can be seen.
        door.toBeTurnedON[0].GetComponent<GameWinScript>().enabled = false;
        // 100 frames at 0.1 per frame reach the door at x = 10.
        Assert.Contains("?", Run("100 d"));
        TryDoor("The door is locked.", "denied", false);
        // From x = 10, walking 80 frames left reaches the head at x = 2, and then 20 right reaches
        // the shaft at x = 4.
        Examine("80 a");
        Examine("20 d");
        Run("click head", "click shaft", "60 d");
        TryDoor("The key turns.", "unlock", true);
        // The key is used up by the door.
        Assert.False(BagController.DoesBagContain(door.objectInformation.ItemNeeded));
        Assert.Contains("bag []", Program.Screen());
    }

    [Fact]
    public void TheWinObjectLoadsTheWinSceneWithFireworks()
    {
        At<BlockingObject>(10, Scenes.BlockableLayer).toBeTurnedON[0].SetActive(true);
        Run("");
        Assert.Equal("Win", SceneManager.GetActiveScene().name);
        var bursts = new List<int>();
        for (int frame = 0; frame < 150; frame++)
        {
            Heard();
            Run("");
            Match burst = Regex.Match(Heard(), @"\[sound\] (\w+) .*\n\[particles\] 20 at \((.+), (.+)\)");
            if (burst.Success)
            {
                bursts.Add(frame);
                Assert.Contains(burst.Groups[1].Value, new[] { "bang", "crackle", "whistle" });
                // Each burst must land within radius 5 of the origin; the extra 0.01 allows for
                // the two-decimal printing.
                Assert.InRange(Math.Sqrt(Math.Pow(double.Parse(burst.Groups[2].Value), 2) + Math.Pow(double.Parse(burst.Groups[3].Value), 2)), 0, 5.01);
            }
        }
        Assert.True(bursts.Count >= 3);
        for (int i = 1; i < bursts.Count; i++)
        {
            // 13 to 51 frames between bursts is about 0.26 s to 1.02 s.
            Assert.InRange(bursts[i] - bursts[i - 1], 13, 51);
        }
    }

    [Fact]
    public void PlayingAgainKeepsTheSoundPlayersAndHandsOverToTheNewScene()
    {
        MusicController music = MusicController.Instance;
        SfxController sfx = SfxController.Instance;
        Textbox textbox = Textbox.Instance;
        SceneManager.LoadScene("Win");
        Run("");
        Assert.StartsWith("Game", Run("r"));
        // The music and effects players survive the load, while the old textbox compares equal to
        // null and the new scene supplies its own.
        Assert.True(music == MusicController.Instance && music.audioSource.isPlaying);
        Assert.True(sfx == SfxController.Instance && sfx != null);
        Assert.True(textbox == null && Textbox.Instance != null);
        Examine("20 d");
        Assert.Contains("bag [head]", Program.Screen());
        SceneManager.LoadScene("Win");
        Run("");
        // Restarting from the win screen starts with an empty bag.
        Assert.Contains("bag []", Run("click restart"));
    }

    [Fact]
    public void MusicKeysToggleItAndChangeItsVolumeWithinRange()
    {
        AudioSource music = MusicController.Instance.audioSource;
        Assert.Contains("music off", Run("m"));
        Heard();
        // The blank line between presses releases the key. GetKeyDown fires only when a key was
        // not held the frame before.
        Assert.Contains("music on 0.50", Run("", "m"));
        Assert.Contains("[sound] music", Heard());
        Assert.Contains("music on 0.55", Run("pageup"));
        Assert.Contains("music on 0.50", Run("", "pagedown"));
        for (int i = 0; i < 12; i++)
        {
            Run("", "pageup");
        }
        // Twelve steps of 0.05 from 0.5 would pass 1.1, but the volume stops at 1.
        Assert.Equal(1f, music.volume);
    }

    [Fact]
    public void EffectsPlayRoundRobinAtTheSavedVolumeAndStop()
    {
        Run("");
        var clip = new AudioClip { name = "test" };
        // Sources are handed out in turn from index 1 up to 7, then wrap to 0, so there are eight
        // of them.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 0, 1 }, Enumerable.Range(0, 9).Select(i => SfxController.Play(clip)));
        AudioSource[] sources = SfxController.Instance.transform.Cast<Transform>().Select(t => t.GetComponent<AudioSource>()).ToArray();
        Assert.All(sources, source => Assert.True(source.isPlaying));
        SfxController.Stop(3);
        SfxController.Stop(8);
        // Stop(8) names no source and leaves all running, so only source 3 stops.
        Assert.Equal(7, sources.Count(source => source.isPlaying));
        SfxController.StopAll();
        Assert.DoesNotContain(sources, source => source.isPlaying);

        SfxController.SetVolumen(0.3f);
        Assert.Equal(0.3f, SfxController.GetVolumen());
        // A fresh process reads the volume set above, showing that the setting is kept between
        // runs.
        var start = new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true };
        using (Process next = Process.Start(start))
        {
            next.StandardInput.Write("20 d\ne\n");
            next.StandardInput.Close();
            string heard = next.StandardOutput.ReadToEnd();
            next.WaitForExit();
            // The volume is reset before the assertion, so a failure does not leave 0.3 saved for
            // later runs.
            SfxController.SetVolumen(1);
            Assert.Contains("[sound] head volume 0.30", heard);
        }
    }

    [Fact]
    public void TheBackgroundMovesThroughItsSchemesAndItsLinesStreamRight()
    {
        BackgroundController background = Camera.main.GetComponent<BackgroundController>();
        Run("");
        Color color = Camera.main.backgroundColor;
        var changes = new List<int>();
        for (int frame = 1; frame <= 500; frame++)
        {
            float[] before = background.lines.Select(line => line.transform.position.x).ToArray();
            Run("");
            for (int i = 0; i < before.Length; i++)
            {
                float x = background.lines[i].transform.position.x;
                // Each line moves right by 2 to 6 per frame, unless it has passed x = 42, in which
                // case it reappears somewhere within ±42.
                Assert.True(x - before[i] >= 1.99f && x - before[i] <= 6.01f || before[i] + 6.01f > 42 && x >= -42 && x <= 42);
            }
            if (!Camera.main.backgroundColor.Equals(color))
            {
                color = Camera.main.backgroundColor;
                // The colours alternate, starting with scheme 1, and every line takes a colour
                // from the new scheme.
                Assert.Equal(background.colorScheme[changes.Count % 2 == 0 ? 1 : 0].BackgroundColor, color);
                changes.Add(frame);
                Color[] elements = background.colorScheme.Single(scheme => scheme.BackgroundColor.Equals(color)).elementColors;
                Assert.All(background.lines, line => Assert.Contains(line.color, elements));
            }
        }
        // The first change comes near frame 100, two seconds in; later ones come 25 to 76 frames
        // apart.
        Assert.InRange(changes[0], 99, 101);
        for (int i = 1; i < changes.Count; i++)
        {
            Assert.InRange(changes[i] - changes[i - 1], 25, 76);
        }
    }

    [Fact]
    public void TheTextboxIgnoresCloseKeysInItsFirstTwoFrames()
    {
        Assert.Contains("text", Run("20 d", "e", "space", "e"));
        // The space and "e" pressed in the first two frames after opening leave the text up; this
        // later space closes it.
        Assert.DoesNotContain("text", Run("space"));
    }
}
