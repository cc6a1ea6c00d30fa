/*
 * Holds the settings and the connection objects of a Modbus test tool and runs both its master and
 * its slave operations from one shared set of public fields. As master, ReadCycle opens an RTU
 * (serial) or TCP client from FluentModbus and sends the read named by Function, filling
 * boolRawValues or intRawValues. ReadCoilsAndDSiscrete and ReadRegisters turn those arrays into
 * DataRowView rows, and the FormatDataMonitoring methods turn a row's raw text into display text.
 * WriteOnModbusSlave sends a single write or a multiple write. As slave, ConnectToServerSerial or
 * ConnectToServerTCP starts a server, and the slave Write and Read methods fill and list its coil,
 * discrete input and register tables. Settings are kept in two XML files that are created with
 * defaults on first use, and most methods catch their own exceptions and write them to an hourly
 * alarm log under the working directory.
 */
using System;
using System.Net;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Data;
using MySql.Data.MySqlClient;
using System.Data.SQLite;
using System.Data.Common;
using EasyModbusCore;
using FluentModbus;

namespace RalriTor
{
    /// <summary>
    /// Callers set up an instance by assigning its public fields, and each method reads those
    /// fields when it is called, with no validation beforehand. Connection settings reach the
    /// protocol objects only when a Connect method builds a new client or server from them.
    /// DataRowViewMonitoring is a single list that every row-producing method clears and refills,
    /// so rows a caller holds change on the next read.
    /// </summary>
    public class ProjectClass
    {
        /// <summary>
        /// Captured once, when the instance is created. Every XML settings path is built from this
        /// value, so changing the process working directory later does not move those files.
        /// </summary>
        public string AppDirectory = Directory.GetCurrentDirectory();
        //Main app directory

        // Ends with a separator, so the BSLog and BSAlm folders sit inside the working directory.
        public string RootDirectoryforData = Directory.GetCurrentDirectory() + "\\";
        //Root directory for data
        
          public Thread sendThread, receiveThread;
        public string RunSR = "true";

        // connectionSettings Tag------------//

        public string ConnectionType = "Master";
        //Master or Slave

        public string ConType = "Serial Port";
        //Serial or TCP/IP connection

        public string IPAddress = "127.0.0.1";
        //IP Address

        public int Port = 502;
        //Port

        public int ConnectTimeout = 1000;
        //Format of ConnectTimeout 

        public string IPV = "IPv4";
        //which version of the Internet Protocol

        public string SerialPortName = "COM1";
        //Port number of the communication channel

        public int BaudRate = 9600;
        //serial Communication speed 

        public int DataBit = 8;
        //data bit 

        public string Parity = "Even";
        //parity bit 

        public int StopBit = 1;
        //stop bit 

        public string Mode = "RTU";
        //serial communication mode

        public int ResponseTimeout = 1000;
        //ResponseTimeout of device

        public int DelayBetweenPolls = 1000;
        //Delay duration between the the end of a request and the next

        // End of connectionSettings Tag------------//

        // Start ReadWriteCycle Tag------------//



        public int SlaveID = 1;
        //ID number for the device

        public int SlaveIDSlave = 1;

        /// <summary>
        /// Held as text and matched exactly. ReadCycle reads for "01" to "04", and
        /// WriteOnModbusSlave writes for "05", "06", "15" and "16", where 15 and 16 are the decimal
        /// function numbers. Any other text matches no case, so no request is sent, but ReadCycle
        /// still replaces its result arrays with zeroed ones.
        /// </summary>
        public string Function = "03";
        //Request function code for selected device

        public int Address = 0;
        //Base address for the data

        public int Quantity = 10;
        //How many values to monitor

        public int ScanRate = 1000;
        //How many time to scan

        public string ModeFormat = "DEC";
        //Modes HEX,DEC

        public string DataFormat = "Signed";
        //Unit of the read data

        public bool SingleCoil = true;
        //On,OFF for singleCoil Test

        public int SingleRegister = 0;
        //Send Data for singleRegister test

        public bool[] MultipleCoils = new bool[] { };
        //On,OFF for multiCoil Test

        public int[] MultipleRegisters = new int[] { };
        //Send Data for multiRegister test

        public int[] MultipleAddress = new int[] { };
        //Addresses for multiRegister test

        //End of ReadWriteCycle Tag------------//

        public bool[] boolRawValues = new bool[] { };
        //Raw value of selected data

        public int[] intRawValues = new int[] { };
        //Raw value of selected data

        public int Errors = 0;
        //Number of lost massages

        public int SendReciveErr = 0;
        //Number of synchronous causes error


        //data row
        public List<DataRowView> DataRowViewMonitoring = new List<DataRowView>();

        public string txData = "";
        public string rxData = "";

        public byte[] tx = null;
        public byte[] rx = null;
        public string sendData = null;
        public string receiveData = null;

        public System.Windows.Forms.Timer SendTimer = new System.Windows.Forms.Timer();
        public System.Windows.Forms.Timer ReciveTimer = new System.Windows.Forms.Timer();

        public bool IsRun = false;
        public bool preventInvokeCoils = false;
        public int coils = 0;
        public int numberOfCoils = 0;

        // Slave Test

        public string SlaveFunction = "";

        public int NumOfConnections = 0;

        public bool SingleCoilSlave = true;
        public int SingleRegisterSlave = 0;
        /// <summary>
        /// Source of the bits that WriteCoils and WritediscreteInputs store, indexed in step with
        /// MultipleAddress. Both loops run up to Quantity, so this array and MultipleAddress need
        /// at least Quantity entries. If either is shorter, the loop throws part way through, after
        /// the earlier addresses were already set. WriteCoils reads each bit back into this array,
        /// and WriteSingleCoils updates one row of it in serial mode.
        /// </summary>
        public bool[] MultipleCoilsSlave = new bool[] { };
        /// <summary>
        /// Values that WriteHoldingRegisters and WriteinputRegisters store, one for each
        /// MultipleAddress entry up to Quantity. Each value is cast to short first, so 40000 is
        /// kept as -25536, which has the same 16 bits.
        /// </summary>
        public int[] MultipleRegistersSlave = new int[] { };

        /// <summary>
        /// After WriteCoils finishes, this holds the last bit it wrote. WritediscreteInputs leaves
        /// it unchanged.
        /// </summary>
        public bool boolSlaveValue = true;
        /// <summary>
        /// Holds the last value taken from MultipleRegistersSlave by WriteHoldingRegisters or
        /// WriteinputRegisters, as it was before the short cast.
        /// </summary>
        public int intSlaveValue = 0;

        /// <summary>
        /// ConnectToClientTCP sets this to true or false from the client's IsConnected state after
        /// a connect attempt. An exception during that attempt leaves it unchanged.
        /// </summary>
        public bool Listen = false;

        /// <summary>
        /// Functions 15 and 16 take their addresses from MultipleAddress and from Address instead.
        /// </summary>
        public int WriteAddress = 0;//this ddress is used only for writing of 05,06

        /// <summary>
        /// The Connect methods replace the four protocol objects below with new instances built
        /// from the current fields. Settings such as ConnectTimeout, BaudRate or SlaveID therefore
        /// reach them only through those methods. ReadCycle and WriteOnModbusSlave reuse whichever
        /// instance is stored here and connect it themselves when it reports no connection.
        /// </summary>
        ModbusTcpClient TCPclient = new ModbusTcpClient();
        /// <summary>
        /// ReadCycle and WriteOnModbusSlave close this client at the end of each serial call, so
        /// the port is reopened at the start of the next call. A link opened by
        /// ConnectToClientSerial lasts only until the first such call ends.
        /// </summary>
        ModbusRtuClient RTUclient = new ModbusRtuClient();
        /// <summary>
        /// In slave mode DisonnectToClientTCP disposes this server, and ConnectToServerTCP builds a
        /// new one. A stopped TCP slave is therefore brought back only through ConnectToServerTCP.
        /// </summary>
        ModbusTcpServer TCPserver = new ModbusTcpServer();
        ModbusRtuServer RTUserver = new ModbusRtuServer(Convert.ToByte(1)); //dummy. SlaveID should be set before serial(COM port) is connected, cause every unit id need to be set before hand.



        /// <summary>
        /// Returns the entry assembly's version as four dot-separated numbers. If there is no entry
        /// assembly, or the lookup throws for another reason, the error goes to the alarm log and
        /// the initial empty text is returned.
        /// </summary>
        public string ReadAssemblyInfo()
        {
            string result = "";

            try
            {
                result = Assembly.GetEntryAssembly().GetName().Version.ToString();
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ReadAssemblyInfo // " + er.Message);
            }

            return result;
        }


        //--------------------------------------------------------------------------
        //----              functions for XML file.         ------------------------
        //--------------------------------------------------------------------------

        public string SerializeXMLFile()
        {
            // Creates ModBusTester_Settings.xml in AppDirectory with default content, but only
            // when the file is absent. An existing file is left as it is, and "Success" is
            // returned in both cases. The result stays empty only when building or saving throws,
            // and the error is logged. WriteInXMLFile and ReadFromXMLFile call this as their
            // fallback when their file is missing.
            string result = "";
            try
            {

                string XMLFilePath = this.AppDirectory + "\\ModBusTester_Settings.xml";

                if (!File.Exists(XMLFilePath))
                {
                    XmlDocument Doc = new XmlDocument();
                    //create xml declaration
                    XmlDeclaration xmldecl = Doc.CreateXmlDeclaration("1.0", "UTF-8", null);
                    // The new document has no root element yet, so root1 is null. InsertBefore
                    // with a null reference node appends, so the declaration becomes the first
                    // node and the root appended next follows it.
                    XmlElement root1 = Doc.DocumentElement;
                    //insert new node above root builder
                    Doc.InsertBefore(xmldecl, root1);

                    // ModBusMasterSettings gets three sections: ConnectionSettings, ReadWriteCycle
                    // and SlaveDefinition. Callers reach a value with an absolute path built from
                    // the element names, for example
                    // /ModBusMasterSettings/ConnectionSettings/TCPSettings/ServerPort.
                    XmlElement root = Doc.CreateElement(string.Empty, "ModBusMasterSettings", string.Empty);
                    Doc.AppendChild(root);

                    XmlElement connectionSettings = Doc.CreateElement(string.Empty, "ConnectionSettings", string.Empty);
                    root.AppendChild(connectionSettings);

                    // Inside this block, names such as ConnectionType, Port, BaudRate and Address
                    // are local XmlElement variables that hide the class fields of the same name.
                    // The text nodes therefore carry the literal defaults below and not the
                    // instance's current settings.
                    XmlElement ConnectionType = Doc.CreateElement(string.Empty, "ConnectionType", string.Empty);
                    XmlElement Type = Doc.CreateElement(string.Empty, "Type", string.Empty);
                    XmlElement ResponseTimeout = Doc.CreateElement(string.Empty, "ResponseTimeout", string.Empty);
                    XmlElement DelayBetweenPolls = Doc.CreateElement(string.Empty, "DelayBetweenPolls", string.Empty);
                    // The variable Mode creates an element named RTUSettings, and the path must
                    // use the element name. The ReadWriteCycle section gets its own element named
                    // Mode, through the variable Mode2.
                    XmlElement Mode = Doc.CreateElement(string.Empty, "RTUSettings", string.Empty);
                    XmlElement tcpSettings = Doc.CreateElement(string.Empty, "TCPSettings", string.Empty);
                    XmlElement serialSettings = Doc.CreateElement(string.Empty, "SerialSettings", string.Empty);
                    // Children are appended in this order, so Type comes before ConnectionType in
                    // the file even though it is created second. Lookups by name do not depend on
                    // this order.
                    connectionSettings.AppendChild(Type);
                    connectionSettings.AppendChild(ConnectionType);
                    connectionSettings.AppendChild(Mode);
                    connectionSettings.AppendChild(ResponseTimeout);
                    connectionSettings.AppendChild(DelayBetweenPolls);
                    connectionSettings.AppendChild(tcpSettings);
                    connectionSettings.AppendChild(serialSettings);

                    // TCPSettings holds the address, the port, the connect timeout and the
                    // protocol version as text. The address element is named IPAddressOrNodeName
                    // and the port element ServerPort, which differ from the field names.
                    XmlElement IPAddress = Doc.CreateElement(string.Empty, "IPAddressOrNodeName", string.Empty);
                    XmlElement Port = Doc.CreateElement(string.Empty, "ServerPort", string.Empty);
                    XmlElement ConnectTimeout = Doc.CreateElement(string.Empty, "ConnectTimeout", string.Empty);
                    XmlElement IPV = Doc.CreateElement(string.Empty, "InternetProtocolVersion", string.Empty);
                    tcpSettings.AppendChild(IPAddress);
                    tcpSettings.AppendChild(Port);
                    tcpSettings.AppendChild(ConnectTimeout);
                    tcpSettings.AppendChild(IPV);



                    // These defaults differ from the field initialisers. DelayBetweenPolls is
                    // written as 20 and ConnectTimeout as 3000, while both fields start at 1000.
                    // The type text is "ModBus TCP/IP", while ConType starts as "Serial Port".
                    XmlText textType = Doc.CreateTextNode("ModBus TCP/IP");
                    XmlText textConType = Doc.CreateTextNode("Master");
                    XmlText textMode = Doc.CreateTextNode("RTU");
                    XmlText textResponseTimeout = Doc.CreateTextNode("1000");
                    XmlText textDelayBetweenPolls = Doc.CreateTextNode("20");
                    XmlText textIPAddress = Doc.CreateTextNode("127.0.0.1");
                    XmlText textPort = Doc.CreateTextNode("502");
                    XmlText textConnectTimeout = Doc.CreateTextNode("3000");
                    // The text is "IPV4" with a capital V, while the IPV field starts as "IPv4". A
                    // case-sensitive comparison treats the two as different.
                    XmlText textIPV = Doc.CreateTextNode("IPV4");

                    Type.AppendChild(textType);
                    ConnectionType.AppendChild(textConType);
                    Mode.AppendChild(textMode);
                    ResponseTimeout.AppendChild(textResponseTimeout);
                    DelayBetweenPolls.AppendChild(textDelayBetweenPolls);

                    IPAddress.AppendChild(textIPAddress);
                    Port.AppendChild(textPort);
                    ConnectTimeout.AppendChild(textConnectTimeout);
                    IPV.AppendChild(textIPV);


                    // SerialSettings holds the port name and the line settings in the order COM,
                    // BaudRate, DataBits, Parity, StopBits.
                    XmlElement COM = Doc.CreateElement(string.Empty, "COM", string.Empty);
                    XmlElement BaudRate = Doc.CreateElement(string.Empty, "BaudRate", string.Empty);
                    XmlElement DataBits = Doc.CreateElement(string.Empty, "DataBits", string.Empty);
                    XmlElement Parity = Doc.CreateElement(string.Empty, "Parity", string.Empty);
                    XmlElement StopBits = Doc.CreateElement(string.Empty, "StopBits", string.Empty);
                    serialSettings.AppendChild(COM);
                    serialSettings.AppendChild(BaudRate);
                    serialSettings.AppendChild(DataBits);
                    serialSettings.AppendChild(Parity);
                    serialSettings.AppendChild(StopBits);


                    // The port name is stored as a single space and the baud rate as 300. The
                    // fields start as COM1 and 9600.
                    XmlText textCOMport = Doc.CreateTextNode(" ");
                    XmlText textBaudRate = Doc.CreateTextNode("300");
                    XmlText textDataBits = Doc.CreateTextNode("8");
                    XmlText textParity = Doc.CreateTextNode("Even");
                    XmlText textStopBits = Doc.CreateTextNode("1");

                    COM.AppendChild(textCOMport);
                    BaudRate.AppendChild(textBaudRate);
                    DataBits.AppendChild(textDataBits);
                    Parity.AppendChild(textParity);
                    StopBits.AppendChild(textStopBits);

                    // ReadWriteCycle holds the polling request: slave id, function label, DEC or
                    // HEX mode, start address, quantity and scan rate. It also holds the Disable,
                    // View and Request groups, whose flags are stored as "True" or "False" text.
                    XmlElement ReadWriteCycle = Doc.CreateElement(string.Empty, "ReadWriteCycle", string.Empty);
                    root.AppendChild(ReadWriteCycle);

                    XmlElement SlaveID = Doc.CreateElement(string.Empty, "SlaveID", string.Empty);
                    XmlElement Function = Doc.CreateElement(string.Empty, "Function", string.Empty);
                    XmlElement Mode2 = Doc.CreateElement(string.Empty, "Mode", string.Empty);
                    XmlElement Address = Doc.CreateElement(string.Empty, "Address", string.Empty);
                    XmlElement Quantity = Doc.CreateElement(string.Empty, "Quantity", string.Empty);
                    XmlElement ScanRate = Doc.CreateElement(string.Empty, "ScanRate", string.Empty);
                    XmlElement DisablePollingSettings = Doc.CreateElement(string.Empty, "Disable", string.Empty);
                    XmlElement Monitor = Doc.CreateElement(string.Empty, "View", string.Empty);
                    XmlElement Request = Doc.CreateElement(string.Empty, "Request", string.Empty);
                    ReadWriteCycle.AppendChild(SlaveID);
                    ReadWriteCycle.AppendChild(Function);
                    ReadWriteCycle.AppendChild(Mode2);
                    ReadWriteCycle.AppendChild(Address);
                    ReadWriteCycle.AppendChild(Quantity);
                    ReadWriteCycle.AppendChild(ScanRate);
                    ReadWriteCycle.AppendChild(DisablePollingSettings);
                    ReadWriteCycle.AppendChild(Monitor);
                    ReadWriteCycle.AppendChild(Request);

                    // The Disable group holds two flags, ReadWriteDisabled and DisableOnError, and
                    // both start as "False".
                    XmlElement ReadWriteDisabled = Doc.CreateElement(string.Empty, "ReadWriteDisabled", string.Empty);
                    XmlElement DisableOnError = Doc.CreateElement(string.Empty, "DisableOnError", string.Empty);
                    DisablePollingSettings.AppendChild(ReadWriteDisabled);
                    DisablePollingSettings.AppendChild(DisableOnError);

                    // The View group holds the table display options: a row count of 10 and four
                    // "False" flags for name columns, PLC addressing, address in cell and the
                    // EnronDaniel mode.
                    XmlElement Rows = Doc.CreateElement(string.Empty, "Rows", string.Empty);
                    XmlElement HideNameColumns = Doc.CreateElement(string.Empty, "HideNameColumns", string.Empty);
                    XmlElement PLCAddress = Doc.CreateElement(string.Empty, "PLCAddress", string.Empty);
                    XmlElement AddressInCell = Doc.CreateElement(string.Empty, "AddressInCell", string.Empty);
                    XmlElement EnronDanielMode = Doc.CreateElement(string.Empty, "EnronDanielMode", string.Empty);
                    Monitor.AppendChild(Rows);
                    Monitor.AppendChild(HideNameColumns);
                    Monitor.AppendChild(PLCAddress);
                    Monitor.AppendChild(AddressInCell);
                    Monitor.AppendChild(EnronDanielMode);

                    XmlElement RTU = Doc.CreateElement(string.Empty, "RTU", string.Empty);
                    XmlElement ASCII = Doc.CreateElement(string.Empty, "ASCII", string.Empty);
                    Request.AppendChild(RTU);
                    Request.AppendChild(ASCII);



                    XmlText textSlaveID = Doc.CreateTextNode("1");
                    // This stored label is longer than the two-character codes that ReadCycle's
                    // switch compares exactly, while SendReciveDataChanged tests Function with
                    // Contains. For ReadCycle to send a request, the value placed in Function has
                    // to be the bare code, such as "03".
                    XmlText textFunction = Doc.CreateTextNode("03 Read Holding Registers (4x)");
                    XmlText textMode2 = Doc.CreateTextNode("DEC");
                    XmlText textAddress = Doc.CreateTextNode("0");
                    XmlText textQuantity = Doc.CreateTextNode("10");
                    XmlText textScanRate = Doc.CreateTextNode("1000");
                    XmlText textReadWriteDisabled = Doc.CreateTextNode("False");
                    XmlText textDisableOnError = Doc.CreateTextNode("False");
                    XmlText textRows = Doc.CreateTextNode("10");
                    XmlText textHideNameColumns = Doc.CreateTextNode("False");
                    XmlText textPLCAddress = Doc.CreateTextNode("False");
                    XmlText textAddressInCell = Doc.CreateTextNode("False");
                    XmlText textEnronDanielMode = Doc.CreateTextNode("False");
                    XmlText textRTU = Doc.CreateTextNode("");
                    XmlText textASCII = Doc.CreateTextNode("");

                    SlaveID.AppendChild(textSlaveID);
                    Function.AppendChild(textFunction);
                    Mode2.AppendChild(textMode2);
                    Address.AppendChild(textAddress);
                    Quantity.AppendChild(textQuantity);
                    ScanRate.AppendChild(textScanRate);
                    ReadWriteDisabled.AppendChild(textReadWriteDisabled);
                    DisableOnError.AppendChild(textDisableOnError);
                    Rows.AppendChild(textRows);
                    HideNameColumns.AppendChild(textHideNameColumns);
                    PLCAddress.AppendChild(textPLCAddress);
                    AddressInCell.AppendChild(textAddressInCell);
                    EnronDanielMode.AppendChild(textEnronDanielMode);
                    RTU.AppendChild(textRTU);
                    ASCII.AppendChild(textASCII);

                    // SlaveDefinition describes the slave side inside this master file: unit 1,
                    // address 40000, quantity 10, a response delay of 1000 and PLCAddress True.
                    // The slave's table values go to the separate ModBusSlave_Settings.xml built
                    // by SerializeSlaveXmlFile.
                    XmlElement SlaveDefinition = Doc.CreateElement(string.Empty, "SlaveDefinition", string.Empty);
                    root.AppendChild(SlaveDefinition);

                    XmlElement SlaveID2 = Doc.CreateElement(string.Empty, "SlaveID", string.Empty);
                    XmlElement Function2 = Doc.CreateElement(string.Empty, "Function", string.Empty);
                    XmlElement Address2 = Doc.CreateElement(string.Empty, "Address", string.Empty);
                    XmlElement Quantity2 = Doc.CreateElement(string.Empty, "Quantity", string.Empty);
                    XmlElement Response2 = Doc.CreateElement(string.Empty, "ResponseDelay", string.Empty);
                    XmlElement PLCAddress2 = Doc.CreateElement(string.Empty, "PLCAddress", string.Empty);
                    SlaveDefinition.AppendChild(SlaveID2);
                    SlaveDefinition.AppendChild(Function2);
                    SlaveDefinition.AppendChild(Address2);
                    SlaveDefinition.AppendChild(Quantity2);
                    SlaveDefinition.AppendChild(Response2);
                    SlaveDefinition.AppendChild(PLCAddress2);


                    XmlText textSlaveID2 = Doc.CreateTextNode("1");
                    XmlText textFunction2 = Doc.CreateTextNode("03 Holding Register (4x)");
                    XmlText textAddress2 = Doc.CreateTextNode("40000");
                    XmlText textQuantity2 = Doc.CreateTextNode("10");
                    XmlText textResponse2 = Doc.CreateTextNode("1000");
                    XmlText textPLCAddress2 = Doc.CreateTextNode("True");

                    SlaveID2.AppendChild(textSlaveID2);
                    Function2.AppendChild(textFunction2);
                    Address2.AppendChild(textAddress2);
                    Quantity2.AppendChild(textQuantity2);
                    Response2.AppendChild(textResponse2);
                    PLCAddress2.AppendChild(textPLCAddress2);

                    // The save sits inside the absence check, so these defaults are written only
                    // when the file did not exist before.
                    Doc.Save(this.AppDirectory + @"//ModBusTester_Settings.xml");

                }
                result = "Success";
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : SerializeXMLFile // " + er.Message);
            }

            return result;
        }


        /// <summary>
        /// Replaces the content of one node in an XML file given by its full path, then saves the
        /// file. NodeSelect must be an absolute XPath such as
        /// /ModBusMasterSettings/ReadWriteCycle/Quantity. A path relative to the root element
        /// passes the first lookup, but the second lookup starts at the document node and returns
        /// null, and the resulting exception ends the call with an empty result. A path that
        /// matches nothing still saves the unchanged file and returns "Success".
        /// </summary>
        public string WriteInXMLFile(string FULLFileName, string NodeSelect, string NodeData)
        {
            string result = string.Empty;
            string XMLFilePath = FULLFileName;
            // When the file is missing, this fallback creates ModBusTester_Settings.xml in
            // AppDirectory, whatever path was passed. For any other path, the Load below throws,
            // the error is logged and the result stays empty.
            if (!File.Exists(XMLFilePath))
            {
                SerializeXMLFile();
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(XMLFilePath);

                XmlNode xmlnode;
                XmlElement root = doc.DocumentElement;
                xmlnode = root.SelectSingleNode(NodeSelect);

                if (xmlnode != null)
                {
                    XmlNode currNode = doc.SelectSingleNode(NodeSelect);
                    // NodeData is parsed as XML markup, not stored as plain text. "5" becomes a
                    // text node and "<a/>" becomes a child element. A bare "&" or an unclosed tag
                    // throws, and the file is then not saved.
                    currNode.InnerXml = NodeData;
                }

                doc.Save(XMLFilePath);
                result = "Success";
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : EditXMLFile // " + er.Message);
            }

            return result;
        }


        /// <summary>
        /// Returns the inner markup of the node at NodeName. When the given file is missing it
        /// first creates the default master settings file, with the same fallback limits as
        /// WriteInXMLFile. A node that is not found, a load failure and a parse failure all give an
        /// empty result, so an empty return does not show which one happened. NodeName must be an
        /// absolute path, for the same reason as in WriteInXMLFile.
        /// </summary>
        public string ReadFromXMLFile(string XMLFilePath, string NodeName)
        {
            string result = string.Empty;
            try
            {
                string FilePath = XMLFilePath;
                if (!File.Exists(FilePath))
                {
                    SerializeXMLFile();
                }

                XmlDocument doc = new XmlDocument();
                doc.Load(FilePath);

                XmlNode xmlnode;
                XmlElement root = doc.DocumentElement;
                xmlnode = root.SelectSingleNode(NodeName);
                if (xmlnode != null)
                {
                    XmlNode currNode = doc.SelectSingleNode(NodeName);

                    // InnerXml returns markup, so text stored with an ampersand comes back escaped
                    // as &amp;, and a child element comes back as its tags.
                    result = currNode.InnerXml;
                }
                else
                {
                    result = "";
                }
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : GetSettingsFromXMLFile // " + er.Message);
            }


            return result;
        }

        /// <summary>
        /// Performs the same lookup as ReadFromXMLFile but creates nothing. A missing file makes
        /// Load throw, the error is logged under the GetDataFronXMLFile tag, and the result stays
        /// empty. The same absolute-path rule applies to NodeName.
        /// </summary>
        public string ReadDataFromXMLFile(string XMLFilePath, string NodeName)
        {
            string result = string.Empty;
            try
            {

                XmlDocument doc = new XmlDocument();
                doc.Load(XMLFilePath);

                XmlNode xmlnode;
                XmlElement root = doc.DocumentElement;
                xmlnode = root.SelectSingleNode(NodeName);
                if (xmlnode != null)
                {
                    XmlNode currNode = doc.SelectSingleNode(NodeName);

                    result = currNode.InnerXml;
                }
                else
                {
                    result = "";
                }
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : GetDataFronXMLFile // " + er.Message);
            }


            return result;
        }



        /// <summary>
        /// Builds a new RTU client from StopBit, BaudRate and Parity and opens SerialPortName. It
        /// returns "Connected", "connection timed out" or "Disconnected". The new client replaces
        /// the one held in RTUclient, so later reads and writes use it.
        /// </summary>
        public string ConnectToClientSerial()
        {

            string result = string.Empty;

            try
            {
                RTUclient = new ModbusRtuClient
                {
                    StopBits = (StopBits)Enum.Parse(typeof(StopBits), StopBit.ToString()),
                    BaudRate = BaudRate,
                    Parity = (Parity)Enum.Parse(typeof(Parity), Parity)
                };
                // For 1 and 2 these branches assign the same values the initializer already
                // produced. Any other StopBit value keeps the initializer's result.
                if (StopBit == 1)
                {
                    RTUclient.StopBits = (StopBits)Enum.Parse(typeof(StopBits), "1");
                }
                else if (StopBit == 2)
                {
                    RTUclient.StopBits = (StopBits)Enum.Parse(typeof(StopBits), "2");
                }

                // A newly built client reports no connection, so this branch runs and Connect
                // decides the outcome. A failure to open the port is reported through the catch.
                if (RTUclient.IsConnected == false)
                {

                    RTUclient.Connect(SerialPortName);
                    result = "Connected";
                }
                else
                {
                    result = "Disconnected";
                }
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ConnectToClientSerial // " + er.Message);

                // The outcome depends on the exact text of the exception message. Only a message
                // equal to "connection timed out" gives that result, and every other error gives
                // "Disconnected".
                if (er.Message == "connection timed out")
                {
                    result = "connection timed out";
                }
                else
                {
                    result = "Disconnected";
                }
            }

            return result;
        }



        /// <summary>
        /// Builds a new TCP client with ConnectTimeout in milliseconds (1000 means one second),
        /// connects it to IPAddress and Port, and mirrors the outcome in Listen and in the returned
        /// text. IPAddress must be a literal address such as 127.0.0.1. A host name fails
        /// IPAddress.Parse with FormatException, which is logged and returned as "Disconnected".
        /// </summary>
        public string ConnectToClientTCP()
        {

            string result = string.Empty;

            try
            {
                TCPclient = new ModbusTcpClient { ConnectTimeout = ConnectTimeout };
                if (TCPclient.IsConnected == false)
                {
                    // System.Net.IPAddress is written in full because the string field IPAddress
                    // hides the type name inside this class.
                    TCPclient.Connect(new IPEndPoint(System.Net.IPAddress.Parse(IPAddress), Port));
                }
                // IsConnected is read again after the attempt, so a connect that returns without
                // error but leaves the client unconnected still reports "Disconnected".
                if (TCPclient.IsConnected == true)
                {
                    Listen = true;
                    result = "Connected";
                }
                else
                {
                    Listen = false;
                    result = "Disconnected";
                }
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ConnectToClientTCP // " + er.Message);

                if (er.Message == "connection timed out")
                {
                    result = "connection timed out";
                }
                else
                {
                    result = "Disconnected";
                }
            }

            return result;
        }


        /// <summary>
        /// Starts this program as an RTU slave. It builds a new server for unit SlaveID, applies
        /// BaudRate, Parity and StopBit, opens SerialPortName and reports the port state. A SlaveID
        /// above 255 or below 0 makes Convert.ToByte throw OverflowException, which ends in
        /// "Disconnected" before any port is opened.
        /// </summary>
        public string ConnectToServerSerial()
        {

            string result = string.Empty;

            try
            {
                RTUserver = new ModbusRtuServer(Convert.ToByte(SlaveID));
                // With EnableRaisingEvents set, the server raises its change events when a master
                // writes to one of its tables.
                RTUserver.EnableRaisingEvents = true;
                RTUserver.BaudRate = BaudRate;
                RTUserver.Parity = (Parity)Enum.Parse(typeof(Parity), Parity);
                RTUserver.AddUnit(Convert.ToByte(SlaveID));


                if (StopBit == 1)
                {
                    RTUserver.StopBits = (StopBits)Enum.Parse(typeof(StopBits), "1");
                }
                else if (StopBit == 2)
                {
                    RTUserver.StopBits = (StopBits)Enum.Parse(typeof(StopBits), "2");
                }

                // The server was created just above and not started yet, so this branch runs, and
                // the result comes from IsConnected after Start.
                if (RTUserver.IsConnected == false)
                {
                    RTUserver.Start(SerialPortName);

                    if (RTUserver.IsConnected == true)
                    {
                        result = "Connected";
                    }
                    else
                    {
                        result = "Disconnected";
                    }
                }
                else
                {
                    result = "Connected";
                }


            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ConnectToServerSerial // " + er.Message);

                if (er.Message == "connection timed out")
                {
                    result = "connection timed out";
                }
                else
                {
                    result = "Disconnected";
                }
            }

            return result;
        }

        /// <summary>
        /// Starts a TCP slave listening on IPAddress and Port, with a client connection timeout of
        /// ConnectTimeout milliseconds; 1000 gives one second. It returns "Connected" as soon as
        /// Start returns without throwing, with no state check. A port already in use or an address
        /// that cannot be parsed makes Start or Parse throw, which ends in "Disconnected".
        /// </summary>
        public string ConnectToServerTCP()
        {

            string result = string.Empty;

            try
            {
               
                TCPserver = new ModbusTcpServer() { ConnectionTimeout = TimeSpan.FromMilliseconds(ConnectTimeout)};
                TCPserver.EnableRaisingEvents = true;
                // The unit registered is SlaveID, the id a master addresses and the slave's own
                // table lookups use.
                TCPserver.AddUnit(Convert.ToByte(SlaveID));

                TCPserver.Start(new IPEndPoint(System.Net.IPAddress.Parse(IPAddress), Port));

                result = "Connected";


            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ConnectToServerTCP // " + er.Message);

                if (er.Message == "connection timed out")
                {
                    result = "connection timed out";
                }
                else
                {
                    result = "Disconnected";
                }
            }

            return result;
        }


        /// <summary>
        /// Closes the serial link for the current role: the RTU client in Master mode or the RTU
        /// server in Slave mode. Both roles return "Disconnected" whatever the state was before.
        /// "Connected" is returned only when a close or stop throws, and the result stays empty
        /// when ConnectionType is neither "Master" nor "Slave".
        /// </summary>
        public string DisonnectToClientSerial()
        {
            string result = string.Empty;
            try
            {

                if (ConnectionType == "Master")
                {
                    if (RTUclient.IsConnected == true)
                    {
                        RTUclient.Close();
                        result = "Disconnected";
                    }
                    else
                    {
                        result = "Disconnected";
                    }
                }
                else if (ConnectionType == "Slave")
                {
                    if (RTUserver.IsConnected == true)
                    {
                        RTUserver.Stop();
                        // Each stop is followed by a three-second sleep before IsConnected is
                        // checked, so in Slave mode the call blocks the calling thread for three
                        // or six seconds. Called on a UI thread, the window does not respond
                        // during that time.
                        Thread.Sleep(3000);

                        if (RTUserver.IsConnected == false)
                        {
                            result = "Disconnected";
                        }
                        else
                        {
                            // A second Stop is tried when the server still reports a connection,
                            // and "Disconnected" is returned after it without another check.
                            RTUserver.Stop();
                            Thread.Sleep(3000);
                            result = "Disconnected";
                        }
                    }
                    else
                    {
                        result = "Disconnected";
                    }
                }


            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : DisonnectToClientSerial // " + er.Message);
                result = "Connected";
            }
            return result;
        }


        /// <summary>
        /// Ends the TCP role chosen by ConnectionType: a master disconnects its client, and a slave
        /// disposes its server. The disposed object stays in TCPserver, so slave mode comes back
        /// only after ConnectToServerTCP builds a new server. As in the serial version, "Connected"
        /// means the call threw.
        /// </summary>
        public string DisonnectToClientTCP()
        {
            string result = string.Empty;
            try
            {
                if (ConnectionType == "Master")
                {
                    if (TCPclient.IsConnected == true)
                    {
                        TCPclient.Disconnect();
                        result = "Disconnected";
                    }
                    else
                    {
                        result = "Disconnected";
                    }
                }
                else if (ConnectionType == "Slave")
                {
                    TCPserver.Dispose();
                    result = "Disconnected";
                }


            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : DisonnectToClientTCP // " + er.Message);
                result = "Connected";
            }
            return result;
        }


        /// <summary>
        /// Runs one read request for the code in Function: 01 coils, 02 discrete inputs, 03 holding
        /// registers, 04 input registers. It reads from Address for Quantity items at unit SlaveID,
        /// over serial or TCP depending on ConType. Bits land in boolRawValues and registers in
        /// intRawValues, while the other array stays false or zero. Errors are caught and logged
        /// here, so the callers' Errors counter does not count a failed read, which shows only as
        /// zeros.
        /// </summary>
        public void ReadCycle()  //read cycle for given function, returns booleans vector (raw value)
        {
            string result = string.Empty;
            try
            {
                // Both arrays are replaced before any I/O, so after a failed or unmatched request
                // they hold zeros and false, not the previous values. A negative Quantity throws
                // OverflowException here, and the old arrays then stay.
                boolRawValues = new bool[Quantity];
                intRawValues = new int[Quantity];

                // ConType must be exactly "Serial Port" for the serial path. Any other text,
                // including "TCP/IP", takes the TCP path.
                if (ConType == "Serial Port")
                {
                    if (RTUclient.IsConnected == false)
                    {
                        // The port is opened with ModbusEndianness.BigEndian, which sets how the
                        // generic register reads below turn each register's two bytes into a
                        // short.
                        RTUclient.Connect(SerialPortName, ModbusEndianness.BigEndian);
                    }

                    if (RTUclient.IsConnected == true)
                    {
                        if (RTUclient.IsConnected == true)
                        {
                            switch (Function)
                            {
                                case "01":
                                    {
                                        // ReadCoils returns the bits packed eight per byte, so
                                        // Quantity 10 gives two bytes. Modbus puts the first
                                        // requested coil in the lowest bit of the first byte.
                                        Span<byte> rBool = RTUclient.ReadCoils(SlaveID, Address, Quantity);
                                        byte[] rByte = rBool.ToArray();
                                        List<string> binaryList = new List<string>();

                                        for (int idx = 0; idx < rByte.Length; idx++)
                                        {
                                            var bits = Convert.ToString(rByte[idx], 2).PadLeft(8, '0'); // Convert a byte value to a binary string.

                                            // The binary text has the most significant bit first,
                                            // so walking it from the end lists the bits lowest
                                            // first. Byte 0x05 is "00000101" and adds
                                            // 1,0,1,0,0,0,0,0, which means coils Address and
                                            // Address+2 are on.
                                            for (int i = bits.Length - 1; i >= 0; i--)
                                            {
                                                binaryList.Add(bits[i].ToString());
                                            }
                                        }

                                        var convertedBool = binaryList.ToArray();

                                        // Both bounds are checked. With Quantity 10, the two bytes
                                        // give 16 entries, and the six padding bits of the last
                                        // byte are dropped. A shorter reply leaves the remaining
                                        // entries false.
                                        for (int b = 0; b < convertedBool.Length && b < boolRawValues.Length; b++)
                                        {
                                            if (convertedBool[b] == "0")
                                            {
                                                boolRawValues[b] = false;
                                            }
                                            else
                                            {
                                                boolRawValues[b] = true;
                                            }
                                        }
                                        result = "";

                                        break;
                                    }

                                case "02":
                                    {
                                        // Discrete inputs come back packed in the same way as
                                        // coils and are unpacked by the same steps.
                                        Span<byte> rBool = RTUclient.ReadDiscreteInputs(SlaveID, Address, Quantity);
                                        byte[] rByte = rBool.ToArray();
                                        List<string> binaryList = new List<string>();

                                        for (int idx = 0; idx < rByte.Length; idx++)
                                        {
                                            var bits = Convert.ToString(rByte[idx], 2).PadLeft(8, '0'); // Convert a byte value to a binary string.

                                            for (int i = bits.Length - 1; i >= 0; i--)
                                            {
                                                binaryList.Add(bits[i].ToString());
                                            }
                                        }

                                        var convertedBool = binaryList.ToArray();

                                        for (int b = 0; b < convertedBool.Length && b < boolRawValues.Length; b++)
                                        {
                                            if (convertedBool[b] == "0")
                                            {
                                                boolRawValues[b] = false;
                                            }
                                            else
                                            {
                                                boolRawValues[b] = true;
                                            }
                                        }
                                        result = "";

                                        break;
                                    }

                                case "03":
                                    {
                                        // Convert.ToByte and Convert.ToUInt16 throw
                                        // OverflowException before anything is sent if SlaveID is
                                        // above 255 or Address is outside 0 to 65535. Each
                                        // register comes back as a short, so 0xFFFF is stored as
                                        // -1, and FormatDataMonitoring with "Unsigned" turns it
                                        // back into 65535.
                                        Span<short> rInt = RTUclient.ReadHoldingRegisters<short>((int)Convert.ToByte(SlaveID), (int)Convert.ToUInt16(Address), (int)Convert.ToUInt16(Quantity));

                                        short[] registers = rInt.ToArray();
                                        // The loop runs to Quantity rather than to the reply
                                        // length. A reply with fewer registers therefore throws
                                        // IndexOutOfRangeException after the earlier values have
                                        // been copied.
                                        for (int i = 0; i < Quantity; i++)
                                        {
                                            intRawValues[i] = registers[i];
                                        }
                                        result = "";

                                        break;
                                    }

                                case "04":
                                    {
                                        // Input registers are read and copied in the same way as
                                        // holding registers.
                                        Span<short> rInt = RTUclient.ReadInputRegisters<short>((int)Convert.ToByte(SlaveID), (int)Convert.ToUInt16(Address), (int)Convert.ToUInt16(Quantity));

                                        short[] registers = rInt.ToArray();

                                        for (int i = 0; i < Quantity; i++)
                                        {
                                            intRawValues[i] = registers[i];
                                        }
                                        result = "";

                                        break;
                                    }
                            }


                            ///////////////////////////
                            SendReciveDataChanged();
                        }
                        else
                        {
                            RTUclient.Connect(SerialPortName, ModbusEndianness.BigEndian);
                            {
                                if (RTUclient.IsConnected == true)
                                {
                                    switch (Function)
                                    {
                                        case "01":
                                            {
                                                Span<byte> rBool = RTUclient.ReadCoils(SlaveID, Address, Quantity);
                                                byte[] rByte = rBool.ToArray();
                                                List<string> binaryList = new List<string>();

                                                for (int idx = 0; idx < rByte.Length; idx++)
                                                {
                                                    var bits = Convert.ToString(rByte[idx], 2).PadLeft(8, '0'); // Convert a byte value to a binary string.

                                                    for (int i = bits.Length - 1; i >= 0; i--)
                                                    {
                                                        binaryList.Add(bits[i].ToString());
                                                    }
                                                }

                                                var convertedBool = binaryList.ToArray();

                                                for (int b = 0; b < convertedBool.Length && b < boolRawValues.Length; b++)
                                                {
                                                    if (convertedBool[b] == "0")
                                                    {
                                                        boolRawValues[b] = false;
                                                    }
                                                    else
                                                    {
                                                        boolRawValues[b] = true;
                                                    }
                                                }
                                                result = "";

                                                break;
                                            }

                                        case "02":
                                            {
                                                Span<byte> rBool = RTUclient.ReadDiscreteInputs(SlaveID, Address, Quantity);
                                                byte[] rByte = rBool.ToArray();
                                                List<string> binaryList = new List<string>();

                                                for (int idx = 0; idx < rByte.Length; idx++)
                                                {
                                                    var bits = Convert.ToString(rByte[idx], 2).PadLeft(8, '0'); // Convert a byte value to a binary string.

                                                    for (int i = bits.Length - 1; i >= 0; i--)
                                                    {
                                                        binaryList.Add(bits[i].ToString());
                                                    }
                                                }

                                                var convertedBool = binaryList.ToArray();

                                                for (int b = 0; b < convertedBool.Length && b < boolRawValues.Length; b++)
                                                {
                                                    if (convertedBool[b] == "0")
                                                    {
                                                        boolRawValues[b] = false;
                                                    }
                                                    else
                                                    {
                                                        boolRawValues[b] = true;
                                                    }
                                                }
                                                result = "";

                                                break;
                                            }

                                        case "03":
                                            {
                                                Span<short> rInt = RTUclient.ReadHoldingRegisters<short>((int)Convert.ToByte(SlaveID), (int)Convert.ToUInt16(Address), (int)Convert.ToUInt16(Quantity));

                                                short[] registers = rInt.ToArray();
                                                for (int i = 0; i < Quantity; i++)
                                                {
                                                    intRawValues[i] = registers[i];
                                                }
                                                result = "";

                                                break;
                                            }

                                        case "04":
                                            {
                                                Span<short> rInt = RTUclient.ReadInputRegisters<short>((int)Convert.ToByte(SlaveID), (int)Convert.ToUInt16(Address), (int)Convert.ToUInt16(Quantity));

                                                short[] registers = rInt.ToArray();

                                                for (int i = 0; i < Quantity; i++)
                                                {
                                                    intRawValues[i] = registers[i];
                                                }
                                                result = "";

                                                break;
                                            }
                                    }


                                    ///////////////////////////
                                    SendReciveDataChanged();
                                }

                            }


                        }
                    }

                    // The serial port is closed at the end of every call, whether or not the read
                    // succeeded, so the next ReadCycle opens it again at its start.
                    if (RTUclient.IsConnected == true)
                    {
                        RTUclient.Close();
                    }



                }
                else
                {
                    // The TCP client is connected on demand with the current IPAddress and Port.
                    // It is not rebuilt here, so a change to ConnectTimeout takes effect only
                    // after ConnectToClientTCP runs again.
                    if (TCPclient.IsConnected == false)
                    {
                        TCPclient.Connect(new IPEndPoint(System.Net.IPAddress.Parse(IPAddress), Port));
                    }
                    if (TCPclient.IsConnected == true)
                    {
                        switch (Function)
                        {
                            case "01":
                                {
                                    // TCP reads use the same function codes and the same bit
                                    // unpacking as the serial path above.
                                    Span<byte> rBool = TCPclient.ReadCoils(SlaveID, Address, Quantity);
                                    byte[] rByte = rBool.ToArray();
                                    List<string> binaryList = new List<string>();

                                    for (int idx = 0; idx < rByte.Length; idx++)
                                    {
                                        var bits = Convert.ToString(rByte[idx], 2).PadLeft(8, '0'); // Convert a byte value to a binary string.

                                        for (int i = bits.Length - 1; i >= 0; i--)
                                        {
                                            binaryList.Add(bits[i].ToString());
                                        }
                                    }

                                    var convertedBool = binaryList.ToArray();

                                    for (int b = 0; b < convertedBool.Length && b < boolRawValues.Length; b++)
                                    {
                                        if (convertedBool[b] == "0")
                                        {
                                            boolRawValues[b] = false;
                                        }
                                        else
                                        {
                                            boolRawValues[b] = true;
                                        }
                                    }
                                    result = "";

                                    break;
                                }

                            case "02":
                                {
                                    Span<byte> rBool = TCPclient.ReadDiscreteInputs(SlaveID, Address, Quantity);
                                    byte[] rByte = rBool.ToArray();
                                    List<string> binaryList = new List<string>();

                                    for (int idx = 0; idx < rByte.Length; idx++)
                                    {
                                        var bits = Convert.ToString(rByte[idx], 2).PadLeft(8, '0'); // Convert a byte value to a binary string.

                                        for (int i = bits.Length - 1; i >= 0; i--)
                                        {
                                            binaryList.Add(bits[i].ToString());
                                        }
                                    }

                                    var convertedBool = binaryList.ToArray();

                                    for (int b = 0; b < convertedBool.Length && b < boolRawValues.Length; b++)
                                    {
                                        if (convertedBool[b] == "0")
                                        {
                                            boolRawValues[b] = false;
                                        }
                                        else
                                        {
                                            boolRawValues[b] = true;
                                        }
                                    }
                                    result = "";

                                    break;
                                }

                            case "03":
                                {
                                    Span<short> rInt = TCPclient.ReadHoldingRegisters<short>((int)Convert.ToByte(SlaveID), (int)Convert.ToUInt16(Address), (int)Convert.ToUInt16(Quantity));

                                    short[] registers = rInt.ToArray();
                                    for (int i = 0; i < Quantity; i++)
                                    {
                                        intRawValues[i] = registers[i];
                                    }
                                    result = "";

                                    break;
                                }

                            case "04":
                                {
                                    Span<short> rInt = TCPclient.ReadInputRegisters<short>((int)Convert.ToByte(SlaveID), (int)Convert.ToUInt16(Address), (int)Convert.ToUInt16(Quantity));

                                    short[] registers = rInt.ToArray();

                                    for (int i = 0; i < Quantity; i++)
                                    {
                                        intRawValues[i] = registers[i];
                                    }
                                    result = "";

                                    break;
                                }
                        }


                        SendReciveDataChanged();
                    }
                    else
                    {
                        TCPclient.Connect(new IPEndPoint(System.Net.IPAddress.Parse(IPAddress), Port));
                        {
                            if (TCPclient.IsConnected == true)
                            {
                                switch (Function)
                                {
                                    case "01":
                                        {
                                            Span<byte> rBool = TCPclient.ReadCoils(SlaveID, Address, Quantity);
                                            byte[] rByte = rBool.ToArray();
                                            List<string> binaryList = new List<string>();

                                            for (int idx = 0; idx < rByte.Length; idx++)
                                            {
                                                var bits = Convert.ToString(rByte[idx], 2).PadLeft(8, '0'); // Convert a byte value to a binary string.

                                                for (int i = bits.Length - 1; i >= 0; i--)
                                                {
                                                    binaryList.Add(bits[i].ToString());
                                                }
                                            }

                                            var convertedBool = binaryList.ToArray();

                                            for (int b = 0; b < convertedBool.Length && b < boolRawValues.Length; b++)
                                            {
                                                if (convertedBool[b] == "0")
                                                {
                                                    boolRawValues[b] = false;
                                                }
                                                else
                                                {
                                                    boolRawValues[b] = true;
                                                }
                                            }
                                            result = "";

                                            break;
                                        }

                                    case "02":
                                        {
                                            Span<byte> rBool = TCPclient.ReadDiscreteInputs(SlaveID, Address, Quantity);
                                            byte[] rByte = rBool.ToArray();
                                            List<string> binaryList = new List<string>();

                                            for (int idx = 0; idx < rByte.Length; idx++)
                                            {
                                                var bits = Convert.ToString(rByte[idx], 2).PadLeft(8, '0'); // Convert a byte value to a binary string.

                                                for (int i = bits.Length - 1; i >= 0; i--)
                                                {
                                                    binaryList.Add(bits[i].ToString());
                                                }
                                            }

                                            var convertedBool = binaryList.ToArray();

                                            for (int b = 0; b < convertedBool.Length && b < boolRawValues.Length; b++)
                                            {
                                                if (convertedBool[b] == "0")
                                                {
                                                    boolRawValues[b] = false;
                                                }
                                                else
                                                {
                                                    boolRawValues[b] = true;
                                                }
                                            }
                                            result = "";

                                            break;
                                        }

                                    case "03":
                                        {
                                            Span<short> rInt = TCPclient.ReadHoldingRegisters<short>((int)Convert.ToByte(SlaveID), (int)Convert.ToUInt16(Address), (int)Convert.ToUInt16(Quantity));

                                            short[] registers = rInt.ToArray();
                                            for (int i = 0; i < Quantity; i++)
                                            {
                                                intRawValues[i] = registers[i];
                                            }
                                            result = "";

                                            break;
                                        }

                                    case "04":
                                        {
                                            Span<short> rInt = TCPclient.ReadInputRegisters<short>((int)Convert.ToByte(SlaveID), (int)Convert.ToUInt16(Address), (int)Convert.ToUInt16(Quantity));

                                            short[] registers = rInt.ToArray();

                                            for (int i = 0; i < Quantity; i++)
                                            {
                                                intRawValues[i] = registers[i];
                                            }
                                            result = "";

                                            break;
                                        }
                                }


                                SendReciveDataChanged();
                            }

                        }


                    }

                    // Only the serial client is closed here. The TCP connection stays open and the
                    // next call reuses it.
                    if (RTUclient.IsConnected == true)
                    {
                        RTUclient.Close();
                    }
                }
                
            }
            catch (Exception er)
            {
                // If the alarm folder cannot be created, the exception from AlarmsLogTofile leaves
                // this catch block and reaches the caller of ReadCycle.
                AlarmsLogTofile(DateTime.Now.ToString() + " : ReadWriteCycle // " + er.Message);
            }
           
        }


        //Read the coils and discretes vector. String removal
        public List<DataRowView> ReadCoilsAndDSiscrete()
        {
            // Runs ReadCycle and turns boolRawValues into rows numbered from Address. For example,
            // Address 100 and Quantity 3 give indexes 100, 101 and 102, each with Rawvalue "True"
            // or "False". The rows come from boolRawValues even when Function is 03 or 04, and
            // then every row reads False. The returned list is the shared DataRowViewMonitoring.
            try
            {



                DataRowViewMonitoring.Clear();
                // The list is cleared before the read, so a failed read still gives Quantity rows
                // of False, because ReadCycle replaced the array before it sent its request.
                ReadCycle();

                int idx = Address;

                foreach (var item in boolRawValues)
                {
                    // Rawvalue holds bool text, "True" or "False", which the numeric formats of
                    // FormatDataMonitoring cannot parse. Format carries the DataFormat value as it
                    // was when the row was built.
                    DataRowViewMonitoring.Add(new DataRowView { index = idx, Format = DataFormat, Rawvalue = item.ToString() });
                    idx++;
                }

            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ReadCoilsAndDSiscrete // " + er.Message);
                // Errors counts only exceptions raised while the rows are built, because ReadCycle
                // catches its own.
                Errors++;
            }
            return DataRowViewMonitoring;
        }



        ////Read the Registers. Integer Conversion

        public List<DataRowView> ReadRegisters()
        {
            // Does the same as ReadCoilsAndDSiscrete but over intRawValues, so Rawvalue holds
            // signed decimal text such as "-1". For functions 01 and 02, every row reads 0.
            try
            {
                DataRowViewMonitoring.Clear();
                ReadCycle();

                int idx = Address;

                foreach (var item in intRawValues)
                {
                    DataRowViewMonitoring.Add(new DataRowView { index = idx, Format = DataFormat, Rawvalue = item.ToString() });
                    idx++;
                }

            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ReadRegisters // " + er.Message);
                Errors++;
            }
            return DataRowViewMonitoring;
        }

        /// <summary>
        /// Sends one write request as master for Function 05, 06, 15 or 16, to unit SlaveID, over
        /// serial or TCP depending on ConType. Each path connects first if needed, and the serial
        /// path closes the port again at the end. Errors are caught and logged under the
        /// WriteOnModbus tag.
        /// </summary>
        public string WriteOnModbusSlave()//Write to multiplr modbus devices
        {
            string result = string.Empty;
            try
            {
                if (ConType == "Serial Port")
                {
                    if (RTUclient.IsConnected == false)
                    {
                        RTUclient.Connect(SerialPortName, ModbusEndianness.BigEndian);
                    }

                    if (RTUclient.IsConnected == true)
                    {
                        if (RTUclient.IsConnected == true)
                        {
                            // Each value is cast to short first, so values above 32767 wrap to the
                            // same 16 bits. For example, 40000 becomes -25536, which the byte
                            // split below sends as 0x9C 0x40.
                            int[] registerValues = new int[MultipleRegisters.Length];
                            for (int i = 0; i < MultipleRegisters.Length; i++)
                            {
                                registerValues[i] = (short)MultipleRegisters[i];
                            }

                            switch (Function)
                            {
                                case "05":
                                    // Bool, single coil writing FC:05 04
                                    RTUclient.WriteSingleCoil(SlaveID, WriteAddress, SingleCoil);//@SingleCoil was changed to @(bool) to correct error "Specified cast is not valid." when on.[FC 05 04] occurs
                                    break;
                                // The cast keeps the low 16 bits, so 65535 goes out as 0xFFFF and
                                // 70000 as 0x1170.
                                case "06":
                                    //INT, single regitster writing FC:06 04
                                    RTUclient.WriteSingleRegister(SlaveID, WriteAddress, (short)SingleRegister);
                                    break;
                                   
                                // Function 15 is carried out as one single-coil write per entry,
                                // writing MultipleCoils[i] to MultipleAddress[i], so the addresses
                                // do not have to be consecutive. MultipleAddress must be at least
                                // as long as MultipleCoils. Otherwise the loop throws part way
                                // through, and the coils already written stay written.
                                case "15":
                                    // Bool, multiple coil writing FC:05 0F
                                    {
                                        for (int i = 0; i < MultipleCoils.Length; i++)
                                        {
                                            // Bool, single coil writing FC:05 04
                                            RTUclient.WriteSingleCoil(SlaveID, MultipleAddress[i], MultipleCoils[i]);//@SingleCoil was changed to @(bool) to correct error "Specified cast is not valid." when on.[FC 05 04] occurs
                                        }
                                        break;
                                    }
                                // Each 16-bit value is split high byte first, which is the Modbus
                                // wire order. For -25536, >> 8 gives -100, whose byte is 0x9C, and
                                // the low byte is 0x40. The block starts at Address and is
                                // MultipleRegisters.Length registers long.
                                case "16":
                                    // INT, Multiple register writing FC:06 10
                                    byte[] registerBytes = new byte[registerValues.Length * 2];//16-bit integer = 2 bytes!;
                                    for (int i = 0; i < registerValues.Length; i++)
                                    {
                                        registerBytes[i * 2] = (byte)(registerValues[i] >> 8);
                                        registerBytes[i * 2 + 1] = (byte)registerValues[i];
                                    }
                                    RTUclient.WriteMultipleRegisters(Convert.ToByte(SlaveID), Convert.ToUInt16(Address), registerBytes);//----------------- done
                                    break;
                            }



                            /// Response of changedData
                            SendReciveDataChanged();
                        }
                        else
                        {
                            RTUclient.Connect(SerialPortName, ModbusEndianness.BigEndian);
                            {
                                if (RTUclient.IsConnected == true)
                                {
                                    int[] registerValues = new int[MultipleRegisters.Length];
                                    for (int i = 0; i < MultipleRegisters.Length; i++)
                                    {
                                        registerValues[i] = (short)MultipleRegisters[i];
                                    }

                                    switch (Function)
                                    {
                                        case "05":
                                            // Bool, single coil writing FC:05 04
                                            RTUclient.WriteSingleCoil(SlaveID, WriteAddress, SingleCoil);//@SingleCoil was changed to @(bool) to correct error "Specified cast is not valid." when on.[FC 05 04] occurs
                                            break;
                                        case "06":
                                            //INT, single regitster writing FC:06 04
                                            RTUclient.WriteSingleRegister(SlaveID, WriteAddress, (short)SingleRegister);
                                            break;
                                        case "15":
                                            // Bool, multiple coil writing FC:05 0F
                                            {
                                                for (int i = 0; i < MultipleCoils.Length; i++)
                                                {
                                                    // Bool, single coil writing FC:05 04
                                                    RTUclient.WriteSingleCoil(SlaveID, MultipleAddress[i], MultipleCoils[i]);//@SingleCoil was changed to @(bool) to correct error "Specified cast is not valid." when on.[FC 05 04] occurs
                                                }
                                                break;
                                            }
                                        case "16":
                                            // INT, Multiple register writing FC:06 10
                                            byte[] registerBytes = new byte[registerValues.Length * 2];//16-bit integer = 2 bytes!;
                                            for (int i = 0; i < registerValues.Length; i++)
                                            {
                                                registerBytes[i * 2] = (byte)(registerValues[i] >> 8);
                                                registerBytes[i * 2 + 1] = (byte)registerValues[i];
                                            }
                                            RTUclient.WriteMultipleRegisters(Convert.ToByte(SlaveID), Convert.ToUInt16(Address), registerBytes);//----------------- done
                                            break;
                                    }



                                    /// Response of changedData
                                    SendReciveDataChanged();
                                }

                            }


                        }
                    }

                    // As in ReadCycle, the serial port is closed at the end of each write.
                    if (RTUclient.IsConnected == true)
                    {
                        RTUclient.Close();
                    }



                }
                else
                {
                    // TCP writes reuse the existing client and leave it connected afterwards.
                    if (TCPclient.IsConnected == false)
                    {
                        TCPclient.Connect(new IPEndPoint(System.Net.IPAddress.Parse(IPAddress), Port));
                    }
                    if (TCPclient.IsConnected == true)
                    {
                        if (TCPclient.IsConnected == true)
                        {
                            int[] registerValues = new int[MultipleRegisters.Length];
                            for (int i = 0; i < MultipleRegisters.Length; i++)
                            {
                                registerValues[i] = (short)MultipleRegisters[i];
                            }

                            switch (Function)
                            {
                                case "05":
                                    // Bool, single coil writing FC:05 04
                                    TCPclient.WriteSingleCoil(SlaveID, WriteAddress, SingleCoil);//@SingleCoil was changed to @(bool) to correct error "Specified cast is not valid." when on.[FC 05 04] occurs
                                    break;
                                case "06":
                                    //INT, single regitster writing FC:06 04
                                    TCPclient.WriteSingleRegister(SlaveID, WriteAddress, (short)SingleRegister);
                                    break;
                                case "15":
                                    // Bool, multiple coil writing FC:05 0F
                                    {
                                        for (int i = 0; i < MultipleCoils.Length; i++)
                                        {
                                            // Bool, single coil writing FC:05 04
                                            TCPclient.WriteSingleCoil(SlaveID, MultipleAddress[i], MultipleCoils[i]);
                                        }
                                        break;
                                    }
                                case "16":
                                    // INT, Multiple register writing FC:06 10
                                    byte[] registerBytes = new byte[registerValues.Length * 2];//16-bit integer = 2 bytes!;
                                    for (int i = 0; i < registerValues.Length; i++)
                                    {
                                        registerBytes[i * 2] = (byte)(registerValues[i] >> 8);
                                        registerBytes[i * 2 + 1] = (byte)registerValues[i];
                                    }
                                    TCPclient.WriteMultipleRegisters(Convert.ToByte(SlaveID), Convert.ToUInt16(Address), registerBytes);//----------------- done
                                    break;
                            }


                            /// Response of changedData
                            SendReciveDataChanged();
                        }
                        else
                        {
                            TCPclient.Connect(new IPEndPoint(System.Net.IPAddress.Parse(IPAddress), Port));
                            {
                                if (TCPclient.IsConnected == true)
                                {
                                    int[] registerValues = new int[MultipleRegisters.Length];
                                    for (int i = 0; i < MultipleRegisters.Length; i++)
                                    {
                                        registerValues[i] = (short)MultipleRegisters[i];
                                    }

                                    switch (Function)
                                    {
                                        case "05":
                                            // Bool, single coil writing FC:05 04
                                            TCPclient.WriteSingleCoil(SlaveID, WriteAddress, SingleCoil);//@SingleCoil was changed to @(bool) to correct error "Specified cast is not valid." when on.[FC 05 04] occurs
                                            break;
                                        case "06":
                                            //INT, single regitster writing FC:06 04
                                            TCPclient.WriteSingleRegister(SlaveID, WriteAddress, (short)SingleRegister);
                                            break;
                                        case "15":
                                            // Bool, multiple coil writing FC:05 0F
                                            {
                                                for(int i = 0; i < MultipleCoils.Length; i++)
                                                {
                                                    // Bool, single coil writing FC:05 04
                                                    TCPclient.WriteSingleCoil(SlaveID, MultipleAddress[i], MultipleCoils[i]);
                                                }
                                                break;
                                            }
                                        case "16":
                                            // INT, Multiple register writing FC:06 10
                                            byte[] registerBytes = new byte[registerValues.Length * 2];//16-bit integer = 2 bytes!;
                                            for (int i = 0; i < registerValues.Length; i++)
                                            {
                                                registerBytes[i * 2] = (byte)(registerValues[i] >> 8);
                                                registerBytes[i * 2 + 1] = (byte)registerValues[i];
                                            }
                                            TCPclient.WriteMultipleRegisters(Convert.ToByte(SlaveID), Convert.ToUInt16(Address), registerBytes);//----------------- done
                                            break;
                                    }


                                    /// Response of changedData
                                    SendReciveDataChanged();
                                }

                            }


                        }
                    }

                    if (RTUclient.IsConnected == true)
                    {
                        RTUclient.Close();
                    }
                }
                
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : WriteOnModbus // " + er.Message);
            }

            return result;
        }


        ////Task that can be used later
        private void UpdateSendData(object sender)
        {
            sendData = "";
            try
            {
                if (ConType == "Serial Port")
                {
                }
                else
                {
                }
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : SendData // " + er.Message);
                SendReciveErr++;
            }
        }
        private void UpdateReceiveData(object sender)
        {
            receiveData = "";
            try
            {
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ReciveData // " + er.Message);
                SendReciveErr++;
            }
        }
        private void updateSendTextBox()
        {
            txData = sendData;
        }
        private void updateReceiveTextBox()
        {
            rxData = receiveData;
        }

        public void SendReciveDataChanged()
        {
            try
            {
                if (IsRun == true)
                {
                    if (ConnectionType == "Master")
                    {
                        if (ConType == "Serial Port")
                        {
                        }
                        else
                        {
                        }
                    }
                    else //--->Slave side
                    {
                        if (ConType == "Serial Port")
                        {
                            if (Function.Contains("01") || Function.Contains("02"))
                            {
                            }
                            else if (Function.Contains("03") || Function.Contains("04"))
                            {
                            }
                        }
                        else
                        {
                            if (Function.Contains("01") || Function.Contains("02"))
                            {
                            }
                            else if (Function.Contains("03") || Function.Contains("04"))
                            {
                            }
                        }


                    }

                }
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : SendReciveDataChanged // " + er.Message);
            }


        }


        //--------------------------------------------------------------------------
        //----                 HELP FUNCTIONS                ------------------------
        //--------------------------------------------------------------------------
        static string CicrularLeftShift(string key, int shift)
        {
            // Return a shifted key
            return key.Substring(shift, key.Length - shift) + key.Substring(0, shift);
        }

        /// <summary>
        /// Encodes the text with the given encoding. FormatDataMonitoring passes ASCII, which turns
        /// characters above 127 into '?'.
        /// </summary>
        public static byte[] ConvertToByteArray(string str, Encoding encoding)
        {
            return encoding.GetBytes(str);
        }

        /// <summary>
        /// Writes each byte as eight binary digits, most significant first, separated by spaces.
        /// For example, bytes 65 and 10 give "01000001 00001010".
        /// </summary>
        public static String ToBinary(Byte[] data)
        {
            return string.Join(" ", data.Select(byt => Convert.ToString(byt, 2).PadLeft(8, '0')));
        }

        // Unit data format "Signed", "Unsigned","HEX-ASCII","Binary"
        public String FormatDataMonitoring(string Rval, string Format)
        {
            // Turns one raw value text from a DataRowView into the display text for Format.
            // "Signed" and "Unsigned" parse the text as a 16-bit integer, so coil text "True" or a
            // number outside -32768 to 32767 throws, is logged, and gives an empty result.
            // "HEX-ASCII" and "Binary" do not parse the number and instead show the bytes of its
            // characters. Any other Format leaves the result as it was initialised.
            string result = string.Empty;
            try
            {

                byte[] b0 = new byte[4];
                byte[] b10 = new byte[4];
                byte[] b20 = new byte[8];
                byte[] b30 = new byte[8];

                 switch (Format)
                {
                    case "Signed":
                        // For example, "-5" stays "-5", while "40000" overflows Int16 and gives an
                        // empty result.
                        result = Convert.ToInt16(Rval).ToString();
                        break;
                    case "Unsigned":
                        // The raw value is signed register text; its 16 bits are shown unsigned,
                        // so "-1" gives 65535 and "-25536" gives 40000.
                        result = ((ushort)Convert.ToInt16(Rval)).ToString();
                    
                        break;
                    case "HEX-ASCII":
                        // This shows the bytes of the characters, not of the number: "123" gives
                        // "31-32-33". Encoding.Default is the system ANSI code page on .NET
                        // Framework and UTF-8 on .NET Core, which matters only for text that is
                        // not ASCII.
                        result = BitConverter.ToString(Encoding.Default.GetBytes(Rval));
                   
                        break;
                    case "Binary":
                        // Binary also encodes the characters: "-5" gives "00101101 00110101", the
                        // ASCII codes of '-' and '5'.
                        result = ToBinary(ConvertToByteArray(Rval, Encoding.ASCII));
                 
                        break;


                }

            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : FormatDataMonitoring // " + er.Message);
                result = "";
            }

            return result;
        }

        //Data Format 
        public string FormatDataMonitoringTwoRegisters(string Rval, string Rval2, string Format)
        {
            // Combines two register texts into one 32-bit value. The Long formats parse each text
            // as Int16, take its two lowest bytes from BitConverter, and arrange the four bytes as
            // the format says. BitConverter follows the machine's byte order, which is
            // little-endian on x86 and x64. The Float formats pass the texts, parsed as int, to
            // EasyModbus's ConvertRegistersToFloat and then reorder the float's bytes. A parse
            // error or overflow is logged and gives an empty result.
            string result = string.Empty;
            try
            {

                byte[] b0 = new byte[2];
                byte[] b1 = new byte[2];
                byte[] b2 = new byte[4];


                switch (Format)
                {
                    case "Long AB CD":
                        // Parsing as Int16 limits each input to -32768..32767, and widening to
                        // long sign-extends, so only the low two bytes of each value are used
                        // below.
                        long val0 = Convert.ToInt16(Rval);
                        long val1 = Convert.ToInt16(Rval2);

                        b0 = System.BitConverter.GetBytes(val0);
                        b1 = System.BitConverter.GetBytes(val1);

                        // In AB CD, Rval supplies the low half and Rval2 the high half of the
                        // little-endian result. Rval "1" and Rval2 "2" give 0x00020001, which is
                        // 131073.
                        b2[0] = b0[0];
                        b2[1] = b0[1];
                        b2[2] = b1[0];
                        b2[3] = b1[1];

                        result = (BitConverter.ToInt32(b2, 0)).ToString();
                        break;
                    case "Long CD AB":
                        long vala0 = Convert.ToInt16(Rval);
                        long vala1 = Convert.ToInt16(Rval2);

                        b0 = System.BitConverter.GetBytes(vala0);
                        b1 = System.BitConverter.GetBytes(vala1);


                        // CD AB swaps the halves, so Rval becomes the high word: "1" and "2" give
                        // 0x00010002, which is 65538.
                        b2[0] = b1[0];
                        b2[1] = b1[1];
                        b2[2] = b0[0];
                        b2[3] = b0[1];

                        result = (BitConverter.ToInt32(b2, 0)).ToString();
                        break;
                    case "Long BA DC":
                        long valb0 = Convert.ToInt16(Rval);
                        long valb1 = Convert.ToInt16(Rval2);

                        b0 = System.BitConverter.GetBytes(valb0);
                        b1 = System.BitConverter.GetBytes(valb1);

                        // BA DC keeps Rval first but swaps the bytes inside each half. "1" and "2"
                        // give the bytes 00 01 00 02, read as 0x02000100, which is 33554688.
                        b2[0] = b0[1];
                        b2[1] = b0[0];
                        b2[2] = b1[1];
                        b2[3] = b1[0];

                        result = (BitConverter.ToInt32(b2, 0)).ToString();
                        break;
                    case "Long DC BA":
                        long valc0 = Convert.ToInt16(Rval);
                        long valc1 = Convert.ToInt16(Rval2);

                        b0 = System.BitConverter.GetBytes(valc0);
                        b1 = System.BitConverter.GetBytes(valc1);

                        // DC BA puts Rval2 first with its bytes swapped, then Rval with its bytes
                        // swapped. "1" and "2" give the bytes 00 02 00 01, read as 0x01000200,
                        // which is 16777728.
                        b2[0] = b1[1];
                        b2[1] = b1[0];
                        b2[2] = b0[1];
                        b2[3] = b0[0];

                        result = (BitConverter.ToInt32(b2, 0)).ToString();
                        break;
                    case "Float AB CD":
                        // The array passes Rval2 first and Rval second to EasyModbus. int.Parse
                        // here accepts any Int32 text, unlike the Int16 parse of the Long formats,
                        // and text such as "True" throws FormatException.
                        int[] ConvertToFloat = new int[2] { int.Parse(Rval2), int.Parse(Rval) };
                        float val0d = EasyModbusCore.ModbusClient.ConvertRegistersToFloat(ConvertToFloat);
                        b0 = System.BitConverter.GetBytes(val0d);
                        // AB CD copies the four float bytes unchanged, so the value is the one
                        // EasyModbus produced.
                        b2[0] = b0[0];
                        b2[1] = b0[1];
                        b2[2] = b0[2];
                        b2[3] = b0[3];
                        result = (BitConverter.ToSingle(b2,0)).ToString();
                        break;
                    case "Float CD AB":
                        int[] ConvertToFloat2 = new int[2] { int.Parse(Rval2), int.Parse(Rval) };
                        float val1d = EasyModbusCore.ModbusClient.ConvertRegistersToFloat(ConvertToFloat2);
                        b0 = System.BitConverter.GetBytes(val1d);
                        // CD AB swaps the two-byte halves before the float is read back. On a
                        // little-endian host 1.0 has the bytes 00 00 80 3F, which become 80 3F 00
                        // 00, a denormal near 2.28E-41.
                        b2[0] = b0[2];
                        b2[1] = b0[3];
                        b2[2] = b0[0];
                        b2[3] = b0[1];
                        result = (BitConverter.ToSingle(b2, 0)).ToString();
                        break;
                    case "Float BA DC":
                        int[] ConvertToFloat3 = new int[2] { int.Parse(Rval2), int.Parse(Rval) };
                        float val2d = EasyModbusCore.ModbusClient.ConvertRegistersToFloat(ConvertToFloat3);
                        b0 = System.BitConverter.GetBytes(val2d);
                        // BA DC swaps the bytes within each half, giving the order 1,0,3,2. DC BA
                        // below reverses all four bytes.
                        b2[0] = b0[1];
                        b2[1] = b0[0];
                        b2[2] = b0[3];
                        b2[3] = b0[2];
                        result = (BitConverter.ToSingle(b2, 0)).ToString();
                        break;
                    case "Float DC BA":
                        int[] ConvertToFloat4 = new int[2] { int.Parse(Rval2), int.Parse(Rval) };
                        float val3d = EasyModbusCore.ModbusClient.ConvertRegistersToFloat(ConvertToFloat4);
                        b0 = System.BitConverter.GetBytes(val3d);
                        b2[0] = b0[3];
                        b2[1] = b0[2];
                        b2[2] = b0[1];
                        b2[3] = b0[0];
                        result = (BitConverter.ToSingle(b2, 0)).ToString();
                        break;
                   

                }

            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : FormatDataMonitoring // " + er.Message);
                result = "";
            }

            return result;
        }

        //Data Format 
        public string FormatDataMonitoringFourRegisters(string Rval, string Rval2, string Rval3, string Rval4, string Format)
        {
            string result = string.Empty;
            try
            {

                byte[] b0 = new byte[2];
                // b0 is replaced by the eight-byte array from GetBytes before it is used, so its
                // initial size plays no part.
                byte[] b1 = new byte[8];

                switch (Format)
                {
                    
                    case "Double AB CD EF GH":
                        int[] ConvertToDouble = new int[4] { int.Parse(Rval4), int.Parse(Rval3), int.Parse(Rval2), int.Parse(Rval) };
                        double val0d = EasyModbusCore.ModbusClient.ConvertRegistersToDouble(ConvertToDouble);
                        b0 = System.BitConverter.GetBytes(val0d);
                        // AB CD EF GH copies all eight bytes, so the converted value stays as it
                        // is.
                        b1[0] = b0[0];
                        b1[1] = b0[1];
                        b1[2] = b0[2];
                        b1[3] = b0[3];
                        b1[4] = b0[4];
                        b1[5] = b0[5];
                        b1[6] = b0[6];
                        b1[7] = b0[7];
                        result = (BitConverter.ToDouble(b1, 0)).ToString();
                        break;
                    case "Double GH EF CD AB":
                        int[] ConvertToDouble2 = new int[4] { int.Parse(Rval4), int.Parse(Rval3), int.Parse(Rval2), int.Parse(Rval) };
                        double val1d = EasyModbusCore.ModbusClient.ConvertRegistersToDouble(ConvertToDouble2);
                        b0 = System.BitConverter.GetBytes(val1d);
                        // GH EF CD AB reverses the order of the two-byte pairs but keeps the byte
                        // order inside each pair, taking indexes 6,7,4,5,2,3,0,1.
                        b1[0] = b0[6];
                        b1[1] = b0[7];
                        b1[2] = b0[4];
                        b1[3] = b0[5];
                        b1[4] = b0[2];
                        b1[5] = b0[3];
                        b1[6] = b0[0];
                        b1[7] = b0[1];
                        result = (BitConverter.ToDouble(b1, 0)).ToString();
                        break;
                    case "Double BA DC FE HG":
                        int[] ConvertToDouble3 = new int[4] { int.Parse(Rval4), int.Parse(Rval3), int.Parse(Rval2), int.Parse(Rval) };
                        double val2d = EasyModbusCore.ModbusClient.ConvertRegistersToDouble(ConvertToDouble3);
                        b0 = System.BitConverter.GetBytes(val2d);
                        // BA DC FE HG keeps the pair order and swaps the bytes inside each pair.
                        b1[0] = b0[1];
                        b1[1] = b0[0];
                        b1[2] = b0[3];
                        b1[3] = b0[2];
                        b1[4] = b0[5];
                        b1[5] = b0[4];
                        b1[6] = b0[7];
                        b1[7] = b0[6];
                        result = (BitConverter.ToDouble(b1, 0)).ToString();
                        break;
                    case "Double HG FE DC BA":
                        int[] ConvertToDouble4 = new int[4] { int.Parse(Rval4), int.Parse(Rval3), int.Parse(Rval2), int.Parse(Rval) };
                        double val3d = EasyModbusCore.ModbusClient.ConvertRegistersToDouble(ConvertToDouble4);
                        b0 = System.BitConverter.GetBytes(val3d);
                        // HG FE DC BA reverses all eight bytes, the full byte-order swap of a
                        // double.
                        b1[0] = b0[7];
                        b1[1] = b0[6];
                        b1[2] = b0[5];
                        b1[3] = b0[4];
                        b1[4] = b0[3];
                        b1[5] = b0[2];
                        b1[6] = b0[1];
                        b1[7] = b0[0];
                        result = (BitConverter.ToDouble(b1, 0)).ToString();
                        break;

                }

            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : FormatDataMonitoring // " + er.Message);
                result = "";
            }

            return result;
        }



        //----------------------------------------------------
        //------    Slave xml   ----------------------------                    
        public string SerializeSlaveXmlFile()
        {
            // Creates ModBusSlave_Settings.xml in AppDirectory, but only when it is absent. The
            // file holds SlaveSettings with BaseAddress/Value, Quantity/Value, and 128 entries,
            // Slave1 to Slave128, under Values. It returns "Success" whether it created the file
            // or found it, and the result stays empty, after logging, if building or saving
            // throws.
            string result = "";
            try
            {

                string XMLFilePath = this.AppDirectory + "\\ModBusSlave_Settings.xml";

                if (!File.Exists(XMLFilePath))
                {
                    XmlDocument Doc = new XmlDocument();
                    //create xml declaration
                    XmlDeclaration xmldecl = Doc.CreateXmlDeclaration("1.0", "UTF-8", null);
                    XmlElement root1 = Doc.DocumentElement;
                    //insert new node above root builder
                    Doc.InsertBefore(xmldecl, root1);

                    XmlElement rootSlave = Doc.CreateElement(string.Empty, "SlaveSettings", string.Empty);
                    Doc.AppendChild(rootSlave);

                    XmlElement BaseAddress = Doc.CreateElement(string.Empty, "BaseAddress", string.Empty);
                    rootSlave.AppendChild(BaseAddress);

                    XmlElement Quant = Doc.CreateElement(string.Empty, "Quantity", string.Empty);
                    rootSlave.AppendChild(Quant);

                    XmlElement Values = Doc.CreateElement(string.Empty, "Values", string.Empty);
                    rootSlave.AppendChild(Values);

                    ////Base Address & Quantity Slave XML ini.

                    XmlElement valBaseAddress = Doc.CreateElement(string.Empty, "Value", string.Empty);
                    XmlElement valQunatity = Doc.CreateElement(string.Empty, "Value", string.Empty);
                    BaseAddress.AppendChild(valBaseAddress);                    
                    Quant.AppendChild(valQunatity);

                    // The file starts with base address 0 and quantity 1, whatever the Address and
                    // Quantity fields hold. Only the entry addresses below follow Address.
                    XmlText valBaseAddressText = Doc.CreateTextNode("0"); //Base Address
                    XmlText valQuantityText = Doc.CreateTextNode("1"); //Quantity

                    valBaseAddress.AppendChild(valBaseAddressText);                    
                    valQunatity.AppendChild(valQuantityText);

                    ////--Base Address & Quantity Slave XML ini.

                    for (int idx = 1; idx <= 128; idx++)
                    {
                        XmlElement SlaveEntry = Doc.CreateElement(string.Empty, "Slave" + idx.ToString(), string.Empty);
                        Values.AppendChild(SlaveEntry);

                        XmlElement _bAddress = Doc.CreateElement(string.Empty, "Address", string.Empty);                        
                        // Each entry's value element is named in lower case, "value", while
                        // BaseAddress and Quantity use "Value". XPath names are case-sensitive, so
                        // a path such as /SlaveSettings/Values/Slave1/value must match this
                        // spelling.
                        XmlElement _bVal = Doc.CreateElement(string.Empty, "value", string.Empty);

                        SlaveEntry.AppendChild(_bAddress);
                        SlaveEntry.AppendChild(_bVal);

                        XmlText _bValText = Doc.CreateTextNode("0"); //Initial value
                        _bVal.AppendChild(_bValText);

                        // Entries get consecutive addresses from the current Address field, which
                        // stays as it is: with Address 0 they run from 0 to 127.
                        XmlText _bAddressText = Doc.CreateTextNode((Address + idx - 1).ToString());
                        _bAddress.AppendChild(_bAddressText);
                    }


                    Doc.Save(this.AppDirectory + @"//ModBusSlave_Settings.xml");

                }
                result = "Success";
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : SerializeSlaveXmlFile // " + er.Message);
            }

            return result;
        }


        /// <summary>
        /// Performs the same node update as WriteInXMLFile, with the same absolute-path rule and
        /// the same InnerXml parsing, but its fallback creates the slave settings file. For a
        /// missing file at any other path, Load throws and the result stays empty.
        /// </summary>
        public string WriteInSlaveXMLFile(string FULLFileName, string NodeSelect, string NodeData)
        {
            string result = string.Empty;
            string XMLFilePath = FULLFileName;
            if (!File.Exists(XMLFilePath))
            {
                SerializeSlaveXmlFile();
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(XMLFilePath);

                XmlNode xmlnode;
                XmlElement root = doc.DocumentElement;
                xmlnode = root.SelectSingleNode(NodeSelect);

                if (xmlnode != null)
                {
                    XmlNode currNode = doc.SelectSingleNode(NodeSelect);
                    currNode.InnerXml = NodeData;
                }

                doc.Save(XMLFilePath);
                result = "Success";
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : WriteInSlaveXMLFile // " + er.Message);
            }

            return result;
        }


        /// <summary>
        /// Copies MultipleCoilsSlave into the slave's coil table at the addresses in
        /// MultipleAddress, for the first Quantity entries, after recording Address and Quantity in
        /// the slave XML. In serial mode it starts the RTU server if it is not running. In TCP mode
        /// it writes into TCPserver without starting it.
        /// </summary>
        public void WriteCoils()
        {
            try
            {
                string XMLFilePath = this.AppDirectory + "\\ModBusSlave_Settings.xml";

                // Each of these calls loads and saves the whole slave file, so recording the two
                // values costs two full file writes.
                this.WriteInSlaveXMLFile(XMLFilePath, @"/SlaveSettings/BaseAddress/Value", Address.ToString());
                this.WriteInSlaveXMLFile(XMLFilePath, @"/SlaveSettings/Quantity/Value", Quantity.ToString());

                if (ConType == "Serial Port")
                {
                    if (RTUserver.IsConnected == false)
                    {
                        RTUserver.Start(SerialPortName);
                    }


                    // GetCoils returns the coil table as packed bits, eight coils per byte, and
                    // Set and Get address single bits by coil number. The table is requested for
                    // unit 0.
                    Span<byte> Coils = RTUserver.GetCoils(0); // id
                    //Write the bools to the Modbus data model
                    for (int i = 0; i < Quantity; i++)
                    {
                        // A coil number past the end of the table, or arrays shorter than
                        // Quantity, make this throw, and the entries before it stay written.
                        Coils.Set(MultipleAddress[i], MultipleCoilsSlave[i]);
                        boolSlaveValue = MultipleCoilsSlave[i];
                        // The bit just written is read back from the table into
                        // MultipleCoilsSlave, so after the loop the array matches the table at
                        // those addresses.
                        this.MultipleCoilsSlave[i] = Coils.Get(MultipleAddress[i]);
                    }


                }
                else
                {
                    Span<byte> TCPCoils = TCPserver.GetCoils(0); // id
                    //Write the bools to the Modbus data model
                    for (int i = 0; i < Quantity; i++)
                    {
                        TCPCoils.Set(MultipleAddress[i], MultipleCoilsSlave[i]);
                        boolSlaveValue = MultipleCoilsSlave[i];
                        this.MultipleCoilsSlave[i] = TCPCoils.Get(MultipleAddress[i]);
                    }
                }
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : WriteCoils // " + er.Message);
            }

        }


        /// <summary>
        /// Sets one coil, given by its coil address idx, to slaveValue. Only the serial branch also
        /// updates MultipleCoilsSlave. An idx below Address gives a negative row and throws after
        /// the coil itself has been set; with Address 10 and idx 13 the row is 3.
        /// </summary>
        public void WriteSingleCoils(int idx, bool slaveValue)
        {
            try
            {
                string XMLFilePath = this.AppDirectory + "\\ModBusSlave_Settings.xml";

                if (ConType == "Serial Port")
                {
                    if (RTUserver.IsConnected == false)
                    {
                        RTUserver.Start(SerialPortName);
                    }


                    Span<byte> Coils = RTUserver.GetCoils(0); // id

                    Coils.Set(idx, slaveValue);

                    // idx is the coil address; its row in MultipleCoilsSlave is counted from
                    // Address.
                    MultipleCoilsSlave[idx - Address] = slaveValue;
                }
                else
                {
                    Span<byte> TCPCoils = TCPserver.GetCoils(0); // id

                    TCPCoils.Set(idx, slaveValue);
                }
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : WriteSingleCoils // " + er.Message);
            }

        }


        //Modbus slave DataRow
        public List<DataRowView> ReadCoils()
        {
            // Lists the slave's own coils from Address for Quantity items as rows whose Rawvalue
            // is "True" or "False"; for example, Address 5 and Quantity 3 read bits 5, 6 and 7.
            // Serial mode starts the RTU server first if it is not running, while TCP mode reads
            // TCPserver directly. The rows go into the shared DataRowViewMonitoring list, which is
            // cleared before it is filled.
            try
            {
                //Serial port RTU
                if (ConType == "Serial Port")
                {
                    if (RTUserver.IsConnected == false)
                    {
                        RTUserver.Start(SerialPortName);
                    }

                    DataRowViewMonitoring.Clear();

                    int idx = Address;
                    for (int i = Address; i < Address + Quantity; i++)
                    {
                        Span<byte> Coils = RTUserver.GetCoils(0); // id
                        //Read all bools from the Modbus data model

                        DataRowViewMonitoring.Add(new DataRowView { index = idx, Format = DataFormat, Rawvalue = Coils.Get(i).ToString() });
                        idx++;
                    }
                }
                else//Ethernet TCP/IP
                {
                    DataRowViewMonitoring.Clear();

                    int idx = Address;
                    for (int i = Address; i < Address + Quantity; i++)
                    {
                        Span<byte> TCPCoils = TCPserver.GetCoils(0); // id
                        //Read all bools from the Modbus data model

                        DataRowViewMonitoring.Add(new DataRowView { index = idx, Format = DataFormat, Rawvalue = TCPCoils.Get(i).ToString() });
                        idx++;
                    }

                }
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ReadCoils // " + er.Message);
                // A read past the end of the table throws, is logged and is counted in Errors, and
                // the rows added before it stay in the list.
                Errors++;
            }
            return DataRowViewMonitoring;
        }



        //ModBus register 
        public void WriteHoldingRegisters()
        {
            // Stores MultipleRegistersSlave into the slave's holding registers at the
            // MultipleAddress entries, for the first Quantity items, after recording Address and
            // Quantity in the slave XML. The table is requested for unit SlaveID. SetBigEndian
            // stores each value in Modbus byte order, so a master reading the register gets the
            // same 16 bits back.
            try
            {
                string XMLFilePath = this.AppDirectory + "\\ModBusSlave_Settings.xml";

                this.WriteInSlaveXMLFile(XMLFilePath, @"/SlaveSettings/BaseAddress/Value", Address.ToString());
                this.WriteInSlaveXMLFile(XMLFilePath, @"/SlaveSettings/Quantity/Value", Quantity.ToString());

                if (ConType == "Serial Port")
                {
                    if (RTUserver.IsConnected == false)
                    {
                        RTUserver.Start(SerialPortName);
                    }

                    Span<short> HoldingRegisters = RTUserver.GetHoldingRegisters(Convert.ToByte(SlaveID));
                    for (int i = 0; i < Quantity; i++)
                    {
                        // The short cast keeps the low 16 bits, so 70000 is stored as 4464.
                        HoldingRegisters.SetBigEndian(MultipleAddress[i] , (short)MultipleRegistersSlave[i]);
                        intSlaveValue = MultipleRegistersSlave[i];
                    }


                }
                else
                {
                    Span<short> TCPHoldingRegisters = TCPserver.GetHoldingRegisters(Convert.ToByte(SlaveID));
                    for (int i = 0; i < Quantity; i++)
                    {
                        TCPHoldingRegisters.SetBigEndian(MultipleAddress[i], (short)MultipleRegistersSlave[i]);
                        intSlaveValue = MultipleRegistersSlave[i];
                    }
                }
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : WriteHoldingRegisters // " + er.Message);
            }

        }

        /// <summary>
        /// Writes one holding register at register address idx for unit SlaveID, starting the RTU
        /// server first in serial mode. No XML entry or array is updated.
        /// </summary>
        public void WriteSingleHoldingRegisters(int idx, int slaveValue)
        {
            try
            {
                if (ConType == "Serial Port")
                {
                    if (RTUserver.IsConnected == false)
                    {
                        RTUserver.Start(SerialPortName);
                    }

                    Span<short> HoldingRegisters = RTUserver.GetHoldingRegisters(Convert.ToByte(SlaveID));
                    //Write single register
                    HoldingRegisters.SetBigEndian(idx, (short)slaveValue);
                }
                else
                {
                    Span<short> TCPHoldingRegisters = TCPserver.GetHoldingRegisters(Convert.ToByte(SlaveID));

                    TCPHoldingRegisters.SetBigEndian(idx, (short)slaveValue);

                }
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : WriteSingleHoldingRegisters // " + er.Message);
            }

        }

        //Modbus slave DataRow
        public List<DataRowView> ReadHoldingRegisters()
        {
            // Lists Quantity holding registers from Address as rows of signed decimal text, read
            // with GetBigEndian, the counterpart of SetBigEndian, so a stored 65535 shows as "-1".
            // Unlike the coil readers, it does not start the serial server. It chooses serial mode
            // when ConType contains "Serial", rather than when it equals "Serial Port".
            try
            {
                if (ConType.Contains("Serial"))
                {
                    Span<short> HoldingRegisters = RTUserver.GetHoldingRegisters(Convert.ToByte(SlaveID));

                    DataRowViewMonitoring.Clear();

                    int idx = Address;
                    for (int i = Address; i < Address + Quantity; i++)
                    {
                        DataRowViewMonitoring.Add(new DataRowView { index = idx, Format = DataFormat, Rawvalue = HoldingRegisters.GetBigEndian(i).ToString() });
                        idx++;
                    }

                }
                else
                {
                    Span<short> TCPHoldingRegisters = TCPserver.GetHoldingRegisters(Convert.ToByte(SlaveID));

                    DataRowViewMonitoring.Clear();

                    int idx = Address;
                    for (int i = Address; i < Address + Quantity; i++)
                    {
                        DataRowViewMonitoring.Add(new DataRowView { index = idx, Format = DataFormat, Rawvalue = TCPHoldingRegisters.GetBigEndian(i).ToString() });
                        idx++;
                    }

                }
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ReadHoldingRegisters // " + er.Message);
                Errors++;
            }
            return DataRowViewMonitoring;
        }



        /// <summary>
        /// Works like WriteCoils but on the discrete input table, also taking its bits from
        /// MultipleCoilsSlave. It does not read the bits back or set boolSlaveValue.
        /// </summary>
        public void WritediscreteInputs()
        {
            try
            {
                string XMLFilePath = this.AppDirectory + "\\ModBusSlave_Settings.xml";

                this.WriteInSlaveXMLFile(XMLFilePath, @"/SlaveSettings/BaseAddress/Value", Address.ToString());
                this.WriteInSlaveXMLFile(XMLFilePath, @"/SlaveSettings/Quantity/Value", Quantity.ToString());

                if (ConType == "Serial Port")
                {
                    if (RTUserver.IsConnected == false)
                    {
                        RTUserver.Start(SerialPortName);
                    }


                    Span<byte> DiscreteInputs = RTUserver.GetDiscreteInputs(0); // id
                    //Write the bools to the Modbus data model
                    for (int i = 0; i < Quantity; i++)
                    {
                        DiscreteInputs.Set(MultipleAddress[i], MultipleCoilsSlave[i]);
                    }


                }
                else
                {
                    Span<byte> TCPDiscreteInputs = TCPserver.GetDiscreteInputs(0); // id
                    //Write the bools to the Modbus data model
                    for (int i = 0; i < Quantity; i++)
                    {
                        TCPDiscreteInputs.Set(MultipleAddress[i], MultipleCoilsSlave[i]);
                    }
                }
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : WriteCoils // " + er.Message);
            }

        }

        /// <summary>
        /// Sets one discrete input by its bit address idx. Unlike WriteSingleCoils, it updates no
        /// array in either mode.
        /// </summary>
        public void WriteSinglediscreteInputs(int idx, bool slaveValue)
        {
            try
            {
                string XMLFilePath = this.AppDirectory + "\\ModBusSlave_Settings.xml";

                if (ConType == "Serial Port")
                {
                    if (RTUserver.IsConnected == false)
                    {
                        RTUserver.Start(SerialPortName);
                    }


                    Span<byte> DiscreteInputs = RTUserver.GetDiscreteInputs(0); // id

                    DiscreteInputs.Set(idx, slaveValue);
                }
                else
                {
                    Span<byte> TCPDiscreteInputs = TCPserver.GetDiscreteInputs(0); // id

                    TCPDiscreteInputs.Set(idx, slaveValue);
                }
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : WriteSingleCoils // " + er.Message);
            }

        }


        //Modbus slave DataRow
        public List<DataRowView> ReaddiscreteInputs()
        {
            // Mirrors ReadCoils over the discrete input table, with the same server start rule,
            // row numbering and error count.
            try
            {
                //Serial port RTU
                if (ConType == "Serial Port")
                {
                    if (RTUserver.IsConnected == false)
                    {
                        RTUserver.Start(SerialPortName);
                    }

                    DataRowViewMonitoring.Clear();

                    int idx = Address;
                    for (int i = Address; i < Address + Quantity; i++)
                    {
                        Span<byte> DiscreteInputs = RTUserver.GetDiscreteInputs(0); // id
                                                                         //Read all bools from the Modbus data model

                        DataRowViewMonitoring.Add(new DataRowView { index = idx, Format = DataFormat, Rawvalue = DiscreteInputs.Get(i).ToString() });
                        idx++;
                    }
                }
                else//Ethernet TCP/IP
                {
                    DataRowViewMonitoring.Clear();

                    int idx = Address;
                    for (int i = Address; i < Address + Quantity; i++)
                    {
                        Span<byte> TCPDiscreteInputs = TCPserver.GetDiscreteInputs(0); // id
                                                                         //Read all bools from the Modbus data model

                        DataRowViewMonitoring.Add(new DataRowView { index = idx, Format = DataFormat, Rawvalue = TCPDiscreteInputs.Get(i).ToString() });
                        idx++;
                    }

                }
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ReadCoils // " + er.Message);
                Errors++;
            }
            return DataRowViewMonitoring;
        }




        //ModBus register 
        public void WriteinputRegisters()
        {
            // Mirrors WriteHoldingRegisters on the input register table for unit SlaveID, with the
            // same short cast and big-endian storage.
            try
            {
                string XMLFilePath = this.AppDirectory + "\\ModBusSlave_Settings.xml";

                this.WriteInSlaveXMLFile(XMLFilePath, @"/SlaveSettings/BaseAddress/Value", Address.ToString());
                this.WriteInSlaveXMLFile(XMLFilePath, @"/SlaveSettings/Quantity/Value", Quantity.ToString());

                if (ConType == "Serial Port")
                {
                    if (RTUserver.IsConnected == false)
                    {
                        RTUserver.Start(SerialPortName);
                    }

                    Span<short> InputRegisters = RTUserver.GetInputRegisters(Convert.ToByte(SlaveID));
                    for (int i = 0; i < Quantity; i++)
                    {
                        InputRegisters.SetBigEndian(MultipleAddress[i], (short)MultipleRegistersSlave[i]);
                        intSlaveValue = MultipleRegistersSlave[i];
                    }


                }
                else
                {
                    Span<short> TCPInputRegisters = TCPserver.GetInputRegisters(Convert.ToByte(SlaveID));
                    for (int i = 0; i < Quantity; i++)
                    {
                        TCPInputRegisters.SetBigEndian(MultipleAddress[i], (short)MultipleRegistersSlave[i]);
                        intSlaveValue = MultipleRegistersSlave[i];
                    }
                }
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : WriteHoldingRegisters // " + er.Message);
            }

        }

        /// <summary>
        /// Writes one input register at idx, as WriteSingleHoldingRegisters does for holding
        /// registers, and likewise updates no XML entry or array.
        /// </summary>
        public void WriteSingleinputRegisters(int idx, int slaveValue)
        {
            try
            {
                if (ConType == "Serial Port")
                {
                    if (RTUserver.IsConnected == false)
                    {
                        RTUserver.Start(SerialPortName);
                    }

                    Span<short> InputRegisters = RTUserver.GetInputRegisters(Convert.ToByte(SlaveID));
                    //Write single register
                    InputRegisters.SetBigEndian(idx, (short)slaveValue);
                }
                else
                {
                    Span<short> TCPInputRegisters = TCPserver.GetInputRegisters(Convert.ToByte(SlaveID));

                    TCPInputRegisters.SetBigEndian(idx, (short)slaveValue);

                }
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : WriteSingleHoldingRegisters // " + er.Message);
            }

        }

        //Modbus slave DataRow
        public List<DataRowView> ReadinputRegisters()
        {
            // Mirrors ReadHoldingRegisters over the input register table, including the
            // Contains("Serial") test and the absence of a server start.
            try
            {
                if (ConType.Contains("Serial"))
                {
                    Span<short> InputRegisters = RTUserver.GetInputRegisters(Convert.ToByte(SlaveID));

                    DataRowViewMonitoring.Clear();

                    int idx = Address;
                    for (int i = Address; i < Address + Quantity; i++)
                    {
                        DataRowViewMonitoring.Add(new DataRowView { index = idx, Format = DataFormat, Rawvalue = InputRegisters.GetBigEndian(i).ToString() });
                        idx++;
                    }

                }
                else
                {
                    Span<short> TCPInputRegisters = TCPserver.GetInputRegisters(Convert.ToByte(SlaveID));

                    DataRowViewMonitoring.Clear();

                    int idx = Address;
                    for (int i = Address; i < Address + Quantity; i++)
                    {
                        DataRowViewMonitoring.Add(new DataRowView { index = idx, Format = DataFormat, Rawvalue = TCPInputRegisters.GetBigEndian(i).ToString() });
                        idx++;
                    }

                }
            }
            catch (Exception er)
            {
                AlarmsLogTofile(DateTime.Now.ToString() + " : ReadHoldingRegisters // " + er.Message);
                Errors++;
            }
            return DataRowViewMonitoring;
        }



        //===========================  TASKS =================================
        //Task to return current time. only for SQL db.
        public string GetSqltime()
        {
            // Returns the local time as text with a four-digit year, then month and day joined by
            // dashes, then a 24-hour time with seconds.
            string result = "0";
            try
            {
                result = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            }
            catch (Exception er)
            {
                LogAlarms(DateTime.Now.ToString(), " GetSqltime : " + er.Message, "FAULT", "Active", "5004");
            }

            return result;
        }
        //===========================  End Tasks =============================
        //===========================  Tasks =================================

        //Conver Unix time to NT time for SQL
        public string TimeStampToWindows(double UnixTimeStamp)
        {
            // Turns Unix seconds into the same text form as GetSqltime by adding them to the
            // epoch. The DateTime carries no time zone kind and no conversion is made, so the text
            // is the UTC time of the stamp; 86400 gives midnight one day after the epoch. A value
            // outside DateTime's range throws in AddSeconds, is logged, and the epoch itself is
            // returned.
            DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            try
            {
                dtDateTime = dtDateTime.AddSeconds(UnixTimeStamp);
            }
            catch (Exception er)
            {
                LogAlarms(DateTime.Now.ToString(), " TimeStampToWindows : " + er.Message, "FAULT", "Active", "5004");

            }
            return dtDateTime.ToString("yyyy-MM-dd HH:mm:ss");
        }

        //This method was created to log Full database commands
        public void ClearAndLogTofile(string TextToAdd)
        {
            // Appends TextToAdd, with no newline added, to an hourly file under BSLog. The file
            // name is the date with spaces around the dashes, followed by the hour without a
            // leading zero, so 9 in the morning ends in "- 9.log" and 3 in the afternoon in "-
            // 15.log". The folder check and creation run before the try, so a failure there
            // reaches the caller. Write errors are logged as alarms.
            string filename = RootDirectoryforData + "BSLog\\" + DateTime.Now.Date.ToString("yyyy - MM - dd - ") + DateTime.Now.Hour.ToString() + ".log";
            if (!System.IO.Directory.Exists(RootDirectoryforData + "BSLog")) System.IO.Directory.CreateDirectory(RootDirectoryforData + "BSLog");
            try
            {
                if (File.Exists(filename))
                {
                    File.AppendAllText(filename, TextToAdd);
                }
                else
                {
                    File.WriteAllText(filename, TextToAdd);
                }
            }
            catch (Exception er)
            {
                LogAlarms(DateTime.Now.ToString(), " ClearAndLogTofile 2 : " + er.Message, "FAULT", "Active", "5010");

            }
        }

        /// <summary>
        /// Works like the one-argument overload but under a root given by the caller. The root is
        /// joined by plain concatenation, so it has to end with a separator: a root of "logs" would
        /// give a folder named "logsBSLog".
        /// </summary>
        public void ClearAndLogTofile(string TextToAdd, string RootDirectory)
        {
            string filename = RootDirectory + "BSLog\\" + DateTime.Now.Date.ToString("yyyy - MM - dd - ") + DateTime.Now.Hour.ToString() + ".log";
            if (!System.IO.Directory.Exists(RootDirectory + "BSLog")) System.IO.Directory.CreateDirectory(RootDirectory + "BSLog");
            try
            {
                if (File.Exists(filename))
                {
                    File.AppendAllText(filename, TextToAdd);
                }
                else
                {
                    File.WriteAllText(filename, TextToAdd);
                }
            }
            catch (Exception er)
            {
                LogAlarms(DateTime.Now.ToString(), " ClearAndLogTofile 2 : " + er.Message, "FAULT", "Active", "5010");

            }
        }

        //Save Alarms to the alarm log file
        public void LogAlarms(string Timestamp, string Message, string Priority, string Status, string AlarmCode)
        {
            // Builds one alarm line: the current time, then Timestamp, Message, Priority, Status
            // and AlarmCode separated by " / ". The line already ends with a newline and
            // AlarmsLogTofile adds another, so each alarm is followed by a blank line. Callers
            // here pass the current time as Timestamp, so the time appears twice.
            AlarmsLogTofile(DateTime.Now.ToString() + " " + Timestamp + " / " + Message + " / " + Priority + " / " + Status + " / " + AlarmCode + Environment.NewLine);
        }

        public void AlarmsLogTofile(string TextToAdd)
        {
            // Appends one line to the hourly alarm file under BSAlm, named in the same way as the
            // BSLog files. Most methods call this from their catch blocks. The folder creation
            // runs outside the try, so if it throws, that exception escapes the catch block of the
            // calling method.
            var filename = RootDirectoryforData + "BSAlm\\" + DateTime.Now.Date.ToString("yyyy - MM - dd - ") + DateTime.Now.Hour.ToString() + ".log";
            if (!System.IO.Directory.Exists(RootDirectoryforData + "BSAlm")) System.IO.Directory.CreateDirectory(RootDirectoryforData + "BSAlm");
            try
            {
                if (File.Exists(filename))
                    File.AppendAllText(filename, TextToAdd + Environment.NewLine);
                else
                    File.WriteAllText(filename, TextToAdd + Environment.NewLine);
            }
            catch (Exception)
            {
                // The alarm log itself cannot be written, so the entry is dropped: LogAlarms
                // would only call back here and fail again.
            }
        }
        /////================ End of TASKS =================================
    }

}
