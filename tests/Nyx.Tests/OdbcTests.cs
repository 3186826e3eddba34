/*
 * Runs the ODBC path of DBHelper against a MariaDB server under three driver names, after pointing
 * the ODBC driver manager at a stub configuration found by walking up from the test binary's
 * folder. UseStubDrivers runs first in QueryAndNonQuery and in Connect, so ODBCSYSINI is set
 * before any connection opens. NyxMain is static and shared, so each test sets the culture and
 * settings it needs before connecting. The tests check statement results, reader accessors, grid
 * write-back, and what happens when the server kills a connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Nyx;
using Nyx.Classes;
using NyxSettings;
using Xunit;

namespace Nyx.Tests
{
	// ODBC profiles for the three driver names that DBHelperOdbc writes, each registered by
	// stubs/odbcinst.ini as Debian's MariaDB ODBC driver; run on MariaDB's nyxtest.
	public class OdbcTests
	{
		// The driver names are registered by stubs/odbcinst.ini, unless ODBCSYSINI is set already.
		internal static void UseStubDrivers()
		{
			// An ODBCSYSINI already in the environment is kept, so an existing driver
			// configuration takes precedence over the stub one.
			if (Environment.GetEnvironmentVariable("ODBCSYSINI") == null) {
				DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
				// Climbs parent folders from the test binary's folder until one holds
				// stubs/odbcinst.ini.
				while (!File.Exists(Path.Combine(dir.FullName, "stubs", "odbcinst.ini"))) {
					dir = dir.Parent;
				}
				Environment.SetEnvironmentVariable("ODBCSYSINI", Path.Combine(dir.FullName, "stubs"));
			}
		}

		[Theory]
		[InlineData("IBM DB2 ODBC DRIVER")]
		[InlineData("Microsoft Access Driver (*.mdb)")]
		[InlineData("Client Access ODBC Driver (32-bit)")]
		public void QueryAndNonQuery(string driver)
		{
			UseStubDrivers();
			// These statics are shared by all tests, so they are set here before connecting, not
			// left to whatever an earlier test set.
			NyxMain.NyxCI = CultureInfo.InvariantCulture;
			NyxMain.UASett = new UserApplicationSettings();
			// The MariaDB driver ignores the DB2, Access and iSeries keywords (hostname, Dbq,
			// System): server and database come in through ProfileAddString.
			ProfileSettings prf = new ProfileSettings { ProfileDBType = DBType.ODBC, ProfileParam1 = driver,
				ProfileTarget = "127.0.0.1", ProfileDB = "nyxtest", ProfileUser = "nyx", ProfilePasw = NyxCrypt.EncryptPasw("nyx"),
				ProfileAddString = "Server=127.0.0.1;Port=3306;Database=nyxtest" };
			DBHelper dbh = new DBHelper(DBType.ODBC);
			Assert.True(dbh.ConnectDB(prf, false));
			Assert.True(dbh.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS odbc_t (drv varchar(64))"));
			// Deleting this driver's own row first keeps one row per driver across runs, so the
			// insert count of 1 and the Single check hold on a reused table.
			Assert.True(dbh.ExecuteNonQuery("DELETE FROM odbc_t WHERE drv = '" + driver + "'"));
			Assert.True(dbh.ExecuteNonQuery("INSERT INTO odbc_t VALUES ('" + driver + "')"));
			Assert.Equal(1, dbh.RecordsAffected);
			DataSet ds = new DataSet();
			Assert.True(dbh.FillDS("SELECT drv FROM odbc_t WHERE drv = '" + driver + "'", ref ds));
			// Single fails unless exactly one row came back, and that row's drv must equal the
			// driver name.
			Assert.Equal(driver, Assert.Single(ds.Tables[0].Rows.Cast<DataRow>())["drv"]);
			dbh.DisconnectDB();
		}

		private static DBHelper Connect(bool eventStateChanged)
		{
			UseStubDrivers();
			NyxMain.UASett = new UserApplicationSettings();
			DBHelper dbh = new DBHelper(DBType.ODBC);
			// No ProfileTarget or ProfileDB is given here, so server, port and database reach the
			// driver only through ProfileAddString; eventStateChanged is passed straight to
			// ConnectDB.
			Assert.True(dbh.ConnectDB(new ProfileSettings { ProfileDBType = DBType.ODBC, ProfileParam1 = "IBM DB2 ODBC DRIVER",
				ProfileUser = "nyx", ProfilePasw = NyxCrypt.EncryptPasw("nyx"), ProfileAddString = "Server=127.0.0.1;Port=3306;Database=nyxtest" }, eventStateChanged));
			return dbh;
		}

		[Fact]
		public void ReaderAccessorsAndGridWriteBack()
		{
			DBHelper dbh = Connect(false);
			Assert.True(dbh.ExecuteNonQuery("CREATE OR REPLACE TABLE odbc_k (id INT PRIMARY KEY, name VARCHAR(10))"));
			Assert.True(dbh.ExecuteNonQuery("INSERT INTO odbc_k VALUES (1, 'a'), (2, NULL)"));
			Assert.True(dbh.ExecuteReader("SELECT id, name FROM odbc_k ORDER BY id"));
			Assert.True(dbh.Read());
			// Packs four reader results into one array so that a single assertion checks the name
			// at ordinal 1, the int at ordinal 0, and the non-null string of the first row (id 1,
			// 'a').
			Assert.Equal(new object[] { "name", 1, "a", false }, new object[] { dbh.GetName(1), dbh.GetInt32(0), dbh.GetString(1), dbh.IsDBNull(1) });
			// The reader is closed before the next command runs on the same DBHelper.
			dbh.Close();
			DataSet ds = new DataSet();
			Assert.True(dbh.FillDS("SELECT * FROM odbc_k ORDER BY id", ref ds));
			// Row 1 is id 2, whose name was NULL; setting it to 'b' makes it the only modified row
			// for AlternateDGridUpdate to write back.
			ds.Tables[0].Rows[1]["name"] = "b";
			Assert.True(dbh.AlternateDGridUpdate("odbc_k", ds));
			DataTable dt = new DataTable();
			Assert.True(dbh.FillDT("SELECT name FROM odbc_k WHERE id = 2", ref dt));
			Assert.Equal("b", dt.Rows[0]["name"]);
			dbh.DisconnectDB();
		}

		// A connection that drops while the window's own (foreground) thread runs a statement
		// shows the warning; the call fails and the thread goes on.
		[Fact]
		public void DroppedConnectionFailsTheCallOnTheWindowThread()
		{
			// dbh is connected with the state-change event on, so losing its connection shows the
			// warning; other is a second session used only to kill it.
			DBHelper dbh = Connect(true), other = Connect(false);
			DataTable dt = new DataTable();
			Assert.True(dbh.FillDT("SELECT CONNECTION_ID()", ref dt));
			// CONNECTION_ID() gives dbh's server session id, and KILL from the other session ends
			// that session on the server.
			Assert.True(other.ExecuteNonQuery("KILL " + dt.Rows[0][0]));
			List<string> shown = new List<string>();
			// The timer from CloseMessages records the text of each message box into shown.
			System.Windows.Forms.Timer t = MainWindowTests.CloseMessages(shown);
			// Keeps "aborted" if the thread ends without assigning, which makes the final
			// assertion fail.
			string result = "aborted";
			// Joins ExecuteNonQuery's result with whether ErrExc is set, so "False True" means the
			// call failed and kept its exception.
			Thread window = new Thread(delegate() { result = dbh.ExecuteNonQuery("SELECT 1") + " " + (dbh.ErrExc != null); });
			window.Start();
			// A Windows Forms timer only ticks while its thread pumps messages, so this loop runs
			// DoEvents until the worker thread ends.
			while (window.IsAlive)
			{
				System.Windows.Forms.Application.DoEvents();
				Thread.Sleep(20);
			}
			t.Stop();
			Assert.Equal("False True", result);
			// Exactly one message is expected: the resource text for a closed connection.
			Assert.Equal(new[] { GuiHelper.GetResourceMsg("ErrConnectionClosed") }, shown);
			other.DisconnectDB();
		}
	}
}
