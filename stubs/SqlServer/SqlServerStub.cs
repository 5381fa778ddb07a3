// A small SQL Server stand-in for the DATABASE suite's SQL Server branch, where no SQL Server runs.
// It speaks only what SqlConnection.Open and Close need of TDS: it answers PRELOGIN saying that it
// supports no encryption, reads LOGIN7, and answers the one accepted user name and password with
// LOGINACK, an ENVCHANGE for the database and DONE, and any other login with ERROR 18456 and DONE.
// It runs no queries.
//
//   mono SqlServerStub.exe PORT USER PASSWORD    (listens on 127.0.0.1:PORT until it is ended)
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStub
{
    public static class Program
    {
        const byte PreLogin = 0x12, Login7 = 0x10, Reply = 0x04;

        static string acceptedUser, acceptedPassword;

        public static void Main(string[] args)
        {
            acceptedUser = args[1];
            acceptedPassword = args[2];
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("Listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    byte type;
                    byte[] message;
                    while ((message = ReadMessage(stream, out type)) != null)
                    {
                        if (type == PreLogin)
                            Send(stream, PreLoginReply());
                        else if (type == Login7)
                            Send(stream, LoginReply(message));
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        // A message is one or more packets: an 8-byte header (type, status, big-endian length) and
        // data; status bit 1 marks the last packet.
        static byte[] ReadMessage(Stream stream, out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadFully(stream, header))
                    return null;
                type = header[0];
                byte[] data = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadFully(stream, data))
                    return null;
                message.Write(data, 0, data.Length);
            } while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        static bool ReadFully(Stream stream, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
            {
                if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0)
                    return false;
            }
            return true;
        }

        static void Send(Stream stream, byte[] data)
        {
            int length = data.Length + 8;
            byte[] header = { Reply, 0x01, (byte)(length >> 8), (byte)length, 0, 0, 1, 0 };
            stream.Write(header, 0, header.Length);
            stream.Write(data, 0, data.Length);
        }

        // Options VERSION, ENCRYPTION (2: not supported), INSTOPT (0: matches) and MARS (0: off).
        static byte[] PreLoginReply()
        {
            return new byte[]
            {
                0x00, 0, 21, 0, 6,
                0x01, 0, 27, 0, 1,
                0x02, 0, 28, 0, 1,
                0x04, 0, 29, 0, 1,
                0xFF,
                15, 0, 0x07, 0xD0, 0, 0,
                0x02,
                0x00,
                0x00
            };
        }

        static byte[] LoginReply(byte[] login)
        {
            string user = LoginString(login, 40, false);
            string password = LoginString(login, 44, true);
            string database = LoginString(login, 68, false);
            MemoryStream reply = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(reply, Encoding.Unicode);
            if (user == acceptedUser && password == acceptedPassword)
            {
                byte[] envChange = Token(w =>
                {
                    w.Write((byte)1);
                    BVarChar(w, database.Length > 0 ? database : "master");
                    BVarChar(w, "master");
                });
                writer.Write((byte)0xE3);
                writer.Write((ushort)envChange.Length);
                writer.Write(envChange);

                byte[] loginAck = Token(w =>
                {
                    w.Write((byte)1);
                    // The TDS version that the client asked for, sent big-endian.
                    for (int i = 7; i >= 4; i--)
                        w.Write(login[i]);
                    BVarChar(w, "SqlServerStub");
                    w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
                });
                writer.Write((byte)0xAD);
                writer.Write((ushort)loginAck.Length);
                writer.Write(loginAck);
                Done(writer, 0x0000);
            }
            else
            {
                byte[] error = Token(w =>
                {
                    w.Write(18456);
                    w.Write((byte)1);
                    w.Write((byte)14);
                    string text = "Login failed for user '" + user + "'.";
                    w.Write((ushort)text.Length);
                    w.Write(Encoding.Unicode.GetBytes(text));
                    BVarChar(w, "SqlServerStub");
                    BVarChar(w, "");
                    w.Write(1);
                });
                writer.Write((byte)0xAA);
                writer.Write((ushort)error.Length);
                writer.Write(error);
                Done(writer, 0x0002);
            }
            return reply.ToArray();
        }

        static byte[] Token(Action<BinaryWriter> write)
        {
            MemoryStream token = new MemoryStream();
            write(new BinaryWriter(token, Encoding.Unicode));
            return token.ToArray();
        }

        static void BVarChar(BinaryWriter writer, string value)
        {
            writer.Write((byte)value.Length);
            writer.Write(Encoding.Unicode.GetBytes(value));
        }

        static void Done(BinaryWriter writer, ushort status)
        {
            writer.Write((byte)0xFD);
            writer.Write(status);
            writer.Write((ushort)0);
            writer.Write(0L);
        }

        // LOGIN7 names each string by a little-endian offset and length in characters at a fixed
        // place. The password's bytes have their nibbles swapped and are XORed with 0xA5.
        static string LoginString(byte[] login, int at, bool password)
        {
            int offset = login[at] | (login[at + 1] << 8);
            int length = (login[at + 2] | (login[at + 3] << 8)) * 2;
            byte[] bytes = new byte[length];
            Array.Copy(login, offset, bytes, 0, length);
            if (password)
            {
                for (int i = 0; i < length; i++)
                {
                    byte b = (byte)(bytes[i] ^ 0xA5);
                    bytes[i] = (byte)((b << 4) | (b >> 4));
                }
            }
            return Encoding.Unicode.GetString(bytes);
        }
    }
}
