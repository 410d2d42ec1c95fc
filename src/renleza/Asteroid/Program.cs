/*
 * Checks for one valid IP address argument, then hands a UDP socket and that address to Player,
 * which does the playing.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Asteroid.Properties;

namespace renleza.Asteroid
{
    public class Program
    {
        /// <summary>
        /// Takes exactly one argument, the game server's IP address, and plays until stopped.
        /// </summary>
        public static void Main(string[] args)
        {
            Console.Title = Resources.strTitle;
            if (args.Length != 1)
            {
                Console.WriteLine(Resources.strInvalidArgumentCount);
                return;
            }
            IPAddress server;
            if (!IPAddress.TryParse(args[0], out server))
            {
                Console.WriteLine(Resources.strInvalidIP);
                return;
            }
            // The socket takes the address family of the parsed address, so an IPv6 address works
            // as well as an IPv4 one.
            Socket socket = new Socket(server.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            new Player(socket, server).Run();
        }
    }
}
