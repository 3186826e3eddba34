/*
 * Lists the profiles kept in NyxMain.HTProfiles, loads the chosen one into the fields, and saves
 * or deletes profiles there. Each change writes the whole table at once through
 * NyxMain.SaveProfiles. The list box text is the Hashtable key, so the list and the table stay
 * matched by profile name.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Nyx.AppDialogs;
using Nyx.Classes;
using NyxSettings;

namespace Nyx
{
	/// <summary>
	/// Creates, edits and deletes the connection profiles of NyxMain.HTProfiles and saves them.
	/// </summary>
	public class ProfileDialog : Form
	{
		private ListBox _lbProfiles;
		private TextBox _tbName;
		private ComboBox _cbDBType;
		private TextBox _tbTarget;
		private TextBox _tbDB;
		private TextBox _tbUser;
		private TextBox _tbPasw;
		private ComboBox _cbDriver;
		private TextBox _tbAddString;
		private NumericUpDown _nudLongFetch;
		private Button _btNew;
		private Button _btSave;
		private Button _btDelete;
		private Button _btClose;

		public ProfileDialog()
		{
			InitializeComponent();
			FillList();
		}

		public static void ShowProfiles()
		{
			using (ProfileDialog frm = new ProfileDialog())
				frm.ShowDialog();
		}

		private void FillList()
		{
			_lbProfiles.Items.Clear();
			// The Hashtable has no order, so the names are copied and sorted before they are
			// shown.
			ArrayList names = new ArrayList(NyxMain.HTProfiles.Keys);
			names.Sort();
			_lbProfiles.Items.AddRange(names.ToArray());
		}

		private void _lbProfiles_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The Hashtable gives null for a missing key, so a cleared selection (empty text) ends
			// here. Save never stores an empty name.
			ProfileSettings prf = NyxMain.HTProfiles[_lbProfiles.Text] as ProfileSettings;
			if (prf == null)
				return;
			_tbName.Text = prf.ProfileName;
			_cbDBType.SelectedItem = prf.ProfileDBType;
			_tbTarget.Text = prf.ProfileTarget;
			_tbDB.Text = prf.ProfileDB;
			_tbUser.Text = prf.ProfileUser;
			// An empty stored password stays empty instead of being passed to DecryptPasw.
			_tbPasw.Text = prf.ProfilePasw.Length > 0 ? NyxCrypt.DecryptPasw(prf.ProfilePasw) : String.Empty;
			_cbDriver.Text = prf.ProfileParam1;
			_tbAddString.Text = prf.ProfileAddString;
			_nudLongFetch.Value = prf.InitLongFetchSize;
		}

		private void _btNew_Click(object sender, EventArgs e)
		{
			// Clearing the selection matters: with no selected index, the next Save adds a profile
			// instead of replacing one.
			_lbProfiles.ClearSelected();
			foreach (Control c in new Control[] { _tbName, _tbTarget, _tbDB, _tbUser, _tbPasw, _cbDriver, _tbAddString })
				c.Text = String.Empty;
			_cbDBType.SelectedIndex = 0;
			// -1 matches the unset value of ProfileSettings.InitLongFetchSize and the control's
			// Minimum.
			_nudLongFetch.Value = -1;
		}

		/// <summary>
		/// Stores the fields under the profile's name, the password encrypted, and saves the file;
		/// a renamed profile replaces the one chosen in the list.
		/// </summary>
		private void _btSave_Click(object sender, EventArgs e)
		{
			if (_tbName.Text.Length == 0)
			{
				MessageHandler.ShowDialog(GuiHelper.GetResourceMsg("Profile_NameInvalid"), MessageHandler.EnumMsgType.Warning);
				return;
			}
			// The old key is removed first, so renaming "A" to "B" leaves only "B". A name that
			// already exists is overwritten.
			if (_lbProfiles.SelectedIndex >= 0)
				NyxMain.HTProfiles.Remove(_lbProfiles.Text);
			ProfileSettings prf = new ProfileSettings();
			prf.ProfileName = _tbName.Text;
			// The combo box holds the DBType values themselves, so the cast unboxes the chosen
			// one.
			prf.ProfileDBType = (DBType)_cbDBType.SelectedItem;
			prf.ProfileTarget = _tbTarget.Text;
			prf.ProfileDB = _tbDB.Text;
			prf.ProfileUser = _tbUser.Text;
			prf.ProfilePasw = NyxCrypt.EncryptPasw(_tbPasw.Text);
			prf.ProfileParam1 = _cbDriver.Text;
			prf.ProfileAddString = _tbAddString.Text;
			prf.InitLongFetchSize = (int)_nudLongFetch.Value;
			NyxMain.HTProfiles[prf.ProfileName] = prf;
			NyxMain.SaveProfiles();
			FillList();
			// Reselecting fires SelectedIndexChanged, which reloads the fields from the stored
			// profile.
			_lbProfiles.SelectedItem = prf.ProfileName;
		}

		private void _btDelete_Click(object sender, EventArgs e)
		{
			if (_lbProfiles.SelectedIndex < 0 || MessageBox.Show(GuiHelper.GetResourceMsg("Profile_DeleteProfile", _lbProfiles.Text),
				"Nyx", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;
			NyxMain.HTProfiles.Remove(_lbProfiles.Text);
			NyxMain.SaveProfiles();
			FillList();
			// Resets the fields to a blank profile, since the deleted one no longer exists.
			_btNew_Click(sender, e);
		}

		private void InitializeComponent()
		{
			this._lbProfiles = new ListBox();
			this._tbName = new TextBox();
			this._cbDBType = new ComboBox();
			this._tbTarget = new TextBox();
			this._tbDB = new TextBox();
			this._tbUser = new TextBox();
			this._tbPasw = new TextBox();
			this._cbDriver = new ComboBox();
			this._tbAddString = new TextBox();
			this._nudLongFetch = new NumericUpDown();
			this._btNew = new Button();
			this._btSave = new Button();
			this._btDelete = new Button();
			this._btClose = new Button();
			this._lbProfiles.Dock = DockStyle.Left;
			this._lbProfiles.Name = "_lbProfiles";
			this._lbProfiles.Width = 150;
			this._lbProfiles.SelectedIndexChanged += new EventHandler(this._lbProfiles_SelectedIndexChanged);
			this._cbDBType.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (DBType t in Enum.GetValues(typeof(DBType)))
				this._cbDBType.Items.Add(t);
			this._cbDBType.SelectedIndex = 0;
			this._tbPasw.UseSystemPasswordChar = true;
			this._cbDriver.Items.AddRange(new object[] { "IBM DB2 ODBC DRIVER", "Microsoft Access Driver (*.mdb)", "Client Access ODBC Driver (32-bit)" });
			this._nudLongFetch.Minimum = -1;
			this._nudLongFetch.Maximum = 1000000;
			this._nudLongFetch.Value = -1;
			TableLayoutPanel tlp = new TableLayoutPanel() { Dock = DockStyle.Fill, ColumnCount = 2 };
			string[] labels = { "Name", "Engine", "Host / data source", "Database", "User", "Password", "ODBC driver",
				"Extra connection keywords", "Oracle long fetch size (-1: setting)" };
			Control[] ctrls = { this._tbName, this._cbDBType, this._tbTarget, this._tbDB, this._tbUser, this._tbPasw,
				this._cbDriver, this._tbAddString, this._nudLongFetch };
			string[] names = { "_tbName", "_cbDBType", "_tbTarget", "_tbDB", "_tbUser", "_tbPasw", "_cbDriver", "_tbAddString", "_nudLongFetch" };
			for (int i = 0; i < ctrls.Length; i++)
			{
				ctrls[i].Name = names[i];
				ctrls[i].Width = 220;
				tlp.Controls.Add(new Label() { Text = labels[i], AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
				tlp.Controls.Add(ctrls[i], 1, i);
			}
			FlowLayoutPanel buttons = new FlowLayoutPanel() { Dock = DockStyle.Bottom, Height = 34 };
			Button[] bts = { this._btNew, this._btSave, this._btDelete, this._btClose };
			string[] btTexts = { "New", "Save", "Delete", "Close" };
			string[] btNames = { "_btNew", "_btSave", "_btDelete", "_btClose" };
			for (int i = 0; i < bts.Length; i++)
			{
				bts[i].Name = btNames[i];
				bts[i].Text = btTexts[i];
				buttons.Controls.Add(bts[i]);
			}
			this._btNew.Click += new EventHandler(this._btNew_Click);
			this._btSave.Click += new EventHandler(this._btSave_Click);
			this._btDelete.Click += new EventHandler(this._btDelete_Click);
			this._btClose.DialogResult = DialogResult.Cancel;
			this.Controls.Add(tlp);
			this.Controls.Add(this._lbProfiles);
			this.Controls.Add(buttons);
			this.CancelButton = this._btClose;
			this.ClientSize = new Size(640, 340);
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "ProfileDialog";
			this.Text = "Profiles";
		}
	}
}
