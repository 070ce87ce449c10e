/*
 * These tests drive Play in the same way but aim at the edge rules: stopping and push-out at
 * walls, which held key wins, items the boy cannot take, refused placements, burning matches, the
 * scared state, cooldowns and the warning fade. Positions follow from the starts, (-5.5, -2.5) for
 * the boy and (6.5, -0.5) for the dog, and a speed of one unit per second.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the gameplay rests on.</summary>
public class RuleTests
{
    [Fact]
    public void CharactersStopFlushAtWallsAndSlideRoundAClippedCorner()
    {
        Play.Game();
        Play.Hold(KeyCode.RightArrow, 1);
        // From 6.5 the dog would reach 7.5 in a second, but it stops at 7 against the wall.
        Play.At(7, -0.5f, Scenes.dog);
        Play.Hold(KeyCode.LeftArrow, 0.5f);
        Play.Hold(KeyCode.D, 3);
        Input.Press(KeyCode.W);
        Play.Wait(2);
        Input.Press(KeyCode.UpArrow);
        Play.Wait(3.2f);
        Play.At(-2.5f, 2.5f, Scenes.boy);
        Play.At(6.5f, 2.5f, Scenes.dog);

        // Up and left along the bottom of the chair and the bed, round their left corners.
        Input.Press(KeyCode.A);
        Input.Press(KeyCode.LeftArrow);
        Play.Wait(1.5f);
        Assert.True(Scenes.boy.transform.position.y > 2.6f);
        // The two stood 9 apart in x at the same y, so identical sliding keeps the dog at exactly
        // the boy's position plus (9, 0).
        Play.At(Scenes.boy.transform.position.x + 9, Scenes.boy.transform.position.y, Scenes.dog);
    }

    [Fact]
    public void CharactersOverlappingWallsArePushedOut()
    {
        Play.Game();
        Input.Press(KeyCode.A);
        Input.Press(KeyCode.UpArrow);
        Play.Wait(1.7f);
        Input.Release(KeyCode.A);
        Play.Release(KeyCode.UpArrow);
        Play.Hold(KeyCode.W, 0.2f);
        Play.Hold(KeyCode.LeftArrow, 0.3f);

        // The narrower box puts the side walls 0.2 into each, then the lower one the top and bottom walls.
        Inspector.Set(Scenes.level, ("halfWidth", 7));
        Engine.Step();
        // Before the change the boy is at (-7.2, -2.3) and the dog at (6.2, 1.2); halfWidth 7 puts
        // the walls' inner faces at -7.5 and 6.5, so they are pushed out 0.2 to x -7 and 6.
        Play.At(-7, -2.3f, Scenes.boy);
        Play.At(6, 1.2f, Scenes.dog);
        Inspector.Set(Scenes.level, ("halfHeight", 2));
        Engine.Step();
        // halfHeight 2 moves the inner faces to 1.5 and -2.5, so y 1.2 and -2.3 are pushed to 1
        // and -2.
        Play.At(-7, -2, Scenes.boy);
        Play.At(6, 1, Scenes.dog);
    }

    [Fact]
    public void TheLastPressedKeyStillHeldWinsAndDiagonalsAreNormalised()
    {
        Play.Game();
        Input.Press(KeyCode.A);
        Input.Press(KeyCode.LeftArrow);
        Play.Wait(0.5f);
        Input.Press(KeyCode.D);
        Input.Press(KeyCode.RightArrow);
        Play.Wait(0.5f);
        Play.At(-5.5f, -2.5f, Scenes.boy);
        Play.At(6.5f, -0.5f, Scenes.dog);
        Input.Release(KeyCode.D);
        Input.Release(KeyCode.RightArrow);
        Play.Wait(0.5f);
        Play.At(-6, -2.5f, Scenes.boy);
        Play.At(6, -0.5f, Scenes.dog);

        Input.Press(KeyCode.W);
        Input.Press(KeyCode.DownArrow);
        Play.Wait(1);
        // A diagonal is normalised, so one second moves each character √½ ≈ 0.7071 along both axes
        // rather than a full unit.
        Play.At(-6.7071f, -1.7929f, Scenes.boy);
        Play.At(5.2929f, -1.2071f, Scenes.dog);
    }

    [Fact]
    public void TheBoyLeavesGrandmasThingsWhereTheyAre()
    {
        Play.Game();
        Play.Hold(KeyCode.D, 3);
        Play.Hold(KeyCode.W, 2);
        Assert.Same(Scenes.items[2], Scenes.boy.ScannedItem);
        Play.Tap(KeyCode.E);
        Play.Hold(KeyCode.S, 1);
        Play.At(-2.5f, 0.5f, Scenes.items[2]);
        Assert.Equal("", Scenes.boyNotice.text);
    }

    [Fact]
    public void FurnitureRefusesTheWrongItemAndTheDogDropsItOnTheGrid()
    {
        Play.Game();
        Play.Tap(KeyCode.Slash);
        Play.Hold(KeyCode.LeftArrow, 3);
        Play.Hold(KeyCode.UpArrow, 3.2f);
        Play.Tap(KeyCode.Slash);
        Play.Hold(KeyCode.DownArrow, 0.3f);
        // Facing the wrong furniture, the dog puts the glasses down on its own cell at (3.5, 2.5)
        // instead, and only the drop clip plays.
        Play.At(3.5f, 2.5f, Scenes.items[5]);
        Assert.Contains("dropItemClip", Play.Clips());
        Assert.DoesNotContain("furnitureClip", Play.Clips());
        Assert.All(Scenes.quests, quest => Assert.Equal(Color.white, quest.color));

        // Facing nothing, the glasses go down on the cell the dog stands on.
        Play.Tap(KeyCode.Slash);
        Play.Hold(KeyCode.DownArrow, 0.4f);
        Play.At(3.5f, 1.8f, Scenes.items[5]);
        Play.Tap(KeyCode.Slash);
        Play.Hold(KeyCode.UpArrow, 0.2f);
        // Carried down to y 1.8 and dropped, the glasses snap to the cell centre 1.5 and stay
        // there as the dog walks back up.
        Play.At(3.5f, 1.5f, Scenes.items[5]);
    }

    [Fact]
    public void MatchesShrinkBurnOutAndAreDestroyed()
    {
        Play.Game();
        Play.Tap(KeyCode.A);
        Play.Tap(KeyCode.E);
        Assert.Equal("You used matches", Scenes.boyNotice.text);
        Assert.Contains("matchesClip", Play.Clips());
        Assert.InRange(Reach(), 7.9f, 8.1f);
        Play.Wait(15);
        // The flame's reach shrinks from about 8 to 5.5 in 15 s; 15 s later the light is out and
        // the matches are destroyed.
        Assert.InRange(Reach(), 5.35f, 5.65f);
        Play.Wait(15);
        Assert.False(Scenes.light.enabled);
        Assert.False(Scenes.items[0]);
    }

    static float Reach()
    {
        return Scenes.lightMesh.mesh.vertices.Max(vertex => vertex.magnitude);
    }

    [Fact]
    public void AScaredBoyNeitherMovesNorActsForThreeSeconds()
    {
        Play.Game();
        Play.Hold(KeyCode.LeftArrow, 2);
        Input.Press(KeyCode.W);
        Play.Tap(KeyCode.Period);
        Input.Release(KeyCode.W);
        Play.Hold(KeyCode.D, 1);
        Play.Tap(KeyCode.E);
        // The 0.02 in y is the one frame W moved the boy before the bark; while he is scared, D
        // and E do nothing.
        Play.At(-5.5f, -2.48f, Scenes.boy);
        Assert.False(Scenes.light.enabled);

        Play.Wait(2);
        Play.Tap(KeyCode.E);
        Assert.True(Scenes.light.enabled);
        Play.Hold(KeyCode.D, 0.5f);
        Play.At(-5, -2.48f, Scenes.boy);
    }

    [Fact]
    public void BarkAndSprintCoolDownForTenSeconds()
    {
        Play.Game();
        Play.Tap(KeyCode.Period);
        // From its start the dog's bark does not scare the boy, yet it still plays and starts the
        // bark cooldown that shows 9.9 below.
        Assert.Equal("", Scenes.boyNotice.text);
        Play.Tap(KeyCode.Comma);
        Play.Tap(KeyCode.Comma);
        Assert.Equal("Sprint cooldown 10.0", Scenes.dogNotice.text);
        Assert.Contains("clipOnCooldown", Play.Clips());
        Play.Tap(KeyCode.Period);
        Assert.Contains(" cooldown 9.9", Scenes.dogNotice.text);
        Assert.Single(Play.Clips(), "clipBark");

        Play.Wait(10);
        Play.Tap(KeyCode.Comma);
        Play.Tap(KeyCode.Period);
        Assert.Equal(2, Play.Clips().Count(clip => clip == "sprintStart"));
        Assert.Equal(2, Play.Clips().Count(clip => clip == "clipBark"));
    }

    [Fact]
    public void TheWarningLayerFadesInAndOutOverHalfASecond()
    {
        Play.Game();
        AudioSource warning = Play.Sources()[1];
        Scenes.dog.transform.position = new Vector3(-1.5f, -2.5f, 0);
        Play.Wait(0.26f);
        // Set four units from the boy, the dog fades the warning layer in; 0.48 on the way in and
        // 0.52 after the dog leaves mirror each other.
        Assert.Equal(0.48f, warning.volume, 0.001f);
        Play.Wait(0.3f);
        Assert.Equal(1, warning.volume);
        Scenes.dog.transform.position = new Vector3(6.5f, -0.5f, 0);
        Play.Wait(0.26f);
        Assert.Equal(0.52f, warning.volume, 0.001f);
    }
}
