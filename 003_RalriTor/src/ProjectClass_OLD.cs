/*
 * Holds the whole state of a Modbus test tool in one object. That state covers the connection
 * settings, the read and write parameters, the last raw values read and the Tx/Rx text shown to
 * the user. In master mode, ConnectToClientSerial or ConnectToClientTCP build an EasyModbusCore
 * ModbusClient from the public fields. ReadRegisters and ReadCoilsAndDSiscrete then run ReadCycle,
 * which connects, reads by the Function code and disconnects, and they turn the raw array into
 * DataRowView rows numbered from Address. In slave mode a ModbusServer listens, and the Write*
 * methods copy MultipleCoilsSlave or MultipleRegistersSlave into the server's tables and mirror
 * them into ModBusSlave_Settings.xml. Most methods catch their own exceptions and hand the message
 * to AlarmsLogTofile, which writes it to an hourly file under BSAlm.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using EasyModbusCore;
using System.Windows.Forms;
using System.Xml;

namespace RalriTor
{
    /// <summary>
    /// One instance carries all shared state in public fields, and nothing here locks them. Worker
    /// threads started from the send and receive handlers write txData and rxData while other
    /// methods may be reading the same fields.
    /// </summary>
    public class ProjectClass_OLD
    {
        /// <summary>
        /// This is the process working directory at the moment the object is built. The master and
        /// slave settings XML files are placed directly inside it.
        /// </summary>
        public string AppDirectory = Directory.GetCurrentDirectory();
        /// <summary>
        /// It ends with a backslash so that the log methods can append "BSLog" or "BSAlm" to it
        /// directly without adding a separator.
        /// </summary>
        public string RootDirectoryforData = Directory.GetCurrentDirectory() + "\\";
        
        /// <summary>
        /// UpdateSendData replaces this reference with a new thread on every send event.
        /// UpdateReceiveData does the same with receiveThread. Earlier threads are neither joined
        /// nor tracked.
        /// </summary>
        public Thread sendThread;
        public Thread receiveThread;

        public string ReadAssemblyInfo()
        {
            string result = "";
            try
            {
                System.Version version;
                // Getting AssemblyVersion
                version = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
                result = version.ToString();
            }
            catch (Exception exc)
            {
               AlarmsLogTofile(DateTime.Now.ToString() + " : ReadAssemblyInfo // " + exc.Message);
            }
            return result;
        }
        //File
        #region "File Functions"

        public string SerializeXMLFile()
        {
            // The method returns "Success" both when it creates the file and when the file already
            // exists. It returns an empty string only when something throws.
            string Result = "";
            try
            {

                // The path is fixed, whatever the caller later loads. An existing file is never
                // overwritten, so these defaults only reach a machine that has no settings file
                // yet.
                string pathstring = AppDirectory + "\\ModBusTester_Settings.xml";
                if (!File.Exists(pathstring))
                {
                    XmlDocument XMLDoc = new XmlDocument();

                    // The document is still empty here, so DocumentElement is null. InsertBefore
                    // with a null reference node appends, which makes the declaration the first
                    // node.
                    XmlDeclaration xmldecl = XMLDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                    XmlElement root = XMLDoc.DocumentElement;
                    XMLDoc.InsertBefore(xmldecl, root);

                    //Create ModBusMaster 
                    XmlElement ModBusMasterSettings = XMLDoc.CreateElement(string.Empty, "ModBusMasterSettings", string.Empty);
                    // An XML document has exactly one root element. ModBusMasterSettings is that
                    // root, and ConnectionSettings, ReadWriteCycle and SlaveDefinition are added
                    // under it.
                    XMLDoc.AppendChild(ModBusMasterSettings);

                    //ConnectionSettings
                    XmlElement ConnectionSettings = XMLDoc.CreateElement(string.Empty, "ConnectionSettings", string.Empty);
                    ModBusMasterSettings.AppendChild(ConnectionSettings);
                    XmlElement ConnectionType = XMLDoc.CreateElement(string.Empty, "ConnectionType", string.Empty);
                    XmlElement Type = XMLDoc.CreateElement(string.Empty, "Type", string.Empty);
                    XmlElement ResponseTimeout = XMLDoc.CreateElement(string.Empty, "ResponseTimeout", string.Empty);
                    XmlElement DelayBetweenPolls = XMLDoc.CreateElement(string.Empty, "DelayBetweenPolls", string.Empty);
                    XmlElement RTUSettings = XMLDoc.CreateElement(string.Empty, "RTUSettings", string.Empty);
                    XmlElement TCPSettings = XMLDoc.CreateElement(string.Empty, "TCPSettings", string.Empty);
                    XmlElement SerialSettings = XMLDoc.CreateElement(string.Empty, "SerialSettings", string.Empty);

                    // The children are appended in this order, not in the order they were created.
                    // Lookups through XPath go by name, so the order only affects how the saved
                    // file looks.
                    ConnectionSettings.AppendChild(Type);
                    ConnectionSettings.AppendChild(ConnectionType);
                    ConnectionSettings.AppendChild(RTUSettings);
                    ConnectionSettings.AppendChild(ResponseTimeout);
                    ConnectionSettings.AppendChild(DelayBetweenPolls);
                    ConnectionSettings.AppendChild(TCPSettings);
                    ConnectionSettings.AppendChild(SerialSettings);

                    //TCPSettings
                    XmlElement IPAddressOrNodeName = XMLDoc.CreateElement(string.Empty, "IPAddressOrNodeName", string.Empty);
                    XmlElement ServerPort = XMLDoc.CreateElement(string.Empty, "ServerPort", string.Empty);
                    XmlElement ConnectTimeout = XMLDoc.CreateElement(string.Empty, "ConnectTimeout", string.Empty);
                    XmlElement InternetProtocolVersion = XMLDoc.CreateElement(string.Empty, "InternetProtocolVersion", string.Empty);

                    TCPSettings.AppendChild(IPAddressOrNodeName);
                    TCPSettings.AppendChild(ServerPort);
                    TCPSettings.AppendChild(ConnectTimeout);
                    TCPSettings.AppendChild(InternetProtocolVersion);
                    // All values are stored as text, so anyone reading them back through
                    // ReadFromXMLFile must parse numbers and flags. For example, ResponseTimeout
                    // comes back as "1000", not as an int.
                    XmlText typeText = XMLDoc.CreateTextNode("ModBus TCP/IP");
                    XmlText ConnectionTypeText = XMLDoc.CreateTextNode("Master");
                    XmlText RTUSettingsText = XMLDoc.CreateTextNode("RTU");
                    XmlText ResponseTimeoutText = XMLDoc.CreateTextNode("1000");
                    XmlText DelayBetweenPollsText = XMLDoc.CreateTextNode("20");
                    XmlText IPAddressOrNodeNameText = XMLDoc.CreateTextNode("127.0.0.1");
                    XmlText ServerPortText = XMLDoc.CreateTextNode("502");
                    XmlText ConnectTimeoutText = XMLDoc.CreateTextNode("3000");
                    XmlText InternetProtocolVersionText = XMLDoc.CreateTextNode("IPV4");


                    Type.AppendChild(typeText);
                    ConnectionType.AppendChild(ConnectionTypeText);
                    RTUSettings.AppendChild(RTUSettingsText);
                    ResponseTimeout.AppendChild(ResponseTimeoutText);
                    DelayBetweenPolls.AppendChild(DelayBetweenPollsText);
                    IPAddressOrNodeName.AppendChild(IPAddressOrNodeNameText);
                    ServerPort.AppendChild(ServerPortText);
                    ConnectTimeout.AppendChild(ConnectTimeoutText);
                    InternetProtocolVersion.AppendChild(InternetProtocolVersionText);

                    //SerialSettings
                    XmlElement COM = XMLDoc.CreateElement(string.Empty, "COM", string.Empty);
                    XmlElement BaudRate = XMLDoc.CreateElement(string.Empty, "BaudRate", string.Empty);
                    XmlElement DataBits = XMLDoc.CreateElement(string.Empty, "DataBits", string.Empty);
                    XmlElement Parity = XMLDoc.CreateElement(string.Empty, "Parity", string.Empty);
                    XmlElement StopBits = XMLDoc.CreateElement(string.Empty, "StopBits", string.Empty);

                    SerialSettings.AppendChild(COM);
                    SerialSettings.AppendChild(BaudRate);
                    SerialSettings.AppendChild(DataBits);
                    SerialSettings.AppendChild(Parity);
                    SerialSettings.AppendChild(StopBits);

                    // The COM element gets a single space. Reading it back yields " " rather than
                    // an empty string.
                    XmlText COMText = XMLDoc.CreateTextNode(" ");
                    // These serial defaults are written only to the file. The BaudRate field
                    // itself starts at 9600, so which value takes effect depends on whoever copies
                    // file values into the fields.
                    XmlText BaudRateText = XMLDoc.CreateTextNode("300");
                    XmlText DataBitsText = XMLDoc.CreateTextNode("8");
                    XmlText ParityText = XMLDoc.CreateTextNode("Even");
                    XmlText StopBitsText = XMLDoc.CreateTextNode("1");

                    COM.AppendChild(COMText);
                    BaudRate.AppendChild(BaudRateText);
                    DataBits.AppendChild(DataBitsText);
                    Parity.AppendChild(ParityText);
                    StopBits.AppendChild(StopBitsText);

                    //ModBusMasterCycle
                    XmlElement ReadWriteCycle = XMLDoc.CreateElement(string.Empty, "ReadWriteCycle", string.Empty);
                    ModBusMasterSettings.AppendChild(ReadWriteCycle);

                    XmlElement SlaveID = XMLDoc.CreateElement(string.Empty, "SlaveID", string.Empty);
                    XmlElement Function = XMLDoc.CreateElement(string.Empty, "Function", string.Empty);
                    XmlElement Mode = XMLDoc.CreateElement(string.Empty, "Mode", string.Empty);
                    XmlElement Address = XMLDoc.CreateElement(string.Empty, "Address", string.Empty);
                    XmlElement Quantity = XMLDoc.CreateElement(string.Empty, "Quantity", string.Empty);
                    XmlElement ScanRate = XMLDoc.CreateElement(string.Empty, "ScanRate", string.Empty);
                    XmlElement Disable = XMLDoc.CreateElement(string.Empty, "Disable", string.Empty);
                    XmlElement View = XMLDoc.CreateElement(string.Empty, "View", string.Empty);
                    XmlElement Request = XMLDoc.CreateElement(string.Empty, "Request", string.Empty);

                    ReadWriteCycle.AppendChild(SlaveID);
                    ReadWriteCycle.AppendChild(Function);
                    ReadWriteCycle.AppendChild(Mode);
                    ReadWriteCycle.AppendChild(Address);
                    ReadWriteCycle.AppendChild(Quantity);
                    ReadWriteCycle.AppendChild(ScanRate);
                    ReadWriteCycle.AppendChild(Disable);
                    ReadWriteCycle.AppendChild(View);
                    ReadWriteCycle.AppendChild(Request);

                    //ModBus Disable Settings
                    XmlElement ReadWriteDisabled = XMLDoc.CreateElement(string.Empty, "ReadWriteDisabled", string.Empty);
                    // The flags are stored as "False" or "True", the form produced by
                    // bool.ToString. bool.Parse can read that form back.
                    XmlElement DisableOnError = XMLDoc.CreateElement(string.Empty, "DisableOnError", string.Empty);
                    Disable.AppendChild(ReadWriteDisabled);
                    Disable.AppendChild(DisableOnError);

                    //ModBus View Settings
                    XmlElement Rows = XMLDoc.CreateElement(string.Empty, "Rows", string.Empty);
                    XmlElement HideNameColumns = XMLDoc.CreateElement(string.Empty, "HideNameColumns", string.Empty);
                    XmlElement PLCAddress = XMLDoc.CreateElement(string.Empty, "PLCAddress", string.Empty);
                    XmlElement AddressInCell = XMLDoc.CreateElement(string.Empty, "AddressInCell", string.Empty);
                    XmlElement EnronDanielMode = XMLDoc.CreateElement(string.Empty, "EnronDanielMode", string.Empty);
                    View.AppendChild(Rows);
                    View.AppendChild(HideNameColumns);
                    View.AppendChild(PLCAddress);
                    View.AppendChild(AddressInCell);
                    View.AppendChild(EnronDanielMode);

                    //ModBus Request Settings
                    XmlElement RTU = XMLDoc.CreateElement(string.Empty, "RTU", string.Empty);
                    XmlElement ASCII = XMLDoc.CreateElement(string.Empty, "ASCII", string.Empty);
                    Request.AppendChild(RTU);
                    Request.AppendChild(ASCII);

                    //ModBusMaster Cycle
                    XmlText SlaveIDText = XMLDoc.CreateTextNode("1");
                    // The stored text starts with the two-character code followed by a
                    // description. The Function field that ReadCycle switches on holds only the
                    // code, such as "03".
                    XmlText FunctionText = XMLDoc.CreateTextNode("03 Read Holding Registers (4x)");
                    XmlText ModeText = XMLDoc.CreateTextNode("DEC");
                    XmlText AddressText = XMLDoc.CreateTextNode("0");
                    XmlText QuantityText = XMLDoc.CreateTextNode("10");
                    XmlText ScanRateText = XMLDoc.CreateTextNode("1000");

                    XmlText DisableRequestText = XMLDoc.CreateTextNode("False");
                    XmlText DisableAlarmText = XMLDoc.CreateTextNode("False");

                    XmlText RowsText = XMLDoc.CreateTextNode("10");
                    XmlText HideNameColumnsText = XMLDoc.CreateTextNode("False");
                    XmlText PLCAddressText = XMLDoc.CreateTextNode("False");
                    XmlText AddressInCellText = XMLDoc.CreateTextNode("False");
                    XmlText EnronDanielModeText = XMLDoc.CreateTextNode("False");

                    // RTU and ASCII get empty text nodes, so they are saved as elements with no
                    // content. Reading them back gives an empty string.
                    XmlText RTUText = XMLDoc.CreateTextNode("");
                    XmlText ASCIIText = XMLDoc.CreateTextNode("");

                    SlaveID.AppendChild(SlaveIDText);
                    Function.AppendChild(FunctionText);
                    Mode.AppendChild(ModeText);
                    Address.AppendChild(AddressText);
                    Quantity.AppendChild(QuantityText);
                    ScanRate.AppendChild(ScanRateText);
                    ReadWriteDisabled.AppendChild(DisableRequestText);
                    DisableOnError.AppendChild(DisableAlarmText);
                    Rows.AppendChild(RowsText);
                    HideNameColumns.AppendChild(HideNameColumnsText);
                    PLCAddress.AppendChild(PLCAddressText);
                    AddressInCell.AppendChild(AddressInCellText);
                    EnronDanielMode.AppendChild(EnronDanielModeText);
                    RTU.AppendChild(RTUText);
                    ASCII.AppendChild(ASCIIText);

                    //ModBusSlaveCycle
                    XmlElement SlaveDefinition = XMLDoc.CreateElement(string.Empty, "SlaveDefinition", string.Empty);
                    ModBusMasterSettings.AppendChild(SlaveDefinition);

                    XmlElement SlaveIDSlave = XMLDoc.CreateElement(string.Empty, "SlaveID", string.Empty);
                    XmlElement FunctionSlave = XMLDoc.CreateElement(string.Empty, "Function", string.Empty);
                    XmlElement AddressSlave = XMLDoc.CreateElement(string.Empty, "Address", string.Empty);
                    XmlElement QuantitySlave = XMLDoc.CreateElement(string.Empty, "Quantity", string.Empty);
                    XmlElement ResponseDelaySlave = XMLDoc.CreateElement(string.Empty, "ResponseDelay", string.Empty);

                    XmlElement PLCAddressSlave = XMLDoc.CreateElement(string.Empty, "PLCAddress", string.Empty);

                    SlaveDefinition.AppendChild(SlaveIDSlave);
                    SlaveDefinition.AppendChild(FunctionSlave);
                    SlaveDefinition.AppendChild(AddressSlave);
                    SlaveDefinition.AppendChild(QuantitySlave);
                    SlaveDefinition.AppendChild(ResponseDelaySlave);
                    SlaveDefinition.AppendChild(PLCAddressSlave);

                    //ModBusSlave Cycle
                    XmlText SlaveIDTextSlave = XMLDoc.CreateTextNode("1");
                    XmlText FunctionTextSlave = XMLDoc.CreateTextNode("03 Holding Register (4x)");

                    // The slave default start address is "40000", while the master cycle default
                    // Address above is "0".
                    XmlText AddressTextSlave = XMLDoc.CreateTextNode("40000");
                    XmlText QuantityTextSlave = XMLDoc.CreateTextNode("10");
                    XmlText ResponseDelayTextSlave = XMLDoc.CreateTextNode("1000");

                    XmlText PLCAddressTextSlave = XMLDoc.CreateTextNode("True");

                    SlaveIDSlave.AppendChild(SlaveIDTextSlave);
                    FunctionSlave.AppendChild(FunctionTextSlave);

                    AddressSlave.AppendChild(AddressTextSlave);
                    QuantitySlave.AppendChild(QuantityTextSlave);
                    ResponseDelaySlave.AppendChild(ResponseDelayTextSlave);

                    PLCAddressSlave.AppendChild(PLCAddressTextSlave);

                    //Finaly Create
                    XMLDoc.Save(AppDirectory + "//ModBusTester_Settings.xml");
                }
                // This is reached both after creating the file and when the file already existed.
                Result = "Success";

            }
            catch (Exception exc)
            {
                // After a failure Result stays an empty string, and callers can test for that
                // instead of "Success".
                AlarmsLogTofile(DateTime.Now.ToString() + " : SerializeXMLFile // " + exc.Message);
            }

            return Result;

        }

        /// <summary>
        /// Replaces the inner markup of the first node matched by NodeSelect and saves the file. A
        /// missing file triggers SerializeXMLFile, which creates only ModBusTester_Settings.xml in
        /// AppDirectory. For any other path the Load below then throws, the message is logged and
        /// an empty string is returned.
        /// </summary>
        public string WriteInXMLFile(string FULLFileName, string NodeSelect, string NodeData)
        {
            string Result = string.Empty;

            string pathstring = FULLFileName;
            // The existence check and the call to SerializeXMLFile sit outside the try.
            // SerializeXMLFile catches its own exceptions, so a failure there surfaces only later,
            // as a failed Load.
            if (!File.Exists(pathstring))
            {
                SerializeXMLFile();
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(pathstring);
                XmlNode node;
                // Root node you want to get the data from.
                XmlElement root = doc.DocumentElement;
                // The node is looked up twice: once from the root element and once from the
                // document. Both lookups agree only for absolute paths starting with "/". A
                // relative path found from the root would come back null from the document, and
                // the write would end in the catch.
                node = root.SelectSingleNode(NodeSelect);

                if (node != null)
                {
                    XmlNode currNode = doc.SelectSingleNode(NodeSelect);
                    // InnerXml parses NodeData as markup. A value such as "a<b" is not well-formed
                    // and throws, so text containing < or & has to be escaped by the caller. When
                    // that happens nothing is saved.
                    currNode.InnerXml = NodeData;
                }

                // The whole file is rewritten even when no node matched. In that case the content
                // is unchanged and the result is still "Success".
                doc.Save(pathstring);

                Result = "Success";

            }
            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : EditXMLFile // " + exc.Message);
            }
            return Result;

        }

        /// <summary>
        /// Returns the inner markup of the first node matched by NodeName. If the node is missing
        /// or loading fails, it returns an empty string. A missing file triggers SerializeXMLFile,
        /// which creates only ModBusTester_Settings.xml in AppDirectory, whatever XMLFilePath says.
        /// </summary>
        public string ReadFromXMLFile(string XMLFilePath, string NodeName)
        {
            string xmlfile = string.Empty;
            try
            {
                string pathstring = XMLFilePath;
                if (!File.Exists(pathstring))
                {
                    SerializeXMLFile();
                }

                XmlDocument doc = new XmlDocument();
                doc.Load(pathstring);
                XmlNode node;
                // Root node you want to get the data from.
                XmlElement root = doc.DocumentElement;
                // As in WriteInXMLFile, NodeName should be an absolute XPath. The second lookup
                // starts from the document node, so a relative path would give null there and end
                // in the catch.
                node = root.SelectSingleNode(NodeName);
                if (node != null)
                {
                    XmlNode currNode = doc.SelectSingleNode(NodeName);
                    // InnerXml returns markup, so child elements come back as tags and special
                    // characters as entities such as &amp;.
                    xmlfile = currNode.InnerXml;
                }
                else
                {
                    xmlfile = "";
                }
            }

            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : GetSettingsFromXMLFile // " + exc.Message);
            }
            return xmlfile;
        }

        /// <summary>
        /// Same lookup as ReadFromXMLFile, but without creating a default file. A missing file
        /// makes Load throw, and the method logs the error and returns an empty string.
        /// </summary>
        public string ReadDataFromXMLFile(string XMLFilePath, string NodeName)
        {
            string Result = string.Empty;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(XMLFilePath);
                XmlNode node;
                // Root node you want to get the data from.
                XmlElement root = doc.DocumentElement;
                node = root.SelectSingleNode(NodeName);
                if (node != null)
                {
                    XmlNode currNode = doc.SelectSingleNode(NodeName);
                    Result = currNode.InnerXml;
                }
                else
                {
                    Result = "";
                }
            }
            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : GetDataFronXMLFile // " + exc.Message);
            }
            return Result;

        }
#endregion
        //ModBusMaster Logic
        #region "ModBusMaster"

        //ModBus Serial Port Connect Functions
        public string ConnectToClientSerial()
        {
            // Returns "Connected", "Disconnected" or "connection timed out". It returns an empty
            // string when ConnectionType is neither "Master" nor "Slave", because neither branch
            // runs.
            string strResult = string.Empty;

            try
            {
                // ConnectionType is compared case-sensitively, so "master" takes neither branch.
                if (ConnectionType == "Master")
                {
                    // Each call builds a fresh client on SerialPortName and stores it in the
                    // shared field. The previous client object is simply replaced, so
                    // DisonnectToClientSerial is the way to release a port it still holds.
                    modbusClient = new EasyModbusCore.ModbusClient(SerialPortName);
                    // Convert.ToByte throws OverflowException for any SlaveID outside 0..255, for
                    // example 300. The catch then turns that into "Disconnected".
                    modbusClient.UnitIdentifier = Convert.ToByte(SlaveID);
                    modbusClient.Baudrate = BaudRate;
                    // Enum.Parse accepts the System.IO.Ports.Parity names None, Odd, Even, Mark
                    // and Space, case-sensitively, or a numeric string. Any other text throws
                    // ArgumentException and the result is "Disconnected".
                    modbusClient.Parity = (System.IO.Ports.Parity) Enum.Parse(typeof(System.IO.Ports.Parity),Parity);
                    modbusClient.ConnectionTimeout = ConnectTimeout;


                    // Only 1 and 2 are mapped. Any other StopBit value leaves the client's
                    // StopBits as it was.
                    if (StopBit == 1)
                    {
                        modbusClient.StopBits = System.IO.Ports.StopBits.One;
                    }
                    else if (StopBit == 2)
                    {
                        modbusClient.StopBits = System.IO.Ports.StopBits.Two;
                    }
                    if (!modbusClient.Connected)
                    {
                        modbusClient.Connect();
                    }

                    // The result is read from Connected after the attempt, so a Connect call that
                    // returns without connecting reports "Disconnected".
                    if (modbusClient.Connected)
                    {
                        strResult = "Connected";
                    }
                    else
                    {
                        strResult = "Disconnected";
                    }
                }
                else if (ConnectionType == "Slave")
                {

                    // The slave branch reuses the current modbusServer object, unlike the TCP
                    // slave branch, which builds a new one while not listening.
                    modbusServer.SerialPort = SerialPortName;
                    modbusServer.UnitIdentifier = Convert.ToByte(SlaveIDSlave);
                    modbusServer.Baudrate = BaudRate;
                    modbusServer.Parity = (System.IO.Ports.Parity)Enum.Parse(typeof(System.IO.Ports.Parity), Parity);

                    if (StopBit == 1)
                    {
                        modbusServer.StopBits = System.IO.Ports.StopBits.One;
                    }
                    else if (StopBit == 2)
                    {
                        modbusServer.StopBits = System.IO.Ports.StopBits.Two;
                    }
                    // When Listen is already true, Listen() is not called again and the result is
                    // still "Connected". The flag only records what this class did, not the port's
                    // real state.
                    if (!Listen)
                    {
                        modbusServer.Listen();
                        Listen = true;
                        strResult = "Connected";
                    }
                    else
                    {
                        Listen = true;
                        strResult = "Connected";
                    }
                }

            }
            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ConnectToClientSerial // " + exc.Message);
                // The exception message is compared exactly and case-sensitively. Any other
                // message, including a differently worded timeout, gives "Disconnected".
                if (exc.Message == "connection timed out")
                {
                    strResult = "connection timed out";
                }
                else
                {
                    strResult = "Disconnected";
                }
            }
            return strResult;
        }

        //ModBus TCP Connect Functions
        public string ConnectToClientTCP()
        {

            // Same results as ConnectToClientSerial: "Connected", "Disconnected", "connection
            // timed out", or an empty string for an unknown ConnectionType.
            string strResult = string.Empty;

            try
            {
                if (ConnectionType == "Master")
                {
                    // The client is rebuilt on every call from IPAddress and Port, so changes to
                    // those fields take effect on the next connect.
                    modbusClient = new EasyModbusCore.ModbusClient(IPAddress, Port);
                    modbusClient.ConnectionTimeout = ConnectTimeout;
                    modbusClient.UnitIdentifier = Convert.ToByte(SlaveID);
                    if (!modbusClient.Connected)
                    {
                        modbusClient.Connect();
                    }

                    if (modbusClient.Connected)
                    {
                        strResult = "Connected";
                    }
                    else
                    {
                        strResult = "Disconnected";
                    }
                }
                else if (ConnectionType == "Slave")
                {
                    // A server that is already listening is kept, so its socket is not left open.
                    if (!Listen) modbusServer = new EasyModbusCore.ModbusServer();
                    // UnitIdentifier and Port are written even to a server that is already
                    // listening. Listen() is not called again in that case, so a new Port is
                    // applied only after a disconnect followed by another connect.
                    modbusServer.UnitIdentifier = Convert.ToByte(SlaveIDSlave);
                    modbusServer.Port = Port;

                    if (!Listen)
                    {
                        modbusServer.Listen();
                        Listen = true;
                        strResult = "Connected";
                    }
                    else
                    {
                        Listen = true;
                        strResult = "Connected";
                    }

                }
                
            }
            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ConnectToClientTCP // " + exc.Message);
                if (exc.Message == "connection timed out")
                {
                    strResult = "connection timed out";
                }
                else
                {
                    strResult = "Disconnected";
                }
            }
            return strResult;
        }
        //ModBus Serial Port Disconnect Functions
        public string DisonnectToClientSerial()
        {

            // In master mode this returns an empty string when the client is not connected. Every
            // ConnectionType other than "Master" takes the slave branch here, whereas
            // DisonnectToClientTCP tests for "Slave" explicitly.
            string strResult = string.Empty;

            try
            {
                if (ConnectionType == "Master")
                {
                    if (modbusClient.Connected)
                    {
                        modbusClient.Disconnect();
                        strResult = "Disconnected";
                    }
                }

                else
                {
                    if (Listen)
                    {
                        // StopListening runs only when this class started listening. Either way
                        // Listen ends false and the result is "Disconnected".
                        modbusServer.StopListening();
                        Listen = false;
                        strResult = "Disconnected";
                    }
                    else
                    {
                        Listen = false;
                        strResult = "Disconnected";
                    }

                }
            }
            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : DisonnectToClientSerial // " + exc.Message);
                // On an exception the method reports "Connected", so the caller keeps treating the
                // link as open.
                strResult = "Connected";
            }
            return strResult;
        }

        //ModBus TCP Port Disconnect Functions
        public string DisonnectToClientTCP()
        {

            // Returns an empty string when ConnectionType is neither "Master" nor "Slave", or when
            // a master client was not connected. On an exception it returns "Connected".
            string strResult = string.Empty;

            try
            {
                if (ConnectionType == "Master")
                {
                    if (modbusClient.Connected)
                    {
                        modbusClient.Disconnect();
                        strResult = "Disconnected";
                    }
                }
                else if (ConnectionType == "Slave")
                {
                    if (Listen)
                    {
                        modbusServer.StopListening();
                        Listen = false;
                        strResult = "Disconnected";
                    }
                    else
                    {
                        Listen = false;
                        strResult = "Disconnected";
                    }
                }
            }
            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : DisonnectToClientTCP // " + exc.Message);
                strResult = "Connected";
            }
            return strResult;
        }

        //ModBus Read&Write Cycle
        public void ReadCycle()
        {
            // Runs one master read. The result arrays are allocated first, so any Function other
            // than "01" to "04" leaves zero-filled arrays of length Quantity. A negative Quantity
            // makes the allocation throw OverflowException, which is logged, and the previous
            // arrays are kept.
            string strResult = string.Empty;

            //Read Cycle
            try
            {
                boolRawValues = new bool[Quantity];
                intRawValues = new int[Quantity];

                // Each cycle connects if needed, reads once and disconnects at the end. So the
                // link is open only for the duration of one poll.
                if (!modbusClient.Connected)
                {
                    modbusClient.Connect();
                }
                if (modbusClient.Connected)
                {


                    if (modbusClient.Connected)
                        {
                        // Function holds the two-character code. "01" reads coils and "02" reads
                        // discrete inputs into boolRawValues. "03" reads holding registers and
                        // "04" reads input registers into intRawValues. Any other code reads
                        // nothing but still calls SendReciveDataChanged.
                        switch (Function)
                        {
                            case "01":
                                boolRawValues = modbusClient.ReadCoils(Address, Quantity);
                                break;
                            case "02":
                                boolRawValues = modbusClient.ReadDiscreteInputs(Address, Quantity);
                                break;
                            case "03":
                                intRawValues = modbusClient.ReadHoldingRegisters(Address, Quantity);
                                strResult = string.Empty;
                                break;
                            case "04":
                                intRawValues = modbusClient.ReadInputRegisters(Address, Quantity);
                                break;

                        }
                        // The Tx/Rx handlers are attached or refreshed only after the read call
                        // has returned.
                        SendReciveDataChanged();
                    }
                    else
                        {
                        modbusClient.Connect();
                        if (modbusClient.Connected)
                            {
                            switch (Function)
                            {
                                case "01":
                                    boolRawValues = modbusClient.ReadCoils(Address, Quantity);
                                    break;
                                case "02":
                                    boolRawValues = modbusClient.ReadDiscreteInputs(Address, Quantity);
                                    break;
                                case "03":
                                    intRawValues = modbusClient.ReadHoldingRegisters(Address, Quantity);
                                    break;
                                case "04":
                                    intRawValues = modbusClient.ReadInputRegisters(Address, Quantity);
                                    break;

                            }
                            SendReciveDataChanged();
                        }
                    }

                    
                }
                // The disconnect runs after every successful cycle, so Connected is false between
                // polls. The next cycle connects again.
                if (modbusClient.Connected)
                {
                    modbusClient.Disconnect();
                }
            }
            catch (Exception exc)
            {
                // Errors raised inside this method are only logged. The Errors counter is raised
                // by the callers only when they themselves throw.
                AlarmsLogTofile(DateTime.Now.ToString() + " : ReadWriteCycle // " + exc.Message);
            }
        }

        //ModBus Read&Write Results
        public List<DataRowView> ReadCoilsAndDSiscrete()
        {

            // Clears and refills the shared DataRowViewMonitoring list, so every call returns the
            // same list instance, and a caller still holding an earlier result sees it change. If
            // ReadCycle failed after allocating its array, the rows show "False" for every
            // address.
            try
            {
                DataRowViewMonitoring.Clear();
                ReadCycle();
                int idx = Address;
                foreach (bool item in boolRawValues)
                {
                    // The row index counts up from Address. For example, Address 100 and Quantity
                    // 3 give rows 100, 101 and 102 with Rawvalue "True" or "False". Format only
                    // copies the DataFormat label; the value itself is converted by
                    // FormatDataMonitoring.
                    DataRowViewMonitoring.Add(new DataRowView { index = idx, Format = DataFormat , Rawvalue = item.ToString() });
                    idx = idx + 1;
                }
            }
            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ReadCoilsAndDSiscrete // " + exc.Message);
                Errors++;
            }

            return DataRowViewMonitoring;
        }

        //ModBus Read&Write Results
        public List<DataRowView> ReadRegisters()
        {

            // Same flow as ReadCoilsAndDSiscrete, but over intRawValues. Register values are
            // stored as int.ToString, so a negative value such as "-1" becomes "65535" only when
            // FormatDataMonitoring applies the "Unsigned" case.
            try
            {
                DataRowViewMonitoring.Clear();
                ReadCycle();
                int idx = Address;
                foreach (int item in intRawValues)
                {
                    DataRowViewMonitoring.Add(new DataRowView { index = idx, Format = DataFormat, Rawvalue = item.ToString() });
                    idx = idx + 1;
                }
            }
            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ReadRegisters // " + exc.Message);
                Errors++;
            }

            return DataRowViewMonitoring;
        }

        //ModBus Write cycle
        public string WriteOnModbusSlave()
        {

            // Runs one master write with the same connect, act and disconnect pattern as
            // ReadCycle. The returned string is empty in every path, so failures show up only in
            // the alarm log.
            string strResult = string.Empty;

            //Write Cycle
            try
            {
                if (!modbusClient.Connected)
                {
                    modbusClient.Connect();
                }
                if (modbusClient.Connected)
                {


                    if (modbusClient.Connected)
                    {
                        // The write codes are compared as decimal strings. "05" writes SingleCoil
                        // and "06" writes SingleRegister. "15" writes all of MultipleCoils and
                        // "16" writes all of MultipleRegisters. Each starts at WriteAddress. Any
                        // other code writes nothing but still attaches the handlers and
                        // disconnects.
                        switch (Function)
                        {
                            //  WRITE 
                            case "05":
                                modbusClient.WriteSingleCoil(WriteAddress, SingleCoil);
                                break;
                            case "06":
                                modbusClient.WriteSingleRegister(WriteAddress, SingleRegister);
                                break;
                            case "15":
                                // The number of coils or registers sent equals the array length.
                                // The defaults are empty arrays, so they have to be filled before
                                // choosing "15" or "16".
                                modbusClient.WriteMultipleCoils(WriteAddress, MultipleCoils);
                                break;
                            case "16":
                                modbusClient.WriteMultipleRegisters(WriteAddress, MultipleRegisters);
                                break;

                        }
                        SendReciveDataChanged();
                    }
                    else
                    {
                        modbusClient.Connect();
                        if (modbusClient.Connected)
                        {
                            switch (Function)
                            {
                                //  WRITE 
                                case "05":
                                    modbusClient.WriteSingleCoil(WriteAddress, SingleCoil);
                                    break;
                                case "06":
                                    modbusClient.WriteSingleRegister(WriteAddress, SingleRegister);
                                    break;
                                case "15":
                                    modbusClient.WriteMultipleCoils(WriteAddress, MultipleCoils);
                                    break;
                                case "16":
                                    modbusClient.WriteMultipleRegisters(WriteAddress, MultipleRegisters);
                                    break;
                            }
                            SendReciveDataChanged();
                        }
                    }


                }
                // As in ReadCycle, the link is closed after each write.
                if (modbusClient.Connected)
                {
                    modbusClient.Disconnect();
                }
            }
            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : WriteOnModbus // " + exc.Message);
            }
            return strResult;
        }

        //ModBus UpdateSendData
        private void UpdateSendData(Object sender)
        {
            // Handles the client's send event. sendData is cleared first, so if the formatting
            // throws, the text stays empty, no thread is started and SendReciveErr goes up by one.
            // For example, bytes 01 03 00 00 become "Tx-> 01 03 00 00" followed by a newline.
            sendData = "";
            try
            {
              
                    sendData = "Tx-> " + BitConverter.ToString(modbusClient.sendData).Replace("-", " ") + Environment.NewLine;                
                    // The copy into txData runs on its own new thread. It happens some time after
                    // Start, not necessarily before this method returns, and a later event can
                    // overwrite sendData before the copy runs.
                    sendThread = new Thread(updateSendTextBox);
                    sendThread.Start();
            }
            catch (Exception ex)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : SendData // " + ex.Message);
                SendReciveErr++;

            }


        }

        //ModBus UpdateReceiveData
        private void UpdateReceiveData(object sender)
        {
            receiveData = "";
            try
            {                
                // When the client has no receive buffer, receiveData stays empty. The thread is
                // still started, so rxData is cleared rather than keeping the previous frame.
                byte[] rx = modbusClient.receiveData;
                if (rx != null)
                {
                    receiveData = "Rx<- " + BitConverter.ToString(rx).Replace("-", " ") + Environment.NewLine;                  
                }
                receiveThread = new Thread(updateReceiveTextBox);
                receiveThread.Start();

            }
            catch (Exception ex)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ReciveData // " + ex.Message);
                SendReciveErr++;
            }

        }

        /// <summary>
        /// Runs on the worker thread started by UpdateSendData. It only assigns a string field and
        /// touches no form control.
        /// </summary>
        private void updateSendTextBox()
        {
            txData = sendData;
        }
        /// <summary>
        /// Runs on the worker thread started by UpdateReceiveData. It copies receiveData into
        /// rxData, which the slave branch of SendReciveDataChanged also writes directly.
        /// </summary>
        private void updateReceiveTextBox()
        {
            rxData = receiveData;
        }

       
        /// <summary>
        /// Called after every master read or write. Nothing happens while IsRun is false. In master
        /// mode it re-subscribes the send and receive handlers. In any other mode it formats the
        /// server's ModbusLogData into txData and rxData.
        /// </summary>
        public void SendReciveDataChanged()
        {

            try
            {
                if (IsRun)
                {
                    if (ConnectionType == "Master")
                    {
                        if (modbusClient.Connected)
                        {
                            // Removed first, so that each cycle leaves one handler of each kind.
                            modbusClient.SendDataChanged -= new EasyModbusCore.ModbusClient.SendDataChangedHandler(this.UpdateSendData);
                            modbusClient.ReceiveDataChanged -= new EasyModbusCore.ModbusClient.ReceiveDataChangedHandler(this.UpdateReceiveData);
                            modbusClient.SendDataChanged += new EasyModbusCore.ModbusClient.SendDataChangedHandler(this.UpdateSendData);
                            modbusClient.ReceiveDataChanged += new EasyModbusCore.ModbusClient.ReceiveDataChangedHandler(this.UpdateReceiveData);


                        }
                    }
               
                else
                {

                    // Every log entry is formatted, but txData and rxData are overwritten on each
                    // pass. After the loop they hold only the text of the last entry.
                    int rxTrans = modbusServer.ModbusLogData.Length;

                    for (int x = 0; x < rxTrans; x++)
                    {
                        ushort tmpTransaction = 0;
                        ushort tmpProtocol = 0;
                        ushort tmpLength = 0;
                        ushort tmpUnit = 0;
                        ushort tmpFunction = 0;
                        short[] tmpSendRegValue = null;
                        ushort[] tmpRecRegValue = null;
                        bool[] tmpSendCoilValue = null;
                        ushort[] tmpRecCoilValue = null;

                        // The Function field, not the function code stored in the log entry,
                        // decides whether values are shown as coils or as registers. With any
                        // other code, sendData and receiveData keep their earlier text. If they
                        // are still null, the Replace below throws and the error is logged.
                        if (Function == "01" || Function == "02")
                        {
                            // A null log entry still produces a line: a zero header and two
                            // zero-filled values.
                            if (modbusServer.ModbusLogData[x] == null)
                            {
                                tmpTransaction = 0;
                                tmpProtocol = 0;
                                tmpLength = 0;
                                tmpUnit = 0;
                                tmpFunction = 0;
                                tmpSendCoilValue = new bool[2];
                                tmpRecCoilValue = new ushort[2];
                            }
                            else
                            {

                                if (modbusServer.ModbusLogData[x].transactionIdentifier >= 0)
                                {
                                    tmpTransaction = modbusServer.ModbusLogData[x].transactionIdentifier;
                                }
                                else
                                {
                                    tmpTransaction = 0;
                                }

                                if (modbusServer.ModbusLogData[x].protocolIdentifier >= 0)
                                {
                                    tmpProtocol = modbusServer.ModbusLogData[x].protocolIdentifier;
                                }
                                else
                                {
                                    tmpProtocol = 0;
                                }

                                if (modbusServer.ModbusLogData[x].length >= 0)
                                {
                                    tmpLength = modbusServer.ModbusLogData[x].length;
                                }
                                else
                                {
                                    tmpLength = 0;
                                }

                                if (modbusServer.ModbusLogData[x].unitIdentifier >= 0)
                                {
                                    tmpUnit = modbusServer.ModbusLogData[x].unitIdentifier;
                                }
                                else
                                {
                                    tmpUnit = 0;
                                }

                                if (modbusServer.ModbusLogData[x].functionCode >= 0)
                                {
                                    tmpFunction = modbusServer.ModbusLogData[x].functionCode;
                                }
                                else
                                {
                                    tmpFunction = 0;
                                }

                                // Missing value arrays are replaced by two-element zero arrays, so
                                // the BlockCopy calls below always have a source.
                                if (modbusServer.ModbusLogData[x].sendCoilValues != null)
                                {
                                    tmpSendCoilValue = modbusServer.ModbusLogData[x].sendCoilValues;
                                }
                                else
                                {
                                    tmpSendCoilValue = new bool[2];
                                }

                                if (modbusServer.ModbusLogData[x].receiveCoilValues != null)
                                {
                                    tmpRecCoilValue = modbusServer.ModbusLogData[x].receiveCoilValues;
                                }
                                else
                                {
                                    tmpRecCoilValue = new ushort[2];
                                }
                            }


                            // BitConverter.GetBytes on a ushort gives two bytes in machine byte
                            // order. On a little-endian machine, transaction 1 prints as "01-00",
                            // low byte first, which is the reverse of the big-endian order Modbus
                            // uses on the wire.
                            byte[] tmpTransaction1 = BitConverter.GetBytes(tmpTransaction);
                            byte[] tmpProtocol1 = BitConverter.GetBytes(tmpProtocol);
                            byte[] tmpLength1 = BitConverter.GetBytes(tmpLength);
                            byte[] tmpUnit1 = BitConverter.GetBytes(tmpUnit);
                            byte[] tmpFunction1 = BitConverter.GetBytes(tmpFunction);
                            // Each bool takes one byte. For example, the coils {true, false} print
                            // as "01-00".
                            byte[] tmpSendCoilValue1 = new byte[tmpSendCoilValue.Length];
                            Buffer.BlockCopy(tmpSendCoilValue, 0, tmpSendCoilValue1, 0, tmpSendCoilValue1.Length);

                            // Each ushort takes two bytes, hence the factor of two. On a
                            // little-endian machine, {5} prints as "05-00".
                            byte[] tmpRecCoilValue1 = new byte[tmpRecCoilValue.Length*2];
                            Buffer.BlockCopy(tmpRecCoilValue, 0, tmpRecCoilValue1, 0, tmpRecCoilValue1.Length);

                            // The line lists the five header fields, then the values, each group
                            // joined by hyphens. For transaction 1, protocol 0, length 6, unit 1,
                            // function 1 and coils {true}, it reads "Tx-> 01-00 00-00 06-00 01-00
                            // 01-00 01" before the hyphens are replaced.
                            sendData = "Tx-> ";
                            sendData += BitConverter.ToString(tmpTransaction1);
                            sendData += " ";
                            sendData += BitConverter.ToString(tmpProtocol1);
                            sendData += " ";
                            sendData += BitConverter.ToString(tmpLength1);
                            sendData += " ";
                            sendData += BitConverter.ToString(tmpUnit1);
                            sendData += " ";
                            sendData += BitConverter.ToString(tmpFunction1);
                            sendData += " ";
                            sendData += BitConverter.ToString(tmpSendCoilValue1);
                            sendData += Environment.NewLine;
                                

                            // The receive line in slave mode starts with "Rx-> ", while
                            // UpdateReceiveData in master mode writes "Rx<- ".
                            receiveData = "Rx-> ";
                            receiveData += BitConverter.ToString(tmpTransaction1);
                            receiveData += " ";
                            receiveData += BitConverter.ToString(tmpProtocol1);
                            receiveData += " ";
                            receiveData += BitConverter.ToString(tmpLength1);
                            receiveData += " ";
                            receiveData += BitConverter.ToString(tmpUnit1);
                            receiveData += " ";
                            receiveData += BitConverter.ToString(tmpFunction1);
                            receiveData += " ";
                            receiveData += BitConverter.ToString(tmpRecCoilValue1);
                            receiveData += Environment.NewLine;

                        }
                        else if (Function == "03" || Function == "04")
                        {
                            // Register formatting follows the same fallbacks as the coil case: a
                            // null entry or null arrays become zeros, so the byte copies below
                            // always have data.
                            if (modbusServer.ModbusLogData[x] == null)
                            {
                                tmpTransaction = 0;
                                tmpProtocol = 0;
                                tmpLength = 0;
                                tmpUnit = 0;
                                tmpFunction = 0;
                                tmpSendRegValue = new short[2];
                                tmpRecRegValue = new ushort[2];
                            }
                            else
                            {
                                if (modbusServer.ModbusLogData[x].transactionIdentifier >= 0)
                                {
                                    tmpTransaction = modbusServer.ModbusLogData[x].transactionIdentifier;
                                }
                                else
                                {
                                    tmpTransaction = 0;
                                }

                                if (modbusServer.ModbusLogData[x].protocolIdentifier >= 0)
                                {
                                    tmpProtocol = modbusServer.ModbusLogData[x].protocolIdentifier;
                                }
                                else
                                {
                                    tmpProtocol = 0;
                                }

                                if (modbusServer.ModbusLogData[x].length >= 0)
                                {
                                    tmpLength = modbusServer.ModbusLogData[x].length;
                                }
                                else
                                {
                                    tmpLength = 0;
                                }

                                if (modbusServer.ModbusLogData[x].unitIdentifier >= 0)
                                {
                                    tmpUnit = modbusServer.ModbusLogData[x].unitIdentifier;
                                }
                                else
                                {
                                    tmpUnit = 0;
                                }

                                if (modbusServer.ModbusLogData[x].functionCode >= 0)
                                {
                                    tmpFunction = modbusServer.ModbusLogData[x].functionCode;
                                }
                                else
                                {
                                    tmpFunction = 0;
                                }

                                if (modbusServer.ModbusLogData[x].sendRegisterValues != null)
                                {
                                    tmpSendRegValue = modbusServer.ModbusLogData[x].sendRegisterValues;
                                }
                                else
                                {
                                    tmpSendRegValue = new short[2];
                                }

                                if (modbusServer.ModbusLogData[x].receiveRegisterValues != null)
                                {
                                    tmpRecRegValue = modbusServer.ModbusLogData[x].receiveRegisterValues;
                                }
                                else
                                {
                                    tmpRecRegValue = new ushort[2];
                                }
                            }


                            byte[] tmpTransaction1 = BitConverter.GetBytes(tmpTransaction);
                            byte[] tmpProtocol1 = BitConverter.GetBytes(tmpProtocol);
                            byte[] tmpLength1 = BitConverter.GetBytes(tmpLength);
                            byte[] tmpUnit1 = BitConverter.GetBytes(tmpUnit);
                            byte[] tmpFunction1 = BitConverter.GetBytes(tmpFunction);

                            // Each short takes two bytes. For example, {-1} prints as "FF-FF".
                            byte[] tmpSendRegister1 = new byte[tmpSendRegValue.Length * 2];
                            Buffer.BlockCopy(tmpSendRegValue, 0, tmpSendRegister1, 0, tmpSendRegister1.Length);

                            byte[] tmpRecRegister1 = new byte[tmpRecRegValue.Length * 2];
                            Buffer.BlockCopy(tmpRecRegValue, 0, tmpRecRegister1, 0, tmpRecRegister1.Length);

                            sendData = "Tx-> ";
                            sendData += BitConverter.ToString(tmpTransaction1);
                            sendData += " ";
                            sendData += BitConverter.ToString(tmpProtocol1);
                            sendData += " ";
                            sendData += BitConverter.ToString(tmpLength1);
                            sendData += " ";
                            sendData += BitConverter.ToString(tmpUnit1);
                            sendData += " ";
                            sendData += BitConverter.ToString(tmpFunction1);
                            sendData += " ";
                            sendData += BitConverter.ToString(tmpSendRegister1);
                            sendData += Environment.NewLine;                                

                            receiveData = "Rx-> ";
                            receiveData += BitConverter.ToString(tmpTransaction1);
                            receiveData += " ";
                            receiveData += BitConverter.ToString(tmpProtocol1);
                            receiveData += " ";
                            receiveData += BitConverter.ToString(tmpLength1);
                            receiveData += " ";
                            receiveData += BitConverter.ToString(tmpUnit1);
                            receiveData += " ";
                            receiveData += BitConverter.ToString(tmpFunction1);
                            receiveData += " ";
                            receiveData += BitConverter.ToString(tmpRecRegister1);
                            receiveData += Environment.NewLine;
                        }

                        // Replacing hyphens also changes the prefix, so "Tx-> " becomes "Tx > ".
                        // Unlike master mode, txData and rxData are set here on the calling
                        // thread.
                        txData = sendData.Replace("-", " ");
                        rxData = receiveData.Replace("-", " ");
                    }
                }
                    
                }

            }
            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : SendReciveDataChanged // " + exc.Message);
            }

        } 

        /// <summary>
        /// Rotates a string left by shift characters. For example, "abcdef" shifted by 2 gives
        /// "cdef" + "ab" = "cdefab". A shift equal to the length returns the string unchanged. A
        /// shift below 0 or above the length throws ArgumentOutOfRangeException.
        /// </summary>
        static string CicrularLeftShift(string key, int shift)

        {

            return key.Substring(shift, key.Length - shift) + key.Substring(0, shift);

        }

        /// <summary>
        /// Encodes the text with the given encoding. A null string throws.
        /// </summary>
        public static byte[] ConvertToByteArray(string str, Encoding encoding)

        {

            return encoding.GetBytes(str);

        }

        /// <summary>
        /// Writes each byte as eight binary digits, padded with zeros and separated by spaces. For
        /// example, {65, 5} gives "01000001 00000101".
        /// </summary>
        public static String ToBinary(Byte[] data) =>

string.Join(" ", data.Select(byt => Convert.ToString(byt, 2).PadLeft(8, '0')));

        /// <summary>
        /// Converts one Rawvalue string into the text for the chosen display Format. An unknown
        /// Format returns an empty string. A value that cannot be parsed, such as "True" under
        /// "Unsigned", throws, is logged, and also returns an empty string.
        /// </summary>
        public string FormatDataMonitoring(string Rval , string Format)
        {
            string Result=string.Empty;
            try
            {
                byte[] ArraByte1 = new byte[4];
                byte[] ArraByte2 = new byte[4];
                byte[] ArraByte3 = new byte[8];
                byte[] ArraByte4 = new byte[8];

                long longValue;
                float floatValue;
                double doubleValue;

                switch (Format)
                {

                    case "Signed":
                        // Signed returns the raw text unchanged.
                        Result = Rval;
                        break;

                    case "Unsigned":
                        // Adds 65536 to negative values so that a signed 16-bit register reads as
                        // unsigned. For example, "-1" gives 65535 and "-32768" gives 32768. Values
                        // that are already non-negative are returned as they came.
                        int registerValue = int.Parse(Rval);
                        if (registerValue < 0)
                        {
                            registerValue = registerValue + 65536;
                            Result = registerValue.ToString();
                        }
                        else
                        {
                            Result = Rval;
                        }
                        break;

                    case "HEX-ASCII":
                        // Shows the bytes of the text, not of a number. With Encoding.Default, the
                        // text "12" gives "31-32".
                        Result =  BitConverter.ToString(Encoding.Default.GetBytes(Rval));
                        break;
                        case "Binary":
                        // Also works on the characters. The text "5" gives "00110101", not
                        // "00000101". Characters outside ASCII are encoded as "?" before being
                        // converted.
                        Result = ToBinary(ConvertToByteArray(Rval, System.Text.Encoding.ASCII));
                        break;

                    case "Long AB CD":

                        // On a little-endian machine, bytes 0 to 3 of the long are its low 32 bits
                        // in order. So this case truncates to Int32: "70000" stays 70000, and
                        // "4294967297" gives 1.
                        longValue = Int64.Parse(Rval);
                        ArraByte1 = BitConverter.GetBytes(longValue);
                        ArraByte2[0] = ArraByte1[0];
                        ArraByte2[1] = ArraByte1[1];
                        ArraByte2[2] = ArraByte1[2];
                        ArraByte2[3] = ArraByte1[3];

                        Result = BitConverter.ToInt32(ArraByte2, 0).ToString();

                        break;

                    case "Long CD AB":

                        longValue = Int64.Parse(Rval);
                        ArraByte1 = BitConverter.GetBytes(longValue);
                        // Swaps the two 16-bit halves. For example, 65538 (0x00010002) has
                        // little-endian bytes 02 00 01 00. After the swap they are 01 00 02 00,
                        // which is 0x00020001 = 131073.
                        ArraByte2[0] = ArraByte1[2];
                        ArraByte2[1] = ArraByte1[3];
                        ArraByte2[2] = ArraByte1[0];
                        ArraByte2[3] = ArraByte1[1];

                        Result = BitConverter.ToInt32(ArraByte2, 0).ToString();

                        break;

                    case "Long BA DC":

                        longValue = Int64.Parse(Rval);
                        ArraByte1 = BitConverter.GetBytes(longValue);
                        // Swaps the bytes inside each half while keeping the halves in place. For
                        // example, 65538 (bytes 02 00 01 00) becomes 00 02 00 01, which is
                        // 0x01000200 = 16777728.
                        ArraByte2[0] = ArraByte1[1];
                        ArraByte2[1] = ArraByte1[0];
                        ArraByte2[2] = ArraByte1[3];
                        ArraByte2[3] = ArraByte1[2];

                        Result = BitConverter.ToInt32(ArraByte2, 0).ToString();

                        break;

                    case "Long DC BA":

                        longValue = Int64.Parse(Rval);
                        ArraByte1 = BitConverter.GetBytes(longValue);
                        // Reverses all four bytes. For example, 1 (bytes 01 00 00 00) becomes 00
                        // 00 00 01, which is 16777216.
                        ArraByte2[0] = ArraByte1[3];
                        ArraByte2[1] = ArraByte1[2];
                        ArraByte2[2] = ArraByte1[1];
                        ArraByte2[3] = ArraByte1[0];

                        Result = BitConverter.ToInt32(ArraByte2, 0).ToString();

                        break;

                    case "Float AB CD":

                        // Convert.ToSingle parses with the current culture, so the decimal
                        // separator depends on the machine's settings. The bytes are copied in
                        // their existing order, so the result is the parsed float printed again.
                        floatValue = Convert.ToSingle(Rval);
                        ArraByte1 = BitConverter.GetBytes(floatValue);
                        ArraByte2[0] = ArraByte1[0];
                        ArraByte2[1] = ArraByte1[1];
                        ArraByte2[2] = ArraByte1[2];
                        ArraByte2[3] = ArraByte1[3];

                        Result = BitConverter.ToSingle(ArraByte2, 0).ToString();

                        break;

                    case "Float CD AB":

                        floatValue = Convert.ToSingle(Rval);
                        ArraByte1 = BitConverter.GetBytes(floatValue);
                        // Swaps the 16-bit halves of the float's bit pattern. For example, 1.0
                        // (0x3F800000) becomes 0x00003F80, a tiny denormal near 2.3E-41.
                        ArraByte2[0] = ArraByte1[2];
                        ArraByte2[1] = ArraByte1[3];
                        ArraByte2[2] = ArraByte1[0];
                        ArraByte2[3] = ArraByte1[1];

                        Result = BitConverter.ToSingle(ArraByte2, 0).ToString();

                        break;

                    case "Float BA DC":

                        floatValue = Convert.ToSingle(Rval);
                        ArraByte1 = BitConverter.GetBytes(floatValue);
                        // Swaps the bytes within each half of the float's bit pattern and keeps
                        // the halves in place.
                        ArraByte2[0] = ArraByte1[1];
                        ArraByte2[1] = ArraByte1[0];
                        ArraByte2[2] = ArraByte1[3];
                        ArraByte2[3] = ArraByte1[2];

                        Result = BitConverter.ToSingle(ArraByte2, 0).ToString();

                        break;

                    case "Float DC BA":

                        floatValue = Convert.ToSingle(Rval);
                        ArraByte1 = BitConverter.GetBytes(floatValue);
                        // Reverses all four bytes of the float's bit pattern. For example, 1.0
                        // (0x3F800000) becomes 0x0000803F.
                        ArraByte2[0] = ArraByte1[3];
                        ArraByte2[1] = ArraByte1[2];
                        ArraByte2[2] = ArraByte1[1];
                        ArraByte2[3] = ArraByte1[0];

                        Result = BitConverter.ToSingle(ArraByte2, 0).ToString();

                        break;



                    case "Double AB CD EF GH":

                        // Each byte is assigned to itself, so the bytes stay as they are and the
                        // parsed double is printed again.
                        doubleValue = Convert.ToDouble(Rval);
                        ArraByte3 = BitConverter.GetBytes(doubleValue);
                        ArraByte3[0] = ArraByte3[0];
                        ArraByte3[1] = ArraByte3[1];
                        ArraByte3[2] = ArraByte3[2];
                        ArraByte3[3] = ArraByte3[3];
                        ArraByte3[4] = ArraByte3[4];
                        ArraByte3[5] = ArraByte3[5];
                        ArraByte3[6] = ArraByte3[6];
                        ArraByte3[7] = ArraByte3[7];

                        Result = BitConverter.ToDouble(ArraByte3, 0).ToString();

                        break;

                    case "Double GH EF CD AB":

                        // Reverses the order of the four 16-bit words but keeps the byte order
                        // inside each word. For example, the new bytes 0 and 1 come from the old
                        // bytes 6 and 7.
                        doubleValue = Convert.ToDouble(Rval);
                        ArraByte3 = BitConverter.GetBytes(doubleValue);
                        ArraByte4[0] = ArraByte3[6];
                        ArraByte4[1] = ArraByte3[7];
                        ArraByte4[2] = ArraByte3[4];
                        ArraByte4[3] = ArraByte3[5];
                        ArraByte4[4] = ArraByte3[2];
                        ArraByte4[5] = ArraByte3[3];
                        ArraByte4[6] = ArraByte3[0];
                        ArraByte4[7] = ArraByte3[1];

                        Result = BitConverter.ToDouble(ArraByte4, 0).ToString();

                        break;

                    case "Double BA DC FE HG":

                        // Swaps the two bytes inside each 16-bit word and keeps the words in their
                        // places.
                        doubleValue = Convert.ToDouble(Rval);
                        ArraByte3 = BitConverter.GetBytes(doubleValue);
                        ArraByte4[0] = ArraByte3[1];
                        ArraByte4[1] = ArraByte3[0];
                        ArraByte4[2] = ArraByte3[3];
                        ArraByte4[3] = ArraByte3[2];
                        ArraByte4[4] = ArraByte3[5];
                        ArraByte4[5] = ArraByte3[4];
                        ArraByte4[6] = ArraByte3[7];
                        ArraByte4[7] = ArraByte3[6];

                        Result = BitConverter.ToDouble(ArraByte4, 0).ToString();

                        break;

                    case "Double HG FE DC BA":

                        // Reverses all eight bytes of the double's bit pattern.
                        doubleValue = Convert.ToDouble(Rval);
                        ArraByte3 = BitConverter.GetBytes(doubleValue);
                        ArraByte4[0] = ArraByte3[7];
                        ArraByte4[1] = ArraByte3[6];
                        ArraByte4[2] = ArraByte3[5];
                        ArraByte4[3] = ArraByte3[4];
                        ArraByte4[4] = ArraByte3[3];
                        ArraByte4[5] = ArraByte3[2];
                        ArraByte4[6] = ArraByte3[1];
                        ArraByte4[7] = ArraByte3[0];


                        Result = BitConverter.ToDouble(ArraByte4, 0).ToString();

                        break;

                }
            }
            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : FormatDataMonitoring // " + exc.Message);
                // Any parse or conversion failure ends here, so callers receive an empty string
                // instead of an exception.
                Result = string.Empty;
            }
            return Result;
        }

        //ModbusTCP Logic
        public int Errors = 0;
        /// <summary>
        /// SendReciveErr counts failures in the send and receive handlers. Errors, just above,
        /// counts failures in the Read* methods that build rows. Neither counter is reset anywhere
        /// in this class.
        /// </summary>
        public int SendReciveErr = 0;

        #endregion

        //ModbusSlave Functions
        #region "ModBusSlave"

        public string SerializeSlaveXmlFile()
        {
            // Creates ModBusSlave_Settings.xml with a SlaveSettings root containing
            // BaseAddress/Value "0", Quantity/Value "1", and a Values group of numbered entries,
            // each with an Address and a value "0". As with the master file, an existing file is
            // left untouched and "Success" is returned.
            string Result = "";
            try
            {

                string pathstring = AppDirectory + "\\ModBusSlave_Settings.xml";
                if (!File.Exists(pathstring))
                {
                    XmlDocument XMLDoc = new XmlDocument();

                    XmlDeclaration xmldecl = XMLDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                    XmlElement root = XMLDoc.DocumentElement;
                    XMLDoc.InsertBefore(xmldecl, root);

                    //Create SlaveSettings
                    XmlElement ModbusSlaveSettings = XMLDoc.CreateElement(string.Empty, "SlaveSettings", string.Empty);
                    XMLDoc.AppendChild(ModbusSlaveSettings);

                    XmlElement ModbusSlaveAddress = XMLDoc.CreateElement(string.Empty, "BaseAddress", string.Empty);
                    XmlElement ModbusSlaveQuantity = XMLDoc.CreateElement(string.Empty, "Quantity", string.Empty);
                    XmlElement ModbusSlaveValues = XMLDoc.CreateElement(string.Empty, "Values", string.Empty);

                    ModbusSlaveSettings.AppendChild(ModbusSlaveAddress);
                    ModbusSlaveSettings.AppendChild(ModbusSlaveQuantity);
                    ModbusSlaveSettings.AppendChild(ModbusSlaveValues);

                    XmlElement ModbusSlaveAddressValue = XMLDoc.CreateElement(string.Empty, "Value", string.Empty);
                    XmlElement ModbusSlaveQuantityValue = XMLDoc.CreateElement(string.Empty, "Value", string.Empty);

                    ModbusSlaveAddress.AppendChild(ModbusSlaveAddressValue);
                    ModbusSlaveQuantity.AppendChild(ModbusSlaveQuantityValue);

                    XmlText ModbusSlaveAddressValueText = XMLDoc.CreateTextNode("0");
                    XmlText ModbusSlaveQuantityValueText = XMLDoc.CreateTextNode("1");

                    ModbusSlaveAddressValue.AppendChild(ModbusSlaveAddressValueText);
                    ModbusSlaveQuantityValue.AppendChild(ModbusSlaveQuantityValueText);

                    // There are exactly 128 entries, named Slave1 to Slave128. The Write* methods
                    // address entry "Slave" + (p+1), so for p of 128 or more the lookup finds
                    // nothing, WriteInSlaveXMLFile saves the file unchanged and still returns
                    // "Success".
                    for (int i = 1; i <= 128; i++)
                    {
                        XmlElement XSlave = XMLDoc.CreateElement(string.Empty, "Slave"+i.ToString(), string.Empty);
                        ModbusSlaveValues.AppendChild(XSlave);
                        XmlElement XSlaveAddress = XMLDoc.CreateElement(string.Empty, "Address", string.Empty);
                        // The entry element is a lowercase "value", while BaseAddress and Quantity
                        // use "Value". XPath is case-sensitive, so paths must match each form
                        // exactly.
                        XmlElement XSlavevalue = XMLDoc.CreateElement(string.Empty, "value", string.Empty);

                        XSlave.AppendChild(XSlaveAddress);
                        XSlave.AppendChild(XSlavevalue);

                        XmlText XSlavevalueText = XMLDoc.CreateTextNode("0");
                        XSlavevalue.AppendChild(XSlavevalueText);

                        // The entries get Address to Address + 127; the shared Address field
                        // itself is left as it is.
                        XmlText XSlaveAddressText = XMLDoc.CreateTextNode((Address + i - 1).ToString());
                        XSlaveAddress.AppendChild(XSlaveAddressText);
                    }                                                                               

                    //Finaly Create
                    XMLDoc.Save(AppDirectory + "//ModBusSlave_Settings.xml");
                }
                Result = "Success";

            }
            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : SerializeSlaveXmlFile // " + exc.Message);
            }

            return Result;

        }

        /// <summary>
        /// Does the same as WriteInXMLFile, but a missing file triggers SerializeSlaveXmlFile
        /// instead. Every call loads and saves the whole file, so a loop calling it twice per item
        /// rewrites the file 2 × Quantity times.
        /// </summary>
        public string WriteInSlaveXMLFile(string FULLFileName, string NodeSelect, string NodeData)
        {
            string Result = string.Empty;

            string pathstring = FULLFileName;
            if (!File.Exists(pathstring))
            {
                SerializeSlaveXmlFile();
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(pathstring);
                XmlNode node;
                // Root node you want to get the data from.
                XmlElement root = doc.DocumentElement;
                node = root.SelectSingleNode(NodeSelect);

                if (node != null)
                {
                    XmlNode currNode = doc.SelectSingleNode(NodeSelect);
                    currNode.InnerXml = NodeData;
                }

                doc.Save(pathstring);

                Result = "Success";

            }
            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : WriteInSlaveXMLFile // " + exc.Message);
            }
            return Result;

        }

        public  int coils = 0;
        public int numberOfCoils = 0;
        public string SlaveFunction = "";
        public int NumOfConnections = 0;
        public bool SingleCoilSlave = true;
        public int SingleRegisterSlave = 0;
        /// <summary>
        /// This array is the source for WriteCoils and WritediscreteInputs, and they read it back
        /// after writing. It must hold at least Quantity entries; otherwise the loop throws partway
        /// and the earlier items stay written.
        /// </summary>
        public bool[] MultipleCoilsSlave = new bool[0];
        /// <summary>
        /// This array is the source for WriteHoldingRegisters and WriteinputRegisters. Its entries
        /// must fit in a short, because the server tables are written through Convert.ToInt16.
        /// </summary>
        public int[] MultipleRegistersSlave = new int[0];

        /// <summary>
        /// These hold the last value written by the coil or register loops and are overwritten on
        /// each pass.
        /// </summary>
        public bool boolSlaveValue = true;
        public int intSlaveValue = 0;

        /// <summary>
        /// The Connect* methods set this to true in slave mode and the Disonnect* methods set it to
        /// false. It decides whether Listen() or StopListening() is called.
        /// </summary>
        public bool Listen = false;

        /// <summary>
        /// Stores the base address and quantity in the slave file. Then, for each item, it pushes
        /// the value into the server's coil table, records the entry's address and value in the
        /// file, and reads the coil back into MultipleCoilsSlave.
        /// </summary>
        public void WriteCoils()
        {
            try
            {
                string pathstring = AppDirectory + "\\ModBusSlave_Settings.xml";
                string xpath = "/SlaveSettings/Values/";

                WriteInSlaveXMLFile(pathstring, "/SlaveSettings/BaseAddress/Value", Address.ToString());
                WriteInSlaveXMLFile(pathstring, "/SlaveSettings/Quantity/Value", Quantity.ToString());

                for (int p = 0; p < Quantity; p++)
                {
                     // Coil p is stored at server index p + 1; for example, p = 0 goes to
                     // coils[1]. ReadCoils and WriteSingleCoils use the same offset, so all three
                     // stay in step.
                     modbusServer.coils[p+1] = MultipleCoilsSlave[p];

                    boolSlaveValue = MultipleCoilsSlave[p];
                    WriteInSlaveXMLFile(pathstring, xpath + "Slave" + (p+1).ToString() + "/Address", (Address + p).ToString());
                    WriteInSlaveXMLFile(pathstring, xpath + "Slave" + (p+1).ToString() + "/value", boolSlaveValue.ToString());

                    // Reads the value back from the server table, so MultipleCoilsSlave reflects
                    // what the server holds after the write.
                    MultipleCoilsSlave[p] = modbusServer.coils[p+1];                                      
                }

            }

            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : WriteCoils // " + exc.Message);
            }
        }

        /// <summary>
        /// idx is zero-based into MultipleCoilsSlave. It maps to server index idx + 1 and to file
        /// entry "Slave" + (idx + 1). Only the entry's value is updated, not its Address.
        /// </summary>
        public void WriteSingleCoils(int idx , bool slaveValue)
        {
            try
            {
                string pathstring = AppDirectory + "\\ModBusSlave_Settings.xml";
                string xpath = "/SlaveSettings/Values/";


               
                 // The server is updated before the array and the file. If idx is outside
                 // MultipleCoilsSlave, the server keeps the new value while the array and the file
                 // do not.
                 modbusServer.coils[idx+1] = slaveValue;
                MultipleCoilsSlave[idx] = slaveValue;
                WriteInSlaveXMLFile(pathstring, xpath + "Slave" + (idx + 1).ToString() + "/value", slaveValue.ToString());
          
            }

            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : WriteSingleCoils // " + exc.Message);
            }
        }

        /// <summary>
        /// Builds rows straight from the server's coil table at indexes 1 to Quantity, numbered
        /// from Address. It does not touch the network or the XML file.
        /// </summary>
        public List<DataRowView> ReadCoils()
        {
            try
            {
                DataRowViewMonitoring.Clear();
                int idx = Address;


                for (int p = 0; p < Quantity; p++)
                {
                    DataRowViewMonitoring.Add(new DataRowView { index = idx, Format = DataFormat, Rawvalue = modbusServer.coils[p+1].ToString() });
                    idx = idx + 1;
                }
            }
            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ReadCoils // " + exc.Message);
                Errors++;
            }

            return DataRowViewMonitoring;
        }

        /// <summary>
        /// Convert.ToInt16 throws OverflowException for values outside -32768..32767. For example,
        /// 40000 stops the loop at that item, and the items before it are already in the server and
        /// in the file. Unlike WriteCoils, nothing is read back into the array.
        /// </summary>
        public void WriteHoldingRegisters()
        {
            try
            {
                string pathstring = AppDirectory + "\\ModBusSlave_Settings.xml";
                string xpath = "/SlaveSettings/Values/";
                WriteInSlaveXMLFile(pathstring, "/SlaveSettings/BaseAddress/Value", Address.ToString());
                WriteInSlaveXMLFile(pathstring, "/SlaveSettings/Quantity/Value", Quantity.ToString());

                for (int p = 0; p < Quantity; p++)
                {
                    modbusServer.holdingRegisters[p+1] = Convert.ToInt16(MultipleRegistersSlave[p]);

                    intSlaveValue = MultipleRegistersSlave[p];
                    WriteInSlaveXMLFile(pathstring, xpath + "Slave" + (p+1).ToString() + "/Address", (Address + p).ToString());
                    WriteInSlaveXMLFile(pathstring, xpath + "Slave" + (p+1).ToString() + "/value", intSlaveValue.ToString());
                }
            }

            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : WriteHoldingRegisters // " + exc.Message);
            }
        }

        /// <summary>
        /// Updates the server table at idx + 1 and the file entry, but leaves
        /// MultipleRegistersSlave as it is. A later WriteHoldingRegisters therefore pushes the
        /// array's old value back.
        /// </summary>
        public void WriteSingleHoldingRegisters(int idx, int slaveValue)
        {
            try
            {
                string pathstring = AppDirectory + "\\ModBusSlave_Settings.xml";
                string xpath = "/SlaveSettings/Values/";

               
                modbusServer.holdingRegisters[idx+1] = Convert.ToInt16(slaveValue);
                WriteInSlaveXMLFile(pathstring, xpath + "Slave" + (idx + 1).ToString() + "/value", slaveValue.ToString());
            }

            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : WriteSingleHoldingRegisters // " + exc.Message);
            }
        }

        /// <summary>
        /// Builds rows from the server's holding registers at indexes 1 to Quantity, numbered from
        /// Address.
        /// </summary>
        public List<DataRowView> ReadHoldingRegisters()
        {
            try
            {
                DataRowViewMonitoring.Clear();
                int idx = Address;
                for (int p = 0; p < Quantity; p++)
                {
                    DataRowViewMonitoring.Add(new DataRowView { index = idx, Format = DataFormat, Rawvalue = modbusServer.holdingRegisters[p + 1].ToString() });
                    idx = idx + 1;
                }

            }
            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ReadHoldingRegisters // " + exc.Message);
                Errors++;
            }

            return DataRowViewMonitoring;
        }

        /// <summary>
        /// Discrete inputs use server index p with no +1 offset, unlike coils and registers.
        /// ReaddiscreteInputs and WriteSinglediscreteInputs use the same index. The source array is
        /// MultipleCoilsSlave, the same one WriteCoils uses.
        /// </summary>
        public void WritediscreteInputs()
        {
            try
            {
                string pathstring = AppDirectory + "\\ModBusSlave_Settings.xml";
                string xpath = "/SlaveSettings/Values/";
                WriteInSlaveXMLFile(pathstring, "/SlaveSettings/BaseAddress/Value", Address.ToString());
                WriteInSlaveXMLFile(pathstring, "/SlaveSettings/Quantity/Value", Quantity.ToString());

                for (int p = 0; p < Quantity; p++)
                {
                    modbusServer.discreteInputs[p] = MultipleCoilsSlave[p];

                    boolSlaveValue = MultipleCoilsSlave[p];
                    WriteInSlaveXMLFile(pathstring, xpath + "Slave" + (p+1).ToString() + "/Address", (Address + p).ToString());
                    WriteInSlaveXMLFile(pathstring, xpath + "Slave" + (p+1).ToString() + "/value", boolSlaveValue.ToString());

                   
                    // Reads the input back from the server table, as WriteCoils does for coils.
                    MultipleCoilsSlave[p] = modbusServer.discreteInputs[p];

                }

            }

            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : WritediscreteInputs // " + exc.Message);
            }
        }

        /// <summary>
        /// Builds rows from discreteInputs[0] up to Quantity - 1, numbered from Address.
        /// </summary>
        public List<DataRowView> ReaddiscreteInputs()
        {
            try
            {
                DataRowViewMonitoring.Clear();
                int idx = Address;
                for (int p = 0; p < Quantity; p++)
                {
                    DataRowViewMonitoring.Add(new DataRowView { index = idx, Format = DataFormat, Rawvalue = modbusServer.discreteInputs[p].ToString() });
                    idx = idx + 1;
                }
            }
            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ReaddiscreteInputs // " + exc.Message);
                Errors++;
            }

            return DataRowViewMonitoring;
        }

        /// <summary>
        /// Updates the server table at idx and the file entry "Slave" + (idx + 1).
        /// MultipleCoilsSlave is left unchanged.
        /// </summary>
        public void WriteSinglediscreteInputs(int idx, bool slaveValue)
        {
            try
            {
                string pathstring = AppDirectory + "\\ModBusSlave_Settings.xml";
                string xpath = "/SlaveSettings/Values/";

               
                modbusServer.discreteInputs[idx] = slaveValue;
                WriteInSlaveXMLFile(pathstring, xpath + "Slave" + (idx+1).ToString() + "/value", slaveValue.ToString());
            }

            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : WritediscreteInputs // " + exc.Message);
            }
        }

        /// <summary>
        /// Follows the same flow as WriteHoldingRegisters, but into the input register table at
        /// index p + 1. Each value is then read back into MultipleRegistersSlave, the short
        /// widening to int.
        /// </summary>
        public void WriteinputRegisters()
        {
            try
            {
                string pathstring = AppDirectory + "\\ModBusSlave_Settings.xml";
                string xpath = "/SlaveSettings/Values/";
                WriteInSlaveXMLFile(pathstring, "/SlaveSettings/BaseAddress/Value", Address.ToString());
                WriteInSlaveXMLFile(pathstring, "/SlaveSettings/Quantity/Value", Quantity.ToString());

                for (int p = 0; p < Quantity; p++)
                {
                    modbusServer.inputRegisters[p+1] = Convert.ToInt16(MultipleRegistersSlave[p]);


                    intSlaveValue = MultipleRegistersSlave[p];
                    WriteInSlaveXMLFile(pathstring, xpath + "Slave" + (p+1).ToString() + "/Address", (Address + p).ToString());
                    WriteInSlaveXMLFile(pathstring, xpath + "Slave" + (p+1).ToString() + "/value", intSlaveValue.ToString());
                    MultipleRegistersSlave[p] = modbusServer.inputRegisters[p+1];

                }
            }

            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : WriteHoldingRegisters // " + exc.Message);
            }
        }

        /// <summary>
        /// The array is updated first. If Convert.ToInt16 then overflows, MultipleRegistersSlave
        /// holds the new value while the server and the file keep the old one.
        /// </summary>
        public void WriteSingleinputRegisters(int idx, int slaveValue)
        {
            try
            {
                string pathstring = AppDirectory + "\\ModBusSlave_Settings.xml";
                string xpath = "/SlaveSettings/Values/";

                MultipleRegistersSlave[idx] = slaveValue;
                modbusServer.inputRegisters[idx+1] = Convert.ToInt16(slaveValue);
                WriteInSlaveXMLFile(pathstring, xpath + "Slave" + (idx + 1).ToString() + "/value", slaveValue.ToString());
            }

            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : WriteSingleinputRegisters // " + exc.Message);
            }
        }

        /// <summary>
        /// Builds rows from the server's input registers at indexes 1 to Quantity, numbered from
        /// Address.
        /// </summary>
        public List<DataRowView> ReadinputRegisters()
        {
            try
            {
                DataRowViewMonitoring.Clear();
                int idx = Address;
                for (int p = 0; p < Quantity; p++)
                {
                    DataRowViewMonitoring.Add(new DataRowView { index = idx, Format = DataFormat, Rawvalue = modbusServer.inputRegisters[p+1].ToString() });
                    idx = idx + 1;
                }
            }
            catch (Exception exc)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ReadinputRegisters // " + exc.Message);
                Errors++;
            }

            return DataRowViewMonitoring;
        }

        #endregion

        #region " Print Functions"

        /// <summary>
        /// Get current datetime for SQL insert/update functions
        /// </summary>
        /// <returns>datetime string for Sql Usage</returns>
        public string GetSqltime()
        {
            // The "0" is returned only if formatting throws. Otherwise the text uses a 24-hour
            // clock with zero-padded fields, for example "09" rather than "9" for the hour.
            String nowDateTimeforSql = "0";
            try
            {
                nowDateTimeforSql = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception exc)
            {
                LogAlarms(DateTime.Now.ToString(), " GetSqltime : " + exc.Message, "FAULT", "Active", "5004");
            }
            return nowDateTimeforSql;
        }

        /// <summary>
        /// Converts a Unix time stamp in seconds to a datetime string.
        /// </summary>
        /// <param name="UnixTimeStamp">Seconds since 1970-01-01.</param>
        /// <returns>Datetime string </returns>
        public string TimeStampToWindows(double UnixTimeStamp)
        {
            // The result is the UTC wall time with no conversion to local time. For example, 90
            // seconds gives 00:01:30 on the epoch day. AddSeconds throws outside the DateTime
            // range, and then the epoch itself is returned.
            DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            try
            {
                dtDateTime = dtDateTime.AddSeconds(UnixTimeStamp);
            }
            catch (Exception exc)
            {
                LogAlarms(DateTime.Now.ToString(), " TimeStampToWindows : " + exc.Message, "FAULT", "Active", "5004");
            }
            return dtDateTime.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Appends the passed text to an hourly log file in the BSLog directory,
        /// creating the directory and the file when they do not exist yet.
        /// </summary>
        /// <param name="TextToAdd">Text to be written to file</param>
        public void ClearAndLogTofile(string TextToAdd)
        {
            //Adding the date of file creation to the end of file name
            string FileName = RootDirectoryforData + "BSLog\\" + DateTime.Now.Date.ToString("yyyy - MM - dd - ") + DateTime.Now.Hour.ToString() + ".log";

            //If directory does not exist create
            if (!Directory.Exists(RootDirectoryforData + "BSLog")) Directory.CreateDirectory(RootDirectoryforData + "BSLog");
            try
            {
                //If File does not already exist create new file else add text to end of current file
                if (File.Exists(FileName))
                {
                    File.AppendAllText(FileName, TextToAdd);
                }
                else
                {
                    File.WriteAllText(FileName, TextToAdd);
                }
            }
            catch (Exception exc)
            {
                // Failures here are sent to the alarm log, not to the BSLog file.
                LogAlarms(DateTime.Now.ToString(), " ClearAndLogTofile 2 : " + exc.Message, "FAULT", "Active", "5010");
            }
        }

        /// <summary>
        /// Appends the passed text to an hourly log file in the BSLog directory below
        /// the given root directory, creating the directory and the file when needed.
        /// </summary>
        /// <param name="TextToAdd">Text to be written to file</param>
        /// <param name="RootDirectory">Directory that holds the BSLog directory</param>
        public void ClearAndLogTofile(string TextToAdd, string RootDirectory)
        {
            //Adding the date of file creation to the end of file name
            string FileName = RootDirectory + "BSLog\\" + DateTime.Now.Date.ToString("yyyy - MM - dd - ") + DateTime.Now.Hour.ToString() + ".log";

            //If directory does not exist create
            if (!Directory.Exists(RootDirectory + "BSLog")) Directory.CreateDirectory(RootDirectory + "BSLog");
            try
            {
                //If File does not already exist create new file else add text to end of current file
                if (File.Exists(FileName))
                {
                    File.AppendAllText(FileName, TextToAdd);
                }
                else
                {
                    File.WriteAllText(FileName, TextToAdd);
                }
            }
            catch (Exception exc)
            {
                LogAlarms(DateTime.Now.ToString(), " ClearAndLogTofile 2 : " + exc.Message, "FAULT", "Active", "5010");
            }
        }

        /// <summary>
        /// Log alarm text to the alarm log file
        /// </summary>
        public void LogAlarms(string Timestamp, string Message, string Priority, string Status, string AlarmCode)
        {
            //Log message to the alarm log file
            AlarmsLogTofile(DateTime.Now.ToString() + " " + Timestamp + " / " + Message + " / " + Priority + " / " + Status + " / " + AlarmCode + Environment.NewLine);
        }

        /// <summary>
        /// Records alarm events in an hourly log file. Useful when investigating network / server errors etc
        /// </summary>
        /// <param name="TextToAdd">Text passed by the calling function</param>
        public void AlarmsLogTofile(string TextToAdd)
        {
            //Adding the date of file creation to the end of file name
            string FileName = RootDirectoryforData + "BSAlm\\" + DateTime.Now.Date.ToString("yyyy - MM - dd - ") + DateTime.Now.Hour.ToString() + ".log";

            //If directory does not exist create
            if (!Directory.Exists(RootDirectoryforData + "BSAlm")) Directory.CreateDirectory(RootDirectoryforData + "BSAlm");
            try
            {
                //If File does not already exist create new file else add text to end of current file
                if (File.Exists(FileName))
                    File.AppendAllText(FileName, TextToAdd + Environment.NewLine);
                else
                    File.WriteAllText(FileName, TextToAdd + Environment.NewLine);
            }
            catch (Exception)
            {
                // The alarm log itself cannot be written, so the entry is dropped: LogAlarms
                // would only call back here and fail again.
            }
        }
        #endregion

        #region "ModBus"

        /// <summary>
        /// This client is built without settings. ConnectToClientSerial and ConnectToClientTCP
        /// replace it in master mode before use.
        /// </summary>
        private EasyModbusCore.ModbusClient modbusClient = new EasyModbusCore.ModbusClient();
        /// <summary>
        /// The serial slave branch configures this instance in place. The TCP slave branch replaces
        /// it with a new server whenever Listen is false.
        /// </summary>
        private EasyModbusCore.ModbusServer modbusServer = new EasyModbusCore.ModbusServer();

        //Master
        public string RunSR = "true";
        /// <summary>
        /// Only the exact strings "Master" and "Slave" select a branch in the connect and
        /// disconnect methods.
        /// </summary>
        public string ConnectionType = "Master";
        public string Type = "Serial Port";
        public string IPAddress = "127.0.0.1";
        public int Port = 502;
        /// <summary>
        /// This value is copied into the client's ConnectionTimeout on every master connect.
        /// </summary>
        public int ConnectTimeout = 1000;
        public string IPV = "IPv4";
        public string SerialPortName = "COM1";
        public int BaudRate = 9600;
        public int DataBit = 8;
        /// <summary>
        /// This value must be a System.IO.Ports.Parity name, such as "Even", because it goes
        /// through Enum.Parse.
        /// </summary>
        public string Parity = "Even";
        /// <summary>
        /// Only 1 and 2 are applied to the client or server. Any other value leaves their StopBits
        /// as they were.
        /// </summary>
        public int StopBit = 1;
        public string Mode = "RTU";
        public int ResponseTimeout = 1000;
        public int DelayBetweenPolls = 1000;

        /// <summary>
        /// SlaveID is the unit id of the master client and SlaveIDSlave that of the server. Both
        /// pass through Convert.ToByte, so each must be between 0 and 255.
        /// </summary>
        public int SlaveID = 1;
        public int SlaveIDSlave = 1;
        /// <summary>
        /// This holds a two-character code. "01" to "04" are reads. "05", "06", "15" and "16" are
        /// writes. In slave mode, "01" to "04" also choose how SendReciveDataChanged formats log
        /// values.
        /// </summary>
        public string Function = "03";
        /// <summary>
        /// The start address for reads and the first row index of every Read result.
        /// </summary>
        public int Address = 0;
        /// <summary>
        /// This sets the size of the read arrays in ReadCycle and the item count for every slave
        /// loop. Only 128 entries exist in the slave file.
        /// </summary>
        public int Quantity = 10;
        public int ScanRate = 1000;
        public string ModeFormat = "DEC";

        /// <summary>
        /// This value is copied into each row's Format. It must match one of the case labels in
        /// FormatDataMonitoring, such as "Unsigned" or "Float CD AB".
        /// </summary>
        public string DataFormat = "Signed";

        //ModbusWriteCycle
        public bool SingleCoil = true;
        public int SingleRegister = 0;
        public bool[] MultipleCoils = new bool[0];
        public int[] MultipleRegisters = new int[0];
        /// <summary>
        /// Every master write starts at this address, independently of the read Address.
        /// </summary>
        public int WriteAddress = 0;


        /// <summary>
        /// ReadCycle replaces these arrays on each cycle. Only the one matching Function gets
        /// filled.
        /// </summary>
        public bool[] boolRawValues = new bool[0];
        public int[] intRawValues = new int[0];

        /// <summary>
        /// Every Read* method clears this one list and refills it, so callers share a single
        /// instance.
        /// </summary>
        public List<DataRowView> DataRowViewMonitoring = new List<DataRowView>();

        /// <summary>
        /// These hold the text shown for the last frame. Worker threads write them in master mode,
        /// and SendReciveDataChanged writes them directly in slave mode.
        /// </summary>
        public string txData = "";
        public string rxData = "";
        public byte[] tx = null;
        public byte[] rx = null;
        public string sendData = null;
        public string receiveData = null;
        
        public System.Windows.Forms.Timer SendTimer = new System.Windows.Forms.Timer();
        public System.Windows.Forms.Timer ReciveTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// While this is false, SendReciveDataChanged does nothing, so no handlers are attached and
        /// no slave log is formatted.
        /// </summary>
        public Boolean IsRun = false;


        // Class to hold the operation Data (added to the log as needed)
        public class DataRowView
        {
            /// <summary>
            /// This is the register or coil address for the row, counted from Address.
            /// </summary>
            public int index { get; set; } = 0;
            /// <summary>
            /// This holds the DataFormat label in force when the row was built. "undef" marks a row
            /// built without one.
            /// </summary>
            public string Format { set; get; } = "undef";
            /// <summary>
            /// This holds the unconverted value text, such as "True" or "-1". "NONE" marks a row
            /// whose value was never set.
            /// </summary>
            public string Rawvalue { get; set; } = "NONE";

        }




        #endregion //Modbus

        #region"OLD Code"

        public bool preventInvokeCoils = false;

        #endregion //Old Code

    }
}
