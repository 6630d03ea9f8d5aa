// Starts the reader stand-in (see ReaderStandIn.cs): mono UTRReaderStandIn.exe [port], default 9004.
using System;
using System.Threading;

namespace UTRReaderStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            ReaderStandIn reader = new ReaderStandIn();
            int port = reader.Start(args.Length > 0 ? int.Parse(args[0]) : 9004);
            Console.WriteLine("reader stand-in listening on 127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
