/*
 * Event data that carries which BorderSide of a list selection was hit.
 */
using System;

namespace BelveRio.Menus
{
    public class BorderBoundsEventArgs : EventArgs
    {
        public BorderSide BorderSide { get; set; }

        public BorderBoundsEventArgs(BorderSide side)
        {
            this.BorderSide = side;
        }
    }
}
