/*
 * Exercises SRNSettings against an XMLConfig. LoadSettings fills the dialog's controls from the
 * config, and OK writes the edited values back. The initialize button resets only the controls to
 * a new XMLConfig's defaults and leaves the loaded config untouched. Handlers and controls are
 * reached by reflection through FormHarness's Field and Call, and Answering drives the modal
 * dialog and its message boxes.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static SimpleReNamer.Tests.FormHarness;

namespace SimpleReNamer.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void Dialog_ShowsTheConfigAndOkWritesTheEditedExtensionsAndFolder()
        {
            XMLConfig config = new XMLConfig();
            config.NumberDigit = 6;
            config.FilterRulesText = "*.txt";
            config.PrevDirSave = false;
            config.InitialOpenDir = "/start";
            SRNSettings dialog = new SRNSettings();
            dialog.LoadSettings(config);
            Assert.Equal(6, Field<NumericUpDown>(dialog, "num_Digit").Value);
            Assert.Equal("*.txt", Field<TextBox>(dialog, "tb_FilterRules").Text);
            Assert.Equal("/start", Field<TextBox>(dialog, "tb_Homedir").Text);

            Answering(() => dialog.ShowDialog(), DialogResult.OK, shown =>
            {
                ListBox list = Field<ListBox>(dialog, "ExtensionList");
                TextBox extension = Field<TextBox>(dialog, "tb_Add_Extension");
                // Adds "webp" and then an empty text; the final list holds webp once and no empty
                // entry, so the empty add is ignored.
                foreach (string text in new[] { "webp", "" })
                {
                    extension.Text = text;
                    Call(dialog, "btn_Add_Click", dialog, null);
                }
                // Remove with no selection must leave the list as it was; only the later removal
                // of png shows in the final extensions.
                list.SelectedIndex = -1;
                Call(dialog, "btn_Remove_Click", dialog, null);
                list.SelectedItem = "png";
                Call(dialog, "btn_Remove_Click", dialog, null);
                Field<TextBox>(dialog, "tb_Homedir").Text = "/other";
                Field<Button>(dialog, "btn_ok").PerformClick();
            });
            Assert.Equal(new[] { "jpg", "jpeg", "bmp", "dib", "tiff", "tif", "webp" }, config.ImageFileExtension);
            Assert.Equal("/other", config.InitialOpenDir);
        }

        [Fact]
        public void Initialize_ShowsTheDefaultsOfANewConfig()
        {
            XMLConfig config = new XMLConfig();
            config.NumberDigit = 9;
            config.ImageFileExtension.Clear();
            SRNSettings dialog = new SRNSettings();
            dialog.LoadSettings(config);

            // Initialize shows exactly one message box, which Answering answers with OK, and then
            // resets the controls.
            Assert.Single(Answering(() => Call(dialog, "btn_Initialize_Click", dialog, null)));
            Assert.Equal(4, Field<NumericUpDown>(dialog, "num_Digit").Value);
            Assert.Equal(new XMLConfig().ImageFileExtension, Field<ListBox>(dialog, "ExtensionList").Items.Cast<string>());
            Assert.Equal(9, config.NumberDigit);
        }
    }
}
