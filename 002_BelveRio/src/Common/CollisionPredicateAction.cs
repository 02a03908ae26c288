/*
 * Collision predicate that accepts only skins of one collision type, stores each accepted skin in
 * CurrentCollSkin and then invokes Action, which must be assigned first.
 */
using System;
using JigLibX.Collision;

namespace BelveRio.Common
{
    public class CollisionPredicateAction : CollisionTypeExcludePredicate
    {
        public CollisionAction Action;
        public CollisionSkin CurrentCollSkin;
        public CollisionPredicateAction(int collisionType) : base(collisionType)
        {
        }

        #region CollisionSkinPredicate1 Members

        public override bool ConsiderSkin(CollisionSkin skin0)
        {
            if (skin0.CollisionType != this.checkCollisionType)
                return false;
            // Set before Action runs so that the callback can read the skin being considered.
            this.CurrentCollSkin = skin0;
            Action();
            return true;
        }

        #endregion
    }
}
