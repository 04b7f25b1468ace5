using System;
using System.IO;

namespace Peltalix.Player
{
    // The game's start: reads one command a line from standard input and prints what each gives back.
    public static class Program
    {
        public static void Main()
        {
            // The session returns the game's log lines itself; the engine's own console copy is muted.
            TextWriter output = Console.Out;
            Console.SetOut(TextWriter.Null);

            PlayerSession session = PlayerSession.Start();
            output.Write(session.TakeLog());
            output.Flush();

            string line;

            while ((line = Console.ReadLine()) != null)
            {
                output.Write(session.Execute(line));
                output.Flush();

                if (line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }
            }
        }
    }
}
