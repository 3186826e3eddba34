/*
 * Fetches per-table statistics for the current connection profile's database on a background
 * thread and shows them in a read-only grid. Start clears the grid, locks the buttons and starts a
 * worker. The worker connects, asks DBManagement for a queue of TableStatistic, disconnects and
 * hands the result back through Invoke to TsStartStatDone, which fills the rows. Break and closing
 * the form abort the worker, whose abort handler disconnects and posts a warning. The columns the
 * constructor builds and the row shape TsStartStatDone adds both follow the profile's database
 * type and must stay aligned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Nyx.AppDialogs;
using Nyx.Classes;
using NyxSettings;

namespace Nyx.GeneralDB {
	public class TableStatistics : Form {
		// Instanzen
		private IContainer components;

		private ToolStrip _tsTableStats;
		private ToolStripButton _tsStart;
		private ToolStripButton _tsSave;
		private StatusStrip _sS;
		private ToolStripProgressBar _ssPGBar;
		private ToolStripStatusLabel _ssThrInf;
		private ToolStripSeparator _tsSep0;
		private ToolStripButton _tsBreak;
		private DataGridView _dgResult;
		private DataGridViewTextBoxColumn Tablename;
		private DataGridViewTextBoxColumn RowCount;
		private DataGridViewTextBoxColumn TSize;
		/// <summary>
		/// Worker of the latest fetch; null until Start is first clicked, and replaced on each
		/// click.
		/// </summary>
		private Thread doWork;
		private TableLayoutPanel _tblLayoutPnl;
		private Button _btClose;
		/// <summary>
		/// One helper shared by the worker, which connects and disconnects it, and by FormClosing,
		/// which disconnects it again.
		/// </summary>
		private DBHelper dbh;
		/// <summary>
		/// Created only when fading is switched on in the settings.
		/// </summary>
		private System.Windows.Forms.Timer fadeTimer;

		/// <summary>
		/// Die verwendeten Ressourcen müssen benutzt/freigegeben werden
		/// </summary>
		/// <param name="disposing">true wenn verwaltete Ressourcen freigegeben werden sollen; andernfalls false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() {
			var resources = new ComponentResourceManager(typeof (TableStatistics));
			var dataGridViewCellStyle1 = new DataGridViewCellStyle();
			var dataGridViewCellStyle2 = new DataGridViewCellStyle();
			var dataGridViewCellStyle3 = new DataGridViewCellStyle();
			var dataGridViewCellStyle4 = new DataGridViewCellStyle();
			_tsTableStats = new ToolStrip();
			_tsStart = new ToolStripButton();
			_tsSave = new ToolStripButton();
			_tsSep0 = new ToolStripSeparator();
			_tsBreak = new ToolStripButton();
			_sS = new StatusStrip();
			_ssPGBar = new ToolStripProgressBar();
			_ssThrInf = new ToolStripStatusLabel();
			_dgResult = new DataGridView();
			Tablename = new DataGridViewTextBoxColumn();
			RowCount = new DataGridViewTextBoxColumn();
			TSize = new DataGridViewTextBoxColumn();
			_tblLayoutPnl = new TableLayoutPanel();
			_btClose = new Button();
			_tsTableStats.SuspendLayout();
			_sS.SuspendLayout();
			((ISupportInitialize) (_dgResult)).BeginInit();
			_tblLayoutPnl.SuspendLayout();
			SuspendLayout();
			// 
			// _tsTableStats
			// 
			_tsTableStats.GripStyle = ToolStripGripStyle.Hidden;
			_tsTableStats.Items.AddRange(new ToolStripItem[] {_tsStart,
			                                                  _tsSave,
			                                                  _tsSep0,
			                                                  _tsBreak});
			resources.ApplyResources(_tsTableStats, "_tsTableStats");
			_tsTableStats.Name = "_tsTableStats";
			// 
			// _tsStart
			// 
			_tsStart.Image = Properties.Resources.control_play_blue;
			resources.ApplyResources(_tsStart, "_tsStart");
			_tsStart.Name = "_tsStart";
			_tsStart.Click += _tsStart_Click;
			// 
			// _tsSave
			// 
			resources.ApplyResources(_tsSave, "_tsSave");
			_tsSave.Image = Properties.Resources.disk;
			_tsSave.Name = "_tsSave";
			_tsSave.Click += _tsSave_Click;
			// 
			// _tsSep0
			// 
			_tsSep0.Name = "_tsSep0";
			resources.ApplyResources(_tsSep0, "_tsSep0");
			// 
			// _tsBreak
			// 
			resources.ApplyResources(_tsBreak, "_tsBreak");
			_tsBreak.Image = Properties.Resources.cancel;
			_tsBreak.Name = "_tsBreak";
			_tsBreak.Click += _tsBreak_Click;
			// 
			// _sS
			// 
			_sS.Items.AddRange(new ToolStripItem[] {_ssPGBar,
			                                        _ssThrInf});
			resources.ApplyResources(_sS, "_sS");
			_sS.Name = "_sS";
			// 
			// _ssPGBar
			// 
			_ssPGBar.MarqueeAnimationSpeed = 0;
			_ssPGBar.Name = "_ssPGBar";
			resources.ApplyResources(_ssPGBar, "_ssPGBar");
			_ssPGBar.Style = ProgressBarStyle.Marquee;
			// 
			// _ssThrInf
			// 
			_ssThrInf.Name = "_ssThrInf";
			resources.ApplyResources(_ssThrInf, "_ssThrInf");
			// 
			// _dgResult
			// 
			_dgResult.AllowUserToAddRows = false;
			_dgResult.AllowUserToDeleteRows = false;
			_dgResult.AllowUserToOrderColumns = true;
			dataGridViewCellStyle1.BackColor = Color.WhiteSmoke;
			_dgResult.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			_dgResult.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
			_dgResult.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			_dgResult.BackgroundColor = Color.GhostWhite;
			dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = SystemColors.Control;
			dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point,
			                                       ((Byte) (0)));
			dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
			_dgResult.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			_dgResult.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			_dgResult.Columns.AddRange(new DataGridViewColumn[] {Tablename,
			                                                     RowCount,
			                                                     TSize});
			dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = SystemColors.Window;
			dataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point,
			                                       ((Byte) (0)));
			dataGridViewCellStyle3.ForeColor = SystemColors.ControlText;
			dataGridViewCellStyle3.SelectionBackColor = SystemColors.ControlLight;
			dataGridViewCellStyle3.SelectionForeColor = SystemColors.ControlText;
			dataGridViewCellStyle3.WrapMode = DataGridViewTriState.False;
			_dgResult.DefaultCellStyle = dataGridViewCellStyle3;
			resources.ApplyResources(_dgResult, "_dgResult");
			_dgResult.Name = "_dgResult";
			_dgResult.ReadOnly = true;
			dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle4.BackColor = SystemColors.Control;
			dataGridViewCellStyle4.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point,
			                                       ((Byte) (0)));
			dataGridViewCellStyle4.ForeColor = SystemColors.WindowText;
			dataGridViewCellStyle4.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle4.SelectionForeColor = SystemColors.HighlightText;
			dataGridViewCellStyle4.WrapMode = DataGridViewTriState.True;
			_dgResult.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
			_dgResult.RowHeadersVisible = false;
			_dgResult.RowTemplate.Height = 20;
			_dgResult.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			// 
			// Tablename
			// 
			Tablename.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			resources.ApplyResources(Tablename, "Tablename");
			Tablename.Name = "Tablename";
			Tablename.ReadOnly = true;
			// 
			// RowCount
			// 
			RowCount.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			resources.ApplyResources(RowCount, "RowCount");
			RowCount.Name = "RowCount";
			RowCount.ReadOnly = true;
			// 
			// TSize
			// 
			TSize.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			resources.ApplyResources(TSize, "TSize");
			TSize.Name = "TSize";
			TSize.ReadOnly = true;
			// 
			// _tblLayoutPnl
			// 
			resources.ApplyResources(_tblLayoutPnl, "_tblLayoutPnl");
			_tblLayoutPnl.Controls.Add(_btClose, 0, 1);
			_tblLayoutPnl.Controls.Add(_dgResult, 0, 0);
			_tblLayoutPnl.Name = "_tblLayoutPnl";
			// 
			// _btClose
			// 
			resources.ApplyResources(_btClose, "_btClose");
			_btClose.DialogResult = DialogResult.Cancel;
			_btClose.Image = Properties.Resources.delete;
			_btClose.Name = "_btClose";
			_btClose.UseVisualStyleBackColor = true;
			_btClose.Click += _btClose_Click;
			// 
			// TableStatistics
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = _btClose;
			Controls.Add(_tblLayoutPnl);
			Controls.Add(_sS);
			Controls.Add(_tsTableStats);
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			Name = "TableStatistics";
			FormClosing += TableStatistics_FormClosing;
			Load += TableStatistics_Load;
			_tsTableStats.ResumeLayout(false);
			_tsTableStats.PerformLayout();
			_sS.ResumeLayout(false);
			_sS.PerformLayout();
			((ISupportInitialize) (_dgResult)).EndInit();
			_tblLayoutPnl.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		public TableStatistics() {
			InitializeComponent();
			_dgResult = GuiHelper.DataGridViewFormat(NyxMain.UASett, _dgResult);

			// Bei Oracle gibt es eine Besonderheit
			dbh = new DBHelper(NyxMain.ConProfile.ProfileDBType);
			// Only MSSQL and Oracle add an extra column and widen the window to 465. Other
			// database types leave this column unused.
			var col = new DataGridViewTextBoxColumn();
			switch (NyxMain.ConProfile.ProfileDBType) {
				case DBType.MSSQL:
					TSize.HeaderText = "DataSize/IndexSize";
					col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
					col.Width = 100;
					col.HeaderText = "Unused/Reserved Space";
					col.Name = "Space";
					_dgResult.Columns.Add(col);
					Width = 465;
					break;
				case DBType.ORACLE:
					col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
					col.Width = 100;
					col.HeaderText = "Tablefields";
					col.Name = "Tablefields";
					_dgResult.Columns.Add(col);
					Width = 465;
					break;
			}
		}

		#region Datenbankspezifisch

		/// <summary>
		/// Fading starts at load, so the window appears transparent and becomes visible tick by
		/// tick.
		/// </summary>
		private void TableStatistics_Load(object sender, EventArgs e) {
			if (NyxMain.UASett.FadeWindows) {
				FadeWindow();
			}
		}

		private void ThreadStart() {
			try {
				var thrReturn = new DBThreadReturnParam();

				// A failed connect and a failed query both end with DBException set and Data1 left
				// unset; TsStartStatDone checks only DBException.
				if (dbh.ConnectDB(NyxMain.ConProfile, false)) {
					var dbm = new DBManagement(NyxMain.ConProfile.ProfileDBType);
					Queue<TableStatistic> ret;
					if (dbm.GetTableStat(out ret, dbh)) {
						thrReturn.Data1 = ret;
					}
					else {
						thrReturn.DBException = dbm.ErrExc;
					}
				}
				else {
					thrReturn.DBException = dbh.ErrExc;
				}
				// Runs whether connecting succeeded or not.
				dbh.DisconnectDB();

				// Invoke waits until TsStartStatDone has finished on the window's thread, which
				// owns the grid and buttons.
				Invoke(new DBManagement.DbmThrdEndPDelegate(TsStartStatDone), thrReturn);
			}
			catch (ThreadAbortException) {
				// The runtime rethrows ThreadAbortException when this catch block ends, so
				// disconnecting and notifying the UI must happen inside it. BeginInvoke does not
				// wait, as the window's thread may be waiting for this thread to end.
				dbh.DisconnectDB();
				BeginInvoke(new ThrdCom(ThreadAborted));
			}
		}

		/// <summary>
		/// Reached only through BeginInvoke from the worker's abort handler.
		/// </summary>
		public void ThreadAborted() {
			MessageHandler.ShowDialog(GuiHelper.GetResourceMsg("ErrThreadBreak"),
			                          MessageHandler.EnumMsgType.Warning);
		}

		/// <summary>
		/// Save stays off until a fetch returns at least one row, and Close stays off while the
		/// worker runs.
		/// </summary>
		private void _tsStart_Click(object sender, EventArgs e) {
			_dgResult.Rows.Clear();
			_tsStart.Enabled = false;
			_tsBreak.Enabled = true;
			_btClose.Enabled = false;
			_tsSave.Enabled = false;
			// Speed 100 runs the marquee; TsStartStatDone and Break set it back to 0 to stop it.
			_ssPGBar.MarqueeAnimationSpeed = 100;
			_ssPGBar.Visible = true;
			_ssThrInf.Text = GuiHelper.GetResourceMsg("TStat_Retrieve");
			// A background thread does not keep the process alive once the last window is gone.
			doWork = new Thread(ThreadStart) {IsBackground = true};
			doWork.Start();
		}

		private void TsStartStatDone(DBThreadReturnParam strThrReturn) {
			// Start, Break, Close and the progress bar are reset whether the fetch succeeded or not.
			_tsStart.Enabled = true;
			_tsBreak.Enabled = false;
			_btClose.Enabled = true;
			_ssPGBar.MarqueeAnimationSpeed = 0;
			_ssPGBar.Visible = false;
			if (strThrReturn.DBException == null) {
				// The cast relies on ThreadStart setting Data1 whenever DBException stays null.
				foreach (TableStatistic stat in (Queue<TableStatistic>)strThrReturn.Data1) {
					// The values added here must match the columns built in the constructor.
					// MSSQL and Oracle get a fourth column; every other database type keeps the
					// three designer columns.
					switch (NyxMain.ConProfile.ProfileDBType) {
						case DBType.MSSQL:
							_dgResult.Rows.Add(stat.Name, stat.Rows, stat.MSSize, stat.AddInfo);
							break;
						default:
							_dgResult.Rows.Add(stat.Name, stat.Rows, stat.Size);
							break;
						case DBType.ORACLE:
							_dgResult.Rows.Add(stat.Name, stat.Rows, stat.Size, stat.FieldCount);
							break;
					}
				}
				if (_dgResult.Rows.Count > 0) {
					_tsSave.Enabled = true;
				}
				else {
					_tsSave.Enabled = false;
				}
				// Appends to the text set at start, so the retrieving message is followed by Done.
				_ssThrInf.Text = string.Format(NyxMain.NyxCI, "{0}Done.", _ssThrInf.Text);
				return;
			}
			_ssThrInf.Text = GuiHelper.GetResourceMsg("TStat_RetrieveError");
			MessageHandler.ShowDialog(strThrReturn.DBException, MessageHandler.EnumMsgType.Warning);
		}

		private void _btClose_Click(object sender, EventArgs e) {
			Close();
		}

		private void _tsBreak_Click(object sender, EventArgs e) {
			// A worker that has ended already leaves the buttons as they are.
			if (doWork.IsAlive) {
				// Abort raises ThreadAbortException in the worker; its catch block disconnects and
				// posts ThreadAborted.
				doWork.Abort();
				_tsStart.Enabled = true;
				_tsBreak.Enabled = false;
				_btClose.Enabled = true;
				_tsSave.Enabled = false;
				_dgResult.Rows.Clear();
				_ssPGBar.MarqueeAnimationSpeed = 0;
				_ssPGBar.Visible = false;
				_ssThrInf.Text = GuiHelper.GetResourceMsg("TStat_RetrieveError");
			}
		}

		private void _tsSave_Click(object sender, EventArgs e) {
			// Writes the grid, including the database-specific fourth column when present, with
			// the name shown.
			ExportDataGridView.DataGridView2File(_dgResult, "TableStatistics");
		}

		#endregion

		#region Fading

		/// <summary>
		/// Each tick adds 0.1 to Opacity, so the fade takes about ten ticks; with a 50 ms delay
		/// that is about half a second.
		/// </summary>
		private void FadeWindow() {
			Opacity = 0D;
			fadeTimer = new System.Windows.Forms.Timer();
			fadeTimer.Interval = NyxMain.UASett.FadeWindowDelay;
			fadeTimer.Tick += fadeTimer_Tick;
			fadeTimer.Enabled = true;
		}

		private void fadeTimer_Tick(object sender, EventArgs e) {
			if (Opacity < 1.0) {
				Opacity += 0.1F;
			}
			else {
				// The timer stops on the first tick after Opacity reaches 1.
				fadeTimer.Enabled = false;
			}
		}

		#endregion

		#region Events

		private void TableStatistics_FormClosing(object sender, FormClosingEventArgs e) {
			// This runs on every close; a running fetch is broken first, so the worker neither
			// uses the connection nor calls into the closed window.
			if (doWork != null && doWork.IsAlive) {
				doWork.Abort();
				// Join blocks this thread until the worker ends.
				doWork.Join();
			}
			// Disconnects again even when the worker already did, so an open connection is not
			// left behind.
			dbh.DisconnectDB();
		}

		#endregion
	}
}
