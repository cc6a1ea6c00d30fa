/*
 * Reads the connection and polling settings from the form's controls into MainClasses, caps the
 * requested quantity by function code and connection type, fills the monitoring grid with one row
 * per address, and then either runs a single read or write cycle or starts a background worker
 * together with the RWCycle timer. The filled grid is the source for two loggers: a timer that
 * appends its rows to a daily CSV file and rolls over to a numbered file past 500 KB, and a
 * background thread that inserts the flagged rows into a MySQL or SQLite table. Database logging
 * depends on CheckTables running first, because it sets TableCheckResult, TableName, LogTimeDB and
 * ConnectionString, which StartLogDB and LogToDBThread then read. The loops are stopped through
 * the shared flags IsRunRead, IsRunWrite, IsLogToFile and IsLogToDB rather than by aborting
 * threads or timers directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using System.Data.SQLite;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using BelteLor;

namespace RalriTor
{
    public partial class MainForm : Form
    {

        #region
        /// <summary>
        /// Every box parsed here must hold an integer. A failed parse jumps to the catch, which
        /// clears both run flags and stops the timer, but settings already copied into MainClasses
        /// before the failing line keep their new values.
        /// </summary>
        private void StartReadWrite()
        {
            try
            {
                MainClasses.ConnectionType = ConnectionType_ddl.Text;
                Quantity = int.Parse(Quantity_txt.Text);
                // These arrays are sized from the uncapped text in Quantity_txt, before the caps
                // below are applied. Example: typing 3000 with function 01 on a master gives
                // arrays of 3000 while Quantity is later capped to 2000. Because the caps only
                // lower the count, the capped Quantity never exceeds the array length. A negative
                // count throws and lands in the catch.
                MultipleCoils = new bool[Quantity];
                MultipleRegisters = new int[Quantity];
                MultipleAddress = new int[Quantity];
                MainClasses.MultipleCoils = MultipleCoils;
                MainClasses.MultipleRegisters = MultipleRegisters;
                MainClasses.MultipleCoilsSlave = MultipleCoils;
                MainClasses.MultipleRegistersSlave = MultipleRegisters;
                MainClasses.MultipleAddress = MultipleAddress;
                MainClasses.ConType = Connection_ddl.Text;
                //RB_RTU - RB_ASCII
                string Mode = "";
                // When neither RTU nor ASCII is checked, the mode falls back to RTU.
                if (RB_RTU.Checked)
                {
                    Mode = "RTU";
                }
                else if (RB_ASCII.Checked)
                {
                    Mode = "ASCII";
                }
                else
                {
                    Mode = "RTU";
                }

                //RB_IPV4 - RB_IPV6

                string IPV = "";
                // When neither radio is checked, the address family falls back to IPV4.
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

                //modeFormat

                string modeFormat = string.Empty;
                // Any state other than DEC being checked, including none, gives HEX.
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
                Address = Int32.Parse(Address_RW_txt.Text);
                Quantity = Int32.Parse(Quantity_txt.Text);
                DataFormat = GeneralFormat_ddl.Text;
                ScanRate = Int32.Parse(ScanRate_txt.Text);

                // Addr is the running address that numbers the grid rows. It starts at the parsed
                // start address and goes up by one per row.
                Int32 Addr = Address;
                // The function code is the first two characters of the selected item, so each list
                // entry must begin with a two-digit code such as "03". Shorter text makes
                // Substring throw, which ends in the catch.
                string Func = Functions_R_W_Definition.Text.Substring(0, 2);
                // Master caps are 2000 for the bit functions 01, 02 and 15, 125 for the register
                // functions 03, 04 and 16, and 1 for the single writes 05 and 06. Example: 300
                // typed with "03" selected gives Quantity 125. Any other code keeps the parsed
                // value unchanged.
                if (ConnectionType_ddl.Text == "Master")
                {
                    if (Func == "01" || Func == "02" || Func == "15")
                    {
                        //coil and discrete inputs
                        Quantity = int.Parse(Quantity_txt.Text);
                        if (Quantity > 2000)
                        {
                            Quantity = 2000;
                        }
                        else
                        {
                            Quantity = Int32.Parse(Quantity_txt.Text);
                        }
                    }
                    else if (Func == "03" || Func == "04" || Func == "16")
                    {
                        //holding and input
                        Quantity = int.Parse(Quantity_txt.Text);
                        if (Quantity > 125)
                        {
                            Quantity = 125;
                        }
                        else
                        {
                            Quantity = Int32.Parse(Quantity_txt.Text);
                        }
                    }
                    else if (Func == "05" || Func == "06")
                    {
                        Quantity = int.Parse(Quantity_txt.Text);
                        if (Quantity > 1)
                        {
                            Quantity = 1;
                        }
                        else
                        {
                            Quantity = Int32.Parse(Quantity_txt.Text);
                        }
                    }
                }
                else if (ConnectionType_ddl.Text == "Slave")
                {
                    // Slave caps are larger: 20000 for functions 01 and 02, and 10000 for 03 and
                    // 04. Other codes on a slave keep the typed quantity.
                    if (Func == "01" || Func == "02")
                    {
                        //coil and discrete inputs
                        Quantity = int.Parse(Quantity_txt.Text);
                        if (Quantity > (2000 * 10))
                        {
                            Quantity = (2000 * 10);
                        }
                        else
                        {
                            Quantity = Int32.Parse(Quantity_txt.Text);
                        }
                    }
                    else if (Func == "03" || Func == "04")
                    {
                        //holding and input
                        Quantity = int.Parse(Quantity_txt.Text);
                        if (Quantity > (125 * 80))
                        {
                            Quantity = (125 * 80);
                        }
                        else
                        {
                            Quantity = Int32.Parse(Quantity_txt.Text);
                        }
                    }
                }
                // The write loops run over RowsWriteMode, so it holds the capped Quantity rows.
                RowsWriteMode = new string[Quantity];

                #region
                // Address is parsed again from the same box, so it equals the Address field set
                // above. Quantity, however, is the capped value, not the typed one.
                MainClasses.IPAddress = IP_Address_txt.Text;
                MainClasses.Port = Int32.Parse(Server_Port_txt.Text);

                MainClasses.SerialPortName = COM_Name_ddl.Text;
                MainClasses.ConnectTimeout = Int32.Parse(Connect_Timeout_txt.Text);
                MainClasses.IPV = IPV;

                MainClasses.BaudRate = Int32.Parse(Baud_Rate_ddl.Text);
                MainClasses.DataBit = Int32.Parse(Data_Bits_ddl.Text);
                MainClasses.StopBit = Int32.Parse(Stop_Bits_ddl.Text);

                MainClasses.Parity = Parity_ddl.Text;
                MainClasses.Mode = Mode;

                MainClasses.ResponseTimeout = Int32.Parse(ResponseTimeout_txt.Text);
                MainClasses.DelayBetweenPolls = Int32.Parse(Delay_Between_Polls_txt.Text);

                MainClasses.SlaveID = Int32.Parse(SlaveID_txt.Text);
                // This is the same two-character code held in Func.
                MainClasses.Function = Functions_R_W_Definition.Text.Substring(0, 2);
                MainClasses.Address = Int32.Parse(Address_RW_txt.Text);

                MainClasses.Quantity = Quantity;
                MainClasses.ModeFormat = modeFormat;

                MainClasses.DataFormat = GeneralFormat_ddl.Text;
                #endregion

                // A connection type other than Master or Slave leaves the grid untouched and
                // starts no cycle, but the timer below is still started.
                if (ConnectionType_ddl.Text == "Master")
                {
                    // Each row holds, in order: address, empty name, "Signed" format, empty raw
                    // value, empty value, "Write" mode, empty write value and a "False" log flag.
                    // This matches the CSV header order, and cell 7 is the flag that StartLogDB
                    // checks. Example: Address 100 and Quantity 3 give rows 100, 101 and 102 with
                    // headers 1, 2 and 3.
                    if (Func == "01" || Func == "02" || Func == "03" || Func == "04")
                    {
                        MonitoringGridView.Rows.Clear();
                        for (int i = 0; i < Quantity; i++)
                        {
                            MonitoringGridView.Rows.Add(Addr, "", "Signed", "", "", "Write", "", "False");
                            this.MonitoringGridView.Rows[i].HeaderCell.Value = string.Format("{0}", this.MonitoringGridView.Rows[i].Index + 1);
                            Addr = Addr + 1;
                        }
                        // With auto update checked, only the flag is set and the worker is started
                        // below. Unchecked, a single ReadCycleOnce runs on the UI thread and no
                        // worker is started.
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
                    else if (Func == "05" || Func == "06")
                    {
                        // The single-write functions get exactly one row, which matches their cap
                        // of 1.
                        MonitoringGridView.Rows.Clear();
                        MonitoringGridView.Rows.Add(Addr, "", "Signed", "", "", "Write", "", "False");
                        this.MonitoringGridView.Rows[0].HeaderCell.Value = string.Format("{0}", this.MonitoringGridView.Rows[0].Index + 1);
                        Addr = Addr + 1;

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
                    else if (Func == "15" || Func == "16")
                    {
                        // The multi-write functions fill rows in the same way as the reads but
                        // take the write path.
                        MonitoringGridView.Rows.Clear();
                        for (int i = 0; i < Quantity; i++)
                        {
                            MonitoringGridView.Rows.Add(Addr, "", "Signed", "", "", "Write", "", "False");
                            this.MonitoringGridView.Rows[i].HeaderCell.Value = string.Format("{0}", this.MonitoringGridView.Rows[i].Index + 1);
                            Addr = Addr + 1;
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
                    // On a slave, the grid is filled for every function code. Each row's address
                    // is also stored in MultipleAddress, whose length is never smaller than the
                    // capped Quantity.
                    MonitoringGridView.Rows.Clear();
                    for (int i = 0; i < Quantity; i++)
                    {
                        MonitoringGridView.Rows.Add(Addr, "", "Signed", "", "", "Write", "", "False");
                        MultipleAddress[i] = Addr;
                        this.MonitoringGridView.Rows[i].HeaderCell.Value = string.Format("{0}", this.MonitoringGridView.Rows[i].Index + 1);
                        Addr = Addr + 1;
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




                // Only one worker is started. A worker of the other kind ends after its current
                // cycle and clears its own running flag.
                if (IsRunRead && !ReadThreadRunning)
                {
                    // The running flag is set before the thread starts, so a second click before
                    // the thread gets scheduled cannot start another reader.
                    ReadThreadRunning = true;
                    Thread RThread = new Thread(ReadThread);
                    RThread.IsBackground = true;
                    RThread.Start();
                }

                else if (IsRunWrite && !WriteThreadRunning)
                {
                    WriteThreadRunning = true;
                    Thread WThread = new Thread(WriteThread);
                    WThread.IsBackground = true;
                    WThread.Start();
                }

                // Removing the handler first keeps one subscription across repeated connects.
                RWCycle.Tick -= new EventHandler(SetSatus);
                RWCycle.Tick += new EventHandler(SetSatus);
                // The Windows Forms timer rejects an interval below 1, so a ScanRate of 0 or less
                // throws here and ends in the catch.
                RWCycle.Interval = ScanRate;
                RWCycle.Start();
            }
            catch (Exception ex)
            {
                IsRunRead = false;
                IsRunWrite = false;
                // As in StopReadWrite, the timer is stopped and a running worker clears its own
                // flag when it ends.
                RWCycle.Stop();

                MainClasses.AlarmsLogTofile(DateTime.Now.ToString() + " : ReadWrite // " + ex.Message);
            }
        }
        /// <summary>
        /// Clearing the two flags and stopping the timer is all this does. The grid rows and the
        /// MainClasses settings are kept as they are.
        /// </summary>
        private void StopReadWrite()
        {
            IsRunRead = false;
            IsRunWrite = false;
            // A running worker ends after its current cycle and clears its own flag, so the next
            // StartReadWrite can start either kind again.
            RWCycle.Stop();
            WriteToConsole("Stop Read / Write");
        }
        /// <summary>
        /// Cancelling the dialog or choosing an empty path does not keep the earlier choice; it
        /// resets LogFolder to AppDirectory.
        /// </summary>
        private void btn_SelectLocation_Click(object sender, EventArgs e)
        {
            try
            {
                using (FolderBrowserDialog fbd = new FolderBrowserDialog())
                {
                    DialogResult result = fbd.ShowDialog();

                    if (result == DialogResult.OK && !string.IsNullOrWhiteSpace(fbd.SelectedPath))
                    {
                        // folders receives the subdirectories of the chosen path; the log path
                        // below uses only the path itself.
                        folders = Directory.GetDirectories(fbd.SelectedPath);
                        LogFolder = fbd.SelectedPath;

                        BrowserLogFolder_txt.Text = LogFolder;
                    }
                    else
                    {
                        LogFolder = AppDirectory;
                        BrowserLogFolder_txt.Text = AppDirectory;
                    }
                }
            }
            catch (Exception ex)
            {
                MainClasses.AlarmsLogTofile(DateTime.Now.ToString() + " : btn_SelectLocation // " + ex.Message);
            }
        }
        private void btn_StartStop_Log_Click(object sender, EventArgs e)
        {
            try
            {
                // The folder in the box, typed or chosen with "...", is the one every log file
                // goes to, here and in AppendToCsv.
                LogFolder = BrowserLogFolder_txt.Text;
                // All log files go into an ALBETRA2001Log subfolder of LogFolder, which is created
                // when missing.
                string FilePath = LogFolder + "\\ALBETRA2001Log";
                if (!Directory.Exists(FilePath)) Directory.CreateDirectory(FilePath);

                // This format puts a space on each side of every dash and one after the day. The
                // same text is the prefix used to match every file of the day, both here and in
                // AppendToCsv, so the two formats must stay identical.
                string Date = DateTime.Now.ToString("yyyy - MM - dd ");
                string name = FilePath + "\\" + Date + ".csv";

                string cName = "\"Address\"; \"Name\";  \"Format\"; \"Raw Value\"; \"Value\"; \"Write Mode\"; \"Write Value\";";

                string content = "";
                content = content + cName + Environment.NewLine;

                DirectoryInfo dir = new DirectoryInfo(FilePath);
                // The pattern matches the base file of the day and its numbered followers such as
                // "-2.csv".
                FileInfo[] Files = dir.GetFiles(Date + "*");
                // The first file of the day is created with only the header line.
                if (Files.Length == 0)
                {
                    string firstFile = LogFolder + "\\ALBETRA2001Log";
                    firstFile = firstFile + "\\" + Date + ".csv";
                    File.WriteAllText(firstFile, content);
                    FileName = firstFile;
                    IsLogToFile = true;
                }

                Files = dir.GetFiles(Date + "*");
                // The newest file of the day, by creation time, is the one logging continues in.
                // Files is never empty at this point, because the base file was created just above
                // if it was missing.
                FileInfo lastFile = Files.OrderByDescending(f => f.CreationTime).First();
                name = lastFile.ToString();
                if (!File.Exists(name))
                {
                    File.WriteAllText(name, content);
                }

                LogFile = name;
                FileInfo logFileInfo = new FileInfo(name);
                long fileSize = logFileInfo.Length;
                // A log interval under 500 ms is raised to 500, and the box is updated to show it.
                LogTime = Int32.Parse(LogTime_txt.Text);
                if (LogTime < 500)
                {
                    LogTime_txt.Text = "500";
                    LogTime = 500;
                }
                else
                {
                    LogTime = Int32.Parse(LogTime_txt.Text);
                }
                // The button caption decides the direction. "Start" continues in the newest file
                // while it is below 500 * 1024 = 512000 bytes, and otherwise opens a new numbered
                // file.
                if (btn_StartStop_Log.Text == "Start")
                {
                    if (fileSize < 500 * 1024)
                    {
                        btn_StartStop_Log.Text = "Stop";
                        FileName = name;
                        IsLogToFile = true;
                    }
                    else
                    {
                        logFileInfo = new FileInfo(lastFile.ToString());
                        fileSize = logFileInfo.Length;
                        if (fileSize < 500 * 1024)
                        {
                            btn_StartStop_Log.Text = "Stop";
                            FileName = lastFile.ToString();
                            IsLogToFile = true;
                        }
                        else
                        {
                            // The new file gets its number from today's file count. Example: with
                            // the base file and "-2.csv" present there are two files, so the new
                            // file is "-3.csv", written with the header.
                            int fileNumber = 0;
                            string NewFilePath = LogFolder + "\\ALBETRA2001Log";
                            dir = new DirectoryInfo(NewFilePath);
                            Files = dir.GetFiles(Date + "*");
                            // The next number is one more than today's file count. Example: with
                            // only the base file present, fileNumber = 2 and the new file is
                            // "-2.csv".
                            fileNumber = Files.Length + 1;
                            NewFilePath = NewFilePath + "\\" + Date + "-" + fileNumber.ToString() + ".csv";
                            File.WriteAllText(NewFilePath, content);
                            btn_StartStop_Log.Text = "Stop";
                            FileName = NewFilePath;
                            IsLogToFile = true;
                        }
                    }
                    WriteToConsole("Start log data to file ");
                }
                else if (btn_StartStop_Log.Text == "Stop")
                {
                    // Stopping only clears the flag and the caption. The timer is stopped further
                    // down.
                    IsLogToFile = false;
                    btn_StartStop_Log.Text = "Start";
                    WriteToConsole("Stop log data to file ");
                }
                if (IsLogToFile)
                {
                    // The timer drives AppendToCsv every LogTime milliseconds while logging is on.
                    // The handler is removed before it is added, so it is attached once however
                    // often logging is started.
                    LogToFile.Tick -= new EventHandler(AppendToCsv);
                    LogToFile.Tick += new EventHandler(AppendToCsv);
                    LogToFile.Interval = LogTime;
                    LogToFile.Start();
                }
                else
                {
                    LogToFile.Stop();
                }

            }
            catch (Exception ex)
            {
                MainClasses.AlarmsLogTofile(DateTime.Now.ToString() + " : btn_StartStop_Log // " + ex.Message);
            }
        }
        /// <summary>
        /// This runs on the UI thread from the LogToFile timer, so it reads the grid directly. Each
        /// call writes the first seven cells (0 to 6) of every row, each followed by ";", one line
        /// per row, and an empty line after the batch. A cell with a null Value makes ToString
        /// throw, and the whole batch is then logged as an error instead of written.
        /// </summary>
        private void AppendToCsv(object sender, EventArgs e)
        {
            try
            {
                // The date and the header are rebuilt on each tick, so a rollover after midnight
                // matches files by the new day's prefix.
                string Date = DateTime.Now.ToString("yyyy - MM - dd ");
                string cName = "\"Address\"; \"Name\";  \"Format\"; \"Raw Value\"; \"Value\"; \"Write Mode\"; \"Write Value\";";

                string content = "";
                content = content + cName + Environment.NewLine;

                FileInfo logFileInfo = new FileInfo(FileName);
                long fileSize = logFileInfo.Length;
                // One line per grid row. This local count leaves the form's Quantity, which the
                // polling uses, untouched.
                int Quantity = MonitoringGridView.Rows.Count;
                // Rows are appended to FileName as long as it stays below 512000 bytes. Size is
                // checked before writing, so one batch may take the file past the limit.
                if (fileSize < 500 * 1024)
                {
                    string toLog = "";
                    for (int Row = 0; Row < Quantity; Row++)
                    {

                        for (int Col = 0; Col <= 6; Col++)
                        {
                            toLog = toLog + MonitoringGridView.Rows[Row].Cells[Col].Value.ToString() + ";";
                        }
                        toLog = toLog + Environment.NewLine;

                    }
                    File.AppendAllText(FileName, toLog + Environment.NewLine);
                }
                else
                {
                    // The flag is cleared while the new file is created and set again afterwards.
                    // The number is today's file count plus one, as in btn_StartStop_Log_Click.
                    IsLogToFile = false;
                    int fileNumber = 0;
                    string FilePath = LogFolder + "\\ALBETRA2001Log";
                    DirectoryInfo dir = new DirectoryInfo(FilePath);
                    FileInfo[] Files = dir.GetFiles(Date + "*");
                    fileNumber = Files.Length + 1;
                    FilePath = FilePath + "\\" + Date + "-" + fileNumber.ToString() + ".csv";
                    // The header text already ends in a newline, so the new file starts with the
                    // header followed by an empty line.
                    var header = content + Environment.NewLine;
                    File.WriteAllText(FilePath, header);
                    FileName = FilePath;



                    string toLog = "";
                    for (int Row = 0; Row < Quantity; Row++)
                    {

                        for (int Col = 0; Col <= 6; Col++)
                        {
                            toLog = toLog + MonitoringGridView.Rows[Row].Cells[Col].Value.ToString() + ";";
                        }
                        toLog = toLog + Environment.NewLine;

                    }
                    // The batch that triggered the rollover is written to the new file, so no tick
                    // is lost.
                    System.IO.File.AppendAllText(FileName, toLog + Environment.NewLine);
                    IsLogToFile = true;
                }
            }
            catch (Exception ex)
            {
                MainClasses.AlarmsLogTofile(DateTime.Now.ToString() + " : AppendToCsv // " + ex.Message);
            }
        }
        #endregion
        #region log to DB
        /// <summary>
        /// Wraps a name in backticks and doubles any backtick inside, so the name stays one MySQL
        /// identifier. Example: a`b becomes `a``b`. A null name gives an empty identifier.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "`" + (name ?? "").Replace("`", "``") + "`";
        }
        /// <summary>
        /// Doubles backslashes and single quotes and wraps the result in single quotes, for use as
        /// a SQL string literal. Example: it's becomes 'it''s'. A null value gives ''.
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            return "'" + (value ?? "").Replace("\\", "\\\\").Replace("'", "''") + "'";
        }
        /// <summary>
        /// Tests the connection typed in the box with the chosen provider. A successful open
        /// enables the build, truncate and database-logging buttons; a failure disables them.
        /// </summary>
        private void btn_Test_Con_Click(object sender, EventArgs e)
        {
            try
            {
                string conText = "server=localhost;port=3306;user id=root;password=<password>;";
                // The string is kept as typed, since values such as the password are case
                // sensitive; only the key "database" is found in any case.
                ConnectionString = ConString_txt.Text;
                // The check is case-insensitive on a lowered copy, so "Database=" and "DATABASE="
                // are both found.
                if (ConnectionString.ToLower().Contains("database"))
                {
                    // Example: "server=h;database=mydb;uid=u" splits after "database" into
                    // "=mydb;uid=u", loses its "=" signs to give "mydb;uidu", and the part before
                    // the first ";" gives "mydb".
                    DBName = Regex.Split(ConnectionString, "database", RegexOptions.IgnoreCase)[1].Replace("=", "").Split(new[] { ";" }, StringSplitOptions.None)[0].Trim();

                    // Removing the name after the key leaves "database=;" in the string, so the
                    // test opens the server itself and does not need the schema to exist yet.
                    // The same text elsewhere, in the user or the server name, stays.
                    conText = new Regex("(database[\\s=]*)" + Regex.Escape(DBName), RegexOptions.IgnoreCase).Replace(ConnectionString, "$1", 1);
                }
                else
                {
                    // Without a database key, the schema name defaults to "albetra2001log" and the
                    // string is used as typed.
                    DBName = "albetra2001log";
                    conText = ConnectionString;
                }
                // With neither radio checked, the type falls back to MySQL.
                if (RB_MySql.Checked)
                {
                    DBType = "MySQL";
                }
                else if (RB_SqlLite.Checked)
                {
                    DBType = "SQLite";
                }
                else
                {
                    DBType = "MySQL";
                }
                // Both provider objects are built from the same string whatever the type, but only
                // the one that matches DBType is opened.
                MySqlConnection connection = new MySqlConnection(conText);
                SQLiteConnection sqlliteConnection = new SQLiteConnection(conText);

                if (DBType == "MySQL")
                {
                    // Open throws on failure; that is logged here, so a connection that fails to
                    // open stays closed and ends in the "Not Connect ..." branch below.
                    try { connection.Open(); }
                    catch (Exception ex) { MainClasses.AlarmsLogTofile(DateTime.Now.ToString() + " : btn_Test_Con // " + ex.Message); }
                    if (connection.State == ConnectionState.Open)
                    {
                        IfConnectDB = true;
                    }
                    else
                    {
                        IfConnectDB = false;
                    }
                }
                else if (DBType == "SQLite")
                {
                    try { sqlliteConnection.Open(); }
                    catch (Exception ex) { MainClasses.AlarmsLogTofile(DateTime.Now.ToString() + " : btn_Test_Con // " + ex.Message); }
                    if (sqlliteConnection.State == ConnectionState.Open)
                    {
                        IfConnectDB = true;
                    }
                    else
                    {
                        IfConnectDB = false;
                    }
                }
                // The connections only serve the test and are closed again here.
                connection.Dispose();
                sqlliteConnection.Dispose();


                // Success or failure is shown both in a message box and in the console.
                if (IfConnectDB)
                {
                    MessageBox.Show("Connected ...");

                    btn_Build_DB.Enabled = true;
                    btn_Truncate.Enabled = true;
                    btn_StartStop_LogDB.Enabled = true;
                    WriteToConsole("Connected to " + DBName + " successfully");
                }
                else if (!IfConnectDB)
                {
                    MessageBox.Show("Not Connect ...");

                    btn_Build_DB.Enabled = false;
                    btn_Truncate.Enabled = false;
                    btn_StartStop_LogDB.Enabled = false;
                    WriteToConsole("Connected to " + DBName + " failed");
                }




            }
            catch (Exception ex)
            {
                MainClasses.AlarmsLogTofile(DateTime.Now.ToString() + " : btn_Test_Con // " + ex.Message);
            }
        }
        /// <summary>
        /// CheckTables runs first, so a missing database or table is created before truncation.
        /// TruncateTable runs on ConnectionString, so the unqualified table name resolves in the
        /// database named there.
        /// </summary>
        private void btn_Truncate_Click(object sender, EventArgs e)
        {
            TableCheckResult = CheckTables();
            try
            {
                if (TableCheckResult == "success")
                {
                    TableName = ddl_TableName.Text;
                    albetraGeneral.conText = ConnectionString;
                    string command = "TRUNCATE TABLE " + QuoteIdentifier(TableName) + ";";

                    albetraGeneral.CyvilioExcuteSQL(command);
                    WriteToConsole(TableName + " TRUNCATE Successfully");
                }
                else
                {
                    // On failure, the message shows whatever TableName already held, because the
                    // dropdown is read only on success.
                    WriteToConsole("Can't TRUNCATE Table " + TableName);
                }

            }
            catch (Exception ex)
            {
                MainClasses.AlarmsLogTofile(DateTime.Now.ToString() + " : btn_Truncate // " + ex.Message);
            }
        }
        /// <summary>
        /// "success" only means CheckTables finished without an exception, so "exist" is also
        /// reported right after the tables have just been created.
        /// </summary>
        private void btn_Build_DB_Click(object sender, EventArgs e)
        {
            TableCheckResult = CheckTables();
            try
            {
                if (TableCheckResult == "success")
                {
                    WriteToConsole("Table it's exist");
                }
                else
                {

                    WriteToConsole("Table it's not exist");
                }
            }
            catch (Exception ex)
            {
                MainClasses.AlarmsLogTofile(DateTime.Now.ToString() + " : btn_Build_DB // " + ex.Message);
            }
        }
        private void btn_StartStop_LogDB_Click(object sender, EventArgs e)
        {
            // The table check runs on every click, including Stop, and its result in
            // TableCheckResult is what the logging thread reads.
            TableCheckResult = CheckTables();
            // The caption is the toggle state. Stopping only clears IsLogToDB, and the thread
            // leaves its loop at its next check.
            if (btn_StartStop_LogDB.Text == "Start")
            {
                btn_StartStop_LogDB.Text = "Stop";
                IsLogToDB = true;
            }
            else
            {
                btn_StartStop_LogDB.Text = "Start";
                IsLogToDB = false;
            }

            // If Start is clicked again while the old thread is still sleeping,
            // LogToDBThreadRunning is still true, so no second thread is started. The old loop
            // then sees IsLogToDB true again and keeps going.
            if (IsLogToDB && !LogToDBThreadRunning)
            {
                LogToDBThreadRunning = true;
                Thread DBThread = new Thread(LogToDBThread);
                DBThread.IsBackground = true;
                DBThread.Start();

                WriteToConsole("Start log to DB");
            }
        }
        /// <summary>
        /// Inserts one row per loop, sleeping LogTimeDB milliseconds between rounds. The flag is
        /// checked only before each round, so a stop takes effect after at most one sleep.
        /// </summary>
        private void LogToDBThread()
        {
            while (IsLogToDB)
            {
                // StartLogDB reads the grid, so it runs on the UI thread, where a start of
                // read/write clears and refills the grid; the two cannot interleave. Once the form
                // is closed, Invoke throws and logging ends.
                try { Invoke(new MethodInvoker(StartLogDB)); }
                catch (Exception ex)
                {
                    // Any exception from Invoke ends logging. Exceptions inside StartLogDB are
                    // caught there, so they do not reach this handler.
                    IsLogToDB = false;
                    MainClasses.AlarmsLogTofile(DateTime.Now.ToString() + " : LogToDBThread // " + ex.Message);
                }
                Thread.Sleep(LogTimeDB);
            }
            LogToDBThreadRunning = false;
        }
        /// <summary>
        /// Returns "success" once the database and its three tables exist, having created whatever
        /// was missing; on any exception it returns "faild" and logs the message. It also refreshes
        /// DBName, DBType, TableName, LogTimeDB and ConnectionString from the form.
        /// </summary>
        private string CheckTables()
        {
            string result = "";
            try
            {
                string createTableCommand = "";

                string conText = "server=localhost;port=3306;user id=root;password=<password>;";
                ConnectionString = ConString_txt.Text;
                if (ConnectionString.ToLower().Contains("database"))
                {
                    // Same extraction as in btn_Test_Con_Click: the text after "database", without
                    // its "=" signs, up to the first ";".
                    DBName = Regex.Split(ConnectionString, "database", RegexOptions.IgnoreCase)[1].Replace("=", "").Split(new[] { ";" }, StringSplitOptions.None)[0].Trim();

                    conText = new Regex("(database[\\s=]*)" + Regex.Escape(DBName), RegexOptions.IgnoreCase).Replace(ConnectionString, "$1", 1);
                }
                else
                {
                    DBName = "albetra2001log";
                    conText = ConnectionString;
                }
                if (RB_MySql.Checked)
                {
                    DBType = "MySQL";
                    // albetraGeneral.DbType is set only when a radio is checked. In the fallback
                    // case, DBType becomes "MySQL" but albetraGeneral keeps its previous type.
                    albetraGeneral.DbType = DbTypes.MySQL;
                }
                else if (RB_SqlLite.Checked)
                {
                    DBType = "SQLite";
                    albetraGeneral.DbType = DbTypes.SQLite;
                }
                else
                {
                    DBType = "MySQL";
                }


                // The schema is looked up by name through INFORMATION_SCHEMA, and the same query
                // is sent for both database types.
                string schemaCommand = "SELECT SCHEMA_NAME as 'ProjectName' FROM INFORMATION_SCHEMA.SCHEMATA WHERE SCHEMA_NAME = " + QuoteLiteral(DBName) + ";";

                albetraGeneral.conText = conText;
                QueryResult = new DataTable();
                if (DBType == "MySQL")
                {


                    QueryResult = albetraGeneral.CyvilioReadMyDBtoDatatable(schemaCommand);
                }
                else if (DBType == "SQLite")
                {
                    QueryResult = albetraGeneral.CyvilioReadMyDBtoDatatable(schemaCommand);
                }


                // When no schema row comes back, the database and all three tables are created in
                // one pass, over the connection typed in the box (conText). Each table starts with
                // only id and TimeStamp; value columns are added later, one per logged address.
                if (QueryResult.Rows.Count <= 0)
                {
                    albetraGeneral.conText = conText;
                    schemaCommand = "CREATE DATABASE IF NOT EXISTS " + QuoteIdentifier(DBName) + " DEFAULT CHARACTER SET utf8;";
                    albetraGeneral.AlbetraCreatDataBase(schemaCommand, "", conText);


                    createTableCommand = "CREATE TABLE IF NOT EXISTS " + QuoteIdentifier(DBName) + ".`pmmlog_read` (`id` INT NOT NULL AUTO_INCREMENT,`TimeStamp` DATETIME NULL,PRIMARY KEY (`id`), UNIQUE INDEX `id_UNIQUE` (`id` ASC))ENGINE = InnoDB;";
                    albetraGeneral.AlbetraCreatDataBase(createTableCommand, "", conText);

                    createTableCommand = "CREATE TABLE IF NOT EXISTS " + QuoteIdentifier(DBName) + ".`pmmlog_raw` (`id` INT NOT NULL AUTO_INCREMENT,`TimeStamp` DATETIME NULL,PRIMARY KEY (`id`), UNIQUE INDEX `id_UNIQUE` (`id` ASC))ENGINE = InnoDB;";
                    albetraGeneral.AlbetraCreatDataBase(createTableCommand, "", conText);

                    createTableCommand = "CREATE TABLE IF NOT EXISTS " + QuoteIdentifier(DBName) + ".`pmmlog_write` (`id` INT NOT NULL AUTO_INCREMENT,`TimeStamp` DATETIME NULL,PRIMARY KEY (`id`), UNIQUE INDEX `id_UNIQUE` (`id` ASC))ENGINE = InnoDB;";
                    albetraGeneral.AlbetraCreatDataBase(createTableCommand, "", conText);

                }
                else
                {

                    // When the schema exists, its tables are listed through ConnectionString, and
                    // each of the three tables that is missing is created on its own.
                    albetraGeneral.conText = ConnectionString;
                    schemaCommand = "SELECT table_name as 'Tables' from information_schema.tables where table_schema like " + QuoteLiteral(DBName) + ";";
                    QueryResult = albetraGeneral.CyvilioReadMyDBtoDatatable(schemaCommand);
                    // The first column of each result row holds a table name. Contains is an
                    // exact, case-sensitive match on "pmmlog_raw", "pmmlog_read" and
                    // "pmmlog_write".
                    string[] AllTables = new string[QueryResult.Rows.Count];
                    for (int i = 0; i < QueryResult.Rows.Count; i++)
                    {
                        AllTables[i] = QueryResult.Rows[i][0].ToString();
                    }
                    if (!AllTables.Contains("pmmlog_raw"))
                    {
                        createTableCommand = "CREATE TABLE IF NOT EXISTS " + QuoteIdentifier(DBName) + ".`pmmlog_raw` (`id` INT NOT NULL AUTO_INCREMENT,`TimeStamp` DATETIME NULL,PRIMARY KEY (`id`), UNIQUE INDEX `id_UNIQUE` (`id` ASC))ENGINE = InnoDB;";
                        albetraGeneral.AlbetraCreatDataBase(createTableCommand, "", conText);

                    }
                    if (!AllTables.Contains("pmmlog_read"))
                    {
                        createTableCommand = "CREATE TABLE IF NOT EXISTS " + QuoteIdentifier(DBName) + ".`pmmlog_read` (`id` INT NOT NULL AUTO_INCREMENT,`TimeStamp` DATETIME NULL,PRIMARY KEY (`id`), UNIQUE INDEX `id_UNIQUE` (`id` ASC))ENGINE = InnoDB;";
                        albetraGeneral.AlbetraCreatDataBase(createTableCommand, "", conText);

                    }
                    if (!AllTables.Contains("pmmlog_write"))
                    {
                        createTableCommand = "CREATE TABLE IF NOT EXISTS " + QuoteIdentifier(DBName) + ".`pmmlog_write` (`id` INT NOT NULL AUTO_INCREMENT,`TimeStamp` DATETIME NULL,PRIMARY KEY (`id`), UNIQUE INDEX `id_UNIQUE` (`id` ASC))ENGINE = InnoDB;";
                        albetraGeneral.AlbetraCreatDataBase(createTableCommand, "", conText);

                    }

                }

                // ConnectionString is re-read here because StartLogDB uses it unqualified. The
                // table names it builds resolve to the database given in that string. The sleep
                // between inserts, LogTimeDB, is taken from its box here as well.
                TableName = ddl_TableName.Text;
                // A non-numeric interval throws here, after the tables were created, and the
                // result becomes "faild".
                LogTimeDB = Int32.Parse(LogTimeDB_txt.Text);
                ConnectionString = ConString_txt.Text;

                result = "success";

            }
            catch (Exception ex)
            {
                result = "faild";
                MainClasses.AlarmsLogTofile(DateTime.Now.ToString() + " : CheckTables // " + ex.Message);
            }
            return result;
        }
        /// <summary>
        /// Runs on the UI thread through Invoke and writes one row per call. It reads the table's
        /// column names, adds an INT column for each flagged grid address not yet present, then
        /// inserts the current timestamp and the flagged values. When TableCheckResult is not
        /// "success", it clears IsLogToDB and the thread ends.
        /// </summary>
        private void StartLogDB()
        {
            try
            {
                string[] logFlags = null;
                if (TableCheckResult == "success")
                {

                    albetraGeneral.conText = ConnectionString;
                    string command = "SHOW COLUMNS FROM " + QuoteIdentifier(TableName) + ";";
                    // The first column of SHOW COLUMNS is the field name, so AllColumns holds the
                    // existing column names, such as id, TimeStamp and earlier addresses.
                    QueryResult = albetraGeneral.CyvilioReadMyDBtoDatatable(command);
                    AllColumns = new string[QueryResult.Rows.Count];
                    for (int i = 0; i < QueryResult.Rows.Count; i++)
                    {
                        AllColumns[i] = QueryResult.Rows[i][0].ToString();
                    }


                    // The arrays are sized by the form's capped Quantity, which equals the number
                    // of grid rows that StartReadWrite added. An empty grid makes the Rows[0] read
                    // below throw, and that round is only logged.
                    ColumnLog = new int[Quantity];
                    DataColumnLog = new int[Quantity];
                    logFlags = new string[Quantity];
                    var logFlag = MonitoringGridView.Rows[0].Cells[7].Value.ToString();

                    // Picks which grid column feeds the table: pmmlog_read takes cell 4 (Value),
                    // pmmlog_raw takes cell 3 (Raw Value) and pmmlog_write takes cell 6 (Write
                    // Value). Any other table name keeps the previous cellData.
                    if (TableName == "pmmlog_read")
                    {
                        cellData = 4;
                    }
                    else if (TableName == "pmmlog_raw")
                    {
                        cellData = 3;
                    }
                    else if (TableName == "pmmlog_write")
                    {
                        cellData = 6;
                    }

                    for (int i = 0; i < Quantity; i++)
                    {

                        logFlag = MonitoringGridView.Rows[i].Cells[7].Value.ToString();
                        logFlags[i] = logFlag;
                        if (logFlag == "True")
                        {
                            // The address and the data cell are parsed as integers, because the
                            // columns are INT(11). Value text that is not an integer, such as a
                            // hex or decimal reading, throws, and no row is inserted in that
                            // round.
                            ColumnLog[i] = int.Parse(MonitoringGridView.Rows[i].Cells[0].EditedFormattedValue.ToString());
                            DataColumnLog[i] = int.Parse(MonitoringGridView.Rows[i].Cells[cellData].EditedFormattedValue.ToString());
                        }
                    }
                    // Nothing is written when no row has its log flag set to "True".
                    if (logFlags.Contains("True"))
                    {
                        string command_add_column = "";

                        for (int i = 0; i < ColumnLog.Length; i++)
                        {
                            // Column names are the addresses as decimal text. Example: a flagged
                            // row with address 100 adds a column `100` unless AllColumns already
                            // holds "100".
                            if (logFlags[i] == "True" && !AllColumns.Contains(ColumnLog[i].ToString()))
                            {
                                command_add_column = "ALTER TABLE " + QuoteIdentifier(TableName) + " ADD COLUMN `" + ColumnLog[i].ToString() + "` INT(11);";
                                albetraGeneral.CyvilioExcuteSQL(command_add_column);
                            }

                        }

                        // Column names are added in grid order and values in the same order below,
                        // each followed by a comma. The last comma is then removed. Example: rows
                        // 100 and 102 flagged on pmmlog_read with values 7 and 9 give INSERT INTO
                        // `pmmlog_read` (`TimeStamp`,`100`,`102`) VALUES ('<time>','7','9');
                        string insertCommand = "INSERT INTO " + QuoteIdentifier(TableName) + " (`TimeStamp`,";
                        for (int i = 0; i < Quantity; i++)
                        {
                            logFlag = MonitoringGridView.Rows[i].Cells[7].Value.ToString();
                            if (logFlag == "True")
                            {
                                ColName = MonitoringGridView.Rows[i].Cells[0].EditedFormattedValue.ToString();
                                insertCommand = insertCommand + QuoteIdentifier(ColName) + ",";
                            }
                        }
                        insertCommand = insertCommand.Remove(insertCommand.Length - 1, 1);

                        // The timestamp is local time in yyyy-MM-dd HH:mm:ss, the text form a
                        // DATETIME column takes.
                        insertCommand = insertCommand + ") VALUES ('" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',";
                        for (int i = 0; i < Quantity; i++)
                        {
                            logFlag = MonitoringGridView.Rows[i].Cells[7].Value.ToString();
                            if (logFlag == "True")
                            {
                                ColValue = MonitoringGridView.Rows[i].Cells[cellData].EditedFormattedValue.ToString();


                                insertCommand = insertCommand + QuoteLiteral(ColValue) + ",";
                            }
                        }
                        insertCommand = insertCommand.Remove(insertCommand.Length - 1, 1);
                        insertCommand = insertCommand + ");";
                        albetraGeneral.CyvilioExcuteSQL(insertCommand);

                    }

                }
                else
                {
                    // A failed table check stops logging, and LogToDBThread leaves its loop at the
                    // next check.
                    IsLogToDB = false;

                }

            }
            catch (Exception ex)
            {
                MainClasses.AlarmsLogTofile(DateTime.Now.ToString() + " : btn_StartStop_LogDB // " + ex.Message);
            }
        }


        #endregion
    }
}
