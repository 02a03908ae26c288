/*
 * One zone of a level: a bounding box, the displays, background displays and physics entities that
 * the manager files under it, and a list of neighbor zones. Activate and DeActivate only raise
 * their events for whoever has subscribed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using TestGame.Logic;
using TestGame.Utility;
using BelveRio.Core;

namespace BelveRio.Common._2D
{
    public class SpatialNode2D
    {
        public string Id { get; set; }
        public int Index { get; set; }
        public string Name { get; set; }
        public Rectangle BoundingBox { get; set; }
        public List<PhysicsEntity> PhysicsBodies { get; set; }
        public List<NodeDisplay> Displays { get; set; }
        public List<NodeDisplay> BackgroundDisplays { get; set; }

        public event EventHandler Activating;
        public event EventHandler DeActivating;

        public void Activate()
        {
            if (Activating != null)
            {
                Activating(this, EventArgs.Empty);
            }
        }
        public void DeActivate()
        {
            if (DeActivating != null)
            {
                DeActivating(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Filled by SpatialNode2DManager.OrganizeNodes, which also puts the node itself in this
        /// list.
        /// </summary>
        public List<SpatialNode2D> ConnectedNodes { get; set; }

        public SpatialNode2D()
        {
            PhysicsBodies = new List<PhysicsEntity>();
            Displays = new List<NodeDisplay>();
            ConnectedNodes = new List<SpatialNode2D>();
            BackgroundDisplays = new List<NodeDisplay>();
        }
    }



}
