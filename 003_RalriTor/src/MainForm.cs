/*
 * Runs a Modbus test window that connects as master or slave over a serial port or TCP through the
 * shared ProjectClass instance. On load it makes sure a settings XML file exists in the
 * application directory, reads it and lists the serial ports. The start/stop button reads the role
 * and link type from the form and copies the link settings into ProjectClass. It then caps the
 * requested quantity by function code and opens the connection. On success it rebuilds the
 * monitoring grid and starts polling, and a second click closes the link, stops polling and
 * switches file logging off. Console text goes through a helper that moves onto the UI thread, and
 * the other handlers resize the form, save or clear the two consoles, copy traffic text and toggle
 * topmost.
 */
using System;
using System.Windows.Forms;
using System.Timers;
using System.IO.Ports;
using System.IO;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System.Drawing;

namespace RalriTor
{
    public partial class MainForm : Form
    {
        #region Form state
        /// <summary>
        /// Shared connection object: the form copies port, baud, address, role and link settings
        /// into it before each connect or disconnect call, and reads its Errors count for the
        /// status bar on the serial success paths.
        /// </summary>
        ProjectClass MainClasses = new ProjectClass();
        AlbetraGeneralDatabase albetraGeneral = new AlbetraGeneralDatabase();
        /// <summary>
        /// Windows Forms timers, so any Tick handler runs on the UI thread that owns the form;
        /// LogToFile is stopped on disconnect.
        /// </summary>
        System.Windows.Forms.Timer RWCycle = new System.Windows.Forms.Timer();
        System.Windows.Forms.Timer LogToFile = new System.Windows.Forms.Timer();

        /// <summary>
        /// Filled from MainClasses.AppDirectory on load; both settings file paths and the default
        /// log folder are built from it with a backslash separator.
        /// </summary>
        string AppDirectory = "";
        string AssmblyVersion = "";
        string ConnectionType = "";
        /// <summary>
        /// Two-character function code cut from the front of the function selector's text at each
        /// start/stop click, for example "03"; the quantity caps are keyed on it.
        /// </summary>
        string FunctionCode = "";
        string FunctionReadWrite = "";
        /// <summary>
        /// Default format, the same text placed in the third cell of every new grid row.
        /// </summary>
        string DataFormat = "Signed";
        /// <summary>
        /// Start address and row count fixed at connect time; the grid gets one row per unit of
        /// Quantity, numbered upward from Address.
        /// </summary>
        int Address = 0;
        int Quantity = 0;
        int ScanRate = 1000;
        /// <summary>
        /// Counters printed in the status bar as "Tx = ... ; Err = ...".
        /// </summary>
        int Tx = 0;
        int Err = 0;

        bool IsRunRead = false;
        bool IsRunWrite = false;
        bool ReadThreadRunning = false;
        bool WriteThreadRunning = false;
        bool RunSRThreadRunning = false;

        bool SingleCoilVal = false;
        int SingleRegisterVal = 0;
        /// <summary>
        /// The value arrays start empty rather than null, so reading Length before they are filled
        /// gives zero instead of throwing.
        /// </summary>
        bool[] MultipleCoils = new bool[] { };
        int[] MultipleRegisters = new int[] { };
        int[] MultipleAddress = new int[] { };
        bool[] RowsCoils = new bool[] { };
        int[] RowsRegisters = new int[] { };
        int[] RowsAddress = new int[] { };
        string[] RowsWriteMode = new string[] { };

        /// <summary>
        /// Cleared together with the LogToFile timer on a normal disconnect, so file logging does
        /// not carry over into the next connection.
        /// </summary>
        bool IsLogToFile = false;
        /// <summary>
        /// Starts as the application directory on load, which is also shown in the log folder text
        /// box.
        /// </summary>
        string LogFolder = "";
        string LogFile = "";
        string FileName = "";
        int LogTime = 1000;
        string[] folders;

        string ConnectionString = "";
        string DBName = "";
        string DBType = "";
        string TableName = "";
        string TableCheckResult = "";
        string ColName = "";
        string ColValue = "";
        bool IfConnectDB = false;
        bool IsLogToDB = false;
        bool LogToDBThreadRunning = false;
        int LogTimeDB = 1000;
        int cellData = 4;
        int[] ColumnLog;
        int[] DataColumnLog;
        string[] AllColumns;
        System.Data.DataTable QueryResult;
        #endregion

        public MainForm()
        {
            // The designer laid the form out for Segoe UI 9pt (AutoScaleDimensions 7 x 15), the
            // default font of the .NET the form was written for; net48's default is smaller.
            Font = new System.Drawing.Font("Segoe UI", 9F);
            InitializeComponent();
        }

        /// <summary>
        /// Runs when the form first loads. The default settings file is written before anything is
        /// read, so on a first run GetModBusSettings finds a file to parse.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // The form and ProjectClass name the same settings file in the working directory.
            AppDirectory = MainClasses.AppDirectory;
            if (!File.Exists(AppDirectory + "\\ModBusTester_Settings.xml"))
            {
                MainClasses.SerializeXMLFile();
            }
            GetModBusSettings();
            CheckAvailableComPorts();
            // The log folder and its text box start at the application directory until the user
            // picks another.
            LogFolder = AppDirectory;
            BrowserLogFolder_txt.Text = AppDirectory;
        }

        /// <summary>
        /// Loads the saved settings by passing the full path of ModBusTester_Settings.xml to
        /// GetDataFromXML.
        /// </summary>
        private void GetModBusSettings()
        {
            GetDataFromXML(AppDirectory + "\\ModBusTester_Settings.xml");
        }

        /// <summary>
        /// Refills the port list from the ports the system reports at this moment; clearing first
        /// keeps repeated calls from listing a port twice.
        /// </summary>
        private void CheckAvailableComPorts()
        {
            COM_Name_ddl.Items.Clear();
            COM_Name_ddl.Items.AddRange(SerialPort.GetPortNames());
        }

        /// <summary>
        /// Delegate type used to call WriteToConsole again on the UI thread.
        /// </summary>
        private delegate void WriteToConsoleCallback(string text);
        /// <summary>
        /// Appends one line to the master console from any thread. Off the UI thread it calls
        /// itself again through Invoke, which waits until the UI thread has appended the text. On
        /// the UI thread it appends directly.
        /// </summary>
        private void WriteToConsole(string text)
        {
            if (ModBus_Master_Console.InvokeRequired)
            {
                Invoke(new WriteToConsoleCallback(WriteToConsole), new object[] { text });
            }
            else
            {
                // Environment.NewLine follows each message, so every call adds exactly one line.
                ModBus_Master_Console.AppendText(text + Environment.NewLine);
            }
        }

        /// <summary>
        /// Runs one write cycle.
        /// </summary>
        private void WriteCycle()
        {
            WriteCycleOnce();
        }

        #region Button
        /// <summary>
        /// The caption picks the direction: "Connect" opens a link, "Disconnect" closes it, and
        /// each successful branch flips the caption, so the caption is where the form records
        /// whether it is connected.
        /// </summary>
        private void btn_Start_Stop_Click(object sender, EventArgs e)
        {
            // Any exception, such as FormatException from int.Parse on a non-numeric text box or
            // ArgumentOutOfRangeException when the selector text is shorter than two characters,
            // jumps to the catch below. Fields assigned before the throw keep their new values,
            // and a throw before the caption change leaves the caption as it was.
            try
            {
                //------ Functions
                FunctionCode = Functions_R_W_Definition.Text.Substring(0, 2);
                // Stays empty when the role selector holds neither "Slave" nor "Master", so the
                // polling start at the end is skipped.
                string connectionResult = string.Empty;
                MainClasses.ConnectionType = ConnectionType_ddl.Text;
                MainClasses.ConType = Connection_ddl.Text;

                if (btn_Start_Stop.Text == "Connect")
                {
                    // Slave role: the slave settings file is written with defaults if missing,
                    // before any link setting is copied.
                    if (ConnectionType_ddl.Text == "Slave") //as the server
                    {
                        string SlaveXMLFile = AppDirectory + @"\ModBusSlave_Settings.xml";
                        if (File.Exists(SlaveXMLFile) == false)
                        {
                            MainClasses.SerializeSlaveXmlFile();
                        }

                        //----------- Limits
                        int address = Address;
                        #region Slave Serial Port
                        if (Connection_ddl.Text == "Serial Port")
                        {
                            MainClasses.SerialPortName = COM_Name_ddl.Text;
                            // Each serial parameter is parsed from its selector text; an empty or
                            // non-numeric selection throws here, before any connect attempt.
                            MainClasses.BaudRate = int.Parse(Baud_Rate_ddl.Text);
                            MainClasses.DataBit = int.Parse(Data_Bits_ddl.Text);
                            MainClasses.StopBit = int.Parse(Stop_Bits_ddl.Text);
                            MainClasses.Parity = Parity_ddl.Text;
                            MainClasses.SlaveID = int.Parse(SlaveID_txt.Text);

                            // The local address copy is what the grid loop advances, so Address
                            // keeps the first register number.
                            Address = int.Parse(Address_RW_txt.Text);
                            address = Address;
                            // Quantity is capped by function code: 2000 for coil and discrete
                            // input codes 01, 02 and 15, 125 for register codes 03, 04 and 16, and
                            // 1 for single writes 05 and 06. For example code "03" with 300 typed
                            // gives 125, while 40 stays 40. Values at or below the cap are kept as
                            // parsed, and an unlisted code leaves Quantity at its previous value.
                            if (FunctionCode == "01" || FunctionCode == "02" || FunctionCode == "15")
                            {
                                Quantity = int.Parse(Quantity_txt.Text);
                                if (Quantity > 2000)
                                {
                                    Quantity = 2000;
                                }
                                else
                                {
                                    Quantity = int.Parse(Quantity_txt.Text);
                                }
                            }
                            else if (FunctionCode == "03" || FunctionCode == "04" || FunctionCode == "16")
                            {
                                Quantity = int.Parse(Quantity_txt.Text);
                                if (Quantity > 125)
                                {
                                    Quantity = 125;
                                }
                                else
                                {
                                    Quantity = int.Parse(Quantity_txt.Text);
                                }
                            }
                            else if (FunctionCode == "05" || FunctionCode == "06")
                            {
                                Quantity = int.Parse(Quantity_txt.Text);
                                if (Quantity > 1)
                                {
                                    Quantity = 1;
                                }
                                else
                                {
                                    Quantity = int.Parse(Quantity_txt.Text);
                                }
                            }

                            // The connect call returns a status string. Only the exact texts
                            // "Connected" and "connection timed out" are told apart; any other
                            // text resets the form to its disconnected look.
                            connectionResult = MainClasses.ConnectToServerSerial();
                            if (connectionResult == "Connected")
                            {
                                // Success status line, for example "Tx = 0 ; Err = ... ; ID = 1 ;
                                // F = 03 ; SR = 1000ms"; this branch takes the error count from
                                // MainClasses.Errors.
                                ALBETRAStripStatusLabel.Text = "Tx = " + Tx.ToString() + " ; Err = " + MainClasses.Errors + " ; ID = " +
                                SlaveID_txt.Text + " ; F = " +
                                Functions_R_W_Definition.Text.Substring(0, 2) + " ; SR = " +
                                ScanRate_txt.Text + "ms";
                                ALBETRAStripStatusConLabel.Text = "Connected";
                                ALBETRAStripStatusConLabel.ForeColor = Color.Green;
                                // Serial link summary as port:baud-databits-parity-stopbits.
                                ALBETRAConDataStripStatusLabel.Text = COM_Name_ddl.Text + ":" + Baud_Rate_ddl.Text + "-" + Data_Bits_ddl.Text + "-" + Parity_ddl.Text + "-" + Stop_Bits_ddl.Text;
                                // Flipping the caption here is what routes the next click into the
                                // Disconnect branch.
                                btn_Start_Stop.Text = "Disconnect";
                                // The apply button is usable only while connected; every failure
                                // and disconnect path disables it again.
                                btn_Apply_RW_Cycle.Enabled = true;

                                //--- Reset the table 
                                this.MonitoringGridView.Rows.Clear();
                                // One row per unit of Quantity: with Address 100 and Quantity 3
                                // the rows hold addresses 100, 101 and 102 with headers 1, 2 and
                                // 3.
                                for (int i = 0; i < Quantity; i++)
                                {
                                    // Each row has eight cells, and the order of these values must
                                    // follow the grid columns.
                                    MonitoringGridView.Rows.Add(new object[] { address, "", "Signed", "", "", "Write", "", "False" });
                                    // The grid was cleared just before, so Rows[i] is the row just
                                    // added and its header shows its one-based position.
                                    MonitoringGridView.Rows[i].HeaderCell.Value = string.Format("{0}", this.MonitoringGridView.Rows[i].Index + 1);
                                    address++;
                                }
                                WriteToConsole("Connected to -->" + COM_Name_ddl.Text);
                            }
                            else if (connectionResult == "connection timed out")
                            {
                                // A timeout only marks the connection label red; caption, apply
                                // button and grid stay as they were, so the button still reads
                                // Connect.
                                ALBETRAStripStatusConLabel.Text = "Connection timed out";
                                ALBETRAStripStatusConLabel.ForeColor = Color.Red;
                            }
                            else
                            {
                                // Any other result puts the form back into the disconnected look,
                                // with the Connect caption and the apply button disabled.
                                ALBETRAStripStatusLabel.Text = "Tx = " + Tx.ToString() + " ; Err = " + Err.ToString() + " ; ID = " +
                                    SlaveID_txt.Text + " ; F = " +
                                    Functions_R_W_Definition.Text.Substring(0, 2) + " ; SR = " +
                                    ScanRate_txt.Text + "ms";
                                ALBETRAStripStatusConLabel.Text = "Disonnected";
                                ALBETRAStripStatusConLabel.ForeColor = Color.Red;
                                ALBETRAConDataStripStatusLabel.Text = " ";
                                btn_Start_Stop.Text = "Connect";
                                btn_Apply_RW_Cycle.Enabled = false;
                            }
                        }
                        #endregion

                        #region Salve as TCP CLient / Host
                        else
                        {
                            // TCP settings and the unit id are stored before ConnectToServerTCP
                            // is called.
                            MainClasses.IPAddress = IP_Address_txt.Text;
                            MainClasses.Port = int.Parse(Server_Port_txt.Text);
                            MainClasses.SlaveID = int.Parse(SlaveID_txt.Text);
                            Address = int.Parse(Address_RW_txt.Text);
                            address = Address;

                            // Same caps by function code as on the serial path.
                            if (FunctionCode == "01" || FunctionCode == "02" || FunctionCode == "15")
                            {
                                Quantity = int.Parse(Quantity_txt.Text);
                                if (Quantity > 2000)
                                {
                                    Quantity = 2000;
                                }
                                else
                                {
                                    Quantity = int.Parse(Quantity_txt.Text);
                                }
                            }
                            else if (FunctionCode == "03" || FunctionCode == "04" || FunctionCode == "16")
                            {
                                Quantity = int.Parse(Quantity_txt.Text);
                                if (Quantity > 125)
                                {
                                    Quantity = 125;
                                }
                                else
                                {
                                    Quantity = int.Parse(Quantity_txt.Text);
                                }
                            }
                            else if (FunctionCode == "05" || FunctionCode == "06")
                            {
                                Quantity = int.Parse(Quantity_txt.Text);
                                if (Quantity > 1)
                                {
                                    Quantity = 1;
                                }
                                else
                                {
                                    Quantity = int.Parse(Quantity_txt.Text);
                                }
                            }

                            // ConnectToServerTCP works from the IP address, port and unit id
                            // stored just above.
                            connectionResult = MainClasses.ConnectToServerTCP();
                            if (connectionResult == "Connected")
                            {
                                ALBETRAStripStatusLabel.Text = "Tx = " + Tx.ToString() + " ; Err = " + Err.ToString() + " ; ID = " +
                                SlaveID_txt.Text + " ; F = " +
                                Functions_R_W_Definition.Text.Substring(0, 2) + " ; SR = " +
                                ScanRate_txt.Text + "ms";
                                ALBETRAStripStatusConLabel.Text = "Connected";
                                ALBETRAStripStatusConLabel.ForeColor = Color.Green;
                                // TCP link summary as address,port.
                                ALBETRAConDataStripStatusLabel.Text = IP_Address_txt.Text + "," + Server_Port_txt.Text;
                                btn_Start_Stop.Text = "Disconnect";
                                btn_Apply_RW_Cycle.Enabled = true;

                                //--- Reset the table 
                                this.MonitoringGridView.Rows.Clear();
                                for (int i = 0; i < Quantity; i++)
                                {
                                    // Same eight-cell row layout as the serial slave path,
                                    // starting at the parsed address.
                                    MonitoringGridView.Rows.Add(new object[] { address, "", "Signed", "", "", "Write", "", "False" });
                                    MonitoringGridView.Rows[i].HeaderCell.Value = string.Format("{0}", this.MonitoringGridView.Rows[i].Index + 1);
                                    address++;
                                }
                                WriteToConsole("Connected to -->" + Connection_ddl.Text + " " + IP_Address_txt.Text + ":" + Server_Port_txt.Text);
                            }
                            else if (connectionResult == "connection timed out")
                            {
                                ALBETRAStripStatusConLabel.Text = "Connection timed out";
                                ALBETRAStripStatusConLabel.ForeColor = Color.Red;
                            }
                            else
                            {
                                ALBETRAStripStatusLabel.Text = "Tx = " + Tx.ToString() + " ; Err = " + Err.ToString() + " ; ID = " +
                                    SlaveID_txt.Text + " ; F = " +
                                    Functions_R_W_Definition.Text.Substring(0, 2) + " ; SR = " +
                                    ScanRate_txt.Text + "ms";
                                ALBETRAStripStatusConLabel.Text = "Disonnected";
                                ALBETRAStripStatusConLabel.ForeColor = Color.Red;
                                ALBETRAConDataStripStatusLabel.Text = " ";
                                btn_Start_Stop.Text = "Connect";
                                btn_Apply_RW_Cycle.Enabled = false;
                            }
                        }
                        #endregion
                    }
                    else if (ConnectionType_ddl.Text == "Master") //client mode
                    {
                        #region Master Serial Port
                        // Master over serial repeats the slave serial steps, but opens the link
                        // with ConnectToClientSerial and shows only the port name in the link
                        // summary.
                        if (Connection_ddl.Text == "Serial Port")
                        {
                            MainClasses.SerialPortName = COM_Name_ddl.Text;
                            MainClasses.BaudRate = int.Parse(Baud_Rate_ddl.Text);
                            MainClasses.DataBit = int.Parse(Data_Bits_ddl.Text);
                            MainClasses.StopBit = int.Parse(Stop_Bits_ddl.Text);
                            MainClasses.Parity = Parity_ddl.Text;
                            MainClasses.SlaveID = int.Parse(SlaveID_txt.Text);

                            // The address is parsed before the local copy is taken, so the copy
                            // starts at the new value.
                            Address = int.Parse(Address_RW_txt.Text);
                            //----------- Limits
                            int address = Address;

                            // Same caps by function code as on the slave paths.
                            if (FunctionCode == "01" || FunctionCode == "02" || FunctionCode == "15")
                            {
                                Quantity = int.Parse(Quantity_txt.Text);
                                if (Quantity > 2000)
                                {
                                    Quantity = 2000;
                                }
                                else
                                {
                                    Quantity = int.Parse(Quantity_txt.Text);
                                }
                            }
                            else if (FunctionCode == "03" || FunctionCode == "04" || FunctionCode == "16")
                            {
                                Quantity = int.Parse(Quantity_txt.Text);
                                if (Quantity > 125)
                                {
                                    Quantity = 125;
                                }
                                else
                                {
                                    Quantity = int.Parse(Quantity_txt.Text);
                                }
                            }
                            else if (FunctionCode == "05" || FunctionCode == "06")
                            {
                                Quantity = int.Parse(Quantity_txt.Text);
                                if (Quantity > 1)
                                {
                                    Quantity = 1;
                                }
                                else
                                {
                                    Quantity = int.Parse(Quantity_txt.Text);
                                }
                            }

                            connectionResult = MainClasses.ConnectToClientSerial();
                            if (connectionResult == "Connected")
                            {
                                ALBETRAStripStatusLabel.Text = "Tx = " + Tx.ToString() + " ; Err = " + MainClasses.Errors + " ; ID = " +
                                SlaveID_txt.Text + " ; F = " +
                                Functions_R_W_Definition.Text.Substring(0, 2) + " ; SR = " +
                                ScanRate_txt.Text + "ms";
                                ALBETRAStripStatusConLabel.Text = "Connected";
                                ALBETRAStripStatusConLabel.ForeColor = Color.Green;
                                // The link summary here holds only the port name, without baud or
                                // framing.
                                ALBETRAConDataStripStatusLabel.Text = COM_Name_ddl.Text;
                                btn_Start_Stop.Text = "Disconnect";
                                btn_Apply_RW_Cycle.Enabled = true;
                                //--- Reset the table 
                                this.MonitoringGridView.Rows.Clear();
                                for (int i = 0; i < Quantity; i++)
                                {
                                    // Master rows have the same eight cells as slave rows.
                                    MonitoringGridView.Rows.Add(new object[] { address, "", "Signed", "", "", "Write", "", "False" });
                                    MonitoringGridView.Rows[i].HeaderCell.Value = string.Format("{0}", this.MonitoringGridView.Rows[i].Index + 1);
                                    address++;
                                }
                                WriteToConsole("Connected to -->" + COM_Name_ddl.Text);
                            }
                            else if (connectionResult == "connection timed out")
                            {
                                ALBETRAStripStatusConLabel.Text = "Connection timed out";
                                ALBETRAStripStatusConLabel.ForeColor = Color.Red;
                            }
                            else
                            {
                                ALBETRAStripStatusLabel.Text = "Tx = " + Tx.ToString() + " ; Err = " + Err.ToString() + " ; ID = " +
                                    SlaveID_txt.Text + " ; F = " +
                                    Functions_R_W_Definition.Text.Substring(0, 2) + " ; SR = " +
                                    ScanRate_txt.Text + "ms";
                                ALBETRAStripStatusConLabel.Text = "Disonnected";
                                ALBETRAStripStatusConLabel.ForeColor = Color.Red;
                                ALBETRAConDataStripStatusLabel.Text = " ";
                                btn_Start_Stop.Text = "Connect";
                                btn_Apply_RW_Cycle.Enabled = false;
                            }
                        }
                        #endregion
                        #region Master as TCP Client / Host
                        else
                        {
                            // Master over TCP: address and port go to MainClasses before the start
                            // address and capped quantity are parsed.
                            MainClasses.IPAddress = IP_Address_txt.Text;
                            MainClasses.Port = int.Parse(Server_Port_txt.Text);

                            // As on the other paths, the address and the quantity are parsed
                            // before the connection is opened.
                            Address = int.Parse(Address_RW_txt.Text);

                            if (FunctionCode == "01" || FunctionCode == "02" || FunctionCode == "15")
                            {
                                Quantity = int.Parse(Quantity_txt.Text);
                                if (Quantity > 2000)
                                {
                                    Quantity = 2000;
                                }
                                else
                                {
                                    Quantity = int.Parse(Quantity_txt.Text);
                                }
                            }
                            else if (FunctionCode == "03" || FunctionCode == "04" || FunctionCode == "16")
                            {
                                Quantity = int.Parse(Quantity_txt.Text);
                                if (Quantity > 125)
                                {
                                    Quantity = 125;
                                }
                                else
                                {
                                    Quantity = int.Parse(Quantity_txt.Text);
                                }
                            }
                            else if (FunctionCode == "05" || FunctionCode == "06")
                            {
                                Quantity = int.Parse(Quantity_txt.Text);
                                if (Quantity > 1)
                                {
                                    Quantity = 1;
                                }
                                else
                                {
                                    Quantity = int.Parse(Quantity_txt.Text);
                                }
                            }

                            // Here the row counter is copied from Address after the connect call;
                            // Address was already parsed above, so the grid still starts at the
                            // typed address.
                            connectionResult = MainClasses.ConnectToClientTCP();
                            int address = Address;
                            if (connectionResult == "Connected")
                            {
                                ALBETRAStripStatusLabel.Text = "Tx = " + Tx.ToString() + " ; Err = " + Err.ToString() + " ; ID = " +
                                SlaveID_txt.Text + " ; F = " +
                                Functions_R_W_Definition.Text.Substring(0, 2) + " ; SR = " +
                                ScanRate_txt.Text + "ms";
                                ALBETRAStripStatusConLabel.Text = "Connected";
                                ALBETRAStripStatusConLabel.ForeColor = Color.Green;
                                ALBETRAConDataStripStatusLabel.Text = IP_Address_txt.Text + "," + Server_Port_txt.Text;
                                btn_Start_Stop.Text = "Disconnect";
                                btn_Apply_RW_Cycle.Enabled = true;

                                //--- Reset the table 
                                this.MonitoringGridView.Rows.Clear();
                                // One row per unit of the capped Quantity, as on the other paths.
                                for (int i = 0; i < Quantity; i++)
                                {
                                    MonitoringGridView.Rows.Add(new object[] { address, "", "Signed", "", "", "Write", "", "False" });
                                    MonitoringGridView.Rows[i].HeaderCell.Value = string.Format("{0}", this.MonitoringGridView.Rows[i].Index + 1);
                                    address++;
                                }
                                WriteToConsole("Connected to -->" + Connection_ddl.Text + " " + IP_Address_txt.Text + ":" + Server_Port_txt.Text);
                            }
                            else if (connectionResult == "connection timed out")
                            {
                                ALBETRAStripStatusConLabel.Text = "Connection timed out";
                                ALBETRAStripStatusConLabel.ForeColor = Color.Red;
                            }
                            else
                            {
                                ALBETRAStripStatusLabel.Text = "Tx = " + Tx.ToString() + " ; Err = " + Err.ToString() + " ; ID = " +
                                    SlaveID_txt.Text + " ; F = " +
                                    Functions_R_W_Definition.Text.Substring(0, 2) + " ; SR = " +
                                    ScanRate_txt.Text + "ms";
                                ALBETRAStripStatusConLabel.Text = "Disonnected";
                                ALBETRAStripStatusConLabel.ForeColor = Color.Red;
                                ALBETRAConDataStripStatusLabel.Text = " ";
                                btn_Start_Stop.Text = "Connect";
                                btn_Apply_RW_Cycle.Enabled = false;
                            }
                        }
                        #endregion
                    }
                    // Polling starts and the log button is enabled only once a Connect branch
                    // has connected. It stays disabled again from disconnect until the next
                    // connect.
                    if (connectionResult == "Connected")
                    {
                        // Runs once per successful connect, after the grid has been rebuilt, so
                        // polling starts against the new rows.
                        StartReadWrite();
                        btn_StartStop_Log.Enabled = true;
                    }
                }
                else if (btn_Start_Stop.Text == "Disconnect")
                {
                    // The link type is read again from the selector, so the close path follows the
                    // current selection.
                    MainClasses.ConType = Connection_ddl.Text;
                    #region Serial
                    if (Connection_ddl.Text == "Serial Port")
                    {
                        MainClasses.SerialPortName = COM_Name_ddl.Text;
                        MainClasses.DisonnectToClientSerial();

                        // Only the status string from this call decides the labels: "Disconnected"
                        // restores the Connect caption, and any other text keeps the connected
                        // look and the Disconnect caption.
                        connectionResult = MainClasses.DisonnectToClientSerial();
                        if (connectionResult == "Disconnected")
                        {
                            ALBETRAStripStatusLabel.Text = "Tx = " + Tx.ToString() + " ; Err = " + Err.ToString() + " ; ID = " +
                                SlaveID_txt.Text + " ; F = " +
                                Functions_R_W_Definition.Text.Substring(0, 2) + " ; SR = " +
                                ScanRate_txt.Text + "ms";
                            ALBETRAStripStatusConLabel.Text = "Disonnected";
                            ALBETRAStripStatusConLabel.ForeColor = Color.Red;
                            ALBETRAConDataStripStatusLabel.Text = " ";
                            btn_Start_Stop.Text = "Connect";
                            btn_Apply_RW_Cycle.Enabled = false;
                        }
                        else
                        {
                            // When the close call reports anything other than "Disconnected", the
                            // form keeps showing the link as open with the apply button enabled.
                            ALBETRAStripStatusLabel.Text = "Tx = " + Tx.ToString() + " ; Err = " + Err.ToString() + " ; ID = " +
                                SlaveID_txt.Text + " ; F = " +
                                Functions_R_W_Definition.Text.Substring(0, 2) + " ; SR = " +
                                ScanRate_txt.Text + "ms";
                            ALBETRAStripStatusConLabel.Text = "Connected";
                            ALBETRAStripStatusConLabel.ForeColor = Color.Green;
                            ALBETRAConDataStripStatusLabel.Text = COM_Name_ddl.Text;
                            btn_Start_Stop.Text = "Disconnect";
                            btn_Apply_RW_Cycle.Enabled = true;
                        }
                        // The console line is written whatever the close call returned.
                        WriteToConsole("Disconnected to -->" + COM_Name_ddl.Text);
                    }
                    #endregion
                    #region TCP Client and Host
                    else
                    {
                        MainClasses.IPAddress = IP_Address_txt.Text;
                        MainClasses.Port = int.Parse(Server_Port_txt.Text);

                        MainClasses.DisonnectToClientTCP();
                        // As on the serial path, the labels follow the result of this call only.
                        connectionResult = MainClasses.DisonnectToClientTCP();
                        if (connectionResult == "Disconnected")
                        {
                            ALBETRAStripStatusLabel.Text = "Tx = " + Tx.ToString() + " ; Err = " + Err.ToString() + " ; ID = " +
                                SlaveID_txt.Text + " ; F = " +
                                Functions_R_W_Definition.Text.Substring(0, 2) + " ; SR = " +
                                ScanRate_txt.Text + "ms";
                            ALBETRAStripStatusConLabel.Text = "Disonnected";
                            ALBETRAStripStatusConLabel.ForeColor = Color.Red;
                            ALBETRAConDataStripStatusLabel.Text = " ";
                            btn_Start_Stop.Text = "Connect";
                            btn_Apply_RW_Cycle.Enabled = false;
                        }
                        else
                        {
                            ALBETRAStripStatusLabel.Text = "Tx = " + Tx.ToString() + " ; Err = " + Err.ToString() + " ; ID = " +
                                SlaveID_txt.Text + " ; F = " +
                                Functions_R_W_Definition.Text.Substring(0, 2) + " ; SR = " +
                                ScanRate_txt.Text + "ms";
                            ALBETRAStripStatusConLabel.Text = "Connected";
                            ALBETRAStripStatusConLabel.ForeColor = Color.Green;
                            // TCP link summary restored as address,port while the form still shows
                            // the link as open.
                            ALBETRAConDataStripStatusLabel.Text = IP_Address_txt.Text + "," + Server_Port_txt.Text;
                            btn_Start_Stop.Text = "Disconnect";
                            btn_Apply_RW_Cycle.Enabled = true;
                        }
                        WriteToConsole("Disconnected to " + Connection_ddl.Text + "-->" + IP_Address_txt.Text + ":" + Server_Port_txt.Text);
                    }
                    #endregion

                    // Polling stops and logging to file is switched off on disconnect, its timer
                    // included. The log button is reset to "Start", as at start-up, and disabled
                    // until the next connect.
                    StopReadWrite();
                    // Runs after either close branch, whether or not the close call reported
                    // "Disconnected".
                    IsLogToFile = false;
                    LogToFile.Stop();
                    btn_StartStop_Log.Text = "Start";
                    btn_StartStop_Log.Enabled = false;
                }
            }
            catch (Exception ae)
            {
                // Errors are only written to the alarm log, with the local time and a
                // "ButtonStartStop" tag; nothing is shown on screen beyond the unchanged controls.
                MainClasses.AlarmsLogTofile(DateTime.Now.ToString() + " : ButtonStartStop // " + ae.Message);
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// A size from the designer, laid out for its 7 x 15 font, scaled as the form was at start
        /// (CurrentAutoScaleDimensions against 7 x 15); unchanged where the form is not scaled.
        /// </summary>
        private Size ScaledDesignerSize(int width, int height)
        {
            // With CurrentAutoScaleDimensions 14 x 30, as at double scaling, 860 x 745 becomes
            // 1720 x 1490. The int casts truncate, so 10.5 x 22.5 turns 860 into 1290 and 745 into
            // 1117.
            return new Size((int)(width * CurrentAutoScaleDimensions.Width / 7F), (int)(height * CurrentAutoScaleDimensions.Height / 15F));
        }

        /// <summary>
        /// Checked gives the wide designer size of 1300 and unchecked the narrow 860. The height is
        /// 745 in both, and both pass through ScaledDesignerSize so the scaling applied at start-up
        /// is kept.
        /// </summary>
        private void CB_ShowHex_CheckedChanged(object sender, EventArgs e)
        {
            if (CB_ShowHex.Checked)
            {
                this.Size = ScaledDesignerSize(1300, 745);
            }
            else if (!CB_ShowHex.Checked)
            {
                this.Size = ScaledDesignerSize(860, 745);
            }
        }

        /// <summary>
        /// Mirrors the check box onto TopMost, so the window stays above others only while it is
        /// checked.
        /// </summary>
        private void CB_Always_in_top_CheckedChanged(object sender, EventArgs e)
        {
            if (CB_Always_in_top.Checked)
            {
                this.TopMost = true;
            }
            else if (!CB_Always_in_top.Checked)
            {
                this.TopMost = false;
            }
        }

        private void btn_Clear_MainCon_Click(object sender, EventArgs e)
        {
            // Clears only the master console; the traffic console has its own clear button.
            ModBus_Master_Console.Text = string.Empty;
        }

        private void btn_Save_MainCon_Click(object sender, EventArgs e)
        {
            try
            {
                // The pattern yyyyMMddHHmmss names files by the second, so two saves within one
                // second write to the same name and File.WriteAllText replaces the first file.
                string timeString = DateTime.Now.ToString("yyyyMMddHHmmss");
                // The file goes to the Downloads folder under the user profile, which is created
                // first if it is missing.
                string directoryPath = @Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + @"\" + "Downloads";
                // CreateDirectory runs only when the folder is missing, so an existing Downloads
                // folder is used as it is.
                if (!Directory.Exists(directoryPath)) Directory.CreateDirectory(directoryPath);
                File.WriteAllText(@directoryPath + @"\" + "Console_" + timeString + ".txt", ModBus_Master_Console.Text);
            }
            catch (Exception ae)
            {
                // Failures such as an unwritable folder are logged with a "ButtonSaveMainConsole"
                // tag and not shown to the user.
                MainClasses.AlarmsLogTofile(DateTime.Now.ToString() + " : ButtonSaveMainConsole // " + ae.Message);
            }
        }

        /// <summary>
        /// Returns to the narrow size first. Clearing the check box then fires
        /// CB_ShowHex_CheckedChanged, which sets the same narrow size again.
        /// </summary>
        private void btn_Exit_HEX_Click(object sender, EventArgs e)
        {
            this.Size = ScaledDesignerSize(860, 745);
            if (CB_ShowHex.Checked)
                CB_ShowHex.Checked = false;
        }
        #endregion

        #region HEX - Communication traffic Console
        private void btn_Clear_HEX_Click(object sender, EventArgs e)
        {
            // Clears only the traffic console; the master console keeps its text.
            Com_Traffic_Console.Text = string.Empty;
        }

        private void btn_Save_HEX_Click(object sender, EventArgs e)
        {
            try
            {
                // Same per-second file naming in the Downloads folder as the master console save,
                // with a "Com_Traffic_" prefix.
                string timeString = DateTime.Now.ToString("yyyyMMddHHmmss");
                string directoryPath = @Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + @"\" + "Downloads";
                if (!Directory.Exists(directoryPath)) Directory.CreateDirectory(directoryPath);
                File.WriteAllText(@directoryPath + @"\" + "Com_Traffic_" + timeString + ".txt", Com_Traffic_Console.Text);
                // Unlike the master console save, this one also reports the save on the master
                // console.
                WriteToConsole("Save log communication traffic Data");
            }
            catch (Exception ae)
            {
                // Failures are logged with a "ButtonSaveHEX" tag, and the confirmation line above
                // is then not written.
                MainClasses.AlarmsLogTofile(DateTime.Now.ToString() + " : ButtonSaveHEX // " + ae.Message);
            }
        }

        private void btn_Copy_HEX_Click(object sender, EventArgs e)
        {
            // Clipboard.SetText throws on a null or empty string, so the copy runs only when the
            // traffic console holds text.
            if (!System.String.IsNullOrEmpty(Com_Traffic_Console.Text))
                Clipboard.SetText(Com_Traffic_Console.Text);
        }
        #endregion
    }
}
