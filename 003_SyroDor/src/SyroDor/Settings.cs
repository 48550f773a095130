/*
 * Builds a fixed-size dialog whose rows are added top to bottom, each a label plus a number box or
 * drop-down list, with all texts taken from LangSelection.LanguageForm by index. A row counter
 * places each control as it is created, so the order of the Add calls is the order on screen, and
 * it also sets where the buttons go and how tall the form is. Each control opens with the current
 * value from LangSelection's static settings. The dialog changes none of them except the language,
 * which it switches in the OK handler before closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using torronex;

namespace SyroDor
{
    /// <summary>
    /// The settings dialog. It opens with the current settings; Form1 reads the controls back
    /// after OK, and the dialog applies the chosen language itself.
    /// </summary>
    public class Settings : Form
    {
        /// <summary>
        /// Public so the caller can read the chosen values after the dialog closes; this class only
        /// fills them in and never stores them.
        /// </summary>
        public NumericUpDown numericUpDown1, numericUpDown2, numericUpDown3, numericUpDown4, numericUpDown5;
        public ComboBox comboBox1, comboBox2, comboBox3, comboBox4, comboBox5, comboBox6, comboBox7, comboBox8, comboBox11;
        private ComboBox comboBoxLanguage;
        private Button buttonOK, buttonCancel;
        /// <summary>
        /// Index of the next free row; AddNumber and AddChoice place their control on it and then
        /// advance it, while AddLabel only reads it.
        /// </summary>
        private int row;

        public Settings()
        {
            SuspendLayout();
            // Digits shown, Simpson intervals, font size, and the range the solver scans.
            numericUpDown1 = AddNumber(256, 0, 13, LangSelection.num_ISO);
            numericUpDown2 = AddNumber(257, 2, 10000, LangSelection.integral_ISO);
            numericUpDown3 = AddNumber(258, 6, 72, LangSelection.fontsize_ISO);
            numericUpDown4 = AddNumber(259, -1000, 1000, LangSelection.rootA_ISO);
            numericUpDown5 = AddNumber(260, -1000, 1000, LangSelection.rootB_ISO);
            // The items stand in the order of the enums' values.
            comboBox1 = AddChoice(261, 270, 5, (int)LangSelection.ansType_ISO);
            comboBox2 = AddChoice(262, 275, 3, (int)LangSelection.fraction_ISO);
            comboBox3 = AddChoice(263, 278, 3, (int)LangSelection.sysset_ISO);
            comboBox4 = AddChoice(264, 281, 2, (int)LangSelection.corner_ISO);
            // Colour indices as Form1.ClrHelper reads them; the dialog opens with the current
            // colour where it is one of the list.
            comboBox5 = AddChoice(265, 283, 8, ColorIndex(LangSelection.clr[0]));
            comboBox6 = AddChoice(266, 283, 8, ColorIndex(LangSelection.clr[1]));
            comboBox7 = AddChoice(267, 283, 8, ColorIndex(LangSelection.clr[2]));
            comboBox8 = AddChoice(268, 283, 8, ColorIndex(LangSelection.clr[3]));
            comboBox11 = AddChoice(269, 291, 2, LangSelection.Type_ISO);
            // Count 0 adds no language strings and -1 selects nothing. The items come from the
            // second column of LangSelection.Languages instead, and lang_ISO must be a valid row
            // of it or setting SelectedIndex throws.
            comboBoxLanguage = AddChoice(293, 0, 0, -1);
            for (int i = 0; i < LangSelection.Languages.GetLength(0); i++)
                comboBoxLanguage.Items.Add(LangSelection.Languages[i, 1]);
            comboBoxLanguage.SelectedIndex = LangSelection.lang_ISO;

            buttonOK = new Button();
            buttonOK.DialogResult = DialogResult.OK;
            // After the 15 rows above, row is 15 here, so the buttons sit at y = 12 + 15 * 27 =
            // 417 and the client area is 47 + 405 = 452 high.
            buttonOK.Location = new Point(170, 12 + row * 27);
            buttonOK.Text = LangSelection.LanguageForm[243];
            buttonOK.Click += new EventHandler(buttonOK_Click);
            buttonCancel = new Button();
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(255, 12 + row * 27);
            buttonCancel.Text = LangSelection.LanguageForm[90];
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            // Enter and Esc press OK and Cancel, and their DialogResult values close the dialog
            // without further code.
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(342, 47 + row * 27);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = LangSelection.LanguageForm[32];
            ResumeLayout(false);
        }

        private void AddLabel(int text)
        {
            Label label = new Label();
            // The label sits 3 pixels below the control on the same row, whose y is 12 + row * 27.
            label.Location = new Point(12, 15 + row * 27);
            label.Size = new Size(150, 20);
            label.Text = LangSelection.LanguageForm[text];
            Controls.Add(label);
        }

        private NumericUpDown AddNumber(int text, int min, int max, int value)
        {
            AddLabel(text);
            NumericUpDown number = new NumericUpDown();
            // row++ places the control on the current row and then moves on; AddLabel has already
            // put the label on that row.
            number.Location = new Point(170, 12 + row++ * 27);
            number.Size = new Size(160, 20);
            number.Minimum = min;
            number.Maximum = max;
            // Clamps the stored value into the range, since NumericUpDown.Value throws outside
            // Minimum..Maximum; for example, 20 with the range 0..13 shows 13.
            number.Value = Math.Min(Math.Max(value, min), max);
            Controls.Add(number);
            return number;
        }

        /// <summary>
        /// A list whose items are the language strings first .. first + count - 1.
        /// </summary>
        private ComboBox AddChoice(int text, int first, int count, int value)
        {
            AddLabel(text);
            ComboBox choice = new ComboBox();
            choice.DropDownStyle = ComboBoxStyle.DropDownList;
            choice.Location = new Point(170, 12 + row++ * 27);
            choice.Size = new Size(160, 21);
            for (int i = 0; i < count; i++)
                choice.Items.Add(LangSelection.LanguageForm[first + i]);
            // A value outside 0..count-1 leaves no item selected, so SelectedIndex stays -1 for
            // the caller.
            if (value >= 0 && value < count)
                choice.SelectedIndex = value;
            Controls.Add(choice);
            return choice;
        }

        /// <summary>
        /// Position i must match the i-th of the eight colour items, because ColorIndex returns
        /// that position as the list's selected index.
        /// </summary>
        private static readonly Color[] colors = { Color.Empty, Color.Black, Color.White, Color.Red, Color.Green, Color.Blue, Color.Yellow, Color.Gray };

        private static int ColorIndex(Color color)
        {
            // Starts at 1, so Color.Empty is never matched. Colours compare by ARGB, so
            // Color.FromArgb(255, 0, 0) counts as Red, but a system colour never counts. Anything
            // unmatched gives 0, the first item.
            for (int i = 1; i < colors.Length; i++)
                if (colors[i].ToArgb() == color.ToArgb() && !color.IsSystemColor)
                    return i;
            return 0;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Runs before the dialog closes. The language is switched only when one is selected
            // and it differs from the current one, and the code in column 0 is passed. Cancel
            // never reaches this, so it leaves the language unchanged.
            if (comboBoxLanguage.SelectedIndex >= 0 && comboBoxLanguage.SelectedIndex != LangSelection.lang_ISO)
                LangSelection.LanguageChooser(LangSelection.Languages[comboBoxLanguage.SelectedIndex, 0]);
        }
    }
}
