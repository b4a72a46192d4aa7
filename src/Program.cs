namespace Lifted
{
	/// <summary>
	/// The main class.
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main(string[] args)
		{
            //This is the Main method that calls the GameEngine and starts the game.
            GameEngine.Instance.Run();
		}
	}
}
