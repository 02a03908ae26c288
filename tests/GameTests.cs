/*
 * Plays the whole game as the program runs it, one fresh Play per test, disposed at the end, with
 * Screen, Level and Player read through using static Play. The tests follow the screens from the
 * preloader to the first level, then check the player's jump and roll, the jump pad, the chili,
 * both level ends, a failed level load, pausing, and the guide pausing music and sound cues. Input
 * is given through Mono.Press and the keyboard, and frames through Mono.Frame, play.Frames and
 * play.Until.
 */
using System.Collections.Generic;
using System.Linq;
using BelveRio.Core;
using Happy.Logic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using TestGame.Logic;
using Xunit;
using static Play;

/// <summary>What a player does in the game, run as the program runs it.</summary>
public class GameTests
{
    [Fact]
    public void Flow_PreloaderIntroStartMenuLoadingPageLevel()
    {
        using var play = new Play();
        var seen = new List<string> { Screen };
        // Note adds a screen only when it differs from the last one seen, so seen holds the
        // sequence of distinct screens, not one entry per frame.
        void Note() { if (seen.Last() != Screen) seen.Add(Screen); }
        play.Until(() => { Note(); return Screen == "StartScreen"; }, 25);

        Mono.Run(() =>
        {
            Mono.Press(Keys.A);
            // The start screen is updated at once with A held, so the choice is made within this
            // call.
            Global3dGame.ScreenManager.CurrentScreen.Update(Mono.Tick);
            Note();
        });
        play.Until(() => { Note(); return Screen == HappyGameScreen.ScreenName; });

        // LoadingScreen appears twice: before the asset preload and again before the level.
        Assert.Equal(new[] { "LoadingScreen", "AssetPreloadScreen", "Intro", "StartScreen", "LoadingScreen", HappyGameScreen.ScreenName }, seen);
        Assert.Equal("greenMeadows", HappyGlobals.CurrentLevelName);
    }

    [Fact]
    public void Player_JumpsOnlyAfterLanding_AndRollsWithTheStick()
    {
        using var play = new Play();
        play.Start();
        Mono.Run(() => { Mono.Press(Keys.A); Level.handlePlayerControl(); Mono.Frame(play.Game); });
        // The jump pressed before landing must not send the player up; a smaller Y is higher, as
        // the last check in this test shows.
        Assert.True(Player.Body.LinearVelocity.Y >= 0, "no jump in the air");

        play.Landed();
        float x = Player.Body.Position.X;
        Mono.Run(() =>
        {
            // Right is pressed and the controls read anew in each of the 30 frames.
            for (int i = 0; i < 30; i++) { Mono.Press(Keys.Right); Level.handlePlayerControl(); Mono.Frame(play.Game); }
        });
        Assert.True(Player.Body.Position.X > x + 0.3f);
        Assert.Equal(CharacterDirection.Right, Player.Direction);

        float y = Player.Body.Position.Y;
        Mono.Run(() => { Mono.Press(); Mono.Press(Keys.A); Level.handlePlayerControl(); });
        play.Frames(1);
        // After landing, A must move the player up by more than 0.05 within one frame.
        Assert.True(Player.Body.Position.Y < y - 0.05f);
    }

    [Fact]
    public void JumpPad_LaunchesThePlayerUp()
    {
        using var play = new Play();
        play.Start();
        play.Landed();
        play.PutPlayerAt(1887);
        play.Frames(2);
        // Two frames after being put on the pad the player is higher, with Y below 14.6.
        Assert.True(Player.Body.Position.Y < 14.6f);
    }

    [Fact]
    public void Chili_BoostsThePlayerPastWalkingSpeed()
    {
        using var play = new Play();
        play.Start();
        play.Landed();
        play.PutPlayerAt(6575, 5);
        // Checked right after the move, with no extra frames.
        Assert.True(Player.Body.LinearVelocity.X > PhysicsPlayerConstraints.MoveSpeed);
    }

    [Fact]
    public void LevelEnd_Unpaid_ShowsEndTrial()
    {
        using var play = new Play();
        play.Start();
        // This Play is not marked purchased, unlike the next test, so the level end leads to the
        // endTrial screen.
        play.PutPlayerAt(8375);
        play.Until(() => Screen == "endTrial");
    }

    [Fact]
    public void LevelEnd_Purchased_LoadsTheNextLevel_ThenTheCredits()
    {
        using var play = new Play(purchased: true);
        play.Start();
        play.Landed();
        play.PutPlayerAt(8375);
        play.Until(() => InLevel("sunnyHills"));
        // Read as soon as the next level is in, but asserted only after the credits; the player
        // starts the new level unable to jump.
        bool canJumpAtStart = Player.isEligibleForJump;

        play.Landed();
        play.PutPlayerAt(8875);
        play.Until(() => Screen == "end");
        Assert.False(canJumpAtStart);
    }

    [Fact]
    public void LevelLoadFailure_StaysOnTheLoadingPage_ShowingTheError()
    {
        using var play = new Play();
        play.Until(() => Screen == "Intro");
        Mono.Run(() =>
        {
            // A level whose scene path is missing, started directly after the intro.
            HappyGlobals.AddLevel(new BelveRio.ContentTypes.GameLevel { LevelName = "broken", ScenePath = "levels/missing" });
            ScreenManagerImplementation.StartLevel("broken");
        });
        play.Until(() => Level.IsFailure);
        play.Frames(3);
        // Three frames after the failure the game is still on the loading screen, showing the
        // error.
        Assert.Equal("LoadingScreen", Screen);
        Assert.StartsWith("Failed Loading Game Scene.", Level.ErrorMessage);
    }

    [Fact]
    public void Pause_StartToggles_AndAControllerDisconnectPauses()
    {
        using var play = new Play();
        play.Start();
        play.Landed();
        // Enter stands for Start, and updating the level once toggles the pause.
        Mono.Run(() => { Mono.Press(Keys.Enter); Level.Update(Mono.Tick); });
        Assert.True(HappyGameScreen.IsPaused);
        Mono.Run(() => Player.Body.LinearVelocity = new Microsoft.Xna.Framework.Vector2(3, 0));
        float x = Player.Body.Position.X;
        play.Frames(5);
        // The velocity set while paused does not move the player over five frames, so the physics
        // is not stepping.
        Assert.Equal(x, Player.Body.Position.X);

        Mono.Run(() => { Mono.Press(Keys.Enter); Level.Update(Mono.Tick); });
        Assert.False(HappyGameScreen.IsPaused);

        var pad = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(), new GamePadDPad());
        // The four-part constructor gives a connected pad and the default state a disconnected
        // one, so this pair of updates is a disconnect, which pauses the game.
        Mono.Run(() => { Global3dGame.Input.Update(pad, new KeyboardState()); Global3dGame.Input.Update(new GamePadState(), new KeyboardState()); });
        Assert.True(HappyGameScreen.IsPaused);
    }

    [Fact]
    public void Guide_PausesMusicAndCues_UntilItCloses()
    {
        using var play = new Play();
        play.Start();
        // Reflection reads SoundCollection's private playing list, the cues that are playing.
        var cues = (List<Cue>)typeof(SoundCollection).GetField("playing", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Global3dGame.GameSounds);
        Mono.Run(() =>
        {
            Global3dGame.GameSounds.PlaySound("Yay");
            Guide.IsVisible = true;
            Mono.Frame(play.Game);
            Assert.Equal(MediaState.Paused, MediaPlayer.State);
            // NotEmpty keeps the two All checks from passing on an empty list.
            Assert.NotEmpty(cues);
            Assert.All(cues, cue => Assert.True(cue.IsPaused));

            Guide.IsVisible = false;
            Mono.Frame(play.Game);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.All(cues, cue => Assert.False(cue.IsPaused));
        });
    }
}
