/*
 * Runs DBHelper and DBManagement with DBType.POSTGRESQL against database nyxtest. The test objects
 * are a table, a unique index, a view, a trigger function and a trigger, which the constructor
 * drops and builds again for each test because xUnit makes a new instance per test. The
 * constructor also sets the static NyxMain settings, profile and schema name before connecting,
 * and Dispose disconnects. Tests check object lists in both scopes, column and index details,
 * view, procedure and trigger text, preview calls that fail as not supported, fills and updates,
 * the appended LIMIT, and server error messages. Rows fills a DataSet and returns its first table.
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
	// PostgreSQL through DBHelper and DBManagement, on objects pgt_* that each test makes anew in
	// nyxtest.
	public class PgSqlTests : IDisposable
	{
		/// <summary>
		/// Runs as one batch; the CASCADE drops also remove the view and trigger that depend on the
		/// table and function, so each test starts from the same three rows.
		/// </summary>
		const string Setup = @"DROP TABLE IF EXISTS pgt_item CASCADE; DROP FUNCTION IF EXISTS pgt_fn() CASCADE;
			CREATE TABLE pgt_item (id int PRIMARY KEY, name varchar(20) NOT NULL DEFAULT 'x', qty int);
			CREATE UNIQUE INDEX pgt_item_name ON pgt_item (name, qty);
			INSERT INTO pgt_item VALUES (1, 'one', 10), (2, 'two', NULL), (3, 'three', 30);
			CREATE VIEW pgt_view AS SELECT id, name FROM pgt_item;
			CREATE FUNCTION pgt_fn() RETURNS trigger LANGUAGE plpgsql AS $$BEGIN NEW.qty := coalesce(NEW.qty, 0); RETURN NEW; END$$;
			CREATE TRIGGER pgt_trg BEFORE INSERT ON pgt_item FOR EACH ROW EXECUTE FUNCTION pgt_fn();";
		readonly DBHelper dbh = new DBHelper(DBType.POSTGRESQL);
		readonly DBManagement dbm = new DBManagement(DBType.POSTGRESQL);

		public PgSqlTests()
		{
			NyxMain.UASett = new UserApplicationSettings();
			NyxMain.ConProfile = new ProfileSettings { ProfileDBType = DBType.POSTGRESQL, ProfileTarget = "127.0.0.1",
				ProfileDB = "nyxtest", ProfileUser = "nyx", ProfilePasw = NyxCrypt.EncryptPasw("nyx") };
			// DBManagement lists objects of the schema named NyxMain.DBName without a prefix
			NyxMain.DBName = "public";
			Assert.True(dbh.ConnectDB(NyxMain.ConProfile, false));
			// LastQuery becomes the assertion message, so a failed setup shows the statement that
			// ran.
			Assert.True(dbh.ExecuteNonQuery(Setup), dbh.LastQuery);
		}

		public void Dispose() { dbh.DisconnectDB(); }

		DataTable Rows(string qry)
		{
			DataSet ds = new DataSet();
			Assert.True(dbh.FillDS(qry, ref ds));
			return ds.Tables[0];
		}

		[Fact]
		public void ObjectListsInUserAndAllScope()
		{
			Queue<string> q;
			// In user scope names come without a schema and pgt_item is the only pgt_ table; in
			// the other scope system objects appear schema-qualified, as pg_catalog.pg_class.
			Assert.True(dbm.GetTables(out q, true, dbh)); Assert.Equal(new[] { "pgt_item" }, q.Where(n => n.StartsWith("pgt_")));
			Assert.True(dbm.GetTables(out q, false, dbh)); Assert.Contains("pgt_item", q); Assert.Contains("pg_catalog.pg_class", q);
			Assert.True(dbm.GetViews(out q, true, dbh)); Assert.Contains("pgt_view", q);
			Assert.True(dbm.GetViews(out q, false, dbh)); Assert.Contains("pgt_view", q); Assert.Contains("pg_catalog.pg_tables", q);
			Assert.True(dbm.GetProcedures(out q, true, dbh)); Assert.Contains("pgt_fn", q);
			Assert.True(dbm.GetTriggers(out q, true, dbh)); Assert.Contains("pgt_trg", q);
		}

		[Fact]
		public void TableDetailsAndIndexes()
		{
			Queue<TableDetails> qtd;
			Assert.True(dbm.GetTableDetails("pgt_item", out qtd, dbh));
			Assert.Equal("id name qty", string.Join(" ", qtd.Select(t => t.Name)));
			TableDetails name = qtd.ElementAt(1);
			// Expected values for the column name varchar(20) NOT NULL DEFAULT 'x', as strings in
			// the order type, length, precision, null, default.
			Assert.Equal(new[] { "varchar", "-1", "24", "True", "'x'::character varying" }, new[] { name.Type, name.Length, name.Precision, name.Null, name.DefaultValue });
			// The first commit's PostgreSQL branch never reads the index columns, so no flags are set
			Assert.All(qtd, t => Assert.Equal(string.Empty, t.HasIndex));

			Queue<IndexDetails> qi;
			// GetIndexes is given the schema-qualified table name here, while GetTableDetails
			// above is given the bare one.
			Assert.True(dbm.GetIndexes("public.pgt_item", out qi, dbh));
			// Each index prints as its name plus P, U and C flags: the unique pgt_item_name and
			// the primary key, and neither is clustered.
			Assert.Equal("pgt_item_name U, pgt_item_pkey PU", string.Join(", ", qi.Select(i => i.Name + " " + (i.IsPrimary ? "P" : "") + (i.IsUnique ? "U" : "") + (i.IsClustered ? "C" : ""))));

			Queue<IndexDescribe> qid;
			// Index column details are not supported for PostgreSQL: the call fails, and ErrExc
			// carries the resource message.
			Assert.False(dbm.GetIndexDetails("pgt_item", "pgt_item_name", out qid, dbh));
			Assert.Equal(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"), dbm.ErrExc.Message);
		}

		[Fact]
		public void ViewProcedureAndTriggerDetails()
		{
			ViewDetails vd;
			Assert.True(dbm.GetViewDetails("public.pgt_view", out vd, dbh));
			Assert.Contains("FROM pgt_item", vd.CreateStm);
			// Info holds pairs of name and value.
			Assert.Contains(vd.Info, p => p[0] == "viewname" && p[1] == "pgt_view");
			ProcedureDetails pd;
			Assert.True(dbm.GetProcedureDetails("pgt_fn", out pd, dbh));
			// The procedure text is only the function body between the $$ quotes, without the
			// CREATE FUNCTION header.
			Assert.Equal("BEGIN NEW.qty := coalesce(NEW.qty, 0); RETURN NEW; END", pd.CreateStm);
			Assert.Contains(pd.Info, p => p[0] == "Language" && p[1] == "plpgsql");
			TriggerDetails td;
			Assert.True(dbm.GetTriggerDetails("pgt_trg", out td, dbh));
			// The trigger text comes back with the table schema-qualified and the function call
			// written in full.
			Assert.Equal("CREATE TRIGGER pgt_trg BEFORE INSERT ON public.pgt_item FOR EACH ROW EXECUTE FUNCTION pgt_fn()", td.CreateStm);
			Assert.Contains(td.Info, p => p[0] == "EVENT_OBJECT_TABLE" && p[1] == "pgt_item");
		}

		[Fact]
		public void PreviewObjectsAndFirstPage()
		{
			List<PreviewObject> lpo;
			Assert.True(dbm.PreviewGetObjects(true, dbh, out lpo));
			Assert.Equal("pgt_item Table, pgt_view View", string.Join(", ", lpo.Where(o => o.Name.StartsWith("pgt_")).Select(o => o.Name + " " + o.Type)));

			// PreviewInit counts the rows and lists the columns, then has no PostgreSQL page query;
			// it and PreviewGet fail as not supported.
			PreviewQuery pq = new PreviewQuery { Table = "pgt_item", RowsPerPage = 2 };
			int rowCnt; DataSet ds; Queue<string> fields;
			Assert.False(dbm.PreviewInit(pq, out rowCnt, out ds, out fields, dbh, DatabaseAction.PreviewInit));
			Assert.Equal(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"), dbm.ErrExc.Message);
			Assert.Equal(3, rowCnt);
			Assert.Equal(new[] { "id", "name", "qty" }, fields);
			// ds exists but holds no tables, so a caller has to check the return value before
			// reading ds.Tables[0].
			Assert.Empty(ds.Tables);
			Assert.False(dbm.PreviewGet(pq, out ds, dbh));
			Assert.Equal(GuiHelper.GetResourceMsg("DatabaseNotSupportedErr"), dbm.ErrExc.Message);
		}

		[Fact]
		public void QueryNonQueryAndUpdate()
		{
			DataSet ds = new DataSet();
			Assert.True(dbh.FillDS("SELECT * FROM pgt_item ORDER BY id", ref ds));
			Assert.Equal(3, ds.Tables[0].Rows.Count);
			Assert.Equal("two", ds.Tables[0].Rows[1]["name"]);

			Assert.True(dbh.ExecuteNonQuery("UPDATE pgt_item SET qty = 5 WHERE id > 1"));
			// Ids 2 and 3 match id > 1, so two rows are affected.
			Assert.Equal(2, dbh.RecordsAffected);

			// Row 0 is id 1, which the UPDATE above did not touch, so writing it back from the
			// earlier read is expected to succeed.
			ds.Tables[0].Rows[0]["name"] = "uno";
			Assert.True(dbh.Update("SELECT * FROM pgt_item ORDER BY id", ds));
			Assert.Equal("uno", Rows("SELECT name FROM pgt_item WHERE id = 1").Rows[0][0]);
		}

		[Fact]
		public void AlternateDGridUpdateWritesChangedRows()
		{
			DataSet ds = new DataSet();
			Assert.True(dbh.FillDS("SELECT * FROM pgt_item ORDER BY id", ref ds));
			DataTable dt = ds.Tables[0];
			dt.Rows[1]["qty"] = 22;                 // original qty is NULL
			// Together with the edit above and the add below, the table holds one modified, one
			// deleted and one added row.
			dt.Rows[2].Delete();
			dt.Rows.Add(4, "it's", DBNull.Value);   // the trigger makes qty 0
			Assert.True(dbh.AlternateDGridUpdate("pgt_item", ds));
			// Each row's ItemArray is joined with spaces; the trigger turned the NULL qty into 0,
			// and the quote in it's is kept.
			Assert.Equal("1 one 10|2 two 22|4 it's 0", string.Join("|", Rows("SELECT * FROM pgt_item ORDER BY id").Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray))));
			// After write-back, the modified row is accepted, so its state is Unchanged.
			Assert.Equal(DataRowState.Unchanged, dt.Rows[1].RowState);
		}

		[Fact]
		public void ParseSqlQueryAppendsLimit()
		{
			// The newline becomes a space, the semicolon is dropped and LIMIT 2 is appended.
			string qry = dbh.ParseSqlQuery("SELECT *\nFROM pgt_item;", 2, true);
			Assert.Equal("SELECT * FROM pgt_item LIMIT 2", qry);
			Assert.Equal(2, Rows(qry).Rows.Count);
		}

		[Fact]
		public void FailingQueryReturnsServerMessage()
		{
			Assert.False(dbh.ExecuteReader("SELECT * FROM pgt_none"));
			Assert.Contains("relation \"pgt_none\" does not exist", dbh.ErrExc.Message);
			// Id 1 already exists, so the insert breaks the primary key, and ErrExc holds
			// PostgreSQL's message naming pgt_item_pkey.
			Assert.False(dbh.ExecuteNonQuery("INSERT INTO pgt_item VALUES (1, 'dup', 1)"));
			Assert.Contains("duplicate key value violates unique constraint \"pgt_item_pkey\"", dbh.ErrExc.Message);
		}
	}
}
