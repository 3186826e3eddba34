/*
 * Runs DBHelper and DBManagement with DBType.ORACLE against PostgreSQL database nyxorcl, reached
 * through stubs/Oracle.DataAccess and a dictionary script. The tests check object lists, table,
 * index and view details, paged previews, grid write-back, the row limit the query editor adds,
 * statistics, init parameters and error reporting. xUnit makes a new instance for each test: the
 * constructor sets the static NyxMain culture, settings and profile and connects a fresh DBHelper,
 * and Dispose disconnects it. The tables and view are built once per process, guarded by the
 * static made flag, so a later test sees data that an earlier test changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Nyx;
using Nyx.Classes;
using NyxSettings;
using Xunit;

namespace Nyx.Tests
{
	// Oracle jobs through DBHelper and DBManagement, on the Oracle stand-in (stubs/Oracle.DataAccess
	// over PostgreSQL database nyxorcl, with stubs/oracle-dictionary.sql loaded).
	public class OracleTests : IDisposable
	{
		/// <summary>
		/// Static, so it outlives the per-test instances; it is set only after every setup
		/// statement succeeded, so a failed setup runs again in the next test.
		/// </summary>
		private static bool made;
		private readonly DBHelper dbh;
		private readonly DBManagement dbm = new DBManagement(DBType.ORACLE);

		public OracleTests()
		{
			ProfileSettings prf = new ProfileSettings { ProfileName = "orcl", ProfileDBType = DBType.ORACLE,
				ProfileTarget = "127.0.0.1:5432/nyxorcl", ProfileUser = "nyx", ProfilePasw = NyxCrypt.EncryptPasw("nyx") };
			NyxMain.NyxCI = CultureInfo.InvariantCulture;
			NyxMain.UASett = new UserApplicationSettings();
			NyxMain.ConProfile = prf;
			dbh = new DBHelper(DBType.ORACLE);
			Assert.True(dbh.ConnectDB(prf, false));
			if (!made) {
				// The drops come first so that a rerun starts clean; both run as PostgreSQL
				// statements.
				foreach (string sql in new[] { "DROP VIEW IF EXISTS orcl_v", "DROP TABLE IF EXISTS orcl_t, orcl_w",
					"CREATE TABLE orcl_t (id integer PRIMARY KEY, name varchar(40) UNIQUE, amount numeric(10,2), note text)",
					"CREATE INDEX orcl_t_amt ON orcl_t (amount DESC, note)",
					"INSERT INTO orcl_t VALUES (1, 'one', 1.5, 'a'), (2, 'two', 2, NULL), (3, 'three', 3, 'c')",
					"CREATE VIEW orcl_v AS SELECT id, name FROM orcl_t WHERE id > 1",
					"CREATE TABLE orcl_w (id integer PRIMARY KEY, name varchar(40))",
					"INSERT INTO orcl_w VALUES (1, 'one'), (2, NULL), (3, 'three')" }) {
					Assert.True(dbh.ExecuteNonQuery(sql));
				}
				made = true;
			}
		}

		public void Dispose()
		{
			dbh.DisconnectDB();
		}

		[Fact]
		public void Tables()
		{
			Queue<string> qTables;
			Assert.True(dbm.GetTables(out qTables, true, dbh));
			// Table names come back upper-cased, and the view orcl_v is not listed among the
			// tables.
			Assert.Contains("ORCL_T", qTables);
			Assert.DoesNotContain("ORCL_V", qTables);
		}

		[Fact]
		public void TableDetailsWithIndexFlags()
		{
			Queue<TableDetails> qTd;
			Assert.True(dbm.GetTableDetails("ORCL_T", out qTd, dbh));
			Assert.Equal(new[] { "ID", "NAME", "AMOUNT", "NOTE" }, qTd.Select(td => td.Name));
			Assert.Equal(new[] { "P U", "I U", "I ", "I " }, qTd.Select(td => td.HasIndex));
			// The length of varchar(40) and the precision of numeric(10,2) come back as strings.
			Assert.Equal("40", qTd.ElementAt(1).Length);
			Assert.Equal("10", qTd.ElementAt(2).Precision);
		}

		[Fact]
		public void IndexesAndIndexColumns()
		{
			Queue<IndexDetails> qIdx;
			Assert.True(dbm.GetIndexes("ORCL_T", out qIdx, dbh));
			// PostgreSQL names a primary key index after the table with _pkey appended; here it
			// comes back upper-cased as ORCL_T_PKEY.
			IndexDetails pk = qIdx.Single(i => i.Name == "ORCL_T_PKEY");
			Assert.True(pk.IsPrimary && pk.IsUnique);
			Assert.False(qIdx.Single(i => i.Name == "ORCL_T_AMT").IsUnique);
			Queue<IndexDescribe> qDesc;
			Assert.True(dbm.GetIndexDetails("ORCL_T", "ORCL_T_AMT", out qDesc, dbh));
			// Each entry reads column:position:order; the index was made as (amount DESC, note),
			// so positions count from 1 and note takes ASC.
			Assert.Equal(new[] { "AMOUNT:1:DESC", "NOTE:2:ASC" }, qDesc.Select(d => d.Name + ":" + d.Position + ":" + d.Descend));
		}

		[Fact]
		public void ViewWithCreateStatement()
		{
			Queue<string> qViews;
			Assert.True(dbm.GetViews(out qViews, true, dbh));
			Assert.Equal(new[] { "ORCL_V" }, qViews);
			ViewDetails vd;
			Assert.True(dbm.GetViewDetails("ORCL_V", out vd, dbh));
			// The view text is PostgreSQL's rewritten definition, which qualifies the column and
			// puts the condition in brackets.
			Assert.Contains("FROM orcl_t", vd.CreateStm);
			Assert.Contains("WHERE (orcl_t.id > 1)", vd.CreateStm);
		}

		[Fact]
		public void PreviewPages()
		{
			List<PreviewObject> lpo;
			Assert.True(dbm.PreviewGetObjects(true, dbh, out lpo));
			Assert.Contains(lpo, po => po.Name == "ORCL_V" && po.Type == "View");
			int rowCnt;
			DataSet ds;
			Queue<string> qFields;
			// With 3 rows and RowsPerPage 2, the first page holds two rows, while rowCnt counts
			// every row that matches WhereStm.
			PreviewQuery pq = new PreviewQuery { Table = "ORCL_T", RowsPerPage = 2, WhereStm = "id > 0" };
			Assert.True(dbm.PreviewInit(pq, out rowCnt, out ds, out qFields, dbh, DatabaseAction.PreviewInit));
			Assert.Equal(3, rowCnt);
			Assert.Equal(new[] { "ID", "NAME", "AMOUNT", "NOTE" }, qFields);
			Assert.Equal(2, ds.Tables[0].Rows.Count);
			// the second page of two rows
			pq = new PreviewQuery { Table = "ORCL_T", RowStart = 2, RowsPerPage = 2 };
			Assert.True(dbm.PreviewGet(pq, out ds, dbh));
			Assert.Equal(new[] { "ID", "NAME", "AMOUNT", "NOTE" }, ds.Tables[0].Columns.Cast<DataColumn>().Select(c => c.ColumnName));
			Assert.Equal(new object[] { 3 }, ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["ID"]));
		}

		[Fact]
		public void PreviewEditWrittenBack()
		{
			int rowCnt;
			DataSet ds;
			Queue<string> qFields;
			// RowsPerPage -1 loads the whole table, so every row can be edited below.
			PreviewQuery pq = new PreviewQuery { Table = "ORCL_W", RowsPerPage = -1 };
			Assert.True(dbm.PreviewInit(pq, out rowCnt, out ds, out qFields, dbh, DatabaseAction.PreviewInit));
			DataTable dt = ds.Tables[0];
			// One update, one delete and one insert give AlternateDGridUpdate each row state; the
			// name four's carries a quote that must survive into the stored value.
			dt.Select("ID = 2")[0]["NAME"] = "two";
			dt.Select("ID = 3")[0].Delete();
			dt.Rows.Add(4, "four's");
			Assert.True(dbh.AlternateDGridUpdate("ORCL_W", ds));
			DataTable dtNew = new DataTable();
			Assert.True(dbh.FillDT("SELECT id || ':' || name AS v FROM orcl_w ORDER BY id", ref dtNew));
			// After write-back, id 2 has its name, id 3 is gone and id 4 is new; the || operator
			// joins id and name in SQL.
			Assert.Equal(new object[] { "1:one", "2:two", "4:four's" }, dtNew.Rows.Cast<DataRow>().Select(r => r["V"]));
		}

		[Fact]
		public void QueryEditorLimitAndUpdate()
		{
			// ParseSqlQuery drops the trailing semicolon and puts ROWNUM <= limit as the first
			// WHERE condition, joined by AND to the existing one.
			string qry = dbh.ParseSqlQuery("SELECT id, name FROM orcl_w WHERE id <> 2;", 1, true);
			Assert.Equal("SELECT id, name FROM orcl_w WHERE ROWNUM <= 1 AND id <> 2", qry);
			DataTable dt = new DataTable();
			Assert.True(dbh.FillDT(dbh.ParseSqlQuery("SELECT id FROM orcl_w ORDER BY id DESC", 2, true), ref dt));
			Assert.Equal(2, dt.Rows.Count);
			// Without a WHERE, the limit goes in as a new WHERE before ORDER BY, so Oracle limits
			// the rows before it sorts them.
			Assert.Equal("SELECT id FROM orcl_w WHERE ROWNUM <= 2 ORDER BY id DESC", dbh.ParseSqlQuery("SELECT id FROM orcl_w ORDER BY id DESC", 2, true));
			// For a subquery in FROM, the WHERE goes after the closing bracket, so rows are
			// limited after the inner ORDER BY.
			Assert.Equal("SELECT * FROM (SELECT id FROM orcl_w ORDER BY id) WHERE ROWNUM <= 2", dbh.ParseSqlQuery("SELECT * FROM (SELECT id FROM orcl_w ORDER BY id)", 2, true));
			DataSet ds = new DataSet();
			Assert.True(dbh.FillDS(qry, ref ds));
			DataRow dr = ds.Tables[0].Rows.Cast<DataRow>().Single();
			dr["NAME"] = dr["NAME"] + "!";
			// Update writes the changed row back, given the same limited query the rows were read
			// with.
			Assert.True(dbh.Update(qry, ds));
			// Strips the '!' again so orcl_w keeps its data for the other tests; RecordsAffected 1
			// shows that Update changed exactly one row.
			Assert.True(dbh.ExecuteNonQuery("UPDATE orcl_w SET name = rtrim(name, '!') WHERE name LIKE '%!'"));
			Assert.Equal(1, dbh.RecordsAffected);
		}

		[Fact]
		public void TableStatistics()
		{
			Queue<TableStatistic> qStat;
			Assert.True(dbm.GetTableStat(out qStat, dbh));
			TableStatistic ts = qStat.Single(s => s.Name == "ORCL_T");
			Assert.Equal(3, ts.Rows);
			// These figures are what the dictionary script reports for orcl_t; the row count
			// matches the three inserted.
			Assert.Equal(8, ts.Size);
			Assert.Equal(4, ts.FieldCount);
		}

		[Fact]
		public void InitParametersSplitByIsDefault()
		{
			// As OrclInitInfo runs them: the second query follows the first without a Close.
			Dictionary<string, string> def = new Dictionary<string, string>(), nonDef = new Dictionary<string, string>();
			Assert.True(dbh.ExecuteReader("SELECT name,value FROM v$parameter WHERE isdefault = 'TRUE' ORDER BY name ASC"));
			while (dbh.Read()) { def.Add(dbh.GetValue(0).ToString(), dbh.GetValue(1).ToString()); }
			Assert.True(dbh.ExecuteReader("SELECT name,value FROM v$parameter WHERE isdefault = 'FALSE' ORDER BY name ASC"));
			while (dbh.Read()) { nonDef.Add(dbh.GetValue(0).ToString(), dbh.GetValue(1).ToString()); }
			dbh.Close();
			Assert.Equal("on", def["enable_seqscan"]);
			// The dictionary maps PostgreSQL's own settings into v$parameter, so both values are
			// PostgreSQL defaults.
			Assert.Equal("\"$user\", public, sys", nonDef["search_path"]);
		}

		[Fact]
		public void FailingQueryGivesServerMessage()
		{
			Assert.False(dbh.ExecuteReader("SELECT * FROM orcl_missing"));
			Assert.Contains("relation \"orcl_missing\" does not exist", dbh.ErrExc.Message);
			// A second read gives null, so the test expects the first read of ErrExc to clear it.
			Assert.Null(dbh.ErrExc);
		}
	}
}
