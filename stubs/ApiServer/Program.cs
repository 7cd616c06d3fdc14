// Local stand-in of the remote advertising API, sign-in and update server, written from the client's calls.
using System;
using System.Threading;

namespace ApiServer
{
    /// <summary>
    /// ApiServer.exe --port N --data file.json: serves http://127.0.0.1:N/ until Ctrl+C.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8700;
            string data = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--data") data = args[i + 1];
            }
            if (data == null)
            {
                Console.Error.WriteLine("usage: ApiServer.exe --port N --data file.json");
                return 1;
            }
            var server = new ApiServer(data);
            server.Start(port);
            Console.WriteLine("API stand-in at {0}/1.0 (sign-in {0}/oauth2/authorize), data {1}", server.BaseAddress, data);
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
