/*
 * Drives the NyxMain window as a user does, reaching its private controls by reflection, against
 * the MariaDB profile "maria". Each instance points XDG_CONFIG_HOME at its own temp folder, loads
 * the default settings there and saves the profile; Dispose closes the window and deletes the
 * folder. A modal dialog or message box blocks the test thread while shown, so a WinForms timer
 * armed beforehand finds it among the open forms on its own message loop and fills or closes it.
 * WaitForJob polls the window's dbThread and pumps messages, so a job's results reach the controls
 * before the asserts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Nyx;
using Nyx.AppDialogs;
using Nyx.Classes;
using NyxSettings;
using Xunit;

// The tests share NyxMain's static state, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Nyx.Tests
{
	/// <summary>
	/// Drives the main window as a user does, with the settings in a folder of its own.
	/// </summary>
	public class MainWindowTests : IDisposable
	{
		/// <summary>
		/// The Guid keeps each test's folder apart.
		/// </summary>
		private readonly string home = Path.Combine(Path.GetTempPath(), "nyxtest-" + Guid.NewGuid().ToString("N"));
		private NyxMain frm;
		private System.Windows.Forms.Timer msgTimer;

		public MainWindowTests()
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
			// Creates the default files in the empty folder, as the first test checks.
			NyxMain.LoadSettings();
			NyxMain.HTProfiles["maria"] = new ProfileSettings { ProfileName = "maria", ProfileDBType = DBType.MYSQL,
				ProfileTarget = "127.0.0.1", ProfileDB = "nyxtest", ProfileUser = "nyx", ProfilePasw = NyxCrypt.EncryptPasw("nyx") };
			// Saved so a new NyxMain, which loads profiles from disk, finds maria.
			NyxMain.SaveProfiles();
		}

		public void Dispose()
		{
			if (frm != null)
				frm.Close();
			if (msgTimer != null)
				msgTimer.Dispose();
			Directory.Delete(home, true);
		}

		private static T Get<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		private static void Click(object o, string button)
		{
			Get<ToolStripItem>(o, button).PerformClick();
		}

		/// <summary>
		/// Runs act on the first open dialog of type T as soon as it shows.
		/// </summary>
		private static void OnDialog<T>(Action<T> act) where T : Form
		{
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer() { Interval = 50 };
			// The tick runs on the modal dialog's message loop; only a visible form counts, and
			// the timer stops at the first match, so act runs once.
			t.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
					if (f is T && f.Visible)
					{
						t.Stop();
						act((T)f);
						return;
					}
			};
			t.Start();
		}

		/// <summary>
		/// Keeps the text of each message box that shows, and closes it (Mono's MessageBoxForm
		/// holds the text in msgbox_text), until the returned timer stops.
		/// </summary>
		internal static System.Windows.Forms.Timer CloseMessages(List<string> texts)
		{
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer() { Interval = 50 };
			t.Tick += delegate
			{
				// Copied to an array first, since closing a form changes OpenForms during the
				// loop.
				foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
					if (f.GetType().Name == "MessageBoxForm" && f.Visible)
					{
						texts.Add(Get<string>(f, "msgbox_text"));
						f.Close();
					}
			};
			t.Start();
			return t;
		}

		private List<string> OnMessages()
		{
			List<string> texts = new List<string>();
			msgTimer = CloseMessages(texts);
			return texts;
		}

		private static void OkDialog(Form f)
		{
			// Setting DialogResult on a modal form closes it with that result.
			f.DialogResult = DialogResult.OK;
		}

		private NyxMain Start()
		{
			frm = new NyxMain();
			frm.Show();
			// Lets queued messages run before the test continues.
			Application.DoEvents();
			return frm;
		}

		private void WaitForJob()
		{
			Thread t;
			// dbThread is null before the first job; the loop ends once it is null or has
			// finished.
			while ((t = Get<Thread>(frm, "dbThread")) != null && t.IsAlive)
				Thread.Sleep(20);
			// Ten pumps let the job's completion, posted to the UI thread, update the controls.
			for (int i = 0; i < 10; i++)
				Application.DoEvents();
		}

		private void Run(string sql)
		{
			Get<TextBox>(frm, "_tbSql").Text = sql;
			Click(frm, "_tsbExecute");
			WaitForJob();
		}

		[Fact]
		public void StartMakesDefaultFilesAndConnectsTheDefaultProfile()
		{
			string dir = Path.Combine(home, "Nyx");
			foreach (string file in new[] { "settings.xml", "runtime.xml", "profiles.xml", "bookmarks.xml" })
				Assert.True(File.Exists(Path.Combine(dir, file)), file);
			NyxMain.UASett.DefaultProfile = "maria";
			// Must show as "2" in the limit box after restart.
			NyxMain.UASett.SqlDefaultQryLimit = 2;
			NyxMain.SaveUserSettings();
			// The reload checks the saved settings and that the stored password decrypts to the
			// original.
			NyxMain.LoadSettings();
			Assert.Equal("nyx", NyxCrypt.DecryptPasw(((ProfileSettings)NyxMain.HTProfiles["maria"]).ProfilePasw));
			Start();
			Assert.Equal("maria", NyxMain.ConProfile.ProfileName);
			// MariaDB reports its version behind a 5.5.5- prefix.
			Assert.StartsWith("MYSQL: 5.5.5-10.", NyxMain.DBVersion);
			Assert.Equal("nyxtest", NyxMain.DBName);
			Assert.Equal("2", Get<ToolStripComboBox>(frm, "_tscbLimit").Text);
			Assert.Contains("nyxtest", Get<ToolStripComboBox>(frm, "_tscbDatabases").Items.Cast<object>().Select(o => o.ToString()));
		}

		[Fact]
		public void EditorRunsQueriesWithTheLimitAndWritesEditedRowsBack()
		{
			NyxMain.UASett.DefaultProfile = "maria";
			NyxMain.SaveUserSettings();
			Start();
			Run("DROP TABLE IF EXISTS mw_items");
			Run("CREATE TABLE mw_items (id INT PRIMARY KEY, name VARCHAR(10))");
			Run("INSERT INTO mw_items VALUES (1, 'a'), (2, 'b'), (3, 'c')");
			Assert.Equal("3 rows affected", Get<ToolStripStatusLabel>(frm, "_sslInfo").Text);
			// A limit of 2 caps the SELECT; 0 lifts it, so all three rows return.
			Get<ToolStripComboBox>(frm, "_tscbLimit").Text = "2";
			Run("SELECT * FROM mw_items ORDER BY id;");
			DataGridView dgv = Get<DataGridView>(frm, "_dgvResult");
			Assert.Equal(2, dgv.Rows.Count);
			((DataTable)dgv.DataSource).Rows[0]["name"] = "z";
			// Commit writes the edited cell back; the full reread shows "z" on id 1.
			Click(frm, "_tsbCommit");
			Get<ToolStripComboBox>(frm, "_tscbLimit").Text = "0";
			Run("SELECT name FROM mw_items ORDER BY id");
			Assert.Equal(3, dgv.Rows.Count);
			Assert.Equal("z", dgv.Rows[0].Cells[0].Value);
		}

		[Fact]
		public void DatabaseErrorShowsTheServerTextOnceAndAResourceTextWithItsReason()
		{
			NyxMain.UASett.DefaultProfile = "maria";
			NyxMain.SaveUserSettings();
			List<string> texts = OnMessages();
			Start();
			// Lets the default profile's startup connection finish before the query.
			WaitForJob();
			Run("SELECT nosuchcol FROM mw_nosuchtable");
			// An exception with an inner one shows its message, a blank line and the inner
			// message.
			MessageHandler.ShowDialog(new DBException(GuiHelper.GetResourceMsg("IndexesGetErr"), new Exception("reason")), MessageHandler.EnumMsgType.Warning);
			// The server's text appears exactly once.
			Assert.Equal(new[] { "Table 'nyxtest.mw_nosuchtable' doesn't exist", GuiHelper.GetResourceMsg("IndexesGetErr") + "\n\nreason" }, texts);
		}

		[Fact]
		public void OdbcConnectOpensNoDialogAndTheEditorWorksAtOnce()
		{
			OdbcTests.UseStubDrivers();
			NyxMain.HTProfiles["odbc"] = new ProfileSettings { ProfileName = "odbc", ProfileDBType = DBType.ODBC, ProfileParam1 = "IBM DB2 ODBC DRIVER",
				ProfileTarget = "127.0.0.1", ProfileDB = "nyxtest", ProfileUser = "nyx", ProfilePasw = NyxCrypt.EncryptPasw("nyx"),
				ProfileAddString = "Server=127.0.0.1;Port=3306;Database=nyxtest" };
			NyxMain.UASett.DefaultProfile = "odbc";
			NyxMain.SaveProfiles();
			NyxMain.SaveUserSettings();
			List<string> texts = OnMessages();
			Start();
			// The query runs straight after Start with no connect dialog, and no message box may
			// appear.
			Run("SELECT 1 AS one");
			Assert.Equal(1, Get<DataGridView>(frm, "_dgvResult").Rows.Count);
			WaitForJob();
			Assert.Empty(texts);
		}

		private static string ExportToClipboard(DataTable dt, EnumExpType type, string quote)
		{
			// Armed before Table2Clipboard, which shows the options dialog modally; the index
			// works only while the combo lists formats in EnumExpType order.
			OnDialog<ExportOptionsDia>(f => { Get<ComboBox>(f, "_cbExpType").SelectedIndex = (int)type; Get<TextBox>(f, "_tbEncapsStr").Text = quote; OkDialog(f); });
			ExportDataGridView.Table2Clipboard(dt, "items");
			return Clipboard.GetText();
		}

		[Fact]
		public void ExportWritesTheChosenFormatToTheClipboard()
		{
			DataTable dt = new DataTable();
			dt.Columns.Add("id");
			dt.Columns.Add("unit price");
			dt.Rows.Add("1", "<b>a;b&");
			dt.Rows.Add("2", null);
			// CSV writes the header and values unquoted, and a null cell empty.
			Assert.Equal("id,unit price\n1,<b>a;b&\n2,\n", ExportToClipboard(dt, EnumExpType.Csv, ""));
			string html = ExportToClipboard(dt, EnumExpType.Html, "");
			Assert.Contains("<th>unit price</th></tr>\n", html);
			// HTML escapes <, > and & in cells.
			Assert.Contains("<td>&lt;b&gt;a;b&amp;</td>", html);
			Assert.Contains("charset=utf-8", html);
			System.Xml.Linq.XDocument xml = System.Xml.Linq.XDocument.Parse(ExportToClipboard(dt, EnumExpType.Xml, ""));
			// The space in "unit price" becomes _x0020_ in the element name, and the value keeps
			// its raw text.
			Assert.Equal("<b>a;b&", xml.Root.Element("row").Element("unit_x0020_price").Value);
			// With quote ' every value is wrapped in it, null becomes NULL, and column names are
			// written unchanged.
			Assert.Equal("INSERT INTO items (id,unit price) VALUES ('1','<b>a;b&');\nINSERT INTO items (id,unit price) VALUES ('2',NULL);\n",
				ExportToClipboard(dt, EnumExpType.InsertStm, "'"));
			// Delete statements compare null columns with IS NULL.
			Assert.EndsWith("DELETE FROM items WHERE id = '2' AND unit price IS NULL;\n", ExportToClipboard(dt, EnumExpType.DelStm, "'"));
		}

		[Fact]
		public void BookmarksKeepTheEditorSqlInCategoriesAcrossARestart()
		{
			Start();
			OnDialog<BookmarkCatHelper>(f => { Get<TextBox>(f, "_tbName").Text = "reports"; OkDialog(f); });
			Click(frm, "_tsbBmNewCat");
			Get<TextBox>(frm, "_tbSql").Text = "SELECT 1";
			// The bookmark stores the editor's current SQL under the chosen category.
			OnDialog<BookmarkCatHelper>(f => { Get<TextBox>(f, "_tbName").Text = "one"; Get<ComboBox>(f, "_cbCats").SelectedItem = "reports"; OkDialog(f); });
			Click(frm, "_tsbBmAdd");
			// Closing, reloading and starting a new window shows the bookmarks come back from
			// disk.
			frm.Close();
			NyxMain.LoadSettings();
			Start();
			TreeView tv = Get<TreeView>(frm, "_tvBookmarks");
			Assert.Equal("reports", tv.Nodes[0].Text);
			Assert.Equal("one", tv.Nodes[0].Nodes[0].Text);
			Get<TextBox>(frm, "_tbSql").Text = string.Empty;
			// A left double-click on a bookmark node loads its SQL into the editor.
			frm.GetType().GetMethod("_tvBookmarks_NodeMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frm,
				new object[] { tv, new TreeNodeMouseClickEventArgs(tv.Nodes[0].Nodes[0], MouseButtons.Left, 2, 0, 0) });
			Assert.Equal("SELECT 1", Get<TextBox>(frm, "_tbSql").Text);
		}

		[Fact]
		public void SettingsApplyToTheOpenGridAtOnceAndSurviveARestart()
		{
			Start();
			OnDialog<SettingsDialog>(f => { Get<FontColorProperty>(f, "fontColor").BackColor = Color.Red; Get<FontColorProperty>(f, "fontColor").DataGrid = new Font("Courier New", 11f); OkDialog(f); });
			Click(frm, "_msSettings");
			DataGridView dgv = Get<DataGridView>(frm, "_dgvResult");
			// The open grid takes the new colour and font at once.
			Assert.Equal(Color.Red.ToArgb(), dgv.RowsDefaultCellStyle.BackColor.ToArgb());
			Assert.Equal(11f, dgv.Font.Size);
			NyxMain.UASett.DataGridForeColor = 0;
			// A stored fore colour of 0 comes out as black.
			Assert.Equal(Color.Black.ToArgb(), GuiHelper.DataGridViewFormat(NyxMain.UASett, dgv).RowsDefaultCellStyle.ForeColor.ToArgb());
			NyxMain.UASett = new UserApplicationSettings();
			// A fresh settings object loaded from disk keeps the red background as an ARGB value.
			NyxMain.LoadSettings();
			Assert.Equal(Color.Red.ToArgb(), NyxMain.UASett.DataGridBackColor);
		}
	}
}
