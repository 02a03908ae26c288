/*
 * Holds mutable static limits on move speed, boost, jump velocity and spin, shared by every
 * character.
 */
namespace TestGame.Logic
{
	public class PhysicsPlayerConstraints
	{
		public PhysicsPlayerConstraints()
		{
		}
		
	    public static float MoveSpeed = 13.6f;
		public static float BoostSpeed = 19.6f;
		public static float JumpVelocity = 31f;
	    public static float SpinSpeed = 2f;	
	}
}
