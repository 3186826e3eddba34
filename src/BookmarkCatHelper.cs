/*
 * Shows a modal dialog for naming a bookmark category and optionally picking a parent category.
 * Both static entry points fill the combo box with a placeholder followed by every row of
 * NyxMain.DTBookmarks flagged as a category, then show the form. On OK they build an entry marked
 * as a category. The entry is written to the static StrBM, so callers read StrBM after the call
 * returns the DialogResult.
 */
namespace Nyx {
    using Nyx.Properties;
    using NyxSettings;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public class BookmarkCatHelper : Form {
        /// <summary>
        /// Shared by every instance and overwritten on each call, whatever the result: GetCatEntry
        /// stores an empty entry on cancel, and AlterCatEntry stores the bookmark it was given.
        /// </summary>
        private static NyxSettings.UserApplicationSettings.StructBookmark strBM = new NyxSettings.UserApplicationSettings.StructBookmark();
        private Timer fadeTimer;
        private IContainer components;

        private Label _lblName;
        private TextBox _tbName;
        private Label _lblCats;
        private ComboBox _cbCats;
        private Button _btCancel;
        private Button _btOk;

        public static UserApplicationSettings.StructBookmark StrBM {
            get {
                return strBM;
            }
            set {
                strBM = value;
            }
        }

        public BookmarkCatHelper() {
            InitializeComponent();
        }

        private void BookmarkCatHelper_Load(object sender, EventArgs e) {
            if (NyxMain.UASett.FadeWindows) {
                FadeWindow();
            }
        }

        /// <summary>
        /// Wired to the name box's TextChanged, so OK is enabled only while the name has at least
        /// one character.
        /// </summary>
        private void _CheckInput(object sender, EventArgs e) {
            if (_tbName.Text.Length > 0) {
                _btOk.Enabled = true;
            } else {
                _btOk.Enabled = false;
            }
        }

        /// <summary>
        /// A property that builds, shows and disposes a form on each read, so reading it twice
        /// opens the dialog twice.
        /// </summary>
        public static DialogResult GetCatEntry {
            get {
                UserApplicationSettings.StructBookmark cat = new UserApplicationSettings.StructBookmark();
                BookmarkCatHelper frm = new BookmarkCatHelper();
                frm._cbCats.Items.Add("Select category...");
                frm._cbCats.SelectedIndex = 0;
                // Concatenating the bool gives the filter "iscat = 'True'", because true converts
                // to the text True.
                DataRow[] _catRows = NyxMain.DTBookmarks.Select("iscat = '" + true + "'");
                foreach (DataRow _catRow in _catRows) {
                    frm._cbCats.Items.Add(_catRow["name"].ToString());
                }
                // With only the placeholder present there is no category to choose, so the box is
                // disabled.
                if (frm._cbCats.Items.Count == 1) {
                    frm._cbCats.Enabled = false;
                }
                DialogResult retval = frm.ShowDialog();
                if (retval == DialogResult.OK) {
                    cat.Name = frm._tbName.Text;
                    cat.IsCat = "true";
                    // Index 0 is the placeholder, so choosing it gives an empty Category rather
                    // than the placeholder text.
                    if (frm._cbCats.SelectedIndex != 0) {
                        cat.Category = frm._cbCats.Text;
                    } else {
                        cat.Category = string.Empty;
                    }
                }
                // The fields were already copied into cat, so the form can be disposed before the
                // result is stored.
                frm.Dispose();
                StrBM = cat;
                return retval;
            }
        }

        /// <summary>
        /// Setting the name box's text below raises TextChanged, so an existing name enables OK
        /// before the dialog opens.
        /// </summary>
        public static DialogResult AlterCatEntry(UserApplicationSettings.StructBookmark bookmark) {
            BookmarkCatHelper frm = new BookmarkCatHelper();
            frm._cbCats.Items.Add("Select category...");
            frm._cbCats.SelectedIndex = 0;
            DataRow[] _catRows = NyxMain.DTBookmarks.Select("iscat = '" + true + "'");
            foreach (DataRow _catRow in _catRows) {
                frm._cbCats.Items.Add(_catRow["name"].ToString());
            }
            if (frm._cbCats.Items.Count > 1) {
                if (bookmark.Category != null) {
                    // Selects the current parent by its text, so a match depends on the category
                    // names in DTBookmarks.
                    frm._cbCats.SelectedItem = bookmark.Category;
                }
            } else {
                frm._cbCats.Enabled = false;
            }
            if ((bookmark.Name != null) && (bookmark.Name.Length > 0)) {
                frm._tbName.Text = bookmark.Name;
            }

            DialogResult retval = frm.ShowDialog();

            if (retval == DialogResult.OK) {
                bookmark.Name = frm._tbName.Text;
                bookmark.IsCat = "true";
                if (frm._cbCats.SelectedIndex != 0) {
                    bookmark.Category = frm._cbCats.Text;
                } else {
                    bookmark.Category = string.Empty;
                }
            }
            frm.Dispose();
            strBM = bookmark;
            return retval;
        }

        /// <summary>
        /// Starts fully transparent, and each timer tick raises the opacity until the form is fully
        /// visible.
        /// </summary>
        private void FadeWindow() {
            this.Opacity = 0;
            this.fadeTimer = new Timer();
            this.fadeTimer.Interval = NyxMain.UASett.FadeWindowDelay;
            this.fadeTimer.Tick += new EventHandler(this.fadeTimer_Tick);
            this.fadeTimer.Enabled = true;
        }

        /// <summary>
        /// Adding 0.1 takes about ten ticks, so with a delay of 50 ms the fade lasts roughly half a
        /// second before the timer stops.
        /// </summary>
        private void fadeTimer_Tick(object sender, EventArgs e) {
            if (this.Opacity < 1) {
                this.Opacity += 0.1f;
            } else {
                this.fadeTimer.Enabled = false;
            }
        }
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BookmarkCatHelper));
            this._lblName = new Label();
            this._tbName = new TextBox();
            this._lblCats = new Label();
            this._cbCats = new ComboBox();
            this._btCancel = new Button();
            this._btOk = new Button();
            base.SuspendLayout();
            resources.ApplyResources(this._lblName, "_lblName");
            this._lblName.Name = "_lblName";
            this._tbName.BackColor = Color.GhostWhite;
            resources.ApplyResources(this._tbName, "_tbName");
            this._tbName.Name = "_tbName";
            this._tbName.TextChanged += new EventHandler(this._CheckInput);
            resources.ApplyResources(this._lblCats, "_lblCats");
            this._lblCats.Name = "_lblCats";
            this._cbCats.BackColor = Color.GhostWhite;
            this._cbCats.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cbCats.FormattingEnabled = true;
            resources.ApplyResources(this._cbCats, "_cbCats");
            this._cbCats.Name = "_cbCats";
            this._btCancel.DialogResult = DialogResult.Cancel;
            this._btCancel.Image = Resources.cancel;
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.Name = "_btCancel";
            this._btCancel.UseVisualStyleBackColor = true;
            this._btOk.DialogResult = DialogResult.OK;
            resources.ApplyResources(this._btOk, "_btOk");
            this._btOk.Image = Resources.accept;
            this._btOk.Name = "_btOk";
            this._btOk.UseVisualStyleBackColor = true;
            base.AcceptButton = this._btOk;
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this._btCancel;
            base.Controls.Add(this._btCancel);
            base.Controls.Add(this._btOk);
            base.Controls.Add(this._lblCats);
            base.Controls.Add(this._cbCats);
            base.Controls.Add(this._tbName);
            base.Controls.Add(this._lblName);
            base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            base.Name = "BookmarkCatHelper";
            base.Load += new EventHandler(this.BookmarkCatHelper_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
