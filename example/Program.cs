using System;
using System.IO;

namespace Example
{
    // The start: plays the game as the phone would and reads one command a line from standard input.
    static class Program
    {
        static void Main(string[] args)
        {
            int at = Array.IndexOf(args, "--save");
            var phone = new Phone(at >= 0 && at + 1 < args.Length ? args[at + 1] : "save", Console.Out);
            phone.Boot();
            for (string line; !phone.Quit && (line = Console.ReadLine()) != null;)
                if (line.Trim().Length > 0) phone.Do(line.Trim());
        }
    }
}
