// Stand-in for the Yahoo Finance service (its endpoints are gone), written from the program's
// calls: starts the local server that the program reaches through its proxy setting.
using System;
using System.Threading;

namespace YahooFinance
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The only argument, if given, is the port.
            int port = args.Length > 0 ? int.Parse(args[0]) : Server.DefaultPort;
            var server = new Server();
            server.Start(port);
            Console.WriteLine("Yahoo Finance stand-in: proxy at http://127.0.0.1:{0}/ (Ctrl+C stops it)", server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
