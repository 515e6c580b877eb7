// Part of the stand-in for the game's server: runs it alone (dotnet run --project stubs/GameServer [-- PORT [STOREFILE]]).
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        /// <summary>
        /// Serves on 127.0.0.1 on the port given (a free one by default), prints the base URL and runs
        /// until Ctrl+C or until stdin closes. A second argument names a file that keeps the players' data.
        /// </summary>
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 0;
            using (var server = new Server(storeFile: args.Length > 1 ? args[1] : null))
            {
                server.Log = Console.Out;
                server.Start(port);
                Console.WriteLine(server.Url);

                var done = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    done.Set();
                };
                new Thread(() =>
                {
                    while (Console.In.ReadLine() != null)
                    {
                    }
                    done.Set();
                }) { IsBackground = true }.Start();
                done.Wait();
            }
            return 0;
        }
    }
}
