// Stand-in for the FluentModbus package, written for this project (RalriTor); not the published library.
// Request building and reply checking shared by ModbusTcpClient and ModbusRtuClient.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace FluentModbus
{
    /// <summary>A Modbus master. Subclasses only carry a PDU to a unit and bring the reply PDU back.</summary>
    public abstract class ModbusClientBase
    {
        /// <summary>Sends a request PDU to a unit and returns the reply PDU (function code first).</summary>
        private protected abstract byte[] Transceive(byte unit, byte[] pdu);

        /// <summary>Raised with each request frame as written (TCP: MBAP header and PDU; RTU: unit, PDU, CRC).</summary>
        public event Action<byte[]> FrameSent;
        /// <summary>Raised with each reply frame as read, laid out as for FrameSent.</summary>
        public event Action<byte[]> FrameReceived;
        private protected void OnFrameSent(byte[] frame) => FrameSent?.Invoke(frame);
        private protected void OnFrameReceived(byte[] frame) => FrameReceived?.Invoke(frame);

        public Span<byte> ReadCoils(int unitIdentifier, int startingAddress, int quantity)
            => ReadBits(1, unitIdentifier, startingAddress, quantity);

        public Span<byte> ReadDiscreteInputs(int unitIdentifier, int startingAddress, int quantity)
            => ReadBits(2, unitIdentifier, startingAddress, quantity);

        public Span<T> ReadHoldingRegisters<T>(int unitIdentifier, int startingAddress, int count) where T : unmanaged
            => ReadRegisters<T>(3, unitIdentifier, startingAddress, count);

        public Span<T> ReadInputRegisters<T>(int unitIdentifier, int startingAddress, int count) where T : unmanaged
            => ReadRegisters<T>(4, unitIdentifier, startingAddress, count);

        public void WriteSingleCoil(int unitIdentifier, int registerAddress, bool value)
            => Request(unitIdentifier, Header(5, registerAddress, value ? 0xFF00 : 0x0000, 0));

        public void WriteSingleRegister(int unitIdentifier, int registerAddress, short value)
            => Request(unitIdentifier, Header(6, registerAddress, (ushort)value, 0));

        /// <summary>Function 16. <paramref name="dataset"/> is already packed high byte first, two bytes a register.</summary>
        public void WriteMultipleRegisters(byte unitIdentifier, ushort startingAddress, byte[] dataset)
        {
            if (dataset == null || dataset.Length == 0 || dataset.Length % 2 != 0)
                throw new ArgumentException("the data must hold a whole, non-zero number of registers", nameof(dataset));
            var pdu = Header(16, startingAddress, dataset.Length / 2, 1 + dataset.Length);
            pdu[5] = checked((byte)dataset.Length);
            Buffer.BlockCopy(dataset, 0, pdu, 6, dataset.Length);
            Request(unitIdentifier, pdu);
        }

        Span<byte> ReadBits(byte function, int unit, int address, int quantity)
        {
            var reply = Request(unit, Header(function, address, quantity, 0));
            int bytes = (quantity + 7) / 8;
            if (reply.Length != 2 + bytes || reply[1] != bytes) throw new IOException("malformed reply: wrong byte count");
            return new Span<byte>(reply, 2, bytes);
        }

        Span<T> ReadRegisters<T>(byte function, int unit, int address, int count) where T : unmanaged
        {
            if (typeof(T) != typeof(short) && typeof(T) != typeof(ushort))
                throw new NotSupportedException("only 16-bit register types are supported");
            var reply = Request(unit, Header(function, address, count, 0));
            if (reply.Length != 2 + 2 * count || reply[1] != 2 * count) throw new IOException("malformed reply: wrong byte count");
            var values = new short[count];
            for (int i = 0; i < count; i++)
                values[i] = (short)(reply[2 + 2 * i] << 8 | reply[3 + 2 * i]); // wire order is high byte first
            return MemoryMarshal.Cast<short, T>(values.AsSpan());
        }

        /// <summary>A PDU of function, address and one 16-bit field, with room for extra bytes.</summary>
        static byte[] Header(byte function, int address, int value, int extra)
        {
            ushort a = checked((ushort)address), v = checked((ushort)value);
            var pdu = new byte[5 + extra];
            pdu[0] = function; pdu[1] = (byte)(a >> 8); pdu[2] = (byte)a; pdu[3] = (byte)(v >> 8); pdu[4] = (byte)v;
            return pdu;
        }

        /// <summary>Sends a request and checks the reply's function code; an exception reply throws ModbusException.</summary>
        byte[] Request(int unit, byte[] pdu)
        {
            var reply = Transceive(checked((byte)unit), pdu);
            if (reply.Length == 2 && reply[0] == (pdu[0] | 0x80)) throw new ModbusException(pdu[0], reply[1]);
            if (reply.Length < 2 || reply[0] != pdu[0]) throw new IOException("malformed reply: unexpected function code");
            if ((pdu[0] == 5 || pdu[0] == 6) && (reply.Length != 5 || !reply.AsSpan().SequenceEqual(pdu)))
                throw new IOException("malformed reply: write not echoed");
            return reply;
        }
    }
}
