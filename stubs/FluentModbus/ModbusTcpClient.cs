// Stand-in for the FluentModbus package, written for this project (RalriTor); not the published library.
// Modbus TCP master: MBAP header (transaction id, protocol 0, length, unit) in front of each PDU.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace FluentModbus
{
    public sealed class ModbusTcpClient : ModbusClientBase
    {
        TcpClient tcp;
        NetworkStream stream;
        ushort transactionId;

        /// <summary>Milliseconds allowed for the connect, and for each reply.</summary>
        public int ConnectTimeout { get; set; } = 1000;

        /// <summary>True while the connection is open and the server has not closed it.</summary>
        public bool IsConnected
        {
            get
            {
                var socket = tcp?.Client;
                if (socket == null || !socket.Connected) return false;
                try { return !(socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0); }
                catch (Exception) { return false; }
            }
        }

        /// <summary>Connects; throws TimeoutException("connection timed out") after ConnectTimeout ms.</summary>
        public void Connect(IPEndPoint remoteEndpoint)
        {
            Disconnect();
            var client = new TcpClient(remoteEndpoint.AddressFamily);
            try
            {
                var pending = client.BeginConnect(remoteEndpoint.Address, remoteEndpoint.Port, null, null);
                if (!pending.AsyncWaitHandle.WaitOne(ConnectTimeout)) throw new TimeoutException("connection timed out");
                client.EndConnect(pending);
                client.NoDelay = true;
                stream = client.GetStream();
                stream.ReadTimeout = stream.WriteTimeout = ConnectTimeout;
                tcp = client;
            }
            catch
            {
                client.Close();
                stream = null;
                throw;
            }
        }

        public void Disconnect()
        {
            tcp?.Close();
            tcp = null;
            stream = null;
        }

        private protected override byte[] Transceive(byte unit, byte[] pdu)
        {
            if (stream == null) throw new InvalidOperationException("not connected");
            try
            {
                ushort id = ++transactionId;
                var frame = new byte[7 + pdu.Length];
                frame[0] = (byte)(id >> 8); frame[1] = (byte)id;               // transaction id; protocol id 0
                frame[4] = (byte)((pdu.Length + 1) >> 8); frame[5] = (byte)(pdu.Length + 1);
                frame[6] = unit;
                Buffer.BlockCopy(pdu, 0, frame, 7, pdu.Length);
                stream.Write(frame, 0, frame.Length);
                OnFrameSent(frame);

                var header = new byte[7];
                while (true) // a late reply to an earlier, timed-out request is skipped
                {
                    ModbusFraming.ReadExactly(stream.Read, header, 0, 7);
                    int length = header[4] << 8 | header[5];
                    if (header[2] != 0 || header[3] != 0 || length < 2 || length > 254) throw new IOException("malformed MBAP header");
                    var reply = new byte[length - 1];
                    ModbusFraming.ReadExactly(stream.Read, reply, 0, reply.Length);
                    if ((header[0] << 8 | header[1]) == id && header[6] == unit)
                    {
                        var received = new byte[7 + reply.Length];
                        Buffer.BlockCopy(header, 0, received, 0, 7);
                        Buffer.BlockCopy(reply, 0, received, 7, reply.Length);
                        OnFrameReceived(received);
                        return reply;
                    }
                }
            }
            catch (IOException e) when (e.InnerException is SocketException se
                && (se.SocketErrorCode == SocketError.TimedOut || se.SocketErrorCode == SocketError.WouldBlock))
            {
                Disconnect();
                throw new TimeoutException($"no reply within {ConnectTimeout} ms", e);
            }
            catch
            {
                Disconnect(); // the stream state is unknown after a failure; the caller reconnects
                throw;
            }
        }
    }
}
