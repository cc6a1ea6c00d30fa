// Stand-in for the FluentModbus package, written for this project (RalriTor); not the published library.
// Unit tables and request handling (functions 01-06, 15, 16) shared by ModbusTcpServer and ModbusRtuServer.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FluentModbus
{
    /// <summary>
    /// A Modbus slave holding, per unit, 65536 coils, discrete inputs, holding and input registers.
    /// Bit tables are packed (address n is bit n % 8 of byte n / 8); register tables hold wire (big-endian) order,
    /// so use SetBigEndian/GetBigEndian on them.
    /// </summary>
    public abstract class ModbusServerBase
    {
        sealed class Unit
        {
            public readonly byte[] Coils = new byte[8192], DiscreteInputs = new byte[8192];
            public readonly short[] HoldingRegisters = new short[65536], InputRegisters = new short[65536];
        }

        readonly Dictionary<byte, Unit> units = new Dictionary<byte, Unit>();
        private protected readonly object Sync = new object();

        /// <summary>Accepted for compatibility; this stand-in raises no events.</summary>
        public bool EnableRaisingEvents { get; set; }

        /// <summary>Raised after each reply is written, with the request frame and the reply frame as on the wire.</summary>
        public event Action<byte[], byte[]> RequestAnswered;
        private protected void OnRequestAnswered(byte[] request, byte[] reply) => RequestAnswered?.Invoke(request, reply);

        /// <summary>Adds a unit with zeroed tables; adding an existing unit does nothing.</summary>
        public void AddUnit(byte unitIdentifier)
        {
            lock (Sync)
                if (!units.ContainsKey(unitIdentifier)) units.Add(unitIdentifier, new Unit());
        }

        public Span<byte> GetCoils(byte unitIdentifier) => Find(unitIdentifier).Coils;
        public Span<byte> GetDiscreteInputs(byte unitIdentifier) => Find(unitIdentifier).DiscreteInputs;
        public Span<short> GetHoldingRegisters(byte unitIdentifier) => Find(unitIdentifier).HoldingRegisters;
        public Span<short> GetInputRegisters(byte unitIdentifier) => Find(unitIdentifier).InputRegisters;

        /// <summary>Unit 0 means the only unit when exactly one exists; an unknown unit throws ArgumentException.</summary>
        Unit Find(byte unitIdentifier)
        {
            lock (Sync)
            {
                if (units.TryGetValue(unitIdentifier, out var unit)) return unit;
                if (unitIdentifier == 0 && units.Count == 1) foreach (var only in units.Values) return only;
                throw new ArgumentException($"unit {unitIdentifier} has not been added", nameof(unitIdentifier));
            }
        }

        /// <summary>
        /// Executes a request PDU and returns the reply PDU, or null when the unit is not served
        /// (the transport then stays silent or answers with exception 0x0B).
        /// </summary>
        private protected byte[] Process(byte unitIdentifier, byte[] pdu)
        {
            lock (Sync)
            {
                if (pdu.Length == 0 || !units.TryGetValue(unitIdentifier, out var unit)) return null;
                return Execute(unit, pdu);
            }
        }

        static byte[] Execute(Unit unit, byte[] pdu)
        {
            byte function = pdu[0];
            if (function == 0 || (function > 6 && function != 15 && function != 16)) return Error(function, 1); // illegal function
            if (pdu.Length < 5) return Error(function, 3);
            int address = pdu[1] << 8 | pdu[2], value = pdu[3] << 8 | pdu[4];

            switch (function)
            {
                case 1:
                case 2:
                {
                    if (pdu.Length != 5 || value < 1 || value > 2000) return Error(function, 3);
                    if (address + value > 65536) return Error(function, 2);
                    Span<byte> table = function == 1 ? unit.Coils : unit.DiscreteInputs;
                    var reply = new byte[2 + (value + 7) / 8];
                    reply[0] = function; reply[1] = (byte)(reply.Length - 2);
                    var bits = reply.AsSpan(2);
                    for (int i = 0; i < value; i++) bits.Set(i, table.Get(address + i));
                    return reply;
                }
                case 3:
                case 4:
                {
                    if (pdu.Length != 5 || value < 1 || value > 125) return Error(function, 3);
                    if (address + value > 65536) return Error(function, 2);
                    Span<short> table = function == 3 ? unit.HoldingRegisters : unit.InputRegisters;
                    var reply = new byte[2 + 2 * value];
                    reply[0] = function; reply[1] = (byte)(2 * value);
                    MemoryMarshal.AsBytes(table.Slice(address, value)).CopyTo(reply.AsSpan(2)); // table is already wire order
                    return reply;
                }
                case 5:
                    if (pdu.Length != 5 || (value != 0xFF00 && value != 0)) return Error(function, 3);
                    unit.Coils.AsSpan().Set(address, value == 0xFF00);
                    return (byte[])pdu.Clone();
                case 6:
                    if (pdu.Length != 5) return Error(function, 3);
                    pdu.AsSpan(3, 2).CopyTo(MemoryMarshal.AsBytes(unit.HoldingRegisters.AsSpan(address, 1)));
                    return (byte[])pdu.Clone();
                case 15:
                {
                    if (value < 1 || value > 1968 || pdu.Length < 6 || pdu[5] != (value + 7) / 8 || pdu.Length != 6 + pdu[5])
                        return Error(function, 3);
                    if (address + value > 65536) return Error(function, 2);
                    var bits = pdu.AsSpan(6);
                    for (int i = 0; i < value; i++) unit.Coils.AsSpan().Set(address + i, bits.Get(i));
                    return pdu.AsSpan(0, 5).ToArray();
                }
                default: // 16
                {
                    if (value < 1 || value > 123 || pdu.Length < 6 || pdu[5] != 2 * value || pdu.Length != 6 + pdu[5])
                        return Error(function, 3);
                    if (address + value > 65536) return Error(function, 2);
                    pdu.AsSpan(6).CopyTo(MemoryMarshal.AsBytes(unit.HoldingRegisters.AsSpan(address, value)));
                    return pdu.AsSpan(0, 5).ToArray();
                }
            }
        }

        static byte[] Error(byte function, byte code) => new[] { (byte)(function | 0x80), code };
    }
}
