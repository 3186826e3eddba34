/*
 * Shows a window that lists the Oracle initialization parameters from v$parameter on two tabs, one
 * for default values and one for changed values. On load, the form connects through its DBHelper
 * and runs one query per tab. Each name and value pair goes into that tab's list view and into a
 * matching hashtable, which stays as the full copy of the data. The filter box rebuilds only the
 * visible tab's list from its hashtable. Switching tabs clears the filter and refills the other
 * list, and closing the form disconnects.
 */
namespace Nyx.NyxOrcl
{
    using Nyx.AppDialogs;
    using Nyx.Classes;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    /// <summary>
    /// The orcl init info.
    /// </summary>
    public class OrclInitInfo : Form
    {

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OrclInitInfo"/> class.
        /// </summary>
        public OrclInitInfo()
        {
            this.InitializeComponent();

            // The sorters are attached only after InitializeComponent, because that is where the
            // list views are created; before it, both fields are still null.
            this._lvDefault.ListViewItemSorter = this.lvcsDefault;
            this._lvNonDefault.ListViewItemSorter = this.lvcsNonDefault;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The dispose.
        /// </summary>
        /// <param name="disposing">The disposing.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so the null check is what lets this
            // step run without throwing.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialisiert die Komponente
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OrclInitInfo));
            this._tc = new TabControl();
            this._tpDefault = new TabPage();
            this._lvDefault = new ListView();
            this.lvcDef_Name = new ColumnHeader();
            this.lvcDef_Value = new ColumnHeader();
            this._tpNonDefault = new TabPage();
            this._lvNonDefault = new ListView();
            this.lvcNDef_Name = new ColumnHeader();
            this.lvcNDef_Value = new ColumnHeader();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this._lblFilter = new Label();
            this._btClose = new Button();
            this._tbFilter = new TextBox();
            this._tc.SuspendLayout();
            this._tpDefault.SuspendLayout();
            this._tpNonDefault.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tc
            // 
            this.tableLayoutPanel1.SetColumnSpan(this._tc, 3);
            this._tc.Controls.Add(this._tpDefault);
            this._tc.Controls.Add(this._tpNonDefault);
            resources.ApplyResources(this._tc, "_tc");
            this._tc.Name = "_tc";
            this._tc.SelectedIndex = 0;
            this._tc.SelectedIndexChanged += new EventHandler(this._tc_SelectedIndexChanged);
            // 
            // _tpDefault
            // 
            this._tpDefault.Controls.Add(this._lvDefault);
            resources.ApplyResources(this._tpDefault, "_tpDefault");
            this._tpDefault.Name = "_tpDefault";
            this._tpDefault.UseVisualStyleBackColor = true;
            // 
            // _lvDefault
            // 
            this._lvDefault.BackColor = Color.GhostWhite;
            this._lvDefault.Columns.AddRange(new[] { this.lvcDef_Name, this.lvcDef_Value });
            resources.ApplyResources(this._lvDefault, "_lvDefault");
            this._lvDefault.FullRowSelect = true;
            this._lvDefault.GridLines = true;
            this._lvDefault.Name = "_lvDefault";
            this._lvDefault.UseCompatibleStateImageBehavior = false;
            this._lvDefault.View = View.Details;
            this._lvDefault.ColumnClick += new ColumnClickEventHandler(this._lvDefault_ColumnClick);
            // 
            // lvcDef_Name
            // 
            resources.ApplyResources(this.lvcDef_Name, "lvcDef_Name");
            // 
            // lvcDef_Value
            // 
            resources.ApplyResources(this.lvcDef_Value, "lvcDef_Value");
            // 
            // _tpNonDefault
            // 
            this._tpNonDefault.Controls.Add(this._lvNonDefault);
            resources.ApplyResources(this._tpNonDefault, "_tpNonDefault");
            this._tpNonDefault.Name = "_tpNonDefault";
            this._tpNonDefault.UseVisualStyleBackColor = true;
            // 
            // _lvNonDefault
            // 
            this._lvNonDefault.BackColor = Color.GhostWhite;
            this._lvNonDefault.Columns.AddRange(new[] { this.lvcNDef_Name, this.lvcNDef_Value });
            resources.ApplyResources(this._lvNonDefault, "_lvNonDefault");
            this._lvNonDefault.FullRowSelect = true;
            this._lvNonDefault.GridLines = true;
            this._lvNonDefault.Name = "_lvNonDefault";
            this._lvNonDefault.UseCompatibleStateImageBehavior = false;
            this._lvNonDefault.View = View.Details;
            this._lvNonDefault.ColumnClick += new ColumnClickEventHandler(this._lvNonDefault_ColumnClick);
            // 
            // lvcNDef_Name
            // 
            resources.ApplyResources(this.lvcNDef_Name, "lvcNDef_Name");
            // 
            // lvcNDef_Value
            // 
            resources.ApplyResources(this.lvcNDef_Value, "lvcNDef_Value");
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._lblFilter, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._tc, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._btClose, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this._tbFilter, 1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _lblFilter
            // 
            resources.ApplyResources(this._lblFilter, "_lblFilter");
            this._lblFilter.Name = "_lblFilter";
            // 
            // _btClose
            // 
            resources.ApplyResources(this._btClose, "_btClose");
            this._btClose.DialogResult = DialogResult.Cancel;
            this._btClose.Image = Properties.Resources.delete;
            this._btClose.Name = "_btClose";
            this._btClose.UseVisualStyleBackColor = true;
            this._btClose.Click += new EventHandler(this._btClose_Click);
            // 
            // _tbFilter
            // 
            resources.ApplyResources(this._tbFilter, "_tbFilter");
            this._tbFilter.Name = "_tbFilter";
            this._tbFilter.TextChanged += new EventHandler(this._tbFilter_TextChanged);
            // 
            // OrclInitInfo
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._btClose;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "OrclInitInfo";
            this.FormClosing += new FormClosingEventHandler(this.OrclInitInfo_FormClosing);
            this.Load += new EventHandler(this.FrmInitInfo_Load);
            this._tc.ResumeLayout(false);
            this._tpDefault.ResumeLayout(false);
            this._tpNonDefault.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The frm init info_ load.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void FrmInitInfo_Load(object sender, EventArgs e)
        {
            // The second argument is passed as false. If the connection fails, a warning naming
            // the profile is shown and the form closes itself. That close raises FormClosing,
            // which calls DisconnectDB as well.
            if (!this.dbh.ConnectDB(NyxMain.ConProfile, false))
            {
                string msg = "DBConnectErr";

                string[] args = { NyxMain.ConProfile.ProfileName, this.dbh.ErrExc.Message.ToString() };
                MessageHandler.ShowDialog(GuiHelper.GetResourceMsg(msg, args), this.dbh.ErrExc, MessageHandler.EnumMsgType.Warning);
                this.Close();
                return;
            }

            // Default Init.Params
            if (this.dbh.ExecuteReader("SELECT name,value FROM v$parameter WHERE isdefault = 'TRUE' ORDER BY name ASC"))
            {
                // Each row is added both to the list view and to htDefault. Filtering and tab
                // switching later rebuild the list from that table instead of querying again.
                // Hashtable.Add throws if a name repeats.
                string name;
                string value;
                while (this.dbh.Read())
                {
                    name = this.dbh.GetValue(0).ToString();
                    value = this.dbh.GetValue(1).ToString();

                    this._lvDefault.Items.Add(GuiHelper.BuildListViewItem(name, value));
                    this.htDefault.Add(name, value);
                }
            }
            else
            {
                // A failed query only shows a warning. The loader still goes on to the non-default
                // query, so one tab can fill while the other stays empty.
                string msg = "OII_DefaultErr";
                string[] args = { this.dbh.ErrExc.Message.ToString() };
                MessageHandler.ShowDialog(GuiHelper.GetResourceMsg(msg, args), this.dbh.ErrExc, MessageHandler.EnumMsgType.Warning);
            }

            // Non-default Init.Params
            if (this.dbh.ExecuteReader("SELECT name,value FROM v$parameter WHERE isdefault = 'FALSE' ORDER BY name ASC"))
            {
                string name;
                string value;
                while (this.dbh.Read())
                {
                    name = this.dbh.GetValue(0).ToString();
                    value = this.dbh.GetValue(1).ToString();
                    this._lvNonDefault.Items.Add(GuiHelper.BuildListViewItem(name, value));
                    this.htNonDefault.Add(name, value);
                }
            }
            else
            {
                string msg = "ErrNonDefInitParams";
                string[] args = { this.dbh.ErrExc.Message.ToString() };
                MessageHandler.ShowDialog(GuiHelper.GetResourceMsg(msg, args), this.dbh.ErrExc, MessageHandler.EnumMsgType.Warning);
            }

            // The connection is closed as soon as both lists are filled. OrclInitInfo_FormClosing
            // calls DisconnectDB again when the window closes.
            this.dbh.DisconnectDB();
        }

        /// <summary>
        /// Handles the Click event of the _btClose control.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void _btClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Handles the TextChanged event of the _tbFilter control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        private void _tbFilter_TextChanged(object sender, EventArgs e)
        {
            // The filter text and each key are both upper-cased with NyxMain.NyxCI, so matching
            // ignores case. For example, typing "sga" becomes "SGA" and keeps "sga_target". An
            // empty filter matches every name, because Contains of an empty string is true.
            string filter = this._tbFilter.Text.ToUpper(NyxMain.NyxCI);
            Hashtable hash;
            ListView target;
            if (this._tc.SelectedTab == this._tpDefault)
            {
                target = this._lvDefault;
                hash = this.htDefault;
            }
            else
            {
                target = this._lvNonDefault;
                hash = this.htNonDefault;
            }

            // The list is rebuilt inside BeginUpdate and EndUpdate so it is drawn once rather than
            // once per item. Items come out in hashtable order, not in the query's ORDER BY order.
            target.BeginUpdate();
            target.Items.Clear();

            ListViewItem lvitem;
            string strName;

            foreach (DictionaryEntry item in hash)
            {
                strName = item.Key.ToString().ToUpper(NyxMain.NyxCI);
                if (strName.Contains(filter))
                {
                    lvitem = GuiHelper.BuildListViewItem(item.Key.ToString(), item.Value.ToString());
                    target.Items.Add(lvitem);
                }
            }

            target.EndUpdate();
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the _tc control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        private void _tc_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Nothing is done when the filter is already empty, because both lists then still hold
            // all their rows.
            if (this._tbFilter.Text.Length > 0)
            {
                // Clearing the text raises _tbFilter_TextChanged, which already refills the newly
                // selected tab with every row. The block below then refills the tab that was just
                // left, so neither list stays filtered.
                this._tbFilter.Text = string.Empty;

                ListView target;
                Hashtable hash;

                // The branches are reversed on purpose: when the Default tab is now selected, the
                // list to restore is the non-default one, and the other way round.
                if (this._tc.SelectedTab == this._tpDefault)
                {
                    target = this._lvNonDefault;
                    hash = this.htNonDefault;
                }
                else
                {
                    target = this._lvDefault;
                    hash = this.htDefault;
                }

                target.BeginUpdate();
                target.Items.Clear();
                foreach (DictionaryEntry item in hash)
                {
                    target.Items.Add(GuiHelper.BuildListViewItem(item.Key.ToString(), item.Value.ToString()));
                }

                // Sort is called explicitly to apply that list's column sorter, because the refill
                // from the hashtable has no set order.
                target.Sort();
                target.EndUpdate();
            }
        }

        /// <summary>
        /// Each list view keeps its own sorter, so the sort column and direction chosen on one tab
        /// do not affect the other.
        /// </summary>
        private void _lvNonDefault_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            GuiHelper.ListViewSort(this._lvNonDefault, this.lvcsNonDefault, e.Column);
        }

        private void _lvDefault_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            GuiHelper.ListViewSort(this._lvDefault, this.lvcsDefault, e.Column);
        }

        /// <summary>
        /// DisconnectDB runs on every close, including the close that follows a failed connection
        /// in FrmInitInfo_Load.
        /// </summary>
        private void OrclInitInfo_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.dbh.DisconnectDB();
        }

        #endregion

        #region Fields

        /// <summary>
        /// The components.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Holds both tab pages. Which page is selected decides which list view and hashtable the
        /// filter works on.
        /// </summary>
        private TabControl _tc;

        private TabPage _tpDefault;

        private TabPage _tpNonDefault;

        private ListView _lvDefault;

        private ColumnHeader lvcDef_Name;

        private ColumnHeader lvcDef_Value;

        private ListView _lvNonDefault;

        private ColumnHeader lvcNDef_Name;

        private ColumnHeader lvcNDef_Value;

        private TableLayoutPanel tableLayoutPanel1;

        private Button _btClose;

        private TextBox _tbFilter;

        /// <summary>
        /// The DBHelper is created together with the form and set to Oracle. It is used only during
        /// load and on closing.
        /// </summary>
        private Label _lblFilter;

        /// <summary>
        /// The DBHelper.
        /// </summary>
        private readonly DBHelper dbh = new DBHelper(NyxSettings.DBType.ORACLE);

        /// <summary>
        /// The hashtable for default parameters.
        /// </summary>
        private readonly Hashtable htDefault = new Hashtable();

        /// <summary>
        /// The hashtable for non-default parameters.
        /// </summary>
        private readonly Hashtable htNonDefault = new Hashtable();

        /// <summary>
        /// The column sorter for the default ListView.
        /// </summary>
        private readonly ListViewColumnSorter lvcsDefault = new ListViewColumnSorter();

        /// <summary>
        /// The column sorter for the non-default ListView.
        /// </summary>
        private readonly ListViewColumnSorter lvcsNonDefault = new ListViewColumnSorter();
        #endregion
    }
}
