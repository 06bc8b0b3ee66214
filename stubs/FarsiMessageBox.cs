// Stand-in for the FarsiMessageBox library, which no registry serves: a right-to-left
// Windows Forms message box.
using System.Windows.Forms;

namespace FarsiMessageBox
{
    public static class MessageBox
    {
        public enum Buttons
        {
            OK = MessageBoxButtons.OK,
            OKCancel = MessageBoxButtons.OKCancel
        }

        public enum Icons
        {
            Warning = MessageBoxIcon.Warning,
            Question = MessageBoxIcon.Question,
            Information = MessageBoxIcon.Information,
            Error = MessageBoxIcon.Error
        }

        /// <summary>Shows text under title and returns the button that the user chose.</summary>
        public static DialogResult Show(string title, string text, Buttons buttons, Icons icon)
        {
            return System.Windows.Forms.MessageBox.Show(text, title, (MessageBoxButtons)buttons, (MessageBoxIcon)icon,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading);
        }
    }
}
