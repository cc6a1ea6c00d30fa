// Stand-in for the FluentModbus package, written for this project (RalriTor); not the published library.
// Shared pieces: the endianness enum, the exception, the table extension methods and framing helpers.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Ports;

namespace FluentModbus
{
    /// <summary>Byte order of register data. Only big-endian (Modbus wire order) is used here.</summary>
    public enum ModbusEndianness
    {
        BigEndian
    }

    /// <summary>Thrown by a client when the server answers with a Modbus exception reply.</summary>
    public class ModbusException : Exception
    {
        public ModbusException(byte functionCode, byte exceptionCode)
            : base($"Modbus exception 0x{exceptionCode:X2} ({Describe(exceptionCode)}) for function 0x{functionCode:X2}")
        {
            ExceptionCode = exceptionCode;
        }

        public byte ExceptionCode { get; }

        static string Describe(byte code) => code switch
        {
            1 => "illegal function",
            2 => "illegal data address",
            3 => "illegal data value",
            0x0B => "gateway target device failed to respond",
            _ => "server error"
        };
    }

    /// <summary>Access to server tables: packed bit tables and register tables kept in wire (big-endian) order.</summary>
    public static class ModbusSpanExtensions
    {
        /// <summary>Sets bit <paramref name="address"/> of a packed bit table (bit 0 of byte 0 is address 0).</summary>
        public static void Set(this Span<byte> bits, int address, bool value)
        {
            if (value) bits[address >> 3] |= (byte)(1 << (address & 7));
            else bits[address >> 3] &= (byte)~(1 << (address & 7));
        }

        /// <summary>Reads bit <paramref name="address"/> of a packed bit table.</summary>
        public static bool Get(this Span<byte> bits, int address) => (bits[address >> 3] & (1 << (address & 7))) != 0;

        /// <summary>Stores a host value in a wire-order register table.</summary>
        public static void SetBigEndian(this Span<short> registers, int address, short value)
            => registers[address] = BitConverter.IsLittleEndian ? BinaryPrimitives.ReverseEndianness(value) : value;

        /// <summary>Reads a host value from a wire-order register table.</summary>
        public static short GetBigEndian(this Span<short> registers, int address)
            => BitConverter.IsLittleEndian ? BinaryPrimitives.ReverseEndianness(registers[address]) : registers[address];
    }

    /// <summary>Framing helpers shared by the TCP and RTU classes.</summary>
    internal static class ModbusFraming
    {
        /// <summary>Reads exactly count bytes with the given read function; end of stream is an error.</summary>
        public static void ReadExactly(Func<byte[], int, int, int> read, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int n = read(buffer, offset, count);
                if (n <= 0) throw new EndOfStreamException("connection closed by the remote side");
                offset += n;
                count -= n;
            }
        }

        /// <summary>CRC-16/Modbus (polynomial 0xA001 reflected, start 0xFFFF).</summary>
        public static ushort Crc(byte[] data, int offset, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int b = 0; b < 8; b++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }

        /// <summary>Builds an RTU frame: unit, PDU, CRC low byte, CRC high byte.</summary>
        public static byte[] RtuFrame(byte unit, byte[] pdu)
        {
            var frame = new byte[pdu.Length + 3];
            frame[0] = unit;
            Buffer.BlockCopy(pdu, 0, frame, 1, pdu.Length);
            ushort crc = Crc(frame, 0, pdu.Length + 1);
            frame[frame.Length - 2] = (byte)crc;
            frame[frame.Length - 1] = (byte)(crc >> 8);
            return frame;
        }

        /// <summary>True when the last two bytes of the first count bytes are the CRC of the rest.</summary>
        public static bool CrcOk(byte[] frame, int count)
            => count >= 4 && Crc(frame, 0, count - 2) == (frame[count - 2] | frame[count - 1] << 8);

        /// <summary>Opens a serial port with 8 data bits.</summary>
        public static SerialPort OpenSerial(string name, int baudRate, Parity parity, StopBits stopBits, int timeoutMs)
        {
            var port = new SerialPort(name, baudRate, parity, 8, stopBits) { ReadTimeout = timeoutMs, WriteTimeout = 1000 };
            port.Open();
            return port;
        }
    }
}
