/*
 * Exercises the object browser, preview, SQL builder, table statistics and Oracle init menu
 * against a MariaDB database that BrowserFixture fills once for the class. Each test gets the
 * fixture's connected DBHelper and points NyxMain's static profile, database name and version at
 * it, because the jobs and GUI helpers read those statics instead of taking them as arguments.
 * ThreadHelper jobs run through Run, directly on the test thread. Tests that switch
 * NyxMain.ConProfile to another engine set it back to the fixture's profile before they end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Nyx;
using Nyx.Classes;
using Nyx.GeneralDB;
using Nyx.NyxOrcl;
using NyxSettings;
using Xunit;

namespace Nyx.Tests
{
	// Makes the objects of the browser tests once on MariaDB (nyxtest).
	public class BrowserFixture : IDisposable
	{
		/// <summary>
		/// One connection for every test in the class; xUnit builds the fixture once and disposes
		/// it after the last test.
		/// </summary>
		public readonly DBHelper Dbh = new DBHelper(DBType.MYSQL);
		/// <summary>
		/// The password is kept in the encrypted form NyxCrypt.EncryptPasw gives, as a saved
		/// profile carries it.
		/// </summary>
		public readonly ProfileSettings Prf = new ProfileSettings { ProfileDBType = DBType.MYSQL, ProfileTarget = "127.0.0.1",
			ProfileDB = "nyxtest", ProfileUser = "nyx", ProfilePasw = NyxCrypt.EncryptPasw("nyx") };

		public BrowserFixture()
		{
			// ConnectDB reads NyxMain.UASett (the timeout tests below change it there), so a
			// settings object must exist before connecting.
			NyxMain.UASett = new UserApplicationSettings();
			Assert.True(Dbh.ConnectDB(Prf, false));
			// Drops come first so a rerun starts from the same three rows; the trigger goes with
			// its table, so it needs no DROP of its own. Each statement is also the assert
			// message, so a failure names it.
			foreach (string sql in new[] {
				"DROP VIEW IF EXISTS brwt_view", "DROP TABLE IF EXISTS brwt_items, brwt_junk", "DROP PROCEDURE IF EXISTS brwt_proc",
				"CREATE TABLE brwt_items (id INT PRIMARY KEY, name VARCHAR(20) NOT NULL, qty INT, UNIQUE KEY uq_brwt (name))",
				"INSERT INTO brwt_items VALUES (1, 'a', 1), (2, 'b', 2), (3, 'c', 3)", "CREATE TABLE brwt_junk (x INT)",
				"CREATE VIEW brwt_view AS SELECT id, name FROM brwt_items",
				"CREATE PROCEDURE brwt_proc() SELECT COUNT(*) FROM brwt_items",
				"CREATE TRIGGER brwt_trg BEFORE INSERT ON brwt_items FOR EACH ROW SET NEW.name = UPPER(NEW.name)" })
				Assert.True(Dbh.ExecuteNonQuery(sql), sql);
		}

		/// <summary>
		/// Closes the shared connection once the class is done.
		/// </summary>
		public void Dispose() { Dbh.DisconnectDB(); }
	}

	// The object browser, preview, SQL builder and statistics jobs, through ThreadHelper, GuiHelper,
	// TableManagement and the forms, as the main window joins them.
	public class BrowserTests : IClassFixture<BrowserFixture>
	{
		/// <summary>
		/// Has the shape of the ThreadHelper job methods, so Run takes thr.GetTables,
		/// ThreadHelper.ExecSelQuery and the others as method groups.
		/// </summary>
		private delegate void Job(DBThreadStartParam strThrStart, ref DBThreadReturnParam strThrReturn);
		private readonly DBHelper dbh;
		private readonly ProfileSettings prf;
		/// <summary>
		/// Its jobs use the connection in the start param's Dbh, which Run fills in.
		/// </summary>
		private readonly ThreadHelper thr = new ThreadHelper(new DBManagement(DBType.MYSQL));

		/// <summary>
		/// xUnit makes a new instance for each test, so these statics are reset before every test,
		/// even when an earlier one left them on another engine.
		/// </summary>
		public BrowserTests(BrowserFixture fx)
		{
			dbh = fx.Dbh;
			NyxMain.ConProfile = prf = fx.Prf;
			NyxMain.DBName = "nyxtest";
			NyxMain.DBVersion = "MYSQL: " + dbh.ServerVersion;
		}

		// As NyxMain.StartThread runs a job, on this thread.
		private DBThreadReturnParam Run(Job job, DBThreadStartParam strThrStart)
		{
			strThrStart.Dbh = dbh;
			// ThrAction is carried into the result before the job runs, so the result names the
			// action that produced it.
			DBThreadReturnParam ret = new DBThreadReturnParam() { ThrAction = strThrStart.ThrAction };
			job(strThrStart, ref ret);
			// Jobs report failure through DBException instead of throwing, so each call is checked
			// here.
			Assert.Null(ret.DBException);
			return ret;
		}

		private static T Get<T>(object o, string name)
		{
			// GetType().GetField sees only private fields declared on the runtime type; a misspelt
			// name ends in a NullReferenceException.
			return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		[Fact]
		public void ObjectBrowserListsFiltersSortsAndChecks()
		{
			DBThreadReturnParam ret = Run(thr.GetTables, new DBThreadStartParam() { Obj = true });
			// A set given the same value twice must hold one entry, so the return type's Equals
			// and GetHashCode agree.
			Assert.Single(new HashSet<DBThreadReturnParam>() { ret, ret });
			Queue<string> tables = ret.GQString1;
			Assert.DoesNotContain("brwt_view", tables);
			Assert.Contains("brwt_view", Run(thr.GetViews, new DBThreadStartParam() { Obj = true }).GQString1);
			Assert.Contains("brwt_proc", Run(thr.GetProcedures, new DBThreadStartParam() { Obj = true }).GQString1);
			Assert.Contains("brwt_trg", Run(thr.GetTriggers, new DBThreadStartParam() { Obj = true }).GQString1);
			// The upper-case filter still matches the lower-case names, so matching ignores case.
			string[] names = GuiHelper.FilterList("BRWT_", new ArrayList(tables));
			Assert.Equal(new[] { "brwt_items", "brwt_junk" }, names);
			ListView lv = new ListView() { CheckBoxes = true, ListViewItemSorter = new ListViewColumnSorter() };
			lv.Columns.Add("Name");
			lv.CreateControl();
			lv.Items.AddRange(Array.ConvertAll(names, GuiHelper.BuildListViewItem));
			// The first call sorts column 0 ascending, the second on the same column flips it to
			// descending, so brwt_junk comes first.
			GuiHelper.ListViewSort(lv, (ListViewColumnSorter)lv.ListViewItemSorter, 0);
			GuiHelper.ListViewSort(lv, (ListViewColumnSorter)lv.ListViewItemSorter, 0);
			Assert.Equal("brwt_junk", lv.Items[0].Text);
			lv.Items[0].Checked = true;
			// With only brwt_junk checked, Invert leaves only brwt_items checked; Select then
			// checks every item.
			GuiHelper.ListViewCheckedState(lv, GuiHelper.EnumLVSelection.Invert);
			Assert.Equal(new[] { "brwt_items" }, lv.Items.Cast<ListViewItem>().Where(i => i.Checked).Select(i => i.Text));
			GuiHelper.ListViewCheckedState(lv, GuiHelper.EnumLVSelection.Select);
			Assert.True(lv.Items.Cast<ListViewItem>().All(i => i.Checked));
		}

		[Fact]
		public void TableDescriptionFillsTheEnginesListViews()
		{
			ListView desc = new ListView(), indexes = new ListView(), indexDesc = new ListView();
			// Each tuple is an engine and the column counts expected in the description, index and
			// index-description lists. Because the same three lists are reused, the counts show
			// that InitListView replaces old columns: MSSQL gives 6, not 5 plus 6.
			foreach (var e in new[] { Tuple.Create(DBType.ORACLE, 5, 5, 4), Tuple.Create(DBType.MSSQL, 6, 4, 1),
				Tuple.Create(DBType.POSTGRESQL, 7, 4, 1), Tuple.Create(DBType.MYSQL, 8, 3, 4) })
			{
				// InitListView reads the engine from NyxMain.ConProfile.
				NyxMain.ConProfile = new ProfileSettings() { ProfileDBType = e.Item1 };
				GuiHelper.InitListView(desc, indexes, indexDesc);
				Assert.Equal(new[] { e.Item2, e.Item3, e.Item4 }, new[] { desc.Columns.Count, indexes.Columns.Count, indexDesc.Columns.Count });
				Assert.Equal("field", desc.Columns[1].Name);
			}
			NyxMain.ConProfile = prf;
			// Columns come back in Data1 and indexes in Data2 from one call; PRIMARY is MariaDB's
			// name for the primary key.
			DBThreadReturnParam ret = Run(thr.GetTableFullDesc, new DBThreadStartParam() { Param1 = "brwt_items" });
			Assert.Equal(new[] { "id", "name", "qty" }, ((Queue<TableDetails>)ret.Data1).Select(t => t.Name));
			Assert.Equal(new[] { "PRIMARY", "uq_brwt" }, ((Queue<IndexDetails>)ret.Data2).Select(i => i.Name));
			// Param2 names the index; uq_brwt covers the single column name.
			ret = Run(thr.GetIndexDescribe, new DBThreadStartParam() { Param1 = "brwt_items", Param2 = "uq_brwt" });
			Assert.Equal("name", ((Queue<IndexDescribe>)ret.Data1).Single().Name);
		}

		[Fact]
		public void ViewProcedureAndTriggerDetailsCarryTheCreateStatement()
		{
			Assert.Contains("brwt_items", ((ViewDetails)Run(thr.GetViewDetails, new DBThreadStartParam() { Param1 = "brwt_view" }).Data1).CreateStm);
			Assert.Contains("COUNT(*)", ((ProcedureDetails)Run(thr.GetProcedureDetails, new DBThreadStartParam() { Param1 = "brwt_proc" }).Data1).CreateStm);
			TriggerDetails td = (TriggerDetails)Run(thr.GetTriggerDetails, new DBThreadStartParam() { Param1 = "brwt_trg" }).Data1;
			Assert.Contains("UPPER", td.CreateStm);
			// Info holds name/value pairs; EVENT_OBJECT_TABLE ties the trigger to its table.
			Assert.Contains(td.Info, pair => pair[0] == "EVENT_OBJECT_TABLE" && pair[1] == "brwt_items");
		}

		[Fact]
		public void TableActionsRunOnTheCheckedObjects()
		{
			// The brwx_ prefix keeps this table apart from the fixture's, and any copy left by an
			// earlier run is dropped first.
			Assert.True(dbh.ExecuteNonQuery("DROP TABLE IF EXISTS brwx_act"));
			Assert.True(dbh.ExecuteNonQuery("CREATE TABLE brwx_act (x INT, y INT)"));
			Assert.True(dbh.ExecuteNonQuery("INSERT INTO brwx_act VALUES (1, 2)"));
			TableManagement tm = new TableManagement(dbh);
			// objectList names the objects the action applies to, as the checked browser items
			// would.
			Assert.True(tm.ExecTableQuery(new TableManagement.StructTableOptions() { tblAction = TableAction.TableTruncate, objectList = new[] { "brwx_act" } }));
			DataSet ds = (DataSet)Run(ThreadHelper.ExecSelQuery, new DBThreadStartParam() { Param1 = "SELECT * FROM brwx_act" }).Data1;
			Assert.Equal(0, ds.Tables[0].Rows.Count);
			// For field actions objectList holds column names and table names the table.
			Assert.True(tm.ExecTableQuery(new TableManagement.StructTableOptions() { tblAction = TableAction.FieldDrop, objectList = new[] { "y" }, table = "brwx_act" }));
			Assert.Equal(new[] { "x" }, ((Queue<TableDetails>)Run(thr.GetTableDetails, new DBThreadStartParam() { Param1 = "brwx_act" }).Data1).Select(t => t.Name));
			// Rebuilding uq_brwt fails on MariaDB; ExecTableQuery returns false and keeps the
			// error in ErrExc instead of throwing.
			Assert.False(tm.ExecTableQuery(new TableManagement.StructTableOptions() { tblAction = TableAction.IndexRebuild, objectList = new[] { "uq_brwt" }, table = "brwt_items" }));
			Assert.NotNull(tm.ErrExc);
			Assert.True(tm.ExecTableQuery(new TableManagement.StructTableOptions() { tblAction = TableAction.TableDrop, objectList = new[] { "brwx_act" } }));
			Assert.DoesNotContain("brwx_act", Run(thr.GetTables, new DBThreadStartParam() { Obj = true }).GQString1);
		}

		[Fact]
		public void PreviewFiltersObjectsPagesAndWritesEditedRowsBack()
		{
			Collection<PreviewObject> objs = new Collection<PreviewObject>((List<PreviewObject>)Run(thr.GetPreviewObjects, new DBThreadStartParam() { Obj = true }).Data1);
			// Only the view's name starts with brwt_v, so one object of type View remains.
			Assert.Equal(new[] { "View" }, GuiHelper.FilterList("BRWT_V", objs).Select(po => po.Type));
			PreviewQuery pq = new PreviewQuery() { Table = "brwt_items", RowsPerPage = 2 };
			// With RowsPerPage 2 and 3 rows, AffRows holds the total 3 while the page holds ids 1
			// and 2; GQString1 carries the field names.
			DBThreadReturnParam ret = Run(thr.InitPreview, new DBThreadStartParam() { Obj = pq, ThrAction = DatabaseAction.PreviewInit });
			Assert.Equal(3d, ret.AffRows);
			Assert.Equal(2, ret.DS.Tables[0].Rows.Count);
			Assert.Equal(new[] { "id", "name", "qty" }, ret.GQString1);
			// RowStart is a zero-based offset: 2 skips two rows, leaving only id 3.
			pq.RowStart = 2;
			Assert.Equal(3, Run(thr.GetPreviewNextLastPrev, new DBThreadStartParam() { Obj = pq }).DS.Tables[0].Rows.Cast<DataRow>().Single()["id"]);
			pq.WhereStm = "id = 2";
			// PreviewFilter applies WhereStm and, unlike PreviewInit, sends no field names.
			ret = Run(thr.InitPreview, new DBThreadStartParam() { Obj = pq, ThrAction = DatabaseAction.PreviewFilter });
			Assert.Empty(ret.GQString1);
			ret.DS.Tables[0].Rows.Cast<DataRow>().Single()["qty"] = 20;
			// Writes the edited row back by table name, which leaves qty 20 on id 2 in the
			// fixture's table; the reread below keeps the same filter.
			Assert.True(dbh.AlternateDGridUpdate(pq.Table, ret.DS));
			Assert.Equal(20, Run(thr.InitPreview, new DBThreadStartParam() { Obj = pq }).DS.Tables[0].Rows[0]["qty"]);
		}

		[Fact]
		public void SqlBuilderPrefetchesAndShowsFieldsColouredByIndex()
		{
			// The three flags choose what InitSqlBldr fetches; with the middle one false GQString2
			// comes back empty.
			DBThreadReturnParam ret = Run(thr.InitSqlBldr, new DBThreadStartParam() { Obj = new[] { true, false, true } });
			Assert.Contains("brwt_items", ret.GQString1);
			Assert.Empty(ret.GQString2);
			Assert.Contains("brwt_proc", ret.GQString3);
			// A new table node holds one placeholder child named by the SBReceivingFields
			// resource.
			Assert.Equal(GuiHelper.GetResourceMsg("SBReceivingFields"), GuiHelper.SqlBldrGetTableTN("brwt_items").Nodes[0].Name);
			Queue<TableDetails> fields = (Queue<TableDetails>)Run(thr.GetTableDetails, new DBThreadStartParam() { Param1 = "brwt_items" }).Data1;
			TreeNode id = GuiHelper.SqlBldrGetTableDescTN(fields.First()), qty = GuiHelper.SqlBldrGetTableDescTN(fields.Last());
			// Text joins index flags, name and type with " / ", and the flags lose their spaces
			// ("P U" becomes "PU"); qty has no flags, so no prefix, and Name is the bare column
			// name.
			Assert.Equal("PU / id / int(11)", id.Text);
			Assert.Equal(Color.Green, id.ForeColor);
			Assert.Equal("qty", qty.Name);
			Assert.Equal("qty / int(11)", qty.Text);
			foreach (var e in new[] { Tuple.Create("P ", Color.Green), Tuple.Create("I ", Color.YellowGreen), Tuple.Create("U", Color.Red), Tuple.Create("I U", Color.YellowGreen) })
				Assert.Equal(e.Item2, GuiHelper.SqlBldrGetTableDescTN(new TableDetails() { Name = "f", HasIndex = e.Item1 }).ForeColor);
		}

		// The columns the constructor makes, and the row TsStartStatDone adds for one table.
		private static object[] StatRow(DBType dbType, params string[] columns)
		{
			// TableStatistics picks its grid columns from this profile's engine when it is built.
			NyxMain.ConProfile = new ProfileSettings() { ProfileDBType = dbType };
			using (TableStatistics ts = new TableStatistics())
			{
				DataGridView dgv = Get<DataGridView>(ts, "_dgResult");
				Assert.Equal(columns, dgv.Columns.Cast<DataGridViewColumn>().Select(c => c.Name));
				// Distinct values let each cell be traced to its field.
				TableStatistic stat = new TableStatistic() { Name = "t", Rows = 3, Size = 1.5, FieldCount = 4, MSSize = "1/2", AddInfo = "3/4" };
				// Calls the private completion handler with a one-row queue, as a finished fetch
				// would, without touching the database.
				typeof(TableStatistics).GetMethod("TsStartStatDone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ts,
					new object[] { new DBThreadReturnParam() { Data1 = new Queue<TableStatistic>(new[] { stat }) } });
				return dgv.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value).ToArray();
			}
		}

		[Fact]
		public void TableStatisticsShowsWhatGetTableStatFillsForTheEngine()
		{
			// Oracle adds the field count, MySQL stops at size, and MSSQL shows MSSize and AddInfo
			// as strings.
			Assert.Equal(new object[] { "t", 3, 1.5, 4 }, StatRow(DBType.ORACLE, "Tablename", "RowCount", "TSize", "Tablefields"));
			Assert.Equal(new object[] { "t", 3, 1.5 }, StatRow(DBType.MYSQL, "Tablename", "RowCount", "TSize"));
			Assert.Equal(new object[] { "t", 3, "1/2", "3/4" }, StatRow(DBType.MSSQL, "Tablename", "RowCount", "TSize", "Space"));
			NyxMain.ConProfile = prf;
		}

		// Starts the fetch of a statistics window, runs act, then waits for the worker; each
		// message box that shows meanwhile is closed and its text kept in shown.
		private static void Fetch(TableStatistics ts, Action act, List<string> shown)
		{
			System.Windows.Forms.Timer t = MainWindowTests.CloseMessages(shown);
			ts.Show();
			Get<ToolStripButton>(ts, "_tsStart").PerformClick();
			// Read before act runs, since act may close and dispose the form.
			Thread worker = Get<Thread>(ts, "doWork");
			act();
			// Pumps at least 10 rounds (about 200 ms), then keeps going while the worker lives, up
			// to 500 rounds (about 10 s), so its results reach the form before the checks.
			for (int i = 0; i < 10 || worker.IsAlive && i < 500; i++)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			t.Stop();
		}

		[Fact]
		public void TableStatisticsShowsWhyGetTableStatFailedAndCanStartAgain()
		{
			NyxMain.ConProfile = new ProfileSettings() { ProfileDBType = DBType.POSTGRESQL, ProfileTarget = "127.0.0.1",
				ProfileDB = "nyxtest", ProfileUser = "nyx", ProfilePasw = NyxCrypt.EncryptPasw("nyx") };
			List<string> shown = new List<string>();
			using (TableStatistics ts = new TableStatistics())
			{
				Fetch(ts, delegate { }, shown);
				// After the failure Start and Close work again and Break is off, so a new fetch
				// can begin.
				Assert.True(Get<ToolStripButton>(ts, "_tsStart").Enabled && Get<Button>(ts, "_btClose").Enabled);
				Assert.False(Get<ToolStripButton>(ts, "_tsBreak").Enabled);
			}
			// Exactly one message box, holding the resource text.
			Assert.Equal(new[] { GuiHelper.GetResourceMsg("DatabaseNotSupportedErr") }, shown);
			NyxMain.ConProfile = prf;
		}

		[Fact]
		public void TableStatisticsClosedDuringTheFetchEndsItsWorker()
		{
			// accepts the connection and never answers, so the worker waits in ConnectDB
			TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
			// Port 0 lets the OS pick a free port, read back from LocalEndpoint below.
			silent.Start();
			// Two seconds bound the connect wait if Close does not end the worker.
			NyxMain.UASett.ConnectionTimeout = 2;
			NyxMain.ConProfile = new ProfileSettings() { ProfileDBType = DBType.MYSQL, ProfileTarget = "127.0.0.1",
				ProfileAddString = "Port=" + ((IPEndPoint)silent.LocalEndpoint).Port, ProfilePasw = NyxCrypt.EncryptPasw("nyx") };
			TableStatistics ts = new TableStatistics();
			// The check inside act shows the worker ended before Close returned.
			Fetch(ts, delegate { ts.Close(); Assert.False(Get<Thread>(ts, "doWork").IsAlive); }, new List<string>());
			// A form opened with Show is disposed by Close.
			Assert.True(ts.IsDisposed);
			silent.Stop();
			NyxMain.UASett.ConnectionTimeout = 15;
			NyxMain.ConProfile = prf;
		}

		[Fact]
		public void OracleInitParametersAreOfferedForAnOracleProfile()
		{
			// A temp settings folder keeps NyxMain's files out of the user's configuration.
			string home = Path.Combine(Path.GetTempPath(), "nyxtest-browser");
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
			using (NyxMain frm = new NyxMain())
			{
				// BrowserConnected is the private step run once a connection opens; it sets the
				// Oracle init menu by engine.
				MethodInfo connected = typeof(NyxMain).GetMethod("BrowserConnected", BindingFlags.NonPublic | BindingFlags.Instance);
				ToolStripMenuItem orclInit = Get<ToolStripMenuItem>(frm, "_msOrclInit");
				connected.Invoke(frm, null);
				Assert.False(orclInit.Enabled);
				NyxMain.ConProfile = new ProfileSettings() { ProfileDBType = DBType.ORACLE, ProfileTarget = "127.0.0.1:5432/nyxorcl",
					ProfileUser = "nyx", ProfilePasw = NyxCrypt.EncryptPasw("nyx") };
				connected.Invoke(frm, null);
				Assert.True(orclInit.Enabled);
				// The click opens OrclInitInfo without blocking, so it is found among the open
				// forms.
				orclInit.PerformClick();
				OrclInitInfo f = Application.OpenForms.OfType<OrclInitInfo>().Single();
				Assert.Contains(Get<ListView>(f, "_lvNonDefault").Items.Cast<ListViewItem>(), i => i.Text == "search_path");
				Assert.Contains(Get<ListView>(f, "_lvDefault").Items.Cast<ListViewItem>(), i => i.Text == "work_mem");
				f.Close();
			}
			NyxMain.ConProfile = prf;
			Directory.Delete(home, true);
		}
	}
}
