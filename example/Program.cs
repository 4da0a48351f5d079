using System;
using System.Linq;

/// <summary>
/// Starts the game: builds and loads the scene, then runs one typed command a line.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Scene scene = Scene.Build(args.Contains("--debug"));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			scene.Do(line);
		}
	}
}
