// Stand-in for JigLibX 3D physics (not served by any registry): only the collision skin and the
// skin filter that BelveRio.Common's predicates build on.
using System.Collections.Generic;

namespace JigLibX.Collision
{
    public class CollisionSkin
    {
        public CollisionSkin()
        {
            Collisions = new List<object>();
        }

        public int CollisionType { get; set; }

        /// <summary>The collisions this skin takes part in; nothing fills it here.</summary>
        public List<object> Collisions { get; private set; }
    }

    public abstract class CollisionSkinPredicate1
    {
        public abstract bool ConsiderSkin(CollisionSkin skin0);
    }
}
