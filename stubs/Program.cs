// Starts one of the stand-in servers:
//   Stubs.exe update http://127.0.0.1:8765/ 1.0.0.0
//   Stubs.exe teamwork 8766
// It runs until the process is killed.
using System;
using System.Threading;

namespace Stubs
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            switch (args[0])
            {
                case "update":
                    new UpdateServer(args[1], args[2]).Start();
                    break;
                case "teamwork":
                    new TeamworkServer(int.Parse(args[1])).Start();
                    break;
            }
            Console.WriteLine(args[0] + " stand-in listening at " + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
