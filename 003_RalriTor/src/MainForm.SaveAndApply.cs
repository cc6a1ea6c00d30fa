/*
 * Handles the transport and function pickers, saves the form's settings into an XML file, and
 * applies them to start Modbus polling or serving. The transport picker shows, hides, enables or
 * disables the serial and network controls. The function picker holds single writes to one item
 * and limits the write-value column for coil writes. Saving writes each control's text into named
 * nodes and then calls GetModBusSettings. Applying copies the form values into the form's fields
 * and MainClasses, caps the quantity, disconnects and reconnects as master or slave, rebuilds the
 * monitoring grid, and runs one cycle or starts a background loop with the status timer.
 * ConnectionType holds the transport name after a picker change but the Master or Slave text after
 * an apply.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace RalriTor
{
    public partial class MainForm
    {
        /// <summary>
        /// Copies the chosen transport into ConnectionType and then sets which transport-specific
        /// controls are visible and usable for it.
        /// </summary>
        private void Connection_ddl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Text containing a "]" is not used as a transport name; it is treated as ModBus
            // TCP/IP.
            if (Connection_ddl.Text.Contains("]"))
            {
                ConnectionType = "ModBus TCP/IP";
            }
            else
            {
                ConnectionType = Connection_ddl.Text;
            }

            // Serial Port is the only branch that shows the serial group and hides the TCP group,
            // and it calls CheckAvailableComPorts each time it is selected.
            if (ConnectionType == "Serial Port")
            {
                Serial_Settings_Group.Visible = true;
                TCP_Settings_Group.Visible = false;
                RB_RTU.Enabled = true;
                RB_ASCII.Enabled = true;
                // A serial link has no connect timeout, so that box is disabled here.
                Connect_Timeout_txt.Enabled = false;
                CheckAvailableComPorts();
            }
            else if (ConnectionType == "ModBus TCP/IP")
            {
                // Plain TCP and RTU/ASCII over TCP enable the connect timeout, while both UDP
                // cases leave it disabled; RTU/ASCII framing is offered only for serial and the
                // two over-IP framings, not for plain TCP or UDP.
                Serial_Settings_Group.Visible = false;
                TCP_Settings_Group.Visible = true;
                RB_RTU.Enabled = false;
                RB_ASCII.Enabled = false;
                Connect_Timeout_txt.Enabled = true;
            }
            else if (ConnectionType == "ModBus UDP/IP")
            {
                Serial_Settings_Group.Visible = false;
                TCP_Settings_Group.Visible = true;
                RB_RTU.Enabled = false;
                RB_ASCII.Enabled = false;
                Connect_Timeout_txt.Enabled = false;
            }
            else if (ConnectionType == "ModBus RTU/ASCII Over TCP/IP")
            {
                Serial_Settings_Group.Visible = false;
                TCP_Settings_Group.Visible = true;
                Connect_Timeout_txt.Enabled = true;
                RB_RTU.Enabled = true;
                RB_ASCII.Enabled = true;
            }
            else if (ConnectionType == "ModBus RTU/ASCII Over UDP/IP")
            {
                Serial_Settings_Group.Visible = false;
                TCP_Settings_Group.Visible = true;
                Connect_Timeout_txt.Enabled = false;
                RB_RTU.Enabled = true;
                RB_ASCII.Enabled = true;
            }
            else
            {
                // Any other text hides the serial group but leaves TCP_Settings_Group visibility
                // as it was. The branches above never touch ResponseTimeout_txt,
                // Delay_Between_Polls_txt, IP_Address_txt, Server_Port_txt or the IP-version
                // buttons, so these keep the enabled state set here until something else changes
                // it.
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
        }

        /// <summary>
        /// Stores the chosen function text in FunctionReadWrite, checks the quantity for single
        /// writes, and sets how many characters a write-value cell accepts.
        /// </summary>
        private void Functions_R_W_Definition_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Text containing a "]" falls back to function 01, stored exactly as the string
            // written below.
            if (Functions_R_W_Definition.Text.Contains("]"))
            {
                FunctionReadWrite = "01 Raed Coils(0x)";
            }
            else
            {
                FunctionReadWrite = Functions_R_W_Definition.Text;
            }


            // Single writes (05, 06) move exactly one item, so any other quantity, or text that
            // is not an integer, is reset to 1 after a warning.
            if (FunctionReadWrite == "05 Write Single Coil" || FunctionReadWrite == "06 Write Single Register")
            {
                // An empty quantity is left alone; only non-empty text is checked. For example "3"
                // or "abc" shows the warning and becomes "1", while "1" passes unchanged.
                if (Quantity_txt.Text != "")
                {
                    if (!int.TryParse(Quantity_txt.Text, out int quantity) || quantity > 1 || quantity < 1)
                    {
                        MessageBox.Show("Please Enter Integer equal 1");
                        Quantity_txt.Text = "1";
                    }
                }
            }





            string fcNumber;
            // The first two characters are the function code, e.g. "06 Write Single Register"
            // gives "06"; text shorter than two characters makes Substring throw.
            fcNumber = FunctionReadWrite.Substring(0, 2);
            // The coil writes, 05 and 15, allow one character per write-value cell. Every other
            // function gets 32767, the default limit of a DataGridViewTextBoxColumn.
            if (fcNumber == "05" || fcNumber == "15")
            {
                ((DataGridViewTextBoxColumn)MonitoringGridView.Columns["WriteValue_col"]).MaxInputLength = 1;
            }
            else
            {
                ((DataGridViewTextBoxColumn)MonitoringGridView.Columns["WriteValue_col"]).MaxInputLength = 32767;
            }
        }

        /// <summary>
        /// Writes the current connection and read/write-cycle settings into the XML settings file
        /// in AppDirectory, then calls GetModBusSettings.
        /// </summary>
        private void btn_Save_Com_Setup_Click_1(object sender, EventArgs e)
        {
            string settingsFile = AppDirectory + "\\ModBusTester_Settings.xml";

            // SerializeXMLFile is called only when the file is missing, before any node is written
            // to it.
            if (!File.Exists(settingsFile))
            {
                MainClasses.SerializeXMLFile();
            }

            try
            {
                //=> Edit
                string NodeSettings = "/ModBusMasterSettings/ConnectionSettings";
                // Connection settings and read/write-cycle settings live under two separate roots
                // of the same file.
                string NodeSettingsRW = "/ModBusMasterSettings/ReadWriteCycle";

                // If neither framing button is checked, RTU is saved; likewise IPV4 is saved when
                // no IP-version button is checked.
                string Modebit = "";
                if (RB_RTU.Checked)
                {
                    Modebit = "RTU";
                }
                else if (RB_ASCII.Checked)
                {
                    Modebit = "ASCII";
                }
                else
                {
                    Modebit = "RTU";
                }

                string IPV = "";
                if (RB_IPV4.Checked)
                {
                    IPV = "IPV4";
                }
                else if (RB_IPV6.Checked)
                {
                    IPV = "IPV6";
                }
                else
                {
                    IPV = "IPV4";
                }

                // Each control's text is written without parsing, so empty or non-numeric entries
                // are saved as they are. If any write throws, the remaining writes, the
                // GetModBusSettings call and the console message are all skipped.
                MainClasses.WriteInXMLFile(settingsFile, NodeSettings + "/Type", Connection_ddl.Text);
                MainClasses.WriteInXMLFile(settingsFile, NodeSettings + "/ConnectionType", ConnectionType_ddl.Text);
                MainClasses.WriteInXMLFile(settingsFile, NodeSettings + "/ResponseTimeout", ResponseTimeout_txt.Text);
                MainClasses.WriteInXMLFile(settingsFile, NodeSettings + "/DelayBetweenPolls", Delay_Between_Polls_txt.Text);
                MainClasses.WriteInXMLFile(settingsFile, NodeSettings + "/RTUSettings", Modebit);
                MainClasses.WriteInXMLFile(settingsFile, NodeSettings + "/TCPSettings/IPAddressOrNodeName", IP_Address_txt.Text);
                MainClasses.WriteInXMLFile(settingsFile, NodeSettings + "/TCPSettings/ServerPort", Server_Port_txt.Text);
                MainClasses.WriteInXMLFile(settingsFile, NodeSettings + "/TCPSettings/ConnectTimeout", Connect_Timeout_txt.Text);
                MainClasses.WriteInXMLFile(settingsFile, NodeSettings + "/TCPSettings/InternetProtocolVersion", IPV);
                //=>Serial

                MainClasses.WriteInXMLFile(settingsFile, NodeSettings + "/SerialSettings/COM", COM_Name_ddl.Text);
                MainClasses.WriteInXMLFile(settingsFile, NodeSettings + "/SerialSettings/BaudRate", Baud_Rate_ddl.Text);
                MainClasses.WriteInXMLFile(settingsFile, NodeSettings + "/SerialSettings/DataBits", Data_Bits_ddl.Text);
                MainClasses.WriteInXMLFile(settingsFile, NodeSettings + "/SerialSettings/Parity", Parity_ddl.Text);
                MainClasses.WriteInXMLFile(settingsFile, NodeSettings + "/SerialSettings/StopBits", Stop_Bits_ddl.Text);


                //ReadWriteSettings
                string Mode = string.Empty;
                // DEC is saved only when its button is checked; anything else, including no
                // selection, is saved as HEX.
                if (RB_DEC.Checked)
                {
                    Mode = "DEC";
                }
                else
                {
                    Mode = "HEX";
                }
                string PLCAddress = string.Empty;
                // The checkbox state is stored as the strings "True" or "False".
                if (CB_PLC_Address.Checked) { PLCAddress = "True"; }
                else { PLCAddress = "False"; }
                MainClasses.WriteInXMLFile(settingsFile, NodeSettingsRW + "/SlaveID", SlaveID_txt.Text);
                MainClasses.WriteInXMLFile(settingsFile, NodeSettingsRW + "/Mode", Mode);
                MainClasses.WriteInXMLFile(settingsFile, NodeSettingsRW + "/Quantity", Quantity_txt.Text);
                MainClasses.WriteInXMLFile(settingsFile, NodeSettingsRW + "/View/PLCAddress", PLCAddress);
                // The function is saved as the full picker text, not only its two-digit code.
                MainClasses.WriteInXMLFile(settingsFile, NodeSettingsRW + "/Function", Functions_R_W_Definition.Text);
                MainClasses.WriteInXMLFile(settingsFile, NodeSettingsRW + "/Address", Address_RW_txt.Text);
                MainClasses.WriteInXMLFile(settingsFile, NodeSettingsRW + "/ScanRate", ScanRate_txt.Text);

                // GetModBusSettings runs only after every write above has returned without an
                // exception.
                GetModBusSettings();
                WriteToConsole("Save Modbus settings");
            }
            catch (Exception ex)
            {
                // Failures are passed to AlarmsLogTofile with a timestamp and the
                // EditSettingsInXMLFile tag; the user sees no message.
                MainClasses.AlarmsLogTofile(DateTime.Now.ToString() + " : EditSettingsInXMLFile // " + ex.Message);
            }
        }

        /// <summary>
        /// Copies the form into the form's fields and MainClasses, caps the quantity for the role
        /// and function, disconnects and reconnects, rebuilds the monitoring grid, and runs one
        /// cycle or starts a background loop plus the status timer.
        /// </summary>
        private void btn_Apply_RW_Cycle_Click(object sender, EventArgs e)
        {
            try
            {
                //=> Read & Write
                MainClasses.ConnectionType = ConnectionType_ddl.Text;
                // The stored settings are refreshed first, so the caps, the grid and the cycle
                // below use the new function, address, format and scan rate.
                ConnectionType = ConnectionType_ddl.Text;
                // FunctionCode keeps only the two-digit prefix, e.g. "03 ..." gives "03", and
                // every branch below compares against it.
                FunctionReadWrite = Functions_R_W_Definition.Text;
                FunctionCode = Functions_R_W_Definition.Text.Substring(0, 2);
                // Address and ScanRate must be integers. int.Parse throws on empty or other text,
                // and that ends in the catch before any disconnect or connect call is made.
                Address = int.Parse(Address_RW_txt.Text);
                DataFormat = GeneralFormat_ddl.Text;
                ScanRate = int.Parse(ScanRate_txt.Text);
                // The arrays are sized from the raw quantity, before the clamps below, so they can
                // be longer than the clamped Quantity; RowsWriteMode, which the write loops run
                // over, is sized after them. A quantity of zero gives empty arrays; a negative one
                // throws here and ends in the catch below.
                Quantity = Convert.ToInt32(Quantity_txt.Text);
                MultipleCoils = new bool[Quantity];
                MultipleRegisters = new int[Quantity];
                MultipleAddress = new int[Quantity];
                // The slave fields receive the same array instances as the master fields and the
                // form's own fields, so a change made through any one of them is seen through all
                // of them.
                MainClasses.MultipleCoils = MultipleCoils;
                MainClasses.MultipleRegisters = MultipleRegisters;
                MainClasses.MultipleCoilsSlave = MultipleCoils;
                MainClasses.MultipleRegistersSlave = MultipleRegisters;
                MainClasses.MultipleAddress = MultipleAddress;

                // ConType receives the transport name, while MainClasses.ConnectionType above
                // receives the Master or Slave text.
                MainClasses.ConType = Connection_ddl.Text;
                if (ConnectionType_ddl.Text == "Master")
                {
                    // As master, 01, 02 and 15 are capped at 2000 items and 03, 04 and 16 at 125;
                    // 2000 and 125 are the Modbus limits for one coil or register read. Only the
                    // upper bound is enforced: 3000 with 03 becomes 125, while 0 stays 0.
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
                        // Single writes are held to at most 1; a typed 0 is kept as 0.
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
                    // As slave, coil and input tables (01, 02) are capped at 20000 entries and
                    // register tables (03, 04) at 10000. A function not listed in the role's
                    // branch, or a role other than Master or Slave, keeps the quantity as typed.
                    if (FunctionCode == "01" || FunctionCode == "02")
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
                    else if (FunctionCode == "03" || FunctionCode == "04")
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
                RowsWriteMode = new string[Quantity];
                // These use the same defaults as the save handler: RTU without a framing choice,
                // IPV4 without an IP version, and HEX unless DEC is checked.
                string Modebit = "";
                if (RB_RTU.Checked)
                {
                    Modebit = "RTU";
                }
                else if (RB_ASCII.Checked)
                {
                    Modebit = "ASCII";
                }
                else
                {
                    Modebit = "RTU";
                }

                string IPV = "";
                if (RB_IPV4.Checked)
                {
                    IPV = "IPV4";
                }
                else if (RB_IPV6.Checked)
                {
                    IPV = "IPV6";
                }
                else
                {
                    IPV = "IPV4";
                }

                string Mode = string.Empty;
                if (RB_DEC.Checked)
                {
                    Mode = "DEC";
                }
                else
                {
                    Mode = "HEX";
                }

                string connectionResult = string.Empty;
                // Only the exact text "Serial Port" takes this path. Every other transport,
                // including the UDP and RTU/ASCII-over-IP ones, goes through the TCP calls in the
                // else branch.
                if (Connection_ddl.Text == "Serial Port")
                {
                    MainClasses.SerialPortName = COM_Name_ddl.Text;
                    // The disconnect runs twice and only the second result is checked. Everything
                    // below in this branch runs only when that result is "Disconnected"; otherwise
                    // the grid and the run flags keep their earlier state.
                    MainClasses.DisonnectToClientSerial();
                    connectionResult = MainClasses.DisonnectToClientSerial();
                    if (connectionResult == "Disconnected")
                    {
                        // The status strip shows the Tx and Err counters, slave ID, function code
                        // and scan rate. The connection label turns red before the reconnect is
                        // tried.
                        ALBETRAStripStatusLabel.Text = "Tx = " + Tx.ToString() + " ; Err = " + Err.ToString() + " ; ID = " + SlaveID_txt.Text + " ; F = " + Functions_R_W_Definition.Text.Substring(0, 2) + " ; SR = " + ScanRate_txt.Text + "ms";
                        ALBETRAStripStatusConLabel.Text = "Disonnected";
                        ALBETRAStripStatusConLabel.ForeColor = System.Drawing.Color.Red;
                        ALBETRAConDataStripStatusLabel.Text = " ";

                        // Network and serial values are parsed whatever the transport. An empty or
                        // non-numeric port, connect timeout, baud rate, data bits or stop bits
                        // throws even on a serial link, after the status strip already shows
                        // disconnected.
                        MainClasses.IPAddress = IP_Address_txt.Text;
                        MainClasses.Port = int.Parse(Server_Port_txt.Text);
                        MainClasses.SerialPortName = COM_Name_ddl.Text;
                        MainClasses.ConnectTimeout = int.Parse(Connect_Timeout_txt.Text);
                        MainClasses.IPV = IPV;

                        MainClasses.BaudRate = int.Parse(Baud_Rate_ddl.Text);
                        MainClasses.DataBit = int.Parse(Data_Bits_ddl.Text);
                        MainClasses.StopBit = int.Parse(Stop_Bits_ddl.Text);
                        MainClasses.Parity = Parity_ddl.Text;
                        MainClasses.Mode = Modebit;

                        MainClasses.ResponseTimeout = int.Parse(ResponseTimeout_txt.Text);
                        MainClasses.DelayBetweenPolls = int.Parse(Delay_Between_Polls_txt.Text);


                        MainClasses.SlaveID = int.Parse(SlaveID_txt.Text);
                        MainClasses.Function = Functions_R_W_Definition.Text.Substring(0, 2);
                        // This is the Address field already parsed above; the TCP branch parses
                        // the same text box again.
                        MainClasses.Address = Address;


                        MainClasses.ModeFormat = Mode;
                        MainClasses.DataFormat = GeneralFormat_ddl.Text;
                        MainClasses.Quantity = Quantity;
                        // If the type is neither Master nor Slave, connectionResult stays
                        // "Disconnected" and no connection or grid rebuild happens.
                        if (ConnectionType_ddl.Text == "Master")
                        {
                            connectionResult = MainClasses.ConnectToClientSerial();
                        }
                        else if (ConnectionType_ddl.Text == "Slave")
                        {
                            connectionResult = MainClasses.ConnectToServerSerial();
                        }

                        // On success the data label shows the line as
                        // COM:baud-databits-parity-stopbits; e.g. COM1, 9600, 8, None, 1 gives
                        // "COM1:9600-8-None-1". The button then reads Disconnect.
                        if (connectionResult == "Connected")
                        {
                            ALBETRAStripStatusLabel.Text = "Tx = " + Tx.ToString() + " ; Err = " + Err.ToString() + " ; ID = " + SlaveID_txt.Text + " ; F = " + Functions_R_W_Definition.Text.Substring(0, 2) + " ; SR = " + ScanRate_txt.Text + "ms";
                            ALBETRAStripStatusConLabel.Text = "Connected";
                            ALBETRAStripStatusConLabel.ForeColor = System.Drawing.Color.Green;
                            ALBETRAConDataStripStatusLabel.Text = COM_Name_ddl.Text + ":" + Baud_Rate_ddl.Text + "-" + Data_Bits_ddl.Text + "-" + Parity_ddl.Text + "-" + Stop_Bits_ddl.Text;
                            btn_Start_Stop.Text = "Disconnect";

                            if (ConnectionType_ddl.Text == "Master")
                            {

                                // For reads (01 to 04) the grid gets one row per item, counting up
                                // from Address. Address 100 with Quantity 3 gives rows 100, 101
                                // and 102 with headers 1, 2 and 3.
                                if (FunctionCode == "01" || FunctionCode == "02" || FunctionCode == "03" || FunctionCode == "04")
                                {
                                    int rowAddress = Address;
                                    MonitoringGridView.Rows.Clear();
                                    for (int i = 0; i < Quantity; i++)
                                    {
                                        MonitoringGridView.Rows.Add(rowAddress, "", "Signed", "", "", "Write", "", "False");
                                        MonitoringGridView.Rows[i].HeaderCell.Value = string.Format("{0}", MonitoringGridView.Rows[i].Index + 1);
                                        rowAddress = (rowAddress + 1);
                                    }
                                    // With auto-update checked only IsRunRead is set, and the
                                    // thread start after the branches uses it.
                                    if (CB_Auto_Update_Mon.Checked)
                                    {
                                        IsRunRead = true;
                                        IsRunWrite = false;
                                    }
                                    else
                                    {
                                        IsRunRead = false;
                                        IsRunWrite = false;
                                        // ReadCycleOnce is called directly inside this click
                                        // handler, so the form waits until it returns.
                                        ReadCycleOnce();
                                    }
                                }
                                else if (FunctionCode == "05" || FunctionCode == "06")
                                {
                                    // Single writes always get exactly one row at Address,
                                    // whatever Quantity is, even 0.
                                    int rowAddress = Address;
                                    MonitoringGridView.Rows.Clear();
                                    MonitoringGridView.Rows.Add(rowAddress, "", "Signed", "", "", "Write", "", "False");
                                    MonitoringGridView.Rows[0].HeaderCell.Value = string.Format("{0}", MonitoringGridView.Rows[0].Index + 1);
                                    rowAddress = (rowAddress + 1);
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
                                else if (FunctionCode == "15" || FunctionCode == "16")
                                {
                                    // Multiple writes build one row per item, like reads, but
                                    // choose the write loop or a single write cycle.
                                    int rowAddress = Address;
                                    MonitoringGridView.Rows.Clear();
                                    for (int i = 0; i < Quantity; i++)
                                    {
                                        MonitoringGridView.Rows.Add(rowAddress, "", "Signed", "", "", "Write", "", "False");
                                        MonitoringGridView.Rows[i].HeaderCell.Value = string.Format("{0}", MonitoringGridView.Rows[i].Index + 1);
                                        rowAddress = (rowAddress + 1);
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
                                // Function codes outside these three groups skip the grid rebuild
                                // and leave the run flags unchanged, but this message is still
                                // written.
                                WriteToConsole("Apply settings in modbus");

                            }
                            else if (ConnectionType_ddl.Text == "Slave")
                            {
                                // As slave, each row starts with "0" in its fourth and fifth
                                // cells, and its address goes into MultipleAddress. That array was
                                // sized from the uncapped quantity, which is never smaller than
                                // Quantity, so the index stays in range. Slaves always read,
                                // either as a loop or once.
                                int rowAddress = Address;
                                MonitoringGridView.Rows.Clear();
                                for (int i = 0; i < Quantity; i++)
                                {
                                    MonitoringGridView.Rows.Add(rowAddress, "", "Signed", "0", "0", "Write", "", "False");
                                    MultipleAddress[i] = rowAddress;
                                    MonitoringGridView.Rows[i].HeaderCell.Value = string.Format("{0}", MonitoringGridView.Rows[i].Index + 1);
                                    rowAddress = (rowAddress + 1);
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
                        }
                    }

                }
                else
                {
                    // IP address and port are handed to MainClasses before the disconnect and
                    // again after it. As in the serial branch, the disconnect runs twice and only
                    // the second result is checked.
                    MainClasses.IPAddress = IP_Address_txt.Text;
                    MainClasses.Port = int.Parse(Server_Port_txt.Text);
                    MainClasses.DisonnectToClientTCP();
                    connectionResult = MainClasses.DisonnectToClientTCP();
                    if (connectionResult == "Disconnected")
                    {
                        ALBETRAStripStatusLabel.Text = "Tx = " + Tx.ToString() + " ; Err = " + Err.ToString() + " ; ID = " + SlaveID_txt.Text + " ; F = " + Functions_R_W_Definition.Text.Substring(0, 2) + " ; SR = " + ScanRate_txt.Text + "ms";
                        ALBETRAStripStatusConLabel.Text = "Disonnected";
                        ALBETRAStripStatusConLabel.ForeColor = System.Drawing.Color.Red;
                        ALBETRAConDataStripStatusLabel.Text = " ";

                        MainClasses.IPAddress = IP_Address_txt.Text;
                        MainClasses.Port = int.Parse(Server_Port_txt.Text);
                        MainClasses.SerialPortName = COM_Name_ddl.Text;
                        MainClasses.ConnectTimeout = int.Parse(Connect_Timeout_txt.Text);
                        MainClasses.IPV = IPV;

                        MainClasses.BaudRate = int.Parse(Baud_Rate_ddl.Text);
                        MainClasses.DataBit = int.Parse(Data_Bits_ddl.Text);
                        MainClasses.StopBit = int.Parse(Stop_Bits_ddl.Text);
                        MainClasses.Parity = Parity_ddl.Text;
                        MainClasses.Mode = Modebit;

                        MainClasses.ResponseTimeout = int.Parse(ResponseTimeout_txt.Text);
                        MainClasses.DelayBetweenPolls = int.Parse(Delay_Between_Polls_txt.Text);


                        MainClasses.SlaveID = int.Parse(SlaveID_txt.Text);
                        MainClasses.Function = Functions_R_W_Definition.Text.Substring(0, 2);
                        // Parsing the text box again gives the same value as the Address field set
                        // above.
                        MainClasses.Address = int.Parse(Address_RW_txt.Text);
                        MainClasses.Quantity = Quantity;

                        MainClasses.ModeFormat = Mode;
                        MainClasses.DataFormat = GeneralFormat_ddl.Text;
                        // Master connects as a TCP client and Slave as a TCP server. Any other
                        // role leaves the result at "Disconnected", so the grid and flags are
                        // untouched.
                        if (ConnectionType_ddl.Text == "Master")
                        {
                            connectionResult = MainClasses.ConnectToClientTCP();
                        }
                        else if (ConnectionType_ddl.Text == "Slave")
                        {
                            connectionResult = MainClasses.ConnectToServerTCP();
                        }
                        if (connectionResult == "Connected")
                        {
                            ALBETRAStripStatusLabel.Text = "Tx = " + Tx.ToString() + " ; Err = " + Err.ToString() + " ; ID = " + SlaveID_txt.Text + " ; F = " + Functions_R_W_Definition.Text.Substring(0, 2) + " ; SR = " + ScanRate_txt.Text + "ms";
                            ALBETRAStripStatusConLabel.Text = "Connected";
                            ALBETRAStripStatusConLabel.ForeColor = System.Drawing.Color.Green;
                            // The data label shows the address and port joined by a comma.
                            ALBETRAConDataStripStatusLabel.Text = IP_Address_txt.Text + "," + Server_Port_txt.Text;
                            btn_Start_Stop.Text = "Disconnect";

                            if (ConnectionType_ddl.Text == "Master")
                            {
                                // The grid rebuild and run choice below match the serial branch
                                // case for case.
                                if (FunctionCode == "01" || FunctionCode == "02" || FunctionCode == "03" || FunctionCode == "04")
                                {
                                    int rowAddress = Address;
                                    MonitoringGridView.Rows.Clear();
                                    for (int i = 0; i < Quantity; i++)
                                    {
                                        MonitoringGridView.Rows.Add(rowAddress, "", "Signed", "", "", "Write", "", "False");
                                        MonitoringGridView.Rows[i].HeaderCell.Value = string.Format("{0}", MonitoringGridView.Rows[i].Index + 1);
                                        rowAddress = (rowAddress + 1);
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
                                else if (FunctionCode == "05" || FunctionCode == "06")
                                {
                                    int rowAddress = Address;
                                    MonitoringGridView.Rows.Clear();
                                    MonitoringGridView.Rows.Add(rowAddress, "", "Signed", "", "", "Write", "", "False");
                                    MonitoringGridView.Rows[0].HeaderCell.Value = string.Format("{0}", MonitoringGridView.Rows[0].Index + 1);
                                    rowAddress = (rowAddress + 1);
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
                                else if (FunctionCode == "15" || FunctionCode == "16")
                                {
                                    int rowAddress = Address;
                                    MonitoringGridView.Rows.Clear();
                                    for (int i = 0; i < Quantity; i++)
                                    {
                                        MonitoringGridView.Rows.Add(rowAddress, "", "Signed", "", "", "Write", "", "False");
                                        MonitoringGridView.Rows[i].HeaderCell.Value = string.Format("{0}", MonitoringGridView.Rows[i].Index + 1);
                                        rowAddress = (rowAddress + 1);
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
                                WriteToConsole("Apply settings in modbus");

                            }
                            else if (ConnectionType_ddl.Text == "Slave")
                            {
                                int rowAddress = Address;
                                MonitoringGridView.Rows.Clear();
                                for (int i = 0; i < Quantity; i++)
                                {
                                    MonitoringGridView.Rows.Add(rowAddress, "", "Signed", "0", "0", "Write", "", "False");
                                    MultipleAddress[i] = rowAddress;
                                    MonitoringGridView.Rows[i].HeaderCell.Value = string.Format("{0}", MonitoringGridView.Rows[i].Index + 1);
                                    rowAddress = (rowAddress + 1);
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
                        }
                    }

                    // This runs whenever the TCP branch finishes, connected or not, so a connected
                    // master writes the message twice.
                    WriteToConsole("Apply settings in modbus");
                }

                // A thread starts only if its Running flag is clear, so applying again while a
                // loop of that kind is active starts no second thread.
                if (IsRunRead && !ReadThreadRunning)
                {
                    // Read and write loops are exclusive: the other loop, still flagged as running,
                    // ends after its current cycle and then clears its own flag.
                    ReadThreadRunning = true;
                    Thread threadR = new Thread(ReadThread);
                    // As background threads, these loops don't keep the process alive once the
                    // application's foreground threads have ended.
                    threadR.IsBackground = true;
                    threadR.Start();
                }
                else if (IsRunWrite && !WriteThreadRunning)
                {
                    WriteThreadRunning = true;
                    Thread threadW = new Thread(WriteThread);
                    threadW.IsBackground = true;
                    threadW.Start();
                }
                // Removing the handler first keeps one subscription across repeated applies.
                RWCycle.Tick -= new EventHandler(SetSatus);
                RWCycle.Tick += new EventHandler(SetSatus);
                // The timer runs at the scan rate and starts even when the connection failed. A
                // value below 1 is rejected when assigned as a Windows Forms timer interval, and
                // that ends in the catch.
                RWCycle.Interval = ScanRate;
                RWCycle.Start();

            }
            catch (Exception ex)
            {
                // Both loops and the timer are stopped. A running loop clears its own flag when
                // it ends, so the checks above can start a new one later.
                IsRunRead = false;
                IsRunWrite = false;
                RWCycle.Stop();
                // The exception is only logged, with a timestamp and the ButtonApplyRW tag. Fields
                // and MainClasses values assigned before the failure keep their new values.
                MainClasses.AlarmsLogTofile(DateTime.Now.ToString() + " : ButtonApplyRW // " + ex.Message);
            }
        }

        /// <summary>
        /// Runs one read cycle by calling ReadCycleOnce, with no flags or timer changes.
        /// </summary>
        private void ReadCycle()
        {
            ReadCycleOnce();
        }
    }
}
