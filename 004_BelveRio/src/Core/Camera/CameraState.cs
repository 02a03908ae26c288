using System.Linq;
using Microsoft.Xna.Framework;

namespace BelveRio.Core.Camera
{
    /// <summary>
    /// If these camera states are assigned to the camera's state dictionary at runtime,
    /// another behaviour is required which will smoothly bring the camera from its current position
    /// and orientation to the defined position in the camera state.
    /// </summary>
    public struct CameraState
    {

        /// <summary>
        /// In seconds.
        /// </summary>
        public static readonly float defaultDuration = 1.3f;

        /// <summary>
        /// Uses defaultDuration, so the camera moves over 1.3 seconds unless told otherwise.
        /// </summary>
        public static CameraState Build(Vector3 pos, Vector3 target)
        {
            return Build(pos, target, defaultDuration);
        }

        public static CameraState Build(Vector3 pos, Vector3 target, float duration)
        {
            return new CameraState() { Position = pos, Target = target, Duration = duration };
        }

        /// <summary>
        /// A state counts as empty only when both Position and Target are the zero vector; Duration
        /// is ignored, so a real state placed exactly at the origin looking at the origin is also
        /// treated as empty.
        /// </summary>
        public static bool IsEmpty(ref CameraState check)
        {
            return check.Position == Vector3.Zero && check.Target == Vector3.Zero;
        }

        public float Duration;
        public Vector3 Position;
        public Vector3 Target;

    }


}
