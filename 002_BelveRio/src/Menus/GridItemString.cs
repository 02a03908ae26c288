/*
 * Wraps a string as a grid item whose bounds come from word-wrapping the text to a given width.
 * The constructor lays the text out through a TextBox at the origin with no padding or background.
 * It then sizes SurroundingRectangle from the widest wrapped line and the summed line heights.
 * Texture always returns null.
 */
using BelveRio.Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BelveRio.Menus
{
    public class GridItemString : IGridItemOwnable
    {
        private Rectangle boundsBox;
        public Rectangle SurroundingRectangle
        {
            get { return boundsBox; }
            private set { boundsBox = value; }
        }
        public GridItemString(string name, string text, int width, SpriteFont font)
        {
            Name = name;
            Text = text;
            // Zero height does not matter here, because SetText only reads the rectangle's left,
            // top and width to wrap the text.
            this.TextBox = new TextBox(font, null, new Rectangle(0, 0, width, 0), Point.Zero, null);
            this.TextBox.SetText(text);
            int textWidth = 0;
            int height = 0;
            foreach (var textLine in this.TextBox.Lines)
            {
                // With no line height override passed, summing measured heights gives the same
                // result as the TextBox's own WrappedTextSize.
                height += textLine.Size.Y;
                if (textLine.Size.X > textWidth) textWidth = textLine.Size.X;
            }
            SurroundingRectangle = new Rectangle(0, 0, textWidth, height);
        }
        private string nameField;

        public string Name
        {
            get { return nameField; }
            set { nameField = value; }
        }

        private string textField;

        /// <summary>
        /// Setting Text later does not re-run the layout, so TextBox and SurroundingRectangle keep
        /// the wrapping of the constructor's text.
        /// </summary>
        public string Text
        {
            get { return textField; }
            set { textField = value; }
        }

        public Texture2D Texture
        {
            get { return null; }
        }

        private TextBox boxField;

        public TextBox TextBox
        {
            get { return boxField; }
            set { boxField = value; }
        }
    }
}
