/*
 * A localized dialog that lists payment options in a drop-down and shows a read-only set of
 * account details for the option chosen. The constructor builds the controls, fills the texts from
 * LangSelection.LanguageForm, then selects the first option; that selection fires the change
 * handler and fills the text box. The single button sets a Cancel result, which closes the form
 * when it is shown modally.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using torronex;

namespace TalviMex.Desktop
{
    public class Donation : Form
    {
        private IContainer components;
        private Label label20;
        private Label label21;
        private ComboBox comboBox13;
        private TextBox textBox3;
        private Button button1;

        public Donation()
        {
            this.InitializeComponent();
            this.label20.Text = LangSelection.LanguageForm[121];
            // The language text stores line breaks as the two characters backslash and n, so they
            // are turned into real newlines for the label.
            this.label21.Text = LangSelection.LanguageForm[122].Replace(@"\n", "\n");
            this.comboBox13.Items.Clear();
            this.comboBox13.Items.Add("WebMoney");
            this.comboBox13.Items.Add("Яndex-деньги");
            // InitializeComponent has already wired SelectedIndexChanged, so going from -1 to 0
            // here runs the handler and fills textBox3 before the form is shown.
            this.comboBox13.SelectedIndex = 0;
            this.Text = LangSelection.LanguageForm[103];
            this.button1.Text = LangSelection.LanguageForm[6];
        }

        private void comboBox13_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Indices follow the order in which the constructor added the items, so 0 is the first
            // option and 1 the second.
            switch(this.comboBox13.SelectedIndex)
            {
                case 0:
                    this.textBox3.WordWrap = true;
                    this.textBox3.Text = "Z:Z000000000001" + Environment.NewLine
                                            + "U:U000000000002" + Environment.NewLine
                                            + "R:R000000000003" + Environment.NewLine
                                            + "E:E000000000004";
                    break;
                case 1:
                    this.textBox3.Text = "счёт: 4100000000000";
                    break;
                default:
                    break;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a form shown with ShowDialog closes it and returns Cancel to
            // the caller.
            this.DialogResult =  DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label20 = new Label();
            this.label21 = new Label();
            this.comboBox13 = new ComboBox();
            this.textBox3 = new TextBox();
            this.button1 = new Button();
            this.SuspendLayout();
            this.label20.Location = new Point(12, 9);
            this.label20.Name = "label20";
            this.label20.Size = new Size(295, 61);
            this.label20.TabIndex = 0;
            this.label21.Location = new Point(12, 189);
            this.label21.Name = "label21";
            this.label21.Size = new Size(295, 76);
            this.label21.TabIndex = 0;
            this.comboBox13.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox13.FormattingEnabled = true;
            this.comboBox13.Location = new Point(12, 73);
            this.comboBox13.Name = "comboBox13";
            this.comboBox13.Size = new Size(295, 21);
            this.comboBox13.TabIndex = 1;
            this.comboBox13.SelectedIndexChanged += new EventHandler(this.comboBox13_SelectedIndexChanged);
            this.textBox3.Location = new Point(12, 100);
            this.textBox3.Multiline = true;
            this.textBox3.Name = "textBox3";
            this.textBox3.ReadOnly = true;
            this.textBox3.ScrollBars = ScrollBars.Vertical;
            this.textBox3.Size = new Size(295, 86);
            this.textBox3.TabIndex = 2;
            this.button1.DialogResult = DialogResult.Cancel;
            this.button1.Location = new Point(232, 268);
            this.button1.Name = "button1";
            this.button1.Size = new Size(75, 23);
            this.button1.TabIndex = 3;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.button1;
            this.ClientSize = new Size(319, 301);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.comboBox13);
            this.Controls.Add(this.label21);
            this.Controls.Add(this.label20);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Donation";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Donatin";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
