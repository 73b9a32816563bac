using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SimpleReNamer.Tests
{
    /// <summary>
    /// Runs a real SRNMainForm on a temp folder, with the config.xml that Config holds written
    /// first, and closes it (which saves the config next to the folder) at the end.
    /// </summary>
    public class FormHarness : IDisposable
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "srn" + Guid.NewGuid().ToString("N"));
        public readonly XMLConfig Config = new XMLConfig();
        public SRNMainForm Form;

        static FormHarness()
        {
            // A fault in a paint or event handler fails the test instead of opening an error dialog.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
        }

        public FormHarness()
        {
            Directory.CreateDirectory(Dir);
            Config.InitialOpenDir = Dir;
            SRNMainForm.configPath = Dir + ".xml";
        }

        public string Make(string name, int bytes = 0)
        {
            string path = Path.Combine(Dir, name);
            File.WriteAllBytes(path, new byte[bytes]);
            return path;
        }

        public SRNMainForm Start(bool writeConfig = true)
        {
            if (writeConfig)
                using (StreamWriter writer = new StreamWriter(SRNMainForm.configPath))
                    new XmlSerializer(typeof(XMLConfig)).Serialize(writer, Config);
            Form = new SRNMainForm();
            Form.Show();
            Pump();
            return Form;
        }

        /// <summary>Pumps the form's messages until done holds (5 s at most), or for 200 ms.</summary>
        public static void Pump(Func<bool> done = null)
        {
            DateTime end = DateTime.Now.AddMilliseconds(done == null ? 200 : 5000);
            do { Application.DoEvents(); Thread.Sleep(10); } while (DateTime.Now < end && (done == null || !done()));
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Any).GetValue(owner);
        }

        public static void Call(object owner, string name, params object[] args)
        {
            owner.GetType().GetMethod(name, Any).Invoke(owner, args);
        }

        public T Get<T>(string name) { return Field<T>(Form, name); }

        public void Click(string handler) { Call(Form, handler, Form, EventArgs.Empty); }

        public string[] Names()
        {
            return Form.DirectoryView.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        public ListViewItem Item(string name)
        {
            return Form.DirectoryView.Items.Cast<ListViewItem>().Single(i => i.Text == name);
        }

        public void Select(params string[] names)
        {
            foreach (ListViewItem item in Form.DirectoryView.Items)
                item.Selected = names.Contains(item.Text);
            Pump();
        }

        /// <summary>
        /// Runs action while a timer answers each modal MessageBox with answer, keeping its text,
        /// and hands any other modal dialog to onDialog.
        /// </summary>
        public static List<string> Answering(Action action, DialogResult answer = DialogResult.OK, Action<Form> onDialog = null)
        {
            List<string> texts = new List<string>();
            HashSet<Form> seen = new HashSet<Form>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Modal && seen.Add(f)).ToArray())
                {
                    FieldInfo text = open.GetType().GetField("msgbox_text", Any);
                    if (text == null)
                        onDialog(open);
                    else
                    {
                        texts.Add((string)text.GetValue(open));
                        open.DialogResult = answer;
                    }
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            return texts;
        }

        public void Dispose()
        {
            if (Form != null && !Form.IsDisposed)
            {
                Pump();  // the watcher's last events, while their files still exist
                Form.Close();
            }
            Directory.Delete(Dir, true);
            File.Delete(SRNMainForm.configPath);
        }
    }
}
