// Stand-in for the FluentModbus package, written for this project (RalriTor); not the published library.
// Modbus TCP slave: accepts any number of masters, each served on its own thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace FluentModbus
{
    /// <summary>
    /// A request for a unit that has not been added is answered with exception 0x0B
    /// (gateway target device failed to respond), so the master fails at once instead of timing out.
    /// </summary>
    public sealed class ModbusTcpServer : ModbusServerBase, IDisposable
    {
        readonly List<TcpClient> connections = new List<TcpClient>();
        TcpListener listener;

        /// <summary>A connection with no request for this long is closed. Zero or less: never.</summary>
        public TimeSpan ConnectionTimeout { get; set; } = TimeSpan.FromMinutes(1);

        public void Start(IPEndPoint localEndpoint)
        {
            var l = new TcpListener(localEndpoint);
            l.Start();
            listener = l;
            new Thread(() => Accept(l)) { IsBackground = true, Name = "ModbusTcpServer accept" }.Start();
        }

        void Accept(TcpListener l)
        {
            while (true)
            {
                TcpClient client;
                try { client = l.AcceptTcpClient(); }
                catch (Exception) { return; } // listener stopped
                lock (connections) connections.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true, Name = "ModbusTcpServer connection" }.Start();
            }
        }

        void Serve(TcpClient client)
        {
            try
            {
                client.NoDelay = true;
                var stream = client.GetStream();
                stream.ReadTimeout = ConnectionTimeout > TimeSpan.Zero ? (int)ConnectionTimeout.TotalMilliseconds : Timeout.Infinite;
                var header = new byte[7];
                while (true)
                {
                    ModbusFraming.ReadExactly(stream.Read, header, 0, 7);
                    int length = header[4] << 8 | header[5];
                    if (header[2] != 0 || header[3] != 0 || length < 2 || length > 254) return; // not Modbus: drop the connection
                    var pdu = new byte[length - 1];
                    ModbusFraming.ReadExactly(stream.Read, pdu, 0, pdu.Length);

                    var reply = Process(header[6], pdu) ?? new[] { (byte)(pdu[0] | 0x80), (byte)0x0B };
                    var frame = new byte[7 + reply.Length];
                    Buffer.BlockCopy(header, 0, frame, 0, 4);                  // same transaction and protocol id
                    frame[4] = (byte)((reply.Length + 1) >> 8); frame[5] = (byte)(reply.Length + 1);
                    frame[6] = header[6];
                    Buffer.BlockCopy(reply, 0, frame, 7, reply.Length);
                    stream.Write(frame, 0, frame.Length);
                    var request = new byte[7 + pdu.Length];
                    Buffer.BlockCopy(header, 0, request, 0, 7);
                    Buffer.BlockCopy(pdu, 0, request, 7, pdu.Length);
                    OnRequestAnswered(request, frame);
                }
            }
            catch (Exception) { } // closed by the master, idle timeout, or server disposed
            finally
            {
                client.Close();
                lock (connections) connections.Remove(client);
            }
        }

        /// <summary>Stops listening and closes every connection.</summary>
        public void Dispose()
        {
            listener?.Stop();
            listener = null;
            lock (connections)
            {
                foreach (var c in connections) c.Close();
                connections.Clear();
            }
        }
    }
}
