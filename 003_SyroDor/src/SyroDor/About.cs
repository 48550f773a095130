/*
 * Builds a fixed-size modal dialog in code with one label and one OK button, taking every visible
 * string from LangSelection so it follows the current language.
 */
using System.Drawing;
using System.Windows.Forms;
using torronex;

namespace SyroDor
{
    /// <summary>
    /// Shows the program's title and version.
    /// </summary>
    public class About : Form
    {
        private Label label1;
        private Button buttonOK;

        public About()
        {
            label1 = new Label();
            buttonOK = new Button();
            SuspendLayout();
            label1.Location = new Point(12, 12);
            label1.Size = new Size(260, 40);
            // The label is 40 pixels tall so that the title and the text after the "\n" each get
            // their own line.
            label1.Text = LangSelection.FTitle + "\n" + LangSelection.LanguageForm[242] + " " + LangSelection.FVersion;
            // Clicking OK closes the dialog with DialogResult.OK, and setting it as AcceptButton
            // means Enter presses it too.
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(197, 60);
            buttonOK.Text = LangSelection.LanguageForm[243];
            AcceptButton = buttonOK;
            ClientSize = new Size(284, 95);
            Controls.Add(label1);
            Controls.Add(buttonOK);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = LangSelection.LanguageForm[37];
            ResumeLayout(false);
        }
    }
}
