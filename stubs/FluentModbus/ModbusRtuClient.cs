// Stand-in for the FluentModbus package, written for this project (RalriTor); not the published library.
// Modbus RTU master over a serial port: unit, PDU, CRC-16.
using System;
using System.IO;
using System.IO.Ports;

namespace FluentModbus
{
    public sealed class ModbusRtuClient : ModbusClientBase
    {
        const int ReplyTimeoutMs = 1000;
        SerialPort port;

        public int BaudRate { get; set; } = 9600;
        public Parity Parity { get; set; } = Parity.Even;
        public StopBits StopBits { get; set; } = StopBits.One;

        /// <summary>True while the serial port is open.</summary>
        public bool IsConnected => port != null && port.IsOpen;

        public void Connect(string port) => Connect(port, ModbusEndianness.BigEndian);

        /// <summary>Opens the port. Register values are always returned in host order (decoded from big-endian).</summary>
        public void Connect(string port, ModbusEndianness endianness)
        {
            Close();
            this.port = ModbusFraming.OpenSerial(port, BaudRate, Parity, StopBits, ReplyTimeoutMs);
        }

        public void Close()
        {
            port?.Close();
            port = null;
        }

        /// <summary>A reply that does not arrive within the timeout throws TimeoutException (from SerialPort).</summary>
        private protected override byte[] Transceive(byte unit, byte[] pdu)
        {
            if (!IsConnected) throw new InvalidOperationException("not connected");
            port.DiscardInBuffer();
            var request = ModbusFraming.RtuFrame(unit, pdu);
            port.Write(request, 0, request.Length);
            OnFrameSent(request);

            // Reply length: exception 5 bytes; reads 3 + byte count + 2; writes (05, 06, 15, 16) 8 bytes.
            var frame = new byte[256];
            ModbusFraming.ReadExactly(port.Read, frame, 0, 3);
            int total;
            if ((frame[1] & 0x80) != 0) total = 5;
            else if (frame[1] >= 1 && frame[1] <= 4) total = 5 + frame[2];
            else total = 8;
            ModbusFraming.ReadExactly(port.Read, frame, 3, total - 3);

            OnFrameReceived(frame.AsSpan(0, total).ToArray());
            if (!ModbusFraming.CrcOk(frame, total)) throw new IOException("reply CRC error");
            if (frame[0] != unit) throw new IOException("reply from another unit");
            var reply = new byte[total - 3];
            Buffer.BlockCopy(frame, 1, reply, 0, reply.Length);
            return reply;
        }
    }
}
