/*
 * The main window loads the settings, profiles and bookmarks into static fields, then builds its
 * controls, connects with a chosen profile and keeps the buttons and status bar in step with
 * whether a connection helper is held. Query text goes through the helper's parser and then to a
 * background thread started by StartThread. That thread's result returns to the window's thread
 * through BeginInvoke and ends up in the result grid or the status text. Settings changes are
 * saved and reapplied through the SettingsChanged and ControlApp events. Bookmarks live in a
 * DataTable that is written to disk and redrawn as a tree after each edit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Nyx.AppDialogs;
using Nyx.Classes;
using NyxSettings;

namespace Nyx
{
	/// <summary>
	/// The main window; its static members hold the state the other classes read.
	/// </summary>
	public partial class NyxMain : Form
	{
		/// <summary>
		/// Culture for formatting and parsing numbers and messages; LoadSettings sets it to de-DE
		/// or en-US from the language setting.
		/// </summary>
		public static CultureInfo NyxCI = new CultureInfo("en-US");
		public static UserApplicationSettings UASett = new UserApplicationSettings();
		public static RuntimeSettings RTSett = new RuntimeSettings();
		public static ProfileSettings ConProfile = new ProfileSettings();
		/// <summary>
		/// Maps profile name to ProfileSettings; LoadProfiles keys by ProfileName, so a later
		/// profile with a repeated name replaces the earlier one.
		/// </summary>
		public static Hashtable HTProfiles = new Hashtable();
		/// <summary>
		/// Rows of name, iscat ("true" or "false" as text), category and sql; null until
		/// LoadSettings runs.
		/// </summary>
		public static DataTable DTBookmarks;
		/// <summary>
		/// Both stay empty while disconnected; Connect sets them, and a successful database change
		/// updates DBName.
		/// </summary>
		public static string DBName = String.Empty;
		public static string DBVersion = String.Empty;

		/// <summary>
		/// The open connection's helper; null while disconnected.
		/// </summary>
		private DBHelper dbh;
		/// <summary>
		/// The background thread that runs the current database job; one at a time.
		/// </summary>
		private Thread dbThread;
		/// <summary>
		/// The result set shown in the query grid and the query that produced it, for writing
		/// edited rows back.
		/// </summary>
		private DataSet dsResult;
		/// <summary>
		/// Query text returned with the result set, handed to dbh.Update together with dsResult
		/// when edits are committed.
		/// </summary>
		private string resultQuery;

		/// <summary>
		/// A database job of ThreadHelper, run on a background thread.
		/// </summary>
		private delegate void ThrdJob(DBThreadStartParam strThrStart, ref DBThreadReturnParam strThrReturn);

		/// <summary>
		/// Raised when the settings dialog stored new settings; a language change asks for a restart.
		/// </summary>
		public event EventHandler<SettingsChangedEventArgs> SettingsChanged;
		/// <summary>
		/// Raised after the settings dialog; its RestartApp flag is true only when the language
		/// changed.
		/// </summary>
		public event EventHandler<ControlAppEventArgs> ControlApp;

		// Joined by the object browser, preview and SQL builder part of the window.
		partial void InitBrowser();
		partial void BrowserConnected();
		partial void BrowserDisconnected();
		partial void BrowserApplySettings();

		public NyxMain()
		{
			// Must come first: ApplySettings reads UASett, and FillBookmarks reads DTBookmarks,
			// which is null before LoadSettings.
			LoadSettings();
			InitializeComponent();
			InitBrowser();
			SettingsChanged += NyxMain_SettingsChanged;
			ControlApp += NyxMain_ControlApp;
			ApplySettings();
			FillProfiles();
			FillBookmarks();
			// With dbh still null this shows the disconnected text.
			ShowConnection();
		}

		private void NyxMain_Shown(object sender, EventArgs e)
		{
			_scQuery.SplitterDistance = 180;
			_scEditor.SplitterDistance = 150;
			// Connects at start only when the default profile name is an existing key; the default
			// value "none" matches only a profile of that name.
			if (HTProfiles.ContainsKey(UASett.DefaultProfile))
			{
				_tscbProfiles.SelectedItem = UASett.DefaultProfile;
				Connect();
			}
		}

		private void NyxMain_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Stops any running job and closes the connection before the runtime settings are
			// written to the folder SaveScopeRuntime names.
			Disconnect();
			SettingsFiles.Save(SettingsFiles.GetPath(UASett.SaveScopeRuntime, SettingsFiles.RuntimeFile), RTSett);
		}

		#region Settings

		/// <summary>
		/// Reads the settings, runtime settings, profiles and bookmarks, each from the folder its
		/// SaveScope setting names; missing files are made with the defaults.
		/// </summary>
		public static void LoadSettings()
		{
			// The user settings file always sits in the user's application data folder because the
			// SaveScope values live inside it; the other files are found through the scopes just
			// read.
			UASett = SettingsFiles.Load<UserApplicationSettings>(
				SettingsFiles.GetPath(SettingsLocation.UsersApplicationFolder, SettingsFiles.UserSettingsFile));
			NyxCI = UASett.Language == Language.deDE ? new CultureInfo("de-DE") : new CultureInfo("en-US");
			RTSett = SettingsFiles.Load<RuntimeSettings>(SettingsFiles.GetPath(UASett.SaveScopeRuntime, SettingsFiles.RuntimeFile));
			HTProfiles = SettingsFiles.LoadProfiles(SettingsFiles.GetPath(UASett.SaveScopeProfiles, SettingsFiles.ProfilesFile));
			DTBookmarks = SettingsFiles.LoadBookmarks(SettingsFiles.GetPath(UASett.SaveScopeBookmarks, SettingsFiles.BookmarksFile));
		}

		public static void SaveUserSettings()
		{
			SettingsFiles.Save(SettingsFiles.GetPath(SettingsLocation.UsersApplicationFolder, SettingsFiles.UserSettingsFile), UASett);
		}

		private void _msSettings_Click(object sender, EventArgs e)
		{
			// Kept to compare with the language after the dialog, which decides whether a restart
			// is offered.
			Language oldLang = UASett.Language;
			if (SettingsDialog.ShowSettings() != DialogResult.OK)
				return;
			// The files move with their SaveScope settings.
			SaveUserSettings();
			SaveProfiles();
			SaveBookmarks();
			// The handler is attached in the constructor, so the event is never null here; it
			// ignores SettingsType and reapplies all settings.
			SettingsChanged(this, new SettingsChangedEventArgs() { SettingsType = SettingsType.FontColor });
			// NyxCI is set only in LoadSettings, so a new language takes effect only after a
			// restart.
			ControlApp(this, new ControlAppEventArgs() { RestartApp = oldLang != UASett.Language });
		}

		private void NyxMain_SettingsChanged(object sender, SettingsChangedEventArgs e)
		{
			ApplySettings();
		}

		private void NyxMain_ControlApp(object sender, ControlAppEventArgs e)
		{
			if (e.RestartApp && MessageBox.Show(GuiHelper.GetResourceMsg("RestartRequired"), "Nyx",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				Application.Restart();
		}

		/// <summary>
		/// The grids and the editor take the user's fonts and colours; the row limit its default.
		/// </summary>
		private void ApplySettings()
		{
			GuiHelper.DataGridViewFormat(UASett, _dgvResult);
			System.Drawing.Font f;
			GuiHelper.GetFont(UASett.SqlEditFieldFont, out f);
			_tbSql.Font = f;
			// Overwrites whatever limit the user typed; it is formatted with NyxCI so
			// _tsbExecute_Click parses it back with the same culture.
			_tscbLimit.Text = UASett.SqlDefaultQryLimit.ToString(NyxCI);
			BrowserApplySettings();
		}

		#endregion

		#region Profiles and connection

		/// <summary>
		/// Lists names sorted and selects the first, not the default profile; it runs again after
		/// the profile dialog so edits appear.
		/// </summary>
		private void FillProfiles()
		{
			_tscbProfiles.Items.Clear();
			ArrayList names = new ArrayList(HTProfiles.Keys);
			names.Sort();
			_tscbProfiles.Items.AddRange(names.ToArray());
			if (_tscbProfiles.Items.Count > 0)
				_tscbProfiles.SelectedIndex = 0;
		}

		public static void SaveProfiles()
		{
			SettingsFiles.SaveProfiles(SettingsFiles.GetPath(UASett.SaveScopeProfiles, SettingsFiles.ProfilesFile), HTProfiles);
		}

		private void _msProfiles_Click(object sender, EventArgs e)
		{
			ProfileDialog.ShowProfiles();
			FillProfiles();
		}

		private void _tsbConnect_Click(object sender, EventArgs e)
		{
			Connect();
		}

		private void _tsbDisconnect_Click(object sender, EventArgs e)
		{
			Disconnect();
		}

		/// <summary>
		/// Connects with the chosen profile; a failure shows DBConnectErr.
		/// </summary>
		private void Connect()
		{
			// Lookup by the combo text; an unknown name gives null and nothing happens.
			ProfileSettings prf = HTProfiles[_tscbProfiles.Text] as ProfileSettings;
			if (prf == null)
				return;
			Disconnect();
			ConProfile = prf;
			// The helper stays local until the connection succeeds, so a failed attempt leaves dbh
			// null after the Disconnect above.
			DBHelper newDbh = new DBHelper(prf.ProfileDBType);
			Cursor = Cursors.WaitCursor;
			bool connected = newDbh.ConnectDB(prf, true);
			Cursor = Cursors.Default;
			if (!connected)
			{
				MessageHandler.ShowDialog(GuiHelper.GetResourceMsg("DBConnectErr", prf.ProfileName, newDbh.ErrExc.Message),
					MessageHandler.EnumMsgType.Warning);
				return;
			}
			dbh = newDbh;
			// The engine comes first, so the MySQL code finds the major version at character 7.
			DBVersion = string.Format(NyxCI, "{0}: {1}", prf.ProfileDBType, dbh.ServerVersion);
			DBName = prf.ProfileDB;
			_tsbConnect.Enabled = false;
			_tsbDisconnect.Enabled = true;
			_tsbExecute.Enabled = true;
			ShowConnection();
			_tscbDatabases.Items.Clear();
			// For example, an Oracle profile hides the database list; only MySQL and MSSQL show
			// it.
			_tscbDatabases.Visible = prf.ProfileDBType == DBType.MYSQL || prf.ProfileDBType == DBType.MSSQL;
			if (_tscbDatabases.Visible && UASett.AutoPrefetchDbs)
			{
				Queue<string> qDbs;
				DBManagement dbm = new DBManagement(prf.ProfileDBType);
				if (dbm.GetDatabases(out qDbs, dbh))
				{
					_tscbDatabases.Items.AddRange(qDbs.ToArray());
					// This raises SelectedIndexChanged, but that handler returns at once because
					// the text equals DBName.
					_tscbDatabases.SelectedItem = DBName;
				}
				else
					MessageHandler.ShowDialog(dbm.ErrExc, MessageHandler.EnumMsgType.Warning);
			}
			BrowserConnected();
		}

		private void Disconnect()
		{
			if (dbh == null)
				return;
			// The job's catch block turns the abort into an ErrThreadBreak DBException for its
			// done callback.
			if (dbThread != null && dbThread.IsAlive)
				dbThread.Abort();
			dbh.DisconnectDB();
			// A null dbh is what ShowConnection, StartThread, commit and the database change test
			// for being disconnected.
			dbh = null;
			DBName = String.Empty;
			DBVersion = String.Empty;
			_tsbConnect.Enabled = true;
			_tsbDisconnect.Enabled = false;
			_tsbExecute.Enabled = false;
			_tscbDatabases.Visible = false;
			ShowConnection();
			BrowserDisconnected();
		}

		private void ShowConnection()
		{
			if (dbh == null)
			{
				_sslProfile.Text = GuiHelper.GetResourceMsg("NS_DisconnectedHl");
				_sslDBVersion.Text = _sslDBName.Text = String.Empty;
				return;
			}
			_sslProfile.Text = string.Format(NyxCI, "{0}: {1}", GuiHelper.GetResourceMsg("NS_ConnectedHl"), ConProfile.ProfileName);
			_sslDBVersion.Text = DBVersion;
			_sslDBName.Text = DBName;
		}

		/// <summary>
		/// The chosen database becomes the current one (MySQL and MSSQL).
		/// </summary>
		private void _tscbDatabases_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Also stops the change that Connect's own selection of DBName would otherwise
			// trigger.
			if (dbh == null || _tscbDatabases.Text == DBName)
				return;
			// DBName and the status bar change only when the USE statement succeeds.
			if (!dbh.ExecuteNonQuery("USE " + _tscbDatabases.Text))
			{
				MessageHandler.ShowDialog(GuiHelper.GetResourceMsg("ErrDbChange"), dbh.ErrExc, MessageHandler.EnumMsgType.Warning);
				return;
			}
			DBName = _tscbDatabases.Text;
			ShowConnection();
			// Called again so the browser part follows the new current database.
			BrowserConnected();
		}

		#endregion

		#region Background jobs

		/// <summary>
		/// Runs a ThreadHelper job on a background thread with the open connection and hands its
		/// result to done on this window's thread; false while another job runs.
		/// </summary>
		private bool StartThread(ThrdJob job, DBThreadStartParam strThrStart, DBManagement.DbmThrdEndPDelegate done)
		{
			// Callers ignore the false result, so clicking Execute while a job runs does nothing.
			if (dbh == null || (dbThread != null && dbThread.IsAlive))
				return false;
			strThrStart.Dbh = dbh;
			_sslInfo.Text = GuiHelper.GetResourceMsg("ST_QueryExec");
			dbThread = new Thread(delegate()
			{
				// ThrAction is copied so the done callback can tell which action produced the
				// result.
				DBThreadReturnParam strThrReturn = new DBThreadReturnParam() { ThrAction = strThrStart.ThrAction };
				try
				{
					job(strThrStart, ref strThrReturn);
				}
				catch (ThreadAbortException ex)
				{
					strThrReturn.DBException = new DBException(GuiHelper.GetResourceMsg("ErrThreadBreak", ex.Message));
					// ResetAbort lets the thread go on to post its result instead of ending inside
					// the catch.
					Thread.ResetAbort();
				}
				catch (Exception ex)
				{
					strThrReturn.DBException = new DBException(ex.Message, ex);
				}
				// The done callback touches controls, so it runs on the window's thread; dbThread
				// is cleared there, which lets the next StartThread begin.
				BeginInvoke(new DBManagement.DbmThrdEndPDelegate(delegate(DBThreadReturnParam ret)
				{
					_sslInfo.Text = String.Empty;
					dbThread = null;
					done(ret);
				}), strThrReturn);
			}) { IsBackground = true };
			dbThread.Start();
			return true;
		}

		#endregion

		#region Query editor

		private void _tsbExecute_Click(object sender, EventArgs e)
		{
			int limit;
			// Text that does not parse with NyxCI gives a limit of 0.
			if (!int.TryParse(_tscbLimit.Text, NumberStyles.Integer, NyxCI, out limit))
				limit = 0;
			// This parse, with limit 0, is used for the SELECT test and as the non-SELECT
			// statement; null stops here.
			string qry = dbh.ParseSqlQuery(_tbSql.Text, 0, true);
			if (qry == null)
				return;
			DBThreadStartParam strThrStart = new DBThreadStartParam();
			// Only a SELECT returns rows; every other statement reports its affected rows.
			if (qry.TrimStart().StartsWith("SELECT", StringComparison.OrdinalIgnoreCase))
			{
				// Parsed again with the box's limit, e.g. "select * from t" with "100" in the box
				// is parsed with limit 100.
				strThrStart.Param1 = dbh.ParseSqlQuery(_tbSql.Text, limit, true);
				StartThread(ThreadHelper.ExecSelQuery, strThrStart, ExecSelQueryDone);
			}
			else
			{
				strThrStart.Param1 = qry;
				StartThread(ThreadHelper.ExecNonQuery, strThrStart, ExecNonQueryDone);
			}
		}

		private void ExecSelQueryDone(DBThreadReturnParam strThrReturn)
		{
			if (strThrReturn.DBException != null)
			{
				MessageHandler.ShowDialog(strThrReturn.DBException, MessageHandler.EnumMsgType.Warning);
				return;
			}
			// Data1 holds the result set and Data2 the query text; both are kept for a later
			// commit.
			dsResult = (DataSet)strThrReturn.Data1;
			resultQuery = (string)strThrReturn.Data2;
			// A result set without tables clears the grid.
			_dgvResult.DataSource = dsResult.Tables.Count > 0 ? dsResult.Tables[0] : null;
			// Leaves out the grid's new-row line: 5 data rows with AllowUserToAddRows show 6 grid
			// rows and "5 rows".
			_sslInfo.Text = string.Format(NyxCI, "{0} rows", _dgvResult.Rows.Count - (_dgvResult.AllowUserToAddRows ? 1 : 0));
		}

		private void ExecNonQueryDone(DBThreadReturnParam strThrReturn)
		{
			if (strThrReturn.DBException != null)
			{
				MessageHandler.ShowDialog(strThrReturn.DBException, MessageHandler.EnumMsgType.Warning);
				return;
			}
			_sslInfo.Text = string.Format(NyxCI, "{0} rows affected", strThrReturn.AffRows);
		}

		/// <summary>
		/// Writes the edited rows of the result grid back to the database.
		/// </summary>
		private void _tsbCommit_Click(object sender, EventArgs e)
		{
			if (dbh == null || dsResult == null)
				return;
			// Both calls push a pending cell edit into the DataTable so Update sees the change.
			_dgvResult.EndEdit();
			BindingContext[_dgvResult.DataSource].EndCurrentEdit();
			if (!dbh.Update(resultQuery, dsResult))
				MessageHandler.ShowDialog(GuiHelper.GetResourceMsg("ErrDataGridCommit"), dbh.ErrExc, MessageHandler.EnumMsgType.Warning);
			else
				_sslInfo.Text = GuiHelper.GetResourceMsg("DataGridUpdate");
		}

		private void _tsbExportGrid_Click(object sender, EventArgs e)
		{
			ExportDataGridView.DataGridView2File(_dgvResult, "NyxQueryResult");
		}

		private void _tsbExportSelClip_Click(object sender, EventArgs e)
		{
			ExportDataGridView.Cells2Clipboard(_dgvResult.SelectedCells, "NyxQueryResult");
		}

		private void _tsbExportSelFile_Click(object sender, EventArgs e)
		{
			ExportDataGridView.Cells2File(_dgvResult.SelectedCells, "NyxQueryResult");
		}

		#endregion

		#region Bookmarks

		/// <summary>
		/// Shows the categories and their bookmarks as a tree.
		/// </summary>
		private void FillBookmarks()
		{
			_tvBookmarks.Nodes.Clear();
			// First pass: every category becomes a root node keyed by its name, in name order.
			foreach (DataRow dr in DTBookmarks.Select("iscat = 'true'", "name"))
				_tvBookmarks.Nodes.Add(dr["name"].ToString(), dr["name"].ToString());
			// Second pass moves each category that names a parent under that parent; the parent
			// search is deep, the node search only at root level, and the equality check keeps a
			// category from being placed under itself.
			foreach (DataRow dr in DTBookmarks.Select("iscat = 'true' AND category <> ''", "name"))
			{
				TreeNode[] node = _tvBookmarks.Nodes.Find(dr["name"].ToString(), false);
				TreeNode[] parent = _tvBookmarks.Nodes.Find(dr["category"].ToString(), true);
				if (node.Length > 0 && parent.Length > 0 && parent[0] != node[0])
				{
					_tvBookmarks.Nodes.Remove(node[0]);
					parent[0].Nodes.Add(node[0]);
				}
			}
			// Third pass: bookmarks carry their row in Tag, which marks them as leaves; one whose
			// category is not found goes at the root.
			foreach (DataRow dr in DTBookmarks.Select("iscat = 'false'", "name"))
			{
				TreeNode[] parent = _tvBookmarks.Nodes.Find(dr["category"].ToString(), true);
				TreeNode tn = new TreeNode(dr["name"].ToString()) { Tag = dr };
				if (parent.Length > 0)
					parent[0].Nodes.Add(tn);
				else
					_tvBookmarks.Nodes.Add(tn);
			}
		}

		public static void SaveBookmarks()
		{
			DTBookmarks.WriteXml(SettingsFiles.GetPath(UASett.SaveScopeBookmarks, SettingsFiles.BookmarksFile), XmlWriteMode.WriteSchema);
		}

		/// <summary>
		/// Keeps the editor's SQL as a bookmark under the name and category the user gives.
		/// </summary>
		private void _tsbBmAdd_Click(object sender, EventArgs e)
		{
			// An empty editor adds nothing; the dialog starts from an empty StructBookmark and
			// leaves its result in StrBM.
			if (_tbSql.Text.Length == 0 || BookmarkCatHelper.AlterCatEntry(new UserApplicationSettings.StructBookmark()) != DialogResult.OK)
				return;
			UserApplicationSettings.StructBookmark bm = BookmarkCatHelper.StrBM;
			// Values follow the column order name, iscat, category, sql set up by LoadBookmarks.
			DTBookmarks.Rows.Add(bm.Name, "false", bm.Category, _tbSql.Text);
			SaveBookmarks();
			FillBookmarks();
		}

		private void _tsbBmNewCat_Click(object sender, EventArgs e)
		{
			if (BookmarkCatHelper.GetCatEntry != DialogResult.OK)
				return;
			UserApplicationSettings.StructBookmark cat = BookmarkCatHelper.StrBM;
			DTBookmarks.Rows.Add(cat.Name, cat.IsCat, cat.Category, String.Empty);
			SaveBookmarks();
			FillBookmarks();
		}

		/// <summary>
		/// Renames a category or moves it below another; its bookmarks follow the new name.
		/// </summary>
		private void _tsbBmEditCat_Click(object sender, EventArgs e)
		{
			TreeNode tn = _tvBookmarks.SelectedNode;
			// Only category nodes, which have no Tag, can be edited.
			if (tn == null || tn.Tag != null)
				return;
			DataRow[] rows = DTBookmarks.Select("iscat = 'true'");
			// Takes the first category row whose name equals the node text.
			DataRow cat = Array.Find(rows, delegate(DataRow dr) { return dr["name"].ToString() == tn.Text; });
			UserApplicationSettings.StructBookmark bm = new UserApplicationSettings.StructBookmark()
				{ Name = cat["name"].ToString(), IsCat = "true", Category = cat["category"].ToString() };
			if (BookmarkCatHelper.AlterCatEntry(bm) != DialogResult.OK)
				return;
			bm = BookmarkCatHelper.StrBM;
			// Every row filed under the old name, bookmark or subcategory, takes the new name
			// before the category row itself changes.
			foreach (DataRow dr in DTBookmarks.Rows)
				if (dr["category"].ToString() == tn.Text)
					dr["category"] = bm.Name;
			cat["name"] = bm.Name;
			// A category given itself as parent is stored with an empty category, so FillBookmarks
			// keeps it at the root.
			cat["category"] = bm.Category == bm.Name ? String.Empty : bm.Category;
			SaveBookmarks();
			FillBookmarks();
		}

		/// <summary>
		/// Deletes the chosen bookmark, or the chosen category with what it holds.
		/// </summary>
		private void _tsbBmDelete_Click(object sender, EventArgs e)
		{
			TreeNode tn = _tvBookmarks.SelectedNode;
			if (tn == null || MessageBox.Show(GuiHelper.GetResourceMsg("BM_DeleteBookmark", tn.Text), "Nyx",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;
			DeleteBookmarkNode(tn);
			SaveBookmarks();
			FillBookmarks();
		}

		/// <summary>
		/// Deletes children first, recursively; bookmark rows come from Tag, category rows are
		/// found by name among the category rows.
		/// </summary>
		private static void DeleteBookmarkNode(TreeNode tn)
		{
			foreach (TreeNode child in tn.Nodes)
				DeleteBookmarkNode(child);
			DataRow row = tn.Tag as DataRow;
			if (row == null)
				row = Array.Find(DTBookmarks.Select("iscat = 'true'"), delegate(DataRow dr) { return dr["name"].ToString() == tn.Text; });
			if (row != null)
				DTBookmarks.Rows.Remove(row);
		}

		private void _tvBookmarks_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			// Categories have no Tag, so double-clicking one leaves the editor unchanged.
			DataRow dr = e.Node.Tag as DataRow;
			if (dr != null)
				_tbSql.Text = dr["sql"].ToString();
		}

		#endregion
	}
}
