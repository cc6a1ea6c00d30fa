using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelteLor;
using MySql.Data.MySqlClient;
using Xunit;

namespace RalriTor.Tests
{
    /// <summary>
    /// Logging to a database through the real MainForm (connected as a slave on 127.0.0.1, ports
    /// 15220-15239 and 15322) against MariaDB on 127.0.0.1, a SQLite file, and the calls of both
    /// copies of AlbetraGeneralDatabase. Every MariaDB database made here is named ralritor_test_*
    /// (in any case) and dropped.
    /// </summary>
    public class DatabaseTests
    {
        const string Server = "server=127.0.0.1;port=3306;user id=ralritor;password=ralritor;";

        static string NewDatabase() => "ralritor_test_" + Guid.NewGuid().ToString("N").Substring(0, 12);

        /// <summary>First value of the query; the values are passed as @p0, @p1, ...</summary>
        static object Query(string sql, params object[] values)
        {
            using (var con = new MySqlConnection(Server))
            using (var cmd = new MySqlCommand(sql, con))
            {
                con.Open();
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                return cmd.ExecuteScalar();
            }
        }

        static void Drop(string database) => Query("DROP DATABASE IF EXISTS `" + database + "`");

        /// <summary>A data root whose alarm log of this hour cannot be written: a folder stands where the file would be.</summary>
        static string UnwritableAlarmLog()
        {
            string root = Path.Combine(Path.GetTempPath(), "ralritor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "BSAlm", DateTime.Now.Date.ToString("yyyy - MM - dd - ") + DateTime.Now.Hour + ".log"));
            return root;
        }

        static long Rows(string database, string table) => Convert.ToInt64(Query("SELECT COUNT(*) FROM `" + database + "`.`" + table + "`"));

        static void Wait(int milliseconds)
        {
            var clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        static void UseDatabase(FormHarness h, string database, string table)
        {
            h.Control<TextBox>("ConString_txt").Text = "server=127.0.0.1;port=3306;database=" + database + ";user id=ralritor;password=ralritor";
            h.Control<ComboBox>("ddl_TableName").Text = table;
        }

        [Fact]
        public void DbLog_TestBuildStartStopTruncate_LogsTheFlaggedRowsOncePerLogTime()
        {
            // The connection string is taken as typed: the database keeps the case of its name.
            string database = NewDatabase().Replace("ralritor_test_", "RalriTor_Test_");
            try
            {
                using (var h = LoggingTests.Connect(15220, "3"))
                {
                    h.Grid.Rows[0].Cells[7].Value = "True";
                    h.Grid.Rows[2].Cells[7].Value = "True";
                    UseDatabase(h, database, "pmmlog_read");
                    h.Control<TextBox>("LogTimeDB_txt").Text = "3000";

                    LoggingTests.Answering("OK", () => h.Click("btn_Test_Con"));
                    Assert.True(h.Get<bool>("IfConnectDB"));
                    h.Click("btn_Build_DB");
                    Assert.Equal(3L, Convert.ToInt64(Query("SELECT COUNT(*) FROM information_schema.tables WHERE BINARY table_schema = @p0", database)));

                    // Start inserts at once and then every 3000 ms: 1.5 s later there is one row,
                    // with a column for each flagged address.
                    h.Click("btn_StartStop_LogDB");
                    Wait(1500);
                    h.Click("btn_StartStop_LogDB");
                    Assert.Equal(1L, Rows(database, "pmmlog_read"));
                    Assert.Equal("0,0", Query("SELECT CONCAT(`0`, ',', `2`) FROM `" + database + "`.`pmmlog_read`"));

                    h.Click("btn_Truncate");
                    Assert.Equal(0L, Rows(database, "pmmlog_read"));
                }
            }
            finally
            {
                Drop(database);
                Drop(database.ToLower());
            }
        }

        [Fact]
        public void DbLog_EachTableTakesItsOwnGridColumn()
        {
            string database = NewDatabase();
            try
            {
                using (var h = LoggingTests.Connect(15221, "2"))
                {
                    for (int row = 0; row < 2; row++)
                    {
                        // Raw Value, Value and Write Value of the two flagged rows.
                        h.Grid.Rows[row].Cells[3].Value = "3" + row;
                        h.Grid.Rows[row].Cells[4].Value = "4" + row;
                        h.Grid.Rows[row].Cells[6].Value = "6" + row;
                        h.Grid.Rows[row].Cells[7].Value = "True";
                    }
                    foreach (var table in new[] { "pmmlog_read", "pmmlog_raw", "pmmlog_write" })
                    {
                        UseDatabase(h, database, table);
                        h.Click("btn_Build_DB");
                        h.Call("StartLogDB");
                    }
                    Assert.Equal("40,41", Query("SELECT CONCAT(`0`, ',', `1`) FROM `" + database + "`.`pmmlog_read`"));
                    Assert.Equal("30,31", Query("SELECT CONCAT(`0`, ',', `1`) FROM `" + database + "`.`pmmlog_raw`"));
                    Assert.Equal("60,61", Query("SELECT CONCAT(`0`, ',', `1`) FROM `" + database + "`.`pmmlog_write`"));
                }
            }
            finally { Drop(database); }
        }

        [Fact]
        public void DbLog_WhileReadWriteIsStartedAgainAndAgain_ReadsOnlyWholeGrids()
        {
            string database = NewDatabase();
            try
            {
                using (var h = LoggingTests.Connect(15322, "300"))
                {
                    UseDatabase(h, database, "pmmlog_read");
                    h.Control<TextBox>("LogTimeDB_txt").Text = "0";
                    h.Click("btn_Build_DB");
                    h.Click("btn_StartStop_LogDB");
                    // Each start clears the grid and fills it again, while logging runs; a row
                    // added takes a millisecond longer, as on a busy machine.
                    h.Grid.RowsAdded += (s, e) => System.Threading.Thread.Sleep(1);
                    for (int i = 0; i < 3; i++) h.Call("StartReadWrite");
                    h.Click("btn_StartStop_LogDB");
                    Wait(500);
                    Assert.DoesNotContain("btn_StartStop_LogDB", MasterSlaveTests.Alarms(h));
                }
            }
            finally { Drop(database); }
        }

        [Fact]
        public void DbTest_ConnectsToASqliteFileAndToMariaDbWithTheUserAsDatabaseName_AndAWrongPasswordSaysNotConnect()
        {
            using (var h = new FormHarness())
            {
                string file = Path.Combine(h.Directory_, "Log.db");
                h.Control<RadioButton>("RB_SqlLite").Checked = true;
                h.Control<TextBox>("ConString_txt").Text = "Data Source=" + file;
                LoggingTests.Answering("OK", () => h.Click("btn_Test_Con"));
                Assert.True(h.Get<bool>("IfConnectDB"));
                Assert.True(File.Exists(file));

                // The test opens the server without the database; the user keeps its name.
                h.Control<RadioButton>("RB_MySql").Checked = true;
                h.Control<TextBox>("ConString_txt").Text = "server=127.0.0.1;port=3306;database=ralritor;user id=ralritor;password=ralritor";
                LoggingTests.Answering("OK", () => h.Click("btn_Test_Con"));
                Assert.True(h.Get<bool>("IfConnectDB"));

                h.Control<TextBox>("ConString_txt").Text = "server=127.0.0.1;port=3306;user id=ralritor;password=wrong";
                LoggingTests.Answering("OK", () => h.Click("btn_Test_Con"));
                Assert.False(h.Control<Button>("btn_Build_DB").Enabled);
                Assert.Contains("failed", h.Control<TextBox>("ModBus_Master_Console").Text);
            }
        }

        /// <summary>The MySQL and MariaDB create calls of both copies, as the given user, from the template file
        /// in the working directory.</summary>
        [Theory]
        [InlineData(DbTypes.MySQL)]
        [InlineData(DbTypes.MariaDB)]
        public void CreateDatabaseFromTemplate_OnMySqlAndMariaDb_LogsInAsTheGivenUser(DbTypes type)
        {
            string old = Directory.GetCurrentDirectory(), directory = Path.Combine(Path.GetTempPath(), NewDatabase());
            string database002 = NewDatabase(), database003 = NewDatabase();
            Directory.CreateDirectory(directory);
            Directory.SetCurrentDirectory(directory);
            try
            {
                File.WriteAllText("templatemysql.txt", "CREATE DATABASE PMMOPCDB");
                Assert.Equal("Done", new BelteLor.AlbetraGeneralDatabase { DbType = type }.AlbetraCreatDataBase(database002, "ralritor", "ralritor", "Done"));
                Assert.Equal("Done", new AlbetraGeneralDatabase { DbType = type }.AlbetraCreatDataBase(database003, "ralritor", "ralritor", "Done"));
                Assert.Equal(2L, Convert.ToInt64(Query("SELECT COUNT(*) FROM information_schema.schemata WHERE schema_name IN (@p0, @p1)", database002, database003)));
            }
            finally
            {
                Directory.SetCurrentDirectory(old);
                Directory.Delete(directory, true);
                Drop(database002);
                Drop(database003);
            }
        }

        [Fact]
        public void Library002_OnMariaDb_CreatesRunsReadsConvertsAndKeepsSettings()
        {
            string database = NewDatabase();
            try
            {
                using (var db = new BelteLor.AlbetraGeneralDatabase { DbType = DbTypes.MariaDB })
                {
                    db.AlbetraCreatDataBase("CREATE DATABASE `" + database + "`", "", Server);
                    db.conText = Server + "database=" + database;
                    Library002Calls(db, "VARCHAR(40)");
                }
            }
            finally { Drop(database); }
        }

        [Fact]
        public void Library002_OnSqlite_CreatesRunsReadsConvertsAndKeepsSettings()
        {
            string directory = Path.Combine(Path.GetTempPath(), "ralritor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                using (var db = new BelteLor.AlbetraGeneralDatabase { DbType = DbTypes.SQLite })
                {
                    db.AlbetraCreatDataBase("CREATE TABLE pumps (id INTEGER, name TEXT)", "plant", directory + "/?.db");
                    db.conText = "Data Source=" + directory + "/plant.db";
                    Library002Calls(db, "TEXT");
                }
            }
            finally { Directory.Delete(directory, true); }
        }

        /// <summary>Run SQL with a parameter, read a value and a DataTable, CSV and back, settings.</summary>
        static void Library002Calls(BelteLor.AlbetraGeneralDatabase db, string text)
        {
            db.CyvilioExcuteSQL("CREATE TABLE IF NOT EXISTS pumps (id INTEGER, name " + text + ")");
            // The library takes SQL text; a value goes in as a parameter of its own command.
            if (db.DbType == DbTypes.SQLite) db.SqliteCmd.Parameters.AddWithValue("@name", "P-101");
            else db.Sqlcmd.Parameters.AddWithValue("@name", "P-101");
            Assert.Equal(1, db.CyvilioExcuteSQL("INSERT INTO pumps (id, name) VALUES (1, @name)"));
            db.SqliteCmd.Parameters.Clear();
            db.Sqlcmd.Parameters.Clear();

            Assert.Equal("1", db.CyvilioReadOneValue("SELECT COUNT(*) FROM pumps"));
            Assert.Equal("P-101", db.CyvilioReadOneValue("SELECT name FROM pumps"));
            var table = db.CyvilioReadMyDBtoDatatable("SELECT id, name FROM pumps");
            Assert.Equal("P-101", table.Rows.Cast<System.Data.DataRow>().Single()["name"]);

            string xml = Path.GetTempFileName();
            db.CyvilioReadDBtoXML("SELECT id, name FROM pumps", xml);
            Assert.Contains("<name>P-101</name>", File.ReadAllText(xml));
            File.Delete(xml);

            string csv = Path.GetTempFileName();
            db.DataTable2CSV(table, csv, ",");
            var back = db.CSV2Datatable(csv);
            File.Delete(csv);
            Assert.Equal(new object[] { "1", "P-101" }, back.Rows[0].ItemArray);
            // An empty field keeps its column.
            File.WriteAllText(csv, "id,note,name\n1,,P-101\n");
            Assert.Equal(new object[] { "1", "", "P-101" }, db.CSV2Datatable(csv).Rows[0].ItemArray);
            File.Delete(csv);
            // The second writer makes a new file, with the given separator.
            db.DataTable2CSV_2(table, csv, ";");
            Assert.Equal("1;P-101", File.ReadLines(csv).First());
            File.Delete(csv);

            // A DataTable's rows go into the table, a quote in a value included.
            table.Rows[0]["name"] = "P-101's spare";
            db.Datatable2MySQL(table, "pumps");
            Assert.Equal("P-101's spare", db.CyvilioReadOneValue("SELECT name FROM pumps WHERE name <> 'P-101'"));

            db.SettingTableName = "settings";
            db.CyvilioExcuteSQL("CREATE TABLE settings (`group` " + text + ", `name` " + text + ", `value` " + text + ", PRIMARY KEY (`group`, `name`))");
            db.SaveSettingToDB("modbus", "port", "1502");
            Assert.Equal("1502", db.ReadSettingsFromdb("modbus", "port"));

            // An alarm log that cannot be written leaves the call to return.
            db.RootDirectoryforData = UnwritableAlarmLog() + "/";
            Assert.Equal(1, db.CyvilioExcuteSQL("INSERT INTO pumps (id, name) VALUES (2, 'P-102')"));
            Directory.Delete(db.RootDirectoryforData, true);
        }

        /// <summary>003's own copy, as the form uses it: the SQL run and the row saved on a SQLite
        /// file and MariaDB are read back as a DataTable, a value and XML.</summary>
        [Theory]
        [InlineData(DbTypes.SQLite)]
        [InlineData(DbTypes.MariaDB)]
        public void Library003_ReadsTheTableItWrote(DbTypes type)
        {
            string database = NewDatabase();
            string file = Path.Combine(Path.GetTempPath(), database + ".db");
            try
            {
                using (var db = new AlbetraGeneralDatabase { DbType = type })
                {
                    if (type == DbTypes.MariaDB)
                    {
                        db.AlbetraCreatDataBase("CREATE DATABASE `" + database + "`", "", Server);
                        db.conText = Server + "database=" + database;
                    }
                    else db.conText = "Data Source=" + file;
                    db.CyvilioExcuteSQL("CREATE TABLE pmmlog_read (id INTEGER, `100` INTEGER)");
                    db.CyvilioExcuteSQL("INSERT INTO pmmlog_read VALUES (1, 12)");
                    var table = db.CyvilioReadMyDBtoDatatable("SELECT `100` FROM pmmlog_read");
                    Assert.Equal("12", Convert.ToString(table.Rows.Cast<System.Data.DataRow>().Single()[0]));

                    db.SaveToDataBase("pmmlog_read", "id", "100", "2", "34");
                    Assert.Equal("2", db.CyvilioReadOneValue("SELECT COUNT(*) FROM pmmlog_read"));
                    Assert.Equal("34", db.CyvilioReadOneValue("SELECT `100` FROM pmmlog_read WHERE id = 2"));
                    string xml = Path.GetTempFileName();
                    db.CyvilioReadDBtoXML("SELECT id FROM pmmlog_read", xml);
                    Assert.Contains("<id>2</id>", File.ReadAllText(xml));
                    File.Delete(xml);

                    // A CSV with an empty field, and headers that are the form's numbered columns.
                    string csv = Path.GetTempFileName();
                    File.WriteAllText(csv, "id,note,100\n3,,56\n");
                    var rows = db.CSV2Datatable(csv);
                    File.Delete(csv);
                    Assert.Equal(new object[] { "3", "", "56" }, rows.Rows[0].ItemArray);
                    rows.Columns.Remove("note");
                    db.CSVDatatable2MySQL(rows, "pmmlog_read");
                    Assert.Equal("56", db.CyvilioReadOneValue("SELECT `100` FROM pmmlog_read WHERE id = 3"));
                    // The second writer makes a new file, with the given separator.
                    db.DataTable2CSV_2(rows, csv, ";");
                    Assert.Equal("3;56", File.ReadLines(csv).First());
                    File.Delete(csv);

                    // An alarm log that cannot be written leaves the call to return.
                    db.RootDirectoryforData = UnwritableAlarmLog() + "/";
                    Assert.Equal(1, db.CyvilioExcuteSQL("INSERT INTO pmmlog_read VALUES (4, 78)"));
                    Directory.Delete(db.RootDirectoryforData, true);
                }
            }
            finally
            {
                Drop(database);
                File.Delete(file);
            }
        }
    }
}
