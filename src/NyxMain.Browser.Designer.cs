using System.Drawing;
using System.Windows.Forms;
using Nyx.Classes;

namespace Nyx
{
	public partial class NyxMain
	{
		private ToolStripMenuItem _msTableStat;
		private ToolStripMenuItem _msOrclInit;
		private TabPage _tpBrowser;
		private ToolStrip _tsBrowser;
		private ToolStripComboBox _tscbObjType;
		private ToolStripButton _tsbAllScope;
		private ToolStripButton _tsbRefresh;
		private TextBox _tbFilter;
		private ToolStripButton _tsbCheckAll;
		private ToolStripButton _tsbCheckNone;
		private ToolStripButton _tsbCheckInvert;
		private ToolStripDropDownButton _tsddbActions;
		private ToolStripMenuItem _tsmiOrclOpt;
		private SplitContainer _scBrowser;
		private ListView _lvObjects;
		private TabControl _tcBrowserDet;
		private TabPage _tpDesc;
		private SplitContainer _scDesc;
		private ListView _lvTableDesc;
		private ListView _lvIndexes;
		private ListView _lvIndexDesc;
		private TabPage _tpDetails;
		private SplitContainer _scDetails;
		private ListView _lvDetails;
		private TextBox _tbCreateStm;
		private TabPage _tpPreview;
		private SplitContainer _scPreview;
		private TextBox _tbPrvFilter;
		private ListView _lvPrvObjects;
		private ListBox _lbPrvColumns;
		private ToolStrip _tsPreview;
		private ToolStripButton _tsbPrvFirst;
		private ToolStripButton _tsbPrvPrev;
		private ToolStripButton _tsbPrvNext;
		private ToolStripButton _tsbPrvLast;
		private ToolStripComboBox _tscbPrvRows;
		private ToolStripLabel _tslPrvInfo;
		private TextBox _tbPrvWhere;
		private ToolStripButton _tsbPrvFilter;
		private ToolStripButton _tsbPrvCommit;
		private DataGridView _dgvPreview;
		private Splitter _splSqlBldr;
		private TreeView _tvSqlBldr;

		private void InitializeBrowser()
		{
			this._msTableStat = new ToolStripMenuItem();
			this._msOrclInit = new ToolStripMenuItem();
			this._tpBrowser = new TabPage();
			this._tsBrowser = new ToolStrip();
			this._tscbObjType = new ToolStripComboBox();
			this._tsbAllScope = new ToolStripButton();
			this._tsbRefresh = new ToolStripButton();
			this._tbFilter = new TextBox();
			this._tsbCheckAll = new ToolStripButton();
			this._tsbCheckNone = new ToolStripButton();
			this._tsbCheckInvert = new ToolStripButton();
			this._tsddbActions = new ToolStripDropDownButton();
			this._tsmiOrclOpt = new ToolStripMenuItem();
			this._scBrowser = new SplitContainer();
			this._lvObjects = new ListView();
			this._tcBrowserDet = new TabControl();
			this._tpDesc = new TabPage();
			this._scDesc = new SplitContainer();
			this._lvTableDesc = new ListView();
			this._lvIndexes = new ListView();
			this._lvIndexDesc = new ListView();
			this._tpDetails = new TabPage();
			this._scDetails = new SplitContainer();
			this._lvDetails = new ListView();
			this._tbCreateStm = new TextBox();
			this._tpPreview = new TabPage();
			this._scPreview = new SplitContainer();
			this._tbPrvFilter = new TextBox();
			this._lvPrvObjects = new ListView();
			this._lbPrvColumns = new ListBox();
			this._tsPreview = new ToolStrip();
			this._tsbPrvFirst = new ToolStripButton();
			this._tsbPrvPrev = new ToolStripButton();
			this._tsbPrvNext = new ToolStripButton();
			this._tsbPrvLast = new ToolStripButton();
			this._tscbPrvRows = new ToolStripComboBox();
			this._tslPrvInfo = new ToolStripLabel();
			this._tbPrvWhere = new TextBox();
			this._tsbPrvFilter = new ToolStripButton();
			this._tsbPrvCommit = new ToolStripButton();
			this._dgvPreview = new DataGridView();
			this._splSqlBldr = new Splitter();
			this._tvSqlBldr = new TreeView();
			((System.ComponentModel.ISupportInitialize)(this._dgvPreview)).BeginInit();
			// 
			// _msDatabase
			// 
			this._msDatabase.DropDownItems.AddRange(new ToolStripItem[] { this._msTableStat, this._msOrclInit });
			this._msTableStat.Name = "_msTableStat";
			this._msTableStat.Text = "&Table statistics...";
			this._msTableStat.Enabled = false;
			this._msTableStat.Click += delegate { new GeneralDB.TableStatistics().Show(); };
			this._msOrclInit.Name = "_msOrclInit";
			this._msOrclInit.Text = "&Oracle init parameters...";
			this._msOrclInit.Enabled = false;
			this._msOrclInit.Click += delegate { new NyxOrcl.OrclInitInfo().Show(); };
			// 
			// _tcMain
			// 
			this._tcMain.Controls.Add(this._tpBrowser);
			this._tcMain.Controls.Add(this._tpPreview);
			this._tcMain.SelectedIndexChanged += new System.EventHandler(this._tcMain_SelectedIndexChanged);
			// 
			// _tpBrowser: the toolbar above, objects left, their description or details right
			// 
			this._tpBrowser.Controls.Add(this._scBrowser);
			this._tpBrowser.Controls.Add(this._tsBrowser);
			this._tpBrowser.Name = "_tpBrowser";
			this._tpBrowser.Text = "Browser";
			this._tsBrowser.Items.AddRange(new ToolStripItem[] { this._tscbObjType, this._tsbAllScope, this._tsbRefresh,
				new ToolStripSeparator(), this._tsbCheckAll, this._tsbCheckNone, this._tsbCheckInvert, new ToolStripSeparator(), this._tsddbActions });
			this._tsBrowser.Name = "_tsBrowser";
			this._tscbObjType.Name = "_tscbObjType";
			this._tscbObjType.DropDownStyle = ComboBoxStyle.DropDownList;
			this._tscbObjType.Items.AddRange(new object[] { "Tables", "Views", "Procedures", "Triggers" });
			this._tscbObjType.SelectedIndex = 0;
			this._tscbObjType.SelectedIndexChanged += delegate { LoadObjects(); };
			this._tsbAllScope.Name = "_tsbAllScope";
			this._tsbAllScope.Text = "All schemas";
			this._tsbAllScope.CheckOnClick = true;
			this._tsbAllScope.Click += delegate { LoadObjects(); };
			this._tsbRefresh.Name = "_tsbRefresh";
			this._tsbRefresh.Text = "Refresh";
			this._tsbRefresh.Click += delegate { LoadObjects(); };
			this._tsbCheckAll.Name = "_tsbCheckAll";
			this._tsbCheckAll.Text = "All";
			this._tsbCheckAll.Tag = GuiHelper.EnumLVSelection.Select;
			this._tsbCheckAll.Click += new System.EventHandler(this._tsbCheck_Click);
			this._tsbCheckNone.Name = "_tsbCheckNone";
			this._tsbCheckNone.Text = "None";
			this._tsbCheckNone.Tag = GuiHelper.EnumLVSelection.Unselect;
			this._tsbCheckNone.Click += new System.EventHandler(this._tsbCheck_Click);
			this._tsbCheckInvert.Name = "_tsbCheckInvert";
			this._tsbCheckInvert.Text = "Invert";
			this._tsbCheckInvert.Tag = GuiHelper.EnumLVSelection.Invert;
			this._tsbCheckInvert.Click += new System.EventHandler(this._tsbCheck_Click);
			this._tsddbActions.Name = "_tsddbActions";
			this._tsddbActions.Text = "Actions";
			this._tsddbActions.DropDownItems.AddRange(new ToolStripItem[] {
				ActionItem("Analyze table", TableAction.TableAnalyze), ActionItem("Check table", TableAction.TableCheck),
				ActionItem("Optimize table", TableAction.TableOptimize), ActionItem("Repair table", TableAction.TableRepair),
				ActionItem("Truncate table", TableAction.TableTruncate), ActionItem("Drop table", TableAction.TableDrop),
				ActionItem("Drop view", TableAction.ViewDrop), new ToolStripSeparator(),
				ActionItem("Drop column", TableAction.FieldDrop), ActionItem("Drop index", TableAction.IndexDrop),
				ActionItem("Rebuild index", TableAction.IndexRebuild), ActionItem("Analyze index", TableAction.IndexAnalyze),
				new ToolStripSeparator(), this._tsmiOrclOpt });
			this._tsmiOrclOpt.Name = "_tsmiOrclOpt";
			this._tsmiOrclOpt.Text = "Oracle: COMPUTE STATISTICS / PURGE";
			this._tsmiOrclOpt.CheckOnClick = true;
			this._tsmiOrclOpt.Enabled = false;
			this._scBrowser.Dock = DockStyle.Fill;
			this._scBrowser.Name = "_scBrowser";
			this._scBrowser.FixedPanel = FixedPanel.Panel1;
			this._scBrowser.Size = new Size(890, 500);
			this._scBrowser.SplitterDistance = 220;
			this._scBrowser.Panel1.Controls.Add(this._lvObjects);
			this._scBrowser.Panel1.Controls.Add(TextRow("Filter", this._tbFilter));
			this._scBrowser.Panel2.Controls.Add(this._tcBrowserDet);
			this._tbFilter.Name = "_tbFilter";
			this._tbFilter.TextChanged += delegate { FilterObjects(); };
			this._lvObjects.Name = "_lvObjects";
			this._lvObjects.CheckBoxes = true;
			this._lvObjects.Columns.Add("Name", 180);
			this._lvObjects.ColumnClick += new ColumnClickEventHandler(this._lvSort_ColumnClick);
			this._lvObjects.SelectedIndexChanged += new System.EventHandler(this._lvObjects_SelectedIndexChanged);
			this._tcBrowserDet.Controls.Add(this._tpDesc);
			this._tcBrowserDet.Controls.Add(this._tpDetails);
			this._tcBrowserDet.Dock = DockStyle.Fill;
			this._tcBrowserDet.Name = "_tcBrowserDet";
			this._tcBrowserDet.Size = new Size(670, 500);
			// 
			// _tpDesc: the table's columns above, its indexes and an index's columns below
			// 
			this._tpDesc.Controls.Add(this._scDesc);
			this._tpDesc.Name = "_tpDesc";
			this._tpDesc.Text = "Description";
			this._scDesc.Dock = DockStyle.Fill;
			this._scDesc.Name = "_scDesc";
			this._scDesc.Size = new Size(660, 470);
			this._scDesc.Orientation = Orientation.Horizontal;
			this._scDesc.SplitterDistance = 250;
			this._scDesc.Panel1.Controls.Add(this._lvTableDesc);
			this._scDesc.Panel2.Controls.Add(this._lvIndexes);
			this._scDesc.Panel2.Controls.Add(this._lvIndexDesc);
			// Every list view shows details, selects whole rows and one at a time.
			foreach (ListView lv in new ListView[] { this._lvObjects, this._lvTableDesc, this._lvIndexes, this._lvIndexDesc, this._lvDetails, this._lvPrvObjects })
			{
				lv.Dock = DockStyle.Fill;
				lv.View = View.Details;
				lv.FullRowSelect = true;
				lv.HideSelection = false;
				lv.MultiSelect = false;
			}
			this._lvTableDesc.Name = "_lvTableDesc";
			this._lvTableDesc.CheckBoxes = true;
			this._lvIndexes.Name = "_lvIndexes";
			this._lvIndexes.CheckBoxes = true;
			this._lvIndexes.SelectedIndexChanged += new System.EventHandler(this._lvIndexes_SelectedIndexChanged);
			this._lvIndexDesc.Name = "_lvIndexDesc";
			this._lvIndexDesc.Dock = DockStyle.Right;
			this._lvIndexDesc.Width = 330;
			// 
			// _tpDetails: a view's, procedure's or trigger's detail pairs above, its create statement below
			// 
			this._tpDetails.Controls.Add(this._scDetails);
			this._tpDetails.Name = "_tpDetails";
			this._tpDetails.Text = "Details";
			this._scDetails.Dock = DockStyle.Fill;
			this._scDetails.Name = "_scDetails";
			this._scDetails.Size = new Size(660, 470);
			this._scDetails.Orientation = Orientation.Horizontal;
			this._scDetails.SplitterDistance = 200;
			this._scDetails.Panel1.Controls.Add(this._lvDetails);
			this._scDetails.Panel2.Controls.Add(this._tbCreateStm);
			this._lvDetails.Name = "_lvDetails";
			this._lvDetails.Columns.Add("Name", 150);
			this._lvDetails.Columns.Add("Value", 400);
			this._lvDetails.ColumnClick += new ColumnClickEventHandler(this._lvSort_ColumnClick);
			this._tbCreateStm.Dock = DockStyle.Fill;
			this._tbCreateStm.Multiline = true;
			this._tbCreateStm.ReadOnly = true;
			this._tbCreateStm.ScrollBars = ScrollBars.Both;
			this._tbCreateStm.Name = "_tbCreateStm";
			// 
			// _tpPreview: tables and views with their columns left, the page of rows right
			// 
			this._tpPreview.Controls.Add(this._scPreview);
			this._tpPreview.Name = "_tpPreview";
			this._tpPreview.Text = "Preview";
			this._scPreview.Dock = DockStyle.Fill;
			this._scPreview.Name = "_scPreview";
			this._scPreview.FixedPanel = FixedPanel.Panel1;
			this._scPreview.Size = new Size(890, 500);
			this._scPreview.SplitterDistance = 220;
			this._scPreview.Panel1.Controls.Add(this._lvPrvObjects);
			this._scPreview.Panel1.Controls.Add(this._lbPrvColumns);
			this._scPreview.Panel1.Controls.Add(TextRow("Filter", this._tbPrvFilter));
			this._scPreview.Panel2.Controls.Add(this._dgvPreview);
			this._scPreview.Panel2.Controls.Add(TextRow("WHERE", this._tbPrvWhere));
			this._scPreview.Panel2.Controls.Add(this._tsPreview);
			this._tbPrvFilter.Name = "_tbPrvFilter";
			this._tbPrvFilter.TextChanged += delegate { FilterPrvObjects(); };
			this._lvPrvObjects.Name = "_lvPrvObjects";
			this._lvPrvObjects.Columns.Add("Name", 120);
			this._lvPrvObjects.Columns.Add("Type", 60);
			this._lvPrvObjects.ColumnClick += new ColumnClickEventHandler(this._lvSort_ColumnClick);
			this._lvPrvObjects.SelectedIndexChanged += new System.EventHandler(this._lvPrvObjects_SelectedIndexChanged);
			this._lbPrvColumns.Dock = DockStyle.Bottom;
			this._lbPrvColumns.Height = 150;
			this._lbPrvColumns.Name = "_lbPrvColumns";
			this._tsPreview.Items.AddRange(new ToolStripItem[] { this._tsbPrvFirst, this._tsbPrvPrev, this._tsbPrvNext, this._tsbPrvLast,
				this._tscbPrvRows, this._tslPrvInfo, new ToolStripSeparator(), this._tsbPrvFilter, new ToolStripSeparator(), this._tsbPrvCommit });
			this._tsPreview.Name = "_tsPreview";
			this._tsbPrvFirst.Name = "_tsbPrvFirst";
			this._tsbPrvFirst.Text = "|<";
			this._tsbPrvFirst.Click += new System.EventHandler(this._tsbPrvPage_Click);
			this._tsbPrvPrev.Name = "_tsbPrvPrev";
			this._tsbPrvPrev.Text = "<";
			this._tsbPrvPrev.Click += new System.EventHandler(this._tsbPrvPage_Click);
			this._tsbPrvNext.Name = "_tsbPrvNext";
			this._tsbPrvNext.Text = ">";
			this._tsbPrvNext.Click += new System.EventHandler(this._tsbPrvPage_Click);
			this._tsbPrvLast.Name = "_tsbPrvLast";
			this._tsbPrvLast.Text = ">|";
			this._tsbPrvLast.Click += new System.EventHandler(this._tsbPrvPage_Click);
			this._tscbPrvRows.Name = "_tscbPrvRows";
			this._tscbPrvRows.DropDownStyle = ComboBoxStyle.DropDownList;
			this._tscbPrvRows.Items.AddRange(new object[] { "25", "50", "100", "500" });
			this._tscbPrvRows.SelectedIndex = 1;
			this._tscbPrvRows.Size = new Size(60, 25);
			this._tscbPrvRows.ToolTipText = "Rows per page";
			this._tslPrvInfo.Name = "_tslPrvInfo";
			this._tbPrvWhere.Name = "_tbPrvWhere";
			this._tsbPrvFilter.Name = "_tsbPrvFilter";
			this._tsbPrvFilter.Text = "Filter";
			this._tsbPrvFilter.Click += delegate { PreviewInit(DatabaseAction.PreviewFilter); };
			this._tsbPrvCommit.Name = "_tsbPrvCommit";
			this._tsbPrvCommit.Text = "Write back";
			this._tsbPrvCommit.Click += new System.EventHandler(this._tsbPrvCommit_Click);
			this._dgvPreview.Dock = DockStyle.Fill;
			this._dgvPreview.Name = "_dgvPreview";
			// 
			// _tvSqlBldr: the SQL builder, right of the editor
			// 
			this._scEditor.Panel1.Controls.Add(this._splSqlBldr);
			this._scEditor.Panel1.Controls.Add(this._tvSqlBldr);
			this._splSqlBldr.Dock = DockStyle.Right;
			this._splSqlBldr.Name = "_splSqlBldr";
			this._tvSqlBldr.Dock = DockStyle.Right;
			this._tvSqlBldr.Width = 200;
			this._tvSqlBldr.Name = "_tvSqlBldr";
			this._tvSqlBldr.ShowNodeToolTips = true;
			this._tvSqlBldr.BeforeExpand += new TreeViewCancelEventHandler(this._tvSqlBldr_BeforeExpand);
			this._tvSqlBldr.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this._tvSqlBldr_NodeMouseDoubleClick);
			((System.ComponentModel.ISupportInitialize)(this._dgvPreview)).EndInit();
		}
	}
}
