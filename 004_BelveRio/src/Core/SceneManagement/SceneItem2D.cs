using System;
using Microsoft.Xna.Framework;

namespace BelveRio.Core.SceneManagement
{
    /// <summary>
    /// 2D Scenes are intended to be defined by a user in a clingon. Keep it simple, stupid.
    /// </summary>
    public class SceneItem2D
    {
        /// <summary>
        /// Plain data with no defaults; every field is whatever the level file supplies, so Path
        /// and ItemType may be null.
        /// </summary>
        public String Path { get; set; }
        public Vector2 Position { get; set; }
        public String ItemType { get; set; }
        public Vector4 ExtVector { get; set; }
    }
}
