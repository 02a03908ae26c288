/*
 * Collision predicate that accepts a skin only when its CollisionType equals the type given to the
 * constructor; subclasses reuse checkCollisionType for their own test.
 */
using JigLibX.Collision;

namespace BelveRio.Common
{
    public class CollisionTypeExcludePredicate : CollisionSkinPredicate1
    {
        public int checkCollisionType;
        public CollisionTypeExcludePredicate(int collisionType)
        {
            checkCollisionType = collisionType;
        }

        #region CollisionSkinPredicate1 Members

        public override bool ConsiderSkin(CollisionSkin skin0)
        {
            if (skin0.CollisionType == this.checkCollisionType)
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
