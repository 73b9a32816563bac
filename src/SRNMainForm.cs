/*
 * Runs a file renamer in one window: a folder tree on the left, a listing of the chosen folder on
 * the right, and four text boxes above the list that build a new name for the selected rows. The
 * constructor reads settings from an XML file beside the executable, Load applies them to the
 * window, and FormClosing writes them back. Selecting a tree node fills the list through
 * MakeFileList, which then points a FileSystemWatcher at that folder. The watcher's events keep
 * the rows current after renames, creations and deletions. Rows for files and folders carry their
 * full path in subitem index 4, past the four visible columns, and the renaming, opening, deleting
 * and preview code reads it from there.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SimpleReNamer
{
	public class SRNMainForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// The config file sits in the executable's folder. The constructor reads it and
        /// FormClosing writes it.
        /// </summary>
        public static string configPath = Path.Combine(Application.StartupPath, "config.xml");

		/// <summary>
		/// Tree icons. Drive nodes use index 0 or 1, and folder nodes use 2 when unselected and 3
		/// when selected.
		/// </summary>
		ImageList Icons = new ImageList();
        /// <summary>
        /// Thumbnail images for the LargeIcon view. MakeFileList replaces this list on each
        /// rebuild, so its indexes start at 0 for every listing.
        /// </summary>
        ImageList ThumbList = new ImageList();

        /// <summary>
        /// Settings in use. The constructor replaces this default instance with the loaded file
        /// when one exists, and the settings dialog may replace it again.
        /// </summary>
        public XMLConfig XMLConfigCls = new XMLConfig();
        /// <summary>
        /// The folder node that matches the last segment of OpenDir. It is set while the tree
        /// expands and selected by MakeRootNode afterwards, and stays null when no node matched.
        /// </summary>
        TreeNode End = new TreeNode();
        /// <summary>
        /// The folder MakeRootNode settled on. DirectoryTree_AddDirectory_InternalOnly compares new
        /// nodes against its segments to expand the path down to it.
        /// </summary>
        String OpenDir = "";

        /// <summary>
        /// Cursor position inside the preview picture when the drag began. ImagePreviewMove is true
        /// between MouseDown and MouseUp.
        /// </summary>
        Point ImagePreviewMovePoint = new Point(0, 0);
        bool ImagePreviewMove;

        Boolean XMLSave = true;

        /// <summary>
        /// Shared comparer for the list. ColumnClick changes only its Column, so the column modes
        /// set in the constructor stay in force.
        /// </summary>
        ListViewItemComparer listViewItemSorter;

		/// <summary>
		/// Builds the controls, then exits the process when another process with the same name is
		/// already running, before any config is read. Next it sets up sorting and tree icons. It
		/// loads the settings file, or keeps the XMLConfig defaults and shows a notice when the
		/// file is missing. Last it applies grid lines, preview visibility, the filter check and
		/// column widths. Window geometry and the tree wait for Load.
		/// </summary>
		public SRNMainForm()
		{
			InitializeComponent();
            if (System.Diagnostics.Process.GetProcessesByName(System.Diagnostics.Process.GetCurrentProcess().ProcessName).Length > 1)
            {
                Environment.Exit(0);
            }
            this.listViewItemSorter = new ListViewItemComparer();
            // One mode per column, in column order: name and type as text, size in KB as an
            // integer, and update time as a date.
            this.listViewItemSorter.ColumnModes = new ListViewItemComparer.ComparerMode[4] { 
                ListViewItemComparer.ComparerMode.String,
                ListViewItemComparer.ComparerMode.String,
                ListViewItemComparer.ComparerMode.Integer,
                ListViewItemComparer.ComparerMode.DateTime
            };
            this.DirectoryView.ListViewItemSorter = listViewItemSorter;

            Icons.ColorDepth = ColorDepth.Depth32Bit;
			Icons.ImageSize = new System.Drawing.Size(16, 16);
			Icons.Images.Add(KreisLibrary.GetIcon.GetIconDLL(KreisLibrary.GetIcon.WindowsShellDLL, true, 6));
			Icons.Images.Add(KreisLibrary.GetIcon.GetIconDLL(KreisLibrary.GetIcon.WindowsShellDLL, true, 8));
			Icons.Images.Add(KreisLibrary.GetIcon.GetIconDLL(KreisLibrary.GetIcon.WindowsShellDLL, true, 3));
			Icons.Images.Add(KreisLibrary.GetIcon.GetIconDLL(KreisLibrary.GetIcon.WindowsShellDLL, true, 4));
			DirectoryTree.ImageList = Icons;
			DirectoryTree.PathSeparator = Path.DirectorySeparatorChar.ToString();

            if (File.Exists(configPath))
            {
                XMLConfigCls = (XMLConfig)KreisLibrary.Serialize.XMLDeserialize(typeof(XMLConfig), configPath);
            }
            else
            {
                MessageBox.Show("設定ファイルが存在しません、全て初期値を使用します", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            DirectoryView.GridLines = XMLConfigCls.GridLines;
            pnl_ImagePreview.Visible = XMLConfigCls.ImagePreview;
            フィルタ有効ToolStripMenuItem.Checked = XMLConfigCls.FilterRules;
            // HeaderSize is read by column index, so it needs at least as many entries as there
            // are columns.
            for (int i = 0; i < DirectoryView.Columns.Count; i++)
            {
                DirectoryView.Columns[i].Width = XMLConfigCls.HeaderSize[i];
            }
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナ生成のコード

		private System.ComponentModel.IContainer components;

        private System.Windows.Forms.MenuStrip Menubar;
		private System.Windows.Forms.ToolStripMenuItem ファイルFToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem 終了XToolStripMenuItem;
		private System.Windows.Forms.SplitContainer LeftSplitContainer;
		private System.Windows.Forms.TreeView DirectoryTree;
		private System.Windows.Forms.ColumnHeader ch_Name;
		private System.Windows.Forms.ColumnHeader ch_Type;
		private System.Windows.Forms.ColumnHeader ch_Size;
		private System.Windows.Forms.ColumnHeader ch_Time;
		private System.Windows.Forms.ToolStripMenuItem ヘルプHToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem ヘルプToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem バージョン情報ToolStripMenuItem;
		/// <summary>
		/// btn_rename_Click joins the four rename boxes in screen order: class1 inside 【】, class2
		/// inside [], then the name, then the extension as typed, dot included.
		/// </summary>
		private System.Windows.Forms.TextBox after_class2;
		private System.Windows.Forms.TextBox after_class1;
		private System.Windows.Forms.TextBox after_extension;
		private System.Windows.Forms.TextBox after_name;
		private System.Windows.Forms.Button btn_rename;
		private System.Windows.Forms.StatusStrip Statusbar;
		private System.Windows.Forms.ToolStripStatusLabel ActiveDirPath;
		private System.Windows.Forms.Panel pnl_rename;
		public System.Windows.Forms.ListView DirectoryView;
		public System.Windows.Forms.PictureBox ImagePreview;
		private System.Windows.Forms.ContextMenuStrip listContextMenu;
		private System.Windows.Forms.ToolStripMenuItem 開くToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 削除ToolStripMenuItem1;
		private System.Windows.Forms.Panel pnl_ImagePreview;
		private System.Windows.Forms.Label lbl_CloseIP;
		private System.Windows.Forms.Label lbl_MinusIP;
		private System.Windows.Forms.Label lbl_PlusIP;
		private System.Windows.Forms.ToolStripMenuItem オプションOToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 動作設定ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem フィルタ有効ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 表示VToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 通常リストToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem サムネイルToolStripMenuItem;
        private ToolStripStatusLabel Spring;
        private ToolStripStatusLabel Status;

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Menubar = new System.Windows.Forms.MenuStrip();
            this.ファイルFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.終了XToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.オプションOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.動作設定ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.フィルタ有効ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.表示VToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.通常リストToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.サムネイルToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ヘルプHToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ヘルプToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.バージョン情報ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LeftSplitContainer = new System.Windows.Forms.SplitContainer();
            this.DirectoryTree = new System.Windows.Forms.TreeView();
            this.pnl_ImagePreview = new System.Windows.Forms.Panel();
            this.lbl_MinusIP = new System.Windows.Forms.Label();
            this.lbl_PlusIP = new System.Windows.Forms.Label();
            this.lbl_CloseIP = new System.Windows.Forms.Label();
            this.ImagePreview = new System.Windows.Forms.PictureBox();
            this.DirectoryView = new System.Windows.Forms.ListView();
            this.ch_Name = new System.Windows.Forms.ColumnHeader();
            this.ch_Type = new System.Windows.Forms.ColumnHeader();
            this.ch_Size = new System.Windows.Forms.ColumnHeader();
            this.ch_Time = new System.Windows.Forms.ColumnHeader();
            this.listContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.開くToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.削除ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.pnl_rename = new System.Windows.Forms.Panel();
            this.after_class2 = new System.Windows.Forms.TextBox();
            this.after_class1 = new System.Windows.Forms.TextBox();
            this.btn_rename = new System.Windows.Forms.Button();
            this.after_extension = new System.Windows.Forms.TextBox();
            this.after_name = new System.Windows.Forms.TextBox();
            this.Statusbar = new System.Windows.Forms.StatusStrip();
            this.ActiveDirPath = new System.Windows.Forms.ToolStripStatusLabel();
            this.Spring = new System.Windows.Forms.ToolStripStatusLabel();
            this.Status = new System.Windows.Forms.ToolStripStatusLabel();
            this.Menubar.SuspendLayout();
            this.LeftSplitContainer.Panel1.SuspendLayout();
            this.LeftSplitContainer.Panel2.SuspendLayout();
            this.LeftSplitContainer.SuspendLayout();
            this.pnl_ImagePreview.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImagePreview)).BeginInit();
            this.listContextMenu.SuspendLayout();
            this.pnl_rename.SuspendLayout();
            this.Statusbar.SuspendLayout();
            this.SuspendLayout();
            // 
            // Menubar
            // 
            this.Menubar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ファイルFToolStripMenuItem,
            this.オプションOToolStripMenuItem,
            this.表示VToolStripMenuItem,
            this.ヘルプHToolStripMenuItem});
            this.Menubar.Location = new System.Drawing.Point(0, 0);
            this.Menubar.Name = "Menubar";
            this.Menubar.Size = new System.Drawing.Size(1008, 26);
            this.Menubar.TabIndex = 10;
            this.Menubar.Text = "menuStrip1";
            // 
            // ファイルFToolStripMenuItem
            // 
            this.ファイルFToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.終了XToolStripMenuItem});
            this.ファイルFToolStripMenuItem.Name = "ファイルFToolStripMenuItem";
            this.ファイルFToolStripMenuItem.Size = new System.Drawing.Size(85, 22);
            this.ファイルFToolStripMenuItem.Text = "ファイル(&F)";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(115, 6);
            // 
            // 終了XToolStripMenuItem
            // 
            this.終了XToolStripMenuItem.Name = "終了XToolStripMenuItem";
            this.終了XToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            this.終了XToolStripMenuItem.Text = "終了(&X)";
            this.終了XToolStripMenuItem.Click += new System.EventHandler(this.終了XToolStripMenuItem_Click);
            // 
            // オプションOToolStripMenuItem
            // 
            this.オプションOToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.動作設定ToolStripMenuItem,
            this.フィルタ有効ToolStripMenuItem});
            this.オプションOToolStripMenuItem.Name = "オプションOToolStripMenuItem";
            this.オプションOToolStripMenuItem.Size = new System.Drawing.Size(99, 22);
            this.オプションOToolStripMenuItem.Text = "オプション(&O)";
            // 
            // 動作設定ToolStripMenuItem
            // 
            this.動作設定ToolStripMenuItem.Name = "動作設定ToolStripMenuItem";
            this.動作設定ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.動作設定ToolStripMenuItem.Text = "動作設定";
            this.動作設定ToolStripMenuItem.Click += new System.EventHandler(this.動作設定ToolStripMenuItem_Click);
            // 
            // フィルタ有効ToolStripMenuItem
            // 
            this.フィルタ有効ToolStripMenuItem.Name = "フィルタ有効ToolStripMenuItem";
            this.フィルタ有効ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.フィルタ有効ToolStripMenuItem.Text = "フィルタ有効";
            this.フィルタ有効ToolStripMenuItem.Click += new System.EventHandler(this.フィルタ有効ToolStripMenuItem_Click);
            // 
            // 表示VToolStripMenuItem
            // 
            this.表示VToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.通常リストToolStripMenuItem,
            this.サムネイルToolStripMenuItem});
            this.表示VToolStripMenuItem.Name = "表示VToolStripMenuItem";
            this.表示VToolStripMenuItem.Size = new System.Drawing.Size(62, 22);
            this.表示VToolStripMenuItem.Text = "表示(&V)";
            // 
            // 通常リストToolStripMenuItem
            // 
            this.通常リストToolStripMenuItem.Name = "通常リストToolStripMenuItem";
            this.通常リストToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.通常リストToolStripMenuItem.Text = "通常(リスト)";
            this.通常リストToolStripMenuItem.Click += new System.EventHandler(this.通常リストToolStripMenuItem_Click);
            // 
            // サムネイルToolStripMenuItem
            // 
            this.サムネイルToolStripMenuItem.Name = "サムネイルToolStripMenuItem";
            this.サムネイルToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.サムネイルToolStripMenuItem.Text = "サムネイル";
            this.サムネイルToolStripMenuItem.Click += new System.EventHandler(this.サムネイルToolStripMenuItem_Click);
            // 
            // ヘルプHToolStripMenuItem
            // 
            this.ヘルプHToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ヘルプToolStripMenuItem,
            this.バージョン情報ToolStripMenuItem});
            this.ヘルプHToolStripMenuItem.Name = "ヘルプHToolStripMenuItem";
            this.ヘルプHToolStripMenuItem.Size = new System.Drawing.Size(75, 22);
            this.ヘルプHToolStripMenuItem.Text = "ヘルプ(&H)";
            // 
            // ヘルプToolStripMenuItem
            // 
            this.ヘルプToolStripMenuItem.Name = "ヘルプToolStripMenuItem";
            this.ヘルプToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.ヘルプToolStripMenuItem.Text = "ヘルプ";
            // 
            // バージョン情報ToolStripMenuItem
            // 
            this.バージョン情報ToolStripMenuItem.Name = "バージョン情報ToolStripMenuItem";
            this.バージョン情報ToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.バージョン情報ToolStripMenuItem.Text = "バージョン情報";
            this.バージョン情報ToolStripMenuItem.Click += new System.EventHandler(this.バージョン情報ToolStripMenuItem_Click);
            // 
            // LeftSplitContainer
            // 
            this.LeftSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LeftSplitContainer.Location = new System.Drawing.Point(0, 26);
            this.LeftSplitContainer.Name = "LeftSplitContainer";
            // 
            // LeftSplitContainer.Panel1
            // 
            this.LeftSplitContainer.Panel1.Controls.Add(this.DirectoryTree);
            // 
            // LeftSplitContainer.Panel2
            // 
            this.LeftSplitContainer.Panel2.Controls.Add(this.pnl_ImagePreview);
            this.LeftSplitContainer.Panel2.Controls.Add(this.DirectoryView);
            this.LeftSplitContainer.Panel2.Controls.Add(this.pnl_rename);
            this.LeftSplitContainer.Size = new System.Drawing.Size(1008, 550);
            this.LeftSplitContainer.SplitterDistance = 212;
            this.LeftSplitContainer.TabIndex = 0;
            // 
            // DirectoryTree
            // 
            this.DirectoryTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DirectoryTree.Location = new System.Drawing.Point(0, 0);
            this.DirectoryTree.Name = "DirectoryTree";
            this.DirectoryTree.Size = new System.Drawing.Size(212, 550);
            this.DirectoryTree.TabIndex = 0;
            this.DirectoryTree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.DirTree_BeforeExpand);
            this.DirectoryTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.DirTree_AfterSelect);
            this.DirectoryTree.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.DirectoryTree_NodeMouseClick);
            // 
            // pnl_ImagePreview
            // 
            this.pnl_ImagePreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnl_ImagePreview.Controls.Add(this.lbl_MinusIP);
            this.pnl_ImagePreview.Controls.Add(this.lbl_PlusIP);
            this.pnl_ImagePreview.Controls.Add(this.lbl_CloseIP);
            this.pnl_ImagePreview.Controls.Add(this.ImagePreview);
            this.pnl_ImagePreview.Location = new System.Drawing.Point(558, 60);
            this.pnl_ImagePreview.Name = "pnl_ImagePreview";
            this.pnl_ImagePreview.Size = new System.Drawing.Size(230, 172);
            this.pnl_ImagePreview.TabIndex = 7;
            // 
            // lbl_MinusIP
            // 
            this.lbl_MinusIP.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbl_MinusIP.Location = new System.Drawing.Point(28, 0);
            this.lbl_MinusIP.Name = "lbl_MinusIP";
            this.lbl_MinusIP.Size = new System.Drawing.Size(14, 14);
            this.lbl_MinusIP.TabIndex = 4;
            this.lbl_MinusIP.Text = "-";
            this.lbl_MinusIP.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl_MinusIP.Click += new System.EventHandler(this.lbl_MinusIP_Click);
            // 
            // lbl_PlusIP
            // 
            this.lbl_PlusIP.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbl_PlusIP.Location = new System.Drawing.Point(14, 0);
            this.lbl_PlusIP.Name = "lbl_PlusIP";
            this.lbl_PlusIP.Size = new System.Drawing.Size(14, 14);
            this.lbl_PlusIP.TabIndex = 3;
            this.lbl_PlusIP.Text = "+";
            this.lbl_PlusIP.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl_PlusIP.Click += new System.EventHandler(this.lbl_PlusIP_Click);
            // 
            // lbl_CloseIP
            // 
            this.lbl_CloseIP.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbl_CloseIP.Location = new System.Drawing.Point(0, 0);
            this.lbl_CloseIP.Name = "lbl_CloseIP";
            this.lbl_CloseIP.Size = new System.Drawing.Size(14, 14);
            this.lbl_CloseIP.TabIndex = 2;
            this.lbl_CloseIP.Text = "x";
            this.lbl_CloseIP.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl_CloseIP.Click += new System.EventHandler(this.lbl_CloseIP_Click);
            // 
            // ImagePreview
            // 
            this.ImagePreview.BackColor = System.Drawing.Color.Transparent;
            this.ImagePreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ImagePreview.Location = new System.Drawing.Point(0, 0);
            this.ImagePreview.Name = "ImagePreview";
            this.ImagePreview.Size = new System.Drawing.Size(228, 170);
            this.ImagePreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.ImagePreview.TabIndex = 1;
            this.ImagePreview.TabStop = false;
            this.ImagePreview.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ImagePreview_MouseMove);
            this.ImagePreview.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ImagePreview_MouseDown);
            this.ImagePreview.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ImagePreview_MouseUp);
            // 
            // DirectoryView
            // 
            this.DirectoryView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ch_Name,
            this.ch_Type,
            this.ch_Size,
            this.ch_Time});
            this.DirectoryView.ContextMenuStrip = this.listContextMenu;
            this.DirectoryView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DirectoryView.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.DirectoryView.FullRowSelect = true;
            this.DirectoryView.GridLines = true;
            this.DirectoryView.HideSelection = false;
            this.DirectoryView.LabelEdit = true;
            this.DirectoryView.Location = new System.Drawing.Point(0, 31);
            this.DirectoryView.Name = "DirectoryView";
            this.DirectoryView.ShowGroups = false;
            this.DirectoryView.Size = new System.Drawing.Size(792, 519);
            this.DirectoryView.TabIndex = 0;
            this.DirectoryView.UseCompatibleStateImageBehavior = false;
            this.DirectoryView.View = System.Windows.Forms.View.Details;
            this.DirectoryView.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.DirectoryView_AfterLabelEdit);
            this.DirectoryView.SelectedIndexChanged += new System.EventHandler(this.DirectoryView_SelectedIndexChanged);
            this.DirectoryView.DoubleClick += new System.EventHandler(this.DirectoryView_DoubleClick);
            this.DirectoryView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.DirectoryView_ColumnClick);
            this.DirectoryView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DirectoryView_KeyDown);
            // 
            // ch_Name
            // 
            this.ch_Name.Text = "名前";
            this.ch_Name.Width = 250;
            // 
            // ch_Type
            // 
            this.ch_Type.Text = "タイプ";
            this.ch_Type.Width = 70;
            // 
            // ch_Size
            // 
            this.ch_Size.Text = "サイズ(KB)";
            this.ch_Size.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ch_Size.Width = 90;
            // 
            // ch_Time
            // 
            this.ch_Time.Text = "更新日時";
            this.ch_Time.Width = 140;
            // 
            // listContextMenu
            // 
            this.listContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.開くToolStripMenuItem,
            this.削除ToolStripMenuItem1});
            this.listContextMenu.Name = "listContextMenu";
            this.listContextMenu.Size = new System.Drawing.Size(120, 48);
            // 
            // 開くToolStripMenuItem
            // 
            this.開くToolStripMenuItem.Name = "開くToolStripMenuItem";
            this.開くToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
            this.開くToolStripMenuItem.Text = "開く(&O)";
            this.開くToolStripMenuItem.Click += new System.EventHandler(this.開くToolStripMenuItem_Click);
            // 
            // 削除ToolStripMenuItem1
            // 
            this.削除ToolStripMenuItem1.Name = "削除ToolStripMenuItem1";
            this.削除ToolStripMenuItem1.Size = new System.Drawing.Size(119, 22);
            this.削除ToolStripMenuItem1.Text = "削除(&D)";
            this.削除ToolStripMenuItem1.Click += new System.EventHandler(this.削除ToolStripMenuItem1_Click);
            // 
            // pnl_rename
            // 
            this.pnl_rename.Controls.Add(this.after_class2);
            this.pnl_rename.Controls.Add(this.after_class1);
            this.pnl_rename.Controls.Add(this.btn_rename);
            this.pnl_rename.Controls.Add(this.after_extension);
            this.pnl_rename.Controls.Add(this.after_name);
            this.pnl_rename.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnl_rename.Location = new System.Drawing.Point(0, 0);
            this.pnl_rename.Name = "pnl_rename";
            this.pnl_rename.Size = new System.Drawing.Size(792, 31);
            this.pnl_rename.TabIndex = 2;
            // 
            // after_class2
            // 
            this.after_class2.Location = new System.Drawing.Point(84, 6);
            this.after_class2.Name = "after_class2";
            this.after_class2.Size = new System.Drawing.Size(75, 19);
            this.after_class2.TabIndex = 1;
            // 
            // after_class1
            // 
            this.after_class1.Location = new System.Drawing.Point(3, 6);
            this.after_class1.Name = "after_class1";
            this.after_class1.Size = new System.Drawing.Size(75, 19);
            this.after_class1.TabIndex = 0;
            // 
            // btn_rename
            // 
            this.btn_rename.Location = new System.Drawing.Point(390, 6);
            this.btn_rename.Name = "btn_rename";
            this.btn_rename.Size = new System.Drawing.Size(75, 19);
            this.btn_rename.TabIndex = 4;
            this.btn_rename.Text = "変更(Enter)";
            this.btn_rename.UseVisualStyleBackColor = true;
            this.btn_rename.Click += new System.EventHandler(this.btn_rename_Click);
            // 
            // after_extension
            // 
            this.after_extension.Location = new System.Drawing.Point(327, 6);
            this.after_extension.Name = "after_extension";
            this.after_extension.Size = new System.Drawing.Size(57, 19);
            this.after_extension.TabIndex = 3;
            // 
            // after_name
            // 
            this.after_name.Location = new System.Drawing.Point(165, 6);
            this.after_name.Name = "after_name";
            this.after_name.Size = new System.Drawing.Size(156, 19);
            this.after_name.TabIndex = 2;
            this.after_name.KeyDown += new System.Windows.Forms.KeyEventHandler(this.after_name_KeyDown);
            // 
            // Statusbar
            // 
            this.Statusbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ActiveDirPath,
            this.Spring,
            this.Status});
            this.Statusbar.Location = new System.Drawing.Point(0, 576);
            this.Statusbar.Name = "Statusbar";
            this.Statusbar.Size = new System.Drawing.Size(1008, 23);
            this.Statusbar.TabIndex = 12;
            this.Statusbar.Text = "statusStrip1";
            // 
            // ActiveDirPath
            // 
            this.ActiveDirPath.Name = "ActiveDirPath";
            this.ActiveDirPath.Size = new System.Drawing.Size(87, 18);
            this.ActiveDirPath.Text = "ActiveDirPath";
            this.ActiveDirPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Spring
            // 
            this.Spring.Name = "Spring";
            this.Spring.Size = new System.Drawing.Size(870, 18);
            this.Spring.Spring = true;
            // 
            // Status
            // 
            this.Status.Name = "Status";
            this.Status.Size = new System.Drawing.Size(36, 18);
            this.Status.Text = "IDLE";
            // 
            // SRNMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1008, 599);
            this.Controls.Add(this.LeftSplitContainer);
            this.Controls.Add(this.Menubar);
            this.Controls.Add(this.Statusbar);
            this.DoubleBuffered = true;
            this.MainMenuStrip = this.Menubar;
            this.Name = "SRNMainForm";
            this.Text = "SimpleReNamer";
            this.Load += new System.EventHandler(this.SRNMainForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SRNMainForm_FormClosing);
            this.Menubar.ResumeLayout(false);
            this.Menubar.PerformLayout();
            this.LeftSplitContainer.Panel1.ResumeLayout(false);
            this.LeftSplitContainer.Panel2.ResumeLayout(false);
            this.LeftSplitContainer.ResumeLayout(false);
            this.pnl_ImagePreview.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ImagePreview)).EndInit();
            this.listContextMenu.ResumeLayout(false);
            this.pnl_rename.ResumeLayout(false);
            this.pnl_rename.PerformLayout();
            this.Statusbar.ResumeLayout(false);
            this.Statusbar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion

        /// <summary>
        /// Window geometry is restored here rather than in the constructor. Then the tree is built,
        /// and through node expansion and selection the starting folder gets listed.
        /// </summary>
        private void SRNMainForm_Load(object sender, System.EventArgs e)
		{
            this.WindowState = XMLConfigCls.WindowState;
            this.Size = XMLConfigCls.ClientSize;
            this.Location = XMLConfigCls.ClientLocation;
            this.LeftSplitContainer.SplitterDistance = XMLConfigCls.SplitterDistance;
            this.pnl_ImagePreview.Size = XMLConfigCls.ImagePreviewSize;
            this.pnl_ImagePreview.Location = XMLConfigCls.ImagePreviewLocation;

			this.MakeRootNode(XMLConfigCls.InitialOpenDir);
		}

		/// <summary>
		/// The watcher is stopped and released first, so no file event reaches the list while the
		/// form closes. Then the window, preview panel, splitter and column widths are copied into
		/// the settings, and the whole object is written to configPath. The open folder is stored
		/// only when PrevDirSave is on.
		/// </summary>
		private void SRNMainForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if (this.watchdog != null)
			{
				this.watchdog.EnableRaisingEvents = false;
				this.watchdog.Dispose();
				this.watchdog = null;
			}

            XMLConfigCls.WindowState = this.WindowState;
            XMLConfigCls.ClientLocation = this.Location;
            XMLConfigCls.ClientSize = this.Size;
            XMLConfigCls.ImagePreviewLocation = this.pnl_ImagePreview.Location;
            XMLConfigCls.ImagePreviewSize = this.pnl_ImagePreview.Size;
            XMLConfigCls.SplitterDistance = this.LeftSplitContainer.SplitterDistance;
            if (XMLConfigCls.PrevDirSave)
            {
                XMLConfigCls.InitialOpenDir = this.ActiveDirPath.Text;
            }
            for (int i = 0; i < DirectoryView.Columns.Count; i++)
            {
                XMLConfigCls.HeaderSize[i] = this.DirectoryView.Columns[i].Width;
            }
            KreisLibrary.Serialize.XMLSerialize(typeof(XMLConfig), XMLConfigCls, configPath);
        }

		/// <summary>
		/// Rebuilds the tree from the logical drives, falling back to the user's Personal folder
		/// when the start folder is missing. OpenDir must be set before any node expands. Expanding
		/// the matching drive fires DirTree_BeforeExpand, whose child nodes expand themselves along
		/// OpenDir and record the last one in End. Selecting End afterwards fires AfterSelect,
		/// which lists that folder.
		/// </summary>
		private void MakeRootNode(String InitialOpenDir)
		{
			// Cleared before the rebuild so that a node from an earlier tree is never selected.
			End = null;
			DirectoryTree.Nodes.Clear();

			if (!Directory.Exists(InitialOpenDir))
			{
				InitialOpenDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal); 
			}
			OpenDir = InitialOpenDir;

			// Each drive text, such as C:\, already ends in the separator, which is why
			// GetValidDirPath has doubled separators to collapse.
			String[] dirs = System.Environment.GetLogicalDrives();
			foreach (String dir in dirs)
			{
				TreeNode node_root = new TreeNode(dir);
				// Drive A: gets image 0, and every other drive gets image 1.
				if (dir == "A:\\")
				{
					node_root.ImageIndex = 0;
					node_root.SelectedImageIndex = 0;
				}
				else
				{
					node_root.ImageIndex = 1;
					node_root.SelectedImageIndex = 1;
				}

				DirectoryTree.Nodes.Add(node_root);
				// A placeholder child gives the drive an expander. DirTree_BeforeExpand clears it
				// and loads the real folders.
				node_root.Nodes.Add("dummy");

				// Only the drive holding the start folder is expanded. For C:\Users\x the path
				// root is C:\, so the C:\ node expands and its children carry on down to x.
				if (InitialOpenDir != "" && node_root.Text == Path.GetPathRoot(InitialOpenDir))
				{
					node_root.Expand();
					// When the folder is the drive root itself, such as "C:\" or "/", the drive node
					// is selected.
					if (InitialOpenDir == node_root.Text)
					{
						DirectoryTree.SelectedNode = node_root;
					}
				}

			}

			if (End != null) 
			{
				DirectoryTree.SelectedNode = End;
			}
		}

		/// <summary>
		/// Replaces a node's children with its non-hidden subfolders each time it expands, so the
		/// tree shows the disk as it is at that moment. A folder whose attributes or subfolders
		/// cannot be read throws inside the try and is left out, and the loop goes on. When the
		/// node's path is absent, as with an empty drive, a message asks for a disk and the node
		/// stays empty.
		/// </summary>
		private void DirTree_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			TreeNode node = e.Node;
			node.Nodes.Clear();

			DirectoryInfo current_dir = new DirectoryInfo(GetValidDirPath(node.FullPath));
			if (current_dir.Exists)
			{
				DirectoryInfo[] dirs = current_dir.GetDirectories();
				foreach (DirectoryInfo dir in dirs)
				{
					try 
					{
						if ((dir.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
						{
							DirectoryTree_AddDirectory_InternalOnly(dir, node);
						}
					}
					catch (Exception) 
					{
						continue;
					}
				}
			}
			else 
			{
				MessageBox.Show(current_dir.Root.Name + "にディスクを挿入してください。", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// Adds one folder node under selectedNode. Its subfolders are counted but not added, and a
		/// placeholder shows the expander only when there are some, so the tree loads one level per
		/// expansion.
		/// </summary>
		private void DirectoryTree_AddDirectory_InternalOnly(DirectoryInfo di, TreeNode selectedNode)
		{
			TreeNode node = selectedNode.Nodes.Add(di.Name);
			node.ImageIndex = 2;
			node.SelectedImageIndex = 3;

			DirectoryInfo[] dirs = di.GetDirectories();
			if (dirs.Length > 0)
			{
				node.Nodes.Add("dummy");
			}

			// OpenDir, the folder MakeRootNode settled on, is split on the separator, and index 0,
			// the drive, is skipped. A node whose name matches the segment at its own depth (index i
			// is tree level i) is expanded. A match on the last segment is remembered in End, so
			// MakeRootNode can select that folder after the tree is built.
			string[] parseDirs = OpenDir.Split(new char[] { Path.DirectorySeparatorChar });
			for (int i = 1; i < parseDirs.Length; i++)
			{
				if (node.Level == i && node.Text == parseDirs[i])
				{
					// Expanding here fires DirTree_BeforeExpand for this node, so the walk goes
					// one level deeper along OpenDir.
					node.Expand();
				}

				if (node.Level == i && node.Text == parseDirs[i] && i == parseDirs.Length - 1)
				{
					End = node;
				}
			}
		}

		/// <summary>
		/// Shows the cleaned path in the status bar and lists that folder. MakeFileList's callers
		/// and the watcher setup read the folder back from ActiveDirPath.Text.
		/// </summary>
		private void DirTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			ActiveDirPath.Text = this.GetValidDirPath(e.Node.FullPath);
			MakeFileList(ActiveDirPath.Text);
		}

		/// <summary>
		/// Clears and refills the list for dir according to the current View. In Details, folders
		/// come before files, each gathered per filter pattern and de-duplicated with a HashSet. In
		/// LargeIcon, only files whose extension appears in ImageFileExtension are listed, each
		/// with a thumbnail. The watcher is then pointed at the folder. Any exception ends the
		/// listing with a message, and items added so far stay in the list.
		/// </summary>
		private void MakeFileList(String dir)
		{
			this.DirectoryView.Items.Clear();

			String conditionTmp = XMLConfigCls.FilterRulesText;
            // A rules text of "*.jpg|*.png" gives two patterns, and each is passed to
            // GetDirectories and GetFiles as a search pattern.
            string[] conditions = conditionTmp.Split(new char[] { '|' });

			List<String> dirs = new List<string>();
			List<String> files = new List<string>();

            try
            {
                Status.Text = "読み込み中";
                // Lets the status bar paint the loading text before the listing blocks the UI
                // thread.
                Application.DoEvents();

                this.DirectoryView.BeginUpdate();
                switch (this.DirectoryView.View)
                {
                    case View.Details:


                        if (XMLConfigCls.VisibleDirectory)
                        {
                            foreach (String condition in conditions)
                            {
                                // With filtering off, an unfiltered listing is taken once and the
                                // loop breaks. With filtering on, each pattern split from
                                // FilterRulesText on '|' adds its own matches, and an item that
                                // matches two patterns is still listed once.
                                if (!XMLConfigCls.FilterRules)
                                {	//  タイプフィルタなしモードの場合
                                    dirs.AddRange(Directory.GetDirectories(dir));
                                    break;
                                }
                                else
                                {
                                    dirs.AddRange(Directory.GetDirectories(dir, condition));
                                }
                            }
                            foreach (String dirItem in new HashSet<String>(dirs))
                            {
                                this.ListAdd(dirItem, -1);
                            }
                        }

                        if (XMLConfigCls.VisibleFile)
                        {
                            foreach (String condition in conditions)
                            {
                                if (!XMLConfigCls.FilterRules)
                                {	//  タイプフィルタなしモードの場合
                                    files.AddRange(Directory.GetFiles(dir));
                                    break;
                                }
                                else
                                {
                                    files.AddRange(Directory.GetFiles(dir, condition));
                                }
                            }
                            foreach (String fileItem in new HashSet<String>(files))
                            {
                                this.ListAdd(fileItem, -1);
                            }
                        }
                        break;

                    case View.LargeIcon:
                        // A new ImageList at the configured thumbnail size is built for each
                        // listing, and the previous one is dropped.
                        ThumbList = new System.Windows.Forms.ImageList();
                        ThumbList.ImageSize = XMLConfigCls.ThumbnailSize;
                        ThumbList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
                        this.DirectoryView.LargeImageList = this.ThumbList;

                        foreach (String ext in XMLConfigCls.ImageFileExtension)
                        {
                            files.AddRange(Directory.GetFiles(dir, "*." + ext));

                        }
                        // i counts thumbnails added to ThumbList, not rows. Each row's ImageIndex
                        // therefore points at its own thumbnail even when ListAdd leaves out a
                        // hidden file.
                        Int32 i = 0;
                        foreach (String file in files)
                        {
                            // A file that does not decode throws here and ends the listing through
                            // the catch below.
                            Image img = Image.FromFile(file);
                            Image thumbImg = this.createThumbnail(img, XMLConfigCls.ThumbnailSize.Width, XMLConfigCls.ThumbnailSize.Height);
                            this.ThumbList.Images.Add(thumbImg);
                            ListAdd(file, i);
                            // Only the loaded file is disposed. The thumbnail stays alive, since
                            // an ImageList may keep that very object until it draws it.
                            img.Dispose();
                            i++;
                        }
                        break;
                }
                // Watches ActiveDirPath.Text rather than dir; every caller of MakeFileList passes
                // that same text.
                DirectoryWatcherInit(ActiveDirPath.Text);
            }
            catch (Exception e)
            {
                MessageBox.Show("リスト作成中にエラーが発生しました、下記はエラー内容\n" + e.Message, "Error");
            }
			finally
            {
				// Runs even after an error, so a failed listing does not leave the list with
				// updates suspended.
				this.DirectoryView.EndUpdate();
                DirectoryView.Sorting = SortOrder.Descending;
                Status.Text = "完了";
            }
		}

		/// <summary>
		/// Updates only the status path. The list is rebuilt through AfterSelect, not by this
		/// click.
		/// </summary>
		private void DirectoryTree_NodeMouseClick(object sender, System.Windows.Forms.TreeNodeMouseClickEventArgs e)
		{
			ActiveDirPath.Text = this.GetValidDirPath(e.Node.FullPath);
		}

		/// <summary>
		/// Draws image centred on a white w by h bitmap, scaled by the smaller ratio so it fits
		/// without distortion. For w = h = 100 and a 400x200 image, the ratios are 0.25 and 0.5 and
		/// the scale is 0.25. The image is drawn 100x50 at (0, 25), with white bands above and
		/// below. The caller owns the returned bitmap, and image is not disposed here.
		/// </summary>
		private Image createThumbnail(Image image, int w, int h)
		{
			Bitmap thumbnail = new Bitmap(w, h);

			Graphics g = Graphics.FromImage(thumbnail);
			g.FillRectangle(Brushes.White, 0, 0, w, h);

			float scaleX = (float)w / image.Width;
			float scaleY = (float)h / image.Height;

			float scale = Math.Min(scaleX, scaleY);

			// scaleX and scaleY held the ratios; from here on they hold the drawn width and
			// height.
			scaleX = image.Width * scale;
			scaleY = image.Height * scale;

			g.DrawImage(image,
							(w - scaleX) / 2, 
							(h - scaleY) / 2, 
							scaleX, 
							scaleY);

			g.Dispose();

			return thumbnail;
		}

		private String GetValidDirPath(String node_fullpath)
		{
			// TreeNode.FullPath joins the drive text, which already ends in the separator, with the
			// separator, which gives "C:\\dir" or "//dir". Collapsing the doubled separator gives
			// "C:\dir" or "/dir".
			return node_fullpath.Replace(new string(Path.DirectorySeparatorChar, 2), Path.DirectorySeparatorChar.ToString());
        }

		/// <summary>
		/// Appends one row for path, treating an IsFile result of 0 as a file and 1 as a folder.
		/// Hidden items return early unless VisibleHideFile is on. The columns are name, type, size
		/// in KB and update time. The full path goes last, as subitem 4, where renaming, opening,
		/// deleting and preview read it.
		/// </summary>
		private void ListAdd(String path, Int32 imgIndex)
		{
			ListViewItem clsViewItem = new ListViewItem();

			switch (KreisLibrary.FileIO.IsFile(path))
			{
				case -1:
					MessageBox.Show("ファイルまたはフォルダは存在しません。", "Error");
					break;

				case 0:
					System.IO.FileInfo fi = new FileInfo(path);
					if ((fi.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden
					&& XMLConfigCls.VisibleHideFile == false)
						return;

					// A file without an extension gets a placeholder that starts with a dot, so
					// Substring(1) below always has a dot to drop. For "photo.jpg" the type shows
					// "jpg".
					String ext = fi.Extension;
					if (ext.Length <= 0)
						ext = ".不明";

					clsViewItem.Text = fi.Name;
					clsViewItem.SubItems.Add(ext.Substring(1));
                    // The size is shown in whole kilobytes, truncated, so a 1500-byte file shows
                    // "1". Folders get "0" so that the Integer column mode has a value.
                    clsViewItem.SubItems.Add((fi.Length / 1024).ToString());
					clsViewItem.SubItems.Add(fi.LastWriteTime.ToString());
					clsViewItem.ImageIndex = imgIndex;
					break;

				case 1:
					System.IO.DirectoryInfo di = new DirectoryInfo(path);
					if ((di.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden
					&& XMLConfigCls.VisibleHideFile == false)
						return;

					clsViewItem.Text = Path.GetFileName(path);
					clsViewItem.SubItems.Add("フォルダ");
					clsViewItem.SubItems.Add("0");
					clsViewItem.SubItems.Add(Directory.GetLastWriteTime(path).ToString());
					break;

			}

			clsViewItem.SubItems.Add(path);
			this.DirectoryView.Items.Add(clsViewItem);
		}

        /// <summary>
        /// Rewrites row Index in place from fullpath, keeping the column layout of ListAdd,
        /// including the path in subitem 4. The type is the extension with its dots removed, so a
        /// file without an extension shows an empty type here.
        /// </summary>
        private void ListEdit(int Index, string fullpath)
        {
            DirectoryView.Items[Index].Text = Path.GetFileName(fullpath);
            DirectoryView.Items[Index].SubItems[1].Text = Path.GetExtension(fullpath).Replace(".", "");
            DirectoryView.Items[Index].SubItems[2].Text = Directory.Exists(fullpath) ? "0" : (new FileInfo(fullpath).Length / 1024).ToString();
            DirectoryView.Items[Index].SubItems[3].Text = File.GetLastWriteTime(fullpath).ToString();
            DirectoryView.Items[Index].SubItems[4].Text = fullpath;
        }

        /// <summary>
        /// Renames the item at Target's stored path to aftername in the same folder, and does
        /// nothing when the name is unchanged. The move is refused when a file (for a file) or a
        /// folder (for a folder) already has the new name, and any error from the move is shown. On
        /// success only the stored path changes. The visible name stays old, so watchdog_Renamed
        /// can still find the row by its Text and refresh it.
        /// </summary>
        private void RenameProc(ListViewItem Target, String aftername)
        {
            string beforefullname = Target.SubItems[4].Text;
            // C:\d\a.txt with aftername b.txt gives C:\d\b.txt.
            string afterfullname = Path.Combine(Path.GetDirectoryName(beforefullname), aftername);
            if (beforefullname == afterfullname) return;

            try
            {
                switch (KreisLibrary.FileIO.IsFile(beforefullname))
                {
                    case -1:
                        MessageBox.Show("変更予定のファイルまたはフォルダが存在しません、他のソフトで変更された可能性があります。",
                            this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;

                    case 0:
                        if (File.Exists(afterfullname))
                        {
                            MessageBox.Show("変更予定のファイル名はすでに存在します。", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                        File.Move(beforefullname, afterfullname);
                        break;

                    case 1:
                        if (Directory.Exists(afterfullname))
                        {
                            MessageBox.Show("変更予定のフォルダ名はすでに存在します。", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                        Directory.Move(beforefullname, afterfullname);
                        break;
                }
                Target.SubItems[4].Text = afterfullname;

            }
            catch (Exception e)
            {
                MessageBox.Show("リネーム処理中に以下のエラーが発生しました\n" + e.Message,
                    this.Text);
            }
        }

        /// <summary>
        /// Builds one name from the four boxes and applies it to each selected row in selection
        /// order. With several rows selected the name must contain %N, which is replaced by a
        /// counter padded to NumberDigit. Class1 A, class2 B, name pic%N, extension .jpg and
        /// NumberDigit 3 give 【A】[B]pic000.jpg, then 【A】[B]pic001.jpg.
        /// </summary>
        private void btn_rename_Click(object sender, System.EventArgs e)
        {
            if (DirectoryView.SelectedItems.Count == 0)
            {
                MessageBox.Show("変更したいファイルがリスト上から選択されていません。",
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Only an empty name or a single space is rejected here.
            if (after_name.Text == "" || after_name.Text == " ")
            {
                MessageBox.Show("ファイル名が空白、または半角スペースのみです。",
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            string class1 = string.Empty;
            string class2 = string.Empty;
            if (after_class1.Text != "")
                class1 = "【" + after_class1.Text + "】";
            if (after_class2.Text != "")
                class2 = "[" + after_class2.Text + "]";

            String chTextAll = class1 + class2 + after_name.Text + after_extension.Text;
            int NumAfter = 0;

            if (DirectoryView.SelectedItems.Count > 1
                && !KreisLibrary.FileIO.HasString(chTextAll, "%N"))
            {
                MessageBox.Show("複数のファイルを同時にリネームする場合連番記号 %N を入れる必要があります", "Error");
                return;
            }

            foreach (ListViewItem item in DirectoryView.SelectedItems)
            {
                // chTextAll does not change inside the loop, so an invalid name is caught on the
                // first item and nothing is renamed.
                if (KreisLibrary.FileIO.IsValidPath(chTextAll))
                {
                    RenameProc(item, chTextAll.Replace("%N", NumAfter.ToString().PadLeft(XMLConfigCls.NumberDigit, '0')));
                }
                else
                {
                    MessageBox.Show("変更しようとしている名前にはファイル名として使えない文字が含まれています。",
                        this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // The counter advances for every selected row, even when RenameProc declined or
                // failed for it.
                NumAfter++;
            }
        }

        /// <summary>
        /// Runs after F2 editing. e.Label is null when the edit ends without a change, and then
        /// nothing is renamed.
        /// </summary>
        private void DirectoryView_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
        {
            if (e.Label != null)
            {
                RenameProc(DirectoryView.Items[e.Item], e.Label);
                // RenameProc stores the new path only when the rename succeeds; otherwise the
                // label goes back to the name on disk.
                e.CancelEdit = Path.GetFileName(DirectoryView.Items[e.Item].SubItems[4].Text) != e.Label;
            }
        }

        /// <summary>
        /// Enter in the name box acts as the rename button.
        /// </summary>
        private void after_name_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                btn_rename.PerformClick();
        }

        /// <summary>
        /// Splits the first selected row's name back into the four rename boxes, the reverse of
        /// btn_rename_Click. 【A】[B]photo.jpg gives class1 A, class2 B, name photo and extension
        /// .jpg, and for a folder the remaining name goes into the name box whole. Files with a
        /// configured image extension are shown in the preview. With several rows selected the name
        /// box becomes %N, ready for numbered renaming.
        /// </summary>
        private void DirectoryView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            after_class1.Clear();
            after_class2.Clear();
            after_name.Clear();
            after_extension.Clear();

            if (DirectoryView.SelectedItems.Count == 0) return;    // 選択アイテムがない場合

            string genesis = DirectoryView.SelectedItems[0].SubItems[4].Text;
            string filename = Path.GetFileName(genesis);

            // A 【tag】 prefix is taken as class1, and a [tag] prefix after it, or at the start when
            // there is no 【tag】, as class2. \w* allows an empty tag, so 【】 yields an empty class1.
            System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex("^【\\w*】");
            System.Text.RegularExpressions.Regex reg2 = new System.Text.RegularExpressions.Regex(@"^\[\w*\]");

            System.Text.RegularExpressions.Match m = reg1.Match(filename);
            String class1txt = String.Empty, class2txt = String.Empty;

            if (m.Success)
            {
                // Substring drops the one-character bracket on each side, so 【A】 gives A.
                class1txt = m.Value.Substring(1, m.Value.Length - 2);
                filename = filename.Remove(0, m.Value.Length);
            }

            m = reg2.Match(filename);
            if (m.Success)
            {
                class2txt = m.Value.Substring(1, m.Value.Length - 2);
                filename = filename.Remove(0, m.Value.Length);
            }
            after_class1.Text = class1txt;
            after_class2.Text = class2txt;

            int isfile = KreisLibrary.FileIO.IsFile(genesis);
            switch (isfile)
            {
                case -1:
                    MessageBox.Show("選択したファイルまたはフォルダは存在しませんでした。");
                    break;

                case 0:
                    after_name.Text = Path.GetFileNameWithoutExtension(filename);
                    after_extension.Text = Path.GetExtension(filename);


                    String ext = String.Empty;
                    // The extension is compared without its dot, as an exact string, against each
                    // configured entry.
                    if (Path.GetExtension(filename).Length >= 1)
                        ext = Path.GetExtension(filename).Substring(1);
                    foreach (String tmpext in XMLConfigCls.ImageFileExtension)
                    {
                        if (ext == tmpext)
                        {
                            // The file is read whole into a memory stream, so the preview does not
                            // hold the file open. That stream stays open with the image, as
                            // Image.FromStream needs; a file that does not decode shows no preview.
                            try
                            {
                                ImagePreview.Image = Image.FromStream(new MemoryStream(File.ReadAllBytes(genesis)));
                            }
                            catch (ArgumentException)
                            {
                                ImagePreview.Image = null;
                            }
                            break;
                        }
                    }
                    break;

                case 1:
                    after_name.Text = filename;
                    break;
            }

            if (DirectoryView.SelectedItems.Count > 1)
            {
                after_name.Text = "%N";
            }
        }

        private void DirectoryView_DoubleClick(object sender, System.EventArgs e)
        {
            if (DirectoryView.SelectedItems.Count == 0) return;

            OpenFile(DirectoryView.SelectedItems[0].SubItems[4].Text);
        }

        /// <summary>
        /// Hands the path to Process.Start, which opens a folder, or a file with its associated
        /// program. Any failure is reported as a missing association.
        /// </summary>
        private void OpenFile(String fullpath)
        {
            int isfile = KreisLibrary.FileIO.IsFile(fullpath);
            if (isfile == -1)
            {
                MessageBox.Show("ファイルまたはフォルダが存在しないため開くことが出来ません",
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            try
            {
                System.Diagnostics.Process.Start(fullpath);
            }
            catch
            {
                MessageBox.Show("対象のファイルは関連付けがされていないため開くことが出来ません",
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void DirectoryView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // F2 starts label editing on the focused row, and the result arrives in
            // DirectoryView_AfterLabelEdit.
            if (e.KeyCode == Keys.F2 && DirectoryView.SelectedItems.Count > 0)
            {
                DirectoryView.FocusedItem.BeginEdit();
            }
        }

        // 監視関係メソッド
		FileSystemWatcher watchdog;
        /// <summary>
        /// Points a single watcher at watch_path, disposing any earlier one first, so only the
        /// listed folder is watched and old events stop. An empty Filter covers every name, and
        /// subfolders are not watched. SynchronizingObject makes the events run on the form's
        /// thread, where the handlers may touch the list. Created, Changed and Deleted share one
        /// handler, and Renamed has its own.
        /// </summary>
        private void DirectoryWatcherInit(String watch_path)
        {
            if (!Directory.Exists(watch_path))
            {
                MessageBox.Show("指定されたディレクトリは存在しません、監視初期化に失敗しました", "DirectoryWatcherInit");
                return;
            }
            if (watchdog != null)
            {
                watchdog.EnableRaisingEvents = false;
                watchdog.Dispose();
                watchdog = null;
            }

            watchdog = new FileSystemWatcher();
            watchdog.Path = watch_path;
            watchdog.Filter = "";
            watchdog.NotifyFilter = NotifyFilters.LastAccess | NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.DirectoryName;
            watchdog.IncludeSubdirectories = false;

            watchdog.SynchronizingObject = this;

            watchdog.Changed += new FileSystemEventHandler(watchdog_Changed);
            watchdog.Created += new FileSystemEventHandler(watchdog_Changed);
            watchdog.Deleted += new FileSystemEventHandler(watchdog_Changed);
            watchdog.Renamed += new RenamedEventHandler(watchdog_Renamed);

            watchdog.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Only Created and Deleted change the list; Changed events, raised by the LastAccess and
        /// LastWrite filters, have no effect. A deletion removes the first row whose name equals
        /// e.Name. The return right after Remove stops the foreach before it steps over the changed
        /// collection.
        /// </summary>
        private void watchdog_Changed(object source, FileSystemEventArgs e)
        {
            // A Created event adds the item once, whatever the list holds.
            if (e.ChangeType == WatcherChangeTypes.Created)
            {
                // The item goes through ListAdd alone, so the hidden check applies, but the filter
                // patterns and the file and folder visibility settings do not.
                ListAdd(e.FullPath, -1);
                return;
            }
            foreach (ListViewItem item in DirectoryView.Items)
            {
                switch (e.ChangeType)
                {
                    case WatcherChangeTypes.Deleted:
                        if (item.Text == e.Name)
                        {
                            item.Remove();
                            return;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Finds the row still showing the old name and rewrites it from the new path. After a
        /// button rename this is how the row gets its new name, since RenameProc leaves Text
        /// unchanged.
        /// </summary>
        private void watchdog_Renamed(object source, RenamedEventArgs e)
        {
            foreach (ListViewItem item in DirectoryView.Items)
            {
                if (item.Text == e.OldName)
                {
                    ListEdit(item.Index, e.FullPath);
                    break;
                }
            }
        }

        #region 感動のサムネイルワークショップ
        /// <summary>
        /// Starts dragging the preview panel from the picture and remembers where in the picture it
        /// was grabbed.
        /// </summary>
        private void ImagePreview_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ImagePreviewMove = true;
            ImagePreviewMovePoint.X = e.X;
            ImagePreviewMovePoint.Y = e.Y;
        }

        /// <summary>
        /// Moves the panel by the cursor's offset from the grab point, which puts the grab point
        /// back under the cursor. Grabbed at (10, 10), a move to (15, 12) shifts the panel by 5 and
        /// 2.
        /// </summary>
        private void ImagePreview_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (ImagePreviewMove)
                if (ImagePreviewMove)
                {
                    this.pnl_ImagePreview.Left += e.X - ImagePreviewMovePoint.X;
                    this.pnl_ImagePreview.Top += e.Y - ImagePreviewMovePoint.Y;
                }
        }

        private void ImagePreview_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ImagePreviewMove = false;
        }

        /// <summary>
        /// Also clears ImagePreview in the settings, so the panel stays hidden after a restart
        /// until the settings dialog turns it back on.
        /// </summary>
        private void lbl_CloseIP_Click(object sender, System.EventArgs e)
        {
            XMLConfigCls.ImagePreview = false;
            pnl_ImagePreview.Visible = false;
        }

        /// <summary>
        /// Grows the panel by the configured steps: 230x172 with steps of 10 becomes 240x182. The
        /// picture fills the panel and zooms with it.
        /// </summary>
        private void lbl_PlusIP_Click(object sender, System.EventArgs e)
        {
            pnl_ImagePreview.Size = new Size(pnl_ImagePreview.Size.Width + XMLConfigCls.WidthStep, pnl_ImagePreview.Size.Height + XMLConfigCls.HeightStep);
        }

        /// <summary>
        /// Shrinks the panel by the same steps lbl_PlusIP_Click adds.
        /// </summary>
        private void lbl_MinusIP_Click(object sender, System.EventArgs e)
        {
            pnl_ImagePreview.Size = new Size(pnl_ImagePreview.Size.Width - XMLConfigCls.WidthStep, pnl_ImagePreview.Size.Height - XMLConfigCls.HeightStep);
        }
        #endregion

        /// <summary>
        /// Flips the filter check, stores it in the settings and relists the current folder with or
        /// without the patterns.
        /// </summary>
        private void フィルタ有効ToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.フィルタ有効ToolStripMenuItem.Checked = !this.フィルタ有効ToolStripMenuItem.Checked;
            this.XMLConfigCls.FilterRules = this.フィルタ有効ToolStripMenuItem.Checked;
            this.MakeFileList(this.ActiveDirPath.Text);
        }

        private void 終了XToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void バージョン情報ToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            KreisLibrary.DialogKits.ShowVersionInfo(System.Reflection.Assembly.GetExecutingAssembly(), "http://tools.example/", "");
        }

        /// <summary>
        /// Sorts by the clicked column, using the comparer's mode for that column.
        /// </summary>
        private void DirectoryView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            listViewItemSorter.Column = e.Column;
            DirectoryView.Sort();
        }

        private void 開くToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (DirectoryView.SelectedItems.Count == 0) return;

            OpenFile(DirectoryView.SelectedItems[0].SubItems[4].Text);
        }

        /// <summary>
        /// After one confirmation, deletes the item behind each selected row; folders go with all
        /// their contents. Rows are not removed here; the watcher's Deleted event removes them. A
        /// failure on one item is reported and the loop goes on, but an item that no longer exists
        /// ends the loop.
        /// </summary>
        private void 削除ToolStripMenuItem1_Click(object sender, System.EventArgs e)
        {
            if (DirectoryView.SelectedItems.Count == 0) return;

            if (MessageBox.Show("選択中の" + DirectoryView.SelectedItems.Count + "個のファイルを削除してもよろしいですか？",
                "削除確認",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) == DialogResult.Yes)
            {
                foreach (ListViewItem item in DirectoryView.SelectedItems)
                {
                    string path = item.SubItems[4].Text;
                    string type = string.Empty;
                    try
                    {
                        switch (KreisLibrary.FileIO.IsFile(path))
                        {
                            case -1:
                                MessageBox.Show("-1");
                                return;

                            case 0:
                                type = "ファイル";
                                File.Delete(path);
                                break;
                            case 1:
                                type = "フォルダ";
                                Directory.Delete(path, true);
                                break;
                        }
                    }
                    catch
                    {
                        MessageBox.Show(type + "の削除中にエラーが発生しました、恐らく" + type + "は使用中です", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }

        }

        /// <summary>
        /// The dialog gets the current settings through LoadSettings, and only OK adopts its
        /// tempConfig. The filter check and preview visibility are applied at once. Grid lines are
        /// applied only in the constructor, and the list keeps its contents until the next rebuild.
        /// </summary>
        private void 動作設定ToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            SRNSettings SettingForm = new SRNSettings();

            SettingForm.LoadSettings(this.XMLConfigCls);

            if (SettingForm.ShowDialog() == DialogResult.OK)
            {
                this.XMLConfigCls = SettingForm.tempConfig;
                this.フィルタ有効ToolStripMenuItem.Checked = this.XMLConfigCls.FilterRules;
                this.pnl_ImagePreview.Visible = this.XMLConfigCls.ImagePreview;
                System.Windows.Forms.MessageBox.Show("新しい設定内容を反映しました。", "完了");
            }
        }

        /// <summary>
        /// Each view item sets the check marks, switches View and relists, because MakeFileList
        /// fills the list differently for each view.
        /// </summary>
        private void 通常リストToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            通常リストToolStripMenuItem.Checked = true;
            サムネイルToolStripMenuItem.Checked = false;
            DirectoryView.View = System.Windows.Forms.View.Details;
            MakeFileList(ActiveDirPath.Text);
        }

        /// <summary>
        /// The LargeIcon listing shows only configured image files, each with a thumbnail.
        /// </summary>
        private void サムネイルToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            通常リストToolStripMenuItem.Checked = false;
            サムネイルToolStripMenuItem.Checked = true;
            DirectoryView.View = System.Windows.Forms.View.LargeIcon;
            MakeFileList(ActiveDirPath.Text);
        }
    }
}
