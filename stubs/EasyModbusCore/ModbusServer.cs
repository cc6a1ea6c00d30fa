// Stands in for the EasyModbusCore package (not served here), written for this project:
// the Modbus slave that ProjectClass_OLD.cs uses. The protocol work is handed on to the
// FluentModbus stand-in (stubs/FluentModbus); the tables below read and write its tables.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using FluentModbus;

namespace EasyModbusCore
{
    /// <summary>
    /// A Modbus TCP slave, or an RTU slave when <see cref="SerialPort"/> is set, for one unit.
    /// Tables, as ProjectClass_OLD indexes them (every table puts its element p of the slave
    /// lists at Modbus address p):
    /// coils, holdingRegisters and inputRegisters are indexed from 1 (index n is address n - 1);
    /// discreteInputs is indexed from 0 (index n is address n).
    /// </summary>
    public class ModbusServer
    {
        const int LogSize = 100;

        // The FluentModbus server whose tables the table objects read and write. Before the first
        // Listen it is a TCP server that is not started, so values set then are kept; each Listen
        // makes a new server for the current settings and carries the tables over.
        ModbusServerBase server;
        readonly Queue<LogEntry> log = new Queue<LogEntry>();

        public ModbusServer()
        {
            server = new ModbusTcpServer();
            server.AddUnit(UnitIdentifier);
            coils = new BitTable(this, false, 1);
            discreteInputs = new BitTable(this, true, 0);
            holdingRegisters = new RegisterTable(this, false, 1);
            inputRegisters = new RegisterTable(this, true, 1);
        }

        /// <summary>TCP port to listen on (all local addresses).</summary>
        public int Port { get; set; } = 502;
        /// <summary>When set (e.g. "COM1"), Listen serves Modbus RTU on this port instead of TCP.</summary>
        public string SerialPort { get; set; }
        public byte UnitIdentifier { get; set; } = 1;
        public int Baudrate { get; set; } = 9600;
        public Parity Parity { get; set; } = Parity.Even;
        public StopBits StopBits { get; set; } = StopBits.One;

        public BitTable coils { get; }
        public BitTable discreteInputs { get; }
        public RegisterTable holdingRegisters { get; }
        public RegisterTable inputRegisters { get; }

        /// <summary>The last requests answered (at most 100), oldest first.</summary>
        public LogEntry[] ModbusLogData
        {
            get { lock (log) return log.ToArray(); }
        }

        /// <summary>Starts serving UnitIdentifier over TCP on Port, or over RTU on SerialPort.</summary>
        public void Listen()
        {
            StopListening();
            ModbusServerBase next;
            if (!string.IsNullOrEmpty(SerialPort))
                next = new ModbusRtuServer(UnitIdentifier) { BaudRate = Baudrate, Parity = Parity, StopBits = StopBits };
            else
            {
                next = new ModbusTcpServer();
                next.AddUnit(UnitIdentifier);
            }
            // Each server here has exactly one unit, which Get*(0) names.
            server.GetCoils(0).CopyTo(next.GetCoils(0));
            server.GetDiscreteInputs(0).CopyTo(next.GetDiscreteInputs(0));
            server.GetHoldingRegisters(0).CopyTo(next.GetHoldingRegisters(0));
            server.GetInputRegisters(0).CopyTo(next.GetInputRegisters(0));
            server = next;
            next.RequestAnswered += (request, reply) => Log(request, reply, next is ModbusTcpServer);
            if (next is ModbusRtuServer rtu) rtu.Start(SerialPort);
            else ((ModbusTcpServer)next).Start(new IPEndPoint(IPAddress.Any, Port));
        }

        /// <summary>Stops serving; the tables keep their values.</summary>
        public void StopListening()
        {
            (server as ModbusTcpServer)?.Dispose();
            (server as ModbusRtuServer)?.Stop();
        }

        /// <summary>Adds an answered request to ModbusLogData, from the request and reply frames as on the wire.</summary>
        void Log(byte[] request, byte[] reply, bool tcp)
        {
            int head = tcp ? 7 : 1, tail = tcp ? 0 : 2; // MBAP header, or RTU unit byte and CRC
            byte[] q = Pdu(request), r = Pdu(reply);
            var entry = new LogEntry { unitIdentifier = request[head - 1], functionCode = q[0] };
            if (tcp)
            {
                entry.transactionIdentifier = Word(request, 0);
                entry.protocolIdentifier = Word(request, 2);
                entry.length = Word(request, 4);
            }
            if ((r[0] & 0x80) == 0 && q.Length >= 5)
            {
                int count = Word(q, 3); // the quantity, or for 05 and 06 the value
                switch (q[0])
                {
                    case 1: case 2:
                        entry.sendCoilValues = new bool[count];
                        for (int i = 0; i < count; i++) entry.sendCoilValues[i] = r.AsSpan(2).Get(i);
                        break;
                    case 3: case 4:
                        entry.sendRegisterValues = new short[count];
                        for (int i = 0; i < count; i++) entry.sendRegisterValues[i] = (short)Word(r, 2 + 2 * i);
                        break;
                    case 5: entry.receiveCoilValues = new ushort[] { (ushort)(count == 0xFF00 ? 1 : 0) }; break;
                    case 6: entry.receiveRegisterValues = new[] { (ushort)count }; break;
                    case 15:
                        entry.receiveCoilValues = new ushort[count];
                        for (int i = 0; i < count; i++) entry.receiveCoilValues[i] = (ushort)(q.AsSpan(6).Get(i) ? 1 : 0);
                        break;
                    case 16:
                        entry.receiveRegisterValues = new ushort[count];
                        for (int i = 0; i < count; i++) entry.receiveRegisterValues[i] = Word(q, 6 + 2 * i);
                        break;
                }
            }
            lock (log)
            {
                log.Enqueue(entry);
                while (log.Count > LogSize) log.Dequeue();
            }

            byte[] Pdu(byte[] frame) => frame.AsSpan(head, frame.Length - head - tail).ToArray();
            static ushort Word(byte[] data, int at) => (ushort)(data[at] << 8 | data[at + 1]);
        }

        /// <summary>Coils or discrete inputs.</summary>
        public sealed class BitTable
        {
            readonly ModbusServer owner;
            readonly bool discrete;
            readonly int firstIndex;

            internal BitTable(ModbusServer owner, bool discrete, int firstIndex)
            {
                this.owner = owner;
                this.discrete = discrete;
                this.firstIndex = firstIndex;
            }

            public bool this[int index]
            {
                get => Bits.Get(Address(index, firstIndex));
                set => Bits.Set(Address(index, firstIndex), value);
            }

            Span<byte> Bits => discrete ? owner.server.GetDiscreteInputs(0) : owner.server.GetCoils(0);
        }

        /// <summary>Holding or input registers, as signed 16-bit values.</summary>
        public sealed class RegisterTable
        {
            readonly ModbusServer owner;
            readonly bool input;
            readonly int firstIndex;

            internal RegisterTable(ModbusServer owner, bool input, int firstIndex)
            {
                this.owner = owner;
                this.input = input;
                this.firstIndex = firstIndex;
            }

            public short this[int index]
            {
                get => Registers.GetBigEndian(Address(index, firstIndex));
                set => Registers.SetBigEndian(Address(index, firstIndex), value);
            }

            Span<short> Registers => input ? owner.server.GetInputRegisters(0) : owner.server.GetHoldingRegisters(0);
        }

        static int Address(int index, int firstIndex)
        {
            int address = index - firstIndex;
            if (address < 0 || address > 65535) throw new IndexOutOfRangeException($"table index {index} is outside {firstIndex} to {65535 + firstIndex}");
            return address;
        }

        /// <summary>One answered request. TCP only: transaction, protocol and length (from the request's MBAP header).</summary>
        public sealed class LogEntry
        {
            public ushort transactionIdentifier;
            public ushort protocolIdentifier;
            public ushort length;
            public byte unitIdentifier;
            public byte functionCode;
            /// <summary>01, 02: the bits sent back.</summary>
            public bool[] sendCoilValues;
            /// <summary>05, 15: the coils written, 1 or 0 each.</summary>
            public ushort[] receiveCoilValues;
            /// <summary>03, 04: the registers sent back.</summary>
            public short[] sendRegisterValues;
            /// <summary>06, 16: the registers written.</summary>
            public ushort[] receiveRegisterValues;
        }
    }
}
