/*
 * Word-wraps a string into positioned lines for a font and a rectangle, then draws them over an
 * optional background through a SpriteBatch. SetText clears Lines, derives the inner area from
 * Rectangle and TextPadding, and passes it to ConvertToTextLines. ConvertToTextLines measures
 * growing prefixes to find how much fits and prefers to break at the last space. Each TextLine
 * stores an absolute position, so drawing does no layout. The Draw overloads differ in whether
 * they call Begin and End on the batch themselves.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelveRio.Core;
using BelveRio.Core.SpriteDrawing;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace BelveRio.Menus
{
    public class TextBox : ISpriteDrawable
    {
        private Rectangle offSetRect;

        /// <summary>
        /// This is the ISpriteDrawable entry point, so the caller must already have begun the
        /// batch.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            Draw(spriteBatch, false);
        }

        public double? Expiration { get; set; }
        public bool RemoveOnExpiration { get; set; }

        public Color FontColor { get; set; }

        public SpriteFont Font { get; set; }
        public List<TextLine> Lines { get; set; }

        public TextAlignment Alignment { get; set; }
        public ResizeOption Resize { get; set; }

        public string Text { get; set; }
        public Rectangle Rectangle { get; set; }
        public Point TextPadding { get; set; }
        public Texture2D BackgroundTexture { get; set; }
        /// <summary>
        /// When set, this value replaces each line's measured height for vertical spacing, both in
        /// layout and in GetSize.
        /// </summary>
        public int? LineHeight { get; set; }
        /// <summary>
        /// SetText sets this; it keeps its old value when the new text yields no lines.
        /// </summary>
        public Point WrappedTextSize { get; set; }

        /// <summary>
        /// Scans backward from index inclusive and returns the first space found. A result of 0
        /// means no space was found, the string is empty, or index is past the end; callers treat
        /// anything below 1 as no usable break.
        /// </summary>
        private int GetLastSpaceIndex(string s, int index)
        {
            if (string.IsNullOrEmpty(s)) return 0;
            if (index >= s.Length) return 0;
            for (int i = index; i > -1; i--)
            {
                if (s[i] == ' ') return i;
            }
            return 0;
        }

        /// <summary>
        /// Returns the index of the last character whose prefix measures narrower than width. It
        /// returns 0 both when only the first character fits and when none do, so callers add 1.
        /// Example: with 10-pixel characters and width 35, prefixes of 10, 20 and 30 fit and 40
        /// stops the loop, giving 2, which means a 3-character line.
        /// </summary>
        private int GetNextSplit(string s, int width)
        {
            if (string.IsNullOrEmpty(s)) return 0;
            int index = 0;
            var builder = new StringBuilder();
            Vector2 txtSize;
            for (int i = 0; i < s.Length; i++)
            {
                builder.Append(s[i]);
                txtSize = Font.MeasureString(builder);
                if (txtSize.X >= width) break;
                index = i;
            }
            return index;
        }

        private List<TextLine> ConvertToTextLines(string text, int top, int left, int width)
        {
            // Padding wider than half the rectangle reaches this method as a width below 1 and is
            // rejected here.
            if (width < 1) throw new ArgumentException("Width must be greater than zero");
            var result = new List<TextLine>();
            var s = ExtensionMethods.CopyString(text);
            var textSize = Font.MeasureString(s);
            int breakIndex = (int)(width/(textSize.X/s.Length));
            if (textSize.X > width)
            {
                // Each pass cuts one line off the front of s and re-measures the remainder, so the
                // loop ends once the remainder fits.
                while (textSize.X > width)
                {
                    breakIndex = GetNextSplit(s, width) + 1;
                    // Example: for "hello world" where "hello wo" fits, the split is 8 and the
                    // last space at or before index 8 is at 5. The line becomes "hello" and "
                    // world" is trimmed to "world".
                    int lineBreakIndex = GetLastSpaceIndex(s, breakIndex);
                    // When there is no space past the first character, the word is cut at the fit
                    // length, forced to at least one character so that every pass shortens s.
                    if (lineBreakIndex < 1) lineBreakIndex = Math.Max(breakIndex, 1);
                    
                    // The split is the length of the prefix that fits. The space starts the
                    // remainder and is trimmed off it; Trim removes edge spaces from the stored
                    // text, but Size is measured before trimming and so includes them.
                    var part = s.Substring(0, lineBreakIndex);
                    s = s.Substring(lineBreakIndex).TrimStart();
                    textSize = Font.MeasureString(s);
                    var partSize = Font.MeasureString(part);
                    result.Add(new TextLine {Position = new Point(left, top), Size = new Point((int) partSize.X, (int) partSize.Y), Text = part.Trim()});
                    top += LineHeight.HasValue ? LineHeight.Value : (int) partSize.Y;
                }
            }
            // The remainder now fits and becomes the last line, or the only line when the whole
            // text fitted at once.
            if (!string.IsNullOrEmpty(s))
            {
                var lineSize = Font.MeasureString(s);
                result.Add(
                    new TextLine
                        {
                            Position = new Point(left, top),
                            Size = new Point((int) lineSize.X, (int) lineSize.Y),
                            Text = s.Trim()
                        });
            }
            return result;
        }

        /// <summary>
        /// The width is the widest line and the height is the sum of each line's height, using
        /// LineHeight when set, as the layout does. Null or empty input gives zero.
        /// </summary>
        public Point GetSize(List<TextLine> lines)
        {
            if (lines == null || lines.Count < 1) return Point.Zero;
            int width = 0;
            int height = 0;
            foreach (var textLine in lines)
            {
                if (textLine.Size.X > width) width = textLine.Size.X;
                height += (LineHeight.HasValue) ? LineHeight.Value : textLine.Size.Y;
            }
            return new Point(width, height);
        }

        public void SetText(string text)
        {
            // Null returns before Lines.Clear, so the previous lines stay.
            if (text == null) return;
            Lines.Clear();
            // Lines start at the rectangle's top-left plus padding, and padding is removed from
            // both sides. Example: X 10, Width 200 and padding 8 give left 18 and width 184.
            int currentHeight = Rectangle.Top + TextPadding.Y;
            var left = Rectangle.Left + TextPadding.X;
            var width = Rectangle.Width - TextPadding.X * 2;
            var lines = ConvertToTextLines(text, currentHeight, left, width);
            if (lines != null && lines.Count > 0)
            {
                Lines.AddRange(lines);
                var size = GetSize(lines);
                currentHeight += size.Y;
                WrappedTextSize = GetSize(Lines);
            }
        }

        /// <summary>
        /// No text is laid out until SetText. Changing Rectangle, TextPadding or LineHeight
        /// afterwards does not re-wrap existing lines.
        /// </summary>
        public TextBox(SpriteFont font, Texture2D bgTexture, Rectangle rectangle, Point textPadding, int? lineHeight)
        {
            FontColor = Color.White;
            Lines = new List<TextLine>();
            Font = font;
            Rectangle = rectangle;
            TextPadding = textPadding;
            LineHeight = lineHeight;
            BackgroundTexture = bgTexture;
        }

        public void Draw(SpriteBatch sb)
        {
            Draw(sb, true);
        }

        /// <summary>
        /// When spriteBatchNeedsStart is false, sb must already be between Begin and End. The
        /// background stretches over the whole Rectangle and is drawn before the text.
        /// </summary>
        public void Draw(SpriteBatch sb, bool spriteBatchNeedsStart)
        {
            if (spriteBatchNeedsStart) sb.Begin();
            if (BackgroundTexture != null)
            {
                sb.Draw(BackgroundTexture, Rectangle, Color.White);
            }
            foreach (TextLine textLine in Lines)
            {
                sb.DrawString(Font, textLine.Text, new Vector2(textLine.Position.X, textLine.Position.Y), FontColor);
            }
            if (spriteBatchNeedsStart) sb.End();
        }

        /// <summary>
        /// Each line's trimmed text is followed by a line terminator, including the last one.
        /// </summary>
        public string GetLinesCombined()
        {
            var sb = new StringBuilder();
            foreach (var textLine in Lines)
            {
                sb.AppendLine(textLine.Text);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Always begins and ends its own batch. The layer depths of 1 for the background and 0 for
        /// the text only matter under depth sorting; with Begin's default deferred mode, submission
        /// order puts the text over the background.
        /// </summary>
        public void Draw(SpriteBatch sb, Vector2 offSet)
        {
            sb.Begin();
            if (BackgroundTexture != null)
            {
                offSetRect = new Rectangle(Rectangle.X + (int)offSet.X, Rectangle.Y + (int)offSet.Y, Rectangle.Width, Rectangle.Height);
                sb.Draw(BackgroundTexture, offSetRect, null, Color.White, 0, Vector2.Zero, SpriteEffects.None, 1);
            }
            foreach (TextLine textLine in Lines)
            {
                // Positions already include Rectangle's origin, so only the offset is added.
                sb.DrawString(Font, textLine.Text, new Vector2(textLine.Position.X + offSet.X, textLine.Position.Y + offSet.Y), FontColor, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
            }
            sb.End();
        }
    }
}
