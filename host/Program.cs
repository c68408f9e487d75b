using System;

/// <summary>
/// The start: builds the first scene, then runs one command a line from standard input until
/// the input ends, a quit command comes or the game quits.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		GameHost host = new GameHost(GameHost.PlatformFromArgs(args));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			try
			{
				if (!host.Run(line))
					break;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
			}
		}
		return 0;
	}
}
