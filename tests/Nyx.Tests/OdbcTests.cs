using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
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
			if (Environment.GetEnvironmentVariable("ODBCSYSINI") == null) {
				DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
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
			Assert.True(dbh.ExecuteNonQuery("DELETE FROM odbc_t WHERE drv = '" + driver + "'"));
			Assert.True(dbh.ExecuteNonQuery("INSERT INTO odbc_t VALUES ('" + driver + "')"));
			Assert.Equal(1, dbh.RecordsAffected);
			DataSet ds = new DataSet();
			Assert.True(dbh.FillDS("SELECT drv FROM odbc_t WHERE drv = '" + driver + "'", ref ds));
			Assert.Equal(driver, Assert.Single(ds.Tables[0].Rows.Cast<DataRow>())["drv"]);
			dbh.DisconnectDB();
		}
	}
}
