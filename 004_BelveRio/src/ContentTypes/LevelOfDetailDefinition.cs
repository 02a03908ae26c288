using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BelveRio.ContentTypes
{
    /// <summary>
    /// Stored by number, so existing values must keep their numbers.
    /// </summary>
    public enum LevelOfDetailDrawingTechnique
    {
        Model = 0,
        Quad = 1,
        Billboard = 2,
        SkinnedModelUpdateSupress = 3,
        None = 4
    }


    public class LevelOfDetailDefinition
    {

        /// <summary>
        /// Starts from the defaults of the other constructor: no offset, Scale One and Rotation
        /// Identity.
        /// </summary>
        public LevelOfDetailDefinition(string sourcePath , LevelOfDetailDrawingTechnique technique)
            : this()
        {
            SourceAssetPath = sourcePath;
            Technique = technique;
        }

        public LevelOfDetailDefinition()
        {
            SourceAssetPath = string.Empty;
            Technique = LevelOfDetailDrawingTechnique.None;
            PositionOffset = Vector3.Zero;
            Scale = Vector3.One;
            Rotation = Quaternion.Identity;
        }

        public string SourceAssetPath { get; set; }
        public LevelOfDetailDrawingTechnique Technique { get; set; }

        
        /// <summary>
        /// Standin texture...
        /// This option is lowest LOD for a lot of objects.
        /// Billboards always look at the screen, as if they came from a sprite
        /// </summary>
        public string LodAssetPath { get; set; }

        
        /// <summary>
        /// Min Distance settings
        /// </summary>
        public float MinDistance { get; set; }


        /// <summary>
        /// Spatial adjustment...
        /// </summary>
        public Vector3 PositionOffset { get; set; }

        public Vector3 Scale { get; set; }
        public Quaternion Rotation { get; set; }



        /// <summary>
        /// Filled at load time from the asset paths and never read from content.
        /// </summary>
        [ContentSerializerIgnore]
        public Texture2D Texture { get; set; }

        


         /// <summary>
         /// Loaded at runtime like Texture, never serialized.
         /// </summary>
         [ContentSerializerIgnore]
        public Model Model { get; set; }

      
    }
}
