/*
 * Edits application settings in a modal dialog. LoadSettings copies each XMLConfig value into a
 * control and keeps the config in tempConfig. The user then edits the controls, and the
 * FormClosing handler writes every control back into tempConfig only when the dialog ends with OK.
 * The reset button reloads the controls from a new XMLConfig, and the add and remove buttons edit
 * the extension list that is copied back on OK. The home-folder textbox and its browse button are
 * disabled while the previous-folder option is checked.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SimpleReNamer
{
	public class SRNSettings : Form
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Starts as a default XMLConfig, so closing with OK before LoadSettings is called writes
		/// the controls' designer values into it.
		/// </summary>
		public XMLConfig tempConfig = new XMLConfig();
		private TabControl tabControl1;
		private TabPage tabPage1;
		private Label label1;
		private Button btn_Cancel;
		private Button btn_ok;
		private CheckBox cb_Homedir_Auto;
		private Button btn_openFolder;
		private TextBox tb_Homedir;
		private Button btn_Initialize;
		private CheckBox cb_GridLines;
		private Label label2;
		private CheckBox cb_ImagePreview;
		private CheckBox cb_FileVisible;
		private CheckBox cb_FileVisible_Hide;
		private CheckBox cb_DirVisible;
		private NumericUpDown num_Digit;
		private Label label7;
		private GroupBox groupBox3;
		private GroupBox groupBox2;
		private Label label11;
		private Label label9;
		private NumericUpDown num_ThumbSize_Height;
		private Label label10;
		private NumericUpDown num_ThumbSize_Width;
		private GroupBox groupBox1;
		private Label label3;
		private TextBox tb_Add_Extension;
		private Button btn_Remove;
		private Button btn_Add;
		private ListBox ExtensionList;
		private CheckBox cb_FilterEnabled;
		private Label label8;
		private TextBox tb_FilterRules;
		private Label label5;
		private Label label6;
		private Label label4;
		private NumericUpDown num_HeightStep;
		private NumericUpDown num_WidthStep;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and places the controls; the BeginInit/EndInit pairs bracket each NumericUpDown
		/// so its Minimum, Maximum and Value are applied together.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControl1 = new TabControl();
			this.tabPage1 = new TabPage();
			this.cb_FileVisible_Hide = new CheckBox();
			this.cb_DirVisible = new CheckBox();
			this.cb_FileVisible = new CheckBox();
			this.cb_ImagePreview = new CheckBox();
			this.label2 = new Label();
			this.cb_GridLines = new CheckBox();
			this.cb_Homedir_Auto = new CheckBox();
			this.btn_openFolder = new Button();
			this.tb_Homedir = new TextBox();
			this.label1 = new Label();
			this.btn_Cancel = new Button();
			this.btn_ok = new Button();
			this.btn_Initialize = new Button();
			this.num_Digit = new NumericUpDown();
			this.label7 = new Label();
			this.label9 = new Label();
			this.label10 = new Label();
			this.num_ThumbSize_Height = new NumericUpDown();
			this.num_ThumbSize_Width = new NumericUpDown();
			this.groupBox1 = new GroupBox();
			this.groupBox2 = new GroupBox();
			this.label11 = new Label();
			this.groupBox3 = new GroupBox();
			this.label5 = new Label();
			this.label6 = new Label();
			this.label4 = new Label();
			this.num_HeightStep = new NumericUpDown();
			this.num_WidthStep = new NumericUpDown();
			this.cb_FilterEnabled = new CheckBox();
			this.label8 = new Label();
			this.tb_FilterRules = new TextBox();
			this.label3 = new Label();
			this.tb_Add_Extension = new TextBox();
			this.btn_Remove = new Button();
			this.btn_Add = new Button();
			this.ExtensionList = new ListBox();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.num_Digit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.num_ThumbSize_Height)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.num_ThumbSize_Width)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.num_HeightStep)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.num_WidthStep)).BeginInit();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Location = new Point(2, 2);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new Size(577, 352);
			this.tabControl1.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.groupBox3);
			this.tabPage1.Controls.Add(this.groupBox2);
			this.tabPage1.Controls.Add(this.groupBox1);
			this.tabPage1.Location = new Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new Padding(3);
			this.tabPage1.Size = new Size(569, 326);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "全体設定";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// cb_FileVisible_Hide
			// 
			this.cb_FileVisible_Hide.AutoSize = true;
			this.cb_FileVisible_Hide.Location = new Point(8, 111);
			this.cb_FileVisible_Hide.Name = "cb_FileVisible_Hide";
			this.cb_FileVisible_Hide.Size = new Size(113, 16);
			this.cb_FileVisible_Hide.TabIndex = 16;
			this.cb_FileVisible_Hide.Text = "隠しファイルの表示";
			this.cb_FileVisible_Hide.UseVisualStyleBackColor = true;
			// 
			// cb_DirVisible
			// 
			this.cb_DirVisible.AutoSize = true;
			this.cb_DirVisible.Location = new Point(150, 89);
			this.cb_DirVisible.Name = "cb_DirVisible";
			this.cb_DirVisible.Size = new Size(92, 16);
			this.cb_DirVisible.TabIndex = 15;
			this.cb_DirVisible.Text = "フォルダを表示";
			this.cb_DirVisible.UseVisualStyleBackColor = true;
			// 
			// cb_FileVisible
			// 
			this.cb_FileVisible.AutoSize = true;
			this.cb_FileVisible.Location = new Point(8, 89);
			this.cb_FileVisible.Name = "cb_FileVisible";
			this.cb_FileVisible.Size = new Size(91, 16);
			this.cb_FileVisible.TabIndex = 14;
			this.cb_FileVisible.Text = "ファイルを表示";
			this.cb_FileVisible.UseVisualStyleBackColor = true;
			// 
			// cb_ImagePreview
			// 
			this.cb_ImagePreview.AutoSize = true;
			this.cb_ImagePreview.Location = new Point(6, 137);
			this.cb_ImagePreview.Name = "cb_ImagePreview";
			this.cb_ImagePreview.Size = new Size(139, 16);
			this.cb_ImagePreview.TabIndex = 6;
			this.cb_ImagePreview.Text = "イメージプレビューの使用";
			this.cb_ImagePreview.UseVisualStyleBackColor = true;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.ForeColor = SystemColors.Control;
			this.label2.Location = new Point(8, 74);
			this.label2.Name = "label2";
			this.label2.Size = new Size(281, 12);
			this.label2.TabIndex = 5;
			this.label2.Text = "───────────────────────";
			// 
			// cb_GridLines
			// 
			this.cb_GridLines.AutoSize = true;
			this.cb_GridLines.Location = new Point(148, 137);
			this.cb_GridLines.Name = "cb_GridLines";
			this.cb_GridLines.Size = new Size(116, 16);
			this.cb_GridLines.TabIndex = 4;
			this.cb_GridLines.Text = "グリッドラインの使用";
			this.cb_GridLines.UseVisualStyleBackColor = true;
			// 
			// cb_Homedir_Auto
			// 
			this.cb_Homedir_Auto.AutoSize = true;
			this.cb_Homedir_Auto.Location = new Point(8, 55);
			this.cb_Homedir_Auto.Name = "cb_Homedir_Auto";
			this.cb_Homedir_Auto.Size = new Size(129, 16);
			this.cb_Homedir_Auto.TabIndex = 3;
			this.cb_Homedir_Auto.Text = "前回終了時のフォルダ";
			this.cb_Homedir_Auto.UseVisualStyleBackColor = true;
			this.cb_Homedir_Auto.CheckedChanged += new EventHandler(this.cb_Homedir_Auto_CheckedChanged);
			// 
			// btn_openFolder
			// 
			this.btn_openFolder.Location = new Point(248, 30);
			this.btn_openFolder.Name = "btn_openFolder";
			this.btn_openFolder.Size = new Size(31, 19);
			this.btn_openFolder.TabIndex = 2;
			this.btn_openFolder.Text = "...";
			this.btn_openFolder.UseVisualStyleBackColor = true;
			this.btn_openFolder.Click += new EventHandler(this.btn_openFolder_Click);
			// 
			// tb_Homedir
			// 
			this.tb_Homedir.Location = new Point(8, 30);
			this.tb_Homedir.Name = "tb_Homedir";
			this.tb_Homedir.Size = new Size(234, 19);
			this.tb_Homedir.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(6, 15);
			this.label1.Name = "label1";
			this.label1.Size = new Size(103, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "起動時に開くフォルダ";
			// 
			// btn_Cancel
			// 
			this.btn_Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.btn_Cancel.DialogResult = DialogResult.Cancel;
			this.btn_Cancel.Location = new Point(87, 359);
			this.btn_Cancel.Name = "btn_Cancel";
			this.btn_Cancel.Size = new Size(75, 23);
			this.btn_Cancel.TabIndex = 1;
			this.btn_Cancel.Text = "キャンセル";
			this.btn_Cancel.UseVisualStyleBackColor = true;
			// 
			// btn_ok
			// 
			this.btn_ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.btn_ok.DialogResult = DialogResult.OK;
			this.btn_ok.Location = new Point(6, 359);
			this.btn_ok.Name = "btn_ok";
			this.btn_ok.Size = new Size(75, 23);
			this.btn_ok.TabIndex = 2;
			this.btn_ok.Text = "OK";
			this.btn_ok.UseVisualStyleBackColor = true;
			// 
			// btn_Initialize
			// 
			this.btn_Initialize.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.btn_Initialize.Location = new Point(168, 359);
			this.btn_Initialize.Name = "btn_Initialize";
			this.btn_Initialize.Size = new Size(75, 23);
			this.btn_Initialize.TabIndex = 3;
			this.btn_Initialize.Text = "初期化";
			this.btn_Initialize.UseVisualStyleBackColor = true;
			this.btn_Initialize.Click += new EventHandler(this.btn_Initialize_Click);
			// 
			// num_Digit
			// 
			this.num_Digit.Location = new Point(6, 30);
			this.num_Digit.Minimum = 1;
			this.num_Digit.Name = "num_Digit";
			this.num_Digit.Size = new Size(60, 19);
			this.num_Digit.TabIndex = 22;
			this.num_Digit.Value = 1;
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new Point(6, 15);
			this.label7.Name = "label7";
			this.label7.Size = new Size(117, 12);
			this.label7.TabIndex = 21;
			this.label7.Text = "連番をつけるときの桁数";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new Point(6, 32);
			this.label9.Name = "label9";
			this.label9.Size = new Size(17, 12);
			this.label9.TabIndex = 25;
			this.label9.Text = "横";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new Point(99, 32);
			this.label10.Name = "label10";
			this.label10.Size = new Size(17, 12);
			this.label10.TabIndex = 26;
			this.label10.Text = "縦";
			// 
			// num_ThumbSize_Height
			// 
			this.num_ThumbSize_Height.Location = new Point(120, 30);
			this.num_ThumbSize_Height.Maximum = 65535;
			this.num_ThumbSize_Height.Minimum = 1;
			this.num_ThumbSize_Height.Name = "num_ThumbSize_Height";
			this.num_ThumbSize_Height.Size = new Size(53, 19);
			this.num_ThumbSize_Height.TabIndex = 24;
			this.num_ThumbSize_Height.Value = 1;
			// 
			// num_ThumbSize_Width
			// 
			this.num_ThumbSize_Width.Location = new Point(27, 30);
			this.num_ThumbSize_Width.Maximum = 65535;
			this.num_ThumbSize_Width.Minimum = 1;
			this.num_ThumbSize_Width.Name = "num_ThumbSize_Width";
			this.num_ThumbSize_Width.Size = new Size(53, 19);
			this.num_ThumbSize_Width.TabIndex = 23;
			this.num_ThumbSize_Width.Value = 1;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.tb_Homedir);
			this.groupBox1.Controls.Add(this.btn_openFolder);
			this.groupBox1.Controls.Add(this.cb_Homedir_Auto);
			this.groupBox1.Controls.Add(this.cb_DirVisible);
			this.groupBox1.Controls.Add(this.cb_FileVisible);
			this.groupBox1.Controls.Add(this.cb_FileVisible_Hide);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Location = new Point(6, 6);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(300, 138);
			this.groupBox1.TabIndex = 27;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "ファイルリスト";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label5);
			this.groupBox2.Controls.Add(this.label6);
			this.groupBox2.Controls.Add(this.label4);
			this.groupBox2.Controls.Add(this.num_HeightStep);
			this.groupBox2.Controls.Add(this.num_WidthStep);
			this.groupBox2.Controls.Add(this.label11);
			this.groupBox2.Controls.Add(this.cb_ImagePreview);
			this.groupBox2.Controls.Add(this.cb_GridLines);
			this.groupBox2.Controls.Add(this.label9);
			this.groupBox2.Controls.Add(this.num_ThumbSize_Height);
			this.groupBox2.Controls.Add(this.label10);
			this.groupBox2.Controls.Add(this.num_ThumbSize_Width);
			this.groupBox2.Location = new Point(6, 150);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new Size(300, 170);
			this.groupBox2.TabIndex = 28;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "表示設定";
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new Point(6, 15);
			this.label11.Name = "label11";
			this.label11.Size = new Size(171, 12);
			this.label11.TabIndex = 27;
			this.label11.Text = "サムネイル表示のときのタイルサイズ";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.label3);
			this.groupBox3.Controls.Add(this.tb_Add_Extension);
			this.groupBox3.Controls.Add(this.btn_Remove);
			this.groupBox3.Controls.Add(this.btn_Add);
			this.groupBox3.Controls.Add(this.ExtensionList);
			this.groupBox3.Controls.Add(this.cb_FilterEnabled);
			this.groupBox3.Controls.Add(this.label8);
			this.groupBox3.Controls.Add(this.tb_FilterRules);
			this.groupBox3.Controls.Add(this.label7);
			this.groupBox3.Controls.Add(this.num_Digit);
			this.groupBox3.Location = new Point(312, 6);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new Size(249, 314);
			this.groupBox3.TabIndex = 29;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "リネーム/その他設定";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new Point(6, 90);
			this.label5.Name = "label5";
			this.label5.Size = new Size(17, 12);
			this.label5.TabIndex = 31;
			this.label5.Text = "横";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new Point(99, 90);
			this.label6.Name = "label6";
			this.label6.Size = new Size(17, 12);
			this.label6.TabIndex = 32;
			this.label6.Text = "縦";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new Point(8, 68);
			this.label4.Name = "label4";
			this.label4.Size = new Size(246, 12);
			this.label4.TabIndex = 30;
			this.label4.Text = "イメージプレビューの[+][-]ボタンでの大きさの変更幅";
			// 
			// num_HeightStep
			// 
			this.num_HeightStep.Location = new Point(120, 88);
			this.num_HeightStep.Name = "num_HeightStep";
			this.num_HeightStep.Size = new Size(53, 19);
			this.num_HeightStep.TabIndex = 29;
			// 
			// num_WidthStep
			// 
			this.num_WidthStep.Location = new Point(27, 88);
			this.num_WidthStep.Name = "num_WidthStep";
			this.num_WidthStep.Size = new Size(53, 19);
			this.num_WidthStep.TabIndex = 28;
			// 
			// cb_FilterEnabled
			// 
			this.cb_FilterEnabled.AutoSize = true;
			this.cb_FilterEnabled.Location = new Point(187, 89);
			this.cb_FilterEnabled.Name = "cb_FilterEnabled";
			this.cb_FilterEnabled.Size = new Size(48, 16);
			this.cb_FilterEnabled.TabIndex = 27;
			this.cb_FilterEnabled.Text = "有効";
			this.cb_FilterEnabled.UseVisualStyleBackColor = true;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new Point(6, 74);
			this.label8.Name = "label8";
			this.label8.Size = new Size(226, 12);
			this.label8.TabIndex = 26;
			this.label8.Text = "フィルタリング用テキスト(* ? | )などが使用可能)";
			// 
			// tb_FilterRules
			// 
			this.tb_FilterRules.Location = new Point(8, 89);
			this.tb_FilterRules.Name = "tb_FilterRules";
			this.tb_FilterRules.Size = new Size(173, 19);
			this.tb_FilterRules.TabIndex = 25;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new Point(6, 136);
			this.label3.Name = "label3";
			this.label3.Size = new Size(177, 24);
			this.label3.TabIndex = 32;
			this.label3.Text = "イメージプレビューで表示する拡張子\r\n（Windowsで対応している形式のみ）";
			// 
			// tb_Add_Extension
			// 
			this.tb_Add_Extension.Location = new Point(94, 163);
			this.tb_Add_Extension.Name = "tb_Add_Extension";
			this.tb_Add_Extension.Size = new Size(75, 19);
			this.tb_Add_Extension.TabIndex = 31;
			// 
			// btn_Remove
			// 
			this.btn_Remove.Location = new Point(94, 216);
			this.btn_Remove.Name = "btn_Remove";
			this.btn_Remove.Size = new Size(75, 23);
			this.btn_Remove.TabIndex = 30;
			this.btn_Remove.Text = "削除";
			this.btn_Remove.UseVisualStyleBackColor = true;
			this.btn_Remove.Click += new EventHandler(this.btn_Remove_Click);
			// 
			// btn_Add
			// 
			this.btn_Add.Location = new Point(94, 187);
			this.btn_Add.Name = "btn_Add";
			this.btn_Add.Size = new Size(75, 23);
			this.btn_Add.TabIndex = 29;
			this.btn_Add.Text = "追加";
			this.btn_Add.UseVisualStyleBackColor = true;
			this.btn_Add.Click += new EventHandler(this.btn_Add_Click);
			// 
			// ExtensionList
			// 
			this.ExtensionList.FormattingEnabled = true;
			this.ExtensionList.ItemHeight = 12;
			this.ExtensionList.Location = new Point(8, 163);
			this.ExtensionList.Name = "ExtensionList";
			this.ExtensionList.Size = new Size(80, 88);
			this.ExtensionList.TabIndex = 28;
			// 
			// SRNSettings
			// 
			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(580, 388);
			this.Controls.Add(this.btn_Initialize);
			this.Controls.Add(this.btn_ok);
			this.Controls.Add(this.btn_Cancel);
			this.Controls.Add(this.tabControl1);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "SRNSettings";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "動作設定";
			this.FormClosing += new FormClosingEventHandler(this.SRNSettings_FormClosing);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.num_Digit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.num_ThumbSize_Height)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.num_ThumbSize_Width)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.num_HeightStep)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.num_WidthStep)).EndInit();
			this.ResumeLayout(false);
		}

		public SRNSettings()
		{
			InitializeComponent();
		}
		public void LoadSettings(XMLConfig config)
		{
			tempConfig = config;

			this.tb_Homedir.Text = tempConfig.InitialOpenDir;
			// Changing Checked here fires cb_Homedir_Auto_CheckedChanged, so loading true disables
			// the home-folder box and its browse button.
			this.cb_Homedir_Auto.Checked = tempConfig.PrevDirSave;
			this.cb_ImagePreview.Checked = tempConfig.ImagePreview;
			this.cb_GridLines.Checked = tempConfig.GridLines;
			this.cb_FileVisible.Checked = tempConfig.VisibleFile;
			this.cb_DirVisible.Checked = tempConfig.VisibleDirectory;
			this.cb_FileVisible_Hide.Checked = tempConfig.VisibleHideFile;
			// Each value must fit its control's range or setting Value throws
			// ArgumentOutOfRangeException: NumberDigit 1 to 100, the steps 0 to 100 under the
			// default Maximum, and thumbnail sides 1 to 65535.
			this.num_Digit.Value = tempConfig.NumberDigit;
			this.tb_FilterRules.Text = tempConfig.FilterRulesText;
			this.cb_FilterEnabled.Checked = tempConfig.FilterRules;
			this.num_WidthStep.Value = tempConfig.WidthStep;
			this.num_HeightStep.Value = tempConfig.HeightStep;
			this.num_ThumbSize_Width.Value = tempConfig.ThumbnailSize.Width;
			this.num_ThumbSize_Height.Value = tempConfig.ThumbnailSize.Height;
			// Cleared first so that a reload from the reset button replaces the list rather than
			// appending to it.
			this.ExtensionList.Items.Clear();
			this.ExtensionList.Items.AddRange(tempConfig.ImageFileExtension.ToArray ());
		}

		/// <summary>
		/// Runs on a close with OK and writes each control back into tempConfig; any other close
		/// leaves it as it was. The extension list is rebuilt from the ListBox in its display order.
		/// </summary>
		private void SRNSettings_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (this.DialogResult != DialogResult.OK)
				return;
			tempConfig.InitialOpenDir = this.tb_Homedir.Text;
			tempConfig.PrevDirSave = this.cb_Homedir_Auto.Checked;
			tempConfig.ImagePreview = this.cb_ImagePreview.Checked;
			tempConfig.GridLines = this.cb_GridLines.Checked;
			tempConfig.VisibleFile = this.cb_FileVisible.Checked;
			tempConfig.VisibleDirectory = this.cb_DirVisible.Checked;
			tempConfig.VisibleHideFile = this.cb_FileVisible_Hide.Checked;
			// These controls keep the default DecimalPlaces of 0, so the int casts lose nothing.
			tempConfig.NumberDigit = (int)this.num_Digit.Value;
			tempConfig.FilterRulesText = this.tb_FilterRules.Text;
			tempConfig.FilterRules = this.cb_FilterEnabled.Checked;
			tempConfig.WidthStep = (int)this.num_WidthStep.Value;
			tempConfig.HeightStep = (int)this.num_HeightStep.Value;
			tempConfig.ThumbnailSize=new Size((int)this.num_ThumbSize_Width.Value, (int)this.num_ThumbSize_Height.Value);

			tempConfig.ImageFileExtension.Clear();
			foreach (string ext in this.ExtensionList.Items) {
				tempConfig.ImageFileExtension.Add(ext);
			}
		}

		/// <summary>
		/// Shows the defaults from a fresh XMLConfig in the controls. They are written to
		/// tempConfig only when the form closes with OK.
		/// </summary>
		private void btn_Initialize_Click(object sender, EventArgs e)
		{
			// This replaces tempConfig itself, so an OK after a reset writes into the new object,
			// not the one passed to the earlier LoadSettings call.
			LoadSettings(new XMLConfig());
			MessageBox.Show("設定項目を初期化しました、OKボタンを押して確定してください", "完了");
		}

		private void btn_Add_Click(object sender, EventArgs e)
		{
			// Only an empty string is refused; the text is added unchanged, so duplicates and
			// whitespace entries are kept.
			if (this.tb_Add_Extension.Text != "") {
				this.ExtensionList.Items.Add(this.tb_Add_Extension.Text);
			}
		}

		private void btn_Remove_Click(object sender, EventArgs e)
		{
			// SelectedIndex is -1 when no item is selected, so the click then does nothing.
			if (this.ExtensionList.SelectedIndex != -1) {
				this.ExtensionList.Items.RemoveAt(this.ExtensionList.SelectedIndex);
			}
		}

		private void btn_openFolder_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog()) {
				// The dialog opens at the current text; cancelling it leaves the textbox
				// unchanged.
				dialog.SelectedPath = this.tb_Homedir.Text;
				if (dialog.ShowDialog() == DialogResult.OK) {
					this.tb_Homedir.Text = dialog.SelectedPath;
				}
			}
		}

		private void cb_Homedir_Auto_CheckedChanged(object sender, EventArgs e)
		{
			tb_Homedir.Enabled = !this.cb_Homedir_Auto.Checked;
			btn_openFolder.Enabled = !this.cb_Homedir_Auto.Checked;
		}
	}
}
