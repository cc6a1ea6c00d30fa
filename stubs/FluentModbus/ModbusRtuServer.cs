// Stand-in for the FluentModbus package, written for this project (RalriTor); not the published library.
// Modbus RTU slave over a serial port: unit, PDU, CRC-16.
using System;
using System.IO.Ports;
using System.Threading;

namespace FluentModbus
{
    /// <summary>
    /// Frames for a unit that has not been added (including broadcast unit 0) and frames with a bad CRC
    /// get no reply, as other slaves may share the line.
    /// </summary>
    public sealed class ModbusRtuServer : ModbusServerBase
    {
        SerialPort port;

        /// <summary>Creates the server with one unit; more can be added with AddUnit.</summary>
        public ModbusRtuServer(byte unitIdentifier) => AddUnit(unitIdentifier);

        public int BaudRate { get; set; } = 9600;
        public Parity Parity { get; set; } = Parity.Even;
        public StopBits StopBits { get; set; } = StopBits.One;

        /// <summary>True while the serial port is open.</summary>
        public bool IsConnected => port != null && port.IsOpen;

        public void Start(string port)
        {
            Stop();
            // A silence of 3.5 characters ends a frame; 50 ms is the least wait, for coarse serial drivers.
            int gapMs = Math.Max(50, (int)Math.Ceiling(3.5 * 11 * 1000 / BaudRate));
            var p = ModbusFraming.OpenSerial(port, BaudRate, Parity, StopBits, gapMs);
            this.port = p;
            new Thread(() => Serve(p)) { IsBackground = true, Name = "ModbusRtuServer" }.Start();
        }

        public void Stop()
        {
            port?.Close();
            port = null;
        }

        void Serve(SerialPort p)
        {
            var frame = new byte[256];
            int count = 0;
            while (p.IsOpen)
            {
                int b;
                try { b = p.ReadByte(); }
                catch (TimeoutException)
                {
                    // Silence: whatever arrived is a frame (this covers function codes of unknown length).
                    if (ModbusFraming.CrcOk(frame, count)) Answer(p, frame, count);
                    count = 0;
                    continue;
                }
                catch (Exception) { return; } // port closed
                if (b < 0) return;
                if (count == frame.Length) count = 0; // overlong: drop and resynchronise
                frame[count++] = (byte)b;
                // A request of known length with a good CRC is answered without waiting for the silence.
                if (count == ExpectedLength(frame, count) && ModbusFraming.CrcOk(frame, count))
                {
                    Answer(p, frame, count);
                    count = 0;
                }
            }
        }

        static int ExpectedLength(byte[] frame, int count)
        {
            if (count < 2) return -1;
            if (frame[1] >= 1 && frame[1] <= 6) return 8;
            if ((frame[1] == 15 || frame[1] == 16) && count >= 7) return 9 + frame[6];
            return -1;
        }

        void Answer(SerialPort p, byte[] frame, int count)
        {
            var pdu = new byte[count - 3];
            Buffer.BlockCopy(frame, 1, pdu, 0, pdu.Length);
            var reply = Process(frame[0], pdu);
            if (reply == null) return;
            var bytes = ModbusFraming.RtuFrame(frame[0], reply);
            try { p.Write(bytes, 0, bytes.Length); } catch (Exception) { return; }
            OnRequestAnswered(frame.AsSpan(0, count).ToArray(), bytes);
        }
    }
}
