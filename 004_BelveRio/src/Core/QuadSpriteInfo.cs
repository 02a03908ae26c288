/*
 * Maps names to four-float coordinate sets for sprites in the texture at TexturePath;
 * BuildForQuickSerialize fills placeholder text and sample values to give a serializable template.
 */
using System.Collections.Generic;

namespace BelveRio.Core
{
    public class QuadSpriteInfo
    {
        public string TexturePath;

        public static QuadSpriteInfo BuildForQuickSerialize()
        {
            var rVal = new QuadSpriteInfo();
            rVal.TexturePath = "Texture Path Goes Here";
            rVal.SpriteCoords.Add("The Name of the Texture that this takes the place of", new float[] { 0.1f, 0.9f, 0.2f, 0.4f } );
            rVal.SpriteCoords.Add("Another Texture Replacement", new float[] { 0.1f, 0.7f, 1, 0.3f });
            return rVal;
        }

        public Dictionary<string, float[]> SpriteCoords = new Dictionary<string, float[]>();
    }
}
