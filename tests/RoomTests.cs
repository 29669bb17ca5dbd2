/*
 * xUnit tests drive a new Room with the same text commands the console host reads and check
 * substrings of the report that Run returns, at times reading components, Input or Application
 * directly. Room's constructor resets the Engine's objects, time and quit flag, so each test
 * begins from a freshly built scene with the player landed. Expected positions and timings come
 * from the scene's scripts at 60 frames per second, so the numbers here pin down their behaviour.
 */
using UnityEngine;
using Xunit;

public class RoomTests
{
    /// <summary>
    /// Runs each command in turn, discarding the reports, and returns the room for a final Run to
    /// check.
    /// </summary>
    static Room Play(params string[] commands)
    {
        Room room = new Room();
        foreach (string command in commands)
        {
            room.Run(command);
        }
        return room;
    }

    [Fact]
    public void WalkingTurnsAndStopsInsideTheDeadzone()
    {
        Room room = new Room();
        // The Runs share one room, so each expected position follows on from the last command's.
        Assert.Contains("player 2.42,0.00 grounded True walking True facing right", room.Run("walk 1 30"));
        Assert.Contains("player 2.08,0.00 grounded True walking True facing left", room.Run("walk -1 6"));
        Assert.Contains("player 2.00,0.00 grounded True walking False facing left", room.Run("walk 0.1 6"));
    }

    [Fact]
    public void JumpSteersCappedInTheAirLandsAndRepeatsWhileHeld()
    {
        Room room = new Room();
        room.Run("jump");
        Assert.Contains("0.48 grounded False", room.Run("walk 1 3"));
        // The same body is read after each Run, giving the velocity that the last frame left.
        Rigidbody2D body = room.player.GetComponent<Rigidbody2D>();
        Assert.Equal(1.5f, body.velocity.x, 3);
        room.Run("walk 1 20");
        Assert.Equal(5f, body.velocity.x, 3);
        Assert.Contains(",0.00 grounded True", room.Run("wait 1"));
        // Added straight to held, Jump stays held through all 72 frames of wait 1.2, since Run
        // clears it only afterwards.
        Input.held.Add("Jump");
        Assert.Contains("grounded False", room.Run("wait 1.2"));
    }

    [Fact]
    public void CameraFollowsWithItsYOffset()
    {
        // wait 5 is 300 frames without input after a 60-frame walk.
        Assert.Contains("camera 5.00,2.00", Play("walk 1 60").Run("wait 5"));
    }

    [Fact]
    public void BackgroundMovesAgainstTheCameraAtHalfItsSpeed()
    {
        Assert.Contains("camera 5.00,2.00 size 5 | bg -2.50", Play("walk 1 60").Run("wait 5"));
    }

    [Fact]
    public void TextsShowInOrder()
    {
        Room room = new Room();
        Assert.Contains("text 1", room.Run("walk 1 48"));
        Assert.Contains("text 2", room.Run("walk 1 48"));
        Assert.Contains("text 3", room.Run("walk 1 48"));
    }

    [Fact]
    public void TextTriggerReachedOutOfOrderWaitsForItsTurn()
    {
        Room room = Play("walk 1 30", "jump", "walk 1 50");
        string landed = room.Run("wait 0.5");
        Assert.Contains("player 7.21,0.00 grounded True", landed);
        Assert.Contains("text 0", landed);
        Assert.Contains("text 1", room.Run("walk -1 40"));
        Assert.Contains("text 2", room.Run("walk 1 48"));
    }

    [Fact]
    public void SwitchTurnsTheLightsOn()
    {
        Room room = Play("walk 1 192");
        Assert.Contains("lamp yellow | flashlight off", room.Run("submit"));
        Assert.Equal(Color.white, room.lvl.picture.color);
        Assert.True(GameObject.FindGameObjectsWithTag("lightswitch")[0].GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void SubmitAwayFromTheSwitchAndThePictureBeforeTheLightsDoNothing()
    {
        Room room = new Room();
        Assert.Contains("TV static | audio silent", room.Run("walk 1 240"));
        Assert.Contains("lamp dim | flashlight on", room.Run("submit"));
    }

    [Fact]
    public void ContactOtherThanTheFloorLeavesTheStandingPlayerAbleToJump()
    {
        Room room = new Room();
        // Sent directly, not through Physics, so the touching set and the floor state are
        // unaffected.
        room.player.SendMessage("OnCollisionEnter2D", new Collision2D { transform = room.lvl.lamp.transform });
        room.Run("jump");
        Assert.Contains("0.48 grounded False", room.Run("walk 0 3"));
    }

    [Fact]
    public void PictureAfterTheLightsPlaysTheEndingOnceTheClickEndsAndQuits()
    {
        Room room = Play("walk 1 192", "submit");
        Assert.Contains("player 19.08,0.00 grounded True walking False", room.Run("walk 1 38"));
        Assert.False(room.lvl.picture.GetComponent<AudioSource>().isPlaying);
        // wait 0.9 runs 54 frames; the full line checks every part of the report at once.
        Assert.Contains("player 19.08,0.00 grounded True walking False facing right | camera 18.98,2.00 size 5 | bg -9.49 | text 3 | lamp yellow | flashlight off | TV Billy | audio playing", room.Run("wait 0.9"));
        Assert.Contains("text none", room.Run("wait 0.2"));
        Assert.Contains("camera 23.20,3.30 size 20", room.Run("wait 3.3"));
        Assert.Contains("size 10", room.Run("wait 2.7"));
        // The space after 1 keeps size 10 or other longer numbers from matching.
        Assert.Contains("size 1 ", room.Run("wait 20"));
        Assert.True(Application.hasQuit);
    }
}
