// Stands in for the process boundary of the DalroNix COM server. There, the server and client connection points are
// objects of one out-of-process COM server, so a DTM's server connection point and the client connection point of
// the Comtest program it starts as a second process meet inside that server. Here the two processes are linked by
// TCP on 127.0.0.1: the process that opens a server connection point listens (on the port in the environment
// variable DALRONIX_PORT, on any free port when it is unset) and the connection id carries that address, so a client
// in another process finds it. A client names the connection id and gets the server's info text back (or "none");
// then each message is one line: its kind and its text in Base64.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DalroNix
{
    public sealed class ConnectionPointLink
    {
        private static TcpListener listener;
        private readonly TcpClient tcp;
        private readonly StreamReader reader;
        private readonly StreamWriter writer;

        /// <summary>A message from the other process: its kind and its text.</summary>
        public event Action<string, string> Received;

        private ConnectionPointLink(TcpClient tcp)
        {
            this.tcp = tcp;
            reader = new StreamReader(tcp.GetStream(), new UTF8Encoding(false));
            writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false));
        }

        /// <summary>
        /// The address ("127.0.0.1:port") this process takes links on; the first call starts listening. For each
        /// client, linked gets the connection id it names and answers the info text, or null for an unknown id.
        /// </summary>
        public static string Listen(Func<string, ConnectionPointLink, string> linked)
        {
            lock (typeof(ConnectionPointLink))
            {
                if (listener == null)
                {
                    int port;
                    int.TryParse(Environment.GetEnvironmentVariable("DALRONIX_PORT"), out port);
                    listener = new TcpListener(IPAddress.Loopback, port);
                    listener.Start();
                    new Thread(() => Accept(linked)) { IsBackground = true }.Start();
                }
                return "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            }
        }

        private static void Accept(Func<string, ConnectionPointLink, string> linked)
        {
            while (true)
            {
                ConnectionPointLink link = new ConnectionPointLink(listener.AcceptTcpClient());
                new Thread(() =>
                {
                    string[] message = link.ReadMessage();
                    string info = (message != null && message[0] == "link") ? linked(message[1], link) : null;
                    if (info == null)
                    {
                        link.Send("none", "");
                        link.tcp.Close();
                        return;
                    }
                    link.Send("info", info);
                    link.ReadMessages();
                }) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// Links to the server connection point of connId at address, its messages going to received; null when
        /// none is there.
        /// </summary>
        public static ConnectionPointLink Connect(string address, string connId, Action<string, string> received, out string info)
        {
            info = null;
            string[] hostPort = address.Split(':');
            int port;
            if (hostPort.Length != 2 || !int.TryParse(hostPort[1], out port))
                return null;
            TcpClient tcp = new TcpClient();
            try
            {
                tcp.Connect(hostPort[0], port);
            }
            catch (SocketException)
            {
                return null;
            }
            ConnectionPointLink link = new ConnectionPointLink(tcp);
            link.Send("link", connId);
            string[] answer = link.ReadMessage();
            if (answer == null || answer[0] != "info")
            {
                tcp.Close();
                return null;
            }
            info = answer[1];
            link.Received += received;
            new Thread(link.ReadMessages) { IsBackground = true }.Start();
            return link;
        }

        public void Send(string kind, string text)
        {
            lock (writer)
            {
                try
                {
                    writer.Write(kind + " " + Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? "")) + "\n");
                    writer.Flush();
                }
                catch (IOException)
                {
                    // the other process has gone: like a call to a COM object whose server has ended
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        private string[] ReadMessage()
        {
            string line;
            try
            {
                line = reader.ReadLine();
            }
            catch (IOException)
            {
                return null;
            }
            if (line == null)
                return null;
            string[] parts = line.Split(' ');
            return new[] { parts[0], parts.Length > 1 ? Encoding.UTF8.GetString(Convert.FromBase64String(parts[1])) : "" };
        }

        private void ReadMessages()
        {
            string[] message;
            while ((message = ReadMessage()) != null)
                Received?.Invoke(message[0], message[1]);
            tcp.Close();
        }
    }
}
