/*
 * Vertical list of selectable items drawn with a SpriteBatch, either as textures in image mode or
 * as wrapped text in text mode. Items are added one at a time or through DataBind from DataSource,
 * and every add or remove rebuilds the layout through CreateArrangement, which assigns each item's
 * rectangle from the top of GridRectangle down. Moving the selection clamps the index to the item
 * range, raising BorderBoundsHit at either end and SelectionChanged when the index changes. The
 * Draw overloads differ in whether they begin and end the batch and whether they apply an offset.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using BelveRio.Core.SpriteDrawing;
using BelveRio.Core;
using BelveRio.Core.GameComponents;

namespace BelveRio.Menus
{
    public class SelectList : ISpriteDrawable
    {
        public enum ListType { Image, Text };

        public SelectList(Game game, Rectangle locationRect, Point? itemSize)
            : this(game, locationRect, itemSize, ListType.Image)
        { 
            
        }
        /// <summary>
        /// Set only by SetToTextMode; together with Font it decides whether AddTextItem adds
        /// anything.
        /// </summary>
        private bool hasSetTextMode = false;

        private const string PATH_BLANK_TEXTURE = "textures/white";
        private SpriteFont Font;
        private Color FontColor;
        private Color SelectedColor;
        private bool isValidTextMode
        {
            get { return Font != null && hasSetTextMode;}
        }
        /// <summary>
        /// Must be called before AddTextItem: setting SelectListType to Text alone leaves Font
        /// null, and AddTextItem then adds nothing.
        /// </summary>
        public void SetToTextMode(SpriteFont font, Color fontColor, Color selectedColor, int itemSpaceHeight)
        {
            this.FontColor = fontColor;
            this.SelectedColor = selectedColor;
            this.Font = font;
            SelectListType = ListType.Text;
            hasSetTextMode = true;
            this.ItemSpaceHeight = itemSpaceHeight;
        }
        private int ItemSpaceHeight;

        public ListType SelectListType { get; set; }

        /// <summary>
        /// The blank texture is loaded before itemSize is checked, so that load still happens when
        /// the ArgumentException is thrown. HasFocus starts true, and the selection index starts at
        /// 0.
        /// </summary>
        public SelectList(Game game, Rectangle locationRect, Point? itemSize, ListType listType)
        {
            SelectListType = listType;
            BlankSelectionTexture = game.Content.Load<Texture2D>( PATH_BLANK_TEXTURE );
            if (!itemSize.HasValue)
                throw new ArgumentException("ItemSize needs to be supplied to build a SelectGrid");
            Items = new List<GridItem>();
            ItemSize = itemSize.Value;
            GridRectangle = locationRect;
            HasFocus = true;
        }

        public event EventHandler SelectionChanged;
        public event EventHandler<BorderBoundsEventArgs> BorderBoundsHit;
        private void OnBorderHit(BorderSide side)
        {
            if(BorderBoundsHit != null)
                BorderBoundsHit(this, new BorderBoundsEventArgs(side));
        }
        /// <summary>
        /// Read only by DataBind; changes to the sequence show only after DataBind runs again, and
        /// each run appends items rather than replacing the existing ones.
        /// </summary>
        public IEnumerable<IGridItemOwnable> DataSource = null;
        public Texture2D BlankSelectionTexture { get; set; }
        public void DataBind()
        {
            if (DataSource == null)
                return;
            foreach (var item in DataSource)
                Add(item, false);

            CreateArrangement();
        }

        public List<GridItem> Items { get; set; }
        public Texture2D BackgroundTexture { get; set; }
        private Point GridPixelSize;
        private Point ItemSize;
        public Rectangle GridRectangle;
        public Rectangle offSetRect;
        public Vector2 setOffset;
        private int _currSelection;
        public bool HasFocus { get; set; }


        public GridItem Selected
        {
            get
            {
                // Returns null for an empty list or for any index outside Items, for example after
                // Remove shortens the list below the stored index.
                if (_currSelection > -1 && _currSelection < Items.Count)
                    return Items[_currSelection];
                return null;
            }
        }

        private int currentRunningHeight = 0;

        /// <summary>
        /// In text mode the result depends on currentRunningHeight, which CreateArrangement resets
        /// to 0 and then advances with each call, so indexes must be visited in order from 0;
        /// ItemData must be a GridItemString, or the cast throws. Heights of 20 and 30 with
        /// ItemSpaceHeight 5 put the tops at Top+0 and Top+25. In image mode rows have a fixed
        /// height: with ItemSize.Y at 64, index 2 sits at Top+128.
        /// </summary>
        public Rectangle CalculateRectangle(int arrayIndex)
        {
            if (SelectListType == ListType.Text)
            {
                int h = ((GridItemString)Items[arrayIndex].ItemData).SurroundingRectangle.Height;
                var rect = new Rectangle(
                    this.GridRectangle.Left,
                    this.GridRectangle.Top + currentRunningHeight,
                    this.ItemSize.X,
                    h);
                this.currentRunningHeight += h + ItemSpaceHeight;
                return rect;
            }
            else
            {
                return new Rectangle(
                    this.GridRectangle.Left,
                    this.GridRectangle.Top + this.ItemSize.Y * arrayIndex,
                    this.ItemSize.X,
                    this.ItemSize.Y);
            }
        }

        public int CurrentSelectionIndex
        {
            get
            {
                return _currSelection;
            }
            set
            {
                // From index 2, Move(-3) gives -1, which is clamped to 0 with a Top border event,
                // and SelectionChanged fires because 0 differs from 2. With no items, 0 or any
                // larger value becomes -1 after a Bottom event.
                if(value < 0)
                {
                    value = 0;
                    OnBorderHit(BorderSide.Top);
                }
                if(value >= Items.Count)
                {
                    value = Items.Count - 1;
                    OnBorderHit(BorderSide.Bottom);
                }
                // Border events fire even when clamping leaves the index unchanged, while
                // SelectionChanged fires only when the index actually changes.
                bool fireEvent = value != _currSelection;
                _currSelection = value;
                if(fireEvent && SelectionChanged != null)
                    SelectionChanged(this, EventArgs.Empty);
            }
        }

        public void Move(int movement)
        {
            CurrentSelectionIndex += movement;
        }

        private void CreateArrangement()
        {
            if (Items == null || Items.Count < 1)
                return;
            // Reset so that text-mode rectangles start again at the top of GridRectangle.
            currentRunningHeight = 0;
            for (int i = 0; i < Items.Count; i++)
                Items[i].Rectangle = CalculateRectangle(i);

            // Sizes the grid as one column of ItemSize.X by ItemSize.Y per item, so 5 items 64
            // high give 320; in text mode this height still uses ItemSize.Y rather than the
            // measured text heights.
            this.GridPixelSize = new Point(ItemSize.X, ItemSize.Y * Items.Count);
            GridRectangle.Width = GridPixelSize.X;
            GridRectangle.Height = GridPixelSize.Y;
        }

        public void AddTextItem(string name, string text)
        {
            // Text items wrap to GridRectangle.Width, which CreateArrangement sets to ItemSize.X
            // once any item exists.
            if (this.SelectListType != ListType.Text)
                throw new Exception("The Select list must be set to 'TEXT' mode in order to use this method. Use SetToTextMode(SpriteFont font) to support text items");
            if (isValidTextMode)
                Add(new GridItemString(name, text, GridRectangle.Width, Font));
        }

        public void Add(IGridItemOwnable item)
        {
            this.Add(item, true);
        }

        private void Add(IGridItemOwnable item, bool updateArrangement)
        {
            Items.Add(new GridItem() { ItemData = item });
            CreateArrangement();
        }

        public void Remove(IGridItemOwnable item)
        {
            GridItem remove = null;
            // Matches by reference and removes only the first matching entry; the selection index
            // is not adjusted, so Selected may return null afterwards.
            foreach (var grid in Items)
            {
                if (grid.ItemData == item)
                {
                    remove = grid;
                    break;
                }
            }
            if (remove != null)
            {
                Items.Remove(remove);
                CreateArrangement();
            }
            
        }

        #region ISpriteDrawable
        public void Draw(SpriteBatch sb)
        {
            Draw(sb, true);
        }

        public PostSpriteDraw PostDrawAction { get; set; }

        /// <summary>
        /// Pass false when the caller has already begun the batch, as the GameTime overload does.
        /// </summary>
        public void Draw(SpriteBatch sb, bool spriteBatchNeedsStart)
        {
            if(spriteBatchNeedsStart)
                sb.Begin();
            if (BackgroundTexture != null)
                sb.Draw(BackgroundTexture, GridRectangle, Color.White);

            GridItem selected = this.Selected;

            if (SelectListType == ListType.Text)
            {
                foreach (var item in Items)
                {
                    if (item.ItemData != null && item.ItemData is GridItemString) 
                    {
                        GridItemString grid = (GridItemString)item.ItemData;
                        // In text mode the selected item uses SelectedColor whatever HasFocus is,
                        // while image mode tints it red only when HasFocus is true.
                        sb.DrawString(grid.TextBox.Font, grid.TextBox.GetLinesCombined(), new Vector2(item.Rectangle.X, item.Rectangle.Y), (selected == item ? SelectedColor : FontColor));
                        // Runs after each drawn item so it can add overlays; items skipped for
                        // missing data or texture get no callback.
                        if (PostDrawAction != null)
                            PostDrawAction(sb, item);
                    }
                }
            }
            else
            {
                foreach (var item in Items)
                {
                    if (item.ItemData != null && item.ItemData.Texture != null)
                    {
                        sb.Draw(item.ItemData.Texture, item.Rectangle, (selected == item && HasFocus) ? Color.Red : Color.White);
                        if (PostDrawAction != null)
                            PostDrawAction(sb, item);
                    }
                }
            }
            
            if(spriteBatchNeedsStart)
                sb.End();
        }

        /// <summary>
        /// Always begins and ends the batch itself. The offset is truncated to whole pixels and
        /// only shifts drawing, leaving the item rectangles unchanged; setOffset keeps the last
        /// offset, and offSetRect keeps the last background or image rectangle drawn.
        /// </summary>
        public void Draw(SpriteBatch sb, Vector2 offset)
        {
            setOffset = offset;
            sb.Begin();
            if (BackgroundTexture != null)
            {
                offSetRect = new Rectangle(GridRectangle.X + (int)offset.X, GridRectangle.Y + (int)offset.Y, GridRectangle.Width, GridRectangle.Height);

                sb.Draw(BackgroundTexture, offSetRect, Color.White);
            }

            GridItem selected = this.Selected;

            if (SelectListType == ListType.Text)
            {
                foreach (var item in Items)
                {
                    if (item.ItemData != null && item.ItemData is GridItemString)
                    {
                        GridItemString grid = (GridItemString)item.ItemData;
                        sb.DrawString(grid.TextBox.Font, grid.TextBox.GetLinesCombined(), new Vector2(item.Rectangle.X + (int)offset.X, item.Rectangle.Y + (int)offset.Y), (selected == item ? SelectedColor : FontColor));
                        if (PostDrawAction != null)
                            PostDrawAction(sb, item);
                    }
                }
            }
            else
            {
                foreach (var item in Items)
                {
                    if (item.ItemData != null && item.ItemData.Texture != null)
                    {
                        offSetRect = new Rectangle(item.Rectangle.X + (int)offset.X, item.Rectangle.Y + (int)offset.Y, item.Rectangle.Width, item.Rectangle.Height);

                        sb.Draw(item.ItemData.Texture, offSetRect, (selected == item && HasFocus) ? Color.Red : Color.White);
                        if (PostDrawAction != null)
                            PostDrawAction(sb, item);
                    }
                }
            }

            sb.End();
        }


        #endregion

        #region IDrawable
        /// <summary>
        /// Assumes the caller has already begun the batch.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            this.Draw(spriteBatch, false);
        }
        #endregion


        public double? Expiration { get; set; }
        public bool RemoveOnExpiration { get; set; }
    }
}
