/*
 * Describes a battle mode choice by name, thumbnail path, scene and mission paths; Texture is
 * skipped by content serialization.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BelveRio.ContentTypes
{
    public class BattleModeOption
    {
        public string ThumbTexturePath { get; set; }

        public string Name { get; set; }

        public string ScenePath { get; set; }

        public string MissionPath { get; set; }
        
        [ContentSerializerIgnore]
        public Texture2D Texture;
    }
}
