using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using System.Text;
using MySql.Data;
using MySql.Data.MySqlClient;
using System.ComponentModel;
using System.Data.SQLite;
using System.Data.SqlClient;

namespace BelteLor
{
    /// <summary>
    /// A general library to execute sql functions in ALBETRA System.
    /// Supports MySQL, MariaDB, SQL Server and SQLite, selected through DbType.
    /// </summary>
    public class AlbetraGeneralDatabase : IDisposable
    {

        /// <summary>
        /// Initializes a new instance of Database class.
        /// </summary>
        public AlbetraGeneralDatabase()
        {
            // Every method reuses these shared commands and adapters. Each call sets Connection
            // and CommandText, and some calls bind parameters that the next call on the same
            // command would see. One instance therefore serves one call at a time.
            Sqlcmd = new MySqlCommand();
            AlarmsCommand = new MySqlCommand();
            SqlServerCmd = new SqlCommand();
            SqlServerAlarmsCommand = new SqlCommand();
            SqliteCmd = new SQLiteCommand();
            SqliteAlarmsCommand = new SQLiteCommand();
            da = new MySqlDataAdapter();
            SqlServerDataApapter = new SqlDataAdapter();
            SqliteDataApapter = new SQLiteDataAdapter();
        }

        //Local variables: 
        private bool _disposedValue = false;
        /// <summary>
        /// This is the type of database should be used for any request, 
        /// Default is MySql.
        /// </summary>
        public DbTypes DbType { get; set; }
        /// <summary>
        /// Sqlcmd and da serve both MySQL and MariaDB.
        /// </summary>
        public MySqlCommand Sqlcmd { get; set; }
        public MySqlCommand AlarmsCommand { get; set; }
        public MySqlDataAdapter da { get; set; }
        /// <summary>
        /// This is the variable to store the Query string, 
        /// contains the query string after execution.
        /// </summary>
        public string SqlString { get; set; }
        /// <summary>
        /// Holds the row count from the last ExecuteNonQuery in the insert, save and execute
        /// methods.
        /// </summary>
        public int SqlResult { get; set; }
        /// <summary>
        /// Data base connection string.
        /// </summary>
        public string conText { get; set; } = "server=localhost;port=3306;database=datalogging;user id=root;password=<password>";
        /// <summary>
        /// It is used for adding new plc name during running
        /// </summary>
        public string NewFileName { get; set; }
        /// <summary>
        /// This is prefixed directly to "BSLog\" and "BSAlm\", so it must end with a path
        /// separator. For example, "C:\Data\" gives "C:\Data\BSAlm\...".
        /// </summary>
        public string RootDirectoryforData { get; set; }
        public string ConsoleString { get; set; }
        /// <summary>
        /// Used as plain text for the table name in the settings methods and must be set before
        /// they are called.
        /// </summary>
        public string SettingTableName { get; set; }
        public SqlCommand SqlServerCmd { get; set; }
        public SqlCommand SqlServerAlarmsCommand { get; set; }
        public SqlDataAdapter SqlServerDataApapter { get; set; }

        public SQLiteCommand SqliteCmd { get; set; }
        public SQLiteCommand SqliteAlarmsCommand { get; set; }
        public SQLiteDataAdapter SqliteDataApapter { get; set; }

       //Data Base functions for Albetra:
       /// <summary>
       /// To create a new Data base for ALBETRA using template file
       /// Usage: Mostly will be used during execution to create a new Db
       /// </summary>
       /// <param name="TemplatePath">template file path</param>
       /// <param name="DatabaseName">Database name exp: "ALBETRA1, portNumber" </param>
        public void AlbetraCreatDataBase(string TemplatePath, string DatabaseName)
        {
            // For MySQL, DatabaseName has the form "name,port". For example, "ALBETRA1,3307" gives
            // database ALBETRA1 on port 3307. A port part that is not an integer, or a missing
            // comma, falls back to 3306. A name with more than one '?' is rejected with an
            // exception that reaches the caller.
            if (DbType == DbTypes.MySQL)
            {
                string portNumber = "3306";
                var divDatabaseName = new string[]{ "","" };
                if (!string.IsNullOrEmpty(DatabaseName))
                {
                    if (DatabaseName.Split('?').Count() > 2)
                        throw new Exception("Wrong DatabaseName structure");
                    divDatabaseName = DatabaseName.Split(',');
                    if (divDatabaseName.Count() == 2)
                    {
                        if (int.TryParse(divDatabaseName[1], out int checkifint))
                            portNumber = divDatabaseName[1];
                        else portNumber = "3306";
                    }
                    else portNumber = "3306";
                }
                else throw new Exception("The DatabaseName is Null or Empty, Please specify the DatabaseName structure according to the documentation");

                using (MySqlConnection conn2 = new MySqlConnection("server=localhost;user id=root;port=" + portNumber + ";password=<password>;database="))
                {
                    MySqlCommand cmd4 = new MySqlCommand();
                    string RunCommand = "";
                    try
                    {
                        if (File.Exists(TemplatePath))
                        {
                            RunCommand = File.ReadAllText(TemplatePath);
                            DatabaseName = divDatabaseName[0];
                            // Every "AlbetraTemplate" in the template becomes the name part only,
                            // without the port. If the template file does not exist, RunCommand
                            // stays "" and is still executed.
                            RunCommand = RunCommand.Replace("AlbetraTemplate", DatabaseName);
                        }
                        conn2.Open();
                        cmd4.CommandText = RunCommand;
                        cmd4.Connection = conn2;
                        cmd4.ExecuteNonQuery();
                    }
                    catch (Exception e8)
                    {
                        // Errors are logged with code 5003 and not rethrown, so the caller cannot
                        // tell whether the database was created. The same holds for every branch
                        // of this overload.
                        LogAlarms(GetSqltime(), "AlbetraCreatDataBase : sql suntax error :" + e8.Message + " /" + SqlString, "FAULT", "Active", "5003");
                    }
                    if (conn2.State == ConnectionState.Open) conn2.Close();
                }
            }
            else if (DbType == DbTypes.SqlServer)
            {
                // For SQL Server, DatabaseName is substituted whole, with no port split.
                using (SqlConnection conn2 = new SqlConnection("server=localhost; user id=root; password=<password>; database=;"))
                {
                    SqlCommand cmd4 = new SqlCommand();
                    string RunCommand = "";
                    try
                    {
                        if (File.Exists(TemplatePath))
                        {
                            RunCommand = File.ReadAllText(TemplatePath);
                            RunCommand = RunCommand.Replace("AlbetraTemplate", DatabaseName);
                        }
                        conn2.Open();
                        cmd4.CommandText = RunCommand;
                        cmd4.Connection = conn2;
                        cmd4.ExecuteNonQuery();
                    }
                    catch (Exception e8)
                    {
                        LogAlarms(GetSqltime(), "AlbetraCreatDataBase : sql suntax error :" + e8.Message +  " /" + SqlString, "FAULT", "Active", "5003");
                    }
                    if (conn2.State == ConnectionState.Open) conn2.Close();
                }
            }
            else if (DbType == DbTypes.SQLite)
            {
                string connpath = AppDomain.CurrentDomain.BaseDirectory;
                var divDatabaseName = new string[] { };
                // For SQLite, DatabaseName must have exactly three '?'-separated parts: folder,
                // file name and extension. For example, "C:\Db\?ALBETRA1?.db" gives the file
                // C:\Db\ALBETRA1.db. More than three parts throws here, and fewer makes the
                // indexing at connectdir throw. Both happen outside the try and reach the caller.
                if (!string.IsNullOrEmpty(DatabaseName))
                {
                    if (DatabaseName.Split('?').Count() > 3)
                        throw new Exception("Wrong DatabaseName structure");
                    divDatabaseName = DatabaseName.Split('?');
                    if (divDatabaseName.Count() == 3)
                    {
                        connpath = divDatabaseName[0];
                    }
                    else connpath = AppDomain.CurrentDomain.BaseDirectory;
                }
                else throw new Exception("The DatabaseName is Null or Empty, Please specify the DatabaseName structure according to the documentation");

                var connectdir = connpath + divDatabaseName[1] + divDatabaseName[2];
                // The file is created only when absent, so an existing database file is kept and
                // the template runs against it.
                if (!File.Exists(connectdir)) SQLiteConnection.CreateFile(connectdir);

                using (SQLiteConnection conn2 = new SQLiteConnection("Data Source=" + connectdir + ";"))
                {
                    SQLiteCommand cmd4 = new SQLiteCommand();
                    string RunCommand = "";
                    try
                    {
                        // The SQLite template is run as is; no name substitution happens.
                        if (File.Exists(TemplatePath))
                        {
                            RunCommand = File.ReadAllText(TemplatePath);
                        }
                        conn2.Open();
                        cmd4.CommandText = RunCommand;
                        cmd4.Connection = conn2;
                        cmd4.ExecuteNonQuery();
                    }
                    catch (Exception e8)
                    {
                        LogAlarms(GetSqltime(), "AlbetraCreatDataBase : sql suntax error :" + e8.Message + " /" + SqlString, "FAULT", "Active", "5003");
                    }
                    if (conn2.State == ConnectionState.Open) conn2.Close();
                }
            }
            else if (DbType == DbTypes.MariaDB)
            {
                string portNumber = "3306";
                var divDatabaseName = new string[] { "", "" };
                // MariaDB takes the same "name,port" form as MySQL but has no '?' check. An empty
                // name is not rejected either: it leaves the name part "", and "" replaces the
                // placeholder in the template.
                if (!string.IsNullOrEmpty(DatabaseName))
                {
                    divDatabaseName = DatabaseName.Split(',');
                    if (divDatabaseName.Count() == 2)
                    {
                        if (int.TryParse(divDatabaseName[1], out int checkifint))
                            portNumber = divDatabaseName[1];
                        else portNumber = "3306";
                    }
                    else portNumber = "3306";
                }
                using (MySqlConnection conn2 = new MySqlConnection("server=localhost;user id=root;password=<password>;port=" + portNumber + ";database="))
                {
                    MySqlCommand cmd4 = new MySqlCommand();
                    string RunCommand = "";
                    try
                    {
                        if (File.Exists(TemplatePath))
                        {
                            RunCommand = File.ReadAllText(TemplatePath);
                            DatabaseName = divDatabaseName[0];
                            RunCommand = RunCommand.Replace("AlbetraTemplate", DatabaseName);
                        }
                        conn2.Open();
                        cmd4.CommandText = RunCommand;
                        cmd4.Connection = conn2;
                        cmd4.ExecuteNonQuery();
                    }
                    catch (Exception e8)
                    {
                        LogAlarms(GetSqltime(), "AlbetraCreatDataBase : sql suntax error :" + e8.Message + " /" + SqlString, "FAULT", "Active", "5003");
                    }
                    if (conn2.State == ConnectionState.Open) conn2.Close();
                }
            }
            else throw new Exception("Data base type not defined or not support.");
        }

        /// <summary>
        /// To create a new Data base for ALBETRA using template file
        /// Usage: Mostly will be used during execution to create a new Db
        /// </summary>
        /// <param name="BuildingString">template file path</param>
        /// <param name="DataBaseName">Database name exp: "ALBETRA1, portNumber"</param>
        /// <param name="IntialString">Intial string may be needed for SQlServer or Sqlite</param>
        public void AlbetraCreatDataBase(string BuildingString, string DataBaseName, string IntialString)
        {
            if (DbType == DbTypes.MySQL)
            {
                MySqlCommand cmd = new MySqlCommand();
                string portNumber = "3306";
                var divDatabaseName = new string[] { "", "" };
                if (!string.IsNullOrEmpty(DataBaseName))
                {
                    divDatabaseName = DataBaseName.Split(',');
                    if (divDatabaseName.Count() == 2)
                    {
                        if (int.TryParse(divDatabaseName[1], out int checkifint))
                            portNumber = divDatabaseName[1];
                        else portNumber = "3306";
                    }
                    else portNumber = "3306";
                }
                // For MySQL and MariaDB, an empty IntialString selects a local connection whose
                // port comes from the "name,port" form of DataBaseName. The name part is not used
                // anywhere else. A non-empty IntialString is taken as the whole connection string,
                // and DataBaseName is then ignored.
                if (IntialString == "")
                    IntialString = "server=localhost;user id=root;password=<password>;port=" + portNumber + ";database=";
                using (MySqlConnection con = new MySqlConnection(IntialString))
                {
                    // BuildingString is executed as SQL text exactly as given; no file is read in
                    // this overload.
                    string runcmd = BuildingString;
                    try
                    {
                        if (con.State == ConnectionState.Closed)
                            con.Open();
                        cmd.Connection = con;
                        cmd.CommandText = runcmd;
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception e9)
                    {
                        LogAlarms(GetSqltime(), "AlbetraCreatDataBase 2 : sql suntax error :" + e9.Message + " /" + SqlString, "FAULT", "Active", "5003");
                    }
                    if (con.State == ConnectionState.Open) con.Close();
                }
            }
            else if (DbType == DbTypes.SqlServer)
            {
                SqlCommand cmd = new SqlCommand();
                if (IntialString == "")
                    IntialString = "server=localhost;user id=root;password=<password>;database=";
                using (SqlConnection con = new SqlConnection(IntialString))
                {
                    string runcmd = BuildingString;
                    try
                    {
                        con.Open();
                        cmd.Connection = con;
                        cmd.CommandText = runcmd;
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception e9)
                    {
                        LogAlarms(GetSqltime(), "AlbetraCreatDataBase 2 : sql suntax error :" + e9.Message + " /" + SqlString, "FAULT", "Active", "5003");
                    }
                    if (con.State == ConnectionState.Open) con.Close();
                }
            }
            else if (DbType == DbTypes.SQLite)
            {
                SQLiteCommand cmd = new SQLiteCommand();
                string connpath = AppDomain.CurrentDomain.BaseDirectory;
                var divDatabaseName = new string[2] { "", "" };
                // For SQLite, IntialString must be "folder?extension" with exactly two parts, and
                // DataBaseName supplies the file name between them. For example, "C:\Db\?.db" with
                // "ALBETRA1" gives C:\Db\ALBETRA1.db. A single part makes the indexing at
                // connectdir throw to the caller.
                if (!string.IsNullOrEmpty(IntialString))
                {
                    if (IntialString.Split('?').Count() > 2)
                        throw new Exception("Wrong IntialString structure");
                    divDatabaseName = IntialString.Split('?');
                    if (divDatabaseName.Count() == 2)
                    {
                        connpath = divDatabaseName[0];
                    }
                    else connpath = AppDomain.CurrentDomain.BaseDirectory;
                }
                else throw new Exception("The IntialString is Null or Empty, Please specify the IntialString structure according to the documentation");

                var connectdir = connpath + DataBaseName + divDatabaseName[1];
                if (!File.Exists(connectdir)) SQLiteConnection.CreateFile(connectdir);

                using (SQLiteConnection con = new SQLiteConnection("Data Source=" + connectdir + ";"))
                {
                    string runcmd = BuildingString;
                    try
                    {
                        con.Open();
                        cmd.Connection = con;
                        cmd.CommandText = runcmd;
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception e9)
                    {
                        LogAlarms(GetSqltime(), "AlbetraCreatDataBase 2 : sql suntax error :" + e9.Message + " /" + SqlString, "FAULT", "Active", "5003");
                    }
                    if (con.State == ConnectionState.Open) con.Close();
                };
            }
            else if (DbType == DbTypes.MariaDB)
            {
                string portNumber = "3306";
                var divDatabaseName = new string[] { "", "" };
                if (!string.IsNullOrEmpty(DataBaseName))
                {
                    divDatabaseName = DataBaseName.Split(',');
                    if (divDatabaseName.Count() == 2)
                    {
                        if (int.TryParse(divDatabaseName[1], out int checkifint))
                            portNumber = divDatabaseName[1];
                        else portNumber = "3306";
                    }
                    else portNumber = "3306";
                }
                if (IntialString == "")
                    IntialString = "server=localhost;user id=root;password=<password>;port=" + portNumber + ";database=";
                using (MySqlConnection con = new MySqlConnection(IntialString))
                {
                    MySqlCommand cmd = new MySqlCommand();
                    try
                    {
                        string runcmd = BuildingString;
                        if (con.State == ConnectionState.Closed)
                            con.Open();
                        cmd.CommandText = runcmd;
                        cmd.Connection = con;
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception e9)
                    {
                        LogAlarms(GetSqltime(), "AlbetraCreatDataBase 2 : sql suntax error :" + e9.Message + " /" + SqlString, "FAULT", "Active", "5003");
                    }
                    if (con.State == ConnectionState.Open) con.Close();
                }
            }
            else throw new Exception("Data base type not defined or not support.");
        }
        /// <summary>
        /// Create new Database according to preset templates inside the driver directory
        /// *It is nolonger using Settings File*
        /// </summary>
        /// <param name="DataBaseName">name of the ALBETRA DB ie ALBETRA03</param>
        /// <param name="UserID">User ID value happens to be same as DataBaseName!!! ie "ALBETRA03" as well</param>
        /// <param name="PassWord">Database password</param>
        /// <param name="CreationResult">string for the possible exception thats happend during creation, returns it as the function result!</param>
        /// <param name="Port">given by the plc initialization</param>
        /// <returns>All test/errors that are handled inside the function will be returned as string.</returns>
        public string AlbetraCreatDataBase(string DataBaseName, string UserID, string PassWord, string CreationResult = "Done", string Port = "3306")
        {
            // Unlike the other overloads, this one reports failures instead of throwing. Every
            // exception ends in the outer catch and its message is returned, including an
            // unsupported DbType, a bad SQLite name or a missing template file. The CreationResult
            // argument is only the value returned when nothing fails.
            try
            {
                if (DbType == DbTypes.MySQL)
                {
                    MySqlCommand cmd1 = new MySqlCommand();
                    // The template is read by a relative name, so it is looked up in the process's
                    // current directory, which need not be the executable's folder. Every
                    // "PMMOPCDB" in it becomes DataBaseName.
                    string runcmd = File.ReadAllText("templatemysql.txt");
                    runcmd = runcmd.Replace("PMMOPCDB",DataBaseName);
                    try
                    {
                        using (MySqlConnection conn2 = new MySqlConnection("server=localhost;user id=" + UserID + ";password=" + PassWord + ";port=" + Port + ";database="))
                        {
                            conn2.Open();
                            cmd1.Connection = conn2;
                            cmd1.CommandText = runcmd;
                            cmd1.ExecuteNonQuery();
                            if (conn2.State == ConnectionState.Open) conn2.Close();
                        }
                    }
                    catch (Exception e5) { CreationResult = e5.Message; }
                }
                else if (DbType == DbTypes.SqlServer)
                {
                    SqlCommand cmd1 = new SqlCommand();
                    string runcmd = File.ReadAllText("templatemysql.txt");
                    runcmd = runcmd.Replace("PMMOPCDB", DataBaseName);
                    try
                    {
                        using (SqlConnection conn2 = new SqlConnection("server=localhost;user id=" + UserID + ";password=" + PassWord + ";database="))
                        {
                            conn2.Open();
                            cmd1.Connection = conn2;
                            cmd1.CommandText = runcmd;
                            cmd1.ExecuteNonQuery();
                            if (conn2.State == ConnectionState.Open) conn2.Close();
                        }
                    }
                    catch (Exception e5) { CreationResult = e5.Message; }
                }
                else if (DbType == DbTypes.SQLite)
                {
                    SQLiteCommand cmd1 = new SQLiteCommand();
                    string runcmd = File.ReadAllText("TemplateSqlite.txt");
                    // SQLite: DataBaseName is "folder?name?extension", and the three parts are
                    // joined directly, so the folder needs its trailing separator. Fewer than
                    // three parts makes the indexing below throw, and the outer catch returns that
                    // message. The SQLite template is run without any name substitution.
                    var divDatabaseName = new string[] { "","","" };
                    if (!string.IsNullOrEmpty(DataBaseName))
                    {
                        if (DataBaseName.Split('?').Count() > 3)
                            throw new Exception("Wrong IntialString structure");
                        divDatabaseName = DataBaseName.Split('?');
                    }
                    else throw new Exception("The DataBaseName is Null or Empty, Please specify the DataBaseName structure according to the documentation");
                    var connectdir = divDatabaseName[0] + divDatabaseName[1] + divDatabaseName[2];
                    try
                    {
                        if (!File.Exists(connectdir)) SQLiteConnection.CreateFile(connectdir);
                        using (SQLiteConnection con = new SQLiteConnection("Data Source=" + connectdir + ";"))
                        {
                            con.Open();
                            cmd1.Connection = con;
                            cmd1.CommandText = runcmd;
                            cmd1.ExecuteNonQuery();
                            if (con.State == ConnectionState.Open) con.Close();
                        }
                    }
                    catch (Exception e5) { CreationResult = e5.Message; }
                }
                else if (DbType == DbTypes.MariaDB)
                {
                    MySqlCommand cmd1 = new MySqlCommand();
                    string runcmd = File.ReadAllText("templatemysql.txt");
                    runcmd = runcmd.Replace("PMMOPCDB", DataBaseName);
                    try
                    {
                        using (MySqlConnection conn2 = new MySqlConnection("server=localhost;user id=" + UserID + ";password=" + PassWord + ";port=" + Port + ";database="))
                        {
                            conn2.Open();
                            cmd1.Connection = conn2;
                            cmd1.CommandText = runcmd;
                            // Only this branch checks the affected-row count. The other branches
                            // return "Done" whenever no exception occurs.
                            if (cmd1.ExecuteNonQuery() == 0) CreationResult = "No Database created!.";
                            else CreationResult = "Done";
                            if (conn2.State == ConnectionState.Open) conn2.Close();
                        };
                    }
                    catch (Exception e5) { CreationResult = e5.Message; }
                }
                else throw new Exception("Data base type not defined or not support.");
            }
            catch (Exception e1) {
                LogAlarms(GetSqltime(), "AlbetraCreatDataBase 3 : sql suntax error :" + e1.Message + " /" + SqlString, "FAULT", "Active", "5003");
                CreationResult = e1.Message;
                }
            return CreationResult;
        }

        /// <summary>
        /// Inserts a new row into a existing table using REPLACE INTO TableName(FieldNames[..]) VALUES(FieldValues[..])
        /// does log data changes to Data.
        /// </summary>
        /// <param name="TableName">Name of the table that already exists</param>
        /// <param name="FieldNames">Feild names must match the existing Table feild</param>
        /// <param name="FieldValues">Values must match the feild properties(int or string should be given with ' or ")</param>
        public void InsertInMysqlDB(string TableName, string FieldNames, string FieldValues)
        {
            if (DbType == DbTypes.MySQL)
            {
                using (MySqlConnection conn6 = new MySqlConnection(conText))
                {
                    try
                    {
                        // Open the Mysql connection.
                        if (conn6.State == ConnectionState.Open) conn6.Close();
                        conn6.Open();
                        // string to query
                        SqlString = "REPLACE INTO " + TableName + " (" + FieldNames + ") VALUES(" + FieldValues + ")";
                        // Set Associates insert query with our connection.
                        Sqlcmd.Connection = conn6;
                        // TableName, FieldNames and FieldValues are pasted in verbatim, so text
                        // values must carry their own quotes. For example, FieldNames "id,name"
                        // with FieldValues "1,'pump'" gives REPLACE INTO t (id,name)
                        // VALUES(1,'pump'). SqlString keeps this text afterwards for the log
                        // messages.
                        Sqlcmd.CommandText = SqlString;
                        // Execute the Mysql query.
                        SqlResult = Sqlcmd.ExecuteNonQuery();

                        // REPLACE removes a row with the same primary or unique key before
                        // inserting. On MySQL and MariaDB a replaced row therefore reports 2 and a
                        // new row 1. A count of 0 raises the 301 alarm.
                        if (SqlResult == 0)
                            LogAlarms(GetSqltime(), "InsertInMysqlDB : No saved Record !!! ", "FAULT", "Active", "301");
                    }

                    // Open Data base open and Exception Handling
                    catch (Exception e)
                    {
                        // The error is logged together with the statement text and not rethrown;
                        // the caller gets no signal.
                        LogAlarms(GetSqltime(), "InsertInMysqlDB : sql suntax error :" + SqlString, "FAULT", "Active", "5003");
                    }
                    //Close base server connection.
                    finally { conn6.Close(); conn6.Dispose(); }
                };
            }
            else if (DbType == DbTypes.SqlServer)
            {
                using (SqlConnection conn6 = new SqlConnection(conText))
                {
                    try
                    {
                        // Open the connection.
                        if (conn6.State == ConnectionState.Open) conn6.Close();
                        conn6.Open();
                        // string to query
                        var feilds = FieldNames.Split(',');
                        var values = FieldValues.Split(',');
                        // get id filed index
                        var idfeild = Array.FindIndex(feilds, row => row.Contains("id"));
                        var idFname = feilds[idfeild];
                        var idFvalue = values[idfeild];
                        SqlString = "SET IDENTITY_INSERT " + TableName + " ON;DELETE FROM person where " + idFname + " = '" + idFvalue + "'INSERT INTO " + TableName + " (" + FieldNames + ") VALUES(" + FieldValues + ");SET IDENTITY_INSERT " + TableName + " OFF;";
             
                        SqlString = "REPLACE INTO " + TableName + " (" + FieldNames + ") VALUES(" + FieldValues + ")";
                        // Set Associates insert query with our connection.
                        SqlServerCmd.Connection = conn6;
                        SqlServerCmd.CommandText = SqlString;
                        // Execute the query.
                        SqlResult = SqlServerCmd.ExecuteNonQuery();

                        if (SqlResult == 0)
                            LogAlarms(GetSqltime(), "InsertInMysqlDB : No saved Record !!! ", "FAULT", "Active", "301");
                    }

                    // Open Data base open and Exception Handling
                    catch (Exception e)
                    {
                        LogAlarms(GetSqltime(), "InsertInMysqlDB : sql suntax error :" + SqlString, "FAULT", "Active", "5003");
                    }
                    //Close base server connection.
                    finally { conn6.Close(); conn6.Dispose(); }
                };
            }
            else if (DbType == DbTypes.SQLite)
            {
                using (SQLiteConnection conn6 = new SQLiteConnection(conText))
                {
                    try
                    {
                        // Open the connection.
                        if (conn6.State == ConnectionState.Open) conn6.Close();
                        conn6.Open();
                        // string to query
                        SqlString = "REPLACE INTO " + TableName + " (" + FieldNames + ") VALUES(" + FieldValues + ")";
                        // Set Associates insert query with our connection.
                        SqliteCmd.Connection = conn6;
                        SqliteCmd.CommandText = SqlString;
                        // Execute the query.
                        SqlResult = SqliteCmd.ExecuteNonQuery();

                        if (SqlResult == 0)
                            LogAlarms(GetSqltime(), "InsertInMysqlDB : No saved Record !!! ", "FAULT", "Active", "301");
                    }

                    // Open Data base open and Exception Handling
                    catch (Exception e)
                    {
                        LogAlarms(GetSqltime(), "InsertInMysqlDB : sql suntax error :" + SqlString, "FAULT", "Active", "5003");
                    }
                    //Close base server connection.
                    finally { conn6.Close(); conn6.Dispose(); }
                };
            }
            else if (DbType == DbTypes.MariaDB)
            {
                using (MySqlConnection conn6 = new MySqlConnection(conText))
                {
                    try
                    {
                        // Open the Mysql connection.
                        if (conn6.State == ConnectionState.Open) conn6.Close();
                        conn6.Open();
                        // string to query
                        SqlString = "REPLACE INTO " + TableName + " (" + FieldNames + ") VALUES(" + FieldValues + ")";
                        // Set Associates insert query with our connection.
                        Sqlcmd.Connection = conn6;
                        Sqlcmd.CommandText = SqlString;
                        // Execute the Mysql query.
                        SqlResult = Sqlcmd.ExecuteNonQuery();

                        if (SqlResult == 0)
                            LogAlarms(GetSqltime(), "InsertInMysqlDB : No saved Record !!! ", "FAULT", "Active", "301");
                    }

                    // Open Data base open and Exception Handling
                    catch (Exception e)
                    {
                        LogAlarms(GetSqltime(), "InsertInMysqlDB : sql suntax error :" + SqlString, "FAULT", "Active", "5003");
                    }
                    //Close base server connection.
                    finally { conn6.Close(); conn6.Dispose(); }
                };
            }
            else throw new Exception("Data base type not defined or not support.");
        }

        /// <summary>
        /// Reads One string from DB append 0
        /// </summary>
        /// <param name="SQLQuery">returns String from first row and colmn</param>
        /// <returns></returns>
        public string CyvilioReadOneValue(string SQLQuery)
        {
            string value;
            if (DbType == DbTypes.MySQL)
            {
                value = "";
                using (MySqlConnection conn = new MySqlConnection(conText))
                {
                    try
                    {
                        // Open the Mysql connection.
                        if (conn.State == ConnectionState.Open) conn.Close();
                        conn.Open();
                        // string to query
                        Sqlcmd.CommandText = SQLQuery;
                        Sqlcmd.Connection = conn;
                        var dr01 = Sqlcmd.ExecuteReader();

                        // Each row overwrites value, so the result is column 0 of the last row. No
                        // rows or a failure leave "", and a database NULL also converts to "".
                        while (dr01.Read())
                        {
                            value = Convert.ToString(dr01.GetValue(0));
                        }
                        dr01.Close();
                    }
                    catch (Exception ex)
                    {
                        LogAlarms(DateTime.Now.ToString(), "CyvilioReadOneValue : " + ex.Message, "FAULT", "Active", "5004");
                    }
                    if (conn.State == ConnectionState.Open) { conn.Close(); conn.Dispose(); }
                };
            }
            else if (DbType == DbTypes.SqlServer)
            {
                value = "";
                SqlDataReader dr01;
                using (SqlConnection conn = new SqlConnection(conText))
                {
                    try
                    {
                        // Open the connection.
                        if (conn.State == ConnectionState.Open) conn.Close();
                        conn.Open();
                        // string to query
                        SqlServerCmd.CommandText = SQLQuery;
                        SqlServerCmd.Connection = conn;
                        dr01 = SqlServerCmd.ExecuteReader();

                        while (dr01.Read())
                        {
                            value = Convert.ToString(dr01.GetValue(0));
                        }
                        dr01.Close();
                    }
                    catch (Exception ex)
                    {
                        LogAlarms(DateTime.Now.ToString(), "CyvilioReadOneValue : " + ex.Message, "FAULT", "Active", "5004");
                    }
                    if (conn.State == ConnectionState.Open) { conn.Close(); conn.Dispose(); }
                };
            }
            else if (DbType == DbTypes.SQLite)
            {
                value = "";
                SQLiteDataReader dr01;
                using (SQLiteConnection conn = new SQLiteConnection(conText))
                {
                    try
                    {
                        // Open the connection.
                        if (conn.State == ConnectionState.Open) conn.Close();
                        conn.Open();
                        // string to query
                        SqliteCmd.CommandText = SQLQuery;
                        SqliteCmd.Connection = conn;
                        dr01 = SqliteCmd.ExecuteReader();

                        while (dr01.Read())
                        {
                            value = Convert.ToString(dr01.GetValue(0));
                        }
                        dr01.Close();
                    }
                    catch (Exception ex)
                    {
                        LogAlarms(DateTime.Now.ToString(), "CyvilioReadOneValue : " + ex.Message, "FAULT", "Active", "5004");
                    }
                    if (conn.State == ConnectionState.Open) { conn.Close(); conn.Dispose(); }
                };
            }
            else if (DbType == DbTypes.MariaDB)
            {
                value = "";
                MySqlDataReader dr01;
                using (MySqlConnection conn = new MySqlConnection(conText))
                {
                    try
                    {
                        // Open the Mysql connection.
                        if (conn.State == ConnectionState.Open) conn.Close();
                        conn.Open();
                        // string to query
                        Sqlcmd.CommandText = SQLQuery;
                        Sqlcmd.Connection = conn;
                        dr01 = Sqlcmd.ExecuteReader();

                        while (dr01.Read())
                        {
                            value = Convert.ToString(dr01.GetValue(0));
                        }
                        dr01.Close();
                    }
                    catch (Exception ex)
                    {
                        LogAlarms(DateTime.Now.ToString(), "CyvilioReadOneValue : " + ex.Message, "FAULT", "Active", "5004");
                    }
                    if (conn.State == ConnectionState.Open) { conn.Close(); conn.Dispose(); }
                };
            }
            else throw new Exception("Data base type not defined or not support.");

            return value;
        }
        /// <summary>
        /// Read from DataBase to DataTable
        /// </summary>
        /// <param name="SQLQuery"></param>
        /// <returns>DataTable</returns>
        public DataTable CyvilioReadMyDBtoDatatable(string SQLQuery)
        {
            // The table is returned even when the query fails. The caller then gets an empty
            // table, never null, and cannot tell a failure from an empty result.
            DataTable Dt99 = new DataTable();
            if (DbType == DbTypes.MySQL)
                using (MySqlConnection conn4 = new MySqlConnection(conText))
                {
                    try
                    {
                        // Open the Mysql connection.
                        if (conn4.State == ConnectionState.Open) conn4.Close();
                        conn4.Open();
                        // string to query
                        da = new MySqlDataAdapter();
                        Sqlcmd.CommandText = SQLQuery;
                        Sqlcmd.Connection = conn4;
                        // The connection is already open, so Fill leaves it open and the finally
                        // closes it.
                        da.SelectCommand = Sqlcmd;
                        da.Fill(Dt99);
                        GC.Collect();
                    }

                    catch (Exception ex) { LogAlarms(GetSqltime(), "DataTable could not be created : " + ex.Message, "FAULT", "Active", "5004"); }
                    finally
                    {
                        if (conn4.State == ConnectionState.Open) { conn4.Close(); conn4.Dispose(); }
                    }
                }
            else if (DbType == DbTypes.SqlServer)
                using (SqlConnection conn4 = new SqlConnection(conText))
                {
                    try
                    {
                        // Open the connection.
                        if (conn4.State == ConnectionState.Open) conn4.Close();
                        conn4.Open();
                        // string to query
                        SqlServerCmd.CommandText = SQLQuery;
                        SqlServerCmd.Connection = conn4;
                        SqlServerDataApapter.SelectCommand = SqlServerCmd;
                        SqlServerDataApapter.Fill(Dt99);
                        GC.Collect();
                    }

                    catch (Exception ex) { LogAlarms(GetSqltime(), "DataTable could not be created : " + ex.Message, "FAULT", "Active", "5004"); }
                    finally
                    {
                        if (conn4.State == ConnectionState.Open) { conn4.Close(); conn4.Dispose(); }
                    }
                }
            else if (DbType == DbTypes.SQLite)
                using (SQLiteConnection conn4 = new SQLiteConnection(conText))
                {
                    try
                    {
                        // Open the connection.
                        if (conn4.State == ConnectionState.Open) conn4.Close();
                        conn4.Open();
                        // string to query
                        SqliteCmd.CommandText = SQLQuery;
                        SqliteCmd.Connection = conn4;
                        SqliteDataApapter.SelectCommand = SqliteCmd;
                        SqliteDataApapter.Fill(Dt99);
                        GC.Collect();
                    }

                    catch (Exception ex) { LogAlarms(GetSqltime(), "DataTable could not be created : " + ex.Message, "FAULT", "Active", "5004"); }
                    finally
                    {
                        if (conn4.State == ConnectionState.Open) { conn4.Close(); conn4.Dispose(); }
                    }
                }
            else if (DbType == DbTypes.MariaDB)
                using (MySqlConnection conn4 = new MySqlConnection(conText))
                {
                    try
                    {
                        // Open the Mysql connection.
                        if (conn4.State == ConnectionState.Open) conn4.Close();
                        conn4.Open();
                        // string to query
                        Sqlcmd.CommandText = SQLQuery;
                        Sqlcmd.Connection = conn4;
                        da.SelectCommand = Sqlcmd;
                        da.Fill(Dt99);
                        GC.Collect();
                    }
                    catch (Exception ex) { LogAlarms(GetSqltime(), "DataTable could not be created : " + ex.Message, "FAULT", "Active", "5004"); }
                    finally
                    {
                        if (conn4.State == ConnectionState.Open) { conn4.Close(); conn4.Dispose(); }
                    }
                }
            else throw new Exception("Data base type not defined or not support.");

            return Dt99;
        }

        /// <summary>
        /// Execute a Sql query and returns the notification value!
        /// </summary>
        /// <param name="SQLText">Sql query String</param>
        /// <returns>sql Query Return Value</returns>
        public int CyvilioExcuteSQL(string SQLText)
        {
            int result;
            // Reset first so a failed execution returns 0 instead of the previous call's count.
            SqlResult = 0;
            if (DbType == DbTypes.MySQL)
            {
                using (MySqlConnection conn27 = new MySqlConnection(conText))
                {
                    // Each statement's text is written to the alarm file with code 118 before it
                    // runs, whether or not it then succeeds.
                    LogAlarms(GetSqltime(), "CyvilioExcuteSQL = " + SQLText, "Event", "Active", "118");
                    try
                    {
                        // Open the Mysql connection.
                        conn27.Open();
                        Sqlcmd.Connection = conn27;
                        Sqlcmd.CommandText = SQLText;//this becomes SQl as given
                        SqlResult = Sqlcmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        LogAlarms(GetSqltime(), "CyvilioExcuteSQL " + ex.Message, "FAULT", "Active", "119");
                    }
                    finally { conn27.Close(); conn27.Dispose(); }//Close base server connection.

                    result = SqlResult;
                };
            }
            else if (DbType == DbTypes.SqlServer)
            {
                using (SqlConnection conn27 = new SqlConnection(conText))
                {
                    LogAlarms(GetSqltime(), "CyvilioExcuteSQL = " + SQLText, "Event", "Active", "118");
                    try
                    {
                        // Open the connection.
                        conn27.Open();
                        SqlServerCmd.Connection = conn27;
                        SqlServerCmd.CommandText = SQLText;//this becomes SQl as given
                        SqlResult = SqlServerCmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        LogAlarms(GetSqltime(), "CyvilioExcuteSQL " + ex.Message, "FAULT", "Active", "119");
                    }
                    finally { conn27.Close(); conn27.Dispose(); }//Close base server connection.

                    result = SqlResult;
                };
            }
            else if (DbType == DbTypes.SQLite)
            {
                using (SQLiteConnection conn27 = new SQLiteConnection(conText))
                {
                    LogAlarms(GetSqltime(), "CyvilioExcuteSQL = " + SQLText, "Event", "Active", "118");
                    try
                    {
                        // Open the connection.
                        conn27.Open();
                        SqliteCmd.Connection = conn27;
                        SqliteCmd.CommandText = SQLText;//this becomes SQl as given
                        SqlResult = SqliteCmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        LogAlarms(GetSqltime(), "CyvilioExcuteSQL " + ex.Message, "FAULT", "Active", "119");
                    }
                    finally { conn27.Close(); conn27.Dispose(); }//Close base server connection.

                    result = SqlResult;
                };
            }
            else if (DbType == DbTypes.MariaDB)
            {
                using (MySqlConnection conn27 = new MySqlConnection(conText))
                {
                    LogAlarms(GetSqltime(), "CyvilioExcuteSQL = " + SQLText, "Event", "Active", "118");
                    try
                    {
                        // Open the Mysql connection.
                        conn27.Open();
                        Sqlcmd.Connection = conn27;
                        Sqlcmd.CommandText = SQLText;//this becomes SQl as given
                        SqlResult = Sqlcmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        LogAlarms(GetSqltime(), "CyvilioExcuteSQL " + ex.Message, "FAULT", "Active", "119");
                    }
                    finally { conn27.Close(); conn27.Dispose(); }//Close base server connection.

                    result = SqlResult;
                };
            }
            else throw new Exception("Data base type not defined or not support.");

            return result;
        }
        /// <summary>
        /// Transfers the data from Sql query result to XML file.
        /// usually used to send the log data to the server to be analizys later.
        /// </summary>
        /// <param name="SQLQuery">sql Query.</param>
        /// <param name="XMLfilePathAndName">XML file path and name of the file</param>
        public void CyvilioReadDBtoXML(string SQLQuery, string XMLfilePathAndName)
        {
            // WriteXml on a DataTable needs a table name, which is why the table is named "Table".
            DataTable Dt08 = new DataTable("Table");
            if (DbType == DbTypes.MySQL)
            {
                using (MySqlConnection conn8 = new MySqlConnection(conText))
                {
                    try
                    {
                        // Open base server connection.
                        if (conn8.State == ConnectionState.Open) conn8.Close();
                        conn8.Open();
                        // Create Sql String.
                        Sqlcmd.CommandText = SQLQuery;
                        // Set Associates insert query with our connection.
                        Sqlcmd.Connection = conn8;
                        da.SelectCommand = Sqlcmd; //DataAdapter used to get data from mysql database and fill that data in datatable
                        da.Fill(Dt08);
                        // WriteSchema puts the column schema into the same file, so ReadXml can
                        // rebuild the column types. An existing file at that path is replaced.
                        Dt08.WriteXml(XMLfilePathAndName, XmlWriteMode.WriteSchema); // save data as xml file
                    }
                    catch (Exception ex)
                    {
                        LogAlarms(GetSqltime(), "XML could not be created : " + ex.Message, "FAULT", "Active", "5005");
                    }
                    finally { Dt08.Dispose(); conn8.Close(); conn8.Dispose(); }//Close base server connection.
                };
            }
            else if (DbType == DbTypes.SqlServer)
            {
                using (SqlConnection conn8 = new SqlConnection(conText))
                {
                    try
                    {
                        // Open base server connection.
                        if (conn8.State == ConnectionState.Open) conn8.Close();
                        conn8.Open();
                        // Create Sql String.
                        SqlServerCmd.CommandText = SQLQuery;
                        // Set Associates insert query with our connection.
                        SqlServerCmd.Connection = conn8;
                        SqlServerDataApapter.SelectCommand = SqlServerCmd; //DataAdapter used to get data from the database and fill that data in datatable
                        SqlServerDataApapter.Fill(Dt08);
                        Dt08.WriteXml(XMLfilePathAndName, XmlWriteMode.WriteSchema); // save data as xml file
                    }
                    catch (Exception ex)
                    {
                        LogAlarms(GetSqltime(), "XML could not be created : " + ex.Message, "FAULT", "Active", "5005");
                    }
                    finally { Dt08.Dispose(); conn8.Close(); conn8.Dispose(); }//Close base server connection.
                };
            }
            else if (DbType == DbTypes.SQLite)
            {
                using (SQLiteConnection conn8 = new SQLiteConnection(conText))
                {
                    try
                    {
                        // Open base server connection.
                        if (conn8.State == ConnectionState.Open) conn8.Close();
                        conn8.Open();
                        // Create Sql String.
                        SqliteCmd.CommandText = SQLQuery;
                        // Set Associates insert query with our connection.
                        SqliteCmd.Connection = conn8;
                        SqliteDataApapter.SelectCommand = SqliteCmd; //DataAdapter used to get data from the database and fill that data in datatable
                        SqliteDataApapter.Fill(Dt08);
                        Dt08.WriteXml(XMLfilePathAndName, XmlWriteMode.WriteSchema); // save data as xml file
                    }
                    catch (Exception ex)
                    {
                        LogAlarms(GetSqltime(), "XML could not be created : " + ex.Message, "FAULT", "Active", "5005");
                    }
                    finally { Dt08.Dispose(); conn8.Close(); conn8.Dispose(); }//Close base server connection.
                };
            }
            else if (DbType == DbTypes.MariaDB)
            {
                using (MySqlConnection conn8 = new MySqlConnection(conText))
                {
                    try
                    {
                        // Open base server connection.
                        if (conn8.State == ConnectionState.Open) conn8.Close();
                        conn8.Open();
                        // Create Sql String.
                        Sqlcmd.CommandText = SQLQuery;
                        // Set Associates insert query with our connection.
                        Sqlcmd.Connection = conn8;
                        da.SelectCommand = Sqlcmd; //DataAdapter used to get data from mysql database and fill that data in datatable
                        da.Fill(Dt08);
                        Dt08.WriteXml(XMLfilePathAndName, XmlWriteMode.WriteSchema); // save data as xml file
                    }
                    catch (Exception ex)
                    {
                        LogAlarms(GetSqltime(), "XML could not be created : " + ex.Message, "FAULT", "Active", "5005");
                    }
                    finally { Dt08.Dispose(); conn8.Close(); conn8.Dispose(); }//Close base server connection.
                };
            }
            else throw new Exception("Data base type not defined or not support.");
        }

        /// <summary>
        /// convert a datatable to simple Comma Separated list(CSV)
        /// </summary>
        /// <param name="table">The data table that you want to save</param>
        /// <param name="filename">File name (Directory is the first character, "c:\tst.csv")</param>
        /// <param name="sepChar">seperator character can be ";" or ","</param>
        /// <returns>it it will create a csv file out of given datatable for the location given!!</returns>
        public void DataTable2CSV(DataTable table, string filename, string sepChar)
        {
            // Opening and closing once creates or empties the file. A bad path throws here,
            // outside the try, straight to the caller; errors inside the try are only logged.
            var writer = new StreamWriter(filename);
            if (writer != null) writer.Close();
            try
            {
                writer = new StreamWriter(filename);

                // first write a line with the columns name
                string sep = "";
                StringBuilder builder = new StringBuilder();
                foreach (DataColumn col in table.Columns)
                {
                    builder.Append(sep).Append(col.ColumnName); // Appending Feild names
                    sep = sepChar;
                }
                // The first line holds the column names, joined with the same separator as the
                // rows.
                writer.WriteLine(builder.ToString());

                // then write all the rows
                foreach (DataRow row in table.Rows)
                {
                    sep = "";
                    builder = new StringBuilder();
                    foreach (DataColumn col in table.Columns)
                    {
                        // Values are written as their text form without quoting or escaping. A
                        // value containing sepChar therefore splits into extra fields, and a
                        // database NULL becomes an empty field.
                        builder.Append(sep).Append(row[col.ColumnName]);
                        sep = sepChar;
                    }
                    writer.WriteLine(builder.ToString());
                }
            }
            catch (Exception ex) { LogAlarms(DateTime.Now.ToString(), " DataTable2CSV " + ex.Message, "FAULT", "Active", "5007"); }
            finally
            {
                if (writer != null) writer.Close();
            }
        }
        /// <summary>
        /// Writes rows only, with no header line. Errors are not caught and reach the caller.
        /// </summary>
        public void DataTable2CSV_2(DataTable table, string filename, string sepChar)
        {
            string output = "";
            foreach (DataRow row in table.Rows)
            {
                string line = "";
                foreach (DataColumn column in table.Columns)
                {
                    line = line + sepChar + row[column.ColumnName].ToString();  //outputs the colum that are needed.              
                }
                // Each line is built with a leading separator that Substring then drops. For
                // example, values 1 and 2 with ";" give ";1;2" and then "1;2". A table with rows
                // but no columns throws here when sepChar is not empty.
                output = output + line.Substring(sepChar.Length) + Environment.NewLine;
            }
            using (StreamWriter sw = new StreamWriter(filename))
            {
                // output already ends in a newline after the last row, so WriteLine leaves one
                // extra empty line at the end of the file.
                sw.WriteLine(output);
            }
        }

        /// <summary>
        /// Returns a datatable from given CSV file
        /// </summary>
        /// <param name="FileName">CVS fileName (Directory is the first character)</param>
        /// <returns>Returns a datatable from given CSV file</returns>
        public DataTable CSV2Datatable(string FileName)
        {
            // Nothing is swallowed here: both read errors and parse errors reach the caller.
            try
            {
                var lines = File.ReadAllLines(FileName);
                var dt = new DataTable();
                // The first line gives the column names, split on plain commas. Quoted fields are
                // not recognised, and every column is typed string. Duplicate header names throw
                // when the columns are added.
                var columns = lines.Take(1).SelectMany(x => x.Split(new[] { "," }, StringSplitOptions.None)).Select(x => new DataColumn(x, typeof(string))).ToArray();
                dt.Columns.AddRange(columns);
                //you can also then add your array down the rows
                dt = lines.Skip(1).Select(x => dt.LoadDataRow(x.Split(new[] { "," }, StringSplitOptions.None), false)).CopyToDataTable();
                return dt;
            }
            catch (IOException) { throw; }
        }

        /// <summary>
        /// Insert into existing MySql DB table ALL DataFrom DataTable
        /// </summary>
        /// <param name="DtDatatable">Datatable for sending data</param>
        /// <param name="DBTableName">Name of the DB table</param>
        public void Datatable2MySQL(DataTable DtDatatable, string DBTableName)
        {


            // Builds one multi-row statement. For columns a and b and two rows the text is
            // "REPLACE into T (`a`,`b`) VALUES(@p0,@p1),(@p2,@p3) ;". With no rows it ends in
            // "VALUES( ;", which the database rejects and CyvilioExcuteSQL logs. The table name
            // goes in as plain text.
            StringBuilder Sb = new StringBuilder("REPLACE into " + DBTableName + " (");
            string sep1 = "";
            string sep2 = "";

            foreach (DataColumn col in DtDatatable.Columns)
            {
                // A backtick inside a column name is doubled, so the name stays inside its quoted
                // identifier.
                Sb.Append(sep1).Append("`").Append(col.ColumnName.Replace("`", "``")).Append("`");
                sep1 = ",";
            }
            Sb.Append(") VALUES(");
            sep2 = "";
            int p = 0;
            foreach (DataRow row in DtDatatable.Rows)
            {
                sep1 = "";
                Sb.Append(sep2);
                foreach (DataColumn col in DtDatatable.Columns)
                {
                    // Each value goes in as a parameter of the command the database type uses.
                    Sb.Append(sep1).Append("@p").Append(p);
                    // Each value is bound on all three shared commands because CyvilioExcuteSQL
                    // runs whichever one matches DbType. Only the last of the three calls advances
                    // p, so all three commands get the same name. p keeps counting across rows, so
                    // every name is unique in the whole statement. For example, 2 columns by 3
                    // rows bind @p0 to @p5.
                    Sqlcmd.Parameters.AddWithValue("@p" + p, row[col.ColumnName]);
                    SqlServerCmd.Parameters.AddWithValue("@p" + p, row[col.ColumnName]);
                    SqliteCmd.Parameters.AddWithValue("@p" + p++, row[col.ColumnName]);
                    sep1 = ",";
                }
                Sb.Append(")");
                sep2 = ",(";
            }
            Sb.Append(" ;");
            CyvilioExcuteSQL(Sb.ToString());
            // The parameters must be cleared here because the same command objects are reused by
            // every later call. A second Datatable2MySQL would otherwise add another @p0 next to
            // the old one. CyvilioExcuteSQL logs database errors instead of throwing, so this runs
            // after a failed statement too. Only an unsupported DbType throws before reaching it.
            Sqlcmd.Parameters.Clear();
            SqlServerCmd.Parameters.Clear();
            SqliteCmd.Parameters.Clear();
        }

        /// <summary>
        /// Adding a new colomn into existing Database
        /// </summary>
        /// <param name="colmnName">colomn name</param>
        /// <param name="tableName">table name in Db</param>
        /// <param name="typeData">Data type int bit string etc</param>
        /// <param name="DefaultValue">it needs to be initialized</param>
        public void AddColomnToDataTable(string colmnName, string tableName, string typeData, string DefaultValue)
        {
            // The column is added only when CheckifColomnExist does not find it. DefaultValue goes
            // into the SQL as text, so a string default needs its own quotes. For example,
            // colmnName "speed", typeData "int" and DefaultValue "0" give "alter table t add
            // `speed` int default 0 NOT NULL;". Because of NOT NULL, existing rows take the
            // default.
            if (!CheckifColomnExist(colmnName, tableName))
            {
                string ADD_TABLE_COLOMN = "alter table " + tableName + " add `" + colmnName + "` " + typeData + " default " + DefaultValue + " NOT NULL;";
                // SQL Server does not accept backticks; they become spaces, leaving the plain
                // column name.
                if (DbType == DbTypes.SqlServer)
                    ADD_TABLE_COLOMN = ADD_TABLE_COLOMN.Replace('`', ' ');
                try
                {
                    if (DbType == DbTypes.MySQL)
                    {
                        MySqlCommand cmd51 = new MySqlCommand();
                        MySqlConnection conn51 = new MySqlConnection(conText);
                        try
                        {
                            conn51.Open();// Open the Mysql connection.
                            cmd51.Connection = conn51;
                            cmd51.CommandText = ADD_TABLE_COLOMN;//this becomes SQl as given
                            cmd51.ExecuteReader();
                            if (conn51.State == ConnectionState.Open) conn51.Close();
                        }

                        catch (Exception) { throw; }
                    }
                    else if (DbType == DbTypes.SqlServer)
                    {
                        SqlCommand cmd51 = new SqlCommand();
                        SqlConnection conn51 = new SqlConnection(conText);
                        try
                        {
                            conn51.Open(); // Open the connection.
                            cmd51.Connection = conn51;
                            cmd51.CommandText = ADD_TABLE_COLOMN;//this becomes SQl as given
                            cmd51.ExecuteReader();
                            if (conn51.State == ConnectionState.Open) conn51.Close();
                        }

                        catch (Exception) { throw; }
                    }
                    else if (DbType == DbTypes.SQLite)
                    {
                        SQLiteCommand cmd51 = new SQLiteCommand();
                        SQLiteConnection conn51 = new SQLiteConnection(conText);
                        try
                        {
                            conn51.Open(); // Open the connection.
                            cmd51.Connection = conn51;
                            cmd51.CommandText = ADD_TABLE_COLOMN;//this becomes SQl as given
                            cmd51.ExecuteReader();
                            if (conn51.State == ConnectionState.Open) conn51.Close();
                        }

                        catch (Exception) { throw; }
                    }
                    else if (DbType == DbTypes.MariaDB)
                    {
                        MySqlCommand cmd51 = new MySqlCommand();
                        MySqlConnection conn51 = new MySqlConnection(conText);
                        try
                        {
                            conn51.Open();// Open the Mysql connection.
                            cmd51.Connection = conn51;
                            cmd51.CommandText = ADD_TABLE_COLOMN;//this becomes SQl as given
                            cmd51.ExecuteReader();
                            if (conn51.State == ConnectionState.Open) conn51.Close();
                        }

                        catch (Exception) { throw; }
                    }
                    else throw new Exception("Data base type not defined or not support.");
                }
                catch (Exception ex)
                {
                    // The inner catches rethrow to here. The error is logged with code 5003 and
                    // not passed to the caller.
                    LogAlarms(GetSqltime(), "AddColomnToDataTable : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003");
                }
            }
                
        }
        /// <summary>
        /// Cheks if colomn exist in the data base - used for any dynamic creation of the colomn
        /// </summary>
        /// <param name="colmnnName"></param>
        /// <param name="tableName"></param>
        /// <returns>true or false!</returns>
        public bool CheckifColomnExist(string colmnnName, string tableName)
        {
            bool exists = false;
            // Only the column list of the result matters, so five rows are enough. Column names
            // come from the result schema, so a table with no rows still lists its columns. If the
            // read fails, the table has no columns and false is returned.
            var dt = CyvilioReadMyDBtoDatatable("Select * from " + tableName + " limit 5");
            if (dt.Columns.IndexOf(colmnnName) == -1) { exists = false; }
            else { exists = true; }
            return exists;
        }

        /// <summary>
        /// Return string value of current time 
        /// </summary>
        /// <returns>String value of time</returns>
        public string GetSqltime()
        {
            // Local time in 24-hour, year-first form, which MySQL accepts for DATETIME values. "0"
            // is returned only if formatting fails.
            string timestring = "0";
            try { timestring = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }
            catch (Exception ex) { LogAlarms(DateTime.Now.ToString(), " GetSqltime : " + ex.Message, "FAULT", "Active", "5004"); }
            return timestring;
        }
        /// <summary>
        /// Converts a unix timestamp to an array or string in windows format
        /// </summary>
        /// <param name="UnixTimeStamp">Unix timestamp to convert</param>
        /// <returns>Windows format date and time</returns>
        public string TimeStampToWindows(double UnixTimeStamp)
        {
            // The seconds are added to midnight at the Unix epoch and formatted without converting
            // to local time. Fractions of a second are dropped by the format. If AddSeconds throws
            // for an out-of-range value, the failure is logged and the unchanged starting value is
            // returned.
            DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            try
            {
                dtDateTime = dtDateTime.AddSeconds(UnixTimeStamp);
            }
            catch (Exception ex) { LogAlarms(DateTime.Now.ToString(), " TimeStampToWindows : " + ex.Message, "FAULT", "Active", "5004"); }
            return dtDateTime.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Add some text to the Database Log file for each day.. usually for debuging purposes
        /// </summary>
        /// <param name="TextToAdd">String value to be added to the file</param>
        public void ClearAndLogTofile(string TextToAdd)
        {
            // There is one file per hour. The date part keeps the spaces from its format string,
            // and the hour is not zero-padded, so nine o'clock ends in "- 9.log".
            // RootDirectoryforData is joined without a separator and must end with one. Text is
            // appended as given, with no newline added. Creating the folder happens outside the
            // try, so that failure reaches the caller.
            string path = RootDirectoryforData + "BSLog\\" + DateTime.Now.Date.ToString("yyyy - MM - dd - ") + DateTime.Now.Hour.ToString() + ".log";
            if (!Directory.Exists(RootDirectoryforData + "BSLog")) Directory.CreateDirectory(RootDirectoryforData + "BSLog");
            try
            {
                if (File.Exists(path))
                    File.AppendAllText(path, TextToAdd);
                else File.WriteAllText(path, TextToAdd);// Create a file to write to.                  
            }
            catch (Exception ex)
            {
                LogAlarms(DateTime.Now.ToString(), " ClearAndLogTofile 2 : " + ex.Message, "FAULT", "Active", "5010");
            }
        }
        /// <summary>
        /// Add some text to the Database Log file for each day inside the given root directory.
        /// </summary>
        /// <param name="TextToAdd">String value to be added to the file</param>
        /// <param name="RootDirectory">Directory that holds the log folder</param>
        public void ClearAndLogTofile(string TextToAdd, string RootDirectory)
        {
            // Same naming and rules as the overload above, with RootDirectory in place of
            // RootDirectoryforData.
            string path = RootDirectory + "BSLog\\" + DateTime.Now.Date.ToString("yyyy - MM - dd - ") + DateTime.Now.Hour.ToString() + ".log";
            if (!Directory.Exists(RootDirectory + "BSLog")) Directory.CreateDirectory(RootDirectory + "BSLog");
            try
            {
                if (File.Exists(path))
                    File.AppendAllText(path, TextToAdd);
                else File.WriteAllText(path, TextToAdd);// Create a file to write to.                  
            }
            catch (Exception ex)
            {
                LogAlarms(DateTime.Now.ToString(), " ClearAndLogTofile 2 : " + ex.Message, "FAULT", "Active", "5010");
            }
        }
        /// <summary>
        /// Log alarms - General function for logging alarms ans events
        /// </summary>
        /// <param name="Timestamp">Only versioned for now</param>
        /// <param name="Message">Event Message</param>
        /// <param name="Priority">Must be Match with the defined in AlarmCodes Enum</param>
        /// <param name="Status">Active or inactive</param>
        /// <param name="AlarmCode">Unique alarm code</param>
        public void LogAlarms(string Timestamp, string Message, string Priority, string Status, string AlarmCode)
        {
            // Every fault and event raised in this class is written through here to the hourly
            // file under BSAlm, including those raised from catch blocks.
            AlarmsLogTofile(DateTime.Now.ToString() + " " + Message + " / " + Message + " / " + Priority + " / " + Status + " / " + AlarmCode + Environment.NewLine);
            if(DbType == DbTypes.MySQL)
                using (MySqlConnection conn2 = new MySqlConnection(conText))
                {
                    string cmd13 = "Select AlarmCode from usersAlarms where Ack = 'Active' And message ='" + Message + "' ";
                    try
                    {
                    }
                    finally { conn2.Close(); conn2.Dispose(); }
                };
        }
        /// <summary>
        /// Adds the alarm text to the alarm log file of the current hour.
        /// </summary>
        /// <param name="TextToAdd">Log this text the that specific file</param>
        public void AlarmsLogTofile(string TextToAdd)
        {
            // The alarm file uses the same hourly naming under BSAlm. Creating the folder happens
            // outside the try. Since LogAlarms is called from catch blocks throughout this class,
            // such a failure escapes from those handlers.
            string path = RootDirectoryforData + "BSAlm\\" + DateTime.Now.Date.ToString("yyyy - MM - dd - ") + DateTime.Now.Hour.ToString() + ".log";
            if (!Directory.Exists(RootDirectoryforData + "BSAlm")) Directory.CreateDirectory(RootDirectoryforData + "BSAlm");
            try
            {
                if (File.Exists(path))
                    File.AppendAllText(path, TextToAdd);
                else File.WriteAllText(path, TextToAdd);// Create a file to write to.                  
            }
            catch (Exception)
            {
                // The alarm log itself cannot be written: nothing is left to log it to.
            }
        }

        /// <summary>
        /// This will be used internall and externally!!
        /// </summary>
        /// <param name="TableName">Saving setting: Table to save "settings" </param>
        /// <param name="ColmnName">Saving setting: Colmn to save "group" </param>
        /// <param name="ColmnValue">Saving setting: Colmn to save "name" </param>
        /// <param name="FeildName">Saving setting: Data "group name" </param>
        /// <param name="Value">Saving setting: Data "name"</param>
        public void SaveToDataBase(string TableName, string ColmnName, string ColmnValue, string FeildName, string Value)
        {
            if (DbType == DbTypes.MySQL)
                using (MySqlConnection conn6 = new MySqlConnection(conText))
                {
                    try
                    {
                        // Open the Mysql connection.
                        if (conn6.State == ConnectionState.Open) conn6.Close();
                        conn6.Open();
                        // string to query
                        SqlString = "REPLACE INTO " + TableName + " (`" + ColmnName + "`,`" + ColmnValue + "`) VALUES(@FeildName,@Value)";
                        // Set Associates insert query with our connection.
                        Sqlcmd.Connection = conn6;
                        // Table and column names are pasted in between backticks; only the two
                        // values are parameters, with null sent as "". REPLACE overwrites the row
                        // that holds the same key.
                        Sqlcmd.CommandText = SqlString;
                        // Clearing first drops any parameters left on the shared command by an
                        // earlier call.
                        Sqlcmd.Parameters.Clear();
                        Sqlcmd.Parameters.AddWithValue("@FeildName", FeildName ?? "");
                        Sqlcmd.Parameters.AddWithValue("@Value", Value ?? "");
                        // Execute the Mysql query.
                        SqlResult = Sqlcmd.ExecuteNonQuery();
                        if (SqlResult == 0)
                            LogAlarms(GetSqltime(), "SaveToDataBase : No saved Record !!! ", "FAULT", "Active", "301");
                    }
                    catch (Exception ex) { LogAlarms(GetSqltime(), "SaveToDataBase : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003"); }
                    finally { conn6.Close(); conn6.Dispose(); }//Close base server connection.
                }
            else if (DbType == DbTypes.SqlServer)
                using (SqlConnection conn6 = new SqlConnection(conText))
                {
                    try
                    {
                        // Open the connection.
                        if (conn6.State == ConnectionState.Open) conn6.Close();
                        conn6.Open();
                        // string to query
                        SqlString = "REPLACE INTO " + TableName + " (`" + ColmnName + "`,`" + ColmnValue + "`) VALUES(@FeildName,@Value)";
                        // Set Associates insert query with our connection.
                        SqlServerCmd.Connection = conn6;
                        SqlServerCmd.CommandText = SqlString;
                        SqlServerCmd.Parameters.Clear();
                        SqlServerCmd.Parameters.AddWithValue("@FeildName", FeildName ?? "");
                        SqlServerCmd.Parameters.AddWithValue("@Value", Value ?? "");
                        // Execute the query.
                        SqlResult = SqlServerCmd.ExecuteNonQuery();
                        if (SqlResult == 0)
                            LogAlarms(GetSqltime(), "SaveToDataBase : No saved Record !!! ", "FAULT", "Active", "301");
                    }
                    catch (Exception ex) { LogAlarms(GetSqltime(), "SaveToDataBase : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003"); }
                    finally { conn6.Close(); conn6.Dispose(); }//Close base server connection.
                }
            else if (DbType == DbTypes.SQLite)
                using (SQLiteConnection conn6 = new SQLiteConnection(conText))
                {
                    try
                    {
                        // Open the connection.
                        if (conn6.State == ConnectionState.Open) conn6.Close();
                        conn6.Open();
                        // string to query
                        SqlString = "REPLACE INTO " + TableName + " (`" + ColmnName + "`,`" + ColmnValue + "`) VALUES(@FeildName,@Value)";
                        // Set Associates insert query with our connection.
                        SqliteCmd.Connection = conn6;
                        SqliteCmd.CommandText = SqlString;
                        SqliteCmd.Parameters.Clear();
                        SqliteCmd.Parameters.AddWithValue("@FeildName", FeildName ?? "");
                        SqliteCmd.Parameters.AddWithValue("@Value", Value ?? "");
                        // Execute the query.
                        SqlResult = SqliteCmd.ExecuteNonQuery();
                        if (SqlResult == 0)
                            LogAlarms(GetSqltime(), "SaveToDataBase : No saved Record !!! ", "FAULT", "Active", "301");
                    }
                    catch (Exception ex) { LogAlarms(GetSqltime(), "SaveToDataBase : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003"); }
                    finally { conn6.Close(); conn6.Dispose(); }//Close base server connection.
                }
            else if (DbType == DbTypes.MariaDB)
                using (MySqlConnection conn6 = new MySqlConnection(conText))
                {
                    try
                    {
                        // Open the Mysql connection.
                        if (conn6.State == ConnectionState.Open) conn6.Close();
                        conn6.Open();
                        // string to query
                        SqlString = "REPLACE INTO " + TableName + " (`" + ColmnName + "`,`" + ColmnValue + "`) VALUES(@FeildName,@Value)";
                        // Set Associates insert query with our connection.
                        Sqlcmd.Connection = conn6;
                        Sqlcmd.CommandText = SqlString;
                        Sqlcmd.Parameters.Clear();
                        Sqlcmd.Parameters.AddWithValue("@FeildName", FeildName ?? "");
                        Sqlcmd.Parameters.AddWithValue("@Value", Value ?? "");
                        // Execute the Mysql query.
                        SqlResult = Sqlcmd.ExecuteNonQuery();
                        if (SqlResult == 0)
                            LogAlarms(GetSqltime(), "SaveToDataBase : No saved Record !!! ", "FAULT", "Active", "301");
                    }
                    catch (Exception ex) { LogAlarms(GetSqltime(), "SaveToDataBase : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003"); }
                    finally { conn6.Close(); conn6.Dispose(); }//Close base server connection.
                }
            else throw new Exception("Data base type not defined or not support.");
        }

        /// <summary>
        /// This will be used internall and externally!!
        /// </summary>
        /// <param name="TableName">Saving setting: Table to save "settings" </param>
        /// <param name="ColmnName">Saving setting: Colmn to save "group" </param>
        /// <param name="ColmnValue">Saving setting: Colmn to save "name" </param>
        /// <param name="FeildName">Saving setting: Data "group name" </param>
        /// <param name="Condition">Saving setting: Data "name"</param>
        public string ReadFromDataBase(string TableName, string ColmnName, string ColmnValue, string FeildName, string Condition = "")
        {
            string value="";
            // Condition is raw SQL appended after the bound key test; only FeildName is sent as a
            // parameter. For ColmnValue "name", FeildName "speed" and Condition "grp='A'" the
            // query ends in "Where `name`=@FeildName And grp='A'".
            if (Condition != "")
                Condition = " And " + Condition;
            // TableName, ColmnName and ColmnValue go into the query as text; only FeildName is
            // bound.
            var feildParameter = new KeyValuePair<string, string>("@FeildName", FeildName);
            // SQL Server does not accept backtick quoting, so the column is left unquoted there.
            // Every other type quotes it.
            if (DbType == DbTypes.SqlServer)
                value = ReadOneValueWithParameters("Select " + ColmnName + " from " + TableName + " Where " + ColmnValue + "=@FeildName" + Condition, feildParameter);
            else value = ReadOneValueWithParameters("Select " + ColmnName + " from " + TableName + " Where `" + ColmnValue + "`=@FeildName" + Condition, feildParameter);
            return value;
        }

        /// <summary>
        /// Binds the same values on all three shared commands because CyvilioReadOneValue picks its
        /// command by DbType and binds nothing itself. Null values are sent as "". The finally
        /// clears them even when the read throws, so the next query on these commands starts
        /// without left-over parameters.
        /// </summary>
        private string ReadOneValueWithParameters(string SQLQuery, params KeyValuePair<string, string>[] Parameters)
        {
            Sqlcmd.Parameters.Clear();
            SqlServerCmd.Parameters.Clear();
            SqliteCmd.Parameters.Clear();
            foreach (var p in Parameters)
            {
                Sqlcmd.Parameters.AddWithValue(p.Key, p.Value ?? "");
                SqlServerCmd.Parameters.AddWithValue(p.Key, p.Value ?? "");
                SqliteCmd.Parameters.AddWithValue(p.Key, p.Value ?? "");
            }
            // CyvilioReadOneValue throws only for an unsupported DbType. Database errors come back
            // as "".
            try { return CyvilioReadOneValue(SQLQuery); }
            finally
            {
                Sqlcmd.Parameters.Clear();
                SqlServerCmd.Parameters.Clear();
                SqliteCmd.Parameters.Clear();
            }
        }
        
        /// <summary>
        /// Save settings to DB
        /// </summary>
        /// <param name="SettingGroup">Group name</param>
        /// <param name="SettingKey">Setting Name</param>
        /// <param name="SettingValue">SettingValue</param>
        public void SaveSettingToDB(string SettingGroup, string SettingKey, string SettingValue)
        {
            if (DbType == DbTypes.MySQL)
                using (MySqlConnection conn7 = new MySqlConnection(conText))
                {
                    try
                    {
                        // Open the Mysql connection.
                        if (conn7.State == ConnectionState.Open) conn7.Close();
                        conn7.Open();
                        // string to query
                        SqlString = "REPLACE INTO " + SettingTableName + " (`group`,`name`,`value`) VALUES(@SettingGroup,@SettingKey,@SettingValue);";
                        // Set Associates insert query with our connection.
                        Sqlcmd.Connection = conn7;
                        Sqlcmd.CommandText = SqlString;
                        Sqlcmd.Parameters.Clear();
                        Sqlcmd.Parameters.AddWithValue("@SettingGroup", SettingGroup ?? "");
                        Sqlcmd.Parameters.AddWithValue("@SettingKey", SettingKey ?? "");
                        Sqlcmd.Parameters.AddWithValue("@SettingValue", SettingValue ?? "");
                        // Execute the Mysql query.
                        SqlResult = Sqlcmd.ExecuteNonQuery();
                        if (SqlResult == 0)
                            LogAlarms(GetSqltime(), "SaveToDataBase : No saved Record !!! ", "FAULT", "Active", "301");
                    }
                    // Open Data base open and Exception Handling
                    catch (Exception ex) { LogAlarms(GetSqltime(), "SaveSettingToDB : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003"); }
                    finally { conn7.Close(); conn7.Dispose(); }//Close base server connection.
                }
            else if (DbType == DbTypes.SqlServer)
                using (MySqlConnection conn7 = new MySqlConnection(conText))
                {
                    try
                    {
                        // Open the Mysql connection.
                        if (conn7.State == ConnectionState.Open) conn7.Close();
                        conn7.Open();
                        // string to query
                        SqlString = "REPLACE INTO " + SettingTableName + " (group,name,value) VALUES(@SettingGroup,@SettingKey,@SettingValue);";
                        // Set Associates insert query with our connection.
                        Sqlcmd.Connection = conn7;
                        Sqlcmd.CommandText = SqlString;
                        Sqlcmd.Parameters.Clear();
                        Sqlcmd.Parameters.AddWithValue("@SettingGroup", SettingGroup ?? "");
                        Sqlcmd.Parameters.AddWithValue("@SettingKey", SettingKey ?? "");
                        Sqlcmd.Parameters.AddWithValue("@SettingValue", SettingValue ?? "");
                        // Execute the Mysql query.
                        SqlResult = Sqlcmd.ExecuteNonQuery();
                        if (SqlResult == 0)
                            LogAlarms(GetSqltime(), "SaveToDataBase : No saved Record !!! ", "FAULT", "Active", "301");
                    }
                    // Open Data base open and Exception Handling
                    catch (Exception ex) { LogAlarms(GetSqltime(), "SaveSettingToDB : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003"); }
                    finally { conn7.Close(); conn7.Dispose(); }//Close base server connection.
                }
            else if (DbType == DbTypes.SQLite)
                using (SQLiteConnection conn7 = new SQLiteConnection(conText))
                {
                    try
                    {
                        // Open the connection.
                        if (conn7.State == ConnectionState.Open) conn7.Close();
                        conn7.Open();
                        // string to query
                        SqlString = "REPLACE INTO " + SettingTableName + " (`group`,`name`,`value`) VALUES(@SettingGroup,@SettingKey,@SettingValue);";
                        // Set Associates insert query with our connection.
                        SqliteCmd.Connection = conn7;
                        SqliteCmd.CommandText = SqlString;
                        SqliteCmd.Parameters.Clear();
                        SqliteCmd.Parameters.AddWithValue("@SettingGroup", SettingGroup ?? "");
                        SqliteCmd.Parameters.AddWithValue("@SettingKey", SettingKey ?? "");
                        SqliteCmd.Parameters.AddWithValue("@SettingValue", SettingValue ?? "");
                        // Execute the query.
                        SqlResult = SqliteCmd.ExecuteNonQuery();
                        if (SqlResult == 0)
                            LogAlarms(GetSqltime(), "SaveToDataBase : No saved Record !!! ", "FAULT", "Active", "301");
                    }
                    // Open Data base open and Exception Handling
                    catch (Exception ex) { LogAlarms(GetSqltime(), "SaveSettingToDB : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003"); }
                    finally { conn7.Close(); conn7.Dispose(); }//Close base server connection.
                }
            else if (DbType == DbTypes.MariaDB)
                using (MySqlConnection conn7 = new MySqlConnection(conText))
                {
                    try
                    {
                        // Open the Mysql connection.
                        if (conn7.State == ConnectionState.Open) conn7.Close();
                        conn7.Open();
                        // string to query
                        SqlString = "REPLACE INTO " + SettingTableName + " (`group`,`name`,`value`) VALUES(@SettingGroup,@SettingKey,@SettingValue);";
                        // Set Associates insert query with our connection.
                        Sqlcmd.Connection = conn7;
                        Sqlcmd.CommandText = SqlString;
                        Sqlcmd.Parameters.Clear();
                        Sqlcmd.Parameters.AddWithValue("@SettingGroup", SettingGroup ?? "");
                        Sqlcmd.Parameters.AddWithValue("@SettingKey", SettingKey ?? "");
                        Sqlcmd.Parameters.AddWithValue("@SettingValue", SettingValue ?? "");
                        // Execute the Mysql query.
                        SqlResult = Sqlcmd.ExecuteNonQuery();
                        if (SqlResult == 0)
                            LogAlarms(GetSqltime(), "SaveToDataBase : No saved Record !!! ", "FAULT", "Active", "301");
                    }
                    // Open Data base open and Exception Handling
                    catch (Exception ex) { LogAlarms(GetSqltime(), "SaveSettingToDB : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003"); }
                    finally { conn7.Close(); conn7.Dispose(); }//Close base server connection.
                }
            else throw new Exception("Data base type not defined or not support.");
        }
        /// <summary>
        /// retrieve data from DB based on the settngs given.
        /// </summary>
        /// <param name="SettingGroup">Group name</param>
        /// <param name="SettingKey">Setting Name</param>
        /// <returns>Setting Value</returns>
        public string ReadSettingsFromdb(string SettingGroup, string SettingKey)
        {
            string value;
            var groupParameter = new KeyValuePair<string, string>("@SettingGroup", SettingGroup);
            var keyParameter = new KeyValuePair<string, string>("@SettingKey", SettingKey);
            // The SQL Server query leaves group and name unquoted because backticks are not
            // accepted there.
            if (DbType == DbTypes.SqlServer)
                value = ReadOneValueWithParameters("Select value from " + SettingTableName + " Where group=@SettingGroup and name=@SettingKey;", groupParameter, keyParameter);
            else value = ReadOneValueWithParameters("Select value from " + SettingTableName + " Where `group`=@SettingGroup and `name`=@SettingKey;", groupParameter, keyParameter);
            // A missing or empty setting is written back as "0" and "0" is returned, so a read can
            // insert a row. A setting whose stored value really is "" also comes back as "0" and
            // is rewritten.
            if (value == "" || value == null)
            {
                SaveSettingToDB(SettingGroup, SettingKey, "0");
                value = "0";
            }
            return value;
        }

        /// <summary>
        /// Adds a timestamped line to the given text and to the log file.
        /// </summary>
        /// <param name="ConsoleScreen">holds the text.</param>
        /// <param name="text">the variable to be added</param>
        public string ConsoleWriteLine(string ConsoleScreen, string text)
        {
            // On failure the input text is returned unchanged, so the caller's screen text never
            // loses lines. The new line also goes to the hourly BSLog file, without a newline of
            // its own.
            string console= ConsoleScreen;
            try
            {
                text = DateTime.Now.ToString() + " = " + text; //timestamp
                ClearAndLogTofile(text); //Log to file
                console = ConsoleScreen + text + System.Environment.NewLine;//text goes down
            }
            catch (Exception ex) { LogAlarms(DateTime.Now.ToString(), " ConsoleWriteLine : " + ex.Message, "FAULT", "Active", "5011"); }
            return console;
        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing.
            if (!_disposedValue)
            {
                _disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.

        /// <summary>
        /// Marks this instance as disposed.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in the Dispose (bool disposing) above.
            Dispose(true);
        }
        #endregion


    }
}
