/*
 * Calls DBManagement and DBHelper directly on a MariaDB database that MySqlFixture fills once,
 * covering object lists, table descriptions, object details, preview, statistics and query
 * editing. MySqlTests shares the fixture's connection, and its constructor sets NyxMain's profile,
 * database name and version before every test. MSSqlTests needs no server: it checks a failed
 * connect to a closed port and how the row limit is written into a query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Nyx;
using Nyx.Classes;
using NyxSettings;
using Xunit;

namespace Nyx.Tests
{
	// Makes the objects once on MariaDB (nyxtest) through a DBHelper joined as the program joins it.
	public class MySqlFixture
	{
		/// <summary>
		/// One connection for all tests of the class.
		/// </summary>
		public readonly DBHelper Dbh = new DBHelper(DBType.MYSQL);
		public readonly ProfileSettings Prf = new ProfileSettings { ProfileDBType = DBType.MYSQL, ProfileTarget = "127.0.0.1",
			ProfileDB = "nyxtest", ProfileUser = "nyx", ProfilePasw = NyxCrypt.EncryptPasw("nyx") };

		public MySqlFixture()
		{
			// ConnectDB reads these settings, so they must exist first.
			NyxMain.UASett = new UserApplicationSettings();
			Assert.True(Dbh.ConnectDB(Prf, false));
			// Drops come first so each run starts from three rows; the FULLTEXT key on note gives
			// a third index kind to check.
			foreach (string sql in new[] {
				"DROP VIEW IF EXISTS mys_view", "DROP TABLE IF EXISTS mys_items", "DROP PROCEDURE IF EXISTS mys_proc",
				"CREATE TABLE mys_items (id INT PRIMARY KEY, name VARCHAR(20) NOT NULL, note TEXT, UNIQUE KEY uq_name (name), FULLTEXT KEY ft_note (note)) ENGINE=MyISAM",
				"INSERT INTO mys_items VALUES (1, 'a', 'x'), (2, 'b', NULL), (3, 'c', 'z')",
				"CREATE VIEW mys_view AS SELECT id, name FROM mys_items",
				"CREATE PROCEDURE mys_proc() SELECT COUNT(*) FROM mys_items",
				"CREATE TRIGGER mys_trg BEFORE INSERT ON mys_items FOR EACH ROW SET NEW.name = UPPER(NEW.name)" })
				Assert.True(Dbh.ExecuteNonQuery(sql), sql);
		}
	}

	public class MySqlTests : IClassFixture<MySqlFixture>
	{
		private readonly DBHelper dbh;
		/// <summary>
		/// Each call takes the connection as its last argument.
		/// </summary>
		private readonly DBManagement dbm = new DBManagement(DBType.MYSQL);

		public MySqlTests(MySqlFixture fx)
		{
			dbh = fx.Dbh;
			NyxMain.ConProfile = fx.Prf;
			NyxMain.DBName = "nyxtest";
			NyxMain.DBVersion = "MYSQL: " + dbh.ServerVersion;
		}

		[Fact]
		public void ObjectBrowserListsDatabasesTablesViewsProceduresTriggers()
		{
			Assert.StartsWith("5.5.5-10.", dbh.ServerVersion);
			Queue<string> q;
			Assert.True(dbm.GetDatabases(out q, dbh)); Assert.Contains("nyxtest", q);
			// Views are left out of the table list.
			Assert.True(dbm.GetTables(out q, true, dbh)); Assert.Contains("mys_items", q); Assert.DoesNotContain("mys_view", q);
			// Only mys_ names count, since the database also holds other tests' views.
			Assert.True(dbm.GetViews(out q, true, dbh)); Assert.Equal(new[] { "mys_view" }, q.Where(n => n.StartsWith("mys_")));
			Assert.True(dbm.GetProcedures(out q, true, dbh)); Assert.Contains("mys_proc", q);
			Assert.True(dbm.GetTriggers(out q, true, dbh)); Assert.Contains("mys_trg", q);
		}

		[Fact]
		public void TableDescriptionGivesColumnsWithIndexFlagsAndIndexes()
		{
			Queue<TableDetails> qtd;
			Assert.True(dbm.GetTableDetails("mys_items", out qtd, dbh));
			// HasIndex joins one letter per index kind: the primary key gives id "P U", the unique
			// key name "I U", the fulltext key note "I F"; Null is the NO/YES text.
			Assert.Equal(new[] { "id:P U:NO", "name:I U:NO", "note:I F:YES" }, qtd.Select(t => t.Name + ":" + t.HasIndex + ":" + t.Null));
			Assert.StartsWith("int", qtd.First().Type);
			Queue<IndexDetails> qi;
			Assert.True(dbm.GetIndexes("mys_items", out qi, dbh));
			// PRIMARY counts as unique, and only ft_note as fulltext.
			Assert.Equal(new[] { "PRIMARY:True:False", "uq_name:True:False", "ft_note:False:True" }, qi.Select(i => i.Name + ":" + i.IsUnique + ":" + i.IsFulltext));
			Queue<IndexDescribe> qd;
			Assert.True(dbm.GetIndexDetails("mys_items", "uq_name", out qd, dbh));
			// Position starts at 1: name is the first column of uq_name.
			Assert.Equal("name:1:BTREE", string.Join(",", qd.Select(d => d.Name + ":" + d.Position + ":" + d.Type)));
		}

		[Fact]
		public void DetailsOfViewProcedureAndTriggerCarryCreateStatement()
		{
			ViewDetails vd;
			Assert.True(dbm.GetViewDetails("mys_view", out vd, dbh));
			Assert.Contains("mys_items", vd.CreateStm); Assert.Contains(vd.Info, p => p[0] == "TABLE_NAME" && p[1] == "mys_view");
			ProcedureDetails pd;
			Assert.True(dbm.GetProcedureDetails("mys_proc", out pd, dbh));
			Assert.Contains("SELECT COUNT(*) FROM mys_items", pd.CreateStm); Assert.Contains(pd.Info, p => p[0] == "Name" && p[1] == "mys_proc");
			TriggerDetails td;
			Assert.True(dbm.GetTriggerDetails("mys_trg", out td, dbh));
			// For triggers CreateStm is only the action statement.
			Assert.Equal("SET NEW.name = UPPER(NEW.name)", td.CreateStm); Assert.Contains(td.Info, p => p[0] == "EVENT_OBJECT_TABLE" && p[1] == "mys_items");
		}

		[Fact]
		public void PreviewListsObjectsAndPagesAndStatisticsCountRows()
		{
			List<PreviewObject> lpo;
			Assert.True(dbm.PreviewGetObjects(true, dbh, out lpo));
			Assert.Contains(lpo, o => o.Name == "mys_items" && o.Type == "Table");
			Assert.Contains(lpo, o => o.Name == "mys_view" && o.Type == "View");
			PreviewQuery pq = new PreviewQuery { Table = "mys_items", RowsPerPage = 2 };
			int rows; DataSet ds; Queue<string> fields;
			Assert.True(dbm.PreviewInit(pq, out rows, out ds, out fields, dbh, DatabaseAction.PreviewInit));
			// rows is the total of 3 although the page holds 2.
			Assert.Equal(3, rows); Assert.Equal(2, ds.Tables[0].Rows.Count); Assert.Equal(new[] { "id", "name", "note" }, fields);
			// RowStart is a zero-based offset, so the next page holds only id 3.
			pq.RowStart = 2;
			Assert.True(dbm.PreviewGet(pq, out ds, dbh));
			Assert.Equal(3, ds.Tables[0].Rows.Cast<DataRow>().Single()["id"]);
			Queue<TableStatistic> qs;
			Assert.True(dbm.GetTableStat(out qs, dbh));
			TableStatistic ts = qs.Single(s => s.Name == "mys_items");
			// Statistics count the three rows and a size above zero.
			Assert.Equal(3, ts.Rows); Assert.True(ts.Size > 0);
		}

		[Fact]
		public void QueryEditorRunsQueriesAndWritesEditedRowsBack()
		{
			Assert.True(dbh.ExecuteNonQuery("DROP TABLE IF EXISTS mys_edit"));
			Assert.True(dbh.ExecuteNonQuery("CREATE TABLE mys_edit (id INT PRIMARY KEY, val VARCHAR(10))"));
			Assert.True(dbh.ExecuteNonQuery("INSERT INTO mys_edit VALUES (1, 'a'), (2, NULL), (3, 'c')"));
			Assert.Equal(3, dbh.RecordsAffected);
			// The trailing semicolon is dropped and LIMIT 2 added.
			string qry = dbh.ParseSqlQuery("SELECT * FROM mys_edit ORDER BY id;", 2, true);
			Assert.Equal("SELECT * FROM mys_edit ORDER BY id LIMIT 2", qry);
			DataSet ds = new DataSet();
			Assert.True(dbh.FillDS(qry, ref ds));
			Assert.Equal(2, ds.Tables[0].Rows.Count);
			ds.Tables[0].Rows[0]["val"] = "u";
			// Update writes the change back through the limited query; the NULL on id 2 reads as
			// empty.
			Assert.True(dbh.Update(qry, ds));
			Assert.Equal("1:u,2:,3:c", ReadAll());

			ds = new DataSet();
			Assert.True(dbh.FillDS("SELECT * FROM mys_edit ORDER BY id", ref ds));
			DataTable dt = ds.Tables[0];
			// One call applies a change, a delete and an insert: id 2 becomes n, id 3 goes, id 4
			// is added.
			dt.Rows[1]["val"] = "n";
			dt.Rows[2].Delete();
			dt.Rows.Add(4, "new");
			Assert.True(dbh.AlternateDGridUpdate("mys_edit", ds));
			Assert.Equal("1:u,2:n,4:new", ReadAll());
			Assert.Contains("SELECT", dbh.ReservedWords);
			Assert.Contains("utf8mb4", dbh.Encodings);
			Assert.Contains("utf8mb4_bin", dbh.Collations);
			Assert.Contains("SHOW", dbh.GetQuery(DBHelper.EnumGetQueryType.Databases).ToUpper());
		}

		private string ReadAll()
		{
			Assert.True(dbh.ExecuteReader("SELECT id, val FROM mys_edit ORDER BY id"));
			List<string> l = new List<string>();
			while (dbh.Read())
				l.Add(dbh.GetInt32(0) + ":" + (dbh.IsDBNull(1) ? "" : dbh.GetString(1)));
			// Close ends the reader, so the connection can run the next command.
			dbh.Close();
			return string.Join(",", l);
		}

		[Fact]
		public void FailingQueryReturnsFalseWithServerMessageOnce()
		{
			Assert.False(dbh.ExecuteNonQuery("SELECT * FROM mys_missing"));
			Assert.Contains("mys_missing' doesn't exist", dbh.ErrExc.Message);
			// Reading ErrExc hands back the last error once; a second read gives null.
			Assert.Null(dbh.ErrExc);
		}
	}

	public class MSSqlTests
	{
		[Fact]
		public void ConnectWhereNothingListensFailsWithClientMessage()
		{
			NyxMain.UASett = new UserApplicationSettings { ConnectionTimeout = 2 };
			DBHelper dbh = new DBHelper(DBType.MSSQL);
			Assert.False(dbh.ConnectDB(new ProfileSettings { ProfileDBType = DBType.MSSQL, ProfileTarget = "127.0.0.1,1",
				ProfileDB = "master", ProfileUser = "sa", ProfilePasw = NyxCrypt.EncryptPasw("x") }, false));
			Assert.False(string.IsNullOrEmpty(dbh.ErrExc.Message));
			// A failed connect leaves the helper disconnected.
			Assert.False(dbh.IsConnected());
		}

		[Fact]
		public void RowLimitGoesAfterTheFirstWord()
		{
			DBHelper dbh = new DBHelper(DBType.MSSQL);
			// TOP 10 goes after SELECT and the semicolon is dropped; sp_who comes back unchanged.
			Assert.Equal("SELECT TOP 10 a FROM t", dbh.ParseSqlQuery("SELECT a FROM t;", 10, true));
			Assert.Equal("sp_who", dbh.ParseSqlQuery("sp_who", 10, true));
		}
	}
}
