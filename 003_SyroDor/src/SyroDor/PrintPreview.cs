/*
 * Previews the public Document in a PrintPreviewControl and prints it on request, with a zoom list
 * and a page spinner acting on the control. Document is created in the constructor but handed to
 * the control only in OnLoad, so a caller can replace or set it up before the form is shown.
 * pageNumber is public, and its Maximum is set to 1 by the designer code.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using torronex;

namespace SyroDor
{
    public partial class PrintPreview : Form
    {
        public PrintDocument Document;

        public PrintPreview()
        {
            InitializeComponent();

            Document = new PrintDocument();
            // Selecting index 0 runs comboBox1_SelectedIndexChanged, so the preview starts in auto
            // zoom.
            comboBox1.SelectedIndex = 0;

            // Captions come from LangSelection.LanguageForm by fixed indices.
            printButton.Text = LangSelection.LanguageForm[201];
            label1.Text = LangSelection.LanguageForm[202];
            label2.Text = LangSelection.LanguageForm[203];

            this.Text = LangSelection.LanguageForm[199];
        }

        #region Event Handling Methods

        /// <summary>
        /// Binds the document to the preview control when the form loads.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            this.printPreviewControl1.Document = this.Document;
            base.OnLoad(e);
        }

        private void printButton_Click(object sender, EventArgs e)
        {
            // The preview has put its own controller on the document: print to the printer.
            this.Document.PrintController = new StandardPrintController();
            this.Document.Print();
            // Setting DialogResult closes the form with OK when it is shown as a dialog.
            this.DialogResult = DialogResult.OK;
        }

        private void pageNumber_ValueChanged(object sender, EventArgs e)
        {
            // The spinner counts from 1 and StartPage from 0: page 3 sets StartPage 2.
            this.printPreviewControl1.StartPage = (int)this.pageNumber.Value - 1;
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Cases follow the order of comboBox1's items, Auto first; index n applies the listed
            // percentage divided by 100, so "150%" at index 3 sets 1.5.
            switch (this.comboBox1.SelectedIndex)
            {
                case 0:
                    this.printPreviewControl1.AutoZoom = true;
                    break;

                case 1:
                    this.printPreviewControl1.Zoom = 4.0;
                    break;

                case 2:
                    this.printPreviewControl1.Zoom = 2.0;
                    break;

                case 3:
                    this.printPreviewControl1.Zoom = 1.5;
                    break;

                case 4:
                    this.printPreviewControl1.Zoom = 1.0;
                    break;

                case 5:
                    this.printPreviewControl1.Zoom = 0.75;
                    break;

                case 6:
                    this.printPreviewControl1.Zoom = 0.5;
                    break;

                case 7:
                    this.printPreviewControl1.Zoom = 0.25;
                    break;

                default:
                    break;
            }
        }

        #endregion Event Handling Methods

        private void printPreviewControl1_Click(object sender, EventArgs e)
        {
            printPreviewControl1.Focus();
        }
    } // PrintPreview
}
