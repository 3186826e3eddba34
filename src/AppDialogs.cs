using System;
using System.Drawing;
using System.Windows.Forms;

namespace Nyx.AppDialogs
{
	public enum EnumExpType { Xml, Csv, Tsv, Semicolon, InsertStm, DelStm, Html }

	/// <summary>
	/// None writes one row per line; Linebreak puts each column of an XML row on its own line.
	/// </summary>
	public enum EnumExpLineBreak { None, Linebreak }

	/// <summary>
	/// The options the user chose for an export.
	/// </summary>
	public struct StructExpOpt
	{
		public EnumExpType ExpType;
		public EnumExpLineBreak LineBreak;
		/// <summary>
		/// Values shorter than this are padded with spaces; 0 leaves them as they are.
		/// </summary>
		public int ColumnWidth;
		/// <summary>
		/// Put around each value, e.g. a quote; empty for none.
		/// </summary>
		public string EncapsStr;
	}

	/// <summary>
	/// Shows messages and errors to the user.
	/// </summary>
	public static class MessageHandler
	{
		public enum EnumMsgType { Information, Warning, Error }

		public static void ShowDialog(string msg, EnumMsgType msgType)
		{
			MessageBoxIcon icon = MessageBoxIcon.Information;
			if (msgType == EnumMsgType.Warning)
				icon = MessageBoxIcon.Warning;
			else if (msgType == EnumMsgType.Error)
				icon = MessageBoxIcon.Error;
			MessageBox.Show(msg, "Nyx", MessageBoxButtons.OK, icon);
		}

		/// <summary>
		/// The exception's message follows the text; a null exception, or one with the same
		/// message, shows the text alone.
		/// </summary>
		public static void ShowDialog(string msg, Exception exc, EnumMsgType msgType)
		{
			if (exc != null && exc.Message != msg)
				msg = string.Format(NyxMain.NyxCI, "{0}\n\n{1}", msg, exc.Message);
			ShowDialog(msg, msgType);
		}

		/// <summary>
		/// The inner exception, e.g. the server's reason, follows the message.
		/// </summary>
		public static void ShowDialog(Exception exc, EnumMsgType msgType)
		{
			ShowDialog(exc == null ? String.Empty : exc.Message, exc == null ? null : exc.InnerException, msgType);
		}
	}

	/// <summary>
	/// Asks for the export type, line break, column width and quote string.
	/// </summary>
	public class ExportOptionsDia : Form
	{
		private ComboBox _cbExpType;
		private ComboBox _cbLineBreak;
		private NumericUpDown _nudColumnWidth;
		private TextBox _tbEncapsStr;
		private Button _btOk;
		private Button _btCancel;

		public ExportOptionsDia()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this._cbExpType = new ComboBox();
			this._cbLineBreak = new ComboBox();
			this._nudColumnWidth = new NumericUpDown();
			this._tbEncapsStr = new TextBox();
			this._btOk = new Button();
			this._btCancel = new Button();
			TableLayoutPanel tlp = new TableLayoutPanel();
			tlp.Dock = DockStyle.Fill;
			tlp.ColumnCount = 2;
			string[] labels = { "ExpOptType", "ExpOptLineBreak", "ExpOptColumnWidth", "ExpOptEncaps" };
			Control[] ctrls = { this._cbExpType, this._cbLineBreak, this._nudColumnWidth, this._tbEncapsStr };
			for (int i = 0; i < labels.Length; i++)
			{
				tlp.Controls.Add(new Label() { Text = GuiHelper.GetResourceMsg(labels[i]), AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
				ctrls[i].Width = 150;
				tlp.Controls.Add(ctrls[i], 1, i);
			}
			this._cbExpType.Name = "_cbExpType";
			this._cbExpType.DropDownStyle = ComboBoxStyle.DropDownList;
			this._cbExpType.Items.AddRange(Enum.GetNames(typeof(EnumExpType)));
			this._cbExpType.SelectedIndex = (int)EnumExpType.Csv;
			this._cbLineBreak.Name = "_cbLineBreak";
			this._cbLineBreak.DropDownStyle = ComboBoxStyle.DropDownList;
			this._cbLineBreak.Items.AddRange(Enum.GetNames(typeof(EnumExpLineBreak)));
			this._cbLineBreak.SelectedIndex = 0;
			this._nudColumnWidth.Name = "_nudColumnWidth";
			this._nudColumnWidth.Maximum = 1000;
			this._tbEncapsStr.Name = "_tbEncapsStr";
			this._btOk.Name = "_btOk";
			this._btOk.Text = GuiHelper.GetResourceMsg("Ok");
			this._btOk.DialogResult = DialogResult.OK;
			this._btCancel.Name = "_btCancel";
			this._btCancel.Text = GuiHelper.GetResourceMsg("Cancel");
			this._btCancel.DialogResult = DialogResult.Cancel;
			tlp.Controls.Add(this._btOk, 0, 4);
			tlp.Controls.Add(this._btCancel, 1, 4);
			this.Controls.Add(tlp);
			this.AcceptButton = this._btOk;
			this.CancelButton = this._btCancel;
			this.ClientSize = new Size(300, 160);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterParent;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExportOptionsDia";
		}

		/// <summary>
		/// Fills expOpt from the dialog when the user confirms it.
		/// </summary>
		public static DialogResult ShowDialog(string caption, ref StructExpOpt expOpt)
		{
			using (ExportOptionsDia frm = new ExportOptionsDia())
			{
				frm.Text = string.Format(NyxMain.NyxCI, "{0} - {1}", GuiHelper.GetResourceMsg("ExpOptTitle"), caption);
				DialogResult dRes = frm.ShowDialog();
				if (dRes == DialogResult.OK)
				{
					expOpt.ExpType = (EnumExpType)frm._cbExpType.SelectedIndex;
					expOpt.LineBreak = (EnumExpLineBreak)frm._cbLineBreak.SelectedIndex;
					expOpt.ColumnWidth = (int)frm._nudColumnWidth.Value;
					expOpt.EncapsStr = frm._tbEncapsStr.Text;
				}
				return dRes;
			}
		}
	}
}
