/*
 * Runs the engine library's public calls inside one Shell game, shared by all tests through
 * xUnit's class fixture ShellHost, which creates the game, runs its first frame and loads one font
 * for the text tests. Calls that touch the game are mostly made inside Mono.Run, and later frames
 * are driven with Mono.Frame or Mono.Until. Shell replaces the 3D scene with a Scene whose Load
 * marks it ready at once, so starting a game screen can reach it without level content. The tests
 * cover the screen flow, music under the guide, selection lists and grids, text wrapping and
 * drawing, mission fading, physics entities and spatial zones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelveRio.Common;
using BelveRio.Common._2D;
using BelveRio.Core;
using BelveRio.Core.GameComponents;
using BelveRio.Menus;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using Happy.ScreenManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using TestGame.Logic;
using Xunit;

/// <summary>The engine's own shell game, with a scene that is ready as soon as it is loaded.</summary>
public sealed class Shell : BelveRio.Common.ScreenManagerImplementation
{
    Scene scene;
    /// <summary>
    /// ??= builds the Scene on the first read and returns that same instance afterwards, so the
    /// screen that is started and the screen checked later are one object.
    /// </summary>
    public override IAsynchLoadableGameScreen Game3dScene => scene ??= new Scene(this);

    // Xvfb's GL here has no multisampled visuals, and MonoGame then fails to create the device.
    protected override void SetGraphicsAndScreenSettings(bool isFullScreen)
    {
        base.SetGraphicsAndScreenSettings(isFullScreen);
        // Set after the base call so that it overrides whatever the base settings chose.
        graphics.PreferMultiSampling = false;
    }

    sealed class Scene : GameScreenBase, IAsynchLoadableGameScreen
    {
        public Scene(Game game) : base(game, "Scene") { }
        public string CurrentMessage { get; set; }
        public float CurrentValue { get; set; }
        public string ErrorMessage { get; set; }
        public bool IsFailure { get; set; }
        public bool IsLoading { get; set; }
        public bool IsReady { get; set; }
        /// <summary>
        /// Only IsReady is set; IsLoading and IsFailure stay false, so the loading page can move on
        /// right after Load.
        /// </summary>
        public void Load() => IsReady = true;
    }
}

public sealed class ShellHost : IDisposable
{
    public readonly Shell Game;
    public readonly SpriteFont Font;

    public ShellHost()
    {
        // The game is created and given its first frame inside the same Mono.Run, before the font
        // is loaded from its content.
        Game = Mono.Run(() => { var game = new Shell(); Mono.Frame(game); return game; });
        Font = Mono.Run(() => Game.Content.Load<SpriteFont>("fonts/basicFont"));
    }

    /// <summary>
    /// Disposal also goes through Mono.Run, like the creation.
    /// </summary>
    public void Dispose() => Mono.Run(() => Game.Dispose());
}

/// <summary>The engine library's calls, in the engine's shell game.</summary>
public class EngineTests : IClassFixture<ShellHost>
{
    readonly ShellHost host;
    public EngineTests(ShellHost host) { this.host = host; }

    /// <summary>
    /// Items(3) gives names item0, item1 and item2, in that order.
    /// </summary>
    static List<StartMenuItem> Items(int count) => Enumerable.Range(0, count).Select(i => new StartMenuItem { Name = "item" + i }).ToList();

    [Fact]
    public void Shell_StartGameScreen_ShowsTheLoadingPageThenTheScene()
    {
        Mono.Run(() => BelveRio.Common.ScreenManagerImplementation.StartGameScreen("scene"));
        // Checked right after the call, before any frame: the loading page comes first, and
        // Mono.Until then waits for the Scene.
        Assert.Equal("LoadingPage", Play.Screen);
        Mono.Until(host.Game, () => Play.Screen == "Scene");
    }

    [Fact]
    public void Shell_PausesTheMusicWhileTheGuideShows() => Mono.Run(() =>
    {
        MediaPlayer.Play(host.Game.Content.Load<Song>("sound/music/00"));
        Guide.IsVisible = true;
        Mono.Frame(host.Game);
        // One frame with the guide shown is enough to pause the music, and one frame after it
        // closes resumes it.
        Assert.Equal(MediaState.Paused, MediaPlayer.State);
        Guide.IsVisible = false;
        Mono.Frame(host.Game);
        Assert.Equal(MediaState.Playing, MediaPlayer.State);
        // Stopping here keeps the song from playing into the other tests.
        MediaPlayer.Stop();
    });

    [Fact]
    public void SelectList_StacksTextItems_AndMovesTheSelection() => Mono.Run(() =>
    {
        var list = new SelectList(host.Game, new Rectangle(100, 50, 300, 0), new Point(300, 40), SelectList.ListType.Text);
        list.SetToTextMode(host.Font, Color.White, Color.Red, 5);
        list.AddTextItem("play", "Play");
        list.AddTextItem("quit", "Quit");
        int changed = 0;
        list.SelectionChanged += (s, e) => changed++;
        list.Move(1);

        int height = ((GridItemString)list.Items[0].ItemData).SurroundingRectangle.Height;
        Assert.True(height > 0);
        // The second item's top is 50 plus the first item's text height plus 5: a height of 20,
        // for example, puts it at (100, 75).
        Assert.Equal(new Point(100, 50 + height + 5), list.Items[1].Rectangle.Location);
        Assert.Equal("quit", ((GridItemString)list.Selected.ItemData).Name);
        // Move(1) from the first item selects the second and raises SelectionChanged exactly once.
        Assert.Equal(1, changed);
    });

    [Fact]
    public void SelectGrid_FillsRowByRow_AndMovesDownAndAcross() => Mono.Run(() =>
    {
        // A 2 by 2 grid of 64 by 48 cells whose top left is (10, 20).
        var grid = new SelectGrid(host.Game, new Rectangle(10, 20, 0, 0), null, new Point(64, 48), new Point(2, 2));
        var items = Items(4);
        grid.DataSource = items;
        grid.DataBind();
        grid.Move(1, 1);

        // Items fill row by row, so the fourth item sits at column 1, row 1, which Move(1, 1)
        // reaches from the start.
        Assert.Same(items[3], grid.Selected.ItemData);
        // 10 + 64 = 74 and 20 + 48 = 68, with the cell's own size.
        Assert.Equal(new Rectangle(74, 68, 64, 48), grid.Selected.Rectangle);
    });

    /// <summary>
    /// -1 clamps to 0 and raises Top with no change, since the list starts at 0; 3 clamps to 2, the
    /// last of three, raising Bottom and one change from 0 to 2.
    /// </summary>
    [Theory]
    [InlineData(-1, 0, BorderSide.Top, 0)]
    [InlineData(3, 2, BorderSide.Bottom, 1)]
    public void SelectList_ClampsAtItsEnds_RaisingTheBorder(int index, int clamped, BorderSide side, int changes) => Mono.Run(() =>
    {
        var list = new SelectList(host.Game, new Rectangle(0, 0, 350, 0), new Point(350, 50));
        Items(3).ForEach(list.Add);
        var sides = new List<BorderSide>();
        int changed = 0;
        list.BorderBoundsHit += (s, e) => sides.Add(e.BorderSide);
        list.SelectionChanged += (s, e) => changed++;
        list.CurrentSelectionIndex = index;

        Assert.Equal(clamped, list.CurrentSelectionIndex);
        Assert.Equal(new[] { side }, sides);
        Assert.Equal(changes, changed);
    });

    /// <summary>
    /// On a 2 by 2 grid, (2, 2) clamps both axes to 1 and (-1, -1) both to 0; the expected strings
    /// show the x side raised before the y side.
    /// </summary>
    [Theory]
    [InlineData(2, 2, 1, 1, "Right Bottom")]
    [InlineData(-1, -1, 0, 0, "Left Top")]
    public void SelectGrid_ClampsEachAxis_RaisingEachBorder(int x, int y, int clampedX, int clampedY, string borders) => Mono.Run(() =>
    {
        var grid = new SelectGrid(host.Game, new Rectangle(0, 0, 0, 0), null, new Point(64, 48), new Point(2, 2));
        Items(4).ForEach(grid.Add);
        var sides = new List<BorderSide>();
        grid.BorderBoundsHit += (s, e) => sides.Add(e.BorderSide);
        grid.CurrentSelectionIndex = new Point(x, y);

        Assert.Equal(new Point(clampedX, clampedY), grid.CurrentSelectionIndex);
        Assert.Equal(borders, string.Join(" ", sides));
    });

    [Fact]
    public void TextBox_WrapsInsideThePadding_OneLineHeightApart() => Mono.Run(() =>
    {
        // The width fits "aaa aaa " plus one pixel, so two words fit on a line but a third does
        // not.
        int width = (int)host.Font.MeasureString("aaa aaa ").X + 1;
        // The box is 10 wider than the text area to leave the 5 pixel padding on both sides; lines
        // are placed 30 apart, as the expected positions show.
        var box = new TextBox(host.Font, null, new Rectangle(10, 20, width + 10, 0), new Point(5, 5), 30);
        box.SetText("aaa aaa aaa");

        Assert.Equal(new[] { "aaa aaa", "aaa" }, box.Lines.Select(l => l.Text));
        // (15, 25) is the box's corner (10, 20) plus the padding (5, 5); the second line is 30
        // lower.
        Assert.Equal(new[] { new Point(15, 25), new Point(15, 55) }, box.Lines.Select(l => l.Position));
        // Two lines of 30 give 60.
        Assert.Equal(60, box.WrappedTextSize.Y);
    });

    [Theory]
    [InlineData("aaa aaa", "aaa", "aaa|aaa")]
    [InlineData("aaaaaaaaaa", "aaaa", "aaaa|aaaa|aa")]
    [InlineData("Wide", "", "W|i|d|e")]
    public void TextBox_FillsEachLineAsFarAsItFits(string text, string fits, string lines) => Mono.Run(() =>
    {
        var box = new TextBox(host.Font, null, new Rectangle(0, 0, (int)host.Font.MeasureString(fits).X + 1, 0), Point.Zero, null);
        box.SetText(text);
        Assert.Equal(lines, string.Join("|", box.Lines.Select(l => l.Text)));
    });

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TextBox_DrawnWithAnOffset_MovesItsTextByTheOffset(bool background) => Mono.Run(() =>
    {
        GraphicsDevice device = host.Game.GraphicsDevice;
        // A black background leaves the text the only pixels with red above 128, in both cases of
        // the theory.
        using var black = new Texture2D(device, 1, 1);
        black.SetData(new[] { Color.Black });
        var box = new TextBox(host.Font, background ? black : null, new Rectangle(100, 50, 300, 100), new Point(5, 5), null);
        box.SetText("H");
        using var target = new RenderTarget2D(device, 1280, 720);
        device.SetRenderTarget(target);
        device.Clear(Color.Black);
        box.Draw(new SpriteBatch(device), new Vector2(200, 100));
        device.SetRenderTarget(null);
        var pixels = new Color[1280 * 720];
        target.GetData(pixels);

        // The text's first lit pixel: its line starts at (105, 55), moved by (200, 100).
        int first = Array.FindIndex(pixels, p => p.R > 128);
        // Pixels are row-major, so the index modulo 1280 is x and the index divided by 1280 is y:
        // (105, 55) plus (200, 100) is (305, 155), and the ranges leave room for where the glyph's
        // ink begins.
        Assert.InRange(first % 1280, 305, 315);
        Assert.InRange(first / 1280, 155, 175);
    });

    [Fact]
    public void MissionFader_FadesOutAndBackIn_RaisingTheMiddleOnce()
    {
        // A fade amount of 0.25 gives the four updates per fade that Updates runs.
        var fader = new MissionFader { fadeAmount = 0.25f };
        int middle = 0, ended = 0;
        fader.FadeOutInMiddle += (s, e) => middle++;
        // Four updates a fade; a frame may run several updates, so the updates are run one by one.
        void Updates() { for (int i = 0; i < 4; i++) Global3dGame.ScreenManager.Update(Mono.Tick); }
        Mono.Run(() => { fader.FadeOutAndIn(1); fader.Update(RuleTests.Seconds(0.6)); Updates(); });
        // After the fader's own Update and four screen manager updates the fade out is done and
        // the middle event has fired once.
        Assert.Equal(1, middle);

        // FadeEnded is subscribed only after the middle, so the count covers just the fade in.
        fader.FadeEnded += (s, e) => ended++;
        Mono.Run(Updates);
        fader.ClearFadeEndedEvent();
        // Middle is still 1 after the fade in, so the middle event does not fire again on the way
        // back.
        Assert.Equal((1, 1), (middle, ended));
    }

    [Fact]
    public void PhysicsEntity_FromShapes_IsOneBodyAtItsPositionAndDensity() => Mono.Run(() =>
    {
        var square = new Vertices(new List<Vector2> { new Vector2(-50, -50), new Vector2(50, -50), new Vector2(50, 50), new Vector2(-50, 50) });
        var ground = new PhysicsEntity();
        // Judged by the asserts, (300, 200) on screen is (3, 2) in the body, 100 screen units to
        // one; the 100 by 100 square is then 1 by 1, and with the last argument 2 the mass is 2.
        ground.Init(new List<Vertices> { square }, "level_01/ground_1", 1, new Vector2(300, 200), BodyType.Dynamic, 0, 2);
        ground.RebuildBoundingBox();

        Assert.Equal(new Vector2(3, 2), ground.Body.Position);
        Assert.Equal(2f, ground.Body.Mass, 3);
        // The box is the square centred on (300, 200): 300 - 50 = 250 and 200 - 50 = 150.
        Assert.Equal(new Rectangle(250, 150, 100, 100), ground.Box);
        Global2dGame.SpriteBatch = new SpriteBatch(host.Game.GraphicsDevice);
        Global2dGame.SpriteBatch.Begin();
        ground.Draw(Mono.Tick);
        Global2dGame.SpriteBatch.End();
        // Clearing the shared physics world keeps this body out of the other tests.
        Global2dGame.PhysicsSystem.Clear();
    });

    [Fact]
    public void SpatialManager_KeepsAwakeOnlyThePlayersZoneAndItsNeighbours() => Mono.Run(() =>
    {
        // Ten nodes across a 1000 wide area, placed left to right, each joined to at most one
        // neighbour per direction.
        var zones = new SpatialNode2DManager { Arrangement = ArrangementType.LeftToRight, LevelScale = 1, MaxConnectionsPerDirection = 1 };
        zones.Nodes = zones.BuildNodes(new Rectangle(0, 0, 1000, 100), 10);
        zones.OrganizeNodes(zones.Nodes);
        var displays = new List<NodeDisplay> { new NodeDisplay("level_01/ground_1"), new NodeDisplay("level_01/ground_2") };
        zones.SetForegroundDisplays(displays, 0, 0, 100, 10);
        var box = new PhysicsEntity();
        box.Init("player_collision", null, 1, Vector2.Zero, BodyType.Dynamic, 0, 1);
        zones.SetAllPhysicsEntities(new List<PhysicsEntity> { box }, 0, 500);
        zones.AssignDisplaysAndPhysicsBodies();

        Assert.Equal(new[] { displays[0] }, zones.Nodes[0].Displays);
        Assert.Equal(new[] { displays[1] }, zones.Nodes[1].Displays);
        // Only the node 5 gets the box; its waking is then checked against the player's position.
        Assert.Equal(new[] { box }, zones.Nodes[5].PhysicsBodies);
        zones.UpdatePlayerPosition(0, 0);
        // With the player at 0, node 5 is more than one node away, so the box sleeps; at 6, next
        // to 5, it wakes; at 9 it sleeps again.
        Assert.False(box.Body.Awake);
        zones.UpdatePlayerPosition(6, 0);
        Assert.True(box.Body.Awake);
        zones.UpdatePlayerPosition(9, 0);
        Assert.False(box.Body.Awake);
    });
}
