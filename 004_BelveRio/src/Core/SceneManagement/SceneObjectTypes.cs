/*
 * Enumerates the kinds of scene object and related asset, from collision shapes and models to
 * sounds, lights and enemies.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BelveRio.Core.SceneManagement
{
    public enum SceneObjectTypes
    {
        NotSet = 0,

        /// <summary>
        /// Values count up from NotSet = 0, so BoxCollisionNonMoving is 1 and Enemy is 31;
        /// inserting a member shifts every later value.
        /// </summary>
        BoxCollisionNonMoving,
        BoxCollisionPhysics,
        SphereCollisionNonMoving,
        SphereCollisionPhysics,
        ModelInstanced,
        ModelIndividual,
        ModelOctree,
        Billboard,
        Camera,
        Player,
        WaterPlane,
        BackgroundMusicChangeCollision,
        PlayerSoundChangeCollision,
        Terrain,
        ParticleSystem,
        CameraChangeCollision,
        Anything,
        QuadRenderer,
        Composite,

        QuadShell,
        LightingInfo,

        Environment,
        Model,
        Texture,
        Sound,
        Weapon,
        Music,
        Shader,
        Light,
        Spawner,
        Enemy

    }
}
