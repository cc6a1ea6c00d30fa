/*
 * Gives one class for running raw SQL against MySQL, MariaDB, SQL Server or SQLite, with the
 * DbType property choosing the provider branch in each method. Each database call opens its own
 * connection, from conText or from a string built on the spot. It points one of the shared command
 * or adapter properties at that connection, runs the text, and closes the connection before
 * returning. Most failures do not throw: they go to LogAlarms, which appends a line to an hourly
 * file under RootDirectoryforData. Around this sit helpers that move DataTables to and from CSV,
 * XML and multi-row REPLACE statements, and a small key/value settings table.
 */
using FluentModbus;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using BelteLor;

namespace RalriTor
{
	/// <summary>
	/// Callers set DbType, conText, RootDirectoryforData and SettingTableName before calling
	/// anything. The command, adapter, SqlString and SqlResult properties are shared by every
	/// method, so concurrent calls on one instance overwrite each other's command text and results.
	/// </summary>
	public class AlbetraGeneralDatabase : IDisposable
	{
		/// <summary>
		/// Set once by Dispose(bool) so repeated Dispose calls do nothing further.
		/// </summary>
		private bool _disposedValue;

		#region .. Property ..

		/// <summary>
		/// Selects the branch in every database method. Outside the four handled values, those
		/// methods throw, while LogAlarms simply writes its file entry.
		/// </summary>
		public DbTypes DbType { get; set; }
		/// <summary>
		/// Shared by the MySQL and MariaDB branches; each call reassigns its Connection and
		/// CommandText to a fresh connection before executing.
		/// </summary>
		public MySql.Data.MySqlClient.MySqlCommand Sqlcmd { get; set; }
		public MySql.Data.MySqlClient.MySqlCommand AlarmsCommand { get; set; }
		/// <summary>
		/// Adapter for the MySQL and MariaDB branches. The MySQL branch of
		/// CyvilioReadMyDBtoDatatable replaces it with a new instance on every call, while the
		/// MariaDB branch and CyvilioReadDBtoXML keep reusing the current one.
		/// </summary>
		public MySql.Data.MySqlClient.MySqlDataAdapter da { get; set; }
		/// <summary>
		/// Holds the last statement built by InsertInMysqlDB, SaveToDataBase or SaveSettingToDB,
		/// and is appended to their fault log lines so the failing SQL is recorded.
		/// </summary>
		public string SqlString { get; set; }
		/// <summary>
		/// Rows affected by the most recent non-query; CyvilioExcuteSQL resets it to 0 first, so a
		/// failed statement leaves 0 rather than an older count.
		/// </summary>
		public int SqlResult { get; set; }
		public string NewFileName { get; set; }
		/// <summary>
		/// Used as a raw prefix before "BSLog\\" and "BSAlm\\", so it must end with a path
		/// separator; with no separator the folder name is glued onto the last path segment.
		/// </summary>
		public string RootDirectoryforData { get; set; }
		public string ConsoleString { get; set; }
		/// <summary>
		/// Table that SaveSettingToDB and ReadSettingsFromdb address; it must have group, name and
		/// value columns.
		/// </summary>
		public string SettingTableName { get; set; }
		//************************************
		public System.Data.SqlClient.SqlCommand SqlServerCmd { get; set; }
		public System.Data.SqlClient.SqlCommand SqlServerAlarmsCommand { get; set; }
		public System.Data.SqlClient.SqlDataAdapter SqlServerDataApapter { get; set; }
		//************************************
		public System.Data.SQLite.SQLiteCommand SqliteCmd { get; set; }
		public System.Data.SQLite.SQLiteCommand SqliteAlarmsCommand { get; set; }
		public System.Data.SQLite.SQLiteDataAdapter SqliteDataApapter { get; set; }

		//************************************
		//Connection to database
		//
		//************************************
		public string conText { get; set; } = "server=localhost;port=3306;database=datalogging;user id=root;password=YOUR_PASSWORD";

		#endregion .. Property ..
		/// <summary>
		/// Pre-creates one command per provider plus one adapter per provider, so that later
		/// methods only rebind Connection and CommandText.
		/// </summary>
		public AlbetraGeneralDatabase()
		{
			Sqlcmd = new MySql.Data.MySqlClient.MySqlCommand();
			AlarmsCommand = new MySql.Data.MySqlClient.MySqlCommand();
			SqlServerCmd = new System.Data.SqlClient.SqlCommand();
			SqlServerAlarmsCommand = new System.Data.SqlClient.SqlCommand();
			SqliteCmd = new System.Data.SQLite.SQLiteCommand();
			SqliteAlarmsCommand = new System.Data.SQLite.SQLiteCommand();
			da = new MySql.Data.MySqlClient.MySqlDataAdapter();
			SqlServerDataApapter = new System.Data.SqlClient.SqlDataAdapter();
			SqliteDataApapter = new System.Data.SQLite.SQLiteDataAdapter();

		}
		/// <summary>
		/// Makes a string fit inside a single-quoted SQL literal by doubling each quote. For MySQL
		/// and MariaDB it also doubles backslashes, because those servers read a backslash as an
		/// escape inside literals. Example: O'Brien\x becomes O''Brien\\x on MySQL and O''Brien\x
		/// on SQLite. A null input returns null.
		/// </summary>
		private string EscapeSqlValue(string value)
		{
			if (value == null) return null;
			if (DbType == DbTypes.MySQL || DbType == DbTypes.MariaDB) value = value.Replace("\\", "\\\\");
			return value.Replace("'", "''");
		}
		/// <summary>
		/// Runs a creation script read from TemplatePath against a local server, replacing the
		/// template's placeholder database name. DatabaseName carries extra parts: "name,port" for
		/// MySQL and MariaDB, and "folder?name?extension" for SQLite. Errors inside the connection
		/// block are logged as 5003 and not thrown. Structural errors in DatabaseName and an
		/// unknown DbType do throw.
		/// </summary>
		public void AlbetraCreatDataBase(string TemplatePath, string DatabaseName)
		{
			// Create database
			//File with Create DB MySQL script
			if (DbType == DbTypes.MySQL)
			{
				// Port parsing example: "plant,3307" splits to ["plant","3307"] and uses port
				// 3307. "plant,abc" fails TryParse and stays on 3306. "plant" yields a one-element
				// array and also stays on 3306.
				string Port = "3306";
				string[] DsSplit = new string[2] { "", "" };
				if (!string.IsNullOrEmpty(DatabaseName))
				{
					// Rejects a name with two or more '?' characters, because that is the SQLite
					// path syntax and not a server database name.
					if (DatabaseName.Split('?').Count() > 2) throw new Exception("Wrong DatabaseName structure");
					DsSplit = DatabaseName.Split(',');
					if (DsSplit.Count() == 2)
					{
						if (int.TryParse(DsSplit[1], out int PortValue)) Port = DsSplit[1];
						else Port = "3306";
					}
					else Port = "3306";
				}
				else throw new Exception("The DatabaseName is Null or Empty, Please specify the DatabaseName structure according to the documentation");

				using (var con = new MySql.Data.MySqlClient.MySqlConnection(@"server=localhost;user id=root;port=" + Port + ";password=YOUR_PASSWORD;database="))
				{
					var cmd = new MySql.Data.MySqlClient.MySqlCommand();
					string sqlst = "";
					try
					{
						if (File.Exists(TemplatePath))
						{
							sqlst = File.ReadAllText(TemplatePath);
							// Only the text before the comma goes into the script, so "plant,3307"
							// creates a database called plant, not "plant,3307".
							DatabaseName = DsSplit[0];
							sqlst = sqlst.Replace("AlbetraTemplate", DatabaseName);
						}
						int SqlResult = 0;
						con.Open();
						// If TemplatePath does not exist, sqlst is still empty here and that empty
						// text is what gets executed.
						cmd.CommandText = sqlst;
						cmd.Connection = con;
						// Execute the Query via the command object.
						SqlResult = cmd.ExecuteNonQuery();
						// A zero affected-row count is reported on the console as no database
						// created; any other count counts as success.
						if (SqlResult == 0) Console.WriteLine("No Database Created!");
						else Console.WriteLine("Database Created Successfully!");
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "AlbetraCreatDataBase : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003");
					}
					finally
					{
						// The finally block closes the connection even when the open or execute
						// threw, before the using block disposes it.
						if (con.State == System.Data.ConnectionState.Open) con.Close();
					}
				}
			}
			else if (DbType == DbTypes.SqlServer)
			{
				// Unlike the MySQL branch, the SQL Server branch does no comma or port parsing, so
				// the whole DatabaseName string replaces the placeholder.
				using (var con = new System.Data.SqlClient.SqlConnection(@"server=localhost; user id=root; password=YOUR_PASSWORD; database=;"))
				{
					var cmd = new System.Data.SqlClient.SqlCommand();
					string sqlst = "";
					try
					{
						if (File.Exists(TemplatePath))
						{
							sqlst = File.ReadAllText(TemplatePath);
							sqlst = sqlst.Replace("AlbetraTemplate", DatabaseName);
						}
						int SqlResult = 0;
						con.Open();
						cmd.CommandText = sqlst;
						cmd.Connection = con;
						// Execute the Query via the command object.
						SqlResult = cmd.ExecuteNonQuery();
						if (SqlResult == 0) Console.WriteLine("No Database Created!");
						else Console.WriteLine("Database Created Successfully!");
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "AlbetraCreatDataBase : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003");
					}
					finally
					{
						if (con.State == System.Data.ConnectionState.Open) con.Close();
					}
				}
			}
			else if (DbType == DbTypes.SQLite)
			{
				// SQLite example: "C:\\data\\?plant?.db" splits into ["C:\\data\\","plant",".db"]
				// and builds C:\\data\\plant.db. The folder part must carry its own trailing
				// separator.
				string Filepath = AppDomain.CurrentDomain.BaseDirectory;
				string[] DsSplit = new string[3] { "", "", "" };
				if (!string.IsNullOrEmpty(DatabaseName))
				{
					if (DatabaseName.Split('?').Count() > 3) throw new Exception("Wrong DatabaseName structure");
					DsSplit = DatabaseName.Split('?');
					// Building dbPath needs all three parts, so the name must contain exactly two
					// '?' separators.
					if (DsSplit.Count() == 3) Filepath = DsSplit[0];
					else Filepath = AppDomain.CurrentDomain.BaseDirectory;
				}
				else throw new Exception("The DatabaseName is Null or Empty, Please specify the DatabaseName structure according to the documentation");

				string dbPath = Filepath + DsSplit[1] + DsSplit[2];
				if (!File.Exists(dbPath))
				{
					// An empty database file is created only when none exists, so running this
					// again keeps the existing data and just reruns the script.
					System.Data.SQLite.SQLiteConnection.CreateFile(dbPath);
				}

				using (var con = new System.Data.SQLite.SQLiteConnection(@"Data Source=" + dbPath + ";"))
				{
					var cmd = new System.Data.SQLite.SQLiteCommand();
					string sqlst = "";
					try
					{
						// The SQLite script is run as it is, with no placeholder substitution,
						// because the database is already chosen by the file path.
						if (File.Exists(TemplatePath))
						{
							sqlst = File.ReadAllText(TemplatePath);
						}
						int SqlResult = 0;
						con.Open();
						cmd.CommandText = sqlst;
						cmd.Connection = con;
						// Execute the Query via the command object.
						SqlResult = cmd.ExecuteNonQuery();
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "AlbetraCreatDataBase : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003");
					}
					finally
					{
						if (con.State == System.Data.ConnectionState.Open) con.Close();
					}
				}
			}
			else if (DbType == DbTypes.MariaDB)
			{
				// Same as the MySQL branch except that it has no '?' check and no empty-name
				// throw. An empty name leaves DsSplit as two empty strings, so the placeholder is
				// replaced with an empty name.
				string Port = "3306";
				string[] DsSplit = new string[2] { "", "" };
				if (!string.IsNullOrEmpty(DatabaseName))
				{
					DsSplit = DatabaseName.Split(',');
					if (DsSplit.Count() == 2)
					{
						if (int.TryParse(DsSplit[1], out int PortValue)) Port = DsSplit[1];
						else Port = "3306";
					}
					else Port = "3306";
				}

				using (var con = new MySql.Data.MySqlClient.MySqlConnection("server=localhost;user id=root;password=YOUR_PASSWORD;port=" + Port + ";database="))
				{
					var cmd = new MySql.Data.MySqlClient.MySqlCommand();
					string sqlst = "";
					try
					{
						if (File.Exists(TemplatePath))
						{
							sqlst = File.ReadAllText(TemplatePath);
							DatabaseName = DsSplit[0];
							sqlst = sqlst.Replace("AlbetraTemplate", DatabaseName);
						}

						int SqlResult = 0;
						con.Open();
						cmd.CommandText = sqlst;
						cmd.Connection = con;
						// Execute the Query via the command object.
						SqlResult = cmd.ExecuteNonQuery();
						if (SqlResult == 0) Console.WriteLine("No Database Created!");
						else Console.WriteLine("Database Created Successfully!");
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "AlbetraCreatDataBase : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003");
					}
					finally
					{
						if (con.State == System.Data.ConnectionState.Open) con.Close();
					}
				}
			}
			else throw new Exception("Data base type not defined or not support.");
		}
		/// <summary>
		/// Executes BuildingString directly rather than a template file. IntialString is the
		/// connection string, and an empty one is replaced by a default localhost string. For
		/// SQLite, IntialString instead carries "folder?extension" and DataBaseName is the file
		/// stem. Errors are logged as 5003; structural errors and an unknown DbType throw.
		/// </summary>
		public void AlbetraCreatDataBase(string BuildingString, string DataBaseName, string IntialString)
		{
			if (DbType == DbTypes.MySQL)
			{
				// Create database
				var cmd = new MySql.Data.MySqlClient.MySqlCommand();
				string Port = "3306";
				string[] DsSplit = new string[2] { "", "" };
				if (!string.IsNullOrEmpty(DataBaseName))
				{
					// Port is taken from a "name,port" DataBaseName exactly as in the first
					// overload, but it only matters when IntialString is empty and the default
					// connection string is built.
					DsSplit = DataBaseName.Split(',');
					if (DsSplit.Count() == 2)
					{
						if (int.TryParse(DsSplit[1], out int PortValue)) Port = DsSplit[1];
						else Port = "3306";
					}
					else Port = "3306";
				}
				// Only the exact empty string triggers the default. A caller-supplied string is
				// used unchanged, including its own port.
				if (IntialString == "") IntialString = "server=localhost;user id=root;password=YOUR_PASSWORD;port=" + Port + ";database=";

				using (var con = new MySql.Data.MySqlClient.MySqlConnection(IntialString))
				{
					string sqlst = BuildingString;
					int SqlResult;
					try
					{
						if (con.State == System.Data.ConnectionState.Closed)
							con.Open();
						cmd.Connection = con;
						cmd.CommandText = sqlst;
						// Execute the Query via the command object.
						SqlResult = cmd.ExecuteNonQuery();
						if (SqlResult == 0) Console.WriteLine("No Database Created!");
						else Console.WriteLine("Database Created Successfully!");
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "AlbetraCreatDataBase 2 : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003");
					}
					finally
					{
						if (con.State == System.Data.ConnectionState.Open) con.Close();
					}
				}
			}
			else if (DbType == DbTypes.SqlServer)
			{
				var cmd = new System.Data.SqlClient.SqlCommand();
				// The SQL Server default connection string has no port element.
				if (IntialString == "") IntialString = "server=localhost;user id=root;password=YOUR_PASSWORD;database=";

				using (var con = new System.Data.SqlClient.SqlConnection(IntialString))
				{
					string sqlst = BuildingString;
					int SqlResult;
					try
					{
						con.Open();
						cmd.Connection = con;
						cmd.CommandText = sqlst;
						// Execute the Query via the command object.
						SqlResult = cmd.ExecuteNonQuery();
						if (SqlResult == 0) Console.WriteLine("No Database Created!");
						else Console.WriteLine("Database Created Successfully!");
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "AlbetraCreatDataBase 2 : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003");
					}
					finally
					{
						if (con.State == System.Data.ConnectionState.Open) con.Close();
					}
				}
			}
			else if (DbType == DbTypes.SQLite)
			{
				var cmd = new System.Data.SQLite.SQLiteCommand();
				string Filepath = AppDomain.CurrentDomain.BaseDirectory;
				string[] DsSplit = new string[2] { "", "" };
				// SQLite example: IntialString "D:\\db\\?.sqlite" with DataBaseName "plant" gives
				// D:\\db\\plant.sqlite.
				if (!string.IsNullOrEmpty(IntialString))
				{
					// More than one '?' throws; the path build below also needs exactly one '?',
					// so that DsSplit[1] exists.
					if (IntialString.Split('?').Count() > 2) throw new Exception("Wrong IntialString structure");
					DsSplit = IntialString.Split('?');
					if (DsSplit.Count() == 2)
					{
						Filepath = DsSplit[0];
					}
					else Filepath = AppDomain.CurrentDomain.BaseDirectory;
				}
				else throw new Exception("The IntialString is Null or Empty, Please specify the IntialString structure according to the documentation");

				string dbPath = Filepath + DataBaseName + DsSplit[1];
				if (!File.Exists(dbPath))
				{
					// The file is created only when missing, so an existing database is opened and
					// BuildingString is applied on top of it.
					System.Data.SQLite.SQLiteConnection.CreateFile(dbPath);
				}

				using (var con = new System.Data.SQLite.SQLiteConnection(@"Data Source=" + dbPath + ";"))
				{
					string sqlst = BuildingString;
					int SqlResult;
					try
					{
						con.Open();
						cmd.Connection = con;
						cmd.CommandText = sqlst;
						// Execute the Query via the command object.
						SqlResult = cmd.ExecuteNonQuery();
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "AlbetraCreatDataBase 2 : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003");
					}
					finally
					{
						if (con.State == System.Data.ConnectionState.Open) con.Close();
					}
				}
			}
			else if (DbType == DbTypes.MariaDB)
			{
				string Port = "3306";
				string[] DsSplit = new string[2] { "", "" };
				if (!string.IsNullOrEmpty(DataBaseName))
				{
					DsSplit = DataBaseName.Split(',');
					if (DsSplit.Count() == 2)
					{
						if (int.TryParse(DsSplit[1], out int PortValue)) Port = DsSplit[1];
						else Port = "3306";
					}
					else Port = "3306";
				}
				if (IntialString == "") IntialString = "server=localhost;user id=root;password=YOUR_PASSWORD;port=" + Port + ";database=";

				using (var con = new MySql.Data.MySqlClient.MySqlConnection(IntialString))
				{
					var cmd = new MySql.Data.MySqlClient.MySqlCommand();
					try
					{
						string sqlst = BuildingString;
						int SqlResult;
						if (con.State == System.Data.ConnectionState.Closed)
							con.Open();
						cmd.CommandText = sqlst;
						cmd.Connection = con;
						// Execute the Query via the command object.
						SqlResult = cmd.ExecuteNonQuery();
						if (SqlResult == 0) Console.WriteLine("No Database Created!");
						else Console.WriteLine("Database Created Successfully!");
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "AlbetraCreatDataBase 2 : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003");
					}
					finally
					{
						if (con.State == System.Data.ConnectionState.Open) con.Close();
					}
				}
			}
			else throw new Exception("Data base type not defined or not support.");
		}

		/// <summary>
		/// Creates a database from a template file in the process's working directory and returns a
		/// status string in place of logging to the console. The caller's CreationResult (default
		/// "Done") comes back unchanged on success, except in the MariaDB branch, which sets it
		/// from the affected-row count. Any exception, including a missing template or an unknown
		/// DbType, ends up as the returned message.
		/// </summary>
		public string AlbetraCreatDataBase(string DataBaseName, string UserID, string PassWord, string CreationResult = "Done", string Port = "3306")
		{
			// Create database
			//File with Create DB MySQL script

			string albetraDatabaseFile;

			try
			{
				if (DbType == DbTypes.MySQL)
				{
					// Create database
					var cmd = new MySql.Data.MySqlClient.MySqlCommand();

					// ReadAllText throws if the file is absent. That exception skips the inner
					// try, reaches the outer catch and is logged as 5003.
					albetraDatabaseFile = System.IO.File.ReadAllText("templatemysql.txt");
					albetraDatabaseFile = albetraDatabaseFile.Replace("PMMOPCDB", DataBaseName);
					int SqlResult;
					try
					{
						using (var mysqlconn = new MySql.Data.MySqlClient.MySqlConnection("server=localhost;user id=" + UserID + ";password=" + PassWord + ";port=" + Port + ";database="))
						{
							mysqlconn.Open();
							cmd.Connection = mysqlconn;
							cmd.CommandText = albetraDatabaseFile;

							// Execute the Query via the command object.
							SqlResult = cmd.ExecuteNonQuery();
							if (mysqlconn.State == System.Data.ConnectionState.Open) mysqlconn.Close();
						}
					}

					catch (Exception ex)
					{
						// Exceptions from the connection itself are caught here and only returned,
						// not logged; only the outer catch writes an alarm.
						CreationResult = ex.Message;
					}
				}
				else if (DbType == DbTypes.SqlServer)
				{
					var cmd = new System.Data.SqlClient.SqlCommand();

					albetraDatabaseFile = System.IO.File.ReadAllText("templatemysql.txt");
					albetraDatabaseFile = albetraDatabaseFile.Replace("PMMOPCDB", DataBaseName);
					int SqlResult;
					try
					{
						using (var con = new System.Data.SqlClient.SqlConnection("server=localhost;user id=" + UserID + ";password=" + PassWord + ";database="))
						{
							con.Open();
							cmd.Connection = con;
							cmd.CommandText = albetraDatabaseFile;

							// Execute the Query via the command object.
							SqlResult = cmd.ExecuteNonQuery();
							if (con.State == System.Data.ConnectionState.Open) con.Close();
						}
					}
					catch (Exception ex)
					{
						CreationResult = ex.Message;
					}
				}
				else if (DbType == DbTypes.SQLite)
				{
					var cmd = new System.Data.SQLite.SQLiteCommand();

					albetraDatabaseFile = System.IO.File.ReadAllText("TemplateSqlite.txt");
					string[] DsSplit = new string[3] { "", "", "" };
					if (!string.IsNullOrEmpty(DataBaseName))
					{
						// Thrown inside the outer try, so the caller receives this text as the
						// return value rather than as an exception.
						if (DataBaseName.Split('?').Count() > 3) throw new Exception("Wrong IntialString structure");
						DsSplit = DataBaseName.Split('?');
					}
					else throw new Exception("The DataBaseName is Null or Empty, Please specify the DataBaseName structure according to the documentation");
					int SqlResult;
					// DataBaseName follows the "folder?name?extension" form: "C:\\db\\?plant?.db"
					// gives C:\\db\\plant.db. Exactly two '?' are needed for all three indexes to
					// exist.
					string Path = DsSplit[0] + DsSplit[1] + DsSplit[2];
					try
					{
						if (!File.Exists(Path))
						{
							System.Data.SQLite.SQLiteConnection.CreateFile(Path);
						}
						using (var con = new System.Data.SQLite.SQLiteConnection(@"Data Source=" + Path + ";"))
						{
							con.Open();
							cmd.Connection = con;
							cmd.CommandText = albetraDatabaseFile;

							// Execute the Query via the command object.
							SqlResult = cmd.ExecuteNonQuery();
							if (con.State == System.Data.ConnectionState.Open) con.Close();
						}
					}
					catch (Exception ex)
					{
						CreationResult = ex.Message;
					}
				}
				else if (DbType == DbTypes.MariaDB)
				{
					// Create database
					var cmd = new MySql.Data.MySqlClient.MySqlCommand();
					albetraDatabaseFile = System.IO.File.ReadAllText("templatemysql.txt");
					albetraDatabaseFile = albetraDatabaseFile.Replace("PMMOPCDB", DataBaseName);
					int SqlResult;
					try
					{
						using (var mysqlconn = new MySql.Data.MySqlClient.MySqlConnection("server=localhost;user id=" + UserID + ";password=" + PassWord + ";port=" + Port + ";database="))
						{
							mysqlconn.Open();
							cmd.Connection = mysqlconn;
							cmd.CommandText = albetraDatabaseFile;

							// Execute the Query via the command object.
							SqlResult = cmd.ExecuteNonQuery();
							// Only this branch turns a zero row count into a failure message; the
							// other branches leave the result as passed in.
							if (SqlResult == 0) CreationResult = "No Database created!.";
							else CreationResult = "Done";

							if (mysqlconn.State == System.Data.ConnectionState.Open) mysqlconn.Close();
						}
					}
					catch (Exception ex)
					{
						CreationResult = ex.Message;
					}
				}
				else throw new Exception("Data base type not defined or not support.");
			}
			catch (Exception ex)
			{
				// Also reached by the unknown-DbType throw below, so this overload never throws
				// for that case.
				LogAlarms(GetSqltime(), "AlbetraCreatDataBase 3 : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003");
				CreationResult = ex.Message;
			}
			return CreationResult;
		}
		/// <summary>
		/// FieldNames and FieldValues are pasted in verbatim, so the caller must supply quoted and
		/// escaped literals. Example: "id,name" and "1,'pump'" give REPLACE INTO t (id,name)
		/// VALUES(1,'pump'). REPLACE deletes any row with the same primary or unique key before
		/// inserting.
		/// </summary>
		public void InsertInMysqlDB(string TableName, string FieldNames, string FieldValues)
		{
			if (DbType == DbTypes.MySQL)
			{
				using (var conn = new MySql.Data.MySqlClient.MySqlConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						SqlString = "REPLACE INTO " + TableName + " (" + FieldNames + ") VALUES(" + FieldValues + ")";
						Sqlcmd.Connection = conn;
						Sqlcmd.CommandText = SqlString;
						SqlResult = Sqlcmd.ExecuteNonQuery();
						// A zero count means nothing was written, and it is logged as alarm 301
						// without throwing.
						if (SqlResult == 0) LogAlarms(GetSqltime(), "InsertInMysqlDB : No saved Record !!! ", "FAULT", "Active", "301");
					}
					catch (Exception)
					{
						// The exception text is dropped; only the attempted SQL in SqlString is
						// recorded, as alarm 5003.
						LogAlarms(GetSqltime(), "InsertInMysqlDB : sql suntax error :" + SqlString, "FAULT", "Active", "5003");
					}
					finally
					{
						conn.Close();
						conn.Dispose();
					}
				}
			}
			else if (DbType == DbTypes.SqlServer)
			{
				using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						string[] FieldNamesArray;
						string[] FieldValuesArray;
						FieldNamesArray = FieldNames.Split(',');
						FieldValuesArray = FieldValues.Split(',');
						// Contains is case-sensitive and matches substrings, so a name such as
						// "valid" also matches. If no name contains "id", FindIndex returns -1,
						// the next line throws, and the catch logs alarm 5003.
						int id = Array.FindIndex(FieldNamesArray, row => row.Contains("id"));
						string idName = FieldNamesArray[id];
						string idValue = FieldValuesArray[id];
						SqlString = "SET IDENTITY_INSERT " + TableName + " ON;" +
						  "DELETE FROM person where " + idName + " = '" + idValue + "'" +
						  "INSERT INTO " + TableName + " (" + FieldNames + ") VALUES(" + FieldValues + ");" +
						  "SET IDENTITY_INSERT " + TableName + " OFF;";

						SqlString = "REPLACE INTO " + TableName + " (" + FieldNames + ") VALUES(" + FieldValues + ")";
						SqlServerCmd.Connection = conn;
						SqlServerCmd.CommandText = SqlString;
						SqlResult = SqlServerCmd.ExecuteNonQuery();
						if (SqlResult == 0) LogAlarms(GetSqltime(), "InsertInMysqlDB : No saved Record !!! ", "FAULT", "Active", "301");
					}
					catch (Exception)
					{
						LogAlarms(GetSqltime(), "InsertInMysqlDB : sql suntax error :" + SqlString, "FAULT", "Active", "5003");
					}
					finally
					{
						conn.Close();
						conn.Dispose();
					}
				}
			}
			else if (DbType == DbTypes.SQLite)
			{
				using (var conn = new System.Data.SQLite.SQLiteConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						SqlString = "REPLACE INTO " + TableName + " (" + FieldNames + ") VALUES(" + FieldValues + ")";
						SqliteCmd.Connection = conn;
						SqliteCmd.CommandText = SqlString;
						SqlResult = SqliteCmd.ExecuteNonQuery();
						if (SqlResult == 0) LogAlarms(GetSqltime(), "InsertInMysqlDB : No saved Record !!! ", "FAULT", "Active", "301");
					}
					catch (Exception)
					{
						LogAlarms(GetSqltime(), "InsertInMysqlDB : sql suntax error :" + SqlString, "FAULT", "Active", "5003");
					}
					finally
					{
						conn.Close();
						conn.Dispose();
					}
				}
			}
			else if (DbType == DbTypes.MariaDB)
			{
				using (var conn = new MySql.Data.MySqlClient.MySqlConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						SqlString = "REPLACE INTO " + TableName + " (" + FieldNames + ") VALUES(" + FieldValues + ")";
						Sqlcmd.Connection = conn;
						Sqlcmd.CommandText = SqlString;
						SqlResult = Sqlcmd.ExecuteNonQuery();
						if (SqlResult == 0) LogAlarms(GetSqltime(), "InsertInMysqlDB : No saved Record !!! ", "FAULT", "Active", "301");
					}
					catch (Exception)
					{
						LogAlarms(GetSqltime(), "InsertInMysqlDB : sql suntax error :" + SqlString, "FAULT", "Active", "5003");
					}
					finally
					{
						conn.Close();
						conn.Dispose();
					}
				}
			}
			else throw new Exception("Data base type not defined or not support.");
		}
		/// <summary>
		/// Returns column 0 of the last row read, as a string. The loop overwrites Value on every
		/// row, so a multi-row result yields the final row. No rows, a DBNull value or a failure
		/// all give "". Failures are logged as 5004 with the default DateTime text in place of
		/// GetSqltime.
		/// </summary>
		public string CyvilioReadOneValue(string SQLQuery)
		{
			if (DbType == DbTypes.MySQL)
			{
				string Value = "";
				MySql.Data.MySqlClient.MySqlDataReader Reader;
				using (var conn = new MySql.Data.MySqlClient.MySqlConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						Sqlcmd.CommandText = SQLQuery;
						Sqlcmd.Connection = conn;
						// The reader is only closed on the success path. On an exception, the
						// connection disposal at the end of the using block ends the read.
						Reader = Sqlcmd.ExecuteReader();
						while (Reader.Read())
						{
							Value = Convert.ToString(Reader.GetValue(0));
						}
						Reader.Close();
					}
					catch (Exception ex)
					{
						LogAlarms(DateTime.Now.ToString(), "CyvilioReadOneValue : " + ex.Message, "FAULT", "Active", "5004");
					}
					// The close is guarded by state because the connection may never have opened
					// if Open threw.
					if (conn.State == System.Data.ConnectionState.Open)
					{
						conn.Close();
						conn.Dispose();
					}
					return Value;
				}
			}
			else if (DbType == DbTypes.SqlServer)
			{
				string Value = "";
				System.Data.SqlClient.SqlDataReader Reader;
				using (var conn = new System.Data.SqlClient.SqlConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						SqlServerCmd.CommandText = SQLQuery;
						SqlServerCmd.Connection = conn;
						Reader = SqlServerCmd.ExecuteReader();
						while (Reader.Read())
						{
							Value = Convert.ToString(Reader.GetValue(0));
						}
						Reader.Close();
					}
					catch (Exception ex)
					{
						LogAlarms(DateTime.Now.ToString(), "CyvilioReadOneValue : " + ex.Message, "FAULT", "Active", "5004");
					}
					if (conn.State == System.Data.ConnectionState.Open)
					{
						conn.Close();
						conn.Dispose();
					}
					return Value;
				}
			}
			else if (DbType == DbTypes.SQLite)
			{
				string Value = "";
				System.Data.SQLite.SQLiteDataReader Reader;
				using (var conn = new System.Data.SQLite.SQLiteConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						SqliteCmd.CommandText = SQLQuery;
						SqliteCmd.Connection = conn;
						Reader = SqliteCmd.ExecuteReader();
						while (Reader.Read())
						{
							Value = Convert.ToString(Reader.GetValue(0));
						}
						Reader.Close();
					}
					catch (Exception ex)
					{
						LogAlarms(DateTime.Now.ToString(), "CyvilioReadOneValue : " + ex.Message, "FAULT", "Active", "5004");
					}
					if (conn.State == System.Data.ConnectionState.Open)
					{
						conn.Close();
						conn.Dispose();
					}
					return Value;
				}
			}
			else if (DbType == DbTypes.MariaDB)
			{
				string Value = "";
				MySql.Data.MySqlClient.MySqlDataReader Reader;
				using (var conn = new MySql.Data.MySqlClient.MySqlConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						Sqlcmd.CommandText = SQLQuery;
						Sqlcmd.Connection = conn;
						Reader = Sqlcmd.ExecuteReader();
						while (Reader.Read())
						{
							Value = Convert.ToString(Reader.GetValue(0));
						}
						Reader.Close();
					}
					catch (Exception ex)
					{
						LogAlarms(DateTime.Now.ToString(), "CyvilioReadOneValue : " + ex.Message, "FAULT", "Active", "5004");
					}
					if (conn.State == System.Data.ConnectionState.Open)
					{
						conn.Close();
						conn.Dispose();
					}
					return Value;
				}
			}
			else throw new Exception("Data base type not defined or not support.");
		}
		/// <summary>
		/// Fills a new DataTable with the query result. On failure it logs 5004 and returns the
		/// table it has, with no columns when nothing was loaded, so callers cannot tell an error
		/// from an empty result. CheckifColomnExist depends on this non-throwing behaviour.
		/// </summary>
		public System.Data.DataTable CyvilioReadMyDBtoDatatable(string SQLQuery)
		{
			System.Data.DataTable dt = new System.Data.DataTable();
			if (DbType == DbTypes.MySQL)
			{
				using (MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						da = new MySql.Data.MySqlClient.MySqlDataAdapter();
						Sqlcmd.CommandText = SQLQuery;
						Sqlcmd.Connection = conn;
						da.SelectCommand = Sqlcmd;
						da.Fill(dt);
						// A full garbage collection is forced after every successful fill, which
						// adds its cost to each call.
						GC.Collect();
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "DataTable could not be created : " + ex.Message, "FAULT", "Active", "5004");
					}
					finally
					{
						if (conn.State == System.Data.ConnectionState.Open)
						{
							conn.Close();
							conn.Dispose();
						}
					}
				}
				return dt;
			}
			else if (DbType == DbTypes.SqlServer)
			{
				using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						SqlServerCmd.CommandText = SQLQuery;
						SqlServerCmd.Connection = conn;
						SqlServerDataApapter.SelectCommand = SqlServerCmd;
						SqlServerDataApapter.Fill(dt);
						GC.Collect();
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "DataTable could not be created : " + ex.Message, "FAULT", "Active", "5004");
					}
					finally
					{
						if (conn.State == System.Data.ConnectionState.Open)
						{
							conn.Close();
							conn.Dispose();
						}
					}
				}
				return dt;
			}
			else if (DbType == DbTypes.SQLite)
			{
				using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						SqliteCmd.CommandText = SQLQuery;
						SqliteCmd.Connection = conn;
						SqliteDataApapter.SelectCommand = SqliteCmd;
						SqliteDataApapter.Fill(dt);
						GC.Collect();
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "DataTable could not be created : " + ex.Message, "FAULT", "Active", "5004");
					}
					finally
					{
						if (conn.State == System.Data.ConnectionState.Open)
						{
							conn.Close();
							conn.Dispose();
						}
					}
				}
				return dt;
			}
			else if (DbType == DbTypes.MariaDB)
			{
				using (MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						Sqlcmd.CommandText = SQLQuery;
						Sqlcmd.Connection = conn;
						da.SelectCommand = Sqlcmd;
						da.Fill(dt);
						GC.Collect();
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "DataTable could not be created : " + ex.Message, "FAULT", "Active", "5004");
					}
					finally
					{
						if (conn.State == System.Data.ConnectionState.Open)
						{
							conn.Close();
							conn.Dispose();
						}
					}
				}
				return dt;
			}
			else throw new Exception("Data base type not defined or not support.");
		}
		/// <summary>
		/// Runs any non-query text and returns the affected row count, or 0 after a logged failure
		/// (alarm 119). Every statement is first written to the alarm log as event 118, so the full
		/// multi-row statements from Datatable2MySQL and CSVDatatable2MySQL appear there too.
		/// </summary>
		public int CyvilioExcuteSQL(string SQLText)
		{
			SqlResult = 0;
			if (DbType == DbTypes.MySQL)
			{
				using (MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection(conText))
				{
					LogAlarms(GetSqltime(), "CyvilioExcuteSQL = " + SQLText, "Event", "Active", "118");
					try
					{
						conn.Open();
						Sqlcmd.Connection = conn;
						Sqlcmd.CommandText = SQLText;
						SqlResult = Sqlcmd.ExecuteNonQuery();
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "CyvilioExcuteSQL " + ex.Message, "FAULT", "Active", "119");
					}
					finally
					{
						conn.Close();
						conn.Dispose();
					}
					return SqlResult;
				}
			}
			else if (DbType == DbTypes.SqlServer)
			{
				using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(conText))
				{
					LogAlarms(GetSqltime(), "CyvilioExcuteSQL = " + SQLText, "Event", "Active", "118");
					try
					{
						conn.Open();
						SqlServerCmd.Connection = conn;
						SqlServerCmd.CommandText = SQLText;
						SqlResult = SqlServerCmd.ExecuteNonQuery();
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "CyvilioExcuteSQL " + ex.Message, "FAULT", "Active", "119");
					}
					finally
					{
						conn.Close();
						conn.Dispose();
					}
					return SqlResult;
				}
			}
			else if (DbType == DbTypes.SQLite)
			{
				using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection(conText))
				{
					LogAlarms(GetSqltime(), "CyvilioExcuteSQL = " + SQLText, "Event", "Active", "118");
					try
					{
						conn.Open();
						SqliteCmd.Connection = conn;
						SqliteCmd.CommandText = SQLText;
						SqlResult = SqliteCmd.ExecuteNonQuery();
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "CyvilioExcuteSQL " + ex.Message, "FAULT", "Active", "119");
					}
					finally
					{
						conn.Close();
						conn.Dispose();
					}
					return SqlResult;
				}
			}
			else if (DbType == DbTypes.MariaDB)
			{
				using (MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection(conText))
				{
					LogAlarms(GetSqltime(), "CyvilioExcuteSQL = " + SQLText, "Event", "Active", "118");
					try
					{
						conn.Open();
						Sqlcmd.Connection = conn;
						Sqlcmd.CommandText = SQLText;
						SqlResult = Sqlcmd.ExecuteNonQuery();
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "CyvilioExcuteSQL " + ex.Message, "FAULT", "Active", "119");
					}
					finally
					{
						conn.Close();
						conn.Dispose();
					}
					return SqlResult;
				}
			}
			else throw new Exception("Data base type not defined or not support.");
		}
		/// <summary>
		/// Runs a query and writes the result as XML to XMLfilePathAndName. Failures are logged as
		/// 5005 and no file, or a partial one, is left.
		/// </summary>
		public void CyvilioReadDBtoXML(string SQLQuery, string XMLfilePathAndName)
		{
			// The table is given a name because DataTable.WriteXml refuses to serialize an unnamed
			// table.
			System.Data.DataTable dt = new System.Data.DataTable("Table");
			if (DbType == DbTypes.MySQL)
			{
				using (MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						Sqlcmd.CommandText = SQLQuery;
						Sqlcmd.Connection = conn;
						da.SelectCommand = Sqlcmd;
						da.Fill(dt);
						// WriteSchema embeds the XSD, so a later DataTable.ReadXml restores the
						// column types as well as the values.
						dt.WriteXml(XMLfilePathAndName, System.Data.XmlWriteMode.WriteSchema);
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "XML could not be created : " + ex.Message, "FAULT", "Active", "5005");
					}
					finally
					{
						dt.Dispose();
						conn.Close();
						conn.Dispose();
					}
				}
			}
			else if (DbType == DbTypes.SqlServer)
			{
				using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						SqlServerCmd.CommandText = SQLQuery;
						SqlServerCmd.Connection = conn;
						SqlServerDataApapter.SelectCommand = SqlServerCmd;
						SqlServerDataApapter.Fill(dt);
						dt.WriteXml(XMLfilePathAndName, System.Data.XmlWriteMode.WriteSchema);
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "XML could not be created : " + ex.Message, "FAULT", "Active", "5005");
					}
					finally
					{
						dt.Dispose();
						conn.Close();
						conn.Dispose();
					}
				}
			}
			else if (DbType == DbTypes.SQLite)
			{
				using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						SqliteCmd.CommandText = SQLQuery;
						SqliteCmd.Connection = conn;
						SqliteDataApapter.SelectCommand = SqliteCmd;
						SqliteDataApapter.Fill(dt);
						dt.WriteXml(XMLfilePathAndName, System.Data.XmlWriteMode.WriteSchema);
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "XML could not be created : " + ex.Message, "FAULT", "Active", "5005");
					}
					finally
					{
						dt.Dispose();
						conn.Close();
						conn.Dispose();
					}
				}
			}
			else if (DbType == DbTypes.MariaDB)
			{
				using (MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						Sqlcmd.CommandText = SQLQuery;
						Sqlcmd.Connection = conn;
						da.SelectCommand = Sqlcmd;
						da.Fill(dt);
						dt.WriteXml(XMLfilePathAndName, System.Data.XmlWriteMode.WriteSchema);
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "XML could not be created : " + ex.Message, "FAULT", "Active", "5005");
					}
					finally
					{
						dt.Dispose();
						conn.Close();
						conn.Dispose();
					}
				}
			}
			else throw new Exception("Data base type not defined or not support.");
		}
		/// <summary>
		/// Writes a header line of column names and then one line per row, joined with sepChar and
		/// with no quoting. A value that contains sepChar or a line break therefore shifts or
		/// splits columns when read back. DBNull values are written as empty text.
		/// </summary>
		public void DataTable2CSV(System.Data.DataTable table, string filename, string sepChar)
		{
			// Opening and closing a writer here creates or truncates the file before the try
			// block; a bad path therefore throws to the caller from this line instead of being
			// logged.
			System.IO.StreamWriter writer = new System.IO.StreamWriter(filename);
			if (writer != null) writer.Close();
			try
			{
				// this will erase the existing content

				writer = new System.IO.StreamWriter(filename);
				// Write Headers
				string sep = "";
				System.Text.StringBuilder builder = new System.Text.StringBuilder();
				foreach (System.Data.DataColumn col in table.Columns)
				{
					builder.Append(sep).Append(col.ColumnName);
					sep = sepChar;
				}
				writer.WriteLine(builder.ToString());


				foreach (System.Data.DataRow row in table.Rows)
				{
					sep = "";
					builder = new System.Text.StringBuilder();

					foreach (System.Data.DataColumn col in table.Columns)
					{
						// The first column gets an empty separator and every later column gets
						// sepChar. With ";" a row (1, pump) becomes "1;pump".
						builder.Append(sep).Append(row[col.ColumnName]);
						sep = sepChar;
					}
					writer.WriteLine(builder.ToString());
				}

			}
			catch (Exception ex)
			{
				LogAlarms(System.DateTime.Now.ToString(), " DataTable2CSV " + ex.Message, "FAULT", "Active", "5007");
			}
			finally
			{
				if (writer != null) writer.Close();
			}
		}
		/// <summary>
		/// Writes the rows only, with no header line. Each line is built with a leading separator
		/// that Substring then strips: ",1,2" becomes "1,2". A table with no columns leaves the
		/// line shorter than sepChar, and Substring throws. WriteLine after the final NewLine
		/// leaves a blank last line.
		/// </summary>
		public void DataTable2CSV_2(System.Data.DataTable table, string filename, string sepChar)
		{
			string output = "";
			foreach (System.Data.DataRow row in table.Rows)
			{
				string line = "";
				foreach (System.Data.DataColumn col in table.Columns)
				{
					line = line + sepChar + row[col.ColumnName].ToString();
				}

				output = output + line.Substring(sepChar.Length) + Environment.NewLine;
			}
			using (System.IO.StreamWriter writer = new System.IO.StreamWriter(filename))
			{
				writer.WriteLine(output);
			}
		}
		/// <summary>
		/// Reads a comma-separated file whose first line supplies the column names, all typed as
		/// string. Fields are split on every comma, with no handling of quotes. A duplicate header
		/// name, a row with more fields than columns, or a file with no data rows causes an
		/// exception.
		/// </summary>
		public System.Data.DataTable CSV2Datatable(string FileName)
		{
			try
			{
				string[] lines = System.IO.File.ReadAllLines(FileName);

				System.Data.DataTable dt = new System.Data.DataTable();
				var columns =
					from column in lines.Take(1).SelectMany(x => x.Split(new string[] { "," }, StringSplitOptions.None))
					select new System.Data.DataColumn(column, System.Type.GetType("System.String"));

				dt.Columns.AddRange(columns.ToArray());
				// LoadDataRow with false adds each row to dt and returns it. CopyToDataTable then
				// builds a new table with the same schema from those rows, and that new table is
				// the one returned. It throws when there are no data rows.
				dt =
	lines.Skip(1).Select(x => dt.LoadDataRow(x.Split(new string[] { "," }, StringSplitOptions.None), false)).ToArray().CopyToDataTable();

				return dt;
			}
			catch (System.IO.IOException)
			{
				throw;
			}
		}
		/// <summary>
		/// Builds one multi-row REPLACE and runs it through CyvilioExcuteSQL, so failures are
		/// logged and not thrown. Example: columns a,b with rows (1,x) and (2,y') give REPLACE into
		/// T (`a`,`b`) VALUES('1','x'),('2','y''') ;. Every value is sent as a quoted text literal.
		/// </summary>
		public void Datatable2MySQL(System.Data.DataTable DtDatatable, string DBTableName)
		{
			System.Text.StringBuilder sqlsc = new System.Text.StringBuilder("REPLACE into " + DBTableName + " (");
			string sep = "";
			string sep2 = "";
			foreach (System.Data.DataColumn col in DtDatatable.Columns)
			{
				// Column names are wrapped in backticks, with any backtick inside a name doubled
				// so it cannot end the identifier.
				sqlsc.Append(sep).Append("`").Append(col.ColumnName.Replace("`", "``")).Append("`");
				sep = ",";
			}
			sqlsc.Append(") VALUES(");
			sep2 = "";
			foreach (System.Data.DataRow row in DtDatatable.Rows)
			{
				sep = "";
				// sep2 is empty for the first row because "VALUES(" already opened its
				// parenthesis; later rows start with ",(". With no rows the text ends at "VALUES(
				// ;", which the server rejects and CyvilioExcuteSQL logs as 119.
				sqlsc.Append(sep2);
				foreach (System.Data.DataColumn col in DtDatatable.Columns)
				{
					sqlsc.Append(sep).Append("'").Append(EscapeSqlValue(row[col.ColumnName].ToString())).Append("'");
					sep = ",";
				}
				sqlsc.Append(")");
				sep2 = ",(";
			}
			sqlsc.Append(" ;");
			CyvilioExcuteSQL(sqlsc.ToString());
		}
		/// <summary>
		/// Same multi-row REPLACE as Datatable2MySQL but for tables loaded from CSV. It cleans
		/// header and cell text before quoting, and only sqlCsc is executed. Column list example:
		/// headers "a" and "b" give "REPLACE into T ( `a`,`b`) VALUES(", with the leading space
		/// coming from the initial separator.
		/// </summary>
		public void CSVDatatable2MySQL(System.Data.DataTable DtDatatable, string DBTableName)
		{
			string sqlCsc;
			System.Text.StringBuilder sqlsc = new System.Text.StringBuilder("REPLACE into " + DBTableName + " (");
			sqlCsc = "REPLACE into " + DBTableName + " (";
			string sep = " ";
			string sep2 = " ";
			foreach (System.Data.DataColumn col in DtDatatable.Columns)
			{
				sqlsc.Append(sep).Append("`").Append(col.ColumnName).Append("`");
				// A header is a column name: quoted as one (the CSV's double quotes dropped, a backtick doubled).
				sqlCsc = sqlCsc + sep + "`" + col.ColumnName.Replace("\"", "").Trim().Replace("`", "``") + "`";
				sep = ",";
			}
			sqlsc.Append(") VALUES(");
			sqlCsc = sqlCsc + ") VALUES(";

			// Cleans the statement head: backslashes are removed, semicolons become commas so they
			// cannot end the statement early, and any remaining double quote becomes a backtick.
			sqlCsc = sqlCsc.Replace("\\", "").Replace(';', ',').Replace('"', '`');

			sep2 = "";
			foreach (System.Data.DataRow row in DtDatatable.Rows)
			{
				sep = "";
				sqlsc.Append(sep2);
				sqlCsc = sqlCsc + sep2;
				foreach (System.Data.DataColumn col in DtDatatable.Columns)
				{
					sqlsc.Append(sep).Append("'").Append(row[col.ColumnName]).Append("'");
					string colDv = row[col.ColumnName].ToString();
					// Cell cleanup runs before escaping. Example: say "hi"; ok becomes say 'hi',
					// ok here, and then say ''hi'', ok after EscapeSqlValue, so the quotes it
					// introduced are doubled too.
					colDv = colDv.Replace("\\", "").Replace(';', ',').Replace('"', '\'');
					sqlCsc = sqlCsc + sep + "'" + EscapeSqlValue(colDv) + "'";
					sep = ",";
				}
				sqlsc.Append(")");
				sqlCsc = sqlCsc + ")";
				sep2 = ",(";
			}
			sqlsc.Append(" ;");
			// This pass runs before the closing ";" is added, so it cannot turn that terminator
			// into a comma.
			sqlCsc = sqlCsc.Replace("\\", "").Replace(';', ',').Replace('"', '\'');

			sqlCsc = sqlCsc + ";";

			CyvilioExcuteSQL(sqlCsc);
		}
		/// <summary>
		/// Adds a NOT NULL column only when CheckifColomnExist does not already find it. typeData
		/// and DefaultValue are pasted in raw, so a text default must include its own quotes.
		/// Example: ("flag","t","INT","0") gives alter table t add `flag` INT default 0 NOT NULL;.
		/// Any error, including an unknown DbType, is logged as 5003 and not thrown to the caller.
		/// </summary>
		public void AddColomnToDataTable(string colmnName, string tableName, string typeData, string DefaultValue)
		{
			if (!CheckifColomnExist(colmnName, tableName))
			{
				string qryAdcColomn = "alter table " + tableName + " add `" + colmnName + "` " +
				 typeData + " default " + DefaultValue + " NOT NULL;";

				if (DbType == DbTypes.SqlServer)
				{
					// SQL Server does not accept backtick identifiers, so they are blanked to
					// spaces, leaving the column name unquoted.
					qryAdcColomn = qryAdcColomn.Replace('`', ' ');
				}
				string output = "Done";

				try
				{
					if (DbType == DbTypes.MySQL)
					{
						var command = new MySql.Data.MySqlClient.MySqlCommand();
						using (var connection = new MySql.Data.MySqlClient.MySqlConnection(conText))
						{
							try
							{
								connection.Open();

								command.Connection = connection;
								command.CommandText = qryAdcColomn;

								// The ALTER statement is run through ExecuteReader; the reader it
								// returns is left to be closed with the connection.
								command.ExecuteReader();
								if (connection.State == System.Data.ConnectionState.Open) connection.Close();
							}
							catch (Exception)
							{
								// The rethrow hands the error to the outer catch, which logs it;
								// the inner blocks catch only so that the connection is disposed
								// on the way out.
								throw;
							}
						}
					}
					else if (DbType == DbTypes.SqlServer)
					{
						var command = new System.Data.SqlClient.SqlCommand();
						using (var connection = new System.Data.SqlClient.SqlConnection(conText))
						{
							try
							{
								connection.Open();

								command.Connection = connection;
								command.CommandText = qryAdcColomn;

								command.ExecuteReader();
								if (connection.State == System.Data.ConnectionState.Open) connection.Close();
							}
							catch (Exception)
							{
								throw;
							}
						}
					}
					else if (DbType == DbTypes.SQLite)
					{
						var command = new System.Data.SQLite.SQLiteCommand();
						using (var connection = new System.Data.SQLite.SQLiteConnection(conText))
						{
							try
							{
								connection.Open();

								command.Connection = connection;
								command.CommandText = qryAdcColomn;

								command.ExecuteReader();
								if (connection.State == System.Data.ConnectionState.Open) connection.Close();
							}
							catch (Exception)
							{
								throw;
							}
						}
					}
					else if (DbType == DbTypes.MariaDB)
					{
						var command = new MySql.Data.MySqlClient.MySqlCommand();
						using (var connection = new MySql.Data.MySqlClient.MySqlConnection(conText))
						{
							try
							{
								connection.Open();

								command.Connection = connection;
								command.CommandText = qryAdcColomn;

								command.ExecuteReader();
								if (connection.State == System.Data.ConnectionState.Open) connection.Close();
							}
							catch (Exception)
							{
								throw;
							}
						}
					}
					else throw new Exception("Data base type not defined or not support.");
				}
				catch (Exception ex)
				{
					LogAlarms(GetSqltime(), "AddColomnToDataTable : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003");
					output = ex.Message;
				}
			}
		}
		//پس از اضافه کردن یک کلومن از چک کردن آنکه آن کلمن وجود دارد یا خیر
		//برای جلوگیری از استفاده مجدد استفاده می شود
		public bool CheckifColomnExist(string colmnnName, string tableName)
		{
			bool exists = false;

			System.Data.DataTable dt = CyvilioReadMyDBtoDatatable("Select * from " + tableName + " limit 5");

			if (dt.Columns.IndexOf(colmnnName) == -1)
				exists = false;
			else
				exists = true;

			return exists;
		}
		/// <summary>
		/// Returns local time in the "yyyy-MM-dd HH:mm:ss" form that the other methods pass as the
		/// alarm timestamp; "0" is returned if formatting fails.
		/// </summary>
		public string GetSqltime()
		{
			string sqltimeStamp = "0";
			try
			{
				sqltimeStamp = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			}
			catch (Exception ex)
			{
				LogAlarms(System.DateTime.Now.ToString(), " GetSqltime : " + ex.Message, "FAULT", "Active", "5004");
			}
			return sqltimeStamp;
		}
		/// <summary>
		/// Treats UnixTimeStamp as seconds after the 1970 epoch with no time-zone conversion, so
		/// the result is the UTC wall-clock time: 86400 gives the epoch plus one day at 00:00:00.
		/// An out-of-range value is logged as 5004 and the epoch itself is returned.
		/// </summary>
		public string TimeStampToWindows(double UnixTimeStamp)
		{
			System.DateTime dtDateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
			try
			{
				dtDateTime = dtDateTime.AddSeconds(UnixTimeStamp);
			}
			catch (Exception ex)
			{
				LogAlarms(System.DateTime.Now.ToString(), " TimeStampToWindows : " + ex.Message, "FAULT", "Active", "5004");
			}
			return dtDateTime.ToString("yyyy-MM-dd HH:mm:ss");
		}
		public void ClearAndLogTofile(string TextToAdd)
		{
			// One file per hour: the date pattern keeps its spaces and dashes literally, and the
			// hour is not zero-padded, so hour 7 produces a name ending "- 7.log". Entries are
			// written without an added newline, so callers include their own.
			String LogFileFullName = RootDirectoryforData + "BSLog\\" + DateTime.Now.Date.ToString("yyyy - MM - dd - ") + DateTime.Now.Hour.ToString() + ".log";
			// The folder is created outside the try block, so a failure to create it throws to the
			// caller instead of being logged.
			if (!Directory.Exists(RootDirectoryforData + "BSLog"))
				Directory.CreateDirectory(RootDirectoryforData + "BSLog");
			try
			{
				if (File.Exists(LogFileFullName))
				{
					File.AppendAllText(LogFileFullName, TextToAdd);
				}
				else
				{
					File.WriteAllText(LogFileFullName, TextToAdd);
				}

			}
			catch (Exception ex)
			{
				// Safe from recursion: LogAlarms writes through AlarmsLogTofile, which never calls
				// LogAlarms back.
				LogAlarms(DateTime.Now.ToString(), " ClearAndLogTofile 2 : " + ex.Message, "FAULT", "Active", "5010");
			}
		}
		public void ClearAndLogTofile(string TextToAdd, string RootDirectory)
		{
			// Same as the one-argument overload, but rooted at the given directory in place of
			// RootDirectoryforData; it needs the same trailing separator.
			String LogFileFullName = RootDirectory + "BSLog\\" + DateTime.Now.Date.ToString("yyyy - MM - dd - ") + DateTime.Now.Hour.ToString() + ".log";
			if (!Directory.Exists(RootDirectory + "BSLog"))
				Directory.CreateDirectory(RootDirectory + "BSLog");
			try
			{
				if (File.Exists(LogFileFullName))
				{
					File.AppendAllText(LogFileFullName, TextToAdd);
				}
				else
				{
					File.WriteAllText(LogFileFullName, TextToAdd);
				}
			}
			catch (Exception ex)
			{
				LogAlarms(DateTime.Now.ToString(), " ClearAndLogTofile 2 : " + ex.Message, "FAULT", "Active", "5010");
			}
		}
		/// <summary>
		/// Writes one alarm line "&lt;now&gt; &lt;Timestamp&gt; / Message / Priority / Status /
		/// AlarmCode" to the hourly alarm file. Every catch block in this class reports through
		/// here, so this file is the only record of swallowed database errors.
		/// </summary>
		public void LogAlarms(string Timestamp, string Message, string Priority, string Status, string AlarmCode)
		{
			AlarmsLogTofile(DateTime.Now.ToString() + " " + Timestamp + " / " + Message + " / " + Priority + " / " + Status + " / " + AlarmCode + Environment.NewLine);
			if (DbType == DbTypes.MySQL)
			{
				MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection(conText);
				string SqlStAlarm = "Select AlarmCode from usersAlarms where Ack = 'Active' And message ='" + Message + "' ";
				try
				{
				}
				catch (Exception ex)
				{
					AlarmsLogTofile(DateTime.Now.ToString() + "Alarms to Database writing fail :" + ex.Message);
				}
				finally
				{
					conn.Close();
					conn.Dispose();
				}
			}
		}
		/// <summary>
		/// Mirrors ClearAndLogTofile but under the BSAlm folder. A CreateDirectory failure still
		/// escapes, and since LogAlarms is called from catch blocks it would leave those catches as
		/// a new exception.
		/// </summary>
		public void AlarmsLogTofile(string TextToAdd)
		{
			String LogFileFullName = RootDirectoryforData + "BSAlm\\" + DateTime.Now.Date.ToString("yyyy - MM - dd - ") + DateTime.Now.Hour.ToString() + ".log";
			if (!Directory.Exists(RootDirectoryforData + "BSAlm"))
				Directory.CreateDirectory(RootDirectoryforData + "BSAlm");
			try
			{
				if (File.Exists(LogFileFullName))
					File.AppendAllText(LogFileFullName, TextToAdd);
				else
					File.WriteAllText(LogFileFullName, TextToAdd);
			}
			catch (Exception)
			{
				// The alarm log itself cannot be written: nothing is left to log it to.
			}
		}
		/// <summary>
		/// Writes a two-column row with REPLACE, so an existing row with the same key is replaced.
		/// ColmnName and ColmnValue are column names; FeildName and Value are the escaped values.
		/// Example: ("tags","name","val","P1","3.5") gives REPLACE INTO tags (`name`,`val`)
		/// VALUES('P1','3.5'). Both values are sent as text literals.
		/// </summary>
		public void SaveToDataBase(string TableName, string ColmnName, string ColmnValue, string FeildName, string Value)
		{
			if (DbType == DbTypes.MySQL)
			{
				using (var conn = new MySql.Data.MySqlClient.MySqlConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						SqlString = "REPLACE INTO " + TableName + " (`" + ColmnName + "`,`" + ColmnValue + "`) VALUES('" + EscapeSqlValue(FeildName) + "','" + EscapeSqlValue(Value) + "')";
						Sqlcmd.Connection = conn;
						Sqlcmd.CommandText = SqlString;
						SqlResult = Sqlcmd.ExecuteNonQuery();
						// A zero count means nothing was written and is logged as 301; exceptions
						// are logged as 5003 with the statement attached.
						if (SqlResult == 0) LogAlarms(GetSqltime(), "SaveToDataBase : No saved Record !!! ", "FAULT", "Active", "301");
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "SaveToDataBase : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003");

					}
					finally
					{
						conn.Close();
						conn.Dispose();
					}
				}
			}
			else if (DbType == DbTypes.SqlServer)
			{
				using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						SqlString = "REPLACE INTO " + TableName + " (`" + ColmnName + "`,`" + ColmnValue + "`) VALUES('" + EscapeSqlValue(FeildName) + "','" + EscapeSqlValue(Value) + "')";
						SqlServerCmd.Connection = conn;
						SqlServerCmd.CommandText = SqlString;
						SqlResult = SqlServerCmd.ExecuteNonQuery();
						if (SqlResult == 0) LogAlarms(GetSqltime(), "SaveToDataBase : No saved Record !!! ", "FAULT", "Active", "301");
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "SaveToDataBase : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003");

					}
					finally
					{
						conn.Close();
						conn.Dispose();
					}
				}
			}
			else if (DbType == DbTypes.SQLite)
			{
				using (var conn = new System.Data.SQLite.SQLiteConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						SqlString = "REPLACE INTO " + TableName + " (`" + ColmnName + "`,`" + ColmnValue + "`) VALUES('" + EscapeSqlValue(FeildName) + "','" + EscapeSqlValue(Value) + "')";
						SqliteCmd.Connection = conn;
						SqliteCmd.CommandText = SqlString;
						SqlResult = SqliteCmd.ExecuteNonQuery();
						if (SqlResult == 0) LogAlarms(GetSqltime(), "SaveToDataBase : No saved Record !!! ", "FAULT", "Active", "301");
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "SaveToDataBase : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003");

					}
					finally
					{
						conn.Close();
						conn.Dispose();
					}
				}
			}
			else if (DbType == DbTypes.MariaDB)
			{
				using (var conn = new MySql.Data.MySqlClient.MySqlConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						SqlString = "REPLACE INTO " + TableName + " (`" + ColmnName + "`,`" + ColmnValue + "`) VALUES('" + EscapeSqlValue(FeildName) + "','" + EscapeSqlValue(Value) + "')";
						Sqlcmd.Connection = conn;
						Sqlcmd.CommandText = SqlString;
						SqlResult = Sqlcmd.ExecuteNonQuery();
						if (SqlResult == 0) LogAlarms(GetSqltime(), "SaveToDataBase : No saved Record !!! ", "FAULT", "Active", "301");
					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "SaveToDataBase : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003");

					}
					finally
					{
						conn.Close();
						conn.Dispose();
					}
				}
			}
			else throw new Exception("Data base type not defined or not support.");
		}
		/// <summary>
		/// Selects column ColmnName from the rows where column ColmnValue equals FeildName, plus an
		/// optional raw Condition joined with And. To read back the value saved by SaveToDataBase,
		/// pass the two column names in swapped order. Returns "" when nothing matches.
		/// </summary>
		public string ReadFromDataBase(string TableName, string ColmnName, string ColmnValue, string FeildName, string Condition = "")
		{
			string Value = "";
			// Condition is inserted unescaped after " And ", so it must be complete SQL such as
			// "id > 3".
			if (Condition != "") Condition = " And " + Condition;

			if (DbType == DbTypes.SqlServer)
				Value = CyvilioReadOneValue("Select " + ColmnName + " from " + TableName + " Where " + ColmnValue + "='" + EscapeSqlValue(FeildName) + "'" + Condition);
			else
				Value = CyvilioReadOneValue("Select " + ColmnName + " from " + TableName + " Where `" + ColmnValue + "`='" + EscapeSqlValue(FeildName) + "'" + Condition);
			return Value;
		}
		/// <summary>
		/// Stores a group/name/value setting with REPLACE, so rewriting the same key replaces the
		/// old value when the table has a unique key over group and name. Errors are logged as
		/// 5003.
		/// </summary>
		public void SaveSettingToDB(string SettingGroup, string SettingKey, string SettingValue)
		{
			if (DbType == DbTypes.MySQL)
			{
				using (var conn = new MySql.Data.MySqlClient.MySqlConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						// The column names are backticked because GROUP is a reserved word in
						// MySQL, MariaDB and SQLite.
						SqlString = "REPLACE INTO " + SettingTableName + " (`group`,`name`,`value`) VALUES('" + EscapeSqlValue(SettingGroup) + "','" + EscapeSqlValue(SettingKey) + "','" + EscapeSqlValue(SettingValue) + "');";
						Sqlcmd.Connection = conn;
						Sqlcmd.CommandText = SqlString;
						SqlResult = Sqlcmd.ExecuteNonQuery();
						if (SqlResult == 0) LogAlarms(GetSqltime(), "SaveToDataBase : No saved Record !!! ", "FAULT", "Active", "301");

					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "SaveSettingToDB : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003");
					}
					finally
					{
						conn.Close();
						conn.Dispose();
					}
				}
			}
			else if (DbType == DbTypes.SqlServer)
			{
				using (var conn = new MySql.Data.MySqlClient.MySqlConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						SqlString = "REPLACE INTO " + SettingTableName + " (group,name,value) VALUES('" + EscapeSqlValue(SettingGroup) + "','" + EscapeSqlValue(SettingKey) + "','" + EscapeSqlValue(SettingValue) + "');";

						Sqlcmd.Connection = conn;
						Sqlcmd.CommandText = SqlString;
						SqlResult = Sqlcmd.ExecuteNonQuery();
						if (SqlResult == 0) LogAlarms(GetSqltime(), "SaveToDataBase : No saved Record !!! ", "FAULT", "Active", "301");


					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "SaveSettingToDB : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003");
					}
					finally
					{
						conn.Close();
						conn.Dispose();
					}
				}
			}
			else if (DbType == DbTypes.SQLite)
			{
				using (var conn = new System.Data.SQLite.SQLiteConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						SqlString = "REPLACE INTO " + SettingTableName + " (`group`,`name`,`value`) VALUES('" + EscapeSqlValue(SettingGroup) + "','" + EscapeSqlValue(SettingKey) + "','" + EscapeSqlValue(SettingValue) + "');";

						SqliteCmd.Connection = conn;
						SqliteCmd.CommandText = SqlString;
						SqlResult = SqliteCmd.ExecuteNonQuery();
						if (SqlResult == 0) LogAlarms(GetSqltime(), "SaveToDataBase : No saved Record !!! ", "FAULT", "Active", "301");
					}

					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "SaveSettingToDB : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003");
					}
					finally
					{
						conn.Close();
						conn.Dispose();
					}
				}
			}
			else if (DbType == DbTypes.MariaDB)
			{
				using (var conn = new MySql.Data.MySqlClient.MySqlConnection(conText))
				{
					try
					{
						if (conn.State == System.Data.ConnectionState.Open) conn.Close();
						conn.Open();
						SqlString = "REPLACE INTO " + SettingTableName + " (`group`,`name`,`value`) VALUES('" + EscapeSqlValue(SettingGroup) + "','" + EscapeSqlValue(SettingKey) + "','" + EscapeSqlValue(SettingValue) + "');";

						Sqlcmd.Connection = conn;
						Sqlcmd.CommandText = SqlString;
						SqlResult = Sqlcmd.ExecuteNonQuery();
						if (SqlResult == 0) LogAlarms(GetSqltime(), "SaveToDataBase : No saved Record !!! ", "FAULT", "Active", "301");


					}
					catch (Exception ex)
					{
						LogAlarms(GetSqltime(), "SaveSettingToDB : sql suntax error :" + ex.Message + " /" + SqlString, "FAULT", "Active", "5003");
					}
					finally
					{
						conn.Close();
						conn.Dispose();
					}
				}
			}
			else throw new Exception("Data base type not defined or not support.");
		}
		/// <summary>
		/// Reads one setting value. A missing key, an empty stored value and a logged read failure
		/// all return "", so each of them writes "0" back to the table and returns "0". After the
		/// first read, a key therefore always exists with at least "0".
		/// </summary>
		public string ReadSettingsFromdb(string SettingGroup, string SettingKey)
		{
			string vReturn = "";
			if (DbType == DbTypes.SqlServer)
				vReturn = CyvilioReadOneValue("Select value from " + SettingTableName + " Where group='" + EscapeSqlValue(SettingGroup) + "' and name='" + EscapeSqlValue(SettingKey) + "';");
			else
				vReturn = CyvilioReadOneValue("Select value from " + SettingTableName + " Where `group`='" + EscapeSqlValue(SettingGroup) + "' and `name`='" + EscapeSqlValue(SettingKey) + "';");

			if (vReturn == "" || vReturn == null)
			{
				SaveSettingToDB(SettingGroup, SettingKey, "0");
				vReturn = "0";
			}
			return vReturn;
		}
		/// <summary>
		/// Prefixes the text with the current time, appends it to the hourly BSLog file, and
		/// returns ConsoleScreen with that line added. The caller keeps the returned string as the
		/// running screen text. If logging throws, the failure goes to alarm 5011 and the original
		/// ConsoleScreen is returned unchanged.
		/// </summary>
		public string ConsoleWriteLine(string ConsoleScreen, string text)
		{
			string TheScreen = ConsoleScreen;
			try
			{
				text = System.DateTime.Now + " = " + text;
				ClearAndLogTofile(text);
				TheScreen = ConsoleScreen + text + Environment.NewLine;
			}
			catch (Exception ex)
			{
				LogAlarms(System.DateTime.Now.ToString(), " ConsoleWriteLine : " + ex.Message, "FAULT", "Active", "5011");
			}
			return TheScreen;
		}

		/// <summary>
		/// Only sets the disposed flag and releases nothing else; each connection has already been
		/// closed and disposed by the method that opened it.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!_disposedValue)
			{
				if (disposing)
				{
				}

				_disposedValue = true;
			}
		}

		/// <summary>
		/// Follows the standard dispose pattern with disposing true; the class has no finalizer to
		/// suppress.
		/// </summary>
		public void Dispose()
		{
			// Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
			Dispose(disposing: true);
		}
	}
}
