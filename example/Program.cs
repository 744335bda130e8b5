using System;

namespace Example
{
	/// <summary>
	/// The start: plays the engine's part for the game's scripts and reads commands from standard
	/// input, one a line, until quit or the end of the input.
	/// </summary>
	public static class Program
	{
		public static int Main()
		{
			using (Session session = new Session())
			{
				Console.WriteLine("Ready. Commands: send OBJECT|CLASS [SCRIPT.]METHOD [VALUE ...], wait SECONDS, key KEY, tilt X, touch DX, load SCENE, show OBJECT, pref KEY, fbuser ID NAME, quit");
				string line;
				while (!session.Quit && (line = Console.ReadLine()) != null)
				{
					string output = session.Run(line);
					if (output.Length > 0) Console.WriteLine(output);
				}
			}
			return 0;
		}
	}
}
