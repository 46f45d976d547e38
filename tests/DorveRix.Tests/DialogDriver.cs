using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace DorveRix.Tests
{
    // Answers the modal dialogs that the code under test opens on this thread: a file dialog gets
    // the next queued file name and its Save/Open button, any other dialog is closed with OK and
    // its caption and text recorded; any other dialog gets its OK button.
    public sealed class DialogDriver : IDisposable
    {
        private readonly Timer timer = new Timer { Interval = 100 };
        private readonly Queue<string> fileNames = new Queue<string>();
        public readonly List<string> Closed = new List<string>();
        public readonly List<string> Texts = new List<string>();

        public DialogDriver(params string[] files)
        {
            foreach (string file in files) fileNames.Enqueue(file);
            timer.Tick += (s, e) => Answer();
            timer.Start();
        }

        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child)) yield return grandChild;
            }
        }

        private void Answer()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
            {
                ComboBox name = All(form).OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle != ComboBoxStyle.DropDownList);
                Button accept = All(form).OfType<Button>().FirstOrDefault(b => b.Text == "Save" || b.Text == "Open" || b.Text == "OK");
                if (name != null && accept != null && accept.Text != "OK" && fileNames.Count > 0)
                {
                    name.Text = fileNames.Dequeue();
                    accept.PerformClick();
                }
                else if (form.GetType().Name == "MessageBoxForm")
                {
                    Closed.Add(form.Text);
                    Texts.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                    form.DialogResult = DialogResult.OK;
                }
                else if (accept != null && accept.Text == "OK")
                    accept.PerformClick();
            }
        }

        // A private field of a form under test.
        public static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
        }
    }
}
