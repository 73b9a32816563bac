using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace SimpleReNamer
{
    /// <summary>
    /// Settings object whose public fields hold the saved user settings; each field initializer is
    /// the value used when no saved setting replaces it.
    /// </summary>
    public class XMLConfig
    {
        // ウィンドウ表示状態
        public FormWindowState WindowState;
        // フォームの領域
        public Point ClientLocation = new Point(0, 0);
        /// <summary>
        /// Default window size of 1024 by 637, with the window placed at 0,0.
        /// </summary>
        public Size ClientSize = new Size(1024, 637);
        // ImagePreviewの領域
        public Point ImagePreviewLocation = new Point(558, 60);
        /// <summary>
        /// Default image preview area, placed at 558,60 with a size of 230 by 172.
        /// </summary>
        public Size ImagePreviewSize = new Size(230, 172);
        // サムネイルの大きさ
        public Size ThumbnailSize = new Size(100, 80);
        // ListViewのカラムヘッダサイズ格納変数
        public int[] HeaderSize = new int[4] { 250, 70, 90, 140 };
        // スプリッタ位置
        public int SplitterDistance = 212;
        // 画像フォーマット
        [System.Xml.Serialization.XmlIgnore]
        public List<string> ImageFileExtension = new List<string> { "jpg", "jpeg", "bmp", "dib", "png", "tiff", "tif" };
        // Saved as ImageFileExtension. A saved list replaces the defaults above, which
        // XmlSerializer would keep and append to if it read into the list itself.
        [System.Xml.Serialization.XmlArray("ImageFileExtension")]
        public string[] ImageFileExtensionXml
        {
            get { return ImageFileExtension.ToArray(); }
            set { ImageFileExtension = new List<string>(value); }
        }

        // フィルタルールを保存するか
        public bool FilterRules;
        // フォルダ移動時にフォルダを保存するか
        public bool PrevDirSave = true;
        // 起動時のディレクトリ
        public string InitialOpenDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        // フィルタルールの中身
        public string FilterRulesText = string.Empty;

        // リスト表示ビューのタイプ、リストビュー上での表示必須設定
        public bool List_DetailView = true;
        // リストビューのグリッド表示
        public bool GridLines = true;
        // 隠し属性のあるファイルの表示の有無
        public bool VisibleHideFile;
        // ImagePreviewの表示の有無
        public bool ImagePreview = true;
        // ディレクトリ部分の表示の有無
        public bool VisibleDirectory = true;
        // ファイル部分の表示の有無
        public bool VisibleFile = true;
        // 連番の桁数
        public int NumberDigit = 4;
        // 幅リサイズの単位
        public int WidthStep = 5;
        // 高さリサイズの単位
        public int HeightStep = 5;
    }
}
