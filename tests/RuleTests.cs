/*
 * Tests the engine's XML data forms, value ranges and small game rules without starting a game.
 * Read deserializes inline XML, and Seconds builds the GameTime fed to timers and power-ups. The
 * level and physics tests work on statics, HappyGlobals and Global2dGame.PhysicsSystem, so each
 * one clears that state before or after it runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BelveRio.Common;
using BelveRio.ContentTypes;
using BelveRio.Core;
using BelveRio.Core.Camera;
using BelveRio.Core.ParticleSystems;
using BelveRio.Core.SceneManagement;
using BelveRio.Core.Sound;
using FarseerPhysics.Dynamics;
using JigLibX.Collision;
using Microsoft.Xna.Framework;
using TestGame.Logic;
using Xunit;

/// <summary>The engine's data forms and the rules the game rests on, without a game.</summary>
public class RuleTests
{
    /// <summary>
    /// A GameTime whose elapsed part is s seconds and whose total part is zero; the timer tests
    /// pass it to Update as one step of that length.
    /// </summary>
    internal static GameTime Seconds(double s) => new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(s));

    /// <summary>
    /// Deserializes the string with a new XmlSerializer for T; malformed XML makes the serializer
    /// throw, which fails the test.
    /// </summary>
    static T Read<T>(string xml) => (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));

    [Fact]
    public void SkinPredicates_ConsiderOnlyTheirType_AndRunTheActionOnIt()
    {
        // The predicate built with 3 accepts only the skin whose CollisionType is 3 and rejects
        // the one of type 4.
        var mine = new CollisionSkin { CollisionType = 3 };
        var other = new CollisionSkin { CollisionType = 4 };
        Assert.True(new CollisionTypeExcludePredicate(3).ConsiderSkin(mine));
        Assert.False(new CollisionTypeExcludePredicate(3).ConsiderSkin(other));

        int runs = 0;
        // The action runs only when a skin of the matching type is considered, and that skin is
        // then kept as CurrentCollSkin.
        var predicate = new CollisionPredicateAction(3) { Action = () => runs++ };
        Assert.False(predicate.ConsiderSkin(other));
        Assert.True(predicate.ConsiderSkin(mine));
        Assert.Equal(1, runs);
        Assert.Same(mine, predicate.CurrentCollSkin);
    }

    [Fact]
    public void XmlForms_ReadTheirElementAndAttributeNames()
    {
        // The element and attribute names differ from the property names, for example Billboards
        // fills BillBoards and Sound fills SoundSettings; the Scale that is not given reads back
        // as Vector3.One, and CameraLocation is named Camera.
        var scene = Read<SceneDefinition>(@"<GameScene TerrainPath='t' TerrainScale='2'>
            <Billboards><SceneObjectDefinition><Name>tree</Name><Type>Texture</Type><AssetPath>a</AssetPath></SceneObjectDefinition></Billboards>
            <Sound><XactPath>x</XactPath></Sound>
            <Groups><group id='g' t='1' name='n'><groups><group id='c' /></groups></group></Groups></GameScene>");
        Assert.Equal(("t", 2f, "tree", SceneObjectTypes.Texture, Vector3.One), (scene.TerrainPath, scene.TerrainScale, scene.BillBoards[0].Name, scene.BillBoards[0].Type, scene.BillBoards[0].Scale));
        Assert.Equal(("x", "Camera", "c"), (scene.SoundSettings.XactPath, scene.CameraLocation.Name, scene.Groups[0].Children[0].Id));

        // The Duration attribute fills TotalPathCompleteTime and the CamStates elements fill
        // KeyPoints.
        var path = Read<CameraManPath>("<CameraPathDefinition name='p' loop='true' Duration='3'><CamStates><Position><X>1</X></Position></CamStates></CameraPathDefinition>");
        Assert.Equal(("p", true, 3f, 1f), (path.Name, path.Loop, path.TotalPathCompleteTime, path.KeyPoints[0].Position.X));

        var changes = Read<SoundChangesCollection>("<changeGroup name='g'><Changes><SoundChange><Type>FadeIn</Type><CueName>c</CueName><Value>0.5</Value></SoundChange></Changes></changeGroup>");
        Assert.Equal(("g", SoundChangeType.FadeIn, 0.5f), (changes.Name, changes.Changes[0].Type, changes.Changes[0].Value));

        // Ranges are written as space-separated numbers: two for a float range and six for a
        // vector range, so sScale '1 2' has Max 2 and sPos '0 1 2 3 4 5' has Max.Z 5.
        var particles = Read<ParticleSettings>("<ParticleSettings n='n' t='t' sScale='1 2' eScale='3 4' sPos='0 1 2 3 4 5' ePos='0 0 0 1 1 1' pps='6' maxParticles='7' maxAge='8' />");
        Assert.Equal((2f, 5f, 7f), (particles.StartScale.Max, particles.StartPosition.Max.Z, particles.MaxParticles));
    }

    [Fact]
    public void Ranges_WithTheWrongCountOfValues_AreZero()
    {
        // A float range needs exactly two values and a vector range six; three or five values give
        // the default range instead of an error.
        Assert.Equal(new FloatRange(), FloatRange.Parse("1 2 3"));
        Assert.Equal(new Vector3Range(), Vector3Range.Parse("1 2 3 4 5"));
    }

    [Fact]
    public void ParticleSettings_ReadBackAsWritten()
    {
        var written = new List<ParticleSettings> { ParticleSettings.BuildDefault(), ParticleSettings.BuildDefault() };
        written[0].Name = "smoke";
        written[1].Name = "sparks";
        written[1].ParticlesPerSecond = 2.5f;
        var serializer = new XmlSerializer(typeof(List<ParticleSettings>));
        var xml = new StringWriter();
        serializer.Serialize(xml, written);
        var read = (List<ParticleSettings>)serializer.Deserialize(new StringReader(xml.ToString()));

        // The chosen fields are joined into one string per setting so that the written and read
        // lists compare element by element.
        string Describe(ParticleSettings p) => string.Join(";", p.Name, p.Texture, p.StartScale.Min, p.StartScale.Max, p.EndScale.Max,
            p.StartPosition.Min.Y, p.EndPosition.Min.Z, p.EndPosition.Max.Y, p.ParticlesPerSecond, p.MaxParticleAge);
        Assert.Equal(written.Select(Describe), read.Select(Describe));
    }

    [Fact]
    public void LevelOfDetail_FromPathAndTechnique_KeepsTheIdentityTransform()
    {
        var lod = new LevelOfDetailDefinition("tree", LevelOfDetailDrawingTechnique.Billboard);
        Assert.Equal(("tree", LevelOfDetailDrawingTechnique.Billboard, Vector3.One, Quaternion.Identity), (lod.SourceAssetPath, lod.Technique, lod.Scale, lod.Rotation));
    }

    /// <summary>
    /// With the origin included the legs are 5 from the origin to (3,4,0) plus 12 up to (3,4,12),
    /// making 17; without it only the 12 remains, and an empty path gives 0.
    /// </summary>
    [Theory]
    [InlineData("", false, 0f)]
    [InlineData("3 4 0;3 4 12", true, 17f)]
    [InlineData("3 4 0;3 4 12", false, 12f)]
    public void CameraPath_Distance_SumsItsLegs(string points, bool fromOrigin, float distance)
    {
        var path = new CameraManPath();
        // Each point is "x y z" and points are separated by ';'; RemoveEmptyEntries keeps the
        // empty case from adding any point.
        foreach (string point in points.Split(';', StringSplitOptions.RemoveEmptyEntries))
        {
            float[] v = point.Split(' ').Select(float.Parse).ToArray();
            path.KeyPoints.Add(CameraState.Build(new Vector3(v[0], v[1], v[2]), Vector3.Zero));
        }
        Assert.Equal(distance, fromOrigin ? path.GetTotalPathDistance(Vector3.Zero) : path.GetTotalPathDistance(), 3);
    }

    [Fact]
    public void Levels_AreFoundIgnoringCase_AndAddedOnce()
    {
        // The level list is static, so it is emptied first; Play and other tests leave levels in
        // it.
        HappyGlobals.Levels = null;
        HappyGlobals.LevelNames.Clear();
        var level = new GameLevel { LevelName = "greenMeadows" };
        HappyGlobals.AddLevel(level);
        // The upper-case name still finds "greenMeadows", and adding a name that differs only in
        // case throws.
        HappyGlobals.CurrentLevelName = "GREENMEADOWS";

        Assert.Same(level, HappyGlobals.CurrentLevel);
        Assert.Throws<ArgumentException>(() => HappyGlobals.AddLevel(new GameLevel { LevelName = "GreenMeadows" }));
    }

    [Fact]
    public void ActionTimer_FiresOncePastItsLimit()
    {
        int fired = 0;
        // With a limit of 1 second, two updates of 0.5 reach 1.0 without firing; the third passes
        // the limit and fires, and the 5-second update does not fire again.
        var timer = new ActionTimer(1, () => fired++);
        timer.Update(Seconds(0.5));
        timer.Update(Seconds(0.5));
        Assert.Equal(0, fired);
        timer.Update(Seconds(0.5));
        timer.Update(Seconds(5));
        Assert.Equal(1, fired);
    }

    [Fact]
    public void DelayedNotification_FiresOncePerDelay_WhileTouched()
    {
        // The physics world is shared static state, cleared before and after so bodies from other
        // tests take no part.
        Global2dGame.PhysicsSystem.Clear();
        var end = new DelayedNotification { DelayTime = 1 };
        end.Init(new Vector2(100, 100), Vector2.Zero, BodyType.Static, 0, 1);
        var box = new PhysicsBox();
        box.Init(new Vector2(20, 20), new Vector2(40, 40), BodyType.Dynamic, 0, 1);
        // Without gravity the box stays where it was placed for the whole loop.
        box.Body.IgnoreGravity = true;
        int started = 0, fired = 0;
        end.InitialCollision += (s, e) => started++;
        end.OnCollision += (s, e) => fired++;

        // 150 steps of 1/60 s are 2.5 s of simulated time; with a one-second delay the test
        // expects three InitialCollision events and two OnCollision events.
        for (int frame = 0; frame < 150; frame++)
        {
            Global2dGame.PhysicsSystem.Step(1 / 60f);
            end.Update(Mono.Tick);
        }
        Global2dGame.PhysicsSystem.Clear();
        Assert.Equal((3, 2), (started, fired));
    }

    [Fact]
    public void PowerUp_AppliesOnce_UntilItsSecondOfCooldownEnds()
    {
        var powerUp = new PowerUp();
        // A second apply straight after fails; after 0.9 s it still fails, and 0.2 s more brings
        // the total to 1.1 s, past the one-second cooldown.
        Assert.True(powerUp.ApplyPowerUp());
        Assert.False(powerUp.ApplyPowerUp());
        powerUp.Update(Seconds(0.9));
        Assert.False(powerUp.ApplyPowerUp());
        powerUp.Update(Seconds(0.2));
        Assert.True(powerUp.ApplyPowerUp());
    }
}
