// Stands in for MainActivity (src/ValtaRa.Droid/ValtaRa/Droid/MainActivity.cs): starts the app on
// the platform stand-in, then reads one command a line from standard input and prints the screen
// after each; end of input quits. The back button does nothing, as MainActivity disables it, so
// there is no command for it.
using System;

namespace ValtaRa.Droid
{
    static class Program
    {
        static void Main()
        {
            Platform.Start();
            var finger = new Finger();
            while (true)
            {
                if (!Console.IsInputRedirected)
                    Console.Write("> ");
                var command = Console.ReadLine();
                if (command == null) break;
                if (command.Trim() == string.Empty) continue;
                if (Console.IsInputRedirected)
                    Console.WriteLine($"> {command.Trim()}");
                Console.Write(finger.Do(command.Trim()));
            }
        }
    }
}
