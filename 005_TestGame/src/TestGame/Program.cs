namespace TestGame
{
	/// <summary>
	/// The main class.
	/// </summary>
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main(string[] args)
		{
			// The false argument is passed straight to the constructor; what it controls is
			// decided inside ScreenManagerImplementation.
			using (Happy.Logic.ScreenManagerImplementation game = new Happy.Logic.ScreenManagerImplementation(
                false
                ))
			{
				game.Run();
			}
		}
	}
}
