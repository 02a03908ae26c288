// Stand-in for JigLibX 3D physics (not served by any registry): only the collision skin and the
// skin filter that BelveRio.Common's predicates build on.
namespace JigLibX.Collision
{
    public class CollisionSkin
    {
        public int CollisionType { get; set; }
    }

    public abstract class CollisionSkinPredicate1
    {
        public abstract bool ConsiderSkin(CollisionSkin skin0);
    }
}
