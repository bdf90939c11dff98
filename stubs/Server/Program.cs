// The servers' stand-in (account, API, demo and media servers are not rebuilt):
// `dotnet run --project stubs/Server -- --port 8090 --data DIR` serves the stored replies in DIR until killed.
using System;
using System.Threading;

namespace Stubs.Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8090;
            string data = ".";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--data") data = args[i + 1];
                else { Console.Error.WriteLine("usage: Server [--port 8090] [--data DIR]"); return 2; }
            }
            using (var server = new StubServer(data, port))
            {
                server.Start();
                Console.WriteLine("servers' stand-in on " + server.Url + ", replies from " + server.DataDir);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
