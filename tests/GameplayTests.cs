/*
 * Each test starts a fresh run through Play, which resets the engine and loads Menu or Game, then
 * drives it by pressing keys and stepping frames. It checks what a player would see or hear: scene
 * names, texts, alphas, positions, played clips and volumes. Play.Wait turns seconds into frames,
 * so timed values are checked with tolerances. The loaded objects are read through Scenes, and the
 * last test calls the Global helpers directly.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>One test for each thing the game does, from the menu's intro to its helpers.</summary>
public class GameplayTests
{
    [Fact]
    public void MenuIntroFadesTheTitleTypesTheDialogAndLoadsTheGame()
    {
        Play.Menu();
        Assert.Equal(new[] { "menuClip", "drivingClip" }, Play.Clips());
        Play.Tap(KeyCode.Return);
        Assert.Contains("startGameClip", Play.Clips());
        Play.Wait(0.48f);
        Assert.Equal(0.5f, Scenes.title.alpha, 0.03f);
        Play.Wait(1.5f);
        Assert.Equal(0, Scenes.title.alpha);

        Play.Wait(0.5f);
        const string first = "Mum, how long until we get to Grandma’s house?";
        Assert.True(Scenes.dialog.activeSelf);
        Assert.Equal("Found", Scenes.speaker.text);
        // With the typed text passed as the expected prefix, this passes only while the full line
        // begins with what is shown, so characters appear in order from the start.
        Assert.StartsWith(Scenes.line.text, first);
        // The line has 46 characters, so about 0.5 s in, between 9.2 and 13.8 of them are shown;
        // 1.6 s later the whole line is out.
        Assert.InRange(Scenes.line.text.Length, first.Length * 0.2f, first.Length * 0.3f);
        Play.Wait(1.6f);
        Assert.Equal(first, Scenes.line.text);

        Play.Wait(65);
        Assert.False(Scenes.car.activeSelf);
        Assert.False(Scenes.car.GetComponent<AudioSource>().isPlaying);
        Play.Wait(21.5f);
        Assert.False(Scenes.dialog.activeSelf);
        Assert.Equal("Menu", SceneManager.activeScene);
        Play.Wait(1);
        Assert.Equal("Game", SceneManager.activeScene);
        Assert.Contains("barkClip", Play.Clips());
        Assert.Contains("sprintClip", Play.Clips());
    }

    [Fact]
    public void LevelStartsWithTheKeptManagersAndCrossPlay()
    {
        Play.Menu();
        AudioManager audio = AudioManager.instance;
        GameManager game = GameManager.instance;
        Play.Tap(KeyCode.Return);
        Play.Tap(KeyCode.Return);
        // One more frame after the second Return is needed because the stub wakes newly added
        // behaviours on the following frame, not when they are added.
        Engine.Step();

        Assert.Equal("Game", SceneManager.activeScene);
        // Object's implicit bool is true only for objects not destroyed, so both managers survived
        // the scene change, and the Same checks show no fresh ones replaced them.
        Assert.True(audio && game);
        Assert.Same(audio, AudioManager.instance);
        Assert.Same(game, GameManager.instance);
        AudioSource[] layers = Play.Sources();
        Assert.Equal(new[] { "baseClip", "visionClip", "itemClip" }, layers.Select(source => source.clip.name));
        Assert.All(layers, source => Assert.True(source.isPlaying));
        Assert.Equal(new[] { 1f, 0f, 0f }, layers.Select(source => source.volume));

        // A second level after an ending starts the layers silent again.
        Scenes.dog.transform.position = new Vector3(-4.5f, -2.5f, 0);
        // The dog is put one cell right of the boy's start at (-5.5, -2.5), and 0.6 s lets the
        // warning layer, which fades over 0.5 s, reach full volume.
        Play.Wait(0.6f);
        Play.Tap(KeyCode.R);
        Play.Tap(KeyCode.Return);
        Play.Tap(KeyCode.Return);
        Play.Tap(KeyCode.Return);
        Engine.Step();
        // The sources captured before the restart are checked, which shows the kept layers are
        // reused and reset to 1, 0, 0 rather than left at their last volumes.
        Assert.Equal(new[] { 1f, 0f, 0f }, layers.Select(source => source.volume));
    }

    [Fact]
    public void BoyMovesTurnsAndFlipsHisSprites()
    {
        Play.Game();
        Input.Press(KeyCode.D);
        Play.Wait(1);
        Play.At(-4.5f, -2.5f, Scenes.boy);
        Assert.Equal(-90, Scenes.boy.FacingAngle, 0.01f);
        Assert.Equal("Boy Run Left", Scenes.boyAnimator.state);
        // Facing right at -90 degrees plays the left-running clip mirrored by a negative x scale;
        // the dog test shows scale 1 for a real left.
        Assert.Equal(-1, Scenes.boyAnimator.transform.localScale.x);
        Input.Release(KeyCode.D);
        Play.Wait(0.04f);
        Assert.Equal("Boy Idle Left", Scenes.boyAnimator.state);
    }

    [Fact]
    public void DogMovesWithTheArrowKeys()
    {
        Play.Game();
        Input.Press(KeyCode.LeftArrow);
        Play.Wait(1);
        Play.At(5.5f, -0.5f, Scenes.dog);
        Assert.Equal(90, Scenes.dog.FacingAngle, 0.01f);
        Assert.Equal("Dog Run Left", Scenes.dogAnimator.state);
        Assert.Equal(1, Scenes.dogAnimator.transform.localScale.x);
        Input.Release(KeyCode.LeftArrow);
        Play.Wait(0.04f);
        Assert.Equal("Dog Idle Left", Scenes.dogAnimator.state);
    }

    [Fact]
    public void BoyTakesTheFlashlightAndDropsItOnHisCell()
    {
        Play.Game();
        Play.Tap(KeyCode.E);
        Assert.Contains("flashLightClip", Play.Clips());
        Assert.Equal("You used flashlight", Scenes.boyNotice.text);
        Play.Wait(1.48f);
        Assert.Equal(0.5f, Scenes.boyNotice.color.a, 0.01f);
        Play.Hold(KeyCode.D, 0.8f);
        // While carried, the flashlight follows the boy exactly: 0.8 s of D at one unit per second
        // takes both from -5.5 to -4.7.
        Play.At(-4.7f, -2.5f, Scenes.items[1]);
        Play.Tap(KeyCode.E);
        // Dropping snaps to the cell centre, so -4.7 becomes -4.5, the same rounding SnapPosition
        // shows in the last test.
        Play.At(-4.5f, -2.5f, Scenes.items[1]);
    }

    [Fact]
    public void FlashlightLightsAConeThatStopsAtTheWall()
    {
        Play.Game();
        Play.Tap(KeyCode.E);
        // Every vertex after the apex lies between 60 and 120 degrees from the x axis, a 60-degree
        // cone pointing up before the boy has moved.
        Assert.All(Scenes.lightMesh.mesh.vertices.Skip(1), vertex => Assert.InRange(System.MathF.Atan2(vertex.y, vertex.x) * Mathf.Rad2Deg, 59.99f, 120.01f));
        Play.Hold(KeyCode.D, 0.3f);
        Assert.True(Scenes.light.enabled);
        Vector3[] lit = Scenes.lightMesh.mesh.vertices;
        Assert.Equal(0, lit[0].magnitude);
        Assert.Equal(10, lit.Max(vertex => vertex.magnitude), 0.001f);
        Assert.All(lit.Skip(1), vertex => Assert.InRange(System.MathF.Atan2(vertex.y, vertex.x) * Mathf.Rad2Deg, -30.01f, 30.01f));
        // The last edge, at -30 degrees, is cut short at distance 6 where the wall stops it, and 6
        // · sin 30° gives the asserted y of -3.
        Assert.Equal(-3, lit.Last().y, 0.001f);
        Assert.Equal(6, lit.Last().magnitude, 0.001f);
        Play.Tap(KeyCode.E);
        Assert.False(Scenes.light.enabled);
    }

    [Fact]
    public void DogPlacesTheGlassesOnTheBed()
    {
        Play.Game();
        AudioSource itemLayer = Play.Sources()[2];
        Play.Tap(KeyCode.Slash);
        Assert.Contains("pickItemClip", Play.Clips());
        Play.Wait(0.98f);
        // Carrying an item fades the item layer in, reaching half volume after about a second, and
        // placing it fades the layer back out at the same pace.
        Assert.Equal(0.5f, itemLayer.volume, 0.001f);
        Play.Hold(KeyCode.UpArrow, 3.2f);
        Assert.Equal(1, itemLayer.volume);
        Play.Tap(KeyCode.Slash);
        Play.At(6.5f, 3.5f, Scenes.items[5]);
        Assert.Contains("furnitureClip", Play.Clips());
        Assert.Equal(Color.green, Scenes.quests[0].color);
        Play.Wait(0.98f);
        Assert.Equal(0.5f, itemLayer.volume, 0.001f);
    }

    [Fact]
    public void BarkScaresTheBoyWhoDropsHisLight()
    {
        Play.Game();
        Play.Tap(KeyCode.E);
        // The dog first walks two units closer, because a bark from its starting cell leaves the
        // boy unscared, as the cooldown rule test shows.
        Play.Hold(KeyCode.LeftArrow, 2);
        Play.Tap(KeyCode.Period);
        Assert.Contains("clipBark", Play.Clips());
        Assert.Equal("You are scared by Lost", Scenes.boyNotice.text);
        Assert.False(Scenes.light.enabled);
        Play.At(-5.5f, -2.5f, Scenes.items[1]);
        Play.Wait(1);
        Play.Tap(KeyCode.Period);
        // Assert.Single with a value counts the matching entries, so the bark one second later
        // plays no clip and only shows a cooldown of 10 − 1 = 9.0.
        Assert.Single(Play.Clips(), "clipBark");
        Assert.Contains("cooldown 9.0", Scenes.dogNotice.text);
    }

    [Fact]
    public void SprintRaisesTheDogsSpeedForFiveSeconds()
    {
        Play.Game();
        Play.Tap(KeyCode.Comma);
        Assert.Contains("sprintStart", Play.Clips());
        Assert.StartsWith("Your movement speed has increased", Scenes.dogNotice.text);
        Play.Hold(KeyCode.LeftArrow, 1);
        // While sprinting, the dog covers 7 units in the held second, from 6.5 to -0.5; once the
        // sprint ends, the same hold moves it only 1.
        Play.At(-0.5f, -0.5f, Scenes.dog);
        Assert.Equal(0.653f, Scenes.dogNotice.color.a, 0.01f);
        Play.Wait(4);
        Assert.Contains("sprintEnd", Play.Clips());
        Play.Hold(KeyCode.LeftArrow, 1);
        Play.At(-1.5f, -0.5f, Scenes.dog);
        Play.Tap(KeyCode.Comma);
        Assert.Contains("clipOnCooldown", Play.Clips());
        // The cooldown runs from the sprint's start: about 1 + 4 + 1 s have passed, so 10 − 6.1
        // shows as 3.9.
        Assert.Equal("Sprint cooldown 3.9", Scenes.dogNotice.text);
    }

    [Fact]
    public void BoyCatchesTheDogAndHisEndingShows()
    {
        Play.Game();
        AudioSource[] layers = Play.Sources();
        Play.Tap(KeyCode.Comma);
        Play.Hold(KeyCode.LeftArrow, 1.5f);
        Play.Wait(0.5f);
        Assert.Equal(1, layers[1].volume);
        Play.Tap(KeyCode.R);
        Play.Tap(KeyCode.Return);
        Assert.False(Scenes.endings[0].activeSelf);

        Play.Hold(KeyCode.W, 1);
        // After a second walking up, the same key catches the dog: the boy's ending shows, every
        // layer stops and his win clip plays, all still in the Game scene.
        Play.Tap(KeyCode.R);
        Assert.True(Scenes.endings[0].activeSelf);
        Assert.False(Scenes.endings[1].activeSelf);
        Assert.All(layers, source => Assert.False(source.isPlaying));
        Assert.Contains("boyWinClip", Play.Clips());
        Play.Wait(0.98f);
        Assert.Equal(0.34f, Scenes.endingGroups[0].alpha, 0.01f);
        Assert.Equal("Game", SceneManager.activeScene);

        // The level started on its own, with no AudioManager kept from Menu, still ends.
        Play.Start("Game");
        Scenes.dog.transform.position = new Vector3(-4.5f, -2.5f, 0);
        Play.Tap(KeyCode.R);
        Assert.True(Scenes.endings[0].activeSelf);
    }

    [Fact]
    public void DogWinsWithThreeItemsPlacedAndReturnGoesBackToMenu()
    {
        Play.Game();
        AudioManager kept = AudioManager.instance;
        Play.Tap(KeyCode.Slash);
        Play.Hold(KeyCode.UpArrow, 3.2f);
        Play.Tap(KeyCode.Slash);
        // With the glasses already on the bed, the loop places items 4, 3 and 2 on furniture[item
        // - 2]; the ending is already showing when item 2 comes up, because the glasses, 4 and 3
        // make the three that win.
        foreach (int item in new[] { 4, 3, 2 })
        {
            Assert.Equal(item == 2, Scenes.endings[1].activeSelf);
            Play.Hold(KeyCode.LeftArrow, 3);
            Play.Hold(KeyCode.DownArrow, 1);
            Play.Tap(KeyCode.Slash);
            Play.Hold(KeyCode.UpArrow, 1.2f);
            Play.Tap(KeyCode.Slash);
            Play.At(Scenes.furniture[item - 2].transform.position.x, 3.5f, Scenes.items[item]);
        }
        Assert.All(Scenes.quests, quest => Assert.Equal(Color.green, quest.color));
        Assert.Contains("dogWinClip", Play.Clips());

        Play.Tap(KeyCode.Return);
        Assert.Equal("Menu", SceneManager.activeScene);
        Assert.Same(kept, AudioManager.instance);
        Assert.Same(kept, UnityEngine.Object.FindObjectsOfType<AudioManager>().Single());
        AudioSource music = Play.Sources()[0];
        Assert.Equal("menuClip", music.clip.name);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void CamerasSitOnTheirTargets()
    {
        Play.Game();
        Input.Press(KeyCode.W);
        Input.Press(KeyCode.LeftArrow);
        Play.Wait(0.5f);
        Assert.Equal(Scenes.boy.transform.position + new Vector3(0, 0, -10), Scenes.cameras[0].position);
        Assert.Equal(Scenes.dog.transform.position + new Vector3(0, 0, -10), Scenes.cameras[1].position);
        Assert.Equal(-2, Scenes.cameras[0].position.y, 0.001f);
    }

    [Fact]
    public void LevelWallsSurroundTheBox()
    {
        Play.Game();
        Inspector.Set(Scenes.level, ("halfWidth", 10), ("halfHeight", 6));
        // With halfWidth 10 and halfHeight 6, the top and right walls are centred at +6 and +10
        // and the bottom and left ones at -7 and -11; each is 1 thick and spans 20 or 12 around
        // -0.5.
        float[][] expected = { new[] { -0.5f, 6, 20, 1 }, new[] { -0.5f, -7, 20, 1 }, new[] { -11, -0.5f, 1, 12 }, new[] { 10, -0.5f, 1, 12 } };
        Assert.Equal(expected, Scenes.walls.Select(wall => new[] { wall.transform.position.x, wall.transform.position.y, wall.size.x, wall.size.y }));
    }

    [Fact]
    public void GlobalHelpersConvertAndPick()
    {
        Assert.Equal(new[] { 0f, -180, 90, -90 }, new[] { Global.Direction.Up, Global.Direction.Down, Global.Direction.Left, Global.Direction.Right }
            .Select(Global.DirectionToDegrees));
        Assert.Equal(90, Global.VectorToDegree(Vector2.left), 0.001f);
        Assert.Equal(-135, Global.VectorToDegree(new Vector2(1, -1)), 0.001f);
        Vector2 left = Global.DegreeToVector(90);
        Assert.Equal(-1, left.x, 0.001f);
        Assert.Equal(0, left.y, 0.001f);
        // Angles are wrapped by 360 toward zero, so 270 becomes -90 and -190 becomes 170.
        Assert.Equal(-90, Global.NormaliseAngle(270));
        Assert.Equal(170, Global.NormaliseAngle(-190));

        BoxCollider2D box = new GameObject("box").AddComponent<BoxCollider2D>();
        Assert.Equal(-1, Global.FindShortestHitDistance());
        Assert.Equal(-1, Global.FindShortestHitDistance(new RaycastHit2D { distance = 1 }));
        // Only hits with a live collider count, so the colliderless 0.5 is skipped and 1.5 is the
        // shortest; with none left, -1 comes back.
        Assert.Equal(1.5f, Global.FindShortestHitDistance(new RaycastHit2D { collider = box, distance = 2 },
            new RaycastHit2D { distance = 0.5f }, new RaycastHit2D { collider = box, distance = 1.5f }));

        Vector3 snapped = Global.SnapPosition(new Vector3(2.7f, -0.2f, 4));
        // Snapping floors x and y, adds 0.5 to reach the cell centre and zeroes z, so 2.7 gives
        // 2.5 and -0.2 gives -0.5.
        Assert.Equal((2.5f, -0.5f, 0f), (snapped.x, snapped.y, snapped.z));
        Color faded = Global.SetAlpha(Color.green, 0.25f);
        Assert.Equal(new Color(0, 1, 0, 0.25f), faded);
    }
}
