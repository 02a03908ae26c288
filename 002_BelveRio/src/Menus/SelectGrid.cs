/*
 * Lays data items out in a fixed grid of equal cells and tracks one selected cell. Items come in
 * through Add or through DataBind over DataSource. Each change rebuilds the arrangement array row
 * by row and gives each GridItem its screen rectangle. Selection moves only through
 * CurrentSelectionIndex, which clamps to the array and raises BorderBoundsHit and
 * SelectionChanged. Draw paints the background, the item textures and the selection highlight. The
 * grid's cell count is set once in the constructor.
 */
using System;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using BelveRio.Common.ContentTypes;
using BelveRio.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace BelveRio.Menus
{
    public delegate void PostSpriteDraw(SpriteBatch spriteBatch, GridItem item);

    public enum BorderSide { Top, Left, Bottom, Right }

    public enum GridMovementType { Up, UpLeft, Left, LeftDown, Down, DownRight, Right, RightUp }

    public class SelectGrid
    {
        /// <summary>
        /// Loaded in the constructor and drawn as the marker over an empty selected cell.
        /// </summary>
        const String PATH_BLANK_TEXTURE = "textures/white";

        public event EventHandler SelectionChanged;
        public event EventHandler<BorderBoundsEventArgs> BorderBoundsHit;

        /// <summary>
        /// Read only by DataBind, so changes to it show up only when DataBind runs again.
        /// </summary>
        public IEnumerable<IGridItemOwnable> DataSource;

        private void OnBorderHit(BorderSide side)
        {
            if (BorderBoundsHit != null) BorderBoundsHit(this, new BorderBoundsEventArgs(side));
        }

        /// <summary>
        /// GridArrayDimensions holds columns in X and rows in Y, while arrangement is indexed [row,
        /// column].
        /// </summary>
        private Point GridPixelSize, ItemSize, GridArrayDimensions;

        Point _currSelection;
        public Rectangle GridRectangle;
        Rectangle offSetRect;

        public bool HasFocus { get; set; }

        public Texture2D BlankSelectionTexture { get; set; }

        public void DataBind()
        {
            // A null DataSource leaves Items untouched; otherwise Items are cleared first, so
            // binding twice does not duplicate entries.
            if (DataSource != null)
            {
                if (Items != null) Items.Clear();
                foreach (IGridItemOwnable gridItem in DataSource)
                {
                    Add(gridItem, false);
                }
                CreateArrangement();
            }
        }

        public List<GridItem> Items { get; set; }

        public Texture2D BackgroundTexture { get; set; }

        GridItem[,] arrangement = null;
        /// <summary>
        /// Reads the arrangement cell under the current index, giving null for an empty cell, which
        /// Draw then marks with the blank texture.
        /// </summary>
        public GridItem Selected
        {
            get {
                if (arrangement[CurrentSelectionIndex.Y, CurrentSelectionIndex.X] != null) return arrangement[CurrentSelectionIndex.Y, CurrentSelectionIndex.X];
                else return null;
            }
        }

        /// <summary>
        /// With ItemSize 66x50 and GridRectangle at (10,20), index (2,1) gives the rectangle
        /// (142,70,66,50).
        /// </summary>
        public Rectangle CalculateRectangle(Point arrayIndex)
        {
            return new Rectangle(GridRectangle.Left + ItemSize.X * arrayIndex.X, GridRectangle.Top + ItemSize.Y * arrayIndex.Y, ItemSize.X, ItemSize.Y);
        }

        public SelectGrid(Game game, Rectangle locationRect, Point? gridPixelSize, Point? itemSize, Point gridArrayDimensions)
        {
            BlankSelectionTexture = game.Content.Load<Texture2D>(PATH_BLANK_TEXTURE);

            if (!gridPixelSize.HasValue && !itemSize.HasValue ) {
                throw new ArgumentException("Either gridPixelSize or ItemSize needs to be supplied to build a SelectGrid");
            }
                
            Items = new List<GridItem>();


            if (gridPixelSize.HasValue && !itemSize.HasValue)
            {
                GridPixelSize = gridPixelSize.Value;
                // Integer division: 200x100 pixels over 3 columns and 2 rows gives 66x50 cells, so
                // the grid ends up 198 pixels wide.
                ItemSize = new Point(gridPixelSize.Value.X / gridArrayDimensions.X, gridPixelSize.Value.Y / gridArrayDimensions.Y);

            }

            // When both sizes are given, itemSize wins and gridPixelSize is ignored.
            if (itemSize.HasValue)
            {
                ItemSize = (Point)itemSize;
                GridPixelSize = new Point(itemSize.Value.X * gridArrayDimensions.X, itemSize.Value.Y * gridArrayDimensions.Y);
            }

            GridRectangle = locationRect;

            // Width and height are replaced by the size built from the cells, so locationRect
            // supplies only the position.
            GridRectangle.Width = ItemSize.X * gridArrayDimensions.X;
            GridRectangle.Height = ItemSize.Y * gridArrayDimensions.Y;

            GridArrayDimensions = gridArrayDimensions;

            arrangement = new GridItem[gridArrayDimensions.Y, gridArrayDimensions.X];
        }

        /// <summary>
        /// Rebuilds the whole array from Items in list order, filling each row left to right before
        /// moving to the next; items past the last cell get no slot and no new rectangle.
        /// </summary>
        private void CreateArrangement()
        {
            if (Items == null || Items.Count < 1)
            {
                arrangement = new GridItem[GridArrayDimensions.Y, GridArrayDimensions.X];
                return;
            }

            arrangement = new GridItem[GridArrayDimensions.Y, GridArrayDimensions.X];

            int i = 0, j = 0;

            foreach (GridItem item in Items)
            {
                // With 3 columns, the fourth item wraps to row 1, column 0.
                if (i >= GridArrayDimensions.X)
                {
                    i = 0;
                    j++;
                    if (j >= GridArrayDimensions.Y ) break;// this should never happen
                }

                arrangement[j, i] = item;
                arrangement[j, i].Rectangle = CalculateRectangle(new Point(i, j));
                i++;
            }
        }

        public void Add(IGridItemOwnable item)
        {
            Add(item, true);
        }

        private void Add(IGridItemOwnable item, bool updateArrangement)
        {
            // Every add rebuilds the full arrangement, so DataBind costs one rebuild per item plus
            // its final one.
            Items.Add(new GridItem() { ItemData = item });
            CreateArrangement();
        }

        public void Remove(IGridItemOwnable item)
        {
            GridItem removeItem = null;
            // Matches by reference and removes only the first GridItem that wraps this item; an
            // unknown item changes nothing.
            foreach (GridItem gridItem in Items)
            {
                if (gridItem.ItemData == item) 
                {
                    removeItem = gridItem;
                    break;
                }
            }
            if (removeItem != null)
            {
                Items.Remove(removeItem);
                CreateArrangement();
            }
        }

        public Point CurrentSelectionIndex
        {
            get
            {
                return _currSelection;
            }
            set
            {
                // Clamping is done per axis against the current array, and each clamped side
                // raises BorderBoundsHit; in 3 columns by 2 rows, (3,-1) becomes (2,0) and fires
                // Right, then Top.
                int maxArrayX = arrangement.GetLength(1);
                int maxArrayY = arrangement.GetLength(0);

                if (value.X >= maxArrayX)
                {
                    value.X = maxArrayX - 1;
                    OnBorderHit(BorderSide.Right);
                }
                if( value.Y >= maxArrayY)
                {
                    value.Y = maxArrayY - 1;
                    OnBorderHit(BorderSide.Bottom);
                }
                if (value.X < 0)
                {
                    value.X = 0;
                    OnBorderHit(BorderSide.Left);
                }
                if (value.Y < 0)
                {
                    value.Y = 0;
                    OnBorderHit(BorderSide.Top);
                }

                // Compared after clamping, so pushing against a border raises BorderBoundsHit but
                // not SelectionChanged.
                bool selectionChanged = value != _currSelection;
                _currSelection = value;
                if (selectionChanged && SelectionChanged != null)
                    SelectionChanged(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Takes the row change first and the column change second, so Move(0, 1) steps one cell
        /// right.
        /// </summary>
        public void Move(int yMovement, int xMovement)
        {
            CurrentSelectionIndex = new Point(CurrentSelectionIndex.X + xMovement, CurrentSelectionIndex.Y + yMovement);
        }

        public void Draw(SpriteBatch sb)
        {
            // Opens and closes its own batch, so it must not be called inside another Begin/End
            // pair.
            sb.Begin();

            if (BackgroundTexture != null) sb.Draw(BackgroundTexture, GridRectangle, Color.White);
            GridItem currSel = Selected;

            foreach (GridItem item in Items)
            {
                if (item.ItemData != null && item.ItemData.Texture != null)
                    sb.Draw(item.ItemData.Texture, item.Rectangle, (currSel == item && HasFocus) ? Color.Red : Color.White);
            }
            // An empty selected cell is marked in red even when the grid has no focus.
            if (currSel == null) sb.Draw(BlankSelectionTexture, CalculateRectangle(CurrentSelectionIndex), Color.Red);
            sb.End();
        }
		
		/// <summary>
		/// Draws the same things as Draw(sb) with every rectangle shifted by offset, truncated to
		/// whole pixels; offSetRect serves only as a scratch value.
		/// </summary>
		public void Draw(SpriteBatch sb, Vector2 offset)
        {
            sb.Begin();

            if (BackgroundTexture != null)
			{	
				offSetRect = new Rectangle(GridRectangle.X + (int)offset.X, 
										GridRectangle.Y + (int)offset.Y, 
										GridRectangle.Width, 
										GridRectangle.Height);
											
				sb.Draw(BackgroundTexture, offSetRect, Color.White);
			}
            GridItem currSel = Selected;

            foreach (GridItem item in Items)
            {
                if (item.ItemData != null && item.ItemData.Texture != null)
				{
					offSetRect = new Rectangle(item.Rectangle.X + (int)offset.X, 
											item.Rectangle.Y + (int)offset.Y, 
											item.Rectangle.Width, 
											item.Rectangle.Height);

                    sb.Draw(item.ItemData.Texture, offSetRect, (currSel == item && HasFocus) ? Color.Red : Color.White);
				}
			}
			
            if (currSel == null) {
				offSetRect = CalculateRectangle(CurrentSelectionIndex);
					offSetRect = new Rectangle(offSetRect.X + (int)offset.X, 
											offSetRect.Y + (int)offset.Y, 
											offSetRect.Width, 
											offSetRect.Height);
                sb.Draw(BlankSelectionTexture, offSetRect, Color.Red);
			}
			
            sb.End();
        }

    }
}
