/*
 * Plain data holder for a line of text with an integer position and size.
 */
using Microsoft.Xna.Framework;

namespace BelveRio.Menus
{
    public class TextLine
    {
        public string Text { get; set; }
        public Point Position { get; set; }
        public Point Size { get; set; }
    }
}
