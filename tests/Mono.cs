using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using BelveRio.Core;
using Happy.Logic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using TestGame.Logic;

// The game keeps its state in statics (Global3dGame, Global2dGame, HappyGlobals): one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs every MonoGame call of the tests on one long-lived thread, since MonoGame binds
/// to the first thread that uses it.</summary>
static class Mono
{
    static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

    // Game.Run's loop runs what other threads queued for the game thread (the game loads content
    // on its own threads); RunOneFrame does not, so Frame does it.
    static readonly MethodInfo runQueued = typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading")
        .GetMethod("Run", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

    static Mono()
    {
        new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); }) { IsBackground = true, Name = "MonoGame" }.Start();
    }

    public static T Run<T>(Func<T> f)
    {
        T result = default;
        ExceptionDispatchInfo error = null;
        using var done = new ManualResetEventSlim();
        work.Add(() =>
        {
            try { result = f(); }
            catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
            finally { done.Set(); }
        });
        done.Wait();
        error?.Throw();
        return result;
    }

    public static void Run(Action a) => Run(() => { a(); return 0; });

    public static void Frame(Game game)
    {
        game.RunOneFrame();
        runQueued.Invoke(null, null);
    }

    /// <summary>Runs frames until the condition holds.</summary>
    public static void Until(Game game, Func<bool> done, double seconds = 15)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!Run(() => { Frame(game); return done(); }))
        {
            if (clock.Elapsed.TotalSeconds > seconds)
                throw new TimeoutException("still on " + Play.Screen);
        }
    }

    /// <summary>One 60th of a second, the game's frame.</summary>
    public static GameTime Tick => new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));

    /// <summary>Feeds one frame's keyboard (standing in for the pad) to the game's input.</summary>
    public static void Press(params Keys[] keys)
    {
        Global3dGame.Input.SupportKeyboard = true;
        Global3dGame.Input.Update(new GamePadState(), new KeyboardState(keys));
    }
}

/// <summary>The game as Program.Main builds it, driven frame by frame.</summary>
sealed class Play : IDisposable
{
    public readonly ScreenManagerImplementation Game;

    public Play(bool purchased = false)
    {
        Guide.IsTrialMode = !purchased;
        // An earlier game of this process left its levels, and Initialize adds them again.
        HappyGlobals.Levels = null;
        HappyGlobals.LevelNames.Clear();
        Game = Mono.Run(() =>
        {
            var game = new ScreenManagerImplementation(false);
            Mono.Frame(game);
            return game;
        });
    }

    public static string Screen => Global3dGame.ScreenManager.CurrentScreen?.Name;
    public static HappyGameScreen Level => (HappyGameScreen)Global3dGame.ScreenManager.Playable3DScreen;
    public static MovableCharacter Player => Global2dGame.Player;
    public static bool InLevel(string name) => Screen == HappyGameScreen.ScreenName && HappyGlobals.CurrentLevelName == name;

    public void Until(Func<bool> done, double seconds = 15) => Mono.Until(Game, done, seconds);

    public void Frames(int count) => Mono.Run(() => { for (int i = 0; i < count; i++) Mono.Frame(Game); });

    /// <summary>After the preloader, starts the level as the start menu does and waits for it to show.</summary>
    public void Start(string level = "greenMeadows")
    {
        Until(() => Screen == "Intro");
        Mono.Run(() => ScreenManagerImplementation.StartLevel(level));
        Until(() => InLevel(level));
    }

    public void Landed() => Until(() => Player.isEligibleForJump);

    /// <summary>Puts the player on the ground at a display x and lets the physics run a frame.</summary>
    public void PutPlayerAt(float displayX, float speedX = 0)
    {
        Mono.Run(() =>
        {
            Player.Body.Position = new Vector2(displayX / 100f, 14.84f);
            Player.Body.LinearVelocity = new Vector2(speedX, 0);
            Mono.Frame(Game);
        });
    }

    public void Dispose()
    {
        Mono.Run(() =>
        {
            // The screens are not components of the game; left to the finalizer, the level's
            // UnloadContent would release its textures through whatever game is current then.
            Level.Dispose();
            Global3dGame.GameSounds?.Dispose();
            Global3dGame.GameSounds = null;
            Game.Dispose();
        });
        Guide.IsTrialMode = true;
        Guide.IsVisible = false;
        typeof(HappyGameScreen).GetProperty("IsPaused").SetValue(null, false);
    }
}
