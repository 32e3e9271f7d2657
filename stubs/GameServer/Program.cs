// Stand-in for the game's TCP server, which is not here: it keeps the message board in memory
// and answers the home gift. It listens on 127.0.0.1 port 6688 (--ip IP, --port N change them).
// Packages are framed as PksHelper writes and ReceivePkg reads them: the length (4 + content),
// the ProtocolFlag, then the BinaryFormatter bytes of a ProtocolPkg.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Server;

namespace GameServer
{
    public static class Program
    {
        /// <summary>Fills the unused entries of a page; MessageBoardPanel stops reading at it.</summary>
        const string NoMessage = "没有消息";

        /// <summary>Name and message of each post; a message's number is its index + 1.</summary>
        static readonly List<string[]> Board = new List<string[]>();

        public static void Main(string[] args)
        {
            string ip = "127.0.0.1";
            int port = 6688;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--ip") ip = args[i + 1];
                else if (args[i] == "--port") port = int.Parse(args[i + 1]);
            }
            var listener = new TcpListener(IPAddress.Parse(ip), port);
            listener.Start();
            Console.WriteLine("listening on " + ip + ":" + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    byte[] head = new byte[4];
                    while (Read(stream, head))
                    {
                        byte[] body = new byte[BitConverter.ToInt32(head, 0)];
                        if (body.Length < 4 || !Read(stream, body)) break;
                        var flag = (ProtocolFlag)BitConverter.ToInt32(body, 0);
                        var pkg = (ProtocolPkg)Serialize.BinaryToSerialize(body.Skip(4).ToArray());
                        ProtocolPkg reply = Answer(flag, pkg);
                        if (reply == null) continue;
                        byte[] content = Serialize.SerializeToBinary(reply);
                        byte[] frame = BitConverter.GetBytes(content.Length + 4).Concat(BitConverter.GetBytes((int)flag)).Concat(content).ToArray();
                        stream.Write(frame, 0, frame.Length);
                    }
                }
                catch (Exception e) { Console.WriteLine("connection ended: " + e.Message); }
            }
        }

        static bool Read(Stream stream, byte[] buffer)
        {
            for (int got = 0, n; got < buffer.Length; got += n)
                if ((n = stream.Read(buffer, got, buffer.Length - got)) <= 0) return false;
            return true;
        }

        /// <summary>The reply to one package, or null (KeepAlive, upload).</summary>
        static ProtocolPkg Answer(ProtocolFlag flag, ProtocolPkg pkg)
        {
            Console.WriteLine(flag + " " + pkg.cmd);
            if (flag == ProtocolFlag.HOMEGIFT)
                return new ProtocolPkg { cmd = pkg.cmd, pkg = new GiftPkg { ticks = DateTime.Now.Ticks } };
            if (flag != ProtocolFlag.MESSAGEBOARD) return null;
            var asked = pkg.pkg as MsgPkg;
            lock (Board)
            {
                switch (pkg.cmd)
                {
                    case "upload":
                        Board.Add(new[] { asked.name[0], asked.msg[0] });
                        return null;
                    case "update":
                        return Page(pkg.cmd, Board.Count, Board.Count - 4);
                    case "up":
                        return Page(pkg.cmd, Math.Min(Board.Count, asked.number[0] + 5), asked.number[0] + 1);
                    case "bouttom":
                        return Page(pkg.cmd, asked.number[1] - 1, asked.number[1] - 5);
                    default:
                        return null;
                }
            }
        }

        /// <summary>The messages numbered newest down to oldest, newest first, in a MsgPkg of the default size.</summary>
        static ProtocolPkg Page(string cmd, int newest, int oldest)
        {
            var page = new MsgPkg();
            for (int i = 0; i < page.msg.Length; i++)
            {
                int n = newest - i;
                bool has = n >= Math.Max(oldest, 1) && n <= Board.Count;
                page.number[i] = has ? n : 0;
                page.name[i] = has ? Board[n - 1][0] : NoMessage;
                page.msg[i] = has ? Board[n - 1][1] : NoMessage;
            }
            return new ProtocolPkg { cmd = cmd, pkg = page };
        }
    }
}
