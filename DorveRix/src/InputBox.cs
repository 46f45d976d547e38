/*
 * Builds a throwaway modal form with a prompt, a text box prefilled with the default, and OK and
 * Cancel buttons. It returns both the button that ended the dialog and the text. Enter and Escape
 * act as OK and Cancel through AcceptButton and CancelButton.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DorveRix
{
    /// <summary>
    /// What the user did with an InputBox: the button that closed it and the text entered.
    /// </summary>
    public class InputBoxResult
    {
        public DialogResult ReturnCode;
        public string Text;
    }

    /// <summary>
    /// Asks the user for one line of text, starting from a default.
    /// </summary>
    public class InputBox
    {
        public static InputBoxResult Show(string prompt, string title, string defaultResponse)
        {
            using (Form form = new Form())
            {
                Label label = new Label { Text = prompt, Location = new Point(12, 15), Size = new Size(300, 20) };
                TextBox textBox = new TextBox { Text = defaultResponse, Location = new Point(12, 40), Size = new Size(300, 22) };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(156, 75), Size = new Size(75, 23) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(237, 75), Size = new Size(75, 23) };
                form.Text = title;
                form.ClientSize = new Size(324, 110);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MaximizeBox = false;
                form.MinimizeBox = false;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                form.Controls.AddRange(new Control[] { label, textBox, ok, cancel });

                InputBoxResult result = new InputBoxResult();
                // ShowDialog blocks until a button with a DialogResult, or closing the window,
                // ends it. The text is read afterwards, before the using block disposes the form.
                // It is returned even on Cancel, so callers must check ReturnCode.
                result.ReturnCode = form.ShowDialog();
                result.Text = textBox.Text;
                return result;
            }
        }
    }
}
