/*
 * Static helpers for the WinForms screens: file dialogs that remember the last folder, bulk check
 * and select changes on list controls, localized message lookup, builders for ListViewItem and
 * TreeNode, list filtering, grid styling from user settings, and per-database column layouts for
 * the table and index ListViews. A dialog that succeeds stores the chosen path in a private static
 * field. The caller then reads that path once through Fullpath after a true result. Both dialogs
 * also record the folder in NyxMain.RTSett, so the next dialog opens there. Field nodes and column
 * layouts branch on NyxMain.ConProfile.ProfileDBType, so the connection profile must be set before
 * they are called.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using Nyx.Classes;

namespace Nyx
{
    /// <summary>
    /// Sealed, with a private constructor and only static members. It groups helpers and holds one
    /// piece of shared state: the dialog path waiting in fullpath.
    /// </summary>
    public sealed class GuiHelper
    {
        /// <summary>
        /// Blocks instantiation; every member is reached through the type name.
        /// </summary>
        private GuiHelper() { }
        /// <summary>
        /// Shared action selector for the ListView, ListBox and DataGridView state helpers. Select
        /// turns every entry on, Unselect turns every entry off, and Invert flips each entry on its
        /// own.
        /// </summary>
        public enum EnumLVSelection
        {
            Select,
            Unselect,
            Invert,
        }
        /// <summary>
        /// Path picked by the last successful file dialog, or empty when none is waiting. Being
        /// static, it is shared by all callers, so a second dialog that succeeds before Fullpath is
        /// read replaces the first path.
        /// </summary>
        private static string fullpath = String.Empty;
        public static string Fullpath
        {
            // Read-once accessor: it returns the stored path and resets the field to empty, so a
            // second read yields an empty string. Example: after the save dialog returns true for
            // C:\out\a.csv, the first read gives that path and the next gives empty.
            get
            {
                string temp = fullpath;
                fullpath = String.Empty;
                return temp;
            }
        }

        public static string GetLastSavePath()
        {
            // Returns the remembered folder only while it still exists on disk. If that folder was
            // deleted or never set, dialogs start in the user's Personal folder instead.
            if (Directory.Exists(NyxMain.RTSett.LastSelectedPath))
                return NyxMain.RTSett.LastSelectedPath;
            else
                return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }
        /// <param name="filename"></param>
        public static void SetLastSavePath(string filename)
        {
            if (filename == null)
                throw new ArgumentNullException("filename", GuiHelper.GetResourceMsg("ArgumentNull"));

            // Keeps everything up to and including the last backslash, so the stored value is a
            // folder with its trailing separator. Example: C:\data\out.csv has its last backslash
            // at index 7, so C:\data\ is stored. A name with no backslash gives -1 and leaves the
            // previous folder untouched.
            int last = filename.LastIndexOf('\\');
            if (last != -1)
                NyxMain.RTSett.LastSelectedPath = filename.Substring(0, last + 1);
        }
        /// <param name="extension"></param>
        /// <param name="filter"></param>
        public static bool SaveFileDialog(string extension, string filter)
        {
            // Both arguments are checked before any dialog is created, so a null never leaves a
            // half-configured dialog on screen.
            if (extension == null)
                throw new ArgumentNullException("extension", GuiHelper.GetResourceMsg("ArgumentNull"));
            if (filter == null)
                throw new ArgumentNullException("filter", GuiHelper.GetResourceMsg("ArgumentNull"));

            // Cleared before the dialog is shown. A cancelled dialog therefore leaves Fullpath
            // empty instead of returning a path from an earlier dialog that was never read.
            fullpath = String.Empty;
            SaveFileDialog sfd = new SaveFileDialog();
            // AddExtension with DefaultExt appends the extension when the user types a bare name;
            // for example, report with csv becomes report.csv. OverwritePrompt asks before an
            // existing file is replaced. With CreatePrompt off, no question is asked when the file
            // does not exist yet.
            sfd.AddExtension = true;
            sfd.CheckPathExists = true;
            sfd.CreatePrompt = false;
            sfd.OverwritePrompt = true;
            sfd.ValidateNames = true;
            sfd.Title = GuiHelper.GetResourceMsg("SaveFilePrompt");
            sfd.DefaultExt = extension;
            sfd.Filter = filter;
            // GetLastSavePath supplies the start folder, which is the remembered folder or
            // Personal as a fallback.
            sfd.InitialDirectory = GetLastSavePath();
            // On OK with a non-empty name, the folder is remembered and the path is stored for one
            // read through Fullpath. The true result tells the caller to read it. Cancel returns
            // false and leaves the field empty.
            if (sfd.ShowDialog() == DialogResult.OK && sfd.FileName.Length > 0)
            {
                GuiHelper.SetLastSavePath(sfd.FileName);
                fullpath = sfd.FileName;
                return true;
            }
            else
                return false;
        }
        /// <param name="filter"></param>
        public static bool OpenFileDialog(string filter)
        {
            if (filter == null)
                throw new ArgumentNullException("filter", GuiHelper.GetResourceMsg("ArgumentNull"));

            // Unlike the save dialog, this one does not clear fullpath first. After a cancel,
            // Fullpath still returns any earlier path that was never read.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.AddExtension = true;
            ofd.CheckPathExists = true;
            // CheckFileExists makes the dialog refuse names of files that do not exist.
            // Multiselect off means FileName holds a single path.
            ofd.CheckFileExists = true;
            ofd.Multiselect = false;
            ofd.ValidateNames = true;
            ofd.Filter = filter;
            ofd.Title = GuiHelper.GetResourceMsg("LoadFilePrompt");
            ofd.InitialDirectory = GetLastSavePath();
            if (ofd.ShowDialog() == DialogResult.OK && ofd.FileName.Length > 0)
            {
                // Both dialogs share SetLastSavePath, so opening a file also moves the start
                // folder for later save dialogs.
                SetLastSavePath(ofd.FileName);
                fullpath = ofd.FileName;
                return true;
            }
            else
                return false;
        }
        /// <param name="listview"></param>
        /// <param name="lvAction"></param>
        public static void ListViewCheckedState(ListView listview, EnumLVSelection lvAction)
        {
            if (listview == null)
                throw new ArgumentNullException("listview", GuiHelper.GetResourceMsg("ArgumentNull"));

            // An action value outside the three enum members matches no case and leaves every item
            // unchanged. An empty ListView also passes through with no change.
            switch (lvAction)
            {
                case EnumLVSelection.Select:
                    
                    foreach (ListViewItem lvItem in listview.Items)
                        lvItem.Checked = true;

                    break;
                case EnumLVSelection.Unselect:

                    foreach (ListViewItem lvItem in listview.Items)
                        lvItem.Checked = false;

                    break;
                // Invert flips each item on its own. Example: with A checked and B unchecked, the
                // view ends with A unchecked and B checked.
                case EnumLVSelection.Invert:
                    foreach (ListViewItem lvItem in listview.Items)
                        if (lvItem.Checked)
                            lvItem.Checked = false;
                        else
                            lvItem.Checked = true;

                    break;
            }
        }
        /// <param name="listview"></param>
        /// <param name="lvAction"></param>
        public static void ListViewSelectedState(ListView listview, EnumLVSelection lvAction)
        {
            if (listview == null)
                throw new ArgumentNullException("listview", GuiHelper.GetResourceMsg("ArgumentNull"));

            // Same three-way switch as ListViewCheckedState, but it works on each item's Selected
            // flag instead of Checked.
            switch (lvAction)
            {
                case EnumLVSelection.Select:

                    foreach (ListViewItem lvItem in listview.Items)
                        lvItem.Selected = true;

                    break;
                case EnumLVSelection.Unselect:

                    foreach (ListViewItem lvItem in listview.Items)
                        lvItem.Selected = false;

                    break;
                case EnumLVSelection.Invert:

                    // Each item's own Selected flag is tested in turn, so the result is the
                    // complement of the selection at the moment of the call.
                    foreach (ListViewItem lvItem in listview.Items)
                        if (lvItem.Selected)
                            lvItem.Selected = false;
                        else
                            lvItem.Selected = true;

                    break;
            }
        }
        /// <param name="listbox"></param>
        /// <param name="lvAction"></param>
        public static void ListBoxSelectState(ListBox listbox, EnumLVSelection lvAction)
        {
            if (listbox == null)
                throw new ArgumentNullException("listbox", GuiHelper.GetResourceMsg("ArgumentNull"));

            // ListBox items are plain objects with no Selected property. Selection is therefore
            // driven by index through SetSelected and GetSelected over 0 to Count-1.
            switch (lvAction)
            {
                case EnumLVSelection.Select:

                    for (int i = 0; i < listbox.Items.Count; i++)
                        listbox.SetSelected(i, true);

                    break;

                case EnumLVSelection.Unselect:

                    for (int i = 0; i < listbox.Items.Count; i++)
                        listbox.SetSelected(i, false);

                    break;

                case EnumLVSelection.Invert:

                    // Example with three items where only index 1 is selected: indices 0 and 2
                    // become selected and index 1 is cleared.
                    for (int i = 0; i < listbox.Items.Count; i++)
                        if (listbox.GetSelected(i))
                            listbox.SetSelected(i, false);
                        else
                            listbox.SetSelected(i, true);

                    break;
            }
        }
        /// <param name="dgv"></param>
        /// <param name="lvAction"></param>
        public static void DataGridViewRowSelectState(DataGridView dgv, EnumLVSelection lvAction)
        {
            if (dgv == null)
                throw new ArgumentNullException("dgv", GuiHelper.GetResourceMsg("ArgumentNull"));

            switch (lvAction)
            {
                case EnumLVSelection.Select:

                    // SelectAll selects according to the grid's SelectionMode, which may mean
                    // cells rather than whole rows. Unselect and Invert below work on each row's
                    // Selected flag instead.
                    dgv.SelectAll();

                    break;

                case EnumLVSelection.Unselect:

                    foreach (DataGridViewRow dgvRow in dgv.Rows)
                        dgvRow.Selected = false;

                    break;

                case EnumLVSelection.Invert:

                    // Invert toggles each row's Selected flag one row at a time, in the order of
                    // Rows.
                    foreach (DataGridViewRow dgvRow in dgv.Rows)
                        if (dgvRow.Selected)
                            dgvRow.Selected = false;
                        else
                            dgvRow.Selected = true;

                    break;
            }
        }
        /// <param name="variable"></param>
        /// <returns></returns>
        public static string GetResourceMsg(string variable)
        {
            if (variable == null)
                throw new ArgumentNullException("variable", GuiHelper.GetResourceMsg("ArgumentNull"));

            // Each call builds a new ResourceManager over the executing assembly's Nyx.Nyx
            // resources and looks the key up in the culture NyxMain.NyxCI. The literal sequence
            // \lf in the text becomes a real line break, so resource strings can hold multi-line
            // messages. The null check reuses this same method with the ArgumentNull key.
            ResourceManager resman = new ResourceManager("Nyx.Nyx", Assembly.GetExecutingAssembly());

            if (resman != null)
                return resman.GetString(variable, NyxMain.NyxCI).Replace(@"\lf", "\n");
            else
                return String.Empty;
        }
        /// <param name="variable"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static string GetResourceMsg(string variable, params string[] parameters)
        {
            if (variable == null)
                throw new ArgumentNullException("variable", GuiHelper.GetResourceMsg("ArgumentNull"));
            if (parameters == null)
                throw new ArgumentNullException("parameters", GuiHelper.GetResourceMsg("ArgumentNull"));

            ResourceManager resman = new ResourceManager("Nyx.Nyx", Assembly.GetExecutingAssembly());

            // The resource text is a composite format whose {0}, {1} and later placeholders take
            // the parameters, formatted with NyxMain.NyxCI. The \lf replacement runs after
            // formatting, so a \lf inside a parameter also becomes a line break. Example: Saved
            // {0}\lf done with a.sql yields Saved a.sql, a newline, then done. Fewer parameters
            // than placeholders throws a FormatException.
            if (resman != null)
                return String.Format(NyxMain.NyxCI, resman.GetString(variable, NyxMain.NyxCI),
                    parameters).Replace(@"\lf", "\n");
            else
                return String.Empty;
        }
        /// <param name="text"></param>
        /// <returns></returns>
        public static ListViewItem BuildListViewItem(string text)
        {
            if (text == null)
                throw new ArgumentNullException("text", GuiHelper.GetResourceMsg("ArgumentNull"));

            // Name is set to the text so the item can later be found by key, for example through
            // Items[key] or Items.ContainsKey.
            return new ListViewItem(text) { Name = text };
        }
        /// <param name="items"></param>
        /// <returns></returns>
        public static ListViewItem BuildListViewItem(string[] items)
        {
            if (items == null)
                throw new ArgumentNullException("items", GuiHelper.GetResourceMsg("ArgumentNull"));

            ListViewItem lvItem = new ListViewItem();
            
            // An empty array gives a blank item with no text, no name and no subitems, rather than
            // an exception. Otherwise the first string becomes the text and key, and the rest
            // become subitems 1, 2 and so on. Example: {id, int, NO} yields text id with subitems
            // int and NO.
            if (items.Length > 0)
            {
                lvItem.Text = items[0];
                lvItem.Name = items[0];
                for (int i = 1; i < items.Length; i++)
                    lvItem.SubItems.Add(items[i]);
            }

            return lvItem;
        }
        /// <param name="text"></param>
        /// <param name="subitem"></param>
        /// <returns></returns>
        public static ListViewItem BuildListViewItem(string text, string subitem)
        {
            if (text == null)
                throw new ArgumentNullException("text", GuiHelper.GetResourceMsg("ArgumentNull"));
            if (subitem == null)
                throw new ArgumentNullException("subitem", GuiHelper.GetResourceMsg("ArgumentNull"));

            // Produces a two-column row: text in column 0, used also as the key, and subitem in
            // column 1.
            ListViewItem lvItem = new ListViewItem(text) { Name = text };
            lvItem.SubItems.Add(subitem);

            return lvItem;
        }
        /// <param name="text"></param>
        /// <param name="subitems"></param>
        /// <returns></returns>
        public static ListViewItem BuildListViewItem(string text, string[] subitems)
        {
            if (text == null)
                throw new ArgumentNullException("text", GuiHelper.GetResourceMsg("ArgumentNull"));
            if (subitems == null)
                throw new ArgumentNullException("subitem", GuiHelper.GetResourceMsg("ArgumentNull"));

            // Every string in subitems becomes a following column. Text id with {int, NO} gives
            // the same row as the array overload with {id, int, NO}, and an empty subitems array
            // gives a single-column item.
            ListViewItem lvItem = new ListViewItem() { Text = text, Name = text };

            foreach (string subitem in subitems)
                lvItem.SubItems.Add(subitem);

            return lvItem;
        }
        /// <param name="lv"></param>
        /// <param name="lvcs"></param>
        /// <param name="colIndex"></param>
        public static void ListViewSort(ListView lv, ListViewColumnSorter lvcs, int colIndex)
        {
            if (lvcs == null)
                throw new ArgumentNullException("lvcs", GuiHelper.GetResourceMsg("ArgumentNull"));
            if (lv == null)
                throw new ArgumentNullException("listview", GuiHelper.GetResourceMsg("ArgumentNull"));

            // Clicking the current sort column flips the direction, and any other column becomes
            // the sort column in ascending order. Example: sorted by column 2 ascending, a click
            // on 2 gives descending, then a click on 3 gives column 3 ascending.
            if (colIndex == lvcs.SortColumn)
            {
                if (lvcs.Order == SortOrder.Ascending)
                    lvcs.Order = SortOrder.Descending;
                else
                    lvcs.Order = SortOrder.Ascending;
            }
            else
            {
                lvcs.SortColumn = colIndex;
                lvcs.Order = SortOrder.Ascending;
            }

            // ListView.Sort reorders with the view's ListViewItemSorter, so lvcs must be that
            // sorter for the new column and order to take effect.
            lv.Sort();
        }
        /// <param name="listview"></param>
        /// <param name="subitem"></param>
        /// <returns></returns>
        public static string[] GetSelectedItems(ListView listview, int subitem)
        {
            if (listview == null)
                throw new ArgumentNullException("listview", GuiHelper.GetResourceMsg("ArgumentNull"));
                       
            // No selection or a negative index yields an empty array rather than null, so callers
            // can loop without a null check.
            if (listview.SelectedItems.Count == 0 || subitem < 0)
                return new string[0];

            string[] items = new string[listview.SelectedItems.Count];
            // Results follow the order of SelectedItems. Subitem 0 is the item text itself, so
            // passing 0 returns the selected item texts. The index must be below every selected
            // item's subitem count.
            for (int i = 0; i < items.Length; i++)
                items[i] = listview.SelectedItems[i].SubItems[subitem].Text.ToString();

            return items;
        }
        /// <param name="filter"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static string[] FilterList(string filter, ArrayList list)
        {
            if (filter == null)
                throw new ArgumentNullException("filter", GuiHelper.GetResourceMsg("ArgumentNull"));
            if (list == null)
                throw new ArgumentNullException("list", GuiHelper.GetResourceMsg("ArgumentNull"));

            // The filter and each item are upper-cased in NyxMain.NyxCI, which makes this a
            // case-insensitive substring test. An empty filter is contained in every string, so
            // every non-null item passes.
            filter = filter.ToUpper(NyxMain.NyxCI);
            ArrayList result = new ArrayList();
            
            // foreach casts each element to string, so the ArrayList must hold only strings or
            // nulls. Null entries are skipped, and matches keep their original casing and order.
            foreach (string item in list)
            {
                if ((item != null) && item.ToUpper(NyxMain.NyxCI).Contains(filter))
                    result.Add(item);
            }

            // Copied into a string array sized to the match count, which gives an empty array when
            // nothing matches.
            string[] items = new string[result.Count];
            result.CopyTo(items);

            return items;
        }
        /// <param name="filter"></param>
        /// <param name="lpo"></param>
        /// <returns></returns>
        public static Collection<PreviewObject> FilterList(string filter, Collection<PreviewObject> lpo)
        {
            if (filter == null)
                throw new ArgumentNullException("filter", GuiHelper.GetResourceMsg("ArgumentNull"));
            if (lpo == null)
                throw new ArgumentNullException("lpo", GuiHelper.GetResourceMsg("ArgumentNull"));

            // Same upper-case substring rule as the ArrayList overload, applied to each
            // PreviewObject's Name. Elements and their names must be non-null. The matching
            // objects themselves are added to the result, so it shares them with lpo.
            filter = filter.ToUpper(NyxMain.NyxCI);
            Collection<PreviewObject> result = new Collection<PreviewObject>();

            foreach (PreviewObject item in lpo)
            {
                if (item.Name.ToUpper(NyxMain.NyxCI).Contains(filter))
                {
                    result.Add(item);
                }
            }

            return result;
        }
        /// <param name="tablename"></param>
        /// <returns></returns>
        public static TreeNode SqlBldrGetTableTN(string tablename)
        {
            if (tablename == null)
                throw new ArgumentNullException("tablename", GuiHelper.GetResourceMsg("ArgumentNull"));

            // Builds a table node holding one child whose caption and key both come from the
            // SBReceivingFields resource. That gives the node an expand marker while it holds no
            // field nodes. The tooltip prefix Table: is fixed text, not a resource.
            TreeNode tablenode = new TreeNode() { Text = tablename, Name = tablename,
                ToolTipText = "Table: " + tablename };
            TreeNode fields = new TreeNode() { Text = GetResourceMsg("SBReceivingFields"),
                Name = GetResourceMsg("SBReceivingFields") };
            tablenode.Nodes.Add(fields);

            return tablenode;
        }
        /// <param name="strTblDesc"></param>
        /// <returns></returns>
        public static TreeNode SqlBldrGetTableDescTN(TableDetails strTblDesc)
        {
            // strTblDesc must not be null, because its Name is read at once. The node key is the
            // plain field name, while the visible text may carry an index prefix.
            TreeNode fieldnode = new TreeNode() { Name = strTblDesc.Name };

            // A null HasIndex means no index code, so the text is just name / type, for example id
            // / int, in the default colour.
            if (strTblDesc.HasIndex == null)
                fieldnode.Text = String.Format(NyxMain.NyxCI, "{0} / {1}", strTblDesc.Name, strTblDesc.Type);
            else
            {
                string indextype = string.Empty;
                // HasIndex is matched exactly, trailing spaces included: P , I  and P I  end in a
                // space, while U, P U, I U and P I U do not. Any other value, an empty string
                // included, leaves the prefix empty and the colour unchanged, so the text is plain
                // id / int.
                switch (strTblDesc.HasIndex)
                {
                    case @"P ":
                        indextype = @"P / ";
                        fieldnode.ForeColor = Color.Green;
                        break;
                    case @"I ":
                        indextype = @"I / ";
                        fieldnode.ForeColor = Color.YellowGreen;
                        break;
                    case @"U":
                        indextype = @"U / ";
                        fieldnode.ForeColor = Color.Red;
                        break;
                    case @"P I ":
                        indextype = @"PI / ";
                        fieldnode.ForeColor = Color.Green;
                        break;
                    case @"P U":
                        indextype = @"PU / ";
                        fieldnode.ForeColor = Color.Green;
                        break;
                    case @"I U":
                        indextype = @"IU / ";
                        fieldnode.ForeColor = Color.YellowGreen;
                        break;
                    case @"P I U":
                        indextype = @"PIU / ";
                        fieldnode.ForeColor = Color.Green;
                        break;
                }
                // Example: HasIndex P I  with field id of type int yields PI / id / int in green.
                fieldnode.Text = String.Format(NyxMain.NyxCI, "{0}{1} / {2}", indextype, strTblDesc.Name, strTblDesc.Type);

            }

            // The tooltip lists different TableDetails fields per database type; for any other
            // ProfileDBType the tooltip stays unset. A null HasIndex prints as an empty Index
            // entry, since String.Format renders null as empty.
            switch (NyxMain.ConProfile.ProfileDBType)
            {
                case NyxSettings.DBType.MYSQL:
                    fieldnode.ToolTipText = String.Format(NyxMain.NyxCI,
                        "Index: {0}" + "\n" + "Name: {1}" + "\n" + "Type: {2}" + "\n" +
                        "Null: {3}" + "\n" + "Default: {4}" + "\n" + "Extra: {5}",
                        strTblDesc.HasIndex, strTblDesc.Name, strTblDesc.Type, strTblDesc.Null,
                        strTblDesc.DefaultValue, strTblDesc.Extra);
                    break;
                case NyxSettings.DBType.ORACLE:
                    fieldnode.ToolTipText = String.Format(NyxMain.NyxCI,
                        "Index: {0}" + "\n" + "Name: {1}" + "\n" + "Type: {2}" + "\n" +
                        "Length: {3}" + "\n" + "Precision: {4}",
                        strTblDesc.HasIndex, strTblDesc.Name, strTblDesc.Type, strTblDesc.Length,
                        strTblDesc.Precision);
                    break;
                case NyxSettings.DBType.MSSQL:
                    fieldnode.ToolTipText = String.Format(NyxMain.NyxCI,
                        "Index: {0}" + "\n" + "Name: {1}" + "\n" + "Type: {2}" + "\n" +
                        "Length: {3}" + "\n" + "Precision: {4}" + "\n" + "IsNullable: {5}",
                        strTblDesc.HasIndex, strTblDesc.Name, strTblDesc.Type, strTblDesc.Length,
                        strTblDesc.Precision, strTblDesc.Null);
                    break;
                case NyxSettings.DBType.POSTGRESQL:
                    // For PostgreSQL, the Precision value is shown as Var. Length and Null as
                    // NotNull, matching the varlength and notnull columns set up by SetPGSqlLView.
                    fieldnode.ToolTipText = String.Format(NyxMain.NyxCI,
                        "Index: {0}" + "\n" + "Name: {1}" + "\n" + "Type: {2}" + "\n" + "Length: {3}" +
                        "\n" + "Var. Length: {4}" + "\n" + "NotNull: {5}",
                        strTblDesc.HasIndex, strTblDesc.Name, strTblDesc.Type, strTblDesc.Length,
                        strTblDesc.Precision, strTblDesc.Null);
                    break;
            }

            // The whole TableDetails object is kept in Tag, so code that receives the node can get
            // every column detail back from it.
            fieldnode.Tag = strTblDesc;

            return fieldnode;
        }
        /// <param name="uaSett"></param>
        /// <param name="dgv"></param>
        /// <returns></returns>
        public static DataGridView DataGridViewFormat(NyxSettings.UserApplicationSettings uaSett, DataGridView dgv)
        {
            // Applies the user's font and colours to dgv and returns the same instance, so the
            // call can be used inline in an assignment.
            if (uaSett == null)
                throw new ArgumentNullException("uaSett", GuiHelper.GetResourceMsg("ArgumentNull"));
            if (dgv == null)
                throw new ArgumentNullException("dgv", GuiHelper.GetResourceMsg("ArgumentNull"));



            // These defaults are kept for any colour setting left at 0, its unset value.
            Color fc = Color.Black;             // Default DataGridView ForeColor
            Color bc = Color.White;             // Default DataGridView BackColor
            Color sfc = Color.AliceBlue;        // Default DataGridView SelectionForeColor
            Color sbc = Color.Gray;             // Default DataGridView SelectionBackColor
            Color afc = Color.Black;            // Default DataGridView AlternatingRowsForeColor
            Color abc = Color.GhostWhite;       // Default DataGridView AlternatingRowsBackColor
            
            DataGridViewCellStyle dgvcelsty = new DataGridViewCellStyle();



            /* FONT */
            Font f;
            // An empty font setting keeps the grid's current font. A non-empty one is applied
            // whatever GetFont returns, so a malformed string sets Verdana 8 regular.
            if (uaSett.DataGridFont.Length > 0)
            {
                GetFont(uaSett.DataGridFont, out f);
                dgv.Font = f;
            }
            

            
            /* DEFAULT CELL */
            Color color = Color.FromArgb(uaSett.DataGridForeColor);
            // Color.FromArgb takes the stored 32-bit ARGB value, and only a value of exactly 0
            // keeps the default. Example: a stored opaque red is nonzero and replaces Color.Black.
            // The same test repeats for the back and selection colours below.
            if (color.ToArgb() != 0)
                fc = color;
            dgvcelsty.ForeColor = fc;

            color = Color.FromArgb(uaSett.DataGridBackColor);
            if (color.ToArgb() != 0)
                bc = color;
            dgvcelsty.BackColor = bc;


            color = Color.FromArgb(uaSett.DataGridSelForeColor);
            if (color.ToArgb() != 0)
                sfc = color;
            dgvcelsty.SelectionForeColor = sfc;

            color = Color.FromArgb(uaSett.DataGridSelBackColor);
            if (color.ToArgb() != 0)
                sbc = color;
            dgvcelsty.SelectionBackColor = sbc;

            // The row default style carries both the normal and the selection colours. Every row
            // not overridden by the alternating style uses them.
            dgv.RowsDefaultCellStyle = dgvcelsty;



            /* ALTERNATING ROWS */
            dgvcelsty = new DataGridViewCellStyle();

            // A fresh style is built for alternating rows and given the same selection colours, so
            // selected rows look alike on odd and even lines. Only the fore and back colours
            // differ.
            dgvcelsty.SelectionForeColor = sfc;
            dgvcelsty.SelectionBackColor = sbc;


            color = Color.FromArgb(uaSett.DataGridAltForeColor);
            // Alternating colours follow the same 0-means-default rule and fall back to black on
            // GhostWhite.
            if (color.ToArgb() != 0)
                afc = color;
            dgvcelsty.ForeColor = afc;
            
            color = Color.FromArgb(uaSett.DataGridAltBackColor);
            if (color.ToArgb() != 0)
                abc = color;
            dgvcelsty.BackColor = abc;

            // AlternatingRowsDefaultCellStyle is layered over RowsDefaultCellStyle for every
            // second row.
            dgv.AlternatingRowsDefaultCellStyle = dgvcelsty;

            return dgv;
        }
        /// <param name="fontStr"></param>
        /// <param name="convFont"></param>
        /// <returns></returns>
        public static bool GetFont(string fontStr, out Font convFont)
        {
            if (fontStr == null)
                throw new ArgumentNullException("fontStr", GuiHelper.GetResourceMsg("ArgumentNull"));

            // Expects name;size;style, for example Arial;10;Bold. Any other number of parts, such
            // as a missing style or a name containing a semicolon, takes the fallback branch.
            string[] fields = fontStr.Split(new char[] { ';' });
            if (fields.Length == 3)
            {
                FontStyle fs;
                // Only the exact strings Bold, Italic and Bold, Italic are recognised; anything
                // else, such as Underline or different spacing, becomes Regular. These match how
                // FontStyle values print through ToString, for example Bold | Italic prints as
                // Bold, Italic.
                switch (fields[2])
                {
                    case "Bold, Italic":
                        fs = FontStyle.Bold | FontStyle.Italic;
                        break;
                    case "Bold":
                        fs = FontStyle.Bold; 
                        break;
                    case "Italic":
                        fs = FontStyle.Italic; 
                        break;
                    default:
                        fs = FontStyle.Regular;
                        break;
                }
                float fsz = 0;
                // The size is parsed with the current culture by Single.TryParse, and an
                // unparsable size falls back to 8. Example: Arial;abc;Italic gives Arial 8 italic
                // and still returns true.
                if (!Single.TryParse(fields[1], out fsz))
                    fsz = 8.0F;
                convFont = new Font(fields[0], fsz, fs);
                return true;
            }
            else
                convFont = new Font("Verdana", 8.0F, FontStyle.Regular);

            return false;
        }

        /// <param name="lvTableDesc"></param>
        /// <param name="lvIndexes"></param>
        /// <param name="lvIndexDesc"></param>
        public static void InitListView(ListView lvTableDesc, ListView lvIndexes, ListView lvIndexDesc)
        {
            // Chooses the column layout by the active connection profile; an unlisted database
            // type leaves all three ListViews untouched. None of the three views is null-checked,
            // so each must be supplied.
            switch (NyxMain.ConProfile.ProfileDBType)
            {
                case NyxSettings.DBType.MYSQL:
                    SetMySqlLView(lvTableDesc, lvIndexes, lvIndexDesc);
                    break;
                case NyxSettings.DBType.ORACLE:
                    SetOracleLView(lvTableDesc, lvIndexes, lvIndexDesc);
                    break;
                case NyxSettings.DBType.MSSQL:
                    SetMSSqlLView(lvTableDesc, lvIndexes, lvIndexDesc);
                    break;
                case NyxSettings.DBType.POSTGRESQL:
                    SetPGSqlLView(lvTableDesc, lvIndexes, lvIndexDesc);
                    break;
            }
        }
        /// <param name="lvTableDescribe">Describe ListView.</param>
        /// <param name="lvIndexDetails">Details ListView.</param>
        /// <param name="lvIndexDescribe">Describe ListView.</param>
        private static void SetMySqlLView(ListView lvTableDescribe, ListView lvIndexDetails, ListView lvIndexDescribe)
        {
            // Each header gets localized text from the resources, a width in pixels and a Name
            // key, so columns can be reached by key through Columns[key].
            ColumnHeader lvchDescribeIndex = new ColumnHeader();
            ColumnHeader lvchDescribeField = new ColumnHeader();
            ColumnHeader lvchDescribeType = new ColumnHeader();
            ColumnHeader lvchDescribeNotNull = new ColumnHeader();
            ColumnHeader lvchDescribeDefault = new ColumnHeader();
            ColumnHeader lvchDescribeExtra = new ColumnHeader();
            ColumnHeader lvchDescribeCollation = new ColumnHeader();
            ColumnHeader lvchDescribeComment = new ColumnHeader();

            lvchDescribeIndex.Text = GuiHelper.GetResourceMsg("GHLVIndexes");
            lvchDescribeIndex.Width = 25;
            lvchDescribeIndex.Name = "idx";

            lvchDescribeField.Text = GuiHelper.GetResourceMsg("GHLVField");
            lvchDescribeField.Width = 100;
            lvchDescribeField.Name = "field";

            lvchDescribeType.Text = GuiHelper.GetResourceMsg("GHLVType");
            lvchDescribeType.Width = 80;
            lvchDescribeType.Name = "type";

            lvchDescribeNotNull.Text = GuiHelper.GetResourceMsg("GHLVNotNull");
            lvchDescribeNotNull.Width = 75;
            lvchDescribeNotNull.Name = "nullv";

            lvchDescribeDefault.Text = GuiHelper.GetResourceMsg("GHLVDefault");
            lvchDescribeDefault.Width = 75;
            lvchDescribeDefault.Name = "defaultv";

            lvchDescribeExtra.Text = GuiHelper.GetResourceMsg("GHLVExtra");
            // No width is set for the extra column, so it keeps the ColumnHeader default width.
            lvchDescribeExtra.Name = "extra";

            lvchDescribeCollation.Text = GuiHelper.GetResourceMsg("GHLVCollation");
            lvchDescribeCollation.Width = 100;
            lvchDescribeCollation.Name = "collation";

            lvchDescribeComment.Text = GuiHelper.GetResourceMsg("GHLVComment");
            lvchDescribeComment.Width = 250;
            lvchDescribeComment.Name = "comment";

            // Clear removes both items and existing columns, so rows from a previous table or
            // database type go away before the new headers are added. Header order fixes which
            // subitem index each column shows, with index 0 being the item text.
            lvTableDescribe.Clear();
            lvTableDescribe.Columns.AddRange(new ColumnHeader[] {
                lvchDescribeIndex, lvchDescribeField, lvchDescribeType, lvchDescribeNotNull,
                lvchDescribeDefault, lvchDescribeExtra, lvchDescribeCollation, lvchDescribeComment });

            ColumnHeader lvchIndexDetailsIndex = new ColumnHeader();
            ColumnHeader lvchIndexDetailsUnique = new ColumnHeader();
            ColumnHeader lvchIndexDetailsFulltext = new ColumnHeader();
            
            lvchIndexDetailsIndex.Text = GuiHelper.GetResourceMsg("GHLVIndex");
            lvchIndexDetailsIndex.Width = 100;
            lvchIndexDetailsIndex.Name = "index";

            lvchIndexDetailsUnique.Text = GuiHelper.GetResourceMsg("GHLVUnique");
            lvchIndexDetailsUnique.Width = 75;
            lvchIndexDetailsUnique.Name = "isunique";

            lvchIndexDetailsFulltext.Text = GuiHelper.GetResourceMsg("GHLVFulltext");
            lvchIndexDetailsFulltext.Width = 75;
            lvchIndexDetailsFulltext.Name = "isfulltext";

            // The index view is rebuilt the same way and also loses its old rows.
            lvIndexDetails.Clear();
            lvIndexDetails.Columns.AddRange(new ColumnHeader[] {
                lvchIndexDetailsIndex, lvchIndexDetailsUnique, lvchIndexDetailsFulltext});

            ColumnHeader lvchIndexDescribeColumnName = new ColumnHeader();
            ColumnHeader lvchIndexDescribeType = new ColumnHeader();
            ColumnHeader lvchIndexDescribePosition = new ColumnHeader();
            ColumnHeader lvchIndexDescribeSubpart = new ColumnHeader();

            lvchIndexDescribeColumnName.Text = GuiHelper.GetResourceMsg("GHLVColumnName");
            lvchIndexDescribeColumnName.Width = 100;
            lvchIndexDescribeColumnName.Name = "columnname";

            lvchIndexDescribeType.Text = GuiHelper.GetResourceMsg("GHLVType");
            lvchIndexDescribeType.Width = 75;
            lvchIndexDescribeType.Name = "type";

            lvchIndexDescribePosition.Text = GuiHelper.GetResourceMsg("GHLVPosition");
            // Numeric columns such as position and subpart are right-aligned.
            lvchIndexDescribePosition.TextAlign = HorizontalAlignment.Right;
            lvchIndexDescribePosition.Width = 75;
            lvchIndexDescribePosition.Name = "position";

            lvchIndexDescribeSubpart.Text = GuiHelper.GetResourceMsg("GHLVSubpart");
            lvchIndexDescribeSubpart.Width = 75;
            lvchIndexDescribeSubpart.TextAlign = HorizontalAlignment.Right;
            lvchIndexDescribeSubpart.Name = "subpart";

            lvIndexDescribe.Clear();
            lvIndexDescribe.Columns.AddRange(new ColumnHeader[] {
                 lvchIndexDescribeColumnName, lvchIndexDescribeType, lvchIndexDescribePosition,
                 lvchIndexDescribeSubpart });
        }
        /// <param name="lvTableDescribe">Describe ListView.</param>
        /// <param name="lvIndexDetails">Details ListView.</param>
        /// <param name="lvIndexDescribe">Describe ListView.</param>
        private static void SetOracleLView(ListView lvTableDescribe, ListView lvIndexDetails, 
            ListView lvIndexDescribe)
        {
            // Oracle layout. It puts length and precision columns in place of the MySQL null,
            // default, extra, collation and comment columns, gives index details primary, unique,
            // status and analysed columns, and adds a descending column to the index description.
            ColumnHeader lvchDescribeIndex = new ColumnHeader();
            ColumnHeader lvchDescribeField = new ColumnHeader();
            ColumnHeader lvchDescribeType = new ColumnHeader();
            ColumnHeader lvchDescribeLength = new ColumnHeader();
            ColumnHeader lvchDescribePrecision = new ColumnHeader();

            lvchDescribeIndex.Text = GuiHelper.GetResourceMsg("GHLVIndexes");
            lvchDescribeIndex.Width = 25;
            // Key names differ from the MySQL layout (indexes instead of idx, for example), so
            // code that looks up columns by key must use the names of the active layout.
            lvchDescribeIndex.Name = "indexes";

            lvchDescribeField.Text = GuiHelper.GetResourceMsg("GHLVField");
            lvchDescribeField.Width = 100;
            lvchDescribeField.Name = "field";

            lvchDescribeType.Text = GuiHelper.GetResourceMsg("GHLVType");
            lvchDescribeType.Width = 80;
            lvchDescribeType.Name = "type";

            lvchDescribeLength.Text = GuiHelper.GetResourceMsg("GHLVLength");
            lvchDescribeLength.TextAlign = HorizontalAlignment.Right;
            lvchDescribeLength.Width = 75;
            lvchDescribeLength.Name = "length";

            lvchDescribePrecision.Text = GuiHelper.GetResourceMsg("GHLVPrecission");
            lvchDescribePrecision.TextAlign = HorizontalAlignment.Right;
            lvchDescribePrecision.Width = 75;
            lvchDescribePrecision.Name = "precission";

            // As in the MySQL layout, Clear drops old rows and columns before the new headers are
            // added.
            lvTableDescribe.Clear();
            lvTableDescribe.Columns.AddRange(new ColumnHeader[] { 
                lvchDescribeIndex, lvchDescribeField, lvchDescribeType, lvchDescribeLength, 
                lvchDescribePrecision });

            ColumnHeader lvchIndexDetailsIndex = new ColumnHeader();
            ColumnHeader lvchIndexDetailsIsPrimaryKey = new ColumnHeader();
            ColumnHeader lvchIndexDetailsIsUnique = new ColumnHeader();
            ColumnHeader lvchIndexDetailsStatus = new ColumnHeader();
            ColumnHeader lvchIndexDetailsAnalyzed = new ColumnHeader();

            lvchIndexDetailsIndex.Text = GuiHelper.GetResourceMsg("GHLVIndex");
            lvchIndexDetailsIndex.Width = 100;
            lvchIndexDetailsIndex.Name = "index";

            lvchIndexDetailsIsPrimaryKey.Text = GuiHelper.GetResourceMsg("GHLVPrimary");
            lvchIndexDetailsIsPrimaryKey.Width = 50;
            lvchIndexDetailsIsPrimaryKey.Name = "isprimary";

            lvchIndexDetailsIsUnique.Text = GuiHelper.GetResourceMsg("GHLVUnique");
            lvchIndexDetailsIsUnique.Width = 50;
            lvchIndexDetailsIsUnique.Name = "isunique";

            lvchIndexDetailsStatus.Text = GuiHelper.GetResourceMsg("GHLVStatus");
            lvchIndexDetailsStatus.Width = 50;
            lvchIndexDetailsStatus.Name = "status";

            lvchIndexDetailsAnalyzed.Text = GuiHelper.GetResourceMsg("GHLVAnalyzed");
            lvchIndexDetailsAnalyzed.Width = 125;
            lvchIndexDetailsAnalyzed.Name = "analyzed";

            lvIndexDetails.Clear();
            lvIndexDetails.Columns.AddRange(new ColumnHeader[] {
                lvchIndexDetailsIndex, lvchIndexDetailsIsPrimaryKey, lvchIndexDetailsIsUnique, 
                lvchIndexDetailsStatus, lvchIndexDetailsAnalyzed });

            ColumnHeader lvchIndexDescribeColumnName = new ColumnHeader();
            ColumnHeader lvchIndexDescribeDataType = new ColumnHeader();
            ColumnHeader lvchIndexDescribePosition = new ColumnHeader();
            ColumnHeader lvchIndexDescribeDescend = new ColumnHeader();

            lvchIndexDescribeColumnName.Text = GuiHelper.GetResourceMsg("GHLVColumnName");
            lvchIndexDescribeColumnName.Width = 100;
            lvchIndexDescribeColumnName.Name = "columnname";

            lvchIndexDescribeDataType.Text = GuiHelper.GetResourceMsg("GHLVType");
            lvchIndexDescribeDataType.Width = 75;
            lvchIndexDescribeDataType.Name = "datatype";

            lvchIndexDescribePosition.Text = GuiHelper.GetResourceMsg("GHLVPosition");
            lvchIndexDescribePosition.TextAlign = HorizontalAlignment.Right;
            lvchIndexDescribePosition.Width = 50;
            lvchIndexDescribePosition.Name = "position";

            lvchIndexDescribeDescend.Text = GuiHelper.GetResourceMsg("GHLVDescending");
            lvchIndexDescribeDescend.Width = 50;
            lvchIndexDescribeDescend.Name = "descend";

            lvIndexDescribe.Clear();
            lvIndexDescribe.Columns.AddRange(new ColumnHeader[] {
                lvchIndexDescribeColumnName, lvchIndexDescribeDataType, lvchIndexDescribePosition,
                lvchIndexDescribeDescend}); 
        }
        /// <param name="lvTableDescribe"></param>
        /// <param name="lvIndexDetails"></param>
        /// <param name="lvIndexDescribe"></param>
        private static void SetMSSqlLView(ListView lvTableDescribe, ListView lvIndexDetails, ListView lvIndexDescribe)
        {
            // SQL Server layout: six table columns ending in a nullability column, four
            // index-detail columns, and a single wide column-name column in the index description
            // view.
            ColumnHeader lvchDescribeIndex = new ColumnHeader();
            ColumnHeader lvchDescribeField = new ColumnHeader();
            ColumnHeader lvchDescribeType = new ColumnHeader();
            ColumnHeader lvchDescribeLength = new ColumnHeader();
            ColumnHeader lvchDescribePrecision = new ColumnHeader();
            ColumnHeader lvchDescribeIsNull = new ColumnHeader();

            lvchDescribeIndex.Text = GuiHelper.GetResourceMsg("GHLVIndexes");
            lvchDescribeIndex.Width = 25;
            lvchDescribeIndex.Name = "indexes";

            lvchDescribeField.Text = GuiHelper.GetResourceMsg("GHLVField");
            lvchDescribeField.Width = 100;
            lvchDescribeField.Name = "field";

            lvchDescribeType.Text = GuiHelper.GetResourceMsg("GHLVType");
            lvchDescribeType.Width = 80;
            lvchDescribeType.Name = "type";

            lvchDescribeLength.Text = GuiHelper.GetResourceMsg("GHLVLength");
            lvchDescribeLength.TextAlign = HorizontalAlignment.Right;
            lvchDescribeLength.Width = 75;
            lvchDescribeLength.Name = "length";

            lvchDescribePrecision.Text = GuiHelper.GetResourceMsg("GHLVPrecission");
            lvchDescribePrecision.TextAlign = HorizontalAlignment.Right;
            lvchDescribePrecision.Width = 75;
            lvchDescribePrecision.Name = "precission";

            lvchDescribeIsNull.Text = GuiHelper.GetResourceMsg("GHLVIsNull");
            lvchDescribeIsNull.Width = 75;
            lvchDescribeIsNull.Name = "isnull";

            lvTableDescribe.Clear();
            lvTableDescribe.Columns.AddRange(new ColumnHeader[] { 
                lvchDescribeIndex, lvchDescribeField, lvchDescribeType, lvchDescribeLength, 
                lvchDescribePrecision, lvchDescribeIsNull });

            ColumnHeader lvchIndexDetailsIndex = new ColumnHeader();
            ColumnHeader lvchIndexDetailsStatus = new ColumnHeader();
            ColumnHeader lvchIndexDetailsFulltext = new ColumnHeader();
            ColumnHeader lvchIndexDetailsDescending = new ColumnHeader();

            lvchIndexDetailsIndex.Text = GuiHelper.GetResourceMsg("GHLVIndex");
            lvchIndexDetailsIndex.Width = 100;
            lvchIndexDetailsIndex.Name = "index";

            lvchIndexDetailsStatus.Text = GuiHelper.GetResourceMsg("GHLVStatus");
            lvchIndexDetailsStatus.Width = 100;
            lvchIndexDetailsStatus.Name = "status";

            lvchIndexDetailsFulltext.Text = GuiHelper.GetResourceMsg("GHLVFulltext");
            lvchIndexDetailsFulltext.Width = 75;
            lvchIndexDetailsFulltext.Name = "fulltext";

            lvchIndexDetailsDescending.Text = GuiHelper.GetResourceMsg("GHLVDescending");
            lvchIndexDetailsDescending.Width = 75;
            lvchIndexDetailsDescending.Name = "descending";

            lvIndexDetails.Clear();
            lvIndexDetails.Columns.AddRange(new ColumnHeader[] { 
                lvchIndexDetailsIndex, lvchIndexDetailsStatus, lvchIndexDetailsFulltext, 
                lvchIndexDetailsDescending });

            ColumnHeader lvchIndexDescribeColumnName = new ColumnHeader();

            lvchIndexDescribeColumnName.Text = GuiHelper.GetResourceMsg("GHLVColumnName");
            lvchIndexDescribeColumnName.Width = 250;
            lvchIndexDescribeColumnName.Name = "columnname";

            // The index description view holds only this one column, so each row there carries
            // just its item text.
            lvIndexDescribe.Clear();
            lvIndexDescribe.Columns.AddRange(new ColumnHeader[] { 
                lvchIndexDescribeColumnName }); 
        }
        /// <param name="lvTableDescribe"></param>
        /// <param name="lvIndexDetails"></param>
        /// <param name="lvIndexDescribe"></param>
        private static void SetPGSqlLView(ListView lvTableDescribe, ListView lvIndexDetails, ListView lvIndexDescribe)
        {
            // PostgreSQL layout: seven table columns with separate length and variable-length
            // columns, index details with primary, unique and clustered flags, and, like SQL
            // Server, a single column-name column for index contents.
            ColumnHeader lvchDescribeIndex = new ColumnHeader();
            ColumnHeader lvchDescribeField = new ColumnHeader();
            ColumnHeader lvchDescribeType = new ColumnHeader();
            ColumnHeader lvchDescribeLength = new ColumnHeader();
            ColumnHeader lvchDescribeVarLength = new ColumnHeader();
            ColumnHeader lvchDescribeNotNull = new ColumnHeader();
            ColumnHeader lvchDescribeDefault = new ColumnHeader();

            lvchDescribeIndex.Text = GuiHelper.GetResourceMsg("GHLVIndexes");
            lvchDescribeIndex.Width = 25;
            lvchDescribeIndex.Name = "indexes";

            lvchDescribeField.Text = GuiHelper.GetResourceMsg("GHLVField");
            lvchDescribeField.Width = 100;
            lvchDescribeField.Name = "field";

            lvchDescribeType.Text = GuiHelper.GetResourceMsg("GHLVType");
            lvchDescribeType.Width = 80;
            lvchDescribeType.Name = "type";

            lvchDescribeLength.Text = GuiHelper.GetResourceMsg("GHLVLength");
            lvchDescribeLength.TextAlign = HorizontalAlignment.Right;
            lvchDescribeLength.Width = 75;
            lvchDescribeLength.Name = "length";

            lvchDescribeVarLength.Text = GuiHelper.GetResourceMsg("GHLVVLength");
            lvchDescribeVarLength.TextAlign = HorizontalAlignment.Right;
            lvchDescribeVarLength.Width = 75;
            lvchDescribeVarLength.Name = "varlength";

            lvchDescribeNotNull.Text = GuiHelper.GetResourceMsg("GHLVNotNull");
            lvchDescribeNotNull.Width = 75;
            // Key notnull here differs from nullv in the MySQL layout, although both use the
            // GHLVNotNull caption.
            lvchDescribeNotNull.Name = "notnull";

            lvchDescribeDefault.Text = GuiHelper.GetResourceMsg("GHLVDefault");
            lvchDescribeDefault.Width = 100;
            lvchDescribeDefault.Name = "default";

            lvTableDescribe.Clear();
            lvTableDescribe.Columns.AddRange(new ColumnHeader[] { 
                lvchDescribeIndex, lvchDescribeField, lvchDescribeType, lvchDescribeLength, 
                lvchDescribeVarLength, lvchDescribeNotNull, lvchDescribeDefault});

            ColumnHeader lvchIndexDetailsIndex = new ColumnHeader();
            ColumnHeader lvchIndexDetailsPrimary = new ColumnHeader();
            ColumnHeader lvchIndexDetailsUnique = new ColumnHeader();
            ColumnHeader lvchIndexDetailsClustered = new ColumnHeader();

            lvchIndexDetailsIndex.Text = GuiHelper.GetResourceMsg("GHLVIndex");
            lvchIndexDetailsIndex.Width = 100;
            lvchIndexDetailsIndex.Name = "index";

            lvchIndexDetailsPrimary.Text = GuiHelper.GetResourceMsg("GHLVPrimary");
            lvchIndexDetailsPrimary.Width = 75;
            lvchIndexDetailsPrimary.Name = "primary";

            lvchIndexDetailsUnique.Text = GuiHelper.GetResourceMsg("GHLVUnique");
            lvchIndexDetailsUnique.Width = 75;
            lvchIndexDetailsUnique.Name = "unique";

            lvchIndexDetailsClustered.Text = GuiHelper.GetResourceMsg("GHLVClustered");
            lvchIndexDetailsClustered.Width = 75;
            lvchIndexDetailsClustered.Name = "clustered";

            // Clear again removes rows and columns left from a previous layout before the four
            // index-detail headers are added.
            lvIndexDetails.Clear();
            lvIndexDetails.Columns.AddRange(new ColumnHeader[] { 
                lvchIndexDetailsIndex, lvchIndexDetailsPrimary, lvchIndexDetailsUnique, 
                lvchIndexDetailsClustered });

            ColumnHeader lvchIndexDescribeColumnName = new ColumnHeader();

            lvchIndexDescribeColumnName.Text = GuiHelper.GetResourceMsg("GHLVColumnName");
            lvchIndexDescribeColumnName.Width = 250;
            lvchIndexDescribeColumnName.Name = "columnname";

            lvIndexDescribe.Clear();
            lvIndexDescribe.Columns.AddRange(new ColumnHeader[] { 
                lvchIndexDescribeColumnName }); 
        }
    }
}
