using System;
using System.Collections.Generic;

namespace BelveRio.Core.SceneManagement
{
    /// <summary>
    /// In a 2D level, React Engine prioritizes content through string search parameters.
    /// </summary>
    public class Level2D
    {
        public List<String> DisplayTextures {get; set;}
        public List<string> BackgroundDisplayTextures { get; set; }
        public List<string> CollisionTextures {get; set;}

        public List<SceneItem2D> Items { get; set; }

        /// <summary>
        /// Lists start empty rather than null so a level with no entries for a list still
        /// enumerates without a null check.
        /// </summary>
        public Level2D()
        {
            DisplayTextures = new List<string>();
            BackgroundDisplayTextures = new List<string>();
            CollisionTextures = new List<string>();
            Items = new List<SceneItem2D>();
        }

    }
}
