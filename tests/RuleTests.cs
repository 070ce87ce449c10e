using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void CharactersStopFlushAtWallsAndSlideRoundAClippedCorner()
    {
        Play.Game();
        Play.Hold(KeyCode.RightArrow, 1);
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
        Play.At(Scenes.boy.transform.position.x + 9, Scenes.boy.transform.position.y, Scenes.dog);
    }
}
