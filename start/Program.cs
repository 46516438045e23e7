/*
 * Runs the game as a console program. It boots and prints the scene description, then echoes each
 * input line, runs it as a command and prints the description again after each success. A failing
 * command prints its error and is skipped; quit or end of input ends with exit code 0.
 */
using System;
using System.Reflection;

/// <summary>Starts the game and reads one typed command a line (see README.md).</summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Game.Boot();
        Console.WriteLine(Game.Describe());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            bool more;
            try { more = Game.Command(line.Trim()); }
            catch (Exception e)
            {
                // Call runs methods through reflection, which wraps their exceptions, so the inner
                // one carries the game's own message.
                if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
                Console.WriteLine("Error: " + e.Message);
                continue;
            }
            if (!more) return 0;
            Console.WriteLine(Game.Describe());
        }
        UnityEngine.Application.Quit();
        return 0;
    }
}
