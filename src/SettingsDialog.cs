/*
 * Lets the user edit NyxMain.UASett through three PropertyGrids, but only on copies. The
 * constructor copies each setting into the general, advanced and fontColor objects. Stored font
 * strings become Font objects and ARGB integers become Colors. StoreSettings copies everything
 * back, turning fonts into "name;size;style" strings and colours into ARGB values. ShowSettings
 * calls it only when the dialog ends with OK, so Cancel leaves UASett untouched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NyxSettings;

namespace Nyx
{
	/// <summary>
	/// The General, Advanced and Font/colour property pages; OK stores them in NyxMain.UASett.
	/// </summary>
	public class SettingsDialog : Form
	{
		private TabControl _tcSettings;
		private PropertyGrid _pgGeneral;
		private PropertyGrid _pgAdvanced;
		private PropertyGrid _pgFontColor;
		private Button _btOk;
		private Button _btCancel;
		/// <summary>
		/// The grids edit these three objects, never UASett directly; this is what lets Cancel
		/// discard every change.
		/// </summary>
		private GeneralProperty general = new GeneralProperty();
		private AdvancedProperty advanced = new AdvancedProperty();
		private FontColorProperty fontColor = new FontColorProperty();

		public SettingsDialog()
		{
			InitializeComponent();
			// s refers to the shared settings object; the constructor only reads from it.
			UserApplicationSettings s = NyxMain.UASett;
			general.Language = s.Language;
			general.DefaultProfile = s.DefaultProfile;
			general.HistorySaveQueries = s.HistorySaveQueries;
			general.HistorySaveQueryLimit = s.HistorySaveQueryLimit;
			general.SqlDefaultQryLimit = s.SqlDefaultQryLimit;
			general.ShowSystrayIcon = s.ShowSystrayIcon;
			general.FadeWindows = s.FadeWindows;
			general.FadeWindowDelay = s.FadeWindowDelay;
			general.AutoCheckUpdate = s.AutoCheckUpdate;
			general.AutoCheckDelay = s.AutoCheckDelay;
			advanced.SaveScopeHistory = s.SaveScopeHistory;
			advanced.SaveScopeProfiles = s.SaveScopeProfiles;
			advanced.SaveScopeRuntime = s.SaveScopeRuntime;
			advanced.SaveScopeBookmarks = s.SaveScopeBookmarks;
			advanced.SaveScopeHotKeys = s.SaveScopeHotKeys;
			advanced.InitLongFetchSize = s.InitLongFetchSize;
			advanced.ConnectionTimeout = s.ConnectionTimeout;
			advanced.AutoPrefetchDbs = s.AutoPrefetchDbs;
			advanced.EnableAutoCompletition = s.EnableAutoCompletition;
			advanced.AutoCompletitionUseWords = s.AutoCompletitionUseWords;
			advanced.AutoCompletitionUseTables = s.AutoCompletitionUseTables;
			advanced.AutoCompletitionUseViews = s.AutoCompletitionUseViews;
			advanced.AutoCompletitionUseProcedures = s.AutoCompletitionUseProcedures;
			advanced.SqlBuilderPrefetchTables = s.SqlBuilderPrefetchTables;
			advanced.SqlBuilderPrefetchViews = s.SqlBuilderPrefetchViews;
			advanced.SqlBuilderPrefetchProcedures = s.SqlBuilderPrefetchProcedures;
			Font f;
			// GuiHelper.GetFont turns each stored font string into the Font the grid edits.
			// StoreSettings writes it back through FontToString.
			GuiHelper.GetFont(s.DataGridFont, out f);
			fontColor.DataGrid = f;
			GuiHelper.GetFont(s.SqlEditFieldFont, out f);
			fontColor.SqlEditField = f;
			GuiHelper.GetFont(s.SqlHistoryFont, out f);
			fontColor.SqlHistory = f;
			GuiHelper.GetFont(s.SqlLoggingFont, out f);
			fontColor.SqlLogging = f;
			// FromArgb rebuilds the colour from its stored integer. For example,
			// Color.Black.ToArgb() is -16777216 (0xFF000000), which comes back as opaque black.
			fontColor.ForeColor = Color.FromArgb(s.DataGridForeColor);
			fontColor.BackColor = Color.FromArgb(s.DataGridBackColor);
			fontColor.AlternateForeColor = Color.FromArgb(s.DataGridAltForeColor);
			fontColor.AlternateBackColor = Color.FromArgb(s.DataGridAltBackColor);
			fontColor.SelectedForeColor = Color.FromArgb(s.DataGridSelForeColor);
			fontColor.SelectedBackColor = Color.FromArgb(s.DataGridSelBackColor);
			// The objects are filled before they are handed to the grids, so the grids show the
			// loaded values from the start.
			_pgGeneral.SelectedObject = general;
			_pgAdvanced.SelectedObject = advanced;
			_pgFontColor.SelectedObject = fontColor;
		}

		/// <summary>
		/// Writes the pages back into NyxMain.UASett.
		/// </summary>
		public void StoreSettings()
		{
			// This writes into the same shared instance, so anything reading NyxMain.UASett sees
			// the new values at once. Nothing here writes the settings file.
			UserApplicationSettings s = NyxMain.UASett;
			s.Language = general.Language;
			s.DefaultProfile = general.DefaultProfile;
			s.HistorySaveQueries = general.HistorySaveQueries;
			s.HistorySaveQueryLimit = general.HistorySaveQueryLimit;
			s.SqlDefaultQryLimit = general.SqlDefaultQryLimit;
			s.ShowSystrayIcon = general.ShowSystrayIcon;
			s.FadeWindows = general.FadeWindows;
			s.FadeWindowDelay = general.FadeWindowDelay;
			s.AutoCheckUpdate = general.AutoCheckUpdate;
			s.AutoCheckDelay = general.AutoCheckDelay;
			s.SaveScopeHistory = advanced.SaveScopeHistory;
			s.SaveScopeProfiles = advanced.SaveScopeProfiles;
			s.SaveScopeRuntime = advanced.SaveScopeRuntime;
			s.SaveScopeBookmarks = advanced.SaveScopeBookmarks;
			s.SaveScopeHotKeys = advanced.SaveScopeHotKeys;
			s.InitLongFetchSize = advanced.InitLongFetchSize;
			s.ConnectionTimeout = advanced.ConnectionTimeout;
			s.AutoPrefetchDbs = advanced.AutoPrefetchDbs;
			s.EnableAutoCompletition = advanced.EnableAutoCompletition;
			s.AutoCompletitionUseWords = advanced.AutoCompletitionUseWords;
			s.AutoCompletitionUseTables = advanced.AutoCompletitionUseTables;
			s.AutoCompletitionUseViews = advanced.AutoCompletitionUseViews;
			s.AutoCompletitionUseProcedures = advanced.AutoCompletitionUseProcedures;
			s.SqlBuilderPrefetchTables = advanced.SqlBuilderPrefetchTables;
			s.SqlBuilderPrefetchViews = advanced.SqlBuilderPrefetchViews;
			s.SqlBuilderPrefetchProcedures = advanced.SqlBuilderPrefetchProcedures;
			// Fonts are stored as strings so the XML settings file can hold them.
			s.DataGridFont = FontToString(fontColor.DataGrid);
			s.SqlEditFieldFont = FontToString(fontColor.SqlEditField);
			s.SqlHistoryFont = FontToString(fontColor.SqlHistory);
			s.SqlLoggingFont = FontToString(fontColor.SqlLogging);
			// ToArgb is the inverse of the FromArgb calls in the constructor, so an unchanged
			// colour is stored as the same integer.
			s.DataGridForeColor = fontColor.ForeColor.ToArgb();
			s.DataGridBackColor = fontColor.BackColor.ToArgb();
			s.DataGridAltForeColor = fontColor.AlternateForeColor.ToArgb();
			s.DataGridAltBackColor = fontColor.AlternateBackColor.ToArgb();
			s.DataGridSelForeColor = fontColor.SelectedForeColor.ToArgb();
			s.DataGridSelBackColor = fontColor.SelectedBackColor.ToArgb();
		}

		/// <summary>
		/// The "name;size;style" form that GuiHelper.GetFont reads.
		/// </summary>
		private static string FontToString(Font f)
		{
			// Verdana at 8.25 points, regular, gives "Verdana;8.25;Regular". Combined styles print
			// as the enum's list form, such as "Bold, Italic".
			return string.Format("{0};{1};{2}", f.Name, f.Size, f.Style);
		}

		public static DialogResult ShowSettings()
		{
			using (SettingsDialog frm = new SettingsDialog())
			{
				// OK and Cancel carry DialogResult values, so either button, or Enter and Esc
				// through AcceptButton and CancelButton, closes the dialog without a click
				// handler.
				DialogResult dRes = frm.ShowDialog();
				if (dRes == DialogResult.OK)
					frm.StoreSettings();
				return dRes;
			}
		}

		/// <summary>
		/// Builds one tab page per grid, in the order General, Advanced, Fonts and colours, with
		/// the OK and Cancel buttons in a panel along the bottom.
		/// </summary>
		private void InitializeComponent()
		{
			this._tcSettings = new TabControl();
			this._pgGeneral = new PropertyGrid();
			this._pgAdvanced = new PropertyGrid();
			this._pgFontColor = new PropertyGrid();
			this._btOk = new Button();
			this._btCancel = new Button();
			Panel buttons = new Panel() { Dock = DockStyle.Bottom, Height = 36 };
			string[] pages = { "General", "Advanced", "Fonts and colours" };
			PropertyGrid[] grids = { this._pgGeneral, this._pgAdvanced, this._pgFontColor };
			for (int i = 0; i < pages.Length; i++)
			{
				TabPage tp = new TabPage(pages[i]);
				grids[i].Dock = DockStyle.Fill;
				tp.Controls.Add(grids[i]);
				this._tcSettings.TabPages.Add(tp);
			}
			this._tcSettings.Dock = DockStyle.Fill;
			this._tcSettings.Name = "_tcSettings";
			this._btOk.Name = "_btOk";
			this._btOk.Text = GuiHelper.GetResourceMsg("Ok");
			this._btOk.DialogResult = DialogResult.OK;
			this._btOk.Location = new Point(230, 6);
			this._btCancel.Name = "_btCancel";
			this._btCancel.Text = GuiHelper.GetResourceMsg("Cancel");
			this._btCancel.DialogResult = DialogResult.Cancel;
			this._btCancel.Location = new Point(315, 6);
			buttons.Controls.Add(this._btOk);
			buttons.Controls.Add(this._btCancel);
			this.Controls.Add(this._tcSettings);
			this.Controls.Add(buttons);
			this.AcceptButton = this._btOk;
			this.CancelButton = this._btCancel;
			this.ClientSize = new Size(400, 460);
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "SettingsDialog";
			this.Text = "Settings";
		}
	}
}
