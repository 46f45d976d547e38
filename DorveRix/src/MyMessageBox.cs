using System.Windows.Forms;

namespace DorveRix
{
    /// <summary>
    /// The program's message box: a text, a caption, the buttons and the icon to show.
    /// </summary>
    public class MyMessageBox
    {
        public enum MyMessageButtons { OK, YesNo }
        public enum MyMessageIcon { Information, Warning, Error }

        public static DialogResult ShowBox(string text, string caption, MyMessageButtons buttons, MyMessageIcon icon)
        {
            MessageBoxIcon boxIcon = MessageBoxIcon.Information;
            if (icon == MyMessageIcon.Warning) boxIcon = MessageBoxIcon.Warning;
            else if (icon == MyMessageIcon.Error) boxIcon = MessageBoxIcon.Error;
            return MessageBox.Show(text, caption, buttons == MyMessageButtons.YesNo ? MessageBoxButtons.YesNo : MessageBoxButtons.OK, boxIcon);
        }
    }

    /// <summary>
    /// Tells the user that no recorder answered on the chosen connection.
    /// </summary>
    public class CCRNotFoundDialog
    {
        public static DialogResult ShowBox(string text)
        {
            return MessageBox.Show(text, "Connect To CCR", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
