// Stand-in for the game server that NetworkManager talks to: a TCP server on 127.0.0.1 that
// sends back every byte it receives, on each connection, so sends and receives can be seen.
// Usage: GameServer PORT
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

class Program
{
    static void Main(string[] args)
    {
        int port = int.Parse(args[0]);
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("GameServer listening on 127.0.0.1:" + port);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Task.Run(() => Echo(client));
        }
    }

    static void Echo(TcpClient client)
    {
        using (client)
        {
            NetworkStream stream = client.GetStream();
            byte[] buffer = new byte[4096];
            try
            {
                int n;
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    stream.Write(buffer, 0, n);
                }
            }
            catch (Exception)
            {
                // The client went away; its connection is simply closed.
            }
        }
    }
}
