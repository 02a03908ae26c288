/*
 * Splits a level into side-by-side zones and uses the player's zone to decide what is drawn and
 * which physics bodies stay awake. In setup, BuildNodes cuts a rectangle into zones and
 * OrganizeNodes links each zone to its neighbors. The display and physics setters lay items out
 * left to right, and AssignDisplaysAndPhysicsBodies files each item under every zone it overlaps,
 * which needs Nodes already filled. Each frame, Update finds the player's zone and clears draw
 * flags, then DrawBackground and DrawForeground draw that zone and its neighbors. When the player
 * changes zones, the old zone's bodies are put to sleep and the new zone's bodies are woken.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TestGame.Logic;
using TestGame.Utility;
using BelveRio.Core;

namespace BelveRio.Common._2D
{
    public class SpatialNode2DManager
    {
        /// <summary>
        /// Zones searched by FindNode and the assign step; BuildNodes does not fill it, the caller
        /// does.
        /// </summary>
        public List<SpatialNode2D> Nodes = new List<SpatialNode2D>();
        List<NodeDisplay> Displays = new List<NodeDisplay>();
        List<NodeDisplay> BackgroundDisplays = new List<NodeDisplay>();
        List<PhysicsEntity> PhysicsEntities = new List<PhysicsEntity>();

        /// <summary>
        /// Backing field for CurrentPlayerNode; Clear writes it directly, so clearing runs no
        /// enable/disable logic.
        /// </summary>
        SpatialNode2D _currentPlayerNode;

        public void Clear()
        {
            _currentPlayerNode = null;
            PreviousNode = null;
            Nodes.Clear();
            Displays.Clear();
            BackgroundDisplays.Clear();
            PhysicsEntities.Clear();
        }

        /// <summary>
        /// How many zones on each side count as connected; OrganizeNodes raises a value of 0 or
        /// below to 1.
        /// </summary>
        public int MaxConnectionsPerDirection { get; set; }
        protected SpatialNode2D PreviousNode { get; private set; }
        public ArrangementType Arrangement { get; set; }
        /// <summary>
        /// Multiplier from texture pixels to level pixels, used by every layout method.
        /// </summary>
        public float LevelScale { get; set; }

        public SpatialNode2D CurrentPlayerNode
        {
            get { return _currentPlayerNode; }
            set
            {
                // Reassigning the same zone does nothing, so calling Update every frame only has
                // an effect when the player crosses into another zone.
                if (value == _currentPlayerNode)
                {
                    return;
                }
                else
                {
                    PreviousNode = _currentPlayerNode;
                    _currentPlayerNode = value;
                    OnPlayerNodeChange();
                }
            }
        }


        /// <summary>
        /// Disables before enabling, so neighbors shared by the old and the new zone are first put
        /// to sleep and then woken, and end up awake.
        /// </summary>
        protected virtual void OnPlayerNodeChange()
        {
            if (PreviousNode != null)
            {
                SetNodeEnabled(PreviousNode, false);
            }
            if (CurrentPlayerNode != null)
            {
                SetNodeEnabled(CurrentPlayerNode, true);
            }
        }
        /// <summary>
        /// Sets Awake to the given value on the bodies of the node and of its connected nodes, and
        /// on disable also clears their displays' draw flags. ConnectedNodes holds the node itself,
        /// so its own bodies get the same value twice.
        /// </summary>
        public void SetNodeEnabled(SpatialNode2D node, bool enabled)
        {


            if (!enabled)
            {
                foreach (var subnode in node.ConnectedNodes)
                {
                    foreach (var d in subnode.Displays)
                    {
                        d.HasDrawnForFrame = false;
                    }
                }

                foreach (var d in node.Displays)
                {
                    d.HasDrawnForFrame = false;
                }
            }



            foreach (var subnode in node.ConnectedNodes)
            {
                foreach (var body in subnode.PhysicsBodies)
                {
                    body.Body.SleepingAllowed = true;
                    body.Body.Awake = enabled;
                }
            }


            foreach (var body in node.PhysicsBodies)
            {
                body.Body.SleepingAllowed = true;
                body.Body.Awake = enabled;
            }

        }


        public void SetForegroundDisplays(List<NodeDisplay> displays, int baseTop = 0, int baseLeft = 0, int? overrideWidth = null, int? overrideHeight = null)
        {
            SetDisplays(DisplayType.Foreground, displays, baseTop, baseLeft, overrideWidth, overrideHeight);
        }

        public void SetBackgroundDisplays(List<NodeDisplay> displays, int baseTop = 0, int baseLeft = 0, int? overrideWidth = null, int? overrideHeight = null)
        {
            SetDisplays(DisplayType.Background, displays, baseTop, baseLeft, overrideWidth, overrideHeight);
        }

        /// <summary>
        /// Displays start at baseLeft and share baseTop; only LeftToRight lays anything out, other
        /// arrangements leave rectangles untouched.
        /// </summary>
        void SetDisplays(DisplayType t, List<NodeDisplay> displays, int baseTop, int baseLeft, int? overrideWidth, int? overrideHeight)//x left to right
        {

            int currY = baseTop;
            int currX = baseLeft;
            int width, height;

            switch (t)
            {
                case DisplayType.Foreground:
                    // The caller's list is stored by reference, so later changes to it reach
                    // AssignDisplaysAndPhysicsBodies.
                    Displays = displays;
                    break;
                case DisplayType.Background:
                    BackgroundDisplays = displays;
                    break;
            }

            foreach (var display in displays)
            {
                if (Arrangement == ArrangementType.LeftToRight)
                {
                    // Example with LevelScale 0.5 and two 256x256 textures from baseLeft 0: the
                    // rectangles are at X 0 and 128, each 128x128. An override replaces the
                    // texture size before scaling.
                    width = overrideWidth.HasValue ?
                        (int)(overrideWidth.Value * LevelScale) :
                        (int)(display.Texture.Width * LevelScale);

                    height = overrideHeight.HasValue ?
                        (int)(overrideHeight.Value * LevelScale) :
                        (int)(display.Texture.Height * LevelScale);

                    display.Rectangle = new Rectangle(currX, currY, width, height);
                    currX += width;
                }
            }
        }




        /// <summary>
        /// Lays physics entities out left to right like SetDisplays, using texture width only; all
        /// of them share baseTop and are put to sleep until SetNodeEnabled wakes their zone.
        /// </summary>
        public void SetAllPhysicsEntities(List<PhysicsEntity> physicsEntities, int baseTop = 0, int baseLeft = 0) //x left to right
        {
            PhysicsEntities = physicsEntities;

            int currY = baseTop;
            int currX = baseLeft;
            int width;

            foreach (var physics in PhysicsEntities)
            {
                if (Arrangement == ArrangementType.LeftToRight)
                {
                    physics.Body.Awake = false;
                    width = (int)(physics.Texture.Asset.Width * LevelScale);

                    // Position is the running left edge plus the scaled origin: currX 100, Origin
                    // (32, 32) and LevelScale 0.5 give (116, baseTop + 16).
                    physics.SetPosition(new Vector2(currX, currY) + physics.Origin * LevelScale);
                    currX += width;

                    // Refreshes Box after the move, because AssignDisplaysAndPhysicsBodies matches
                    // entities to zones by Box.
                    physics.RebuildBoundingBox();
                }
            }
        }


        /// <summary>
        /// Only LeftToRight produces zones; any other arrangement returns an empty list. Widths use
        /// integer division, so a 1000-wide rectangle with count 3 gives three 333-wide zones at
        /// offsets 0, 333 and 666, which cover 999 of the 1000 pixels.
        /// </summary>
        public List<SpatialNode2D> BuildNodes(Rectangle fullContainingRectangle, int count)
        {

            List<SpatialNode2D> nodes = new List<SpatialNode2D>();

            if (Arrangement == ArrangementType.LeftToRight)
            {
                int currX = 0;
                for (int i = 0; i < count; i++)
                {
                    nodes.Add(new SpatialNode2D()
                    {
                        BoundingBox = new Rectangle(fullContainingRectangle.X + currX, fullContainingRectangle.Y, fullContainingRectangle.Width / count, fullContainingRectangle.Height),
                        Id = Guid.NewGuid().ToString(),
                        Name = string.Format("Node {0}", i.ToString())
                    });

                    currX += fullContainingRectangle.Width / count;

                }
            }




            return nodes;
        }

        /// <summary>
        /// Returns the first zone in Nodes order whose box holds the point, or null. XNA's Contains
        /// includes the left edge but not the right, so a point on a shared border belongs to the
        /// zone on its right.
        /// </summary>
        public SpatialNode2D FindNode(Point p)
        {
            foreach (var node in Nodes)
            {
                if (node.BoundingBox.Contains(p))
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first zone in Nodes order that overlaps the rectangle at all, or null.
        /// </summary>
        public SpatialNode2D FindNode(Rectangle r)
        {
            foreach (var node in Nodes)
            {
                if (node.BoundingBox.Contains(r) || node.BoundingBox.Intersects(r))
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// An item that straddles a zone border is added to every zone it touches, and the Contains
        /// checks stop a second run from adding it twice. Run this after Nodes is filled and after
        /// the layout methods, since it reads their rectangles and boxes.
        /// </summary>
        public void AssignDisplaysAndPhysicsBodies()
        {

            foreach (var display in Displays)
            {
                foreach (var node in Nodes)
                {
                    if (node.BoundingBox.Contains(display.Rectangle) || node.BoundingBox.Intersects(display.Rectangle))
                    {
                        if (!node.Displays.Contains(display))
                        {
                            node.Displays.Add(display);
                        }
                    }
                }
            }

            foreach (var background in BackgroundDisplays)
            {

                foreach (var node in Nodes)
                {
                    if (node.BoundingBox.Contains(background.Rectangle) || node.BoundingBox.Intersects(background.Rectangle))
                    {
                        if (!node.BackgroundDisplays.Contains(background))
                        {
                            node.BackgroundDisplays.Add(background);
                        }
                    }
                }
            }




            foreach (var physics in PhysicsEntities)
            {

                foreach (var node in Nodes)
                {
                    if (node.BoundingBox.Contains(physics.Box) || node.BoundingBox.Intersects(physics.Box))
                    {
                        if (!node.PhysicsBodies.Contains(physics))
                        {
                            node.PhysicsBodies.Add(physics);
                        }
                    }
                }
            }



        }

        enum DisplayType
        {
            Foreground,
            Background
        }

        public virtual void OrganizeNodes(List<SpatialNode2D> nodes)
        {

            if (MaxConnectionsPerDirection <= 0)
            {
                MaxConnectionsPerDirection = 1;
            }

            int currIndex = 0;
            if (Arrangement == ArrangementType.LeftToRight)
            {

                // Sorting replaces only this method's local list, so Index and links follow X
                // order while the caller's list keeps its own order.
                nodes = nodes.OrderBy(x => x.BoundingBox.X).ToList();


            }




            foreach (var node in nodes)
            {
                node.Index = currIndex;

                // Each zone links to every zone within MaxConnectionsPerDirection places, itself
                // included: with five zones and a value of 1, zone 0 gets zones 0 to 1 and zone 2
                // gets zones 1 to 3.
                int startRange = currIndex - MaxConnectionsPerDirection < 0 ? 0 : (currIndex - MaxConnectionsPerDirection);
                int endRange = currIndex + MaxConnectionsPerDirection >= nodes.Count ? nodes.Count - 1 : (currIndex + MaxConnectionsPerDirection);

                for (int i = startRange; i <= endRange; i++)
                {
                    node.ConnectedNodes.Add(nodes[i]);
                }

                currIndex++;

            }


        }

        /// <summary>
        /// Physics units are converted to pixels because zone boxes are in display units;
        /// truncation to int happens after conversion.
        /// </summary>
        public void UpdatePlayerPosition(float x, float y)
        {
            // A player outside every zone gives null, which disables the previous zone and leaves
            // both draw methods drawing nothing.
            CurrentPlayerNode = FindNode(new Point(
                (int)ConvertUnits.ToDisplayUnits(x),
                (int)ConvertUnits.ToDisplayUnits(y)
                ));


        }
        /// <summary>
        /// Draws each background display of the player's zone and of its neighbors once. Displays
        /// already flagged this frame are skipped, so a display shared by several zones, or by the
        /// current zone listed among its own neighbors, is drawn only once. Relies on Update having
        /// cleared the flags earlier in the frame.
        /// </summary>
        public void DrawBackground(GameTime gt)
        {
            if (CurrentPlayerNode == null)
            {
                return;
            }

            foreach (var display in CurrentPlayerNode.BackgroundDisplays)
            {
                if (!display.HasDrawnForFrame)
                {
                    display.Draw(gt, BelveRio.Core.Global2dGame.SpriteBatch);
                    display.HasDrawnForFrame = true;
                }
            }
            foreach (var node in CurrentPlayerNode.ConnectedNodes)
            {
                foreach (var display in node.BackgroundDisplays)
                {
                    if (!display.HasDrawnForFrame)
                    {
                        display.Draw(gt, BelveRio.Core.Global2dGame.SpriteBatch);
                        display.HasDrawnForFrame = true;
                    }
                }
            }
        }



        /// <summary>
        /// The same once-per-frame pass as DrawBackground, over the foreground displays.
        /// </summary>
        public void DrawForeground(GameTime gt)
        {

            if (CurrentPlayerNode == null)
            {
                return;
            }

            foreach (var display in CurrentPlayerNode.Displays)
            {
                if (!display.HasDrawnForFrame)
                {
                    display.Draw(gt, BelveRio.Core.Global2dGame.SpriteBatch);
                    display.HasDrawnForFrame = true;
                }
            }

            foreach (var node in CurrentPlayerNode.ConnectedNodes)
            {
                foreach (var display in node.Displays)
                {
                    if (!display.HasDrawnForFrame)
                    {
                        display.Draw(gt, BelveRio.Core.Global2dGame.SpriteBatch);
                        display.HasDrawnForFrame = true;
                    }
                }
            }

        }
        /// <summary>
        /// Call once per frame before the draw methods. It moves the player's zone first, then
        /// clears the draw flags of the new zone's neighbors, which include the zone itself.
        /// </summary>
        public void Update()
        {
            UpdatePlayerPosition(Global2dGame.Player.Body.Position.X,
                Global2dGame.Player.Body.Position.Y);


            //clear
            if (CurrentPlayerNode != null)
            {
                foreach (var node in CurrentPlayerNode.ConnectedNodes)
                {
                    foreach (var display in node.Displays)
                    {
                        display.HasDrawnForFrame = false;
                    }

                    foreach (var display in node.BackgroundDisplays)
                    {
                        display.HasDrawnForFrame = false;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a readable dump of every zone's displays, backgrounds and physics entities with
        /// their rectangles, numbering the zones from 1.
        /// </summary>
        public string PrintAllNodes()
        {
            StringBuilder build = new StringBuilder();
            int currNode = 0;
            foreach (var node in Nodes)
            {
                currNode++;
                build.AppendLine("");
                build.AppendLine("");
                build.AppendFormat("Node {0} {1}",currNode, Environment.NewLine);

                build.AppendLine("-displays:");
                foreach (var display in node.Displays)
                {
                    build.AppendFormat("--- {0} {1}{2}",display.Path, display.Rectangle, Environment.NewLine);
                }

                build.AppendLine("-backgorunds:");
                foreach (var bckdisplay in node.BackgroundDisplays)
                {
                    build.AppendFormat("--- {0} {1}{2}",bckdisplay.Path, bckdisplay.Rectangle, Environment.NewLine);
                }

                build.AppendLine("-physics:");
                foreach (var physics in node.PhysicsBodies)
                {
                    build.AppendFormat("--- {0} {1}{2}", physics.Texture.AssetPath, physics.Box, Environment.NewLine);
                }


            }

            return build.ToString();
        }
    }


}
