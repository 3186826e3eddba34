/*
 * Turns a whole DataGridView, a selection of its cells, or a DataTable into text and puts it on
 * the clipboard or in a file. The output can be XML, comma-, tab- or semicolon-separated values,
 * SQL INSERT or DELETE statements, or an HTML page. Each public entry point first turns its input
 * into a DataTable and returns silently when that table has no rows or no columns. The DoExport2
 * methods then show the export options dialog, pick a formatter from the chosen type, and pass the
 * finished string to the clipboard or to a save-file dialog. All formatting uses the application
 * culture NyxMain.NyxCI, and the class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.IO;
using Nyx.Classes;

namespace Nyx.Classes
{   /// <summary>
    /// export as csv/tsv file or to clipboard
    /// </summary>
    ///
    class ExportDataGridView
    {//#####################################################################################
        #region Methods, private
        /// <summary>
        /// The private constructor stops the class from being instantiated; every member is static
        /// and is called through the class name.
        /// </summary>
        private ExportDataGridView() { }

        #endregion
        //#####################################################################################
        #region Methods, public

        #region from DataGridViewSelectedCellCollection
        public static void Cells2Clipboard
            (DataGridViewSelectedCellCollection dgvscColl, string identifier)
        {
            // An empty selection ends the call before any table is built or any dialog is shown.
            if (dgvscColl.Count > 0)
            {
                // Selected cells are regrouped by grid row, so the table has one row for each
                // distinct grid row the selection touches.
                DataTable dtCells = GetDGVCellsInDataTable(dgvscColl);

                // Both counts are checked again on the built table, so the options dialog appears
                // only when there is something to export.
                if (dtCells.Rows.Count > 0 && dtCells.Columns.Count > 0)
                    DoExport2Clipboard(dtCells, identifier);
            }
        }


        /// <summary>
        /// Follows the same path as Cells2Clipboard, but the text goes to a file the user chooses.
        /// </summary>
        public static void Cells2File
            (DataGridViewSelectedCellCollection dgvscColl, string identifier)
        {
            if (dgvscColl.Count > 0)
            {
                DataTable dtCells = GetDGVCellsInDataTable(dgvscColl);

                if (dtCells.Rows.Count > 0 && dtCells.Columns.Count > 0)
                    DoExport2File(dtCells, identifier);
            }
        }
        #endregion

        /// <summary>
        /// Exports every row in dgv.Rows, not only the selected cells.
        /// </summary>
        public static void DataGridView2File(DataGridView dgv, string identifier)
        {
            if (dgv.Rows.Count > 0 && dgv.Columns.Count > 0)
            {
                DataTable dtGridData = GetDGVasDataTable(dgv);

                if (
                        dtGridData.Rows.Count > 0 && dtGridData.Columns.Count > 0)
                    DoExport2File(dtGridData, identifier);
            } 
        }

        /// <summary>
        /// A DataTable is exported as it stands, without the grid conversion; an empty table
        /// returns without showing any dialog.
        /// </summary>
        public static void Table2Clipboard(DataTable dt, string identifier)
        {
            if (
                    dt.Rows.Count > 0 && dt.Columns.Count > 0)
                DoExport2Clipboard(dt, identifier);
        }
        public static void Table2File(DataTable dt, string identifier)
        {
            if (dt.Rows.Count > 0 && dt.Columns.Count > 0)
                DoExport2File(dt, identifier);
        }
        #endregion
        //#####################################################################################
        #region Methods, private

        private static void DoExport2Clipboard(DataTable dt, string identifier)
        {
            // The dialog fills this struct through the ref parameter; its ExpType, LineBreak,
            // ColumnWidth and EncapsStr fields drive every formatter below.
            AppDialogs.StructExpOpt expopt = new AppDialogs.StructExpOpt();

            DialogResult dRes = AppDialogs.ExportOptionsDia.ShowDialog("Field", ref expopt);

            // Any dialog result other than OK, such as cancelling, exports nothing.
            if (dRes == DialogResult.OK)
            {   string exportStr = string.Empty;

                // The three separated formats share one formatter, which looks up its separator
                // from expopt.ExpType; a type not listed here leaves exportStr empty.
                switch (expopt.ExpType)
                {
                    case AppDialogs.EnumExpType.Xml:
                        exportStr = Export2Xml(dt, expopt, identifier);
                        break;
                    case AppDialogs.EnumExpType.Csv:
                    case AppDialogs.EnumExpType.Tsv:
                    case AppDialogs.EnumExpType.Semicolon:
                        exportStr = Export2Seperated(dt, expopt);
                        break;
                    case AppDialogs.EnumExpType.InsertStm:
                        exportStr = Export2InsertSqlStm(dt, expopt, identifier);
                        break;
                    case AppDialogs.EnumExpType.DelStm:
                        exportStr = Export2DeleteSqlStm(dt, expopt, identifier);
                        break;
                    case AppDialogs.EnumExpType.Html:
                        exportStr = Export2Html(dt, identifier);
                        break;
                }

                // Clipboard.SetText rejects an empty string, so nothing is copied when the
                // formatter produced no text.
                if (exportStr.Length > 0)
                    Clipboard.SetText(exportStr);
            }
        }

        /// <summary>
        /// Works like DoExport2Clipboard, but also picks a save-dialog filter and a default
        /// extension for each format.
        /// </summary>
        private static void DoExport2File(DataTable dt, string identifier)
        {   AppDialogs.StructExpOpt expopt = new AppDialogs.StructExpOpt();
            DialogResult dRes = AppDialogs.ExportOptionsDia.ShowDialog("Field", ref expopt);
            if (dRes == DialogResult.OK)
            {   String exportStr = string.Empty;
                string filFilt = string.Empty;
                string filExt = string.Empty; 

                switch (expopt.ExpType)
                {
                    case AppDialogs.EnumExpType.Xml:
                        filFilt = "Xml-File (*.xml)|*.xml";
                        filExt = "xml";
                        exportStr = Export2Xml(dt, expopt, identifier);
                        break;
                    case AppDialogs.EnumExpType.Csv:
                        filFilt = "Comma-Seperated-Value (*.csv)|*.csv";
                        filExt = "csv";
                        exportStr = Export2Seperated(dt, expopt);
                        break;
                    case AppDialogs.EnumExpType.Tsv:
                        filFilt = "Tab-Seperated-Value (*.tsv)|*.tsv";
                        filExt = "tsv";
                        exportStr = Export2Seperated(dt, expopt);
                        break;
                    case AppDialogs.EnumExpType.Semicolon:
                        // Semicolon output keeps the csv extension and differs from Csv only in
                        // its separator, ';'.
                        filFilt = "Semicolon-Seperated-Value (*.csv)|*.csv";
                        filExt = "csv";
                        exportStr = Export2Seperated(dt, expopt);
                        break;
                    case AppDialogs.EnumExpType.InsertStm:
                        filFilt = "Sql (*.sql)|*.sql";
                        filExt = "sql";
                        exportStr = Export2InsertSqlStm(dt, expopt, identifier);
                        break;
                    case AppDialogs.EnumExpType.DelStm:
                        filFilt = "Sql (*.sql)|*.sql";
                        filExt = "sql";
                        exportStr = Export2DeleteSqlStm(dt, expopt, identifier);
                        break;
                    case AppDialogs.EnumExpType.Html:
                        filFilt = "Html (*.html)|*.html";
                        filExt = "html";
                        exportStr = Export2Html(dt, identifier);
                        break;
                }

                // The text is built before the save dialog opens, and the dialog is skipped when
                // the text is empty; GuiHelper.Fullpath is read only after the dialog reports
                // success.
                if (exportStr.Length > 0 &&
                        GuiHelper.SaveFileDialog(filExt, filFilt))
                {   string expFilePath = GuiHelper.Fullpath;
                    try
                    {
                        // An existing file at the chosen path is overwritten.
                        File.WriteAllText(expFilePath, exportStr);
                    }
                    catch (System.Security.SecurityException ex)
                    {
                        // Security, I/O and access errors are shown as warnings that name the
                        // path; other exceptions are not caught here.
                        AppDialogs.MessageHandler.ShowDialog(
                                GuiHelper.GetResourceMsg(
                                        "ErrFileSave", expFilePath, ex.Message),
                                ex,
                                AppDialogs.MessageHandler.EnumMsgType.Warning);
                    }
                    catch (System.IO.IOException ex)
                    {
                        AppDialogs.MessageHandler.ShowDialog(
                                GuiHelper.GetResourceMsg(
                                        "ErrFileSave", expFilePath, ex.Message),
                                ex, 
                                AppDialogs.MessageHandler.EnumMsgType.Warning);
                    }
                    catch (System.UnauthorizedAccessException ex)
                    {
                        AppDialogs.MessageHandler.ShowDialog(
                                GuiHelper.GetResourceMsg(
                                        "ErrFileSave", expFilePath, ex.Message), 
                                ex,
                                AppDialogs.MessageHandler.EnumMsgType.Warning);
                    }
                }
            }
        }

        //-------------------------------------------------------------------------------------

        private static DataTable GetDGVCellsInDataTable(DataGridViewSelectedCellCollection dgvscColl) 
        {
            // Builds one table row per grid row index, using the helper column origDGVIdx as the
            // key while cells are merged, then drops that column.
            DataTable dtCells = new DataTable();
            dtCells.Locale = NyxMain.NyxCI;
            dtCells.Columns.Add("origDGVIdx", typeof (int));
            
            foreach (DataGridViewCell dgvc in dgvscColl)
            {   string colName = dgvc.DataGridView.Columns[dgvc.ColumnIndex].Name;
                // A column is added the first time its name is seen, typed by the cell's
                // ValueType, so column order follows the order cells arrive in the selection
                // collection, not the grid's column order.
                if (dtCells.Columns.Contains(colName) == false)
                    dtCells.Columns.Add(colName, dgvc.ValueType);

                int rowIdx = dgvc.RowIndex; 
                // Looks up the row already made for this grid row index; there is at most one,
                // because a new row is added only when this lookup finds none.
                DataRow[] drIdExist = dtCells.Select("origDGVIdx = '" + rowIdx + "'");
                if (drIdExist.Length > 0)
                {
                        // Example: selecting (row 3, A), (row 5, A) and (row 3, B) gives two rows;
                        // row 3 gets A and B, and row 5 gets A while its B stays DBNull.
                        drIdExist[0][colName] = dgvc.Value;
                } else {

                    DataRow drCells = dtCells.NewRow();
                    drCells["origDGVIdx"] = rowIdx;  
                    drCells[colName] = dgvc.Value;	
                    dtCells.Rows.Add(drCells);
                    dtCells.AcceptChanges(); 
                }
            }

            // Removing the key column leaves only the grid's own columns, so the formatters never
            // see origDGVIdx.
            dtCells.Columns.Remove("origDGVIdx"); 
            return dtCells;
        }

        private static DataTable GetDGVasDataTable(DataGridView dgv)
        {   DataTable dtGridData = new DataTable();
            // The table takes the same culture the formatters use as its locale.
            dtGridData.Locale = NyxMain.NyxCI;

            // Each row in the grid's Rows collection becomes one table row, in grid order.
            foreach (DataGridViewRow dgvr in dgv.Rows)
            {   DataRow drGridData = dtGridData.NewRow();

                foreach (DataGridViewCell dgvc in dgvr.Cells)
                {
                    string colName = dgvc.DataGridView.Columns[dgvc.ColumnIndex].Name;

                    // Columns are created while the first row is read, each typed by its cell's
                    // ValueType; later rows find them already present.
                    if (dtGridData.Columns.Contains(colName) == false)
                        dtGridData.Columns.Add(colName, dgvc.ValueType);

                    drGridData[colName] = dgvc.Value;
                }

                dtGridData.Rows.Add(drGridData);
            }

            dtGridData.AcceptChanges();
            return dtGridData;
        }

        //-------------------------------------------------------------------------------------

        private static string Export2Xml(DataTable dt, AppDialogs.StructExpOpt expopt, string identifier)
        {   StringBuilder sb = new StringBuilder();

            // header
            sb.Append(
                        string.Format(
                                NyxMain.NyxCI, 
                                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n"
                                    + "<{0} xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\n",
                                identifier)
                    );


            // Exactly one flag is set. The Linebreak option puts each field on its own line,
            // indented by three spaces; any other option keeps a whole row on one line. Either way
            // each row ends with a newline.
            bool addLineBreak = false;
            bool addTabulator = false;

            if (expopt.LineBreak == AppDialogs.EnumExpLineBreak.Linebreak)
                addTabulator = true;
            else
                addLineBreak = true;

            StringBuilder dataRowsSb = new StringBuilder();
        
            // One builder is reused across rows and emptied at the start of each row by setting
            // its Length to zero.
            foreach (DataRow dr in dt.Rows)
            {   dataRowsSb.Length = 0;
                dataRowsSb.Append("<row>");

                // add line-break + suffix-tab
                if (addTabulator == true)
                    dataRowsSb.Append("\n");
			
                // xml body
                foreach (DataColumn dc in dt.Columns)
                {
                    // add suffix-tab
                    if (addTabulator == true)
                        dataRowsSb.Append("   ");
				
                    // A value is padded to the column width, then wrapped in the quote string,
                    // then escaped; with width 5 and quote " the value ab becomes "ab   ", whose
                    // quotes are then escaped as &quot;.
                    string value = SetStrWidth(dr[dc].ToString(), expopt.ColumnWidth);

                    // The text is escaped and the column name encoded, so markup in either keeps
                    // the XML well formed; e.g. a column "unit price" becomes <unit_x0020_price>.
                    value = System.Security.SecurityElement.Escape(EncapsStr(value, expopt.EncapsStr));

                    // An empty value becomes a self-closing element; this happens only when the
                    // width is zero and the quote string is empty, since padding or wrapping
                    // otherwise adds characters.
                    if (value.Length > 0)
                        dataRowsSb.Append(
                                string.Format(NyxMain.NyxCI, "<{0}>{1}</{0}>", System.Xml.XmlConvert.EncodeName(dc.ColumnName), value));
                    else
                        dataRowsSb.Append(
                                string.Format(NyxMain.NyxCI, "<{0} />", System.Xml.XmlConvert.EncodeName(dc.ColumnName)));

                    // add line-break
                    if (addTabulator == true)
                        dataRowsSb.Append("\n");
                }

                dataRowsSb.Append("</row>");

                // add line-break
                if (addLineBreak == true || addTabulator == true)
                    dataRowsSb.Append("\n");

                sb.Append(dataRowsSb.ToString());
            }

            // Closes the root element that the header opened with the same identifier.
            return string.Format(NyxMain.NyxCI, "{0}</{1}>", sb.ToString(), identifier);
        }

        private static string Export2Seperated(DataTable dt, AppDialogs.StructExpOpt expopt)
        {
            string exportStr = string.Empty;
            // The separator depends on the export type; see GetSeperator.
            string seperator = GetSeperator(expopt.ExpType);

            // The first line holds the column names, padded and wrapped just like the values, so
            // headers line up with fixed-width columns.
            foreach (DataColumn dc in dt.Columns)
            {
                if (exportStr.Length == 0)
                    exportStr = EncapsStr(SetStrWidth(dc.ColumnName, expopt.ColumnWidth), expopt.EncapsStr);
                else
                    exportStr = string.Format(NyxMain.NyxCI, 
                            "{0}{1}{2}",
                            exportStr, 
                            seperator, 
                            EncapsStr(SetStrWidth(dc.ColumnName, expopt.ColumnWidth), expopt.EncapsStr));
            }

            // Every line, the header included, ends with "\n" alone, whatever the platform.
            exportStr += "\n";

            foreach (DataRow dr in dt.Rows)
            {
                string exportStrTmp = string.Empty;

                foreach (DataColumn dc in dt.Columns)
                {
                    // Example with width 4, quote ' and CSV: the row (1, ab) becomes '1   ','ab
                    // '.
                    string value = SetStrWidth(dr[dc].ToString(), expopt.ColumnWidth);

                    value = EncapsStr(value, expopt.EncapsStr);

                    if (exportStrTmp.Length > 0)
                        exportStrTmp = string.Format(NyxMain.NyxCI, "{0}{1}{2}", exportStrTmp, seperator, value);
                    else
                        exportStrTmp = string.Format(NyxMain.NyxCI, "{0}", value);
                }

                exportStr = string.Format(NyxMain.NyxCI, "{0}{1}\n", exportStr, exportStrTmp);
            }

            return exportStr;
        }

        private static string Export2InsertSqlStm (DataTable dt, AppDialogs.StructExpOpt expopt, string identifier)
        {
            string exportStr = string.Empty;
            string dtColList = string.Empty;

            // The column list is built once and reused in every INSERT; names are joined with
            // commas and are not quoted.
            foreach (DataColumn dc in dt.Columns)
            {
                if (dtColList.Length == 0)
                    dtColList = dc.ColumnName.ToString();
                else
                    dtColList = string.Format(NyxMain.NyxCI, 
                            "{0},{1}", 
                            dtColList, 
                            dc.ColumnName.ToString());
            }

            foreach (DataRow dr in dt.Rows)
            {   string exportStrTmp = string.Empty;

                foreach (DataColumn dc in dt.Columns)
                {
                    // ToString of a DBNull gives an empty string, so nulls are tested separately
                    // below to tell them from real empty strings.
                    string value = dr[dc].ToString();

                    // A database null is written as NULL. Any other value has every occurrence
                    // of the quote string doubled before it is wrapped, so that O'Hara with quote '
                    // becomes 'O''Hara'. With an empty quote string the value is inserted raw.
                    // Column width is not applied here.
                    if (dr.IsNull(dc))
                        value = "NULL";
                    else if (expopt.EncapsStr.Length > 0)
                        value = EncapsStr(
                                value.Replace(expopt.EncapsStr, expopt.EncapsStr + expopt.EncapsStr),
                                expopt.EncapsStr);

                    // The first column opens the statement and each further column adds ",value";
                    // with table t, columns id and name, row (7, O'Hara) and quote ', the result
                    // is INSERT INTO t (id,name) VALUES ('7','O''Hara');
                    if (exportStrTmp.Length == 0)
                        exportStrTmp = string.Format(NyxMain.NyxCI, 
                                "INSERT INTO {0} ({1}) VALUES ({2}", 
                                identifier, 
                                dtColList, 
                                value);
                    else
                        exportStrTmp = string.Format(NyxMain.NyxCI, "{0},{1}", exportStrTmp, value);
                }

                // The closing ");" and a newline end each statement, one line per row.
                exportStr = string.Format(NyxMain.NyxCI, "{0}{1});\n", exportStr, exportStrTmp);
            }

            return exportStr;
        }
        
        private static string Export2DeleteSqlStm (DataTable dt, AppDialogs.StructExpOpt expopt, string identifier)
        {   string exportStr = string.Empty;

            foreach (DataRow dr in dt.Rows)
            {   string exportStrTmp = string.Empty;

                foreach (DataColumn dc in dt.Columns)
                {   string value = dr[dc].ToString();
                    // A null is compared with IS, because a comparison with = NULL never matches
                    // in SQL.
                    string compare = " = ";

                    if (dr.IsNull(dc))
                    {   value = "NULL";
                        compare = " IS ";
                    }
                    else if (expopt.EncapsStr.Length > 0)
                        value = EncapsStr(
                                value.Replace(expopt.EncapsStr, expopt.EncapsStr + expopt.EncapsStr),
                                expopt.EncapsStr);

                    // Every column becomes an equality term, or IS NULL for a database null,
                    // joined with AND, so each generated DELETE matches on all exported columns.
                    if (exportStrTmp.Length == 0)
                        exportStrTmp = string.Format(NyxMain.NyxCI, 
                                "{0}{1}{2}", 
                                dc.ColumnName, 
                                compare, 
                                value);
                    else
                        exportStrTmp = string.Format(NyxMain.NyxCI,
                                "{0} AND {1}{2}{3}", 
                                exportStrTmp, 
                                dc.ColumnName, 
                                compare, 
                                value);
                }

                // Example: table t, quote ' and the row (7, null) give DELETE FROM t WHERE id =
                // '7' AND name IS NULL;
                exportStr = string.Format(NyxMain.NyxCI, 
                        "{0}DELETE FROM {1} WHERE {2};\n", 
                        exportStr, 
                        identifier, 
                        exportStrTmp);
            }

            return exportStr;
        }
        
        private static string Export2Html(DataTable dt, string identifier)
        {   string columnHeader = string.Empty;

            // add columns for header (i.e. column names)
            foreach (DataColumn dc in dt.Columns)
            {
                // Header cells are HTML-encoded like the data cells, so a column named a<b shows
                // as a&lt;b.
                if (columnHeader.Length == 0)
                    columnHeader = string.Format(
                            NyxMain.NyxCI, 
                            "<tr><th>{0}</th>", 
                            System.Net.WebUtility.HtmlEncode(dc.ColumnName));
                else
                    columnHeader = string.Format(
                            NyxMain.NyxCI, 
                            "{0}<th>{1}</th>", 
                            columnHeader, 
                            System.Net.WebUtility.HtmlEncode(dc.ColumnName));
            }

            columnHeader += "</tr>\n";

            //-> new lines according to query result
            // add data as new lines
            string rows = string.Empty; 

            // init css-tag for every other line (zeilumbruch)
            bool altRow = false;
            
            foreach (DataRow dr in dt.Rows)
            {
                string newLine = string.Empty;

                // Rows alternate, starting with a plain one: the first, third and fifth rows get a
                // plain <tr>, and the second, fourth and so on get class crow, which
                // FinalizeHtmlExp shades grey.
                if (altRow == false)
                {   newLine = "<tr>";
                    altRow = true;
                } else {
                    newLine = "<tr class=\"crow\">";
                    altRow = false;
                }

                // add colums, their text encoded so that markup in the data shows as text
                foreach (DataColumn dc in dt.Columns)
                    newLine = string.Format(NyxMain.NyxCI, 
                            "{0}<td>{1}</td>", 
                            newLine, 
                            System.Net.WebUtility.HtmlEncode(dr[dc].ToString()));

                rows = string.Format(NyxMain.NyxCI, 
                        "{0}{1}</tr>\n", 
                        rows, 
                        newLine);
            }

            //-> html template
            return FinalizeHtmlExp(identifier, columnHeader, rows);
        }

        //-------------------------------------------------------------------------------------

        private static string GetSeperator (AppDialogs.EnumExpType exptype)
        {   switch (exptype)
            {
                case AppDialogs.EnumExpType.Csv:
                    return ",";
                case AppDialogs.EnumExpType.Tsv:
                    return "\t";
                case AppDialogs.EnumExpType.Semicolon:
                    return ";";
            }

            // Any other export type falls back to a comma.
            return ",";
        }

        private static string SetStrWidth (string value, int width)
        {
            // Pads on the right with spaces up to width and never truncates; a width of zero, or
            // one not above the length, leaves the value as it is; "ab" with width 5 becomes "ab
            // ".
            if (width > value.Length)
                for (int addSpace = width - value.Length, inc = 0; inc < addSpace; ++inc)
                    value += " ";

            return value;
        }

        private static string EncapsStr(string value, string encapsulateStr)
        {
            // A non-empty wrapper is placed on both sides, so x with " becomes "x"; a wrapper
            // already inside the value is not doubled here, and the SQL formatters double it
            // beforehand.
            if (encapsulateStr.Length > 0)
                return string.Format(NyxMain.NyxCI, 
                        "{0}{1}{0}", 
                        encapsulateStr, 
                        value);
            
            return value;
        }

        private static string FinalizeHtmlExp(string identifier, string header, string rows)
        {
            // The CSS braces are doubled because string.Format would otherwise read them as
            // placeholders; {0}, the identifier, fills both the title and the legend, {1} the
            // header row and {2} the data rows.
            return
                    string.Format(NyxMain.NyxCI, 
"<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\">\n" +
"<html>\n" +
"<head>\n" +
"  <title>Nyx export - {0}</title>\n" +
"  <meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\n" +
"  <style type=\"text/css\">\n" +
"  <!--\n" +
"  body {{ font-family: Verdana, Arial, Helvetica, sans-serif; font-size: 12px; }} \n" +
"  table {{ font-size: 10px; }} \n" +
"  th {{ font-weight: bold; }} \n" +
"  .crow {{ background-color: #E9E9E9; }} \n" +
"  -->\n" +
"  </style>\n" +
"</head>\n" +
"<body>\n" +
"  <fieldset style=\"width:75%;margin:0 auto;\">\n" +
"    <legend>{0}</legend>\n" +
"    <table style=\"width:100%\">\n" +
"            {1}\n" +
"            {2}\n" +
"    </table>\n" +
"  </fieldset>\n" +
"</body>\n" +
"</html>"

                    // table format
                    , identifier
                    , header
                    , rows);
        }
        #endregion
        //#####################################################################################
    }
}
