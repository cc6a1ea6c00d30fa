/*
 * Loads connection and read/write settings from an XML file into the form's controls, starts
 * Modbus read or write runs from those controls, and shows send/receive traffic. btn_RW_Once_Click
 * parses the controls and clamps the quantity by function code and role. It copies the values into
 * MainClasses, rebuilds the monitoring grid, and then either runs one cycle on the UI thread or
 * sets IsRunRead/IsRunWrite and starts a background loop. Each loop runs while its flag stays true
 * and clears its matching ...Running flag when it exits, and those flags keep a second loop from
 * being started while one is still alive. The traffic loop follows the same pattern with
 * MainClasses.IsRun and marshals its console updates back to the UI thread.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using System.Xml;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Threading;
namespace RalriTor
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Timer tick handler that refreshes the status line. Tx grows by one per tick, so it
        /// counts timer ticks at the scan rate rather than frames sent. The function shown is the
        /// first two characters of the function text, e.g. "03" from "03 Read Holding Registers
        /// (4x)".
        /// </summary>
        private void SetSatus(object sender, EventArgs e)
        {
            Tx++;            
            ALBETRAStripStatusLabel.Text ="Tx = "+ Tx.ToString() + " ; Err = " + MainClasses.Errors.ToString() +
                                    " ; ID = " + SlaveID_txt.Text + " ; F = " + Functions_R_W_Definition.Text.Substring(0, 2) + " ; SR = " + ScanRate_txt.Text+"ms";
        }
        /// <summary>
        /// Fills the controls from the settings file, one XPath read through
        /// MainClasses.ReadDataFromXMLFile per value, under the ModBusMasterSettings root. If any
        /// read throws, the exception is logged and the remaining controls keep their previous
        /// values, while those already set stay changed.
        /// </summary>
        private void GetDataFromXML(string FullPath)
        {
            try
            {
                string connectionSettings = @"/ModBusMasterSettings/ConnectionSettings";
                string readWrite = @"/ModBusMasterSettings/ReadWriteCycle";

                Connection_ddl.Text = MainClasses.ReadDataFromXMLFile(FullPath, connectionSettings + @"/Type");
                ConnectionType_ddl.Text = MainClasses.ReadDataFromXMLFile(FullPath, connectionSettings + @"/ConnectionType");
                string rtuAscii = MainClasses.ReadDataFromXMLFile(FullPath, connectionSettings + @"/RTUSettings");
                // A radio button is only checked on an exact match, so any other text leaves the
                // current RTU/ASCII choice as it was.
                if (rtuAscii == "RTU")
                {
                    RB_RTU.Checked = true;
                }
                else if (rtuAscii == "ASCII")
                {
                    RB_ASCII.Checked = true;
                }

                ResponseTimeout_txt.Text = MainClasses.ReadDataFromXMLFile(FullPath, connectionSettings + @"/ResponseTimeout");
                Delay_Between_Polls_txt.Text = MainClasses.ReadDataFromXMLFile(FullPath, connectionSettings + @"/DelayBetweenPolls");

                IP_Address_txt.Text = MainClasses.ReadDataFromXMLFile(FullPath, connectionSettings + @"/TCPSettings/IPAddressOrNodeName");
                Server_Port_txt.Text = MainClasses.ReadDataFromXMLFile(FullPath, connectionSettings + @"/TCPSettings/ServerPort");
                Connect_Timeout_txt.Text = MainClasses.ReadDataFromXMLFile(FullPath, connectionSettings + @"/TCPSettings/ConnectTimeout");
                string ipv = MainClasses.ReadDataFromXMLFile(FullPath, connectionSettings + @"/TCPSettings/InternetProtocolVersion");
                // Same exact-match rule for the IP version: text other than "IPV4" or "IPV6" keeps
                // the current selection.
                if (ipv == "IPV4")
                {
                    RB_IPV4.Checked = true;
                }
                else if (ipv == "IPV6")
                {
                    RB_IPV6.Checked = true;
                }

                COM_Name_ddl.Text = MainClasses.ReadDataFromXMLFile(FullPath, connectionSettings + @"/SerialSettings/COM");
                Baud_Rate_ddl.Text = MainClasses.ReadDataFromXMLFile(FullPath, connectionSettings + @"/SerialSettings/BaudRate");
                Data_Bits_ddl.Text = MainClasses.ReadDataFromXMLFile(FullPath, connectionSettings + @"/SerialSettings/DataBits");
                Parity_ddl.Text = MainClasses.ReadDataFromXMLFile(FullPath, connectionSettings + @"/SerialSettings/Parity");
                Stop_Bits_ddl.Text = MainClasses.ReadDataFromXMLFile(FullPath, connectionSettings + @"/SerialSettings/StopBits");

                // The loaded connection type decides which group is shown. Serial shows the serial
                // group. All network types show the TCP group. The connect timeout is enabled only
                // for the two TCP-based types, and RTU/ASCII framing only for serial and the two
                // "RTU/ASCII Over" types.
                if (Connection_ddl.Text == "Serial Port")
                {
                    Serial_Settings_Group.Visible = true;
                    TCP_Settings_Group.Visible = false;
                    RB_RTU.Enabled = true;
                    RB_ASCII.Enabled = true;
                    Connect_Timeout_txt.Enabled = false;
                }
                else if (Connection_ddl.Text == "ModBus TCP/IP")
                {
                    Serial_Settings_Group.Visible = false;
                    TCP_Settings_Group.Visible = true;
                    RB_RTU.Enabled = false;
                    RB_ASCII.Enabled = false;
                    Connect_Timeout_txt.Enabled = true;
                }
                else if (Connection_ddl.Text == "ModBus UDP/IP")
                {
                    Serial_Settings_Group.Visible = false;
                    TCP_Settings_Group.Visible = true;
                    RB_RTU.Enabled = false;
                    RB_ASCII.Enabled = false;
                    Connect_Timeout_txt.Enabled = false;
                }
                else if (Connection_ddl.Text == "ModBus RTU/ASCII Over TCP/IP")
                {
                    Serial_Settings_Group.Visible = false;
                    TCP_Settings_Group.Visible = true;
                    Connect_Timeout_txt.Enabled = true;
                    RB_RTU.Enabled = true;
                    RB_ASCII.Enabled = true;
                }
                else if (Connection_ddl.Text == "ModBus RTU/ASCII Over UDP/IP")
                {
                    Serial_Settings_Group.Visible = false;
                    TCP_Settings_Group.Visible = true;
                    Connect_Timeout_txt.Enabled = false;
                    RB_RTU.Enabled = true;
                    RB_ASCII.Enabled = true;
                }
                else
                {
                    // An unrecognised connection type disables the timing and network fields and
                    // hides the serial group. It leaves the TCP group's visibility unchanged.
                    Serial_Settings_Group.Visible = false;
                    RB_RTU.Enabled = false;
                    RB_ASCII.Enabled = false;
                    ResponseTimeout_txt.Enabled = false;
                    Delay_Between_Polls_txt.Enabled = false;
                    IP_Address_txt.Enabled = false;
                    Server_Port_txt.Enabled = false;
                    Connect_Timeout_txt.Enabled = false;
                    RB_IPV4.Enabled = false;
                    RB_IPV6.Enabled = false;
                }              

                SlaveID_txt.Text = MainClasses.ReadDataFromXMLFile(FullPath, readWrite + @"/SlaveID");
                Functions_R_W_Definition.Text = MainClasses.ReadDataFromXMLFile(FullPath, readWrite + @"/Function");
                string mode = MainClasses.ReadDataFromXMLFile(FullPath, readWrite + @"/Mode");
                // As with the other radio pairs, only "DEC" or "HEX" changes the display mode.
                if (mode == "DEC")
                {
                    RB_DEC.Checked = true;
                }
                else if (mode == "HEX")
                {
                    RB_HEX.Checked = true;
                }
                Address_RW_txt.Text = MainClasses.ReadDataFromXMLFile(FullPath, readWrite + @"/Address");
                Quantity_txt.Text = MainClasses.ReadDataFromXMLFile(FullPath, readWrite + @"/Quantity");
                ScanRate_txt.Text = MainClasses.ReadDataFromXMLFile(FullPath, readWrite + @"/ScanRate");

                string rows = MainClasses.ReadDataFromXMLFile(FullPath, readWrite + @"/View/Rows");
                string hidenamecolumns = MainClasses.ReadDataFromXMLFile(FullPath, readWrite + @"/View/HideNameColumns");
                // The PLC address box is checked only when the stored text is exactly "True";
                // anything else, including "true", unchecks it.
                CB_PLC_Address.Checked = MainClasses.ReadDataFromXMLFile(FullPath, readWrite + @"/View/PLCAddress") == "True";
                string addressInCell = MainClasses.ReadDataFromXMLFile(FullPath, readWrite + @"/View/AddressInCell");                
                string enronDanielMode = MainClasses.ReadDataFromXMLFile(FullPath, readWrite + @"/View/EnronDanielMode");
            }
            catch (Exception ex)
            {
                MainClasses.AlarmsLogTofile(DateTime.Now + " : GetDataFromXMLFile // " + ex.Message);
            }
        }

        /// <summary>
        /// Lets the user pick a settings file and loads it only if its root element is
        /// ModBusMasterSettings. Errors from opening or parsing the file are logged rather than
        /// shown.
        /// </summary>
        private void btn_Load_xml_file_Click(object sender, EventArgs e)
        {
            try
            {
                if (ALBETRA_OpenDialogFile.ShowDialog() == DialogResult.OK)
                {
                    string FullPath = ALBETRA_OpenDialogFile.FileName;
                    // This tests the whole path for "xml" anywhere, so a file like
                    // C:\xmlfiles\a.txt also passes and then fails in Load, which lands in the
                    // catch.
                    if (FullPath.Contains("xml"))
                    {
                        XmlDocument testXMLdoc = new XmlDocument();
                        testXMLdoc.Load(FullPath);
                        XmlNode XMLnode;
                        XmlElement RootXMLnode = testXMLdoc.DocumentElement;
                        // An absolute XPath from the document node, so it matches only when
                        // ModBusMasterSettings is the root element, not when it is nested deeper.
                        XMLnode = RootXMLnode.SelectSingleNode(@"/ModBusMasterSettings");

                        if (XMLnode != null)
                        {
                            // The document loaded here only serves as the check. GetDataFromXML
                            // reads the file again by path for each value.
                            GetDataFromXML(FullPath);
                            WriteToConsole("Load xml data from file successfully");
                        }
                        else
                        {
                            MessageBox.Show("This xml file is not correct");
                        }
                    }
                    else
                    {
                        MessageBox.Show("Please Select xml file type");
                    }
                }
            }
            catch (Exception ex)
            {
                MainClasses.AlarmsLogTofile(DateTime.Now + " : ButtonLoadXMLFile // " + ex.Message);
            }
        }
        /// <summary>
        /// Starts a read or write run from the current control values. The steps run in order:
        /// parse and clamp, publish to MainClasses, rebuild the grid rows, then run once or start a
        /// loop, and finally start the status timer. Any parse failure stops at the catch below, so
        /// later steps are skipped. Values already copied into MainClasses before the failure stay
        /// set.
        /// </summary>
        private void btn_RW_Once_Click(object sender, EventArgs e)
        {
            try
            {
                MainClasses.ConnectionType = ConnectionType_ddl.Text;
                // The arrays are sized with the unclamped quantity, so a value above the later
                // limit still allocates the full length. A negative quantity makes the allocation
                // throw, which goes to the catch.
                Quantity = int.Parse(Quantity_txt.Text);
                MultipleCoils = new bool[Quantity];
                MultipleRegisters = new int[Quantity];
                MultipleAddress = new int[Quantity];
                RowsWriteMode = new string[Quantity];
                
                // Arrays are reference types, so MainClasses and the form share the same array
                // objects. The coil and slave-coil fields point to one array, and likewise the two
                // register fields.
                MainClasses.MultipleCoils = MultipleCoils;
                MainClasses.MultipleRegisters = MultipleRegisters;
                MainClasses.MultipleCoilsSlave = MultipleCoils;
                MainClasses.MultipleRegistersSlave = MultipleRegisters;
                MainClasses.MultipleAddress = MultipleAddress;

                MainClasses.ConType = Connection_ddl.Text;

                #region Variables
                // Neither radio checked falls back to RTU, and likewise IPv4 below. The data
                // format is HEX whenever DEC is not checked.
                string mode = "";
                if (RB_RTU.Checked)
                {
                    mode = "RTU";
                }
                else if (RB_ASCII.Checked)
                {
                    mode = "ASCII";
                }
                else
                {
                    mode = "RTU";
                }
                string ipv = "";
                if (RB_IPV4.Checked)
                {
                    ipv = "IPV4";
                }
                else if (RB_IPV6.Checked)
                {
                    ipv = "IPV6";
                }
                else
                {
                    ipv = "IPV4";
                }
                string modeFormat = string.Empty;
                if (RB_DEC.Checked)
                {
                    modeFormat = "DEC";
                }
                else
                {
                    modeFormat = "HEX";
                }
                ConnectionType = ConnectionType_ddl.Text;
                FunctionReadWrite = Functions_R_W_Definition.Text;
                Address = int.Parse(Address_RW_txt.Text);
                Quantity = int.Parse(Quantity_txt.Text);
                DataFormat = GeneralFormat_ddl.Text;
                ScanRate = int.Parse(ScanRate_txt.Text);                

                // Grid row addresses start at the entered address and rise by one per row; e.g.
                // address 100 with quantity 3 gives rows 100, 101 and 102.
                int rowAddress = Address;
                string code = Functions_R_W_Definition.Text.Substring(0, 2);
                // Clamps the quantity to the limit for the function code. As master it is 2000 for
                // bit functions 01/02/15, 125 for register functions 03/04/16, and 1 for single
                // writes 05/06. E.g. 300 with "03" becomes 125, and 50 stays 50. Only an upper
                // bound is applied, so 0 gives an empty grid.
                if (ConnectionType_ddl.Text == "Master")
                {
                    if (code == "01" || code == "02" || code == "15")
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
                    else if (code == "03" || code == "04" || code == "16")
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
                    else if (code == "05" || code == "06")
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
                }
                else if (ConnectionType_ddl.Text == "Slave")
                {
                    // As slave the limits are 20000 for 01/02 and 10000 for 03/04. Other codes
                    // keep the entered quantity.
                    if (code == "01" || code == "02")
                    {
                        Quantity = int.Parse(Quantity_txt.Text);
                        if (Quantity > 20000)
                        {
                            Quantity = 20000;
                        }
                        else
                        {
                            Quantity = int.Parse(Quantity_txt.Text);
                        }
                    }
                    else if (code == "03" || code == "04")
                    {
                        Quantity = int.Parse(Quantity_txt.Text);
                        if (Quantity > 10000)
                        {
                            Quantity = 10000;
                        }
                        else
                        {
                            Quantity = int.Parse(Quantity_txt.Text);
                        }
                    }
                }

                // Every numeric field is parsed here even when its connection type does not use
                // it. An empty or non-numeric serial or TCP field therefore throws on a network or
                // serial run alike.
                MainClasses.IPAddress = IP_Address_txt.Text;
                MainClasses.Port = int.Parse(Server_Port_txt.Text);
                MainClasses.SerialPortName = COM_Name_ddl.Text;
                MainClasses.ConnectTimeout = int.Parse(Connect_Timeout_txt.Text);

                MainClasses.IPV = ipv;
                MainClasses.BaudRate = int.Parse(Baud_Rate_ddl.Text);
                MainClasses.DataBit = int.Parse(Data_Bits_ddl.Text);
                MainClasses.StopBit = int.Parse(Stop_Bits_ddl.Text);
                MainClasses.Parity = Parity_ddl.Text;

                MainClasses.Mode = mode;
                MainClasses.ResponseTimeout = int.Parse(ResponseTimeout_txt.Text);
                MainClasses.DelayBetweenPolls = int.Parse(Delay_Between_Polls_txt.Text);
                MainClasses.SlaveID = int.Parse(SlaveID_txt.Text);
                MainClasses.Function = Functions_R_W_Definition.Text.Substring(0, 2);
                MainClasses.Address = int.Parse(Address_RW_txt.Text);
                // MainClasses gets the clamped quantity, while MainClasses.Address is parsed from
                // the text again and matches Address above.
                MainClasses.Quantity = Quantity;
                MainClasses.ModeFormat = modeFormat;
                MainClasses.DataFormat = GeneralFormat_ddl.Text;
                #endregion Variables

                if (ConnectionType_ddl.Text == "Master")
                {
                    // Read functions rebuild one row per register or coil. With auto update
                    // checked, only the read flag is set and the thread below does the work.
                    // Otherwise a single read runs at once on the UI thread.
                    if (code == "01" || code == "02" || code == "03" || code == "04")
                    {
                        MonitoringGridView.Rows.Clear();
                        for (int i = 0; i < Quantity; i++)
                        {
                            // Each row starts as address, empty name, "Signed" format, empty
                            // values, "Write" mode, empty write value and "False" log flag.
                            MonitoringGridView.Rows.Add(rowAddress, "", "Signed", "", "", "Write", "", "False");
                            // Row headers number the rows from 1, independent of the Modbus
                            // address in the first cell.
                            MonitoringGridView.Rows[i].HeaderCell.Value = string.Format("{0}", MonitoringGridView.Rows[i].Index + 1);
                            rowAddress++;
                        }
                        if (CB_Auto_Update_Mon.Checked)
                        {
                            IsRunRead = true;
                            IsRunWrite = false;
                        }
                        else
                        {
                            IsRunRead = false;
                            IsRunWrite = false;
                            ReadCycleOnce();
                        }
                    }
                    else if (code == "05" || code == "06")
                    {
                        MonitoringGridView.Rows.Clear();
                        MonitoringGridView.Rows.Add(rowAddress, "", "Signed", "", "", "Write", "", "False");
                        MonitoringGridView.Rows[0].HeaderCell.Value = string.Format("{0}", MonitoringGridView.Rows[0].Index + 1);
                        rowAddress++;
                        if (CB_Auto_Update_Mon.Checked)
                        {
                            IsRunRead = false;
                            IsRunWrite = true;
                        }
                        else
                        {
                            IsRunRead = false;
                            IsRunWrite = false;
                            WriteCycleOnce();
                        }
                    }
                    else if (code == "15" || code == "16")
                    {
                        MonitoringGridView.Rows.Clear();
                        for (int i = 0; i < Quantity; i++)
                        {
                            MonitoringGridView.Rows.Add(rowAddress, "", "Signed", "", "", "Write", "", "False");
                            MonitoringGridView.Rows[i].HeaderCell.Value = string.Format("{0}", MonitoringGridView.Rows[i].Index + 1);
                            rowAddress++;
                        }
                        if (CB_Auto_Update_Mon.Checked)
                        {
                            IsRunRead = false;
                            IsRunWrite = true;
                        }
                        else
                        {
                            IsRunRead = false;
                            IsRunWrite = false;
                            WriteCycleOnce();
                        }
                    }
                    WriteToConsole("Start Read / Write");
                }
                else if (ConnectionType_ddl.Text == "Slave")
                {
                    // In slave mode every function gets one row per address and uses the read
                    // path.
                    MonitoringGridView.Rows.Clear();
                    for (int i = 0; i < Quantity; i++)
                    {
                        MonitoringGridView.Rows.Add(rowAddress, "", "Signed", "", "", "Write", "", "False");
                        MonitoringGridView.Rows[i].HeaderCell.Value = string.Format("{0}", MonitoringGridView.Rows[i].Index + 1);
                        rowAddress++;
                    }
                    if (CB_Auto_Update_Mon.Checked)
                    {
                        IsRunRead = true;
                        IsRunWrite = false;
                    }
                    else
                    {
                        IsRunRead = false;
                        IsRunWrite = false;
                        ReadCycleOnce();
                    }
                    WriteToConsole("Start Read / Write");
                }

                // These are else-if branches, so one click starts at most one loop. If a loop of
                // the same kind is still alive, e.g. sleeping between cycles, no new thread
                // starts. Because its flag is true again, that old loop simply carries on.
                if (IsRunRead && !ReadThreadRunning)
                {
                    // IsRunWrite is already false at this point, so a write loop that is still
                    // running ends after its current cycle and then clears its flag.
                    ReadThreadRunning = true;
                    Thread thread = new Thread(ReadThread);
                    thread.IsBackground = true;
                    thread.Start();
                }
                else if (IsRunWrite && !WriteThreadRunning)
                {
                    WriteThreadRunning = true;
                    Thread thread = new Thread(WriteThread);
                    thread.IsBackground = true;
                    thread.Start();
                }

                // Removing before adding keeps a single SetSatus handler however often the button
                // is clicked. Removing a handler that is not attached does nothing.
                RWCycle.Tick -= new EventHandler(SetSatus);
                RWCycle.Tick += new EventHandler(SetSatus);
                // The timer starts in both auto and single-cycle modes, so the status line keeps
                // counting ticks after a single cycle.
                RWCycle.Interval = ScanRate;
                RWCycle.Start();
            }
            catch (Exception x)
            {
                // A running loop clears its own flag when it ends, so a later start can begin a
                // new one.
                IsRunRead = false;
                IsRunWrite = false;
                RWCycle.Stop();
                MainClasses.AlarmsLogTofile(DateTime.Now + " : ButtonRWOnce // " + x.Message);
            }
        }
        /// <summary>
        /// Background read loop. It checks IsRunRead before each cycle and then sleeps ScanRate ms,
        /// so a stop takes effect after up to one cycle plus one scan period. Clearing
        /// ReadThreadRunning on exit lets the next start create a new thread.
        /// </summary>
        public void ReadThread()
        {
            while (IsRunRead)
            {
                ReadCycle();
                Thread.Sleep(ScanRate);
            }
            ReadThreadRunning = false;
        }

        /// <summary>
        /// Write counterpart of ReadThread, with the same stop timing and flag handling.
        /// </summary>
        public void WriteThread()
        {
            while (IsRunWrite)
            {
                WriteCycle();
                Thread.Sleep(ScanRate);
            }
            WriteThreadRunning = false;
        }
        /// <summary>
        /// Runs only for the two single-write functions, matched by their full list text. An empty
        /// box is allowed so the user can clear it while typing.
        /// </summary>
        private void Quantity_txt_TextChanged(object sender, EventArgs e)
        {
            if (Functions_R_W_Definition.Text == "05 Write Single Coil" || Functions_R_W_Definition.Text == "06 Write Single Register")
            {
                if (Quantity_txt.Text != "")
                {
                    // Text that is not an integer gets the same warning as any other quantity.
                    if (!int.TryParse(Quantity_txt.Text, out int quantity) || quantity > 1 || quantity < 1)
                    {
                        MessageBox.Show("Please Enter Integer equal 1");
                        // Setting the text raises this handler again, and "1" then passes the
                        // check, so the warning appears once.
                        Quantity_txt.Text = "1";
                    }
                }
            }
        }
        private void MonitoringGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            string code = Functions_R_W_Definition.Text.Substring(0, 2);
            // For bit functions the write column holds only 0 or 1: any other non-empty entry is
            // stored as "1", and an emptied cell stays empty.
            if (code == "01" || code == "02" || code == "15" || code == "05")
            {
                // Index 6 is the seventh value in the Rows.Add calls, the write value that starts
                // empty. Values such as "5" or "true" become "1", and "0" is kept.
                if (e.ColumnIndex == 6) //Write Value column -Only Binary
                {
                    string txt = MonitoringGridView[e.ColumnIndex, e.RowIndex].Value.ToString();
                    if (txt != "0" && txt.Trim() != string.Empty)
                    {
                        MonitoringGridView[e.ColumnIndex, e.RowIndex].Value = "1";
                    }
                }
            }
        }

        /// <summary>
        /// Adjusts the window title, enabled fields and function list to the selected role. Text
        /// containing "]" is treated as Master.
        /// </summary>
        private void ConnectionType_ddl_SelectedIndexChanged(object sender, EventArgs e)
        {
            string type = "";
            if (ConnectionType_ddl.Text.Contains("]"))
            {
                type = "Master";
            }
            else
            {
                type = ConnectionType_ddl.Text;
            }
            if (type == "Master")
            {
                // The assembly version is read only on the Master path. The Slave title uses
                // whatever AssmblyVersion already holds, so it shows an empty or earlier value
                // until Master has been selected once.
                AssmblyVersion = MainClasses.ReadAssemblyInfo();
                this.Text = "ALBETRA 2001 Modbus Master ( v" + AssmblyVersion + " )";
                Connect_Timeout_txt.Enabled = true;
                IP_Address_txt.Enabled = true;
            }
            else if (type == "Slave")
            {
                this.Text = "ALBETRA 2001 Modbus Slave ( v" + AssmblyVersion + " )";
                Connect_Timeout_txt.Enabled = false;
                IP_Address_txt.Enabled = false;
            }


            if (type == "Master")
            {
                // Every item starts with a two-digit code, since SetSatus, the run button and the
                // grid edit handler take the first two characters as the function code. Master
                // gets all eight read and write functions.
                Functions_R_W_Definition.Items.Clear();
                Functions_R_W_Definition.Items.Add("01 Raed Coils (0x)");
                Functions_R_W_Definition.Items.Add("02 Read Discrete Inputs (1x)");
                Functions_R_W_Definition.Items.Add("03 Read Holding Registers (4x)");
                Functions_R_W_Definition.Items.Add("04 Read Input Registers (3x)");
                Functions_R_W_Definition.Items.Add("05 Write Single Coil");
                Functions_R_W_Definition.Items.Add("06 Write Single Register");
                Functions_R_W_Definition.Items.Add("15 Write Multiple Coils");
                Functions_R_W_Definition.Items.Add("16 Write Multiple Registers");
            }
            else if (type == "Slave")
            {
                // Slave gets only the four data tables, 01 to 04, which matches the slave clamps
                // and the read-only slave path in the run button.
                Functions_R_W_Definition.Items.Clear();
                Functions_R_W_Definition.Items.Add("01 Coil Status (0x)");
                Functions_R_W_Definition.Items.Add("02 Input Status (1x)");
                Functions_R_W_Definition.Items.Add("03 Holding Registers (4x)");
                Functions_R_W_Definition.Items.Add("04 Input Registers (3x)");
            }
        }
        /// <summary>
        /// Builds a semicolon-separated text of the grid and writes it to the Downloads folder.
        /// Header names are quoted, while cell values are written as their raw text. An exception
        /// while building or writing is logged, and no file is written.
        /// </summary>
        private void btn_ExportDataToCSV_Click(object sender, EventArgs e)
        {
            try
            {
                string rowsString = "";
                string headerString = "";
                //Set Header To File
                headerString += "\"" + "Address" + "\"; ";
                headerString += "\"" + "Name" + "\"; ";
                headerString += "\"" + "Format" + "\"; ";
                headerString += "\"" + "Raw Value" + "\"; ";
                headerString += "\"" + "Value" + "\"; ";
                headerString += "\"" + "Write Mode" + "\"; ";
                headerString += "\"" + "Write Value" + "\";";
                rowsString += headerString;
                rowsString += "\n";
                // Loops over Quantity from the last run, not the grid's row count, and writes
                // eight cells per row, each followed by ";".
                for (int i = 0; i < Quantity; i++)
                {
                    for (int j = 0; j < 8; j++)
                    {
                        rowsString += MonitoringGridView.Rows[i].Cells[j].Value.ToString() + ";";
                    }
                    rowsString += "\n";
                }
                // The timestamp in the name keeps each export from overwriting an earlier one. The
                // Downloads folder is created first if it is missing.
                string csvTime = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                // The folder is built from the user profile with a backslash, so it points to
                // Downloads under the Windows profile directory.
                string Download = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + @"\Downloads";
                if (!Directory.Exists(Download)) Directory.CreateDirectory(Download);
                File.WriteAllText(@Download + "\\ReadWrite_" + csvTime + ".csv", rowsString);
                WriteToConsole("Export Monitoring data to csv file successfully");
            }
            catch (Exception ex)
            {
                MainClasses.AlarmsLogTofile(DateTime.Now + " : ButtonExportDataIntoCSV // " + ex.Message);
            }
        }
        
        /// <summary>
        /// Only the exact strings "true" and "false" change MainClasses.IsRun; any other value
        /// keeps the current state and only the thread check below runs.
        /// </summary>
        private void RunSRData(string run)
        {
            if (run == "true")
            {
                MainClasses.IsRun = true;
            }
            else if (run == "false")
            {
                MainClasses.IsRun = false;
            }
            // If the previous traffic thread has not yet exited, e.g. it is still sleeping,
            // RunSRThreadRunning is true and no new thread starts. Setting IsRun back to true
            // before it wakes lets that old loop keep going.
            if (MainClasses.IsRun && !RunSRThreadRunning)
            {
                RunSRThreadRunning = true;
                Thread thread = new Thread(RunSRDataThread);
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// Signature used to re-run updateSendReciveTextBox on the UI thread through Invoke.
        /// </summary>
        private delegate void UpdateReceiveDataCallback();
        /// <summary>
        /// Appends the latest request and response to the traffic console. It is called from the
        /// traffic thread and re-invokes itself on the UI thread. Invoke blocks the caller until
        /// the UI thread has finished the update.
        /// </summary>
        private void updateSendReciveTextBox()
        {
            string timestamp = "";
            if (CB_TimeStamp.Checked)
            {
                timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ");
            }
            else
            {
                timestamp = "";
            }
            // On the worker thread the timestamp built above is discarded. The invoked call builds
            // it again on the UI thread.
            if (Com_Traffic_Console.InvokeRequired)
            {
                Invoke(new UpdateReceiveDataCallback(updateSendReciveTextBox), new object[] { });
            }
            else
            {

                // Nothing is appended unless both a sent and a received frame are present.
                // AppendText adds no line break, so entries run together unless the strings end
                // with one.
                if (MainClasses.txData == "" || MainClasses.rxData == "")
                {
                    return;
                }
                // As master the request goes out before the reply, so tx is shown first. Otherwise
                // the incoming request is shown before the outgoing reply.
                if (ConnectionType_ddl.Text == "Master")
                {
                    Com_Traffic_Console.AppendText(timestamp + MainClasses.txData);
                    Com_Traffic_Console.AppendText(timestamp + MainClasses.rxData);
                }
                else
                {
                    Com_Traffic_Console.AppendText(timestamp + MainClasses.rxData);
                    Com_Traffic_Console.AppendText(timestamp + MainClasses.txData);
                }
            }
        }
        /// <summary>
        /// Traffic loop: fetches the latest frames, updates the console, then sleeps ScanRate ms
        /// while MainClasses.IsRun stays true. It clears RunSRThreadRunning on exit so RunSRData
        /// can start a new one.
        /// </summary>
        private void RunSRDataThread()
        {
            while (MainClasses.IsRun)
            {
                MainClasses.SendReciveDataChanged();
                updateSendReciveTextBox();
                Thread.Sleep(ScanRate);
            }
            RunSRThreadRunning = false;
        }
        /// <summary>
        /// Switching to "Stop Log" appends a snapshot of the whole console to "Communication
        /// log.txt" in Downloads. Switching back only resets the label. The file is opened in
        /// append mode, so logging twice writes the earlier lines again.
        /// </summary>
        private void btn_Log_HEX_Click_1(object sender, EventArgs e)
        {
            try
            {
                if (btn_Log_HEX.Text == "Log")
                {
                    btn_Log_HEX.Text = "Stop Log";

                    string downloadFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + @"\Downloads";
                    string logFilePath = downloadFolder + @"\Communication log.txt";
                    if (!Directory.Exists(downloadFolder)) Directory.CreateDirectory(downloadFolder);
                    using (StreamWriter writer = new StreamWriter(logFilePath, true))
                    {
                        string line;
                        // The console text is copied line by line, so each line is written with
                        // WriteLine's platform line ending.
                        StringReader reader = new StringReader(Com_Traffic_Console.Text);
                        while ((line = reader.ReadLine()) != null)
                        {
                            writer.WriteLine(line);
                        }
                    }                  
                }
                else if (btn_Log_HEX.Text == "Stop Log")
                {
                    btn_Log_HEX.Text = "Log";
                }

            }
            catch (Exception ex)
            {
                MainClasses.AlarmsLogTofile(DateTime.Now + " : ButtonLogHEX // " + ex.Message);
            }
        }

        /// <summary>
        /// Toggles the traffic display. Stop ends the traffic loop and enables Save and Copy while
        /// the console text is frozen. Continue disables them again and restarts the loop through
        /// RunSRData.
        /// </summary>
        private void btn_Con_Stop_HEX_Click_1(object sender, EventArgs e)
        {
            try
            {
                if (btn_Con_Stop_HEX.Text == "Stop")
                {
                    btn_Con_Stop_HEX.Text = "Continue";
                    btn_Save_HEX.Enabled = true;
                    btn_Copy_HEX.Enabled = true;
                    RunSRData("false");
                    WriteToConsole("Stop log communication traffic");
                }
                else if (btn_Con_Stop_HEX.Text == "Continue")
                {
                    btn_Con_Stop_HEX.Text = "Stop";
                    btn_Save_HEX.Enabled = false;
                    btn_Copy_HEX.Enabled = false;
                    RunSRData("true");
                    WriteToConsole("Continue log communication traffic");
                }
            }
            catch (Exception ex)
            {
                MainClasses.AlarmsLogTofile(DateTime.Now + " : ButtonContinueStopHEX // " + ex.Message);
            }
        }
    }
}
