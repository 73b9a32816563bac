/*
 * Drives a real SRNMainForm through FormHarness, using a fresh temp folder for each test. Each
 * test seeds files and config, calls Start, then acts through menu clicks, reflected event
 * handlers and the rename bar. It then checks the listing, the controls and the files on disk.
 * Pump lets queued window messages and watcher events run between steps, and Answering answers the
 * message boxes and dialogs that actions open modally. Dispose closes the form and deletes the
 * folder and the config file.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static SimpleReNamer.Tests.FormHarness;

namespace SimpleReNamer.Tests
{
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own harness, temp
        /// folder and config path.
        /// </summary>
        readonly FormHarness h = new FormHarness();

        public void Dispose() { h.Dispose(); }

        /// <summary>
        /// Creates the folder, with any missing parents, under the temp folder and returns its full
        /// path, which tests compare with the form's shown path.
        /// </summary>
        string Sub(string name)
        {
            return Directory.CreateDirectory(Path.Combine(h.Dir, name)).FullName;
        }

        /// <summary>
        /// Writes a real blank image the form can load; the format defaults to PNG whatever the
        /// extension, so the thumbnail test saves j.jpg as JPEG explicitly.
        /// </summary>
        string Png(string name, int width = 40, int height = 20, ImageFormat format = null)
        {
            string path = Path.Combine(h.Dir, name);
            using (Bitmap bitmap = new Bitmap(width, height))
                bitmap.Save(path, format ?? ImageFormat.Png);
            return path;
        }

        /// <summary>
        /// Returns file names only, sorted ordinally like h.Names, so disk assertions don't depend
        /// on enumeration order; folders are left out.
        /// </summary>
        string[] OnDisk()
        {
            return Directory.GetFiles(h.Dir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// Joins the four rename-bar boxes as class1|class2|name|extension; for "【a】[b]x.txt" this
        /// gives "a|b|x|.txt".
        /// </summary>
        string RenameBar()
        {
            return string.Join("|", new[] { "after_class1", "after_class2", "after_name", "after_extension" }.Select(f => h.Get<TextBox>(f).Text));
        }

        /// <summary>
        /// PerformClick runs the item's Click handler, and Pump then lets any message it queued
        /// run.
        /// </summary>
        void ClickMenu(string item)
        {
            h.Get<ToolStripMenuItem>(item).PerformClick();
            Pump();
        }

        [Fact]
        public void Start_SelectsTheSavedFolderAndListsItsItems()
        {
            // The saved folder has the same name as its ancestor h.Dir.
            string name = Path.GetFileName(h.Dir), deep = "x/" + name;
            // The status label's full path and the selected node's name are both checked, so
            // selecting the ancestor h.Dir, which has the same name, would fail the first
            // assertion.
            h.Config.InitialOpenDir = Sub(deep);
            h.Make(deep + "/a.txt", 10);
            Sub(deep + "/sub");
            h.Start();

            Assert.Equal(h.Config.InitialOpenDir, h.Get<ToolStripStatusLabel>("ActiveDirPath").Text);
            Assert.Equal(name, h.Get<TreeView>("DirectoryTree").SelectedNode.Text);
            Assert.Equal(new[] { "a.txt", "sub" }, h.Names());
            // Folders show a fixed type text in column 1 rather than a file type.
            Assert.Equal("フォルダ", h.Item("sub").SubItems[1].Text);
        }

        [Fact]
        public void Start_OnAMissingFolderOrTheRootSelectsThePersonalFolderOrTheRoot()
        {
            string personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            h.Config.VisibleHideFile = true;
            // Two cases are checked: a saved folder that no longer exists falls back to the
            // personal folder, and the root stays the root. Hidden files are shown so the listing
            // equals every entry in the folder.
            foreach (string[] saved in new[] { new[] { Path.Combine(h.Dir, "gone"), personal }, new[] { "/", "/" } })
            {
                h.Config.InitialOpenDir = saved[0];
                h.Start();
                Assert.Equal(saved[1], h.Get<ToolStripStatusLabel>("ActiveDirPath").Text);
                Assert.Equal(Directory.GetFileSystemEntries(saved[1]).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal), h.Names());
                // Closing saves the config to configPath, but the next Start overwrites it from
                // h.Config, so each pass starts from its own InitialOpenDir.
                h.Form.Close();
            }
        }

        [Fact]
        public void Browse_ExpandingListsVisibleSubfoldersAndSelectingListsFiles()
        {
            Sub("a/b");
            // The dot-named folder must be left out of the expanded node, so only b appears.
            Sub("a/.hidden");
            File.WriteAllText(Path.Combine(h.Dir, "a/b/x.txt"), "x");
            h.Start();
            TreeNode a = h.Get<TreeView>("DirectoryTree").SelectedNode.Nodes.Cast<TreeNode>().Single();

            a.Expand();
            Assert.Equal(new[] { "b" }, a.Nodes.Cast<TreeNode>().Select(n => n.Text));
            h.Get<TreeView>("DirectoryTree").SelectedNode = a.Nodes[0];
            Pump();
            Assert.Equal(new[] { "x.txt" }, h.Names());
            Assert.Equal(Path.Combine(h.Dir, "a/b"), h.Get<ToolStripStatusLabel>("ActiveDirPath").Text);
        }

        [Fact]
        public void Close_SavesTheConfigAndTheNextStartReadsItBack()
        {
            string sub = Sub("sub");
            h.Start();
            TreeView tree = h.Get<TreeView>("DirectoryTree");
            // This selection of the sub folder is what the next Start must restore, together with
            // the window size and the splitter distance.
            tree.SelectedNode = tree.SelectedNode.Nodes[0];
            h.Form.Size = new Size(700, 500);
            h.Get<SplitContainer>("LeftSplitContainer").SplitterDistance = 300;
            Pump();
            h.Form.Close();

            // Start(false) keeps the file written by the close instead of rewriting h.Config, so
            // everything asserted below comes from the saved config.
            h.Start(false);
            Assert.Equal(new Size(700, 500), h.Form.Size);
            Assert.Equal(300, h.Get<SplitContainer>("LeftSplitContainer").SplitterDistance);
            Assert.Equal(sub, h.Form.XMLConfigCls.InitialOpenDir);
            Assert.Equal(sub, h.Get<ToolStripStatusLabel>("ActiveDirPath").Text);
        }

        [Fact]
        public void ExitMenu_ClosesTheFormAndWritesTheConfig()
        {
            h.Start();
            // The config file is deleted first, so its existence afterwards proves the exit menu
            // wrote it.
            File.Delete(SRNMainForm.configPath);

            ClickMenu("終了XToolStripMenuItem");
            Assert.True(h.Form.IsDisposed);
            Assert.True(File.Exists(SRNMainForm.configPath));
        }

        [Fact]
        public void SizeHeader_SortsAscendingThenDescendingWithFoldersAtZero()
        {
            h.Make("two", 2048);
            h.Make("zero");
            // The size column is in kilobytes: 5220 bytes shows as 5 and 2048 as 2, while the
            // folder and the empty file both show 0.
            h.Make("five", 5 * 1024 + 100);
            Sub("dir");
            h.Start();
            Func<string> sizes = () => string.Join(",", h.Form.DirectoryView.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text));

            // Calling the handler twice with the same column switches from ascending to
            // descending.
            Call(h.Form, "DirectoryView_ColumnClick", h.Form.DirectoryView, new ColumnClickEventArgs(2));
            Assert.Equal("0,0,2,5", sizes());
            Call(h.Form, "DirectoryView_ColumnClick", h.Form.DirectoryView, new ColumnClickEventArgs(2));
            Assert.Equal("5,2,0,0", sizes());
        }

        [Fact]
        public void ThumbnailView_ListsOnlyImagesWithTheirThumbnails()
        {
            Png("p.png");
            Png("j.jpg", 30, 60, ImageFormat.Jpeg);
            h.Make("t.txt", 1);
            // Each thumbnail must come out at exactly this size, whatever the shape of the 40x20
            // and 30x60 source images.
            h.Config.ThumbnailSize = new Size(50, 40);
            h.Start();

            ClickMenu("サムネイルToolStripMenuItem");
            Assert.Equal(new[] { "j.jpg", "p.png" }, h.Names());
            ImageList thumbs = h.Get<ImageList>("ThumbList");
            foreach (ListViewItem item in h.Form.DirectoryView.Items)
                Assert.Equal(new Size(50, 40), thumbs.Images[item.ImageIndex].Size);
            // Refresh forces a paint of the thumbnail view, so a fault while drawing fails the
            // test through the harness's ThrowException mode.
            h.Form.Refresh();

            // Switching back to the normal list lists non-images again.
            ClickMenu("通常リストToolStripMenuItem");
            Assert.Equal(new[] { "j.jpg", "p.png", "t.txt" }, h.Names());
        }

        [Fact]
        public void FilterMenu_FollowsItsTickAtStartAndBothWays()
        {
            h.Make("a.txt");
            h.Make("b.png");
            h.Make("c.jpg");
            // Patterns are separated by '|'; with FilterRules on in the saved config, the filter
            // menu item must start ticked.
            h.Config.FilterRulesText = "*.txt|*.png";
            h.Config.FilterRules = true;
            h.Start();
            ToolStripMenuItem filter = h.Get<ToolStripMenuItem>("フィルタ有効ToolStripMenuItem");

            Assert.True(filter.Checked);
            Assert.Equal(new[] { "a.txt", "b.png" }, h.Names());
            // Each click toggles the tick and relists the folder at once, in both directions.
            ClickMenu("フィルタ有効ToolStripMenuItem");
            Assert.False(filter.Checked);
            Assert.Equal(new[] { "a.txt", "b.png", "c.jpg" }, h.Names());
            ClickMenu("フィルタ有効ToolStripMenuItem");
            Assert.Equal(new[] { "a.txt", "b.png" }, h.Names());
        }

        [Fact]
        public void Filter_ListsAnItemMatchingTwoPatternsOnce()
        {
            foreach (string name in new[] { "a.txt", "b.txt", "a.png", "c.png" })
                h.Make(name);
            // a.txt matches both *.txt and a* yet must appear once; c.png matches neither pattern.
            h.Config.FilterRulesText = "*.txt|a*";
            h.Config.FilterRules = true;
            h.Start();

            Assert.Equal(new[] { "a.png", "a.txt", "b.txt" }, h.Names());
        }

        [Fact]
        public void ListingRules_LeaveOutFilesFoldersAndHiddenFilesAsSet()
        {
            h.Make("f.txt");
            h.Make(".hidden");
            Sub("d");
            h.Start();
            XMLConfig config = h.Form.XMLConfigCls;
            Func<string> list = () =>
            {
                // The folder is relisted through MakeFileList after each setting change, so each
                // result reflects the settings at that moment.
                Call(h.Form, "MakeFileList", h.Dir);
                return string.Join(",", h.Names());
            };

            // By default the dot-named file is left out while folders and ordinary files are
            // listed.
            Assert.Equal("d,f.txt", list());
            config.VisibleHideFile = true;
            Assert.Equal(".hidden,d,f.txt", list());
            config.VisibleFile = false;
            Assert.Equal("d", list());
            config.VisibleFile = true;
            config.VisibleDirectory = false;
            Assert.Equal(".hidden,f.txt", list());
        }

        [Fact]
        public void Preview_HiddenAtStartComesBackThroughTheSettings()
        {
            Png("p.png");
            // With ImagePreview off at start the panel is hidden; turning it on in the settings
            // dialog and then selecting an image must show both the panel and the picture.
            h.Config.ImagePreview = false;
            h.Start();
            Assert.False(h.Get<Panel>("pnl_ImagePreview").Visible);

            // The settings dialog is modal, so its controls are set from Answering's callback
            // while ShowDialog is running.
            Answering(() => ClickMenu("動作設定ToolStripMenuItem"), DialogResult.OK, dialog =>
            {
                Field<CheckBox>(dialog, "cb_ImagePreview").Checked = true;
                Field<Button>(dialog, "btn_ok").PerformClick();
            });
            h.Select("p.png");
            Assert.True(h.Get<Panel>("pnl_ImagePreview").Visible);
            Assert.True(h.Form.ImagePreview.Visible);
            // The previewed image keeps the file's own 40x20 size.
            Assert.Equal(new Size(40, 20), h.Form.ImagePreview.Image.Size);
        }

        [Fact]
        public void Preview_GrowsShrinksAndClosesByItsButtons()
        {
            Png("p.png", 64, 32);
            // bad.jpg holds ten zero bytes and is no image, so selecting it must clear the preview
            // image without raising.
            h.Make("bad.jpg", 10);
            h.Config.WidthStep = 7;
            h.Config.HeightStep = 3;
            h.Start();
            h.Select("p.png");
            Assert.Equal(new Size(64, 32), h.Form.ImagePreview.Image.Size);
            h.Select("bad.jpg");
            Assert.Null(h.Form.ImagePreview.Image);
            Panel panel = h.Get<Panel>("pnl_ImagePreview");
            Size size = panel.Size;

            // A plus click grows the panel by WidthStep and HeightStep, 7 and 3 here, and a minus
            // click shrinks it back to the starting size.
            h.Click("lbl_PlusIP_Click");
            Assert.Equal(new Size(size.Width + 7, size.Height + 3), panel.Size);
            h.Click("lbl_MinusIP_Click");
            Assert.Equal(size, panel.Size);
            // Closing hides the panel and also turns ImagePreview off in the config.
            h.Click("lbl_CloseIP_Click");
            Assert.False(panel.Visible);
            Assert.False(h.Form.XMLConfigCls.ImagePreview);
        }

        [Fact]
        public void SettingsDialog_CancelKeepsTheConfigAndOkAppliesIt()
        {
            h.Start();
            // Cancel runs first and must drop the digit count of 7, leaving the default 4; OK then
            // must store 7.
            foreach (DialogResult result in new[] { DialogResult.Cancel, DialogResult.OK })
            {
                Answering(() => ClickMenu("動作設定ToolStripMenuItem"), DialogResult.OK, dialog =>
                {
                    Field<NumericUpDown>(dialog, "num_Digit").Value = 7;
                    Field<Button>(dialog, result == DialogResult.OK ? "btn_ok" : "btn_Cancel").PerformClick();
                });
                Assert.Equal(result == DialogResult.OK ? 7 : 4, h.Form.XMLConfigCls.NumberDigit);
            }
        }

        [Fact]
        public void Watcher_ListsAFileCreatedInAnEmptyFolder()
        {
            h.Start();
            // The folder starts empty, and the test never relists, so the new file can only arrive
            // through the form's folder watching.
            Assert.Empty(h.Names());

            h.Make("new.txt");
            // Waits up to 5 seconds for the watcher's event to reach the list.
            Pump(() => h.Names().Length > 0);
            Assert.Equal(new[] { "new.txt" }, h.Names());
        }

        [Fact]
        public void Watcher_DropsAFileDeletedByAnotherProgram()
        {
            string path = h.Make("gone.txt");
            h.Make("stays.txt");
            h.Start();

            // The file is deleted outside the form, so only the watcher can drop it from the list.
            File.Delete(path);
            Pump(() => h.Names().Length == 1);
            Assert.Equal(new[] { "stays.txt" }, h.Names());
        }

        [Fact]
        public void Selecting_ReadsTheTagsWithOrWithoutTheClass1Tag()
        {
            // One name has only the [ ] tag and the other has both the 【 】 and [ ] tags, so class1
            // must come out empty for the first.
            h.Make("[b]x.txt");
            h.Make("【a】[b]x.txt");
            h.Start();

            h.Select("[b]x.txt");
            Assert.Equal("|b|x|.txt", RenameBar());
            h.Select("【a】[b]x.txt");
            Assert.Equal("a|b|x|.txt", RenameBar());
        }

        [Fact]
        public void RenameBar_EnterInTheNameBoxRenamesTheSelectedFile()
        {
            h.Make("【tag】[sub]photo.txt");
            h.Start();
            h.Select("【tag】[sub]photo.txt");
            Assert.Equal("tag|sub|photo|.txt", RenameBar());
            TextBox name = h.Get<TextBox>("after_name");

            // Pressing Return in the name box renames at once, keeping the tags and the extension
            // from the other boxes.
            name.Text = "new";
            Call(h.Form, "after_name_KeyDown", name, new KeyEventArgs(Keys.Return));
            Assert.True(File.Exists(Path.Combine(h.Dir, "【tag】[sub]new.txt")));
            Assert.False(File.Exists(Path.Combine(h.Dir, "【tag】[sub]photo.txt")));
        }

        [Fact]
        public void RenameBar_NumbersSeveralFilesWithTheSetDigits()
        {
            h.Make("a.txt");
            h.Make("b.txt");
            h.Config.NumberDigit = 3;
            h.Start();
            h.Select("a.txt", "b.txt");
            // With two files selected, the name box shows %N, which the rename turns into a
            // counter from 0 padded to NumberDigit: 000 and 001 here.
            Assert.Equal("%N", h.Get<TextBox>("after_name").Text);

            h.Get<Button>("btn_rename").PerformClick();
            Assert.Equal(new[] { "000.txt", "001.txt" }, OnDisk());
        }

        [Fact]
        public void RenameBar_RefusesBadNamesAndRenamesNothing()
        {
            h.Make("a.txt");
            h.Make("b.txt");
            h.Start();
            // Each refused case must show exactly one message box and leave both files untouched.
            Action<string, string[]> refused = (name, selected) =>
            {
                h.Select(selected);
                h.Get<TextBox>("after_name").Text = name;
                Assert.Single(Answering(() => h.Get<Button>("btn_rename").PerformClick()));
                Assert.Equal(new[] { "a.txt", "b.txt" }, OnDisk());
            };

            // Cases: a plain name for two selected files, an empty name, a name holding a path
            // separator, and a name that would collide with b.txt.
            refused("x", new[] { "a.txt", "b.txt" });
            refused("", new[] { "a.txt" });
            refused("x/y", new[] { "a.txt" });
            refused("b", new[] { "a.txt" });
        }

        [Fact]
        public void InPlaceRename_RenamesOnAnEditedLabelAndNotOnACancelledOne()
        {
            h.Make("old.txt");
            h.Start();
            int index = h.Item("old.txt").Index;

            // A null label means the edit was cancelled, so the file must keep its name.
            Call(h.Form, "DirectoryView_AfterLabelEdit", h.Form.DirectoryView, new LabelEditEventArgs(index, null));
            Assert.True(File.Exists(Path.Combine(h.Dir, "old.txt")));
            Call(h.Form, "DirectoryView_AfterLabelEdit", h.Form.DirectoryView, new LabelEditEventArgs(index, "new.txt"));
            Assert.Equal(new[] { "new.txt" }, OnDisk());
        }

        [Fact]
        public void DeleteMenu_AnsweredYesRemovesTheFileAndTheFolderWithItsContents()
        {
            h.Make("f.txt");
            File.WriteAllText(Path.Combine(Sub("d"), "inner.txt"), "x");
            h.Make("keep.txt");
            h.Start();
            // A file and a folder that holds a file are selected; answering Yes must delete both,
            // the folder's contents included.
            h.Select("f.txt", "d");

            Answering(() => ClickMenu("削除ToolStripMenuItem1"), DialogResult.Yes);
            Assert.Equal(new[] { "keep.txt" }, Directory.GetFileSystemEntries(h.Dir).Select(Path.GetFileName));
            // The list catches up only through the watcher, so the test waits for it.
            Pump(() => h.Names().Length == 1);
            Assert.Equal(new[] { "keep.txt" }, h.Names());
        }

        [Fact]
        public void OpenAndDoubleClick_OnAMissingPathShowTheCantOpenMessage()
        {
            string path = h.Make("f.txt");
            h.Start();
            h.Select("f.txt");
            // Watching is turned off so the deleted file stays listed and selected, and both open
            // paths then meet a missing file.
            h.Get<FileSystemWatcher>("watchdog").EnableRaisingEvents = false;
            File.Delete(path);

            var texts = Answering(() =>
            {
                ClickMenu("開くToolStripMenuItem");
                Call(h.Form, "DirectoryView_DoubleClick", h.Form.DirectoryView, EventArgs.Empty);
            });
            // The open menu and the double-click must each show one can't-open message.
            Assert.Equal(2, texts.Count);
            Assert.All(texts, text => Assert.Contains("開くことが出来ません", text));
        }

        [Fact]
        public void VersionInfo_ShowsTheProgramsNameAndVersion()
        {
            h.Start();

            var texts = Answering(() => ClickMenu("バージョン情報ToolStripMenuItem"));
            // The single message box must carry the assembly's name followed by its version.
            Assert.Contains("SimpleReNamer " + typeof(SRNMainForm).Assembly.GetName().Version, Assert.Single(texts));
        }
    }
}
