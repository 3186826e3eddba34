using System.Drawing;
using System.Windows.Forms;

namespace Nyx
{
	public partial class NyxMain
	{
		private MenuStrip _msMain;
		private ToolStripMenuItem _msFile;
		private ToolStripMenuItem _msSettings;
		private ToolStripMenuItem _msExit;
		private ToolStripMenuItem _msProfiles;
		private ToolStripMenuItem _msDatabase;
		private ToolStrip _tsMain;
		private ToolStripComboBox _tscbProfiles;
		private ToolStripButton _tsbConnect;
		private ToolStripButton _tsbDisconnect;
		private ToolStripComboBox _tscbDatabases;
		private TabControl _tcMain;
		private TabPage _tpQuery;
		private SplitContainer _scQuery;
		private ToolStrip _tsBookmarks;
		private ToolStripButton _tsbBmAdd;
		private ToolStripButton _tsbBmNewCat;
		private ToolStripButton _tsbBmEditCat;
		private ToolStripButton _tsbBmDelete;
		private TreeView _tvBookmarks;
		private SplitContainer _scEditor;
		private ToolStrip _tsQuery;
		private ToolStripButton _tsbExecute;
		private ToolStripLabel _tslLimit;
		private ToolStripComboBox _tscbLimit;
		private ToolStripButton _tsbCommit;
		private ToolStripButton _tsbExportGrid;
		private ToolStripButton _tsbExportSelClip;
		private ToolStripButton _tsbExportSelFile;
		private TextBox _tbSql;
		private DataGridView _dgvResult;
		private StatusStrip _ssMain;
		private ToolStripStatusLabel _sslProfile;
		private ToolStripStatusLabel _sslDBName;
		private ToolStripStatusLabel _sslDBVersion;
		private ToolStripStatusLabel _sslInfo;

		private void InitializeComponent()
		{
			this._msMain = new MenuStrip();
			this._msFile = new ToolStripMenuItem();
			this._msSettings = new ToolStripMenuItem();
			this._msExit = new ToolStripMenuItem();
			this._msProfiles = new ToolStripMenuItem();
			this._msDatabase = new ToolStripMenuItem();
			this._tsMain = new ToolStrip();
			this._tscbProfiles = new ToolStripComboBox();
			this._tsbConnect = new ToolStripButton();
			this._tsbDisconnect = new ToolStripButton();
			this._tscbDatabases = new ToolStripComboBox();
			this._tcMain = new TabControl();
			this._tpQuery = new TabPage();
			this._scQuery = new SplitContainer();
			this._tsBookmarks = new ToolStrip();
			this._tsbBmAdd = new ToolStripButton();
			this._tsbBmNewCat = new ToolStripButton();
			this._tsbBmEditCat = new ToolStripButton();
			this._tsbBmDelete = new ToolStripButton();
			this._tvBookmarks = new TreeView();
			this._scEditor = new SplitContainer();
			this._tsQuery = new ToolStrip();
			this._tsbExecute = new ToolStripButton();
			this._tslLimit = new ToolStripLabel();
			this._tscbLimit = new ToolStripComboBox();
			this._tsbCommit = new ToolStripButton();
			this._tsbExportGrid = new ToolStripButton();
			this._tsbExportSelClip = new ToolStripButton();
			this._tsbExportSelFile = new ToolStripButton();
			this._tbSql = new TextBox();
			this._dgvResult = new DataGridView();
			this._ssMain = new StatusStrip();
			this._sslProfile = new ToolStripStatusLabel();
			this._sslDBName = new ToolStripStatusLabel();
			this._sslDBVersion = new ToolStripStatusLabel();
			this._sslInfo = new ToolStripStatusLabel();
			this._scQuery.Panel1.SuspendLayout();
			this._scQuery.Panel2.SuspendLayout();
			this._scQuery.SuspendLayout();
			this._scEditor.Panel1.SuspendLayout();
			this._scEditor.Panel2.SuspendLayout();
			this._scEditor.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._dgvResult)).BeginInit();
			this.SuspendLayout();
			// 
			// _msMain
			// 
			this._msMain.Items.AddRange(new ToolStripItem[] { this._msFile, this._msProfiles, this._msDatabase });
			this._msMain.Name = "_msMain";
			this._msFile.DropDownItems.AddRange(new ToolStripItem[] { this._msSettings, this._msExit });
			this._msFile.Name = "_msFile";
			this._msFile.Text = "&File";
			this._msSettings.Name = "_msSettings";
			this._msSettings.Text = "&Settings...";
			this._msSettings.Click += new System.EventHandler(this._msSettings_Click);
			this._msExit.Name = "_msExit";
			this._msExit.Text = "E&xit";
			this._msExit.Click += delegate { this.Close(); };
			this._msProfiles.Name = "_msProfiles";
			this._msProfiles.Text = "&Profiles...";
			this._msProfiles.Click += new System.EventHandler(this._msProfiles_Click);
			this._msDatabase.Name = "_msDatabase";
			this._msDatabase.Text = "&Database";
			// 
			// _tsMain
			// 
			this._tsMain.Items.AddRange(new ToolStripItem[] { this._tscbProfiles, this._tsbConnect, this._tsbDisconnect, this._tscbDatabases });
			this._tsMain.Name = "_tsMain";
			this._tscbProfiles.Name = "_tscbProfiles";
			this._tscbProfiles.DropDownStyle = ComboBoxStyle.DropDownList;
			this._tscbProfiles.Size = new Size(160, 25);
			this._tsbConnect.Name = "_tsbConnect";
			this._tsbConnect.Text = "Connect";
			this._tsbConnect.Click += new System.EventHandler(this._tsbConnect_Click);
			this._tsbDisconnect.Name = "_tsbDisconnect";
			this._tsbDisconnect.Text = "Disconnect";
			this._tsbDisconnect.Enabled = false;
			this._tsbDisconnect.Click += new System.EventHandler(this._tsbDisconnect_Click);
			this._tscbDatabases.Name = "_tscbDatabases";
			this._tscbDatabases.DropDownStyle = ComboBoxStyle.DropDownList;
			this._tscbDatabases.Size = new Size(160, 25);
			this._tscbDatabases.Visible = false;
			this._tscbDatabases.SelectedIndexChanged += new System.EventHandler(this._tscbDatabases_SelectedIndexChanged);
			// 
			// _tcMain
			// 
			this._tcMain.Controls.Add(this._tpQuery);
			this._tcMain.Dock = DockStyle.Fill;
			this._tcMain.Size = new Size(900, 526);
			this._tcMain.Name = "_tcMain";
			this._tpQuery.Controls.Add(this._scQuery);
			this._tpQuery.Name = "_tpQuery";
			this._tpQuery.Text = "Query";
			// 
			// _scQuery: bookmarks left, editor and result right
			// 
			this._scQuery.Dock = DockStyle.Fill;
			this._scQuery.Size = new Size(892, 500);
			this._scQuery.Name = "_scQuery";
			this._scQuery.FixedPanel = FixedPanel.Panel1;
			this._scQuery.Panel1.Controls.Add(this._tvBookmarks);
			this._scQuery.Panel1.Controls.Add(this._tsBookmarks);
			this._scQuery.Panel2.Controls.Add(this._scEditor);
			this._tsBookmarks.Items.AddRange(new ToolStripItem[] { this._tsbBmAdd, this._tsbBmNewCat, this._tsbBmEditCat, this._tsbBmDelete });
			this._tsBookmarks.Name = "_tsBookmarks";
			this._tsbBmAdd.Name = "_tsbBmAdd";
			this._tsbBmAdd.Text = "Add";
			this._tsbBmAdd.ToolTipText = "Keep the editor's SQL as a bookmark";
			this._tsbBmAdd.Click += new System.EventHandler(this._tsbBmAdd_Click);
			this._tsbBmNewCat.Name = "_tsbBmNewCat";
			this._tsbBmNewCat.Text = "New category";
			this._tsbBmNewCat.Click += new System.EventHandler(this._tsbBmNewCat_Click);
			this._tsbBmEditCat.Name = "_tsbBmEditCat";
			this._tsbBmEditCat.Text = "Edit";
			this._tsbBmEditCat.Click += new System.EventHandler(this._tsbBmEditCat_Click);
			this._tsbBmDelete.Name = "_tsbBmDelete";
			this._tsbBmDelete.Text = "Delete";
			this._tsbBmDelete.Click += new System.EventHandler(this._tsbBmDelete_Click);
			this._tvBookmarks.Dock = DockStyle.Fill;
			this._tvBookmarks.Name = "_tvBookmarks";
			this._tvBookmarks.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this._tvBookmarks_NodeMouseDoubleClick);
			// 
			// _scEditor: editor above, result grid below
			// 
			this._scEditor.Dock = DockStyle.Fill;
			this._scEditor.Size = new Size(708, 500);
			this._scEditor.Name = "_scEditor";
			this._scEditor.Orientation = Orientation.Horizontal;
			this._scEditor.FixedPanel = FixedPanel.Panel1;
			this._scEditor.Panel1.Controls.Add(this._tbSql);
			this._scEditor.Panel1.Controls.Add(this._tsQuery);
			this._scEditor.Panel2.Controls.Add(this._dgvResult);
			this._tsQuery.Items.AddRange(new ToolStripItem[] { this._tsbExecute, this._tslLimit, this._tscbLimit, new ToolStripSeparator(),
				this._tsbCommit, this._tsbExportGrid, this._tsbExportSelClip, this._tsbExportSelFile });
			this._tsQuery.Name = "_tsQuery";
			this._tsbExecute.Name = "_tsbExecute";
			this._tsbExecute.Text = "Execute";
			this._tsbExecute.Enabled = false;
			this._tsbExecute.Click += new System.EventHandler(this._tsbExecute_Click);
			this._tslLimit.Name = "_tslLimit";
			this._tslLimit.Text = "Limit";
			this._tscbLimit.Name = "_tscbLimit";
			this._tscbLimit.Items.AddRange(new object[] { "0", "50", "100", "500", "1000" });
			this._tscbLimit.Size = new Size(70, 25);
			this._tsbCommit.Name = "_tsbCommit";
			this._tsbCommit.Text = "Write back";
			this._tsbCommit.Click += new System.EventHandler(this._tsbCommit_Click);
			this._tsbExportGrid.Name = "_tsbExportGrid";
			this._tsbExportGrid.Text = "Export";
			this._tsbExportGrid.Click += new System.EventHandler(this._tsbExportGrid_Click);
			this._tsbExportSelClip.Name = "_tsbExportSelClip";
			this._tsbExportSelClip.Text = "Selection to clipboard";
			this._tsbExportSelClip.Click += new System.EventHandler(this._tsbExportSelClip_Click);
			this._tsbExportSelFile.Name = "_tsbExportSelFile";
			this._tsbExportSelFile.Text = "Selection to file";
			this._tsbExportSelFile.Click += new System.EventHandler(this._tsbExportSelFile_Click);
			this._tbSql.Dock = DockStyle.Fill;
			this._tbSql.Multiline = true;
			this._tbSql.ScrollBars = ScrollBars.Both;
			this._tbSql.Name = "_tbSql";
			this._dgvResult.Dock = DockStyle.Fill;
			this._dgvResult.Name = "_dgvResult";
			this._dgvResult.AllowUserToAddRows = false;
			// 
			// _ssMain
			// 
			this._ssMain.Items.AddRange(new ToolStripItem[] { this._sslProfile, this._sslDBName, this._sslDBVersion, this._sslInfo });
			this._ssMain.Name = "_ssMain";
			this._sslProfile.Name = "_sslProfile";
			this._sslDBName.Name = "_sslDBName";
			this._sslDBVersion.Name = "_sslDBVersion";
			this._sslInfo.Name = "_sslInfo";
			this._sslInfo.Spring = true;
			this._sslInfo.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// NyxMain
			// 
			this.ClientSize = new Size(900, 600);
			this.Controls.Add(this._tcMain);
			this.Controls.Add(this._tsMain);
			this.Controls.Add(this._msMain);
			this.Controls.Add(this._ssMain);
			this.MainMenuStrip = this._msMain;
			this.Name = "NyxMain";
			this.Text = "Nyx";
			this.Shown += new System.EventHandler(this.NyxMain_Shown);
			this.FormClosing += new FormClosingEventHandler(this.NyxMain_FormClosing);
			this._scQuery.Panel1.ResumeLayout(false);
			this._scQuery.Panel1.PerformLayout();
			this._scQuery.Panel2.ResumeLayout(false);
			this._scQuery.ResumeLayout(false);
			this._scEditor.Panel1.ResumeLayout(false);
			this._scEditor.Panel1.PerformLayout();
			this._scEditor.Panel2.ResumeLayout(false);
			this._scEditor.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._dgvResult)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
