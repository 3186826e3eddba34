using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows.Forms;
using Nyx.AppDialogs;
using Nyx.Classes;
using NyxSettings;

namespace Nyx
{
	/// <summary>
	/// The object browser, data preview and SQL builder of the main window; ThreadHelper does the
	/// database work on the background thread of StartThread.
	/// </summary>
	public partial class NyxMain
	{
		private ThreadHelper thr;
		/// <summary>
		/// All names of the shown object type, and all tables and views of the preview, which the
		/// name filters narrow.
		/// </summary>
		private ArrayList objNames = new ArrayList();
		private Collection<PreviewObject> prvObjects = new Collection<PreviewObject>();
		/// <summary>
		/// The table whose description is shown; column and index actions act on it.
		/// </summary>
		private string descTable;
		private PreviewQuery prvQry;
		private int prvCount;
		private DataSet dsPreview;

		partial void InitBrowser()
		{
			InitializeBrowser();
		}

		/// <summary>
		/// Lays out the description for the engine, fills the SQL builder as the settings say and
		/// then lists the objects.
		/// </summary>
		partial void BrowserConnected()
		{
			BrowserDisconnected();
			thr = new ThreadHelper(new DBManagement(ConProfile.ProfileDBType));
			GuiHelper.InitListView(_lvTableDesc, _lvIndexes, _lvIndexDesc);
			_msTableStat.Enabled = true;
			_msOrclInit.Enabled = _tsmiOrclOpt.Enabled = ConProfile.ProfileDBType == DBType.ORACLE;
			// DBManagement lists no objects for ODBC.
			if (ConProfile.ProfileDBType == DBType.ODBC)
				return;
			bool[] prefetch = { UASett.SqlBuilderPrefetchTables, UASett.SqlBuilderPrefetchViews, UASett.SqlBuilderPrefetchProcedures };
			if (Array.IndexOf(prefetch, true) >= 0)
				StartThread(thr.InitSqlBldr, new DBThreadStartParam() { Obj = prefetch }, SqlBldrDone);
			else
				LoadObjects();
		}

		partial void BrowserDisconnected()
		{
			objNames.Clear();
			prvObjects.Clear();
			prvQry = null;
			dsPreview = null;
			foreach (ListView lv in new ListView[] { _lvObjects, _lvTableDesc, _lvIndexes, _lvIndexDesc, _lvDetails, _lvPrvObjects })
				lv.Items.Clear();
			_tbCreateStm.Clear();
			_lbPrvColumns.Items.Clear();
			_dgvPreview.DataSource = null;
			_tvSqlBldr.Nodes.Clear();
			_msTableStat.Enabled = _msOrclInit.Enabled = false;
		}

		partial void BrowserApplySettings()
		{
			GuiHelper.DataGridViewFormat(UASett, _dgvPreview);
		}

		/// <summary>
		/// Shows the error a job returned; true when there was one.
		/// </summary>
		private static bool BrowserFailed(DBThreadReturnParam strThrReturn)
		{
			if (strThrReturn.DBException != null)
				MessageHandler.ShowDialog(strThrReturn.DBException, MessageHandler.EnumMsgType.Warning);
			return strThrReturn.DBException != null;
		}

		/// <summary>
		/// A text box with its label to the left, as a row docked at the top (a ToolStripTextBox
		/// gets no width under Mono).
		/// </summary>
		private static Panel TextRow(string label, TextBox tb)
		{
			Panel pnl = new Panel() { Dock = DockStyle.Top, Height = tb.PreferredHeight };
			tb.Dock = DockStyle.Fill;
			pnl.Controls.Add(tb);
			pnl.Controls.Add(new Label() { Text = label, Dock = DockStyle.Left, AutoSize = true, TextAlign = System.Drawing.ContentAlignment.MiddleLeft });
			return pnl;
		}

		/// <summary>
		/// The sorter is set on the first click: unsorted, it takes every pair as equal, and the
		/// list view's sort would shuffle the items.
		/// </summary>
		private void _lvSort_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			ListView lv = (ListView)sender;
			if (lv.ListViewItemSorter == null)
				lv.ListViewItemSorter = new ListViewColumnSorter();
			GuiHelper.ListViewSort(lv, (ListViewColumnSorter)lv.ListViewItemSorter, e.Column);
		}

		#region Object browser

		/// <summary>
		/// Lists the tables, views, procedures or triggers, in the user's or in every scope.
		/// </summary>
		private void LoadObjects()
		{
			if (dbh == null)
				return;
			ThrdJob[] jobs = { thr.GetTables, thr.GetViews, thr.GetProcedures, thr.GetTriggers };
			StartThread(jobs[_tscbObjType.SelectedIndex], new DBThreadStartParam() { Obj = !_tsbAllScope.Checked }, ObjectsDone);
		}

		private void ObjectsDone(DBThreadReturnParam strThrReturn)
		{
			objNames = new ArrayList(strThrReturn.GQString1);
			FilterObjects();
			BrowserFailed(strThrReturn);
		}

		private void FilterObjects()
		{
			_lvObjects.Items.Clear();
			_lvObjects.Items.AddRange(Array.ConvertAll(GuiHelper.FilterList(_tbFilter.Text, objNames), GuiHelper.BuildListViewItem));
		}

		private void _tsbCheck_Click(object sender, EventArgs e)
		{
			GuiHelper.ListViewCheckedState(_lvObjects, (GuiHelper.EnumLVSelection)((ToolStripItem)sender).Tag);
		}

		/// <summary>
		/// A chosen table shows its description, a view, procedure or trigger its details.
		/// </summary>
		private void _lvObjects_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_lvObjects.SelectedItems.Count != 1)
				return;
			string name = _lvObjects.SelectedItems[0].Text;
			ThrdJob[] jobs = { thr.GetViewDetails, thr.GetProcedureDetails, thr.GetTriggerDetails };
			if (_tscbObjType.SelectedIndex == 0)
				ShowTableDesc(name);
			else
				StartThread(jobs[_tscbObjType.SelectedIndex - 1], new DBThreadStartParam() { Param1 = name }, DetailsDone);
		}

		private void ShowTableDesc(string table)
		{
			if (StartThread(thr.GetTableFullDesc, new DBThreadStartParam() { Param1 = table }, TableDescDone))
				descTable = table;
		}

		/// <summary>
		/// Fills the columns and the indexes in the order of the columns InitListView laid out for
		/// the engine; a list view shows no more subitems than it has columns.
		/// </summary>
		private void TableDescDone(DBThreadReturnParam strThrReturn)
		{
			_tcBrowserDet.SelectedTab = _tpDesc;
			_lvTableDesc.Items.Clear();
			_lvIndexes.Items.Clear();
			_lvIndexDesc.Items.Clear();
			DBType dbType = ConProfile.ProfileDBType;
			if (strThrReturn.Data1 != null)
				foreach (TableDetails td in (Queue<TableDetails>)strThrReturn.Data1)
					_lvTableDesc.Items.Add(GuiHelper.BuildListViewItem(dbType == DBType.MYSQL
						? new string[] { td.HasIndex, td.Name, td.Type, td.Null, td.DefaultValue, td.Extra, td.Collation, td.Comment }
						: new string[] { td.HasIndex, td.Name, td.Type, td.Length, td.Precision, td.Null, td.DefaultValue }));
			if (strThrReturn.Data2 != null)
				foreach (IndexDetails id in (Queue<IndexDetails>)strThrReturn.Data2)
				{
					string[] row;
					switch (dbType)
					{
						case DBType.MYSQL:
							row = new string[] { id.Name, id.IsUnique.ToString(), id.IsFulltext.ToString() };
							break;
						case DBType.ORACLE:
							row = new string[] { id.Name, id.IsPrimary.ToString(), id.IsUnique.ToString(), id.Status, id.Analyzed };
							break;
						case DBType.MSSQL:
							row = new string[] { id.Name, id.Status, id.IsFulltext.ToString(), id.Descending.ToString() };
							break;
						default:
							row = new string[] { id.Name, id.IsPrimary.ToString(), id.IsUnique.ToString(), id.IsClustered.ToString() };
							break;
					}
					_lvIndexes.Items.Add(GuiHelper.BuildListViewItem(row));
				}
			BrowserFailed(strThrReturn);
		}

		private void _lvIndexes_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_lvIndexes.SelectedItems.Count == 1)
				StartThread(thr.GetIndexDescribe, new DBThreadStartParam() { Param1 = descTable, Param2 = _lvIndexes.SelectedItems[0].Text },
					IndexDescDone);
		}

		private void IndexDescDone(DBThreadReturnParam strThrReturn)
		{
			_lvIndexDesc.Items.Clear();
			if (BrowserFailed(strThrReturn))
				return;
			// MySQL fills Subpart, Oracle Descend in the fourth column.
			foreach (IndexDescribe id in (Queue<IndexDescribe>)strThrReturn.Data1)
				_lvIndexDesc.Items.Add(GuiHelper.BuildListViewItem(new string[] { id.Name, id.Type, id.Position, id.Subpart ?? id.Descend }));
		}

		private void DetailsDone(DBThreadReturnParam strThrReturn)
		{
			_tcBrowserDet.SelectedTab = _tpDetails;
			_lvDetails.Items.Clear();
			_tbCreateStm.Clear();
			if (BrowserFailed(strThrReturn))
				return;
			Queue<string[]> info;
			string createStm;
			if (strThrReturn.Data1 is ViewDetails vd)
			{
				info = vd.Info;
				createStm = vd.CreateStm;
			}
			else if (strThrReturn.Data1 is ProcedureDetails pd)
			{
				info = pd.Info;
				createStm = pd.CreateStm;
			}
			else
			{
				TriggerDetails trd = (TriggerDetails)strThrReturn.Data1;
				info = trd.Info;
				createStm = trd.CreateStm;
			}
			foreach (string[] pair in info)
				_lvDetails.Items.Add(GuiHelper.BuildListViewItem(pair));
			_tbCreateStm.Lines = createStm.Split('\n');
		}

		#endregion

		#region Table actions

		private ToolStripMenuItem ActionItem(string text, TableAction action)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(text) { Tag = action };
			item.Click += new EventHandler(_tsmiTableAction_Click);
			return item;
		}

		/// <summary>
		/// Runs the action on the checked objects, or on the checked columns or indexes of the
		/// described table, and refreshes that list.
		/// </summary>
		private void _tsmiTableAction_Click(object sender, EventArgs e)
		{
			TableAction action = (TableAction)((ToolStripItem)sender).Tag;
			bool onDesc = action >= TableAction.FieldDrop && action <= TableAction.IndexAnalyze;
			ListView lv = action == TableAction.FieldDrop ? _lvTableDesc : onDesc ? _lvIndexes : _lvObjects;
			List<string> names = new List<string>();
			foreach (ListViewItem item in lv.CheckedItems)
				names.Add(item.SubItems[lv == _lvTableDesc ? 1 : 0].Text);
			TableManagement.StructTableOptions tblOpt = new TableManagement.StructTableOptions()
				{ tblAction = action, objectList = names.ToArray(), table = descTable, addOpt = _tsmiOrclOpt.Checked };
			StartThread(delegate(DBThreadStartParam strThrStart, ref DBThreadReturnParam strThrReturn)
			{
				TableManagement tm = new TableManagement(strThrStart.Dbh);
				if (!tm.ExecTableQuery(tblOpt))
					strThrReturn.DBException = new DBException(GuiHelper.GetResourceMsg("TableActionErr", tm.ErrExc.Message));
			}, new DBThreadStartParam(), delegate(DBThreadReturnParam strThrReturn)
			{
				BrowserFailed(strThrReturn);
				prvObjects.Clear();
				if (onDesc)
					ShowTableDesc(descTable);
				else
					LoadObjects();
			});
		}

		#endregion

		#region Preview

		/// <summary>
		/// The tables and views are fetched when the preview is first shown.
		/// </summary>
		private void _tcMain_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_tcMain.SelectedTab == _tpPreview && prvObjects.Count == 0 && dbh != null)
				StartThread(thr.GetPreviewObjects, new DBThreadStartParam() { Obj = !_tsbAllScope.Checked }, PrvObjectsDone);
		}

		private void PrvObjectsDone(DBThreadReturnParam strThrReturn)
		{
			if (BrowserFailed(strThrReturn))
				return;
			prvObjects = new Collection<PreviewObject>((List<PreviewObject>)strThrReturn.Data1);
			FilterPrvObjects();
		}

		private void FilterPrvObjects()
		{
			_lvPrvObjects.Items.Clear();
			foreach (PreviewObject po in GuiHelper.FilterList(_tbPrvFilter.Text, prvObjects))
				_lvPrvObjects.Items.Add(GuiHelper.BuildListViewItem(po.Name, po.Type));
		}

		private void _lvPrvObjects_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_lvPrvObjects.SelectedItems.Count != 1)
				return;
			prvQry = new PreviewQuery() { Table = _lvPrvObjects.SelectedItems[0].Text };
			_tbPrvWhere.Clear();
			PreviewInit(DatabaseAction.PreviewInit);
		}

		/// <summary>
		/// Counts the rows and shows the first page; on opening also the column list.
		/// </summary>
		private void PreviewInit(DatabaseAction action)
		{
			if (prvQry == null)
				return;
			prvQry.RowStart = 0;
			prvQry.RowsPerPage = int.Parse(_tscbPrvRows.Text, NyxCI);
			prvQry.WhereStm = _tbPrvWhere.Text;
			StartThread(thr.InitPreview, new DBThreadStartParam() { Obj = prvQry, ThrAction = action }, PreviewInitDone);
		}

		private void PreviewInitDone(DBThreadReturnParam strThrReturn)
		{
			prvCount = (int)strThrReturn.AffRows;
			if (strThrReturn.ThrAction == DatabaseAction.PreviewInit)
			{
				_lbPrvColumns.Items.Clear();
				_lbPrvColumns.Items.AddRange(strThrReturn.GQString1.ToArray());
			}
			PreviewPageDone(strThrReturn);
		}

		private void _tsbPrvPage_Click(object sender, EventArgs e)
		{
			if (prvQry == null)
				return;
			int rows = prvQry.RowsPerPage = int.Parse(_tscbPrvRows.Text, NyxCI);
			int last = Math.Max(0, prvCount - 1) / rows * rows;
			if (sender == _tsbPrvFirst)
				prvQry.RowStart = 0;
			else if (sender == _tsbPrvPrev)
				prvQry.RowStart = Math.Max(0, prvQry.RowStart - rows);
			else if (sender == _tsbPrvNext)
				prvQry.RowStart = Math.Min(last, prvQry.RowStart + rows);
			else
				prvQry.RowStart = last;
			StartThread(thr.GetPreviewNextLastPrev, new DBThreadStartParam() { Obj = prvQry }, PreviewPageDone);
		}

		private void PreviewPageDone(DBThreadReturnParam strThrReturn)
		{
			if (BrowserFailed(strThrReturn))
				return;
			dsPreview = strThrReturn.DS;
			DataTable dt = dsPreview.Tables.Count > 0 ? dsPreview.Tables[0] : new DataTable();
			_dgvPreview.DataSource = dt;
			_tslPrvInfo.Text = GuiHelper.GetResourceMsg("PreviewRows", (prvQry.RowStart + 1).ToString(NyxCI),
				(prvQry.RowStart + dt.Rows.Count).ToString(NyxCI), prvCount.ToString(NyxCI));
		}

		/// <summary>
		/// Writes the edited rows of the preview back to its table.
		/// </summary>
		private void _tsbPrvCommit_Click(object sender, EventArgs e)
		{
			if (dbh == null || dsPreview == null)
				return;
			// The grid's edit ends, then the row's, so the DataRow takes the new values.
			_dgvPreview.EndEdit();
			BindingContext[_dgvPreview.DataSource].EndCurrentEdit();
			if (dbh.AlternateDGridUpdate(prvQry.Table, dsPreview))
				_sslInfo.Text = GuiHelper.GetResourceMsg("DataSetAltUpdate");
			else
				MessageHandler.ShowDialog(GuiHelper.GetResourceMsg("PreviewUpdateDataSetErr"), dbh.ErrExc, MessageHandler.EnumMsgType.Warning);
		}

		#endregion

		#region SQL builder

		private void SqlBldrDone(DBThreadReturnParam strThrReturn)
		{
			TreeNode tables = _tvSqlBldr.Nodes.Add("Tables");
			TreeNode views = _tvSqlBldr.Nodes.Add("Views");
			TreeNode procedures = _tvSqlBldr.Nodes.Add("Procedures");
			foreach (string name in strThrReturn.GQString1)
				tables.Nodes.Add(GuiHelper.SqlBldrGetTableTN(name));
			foreach (string name in strThrReturn.GQString2)
				views.Nodes.Add(name, name);
			foreach (string name in strThrReturn.GQString3)
				procedures.Nodes.Add(name, name);
			BrowserFailed(strThrReturn);
			LoadObjects();
		}

		/// <summary>
		/// A table node still holding the "receiving fields" node fetches its fields.
		/// </summary>
		private void _tvSqlBldr_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			TreeNode tn = e.Node;
			if (tn.Level == 1 && tn.FirstNode != null && tn.FirstNode.Tag == null)
				StartThread(thr.GetTableDetails, new DBThreadStartParam() { Param1 = tn.Name }, delegate(DBThreadReturnParam strThrReturn)
				{
					if (BrowserFailed(strThrReturn))
						return;
					tn.Nodes.Clear();
					foreach (TableDetails td in (Queue<TableDetails>)strThrReturn.Data1)
						tn.Nodes.Add(GuiHelper.SqlBldrGetTableDescTN(td));
				});
		}

		private void _tvSqlBldr_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Node.Level > 0)
				_tbSql.SelectedText = e.Node.Name;
		}

		#endregion
	}
}
