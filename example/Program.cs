using System;
using System.IO;

namespace quicken.Example {
    /// <summary>
    /// Plays the game from an input script: dotnet run --project example -- FILE
    /// </summary>
    public static class Program {
        public static int Main(string[] args) {
            if (args.Length < 1) {
                Console.Error.WriteLine("usage: example SCRIPT");
                return 2;
            }
            Host.Run(File.ReadAllLines(args[0]));
            return 0;
        }
    }
}
