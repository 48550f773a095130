/*
 * Builds a dialog in code with four labelled text boxes and OK and Cancel buttons. OnLoad fills
 * the boxes from the CanvasInfo that currentFile stores under the current language's three-letter
 * code. Only the OK click writes back: it replaces that entry and flags the sheet as edited, so
 * Cancel leaves the sheet unchanged. currentFile must be set before the form is shown, because
 * OnLoad reads it without a check.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SMathDecision;
using torronex;

namespace SyroDor
{
    /// <summary>
    /// Edits the sheet's title, description, author and company in the current language.
    /// </summary>
    public class FileProperties : Form
    {
        public CanvasControl currentFile;
        /// <summary>
        /// Slots in order: title, description, author, company, matching the CanvasInfo constructor
        /// and properties.
        /// </summary>
        private TextBox[] boxes = new TextBox[4];
        private Button buttonOK, buttonCancel;

        public FileProperties()
        {
            SuspendLayout();
            for (int i = 0; i < boxes.Length; i++)
            {
                Label label = new Label();
                // Rows are 27 pixels apart, and each label sits 3 pixels below its box to line up
                // the text. For example, row 3 puts the box at y 93 and the label at 96.
                label.Location = new Point(12, 15 + i * 27);
                label.Size = new Size(100, 20);
                label.Text = LangSelection.LanguageForm[294 + i];
                boxes[i] = new TextBox();
                boxes[i].Location = new Point(120, 12 + i * 27);
                boxes[i].Size = new Size(250, 20);
                Controls.Add(label);
                Controls.Add(boxes[i]);
            }
            buttonOK = new Button();
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(214, 125);
            buttonOK.Text = LangSelection.LanguageForm[243];
            buttonOK.Click += new EventHandler(buttonOK_Click);
            buttonCancel = new Button();
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(295, 125);
            buttonCancel.Text = LangSelection.LanguageForm[90];
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(382, 160);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = LangSelection.LanguageForm[220];
            ResumeLayout(false);
        }

        protected override void OnLoad(EventArgs e)
        {
            CanvasInfo info = (CanvasInfo)currentFile.canvasInfo[LangSelection.CurLang3Letter];
            // When the entry for this language reads as null, the boxes stay empty.
            if (info != null)
            {
                boxes[0].Text = info.Title;
                boxes[1].Text = info.Description;
                boxes[2].Text = info.Author;
                boxes[3].Text = info.Company;
            }
            base.OnLoad(e);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            CanvasInfo info = (CanvasInfo)currentFile.canvasInfo[LangSelection.CurLang3Letter];
            // A new CanvasInfo replaces the entry rather than editing it. Keywords has no box, so
            // it is carried over from the old entry, or set to an empty string when there was
            // none.
            currentFile.canvasInfo[LangSelection.CurLang3Letter] = new CanvasInfo(boxes[0].Text, boxes[1].Text, boxes[2].Text, boxes[3].Text, info == null ? String.Empty : info.Keywords);
            currentFile.Edited = true;
        }
    }
}
