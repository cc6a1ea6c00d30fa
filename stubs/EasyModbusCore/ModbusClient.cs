// Stands in for the EasyModbusCore package (not served here), written for this project:
// the Modbus master that ProjectClass_OLD.cs uses. The protocol work is handed on to the
// FluentModbus stand-in (stubs/FluentModbus); nothing here builds or parses frames.
using System;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using FluentModbus;

namespace EasyModbusCore
{
    /// <summary>A Modbus TCP or RTU master talking to one unit.</summary>
    public partial class ModbusClient
    {
        public delegate void SendDataChangedHandler(object sender);
        public delegate void ReceiveDataChangedHandler(object sender);

        /// <summary>Raised after a request frame was sent; the frame is in <see cref="sendData"/>.</summary>
        public event SendDataChangedHandler SendDataChanged;
        /// <summary>Raised after a reply frame was received; the frame is in <see cref="receiveData"/>.</summary>
        public event ReceiveDataChangedHandler ReceiveDataChanged;

        /// <summary>The last request frame sent, as on the wire; null before the first.</summary>
        public byte[] sendData { get; private set; }
        /// <summary>The last reply frame received, as on the wire; null before the first.</summary>
        public byte[] receiveData { get; private set; }

        readonly string ipAddress;
        readonly int port;
        readonly string serialPort;
        ModbusClientBase client; // ModbusTcpClient or ModbusRtuClient, made on the first Connect

        /// <summary>A TCP master for 127.0.0.1:502.</summary>
        public ModbusClient() : this("127.0.0.1", 502) { }

        /// <summary>A TCP master for the given host and port.</summary>
        public ModbusClient(string ipAddress, int port)
        {
            this.ipAddress = ipAddress;
            this.port = port;
        }

        /// <summary>An RTU master on the given serial port (e.g. "COM1").</summary>
        public ModbusClient(string serialPort)
        {
            this.serialPort = serialPort;
        }

        public byte UnitIdentifier { get; set; } = 1;
        /// <summary>TCP: milliseconds allowed for the connect and for each reply.</summary>
        public int ConnectionTimeout { get; set; } = 1000;
        public int Baudrate { get; set; } = 9600;
        public Parity Parity { get; set; } = Parity.Even;
        public StopBits StopBits { get; set; } = StopBits.One;

        public bool Connected =>
            client is ModbusTcpClient tcp ? tcp.IsConnected :
            client is ModbusRtuClient rtu && rtu.IsConnected;

        /// <summary>
        /// Opens the connection. A TCP connect that takes longer than ConnectionTimeout throws
        /// TimeoutException("connection timed out").
        /// </summary>
        public void Connect()
        {
            if (serialPort != null)
            {
                var rtu = client as ModbusRtuClient ?? Attach(new ModbusRtuClient());
                rtu.BaudRate = Baudrate;
                rtu.Parity = Parity;
                rtu.StopBits = StopBits;
                rtu.Connect(serialPort, ModbusEndianness.BigEndian);
            }
            else
            {
                var tcp = client as ModbusTcpClient ?? Attach(new ModbusTcpClient());
                tcp.ConnectTimeout = ConnectionTimeout;
                tcp.Connect(new IPEndPoint(Resolve(ipAddress), port));
            }
        }

        public void Disconnect()
        {
            (client as ModbusTcpClient)?.Disconnect();
            (client as ModbusRtuClient)?.Close();
        }

        public bool[] ReadCoils(int startingAddress, int quantity)
            => Unpack(Client.ReadCoils(UnitIdentifier, startingAddress, quantity), quantity);

        public bool[] ReadDiscreteInputs(int startingAddress, int quantity)
            => Unpack(Client.ReadDiscreteInputs(UnitIdentifier, startingAddress, quantity), quantity);

        /// <summary>The registers as signed 16-bit values (sign-extended into int).</summary>
        public int[] ReadHoldingRegisters(int startingAddress, int quantity)
            => Client.ReadHoldingRegisters<short>(UnitIdentifier, startingAddress, quantity).ToArray().Select(v => (int)v).ToArray();

        /// <summary>The registers as signed 16-bit values (sign-extended into int).</summary>
        public int[] ReadInputRegisters(int startingAddress, int quantity)
            => Client.ReadInputRegisters<short>(UnitIdentifier, startingAddress, quantity).ToArray().Select(v => (int)v).ToArray();

        public void WriteSingleCoil(int startingAddress, bool value)
            => Client.WriteSingleCoil(UnitIdentifier, startingAddress, value);

        /// <summary>Only the low 16 bits of <paramref name="value"/> are sent.</summary>
        public void WriteSingleRegister(int startingAddress, int value)
            => Client.WriteSingleRegister(UnitIdentifier, startingAddress, unchecked((short)value));

        /// <summary>
        /// Writes the coils from startingAddress on. The FluentModbus stand-in has no function 15
        /// on its client, so, as ProjectClass.cs does for code "15", this is one function 05
        /// write per coil; the coils before a failing write stay written.
        /// </summary>
        public void WriteMultipleCoils(int startingAddress, bool[] values)
        {
            for (int i = 0; i < values.Length; i++)
                Client.WriteSingleCoil(UnitIdentifier, startingAddress + i, values[i]);
        }

        /// <summary>Function 16; only the low 16 bits of each value are sent.</summary>
        public void WriteMultipleRegisters(int startingAddress, int[] values)
        {
            var data = new byte[2 * values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                data[2 * i] = (byte)(values[i] >> 8);
                data[2 * i + 1] = (byte)values[i];
            }
            Client.WriteMultipleRegisters(UnitIdentifier, checked((ushort)startingAddress), data);
        }

        ModbusClientBase Client => client ?? throw new InvalidOperationException("not connected");

        T Attach<T>(T newClient) where T : ModbusClientBase
        {
            newClient.FrameSent += frame => { sendData = frame; SendDataChanged?.Invoke(this); };
            newClient.FrameReceived += frame => { receiveData = frame; ReceiveDataChanged?.Invoke(this); };
            client = newClient;
            return newClient;
        }

        static bool[] Unpack(Span<byte> bits, int quantity)
        {
            var values = new bool[quantity];
            for (int i = 0; i < quantity; i++) values[i] = bits.Get(i);
            return values;
        }

        static IPAddress Resolve(string host)
        {
            if (IPAddress.TryParse(host, out var address)) return address;
            var all = Dns.GetHostAddresses(host);
            return all.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? all.First();
        }
    }
}
