/*
 * A modal dialog for choosing a function: the user picks a category, then a function, reads its
 * description and sees a rendered worked example. The constructor creates the formula renderer
 * `math` and the calculator `dec` over it, builds the controls and fills the category list.
 * Selecting a category fires `listBox2_SelectedIndexChanged`, which refills and selects in the
 * function list. That in turn fires `listBoxFunctions_SelectedIndexChanged`, which looks up the
 * description and turns the matching row of `examples` into an image through `math` and `dec`.
 * Insert or Cancel sets `DialogResult`, and `GetFunction` exposes the chosen name ready for
 * insertion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using SMathDecision;
using NuLib;
using torronex;

namespace SyroDor
{
    /// <summary>
    /// Представляет класс формы, отвечающей за выбор функций.
    /// </summary>
    public class Functions : System.Windows.Forms.Form
    {
        /// <summary>
        /// Основной элемент-поле для отображения формул
        /// </summary>
        MathControl math;

        /// <summary>
        /// Основной класс вычислительного блока программы
        /// </summary>
        Decision dec;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Category list whose item position is the category number compared with
        /// `FunctionVisibility`; position 0 means every category.
        /// </summary>
        private System.Windows.Forms.ListBox listBox2;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button buttonInsert;
        private System.Windows.Forms.Button buttonCancel;
        /// <summary>
        /// Sorted function names of the current category; its `Text` is the key searched for in
        /// `FunctionName`, because sorting breaks the link between list position and array index.
        /// </summary>
        private System.Windows.Forms.ListBox listBoxFunctions;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Shows the example rendered by `math`; each new selection replaces the image and disposes
        /// the old one.
        /// </summary>
        private System.Windows.Forms.PictureBox exampleImage;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;

        /// <summary>
        /// Примеры для формул
        /// </summary>
        string[,] examples = new string[,]{
/* 00 */ { "x^2" + LangSelection.fun + "x", "—"},
/* 01 */ { null, null },
/* 02 */ { "a^2-b^2", "—" },
/* 03 */ { "1", "=" },
/* 04 */ { "1", "=" },
/* 05 */ { "1", "=" },
/* 06 */ { "1", "=" },
/* 07 */ { "1", "=" },
/* 08 */ { "1", "=" },
/* 09 */ { "1", "=" },
/* 10 */ { "0", "=" },
/* 11 */ { "0", "=" },
/* 12 */ { "0", "=" },
/* 13 */ { "2", "=" },
/* 14 */ { "-6", "=" },
/* 15 */ { "0", "=" },
/* 16 */ { "1", "=" },
/* 17 */ { "∞", "—" },
/* 18 */ { "1", "—" },
/* 19 */ { "0", "=" },
/* 20 */ { "0", "=" },
/* 21 */ { "0", "=" },
/* 22 */ { "1", "=" },
/* 23 */ { "1", "=" },
/* 24 */ { "1", "=" },
/* 25 */ { "10", "=" },
/* 26 */ { "8" + LangSelection.fun + "2", "=" },
/* 27 */ { "20" + LangSelection.fun + "10", "=" },
/* 28 */ { "16", "=" },
/* 29 */ { "8" + LangSelection.fun + "3", "=" },
/* 30 */ { Function.Mat + "(3" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "1"+ LangSelection.fun + "2" + LangSelection.fun + "2)", "=" },
/* 31 */ { "-1", "=" },
/* 32 */ { Function.Mat + "(3" + LangSelection.fun + "i" + LangSelection.fun + "-5" + LangSelection.fun + "1" + LangSelection.fun + "3" + LangSelection.fun + "i" + LangSelection.fun + "i" + LangSelection.fun + "2" + LangSelection.fun + "1" + LangSelection.fun + "3" + LangSelection.fun + "3)", "=" },
/* 33 */ { Function.Mat + "(4" + LangSelection.fun + "2" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "2" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "2" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "3)", "=" },
/* 34 */ { Function.Mat + "(1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "4" + LangSelection.fun + "2" + LangSelection.fun + "2)", "=" },
/* 35 */ { Function.Mat + "(1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "4" + LangSelection.fun + "2" + LangSelection.fun + "2)", "=" },
/* 36 */ { "3+3*i", "=" },
/* 37 */ { Function.Mat + "(1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "4" + LangSelection.fun + "5" + LangSelection.fun + "6" + LangSelection.fun + "7" + LangSelection.fun + "8" + LangSelection.fun + "9" + LangSelection.fun + "3" + LangSelection.fun + "3)" + LangSelection.fun + "2" + LangSelection.fun + "2", "=" },
/* 38 */ { Function.Mat + "(1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "4" + LangSelection.fun + "5" + LangSelection.fun + "6" + LangSelection.fun + "7" + LangSelection.fun + "8" + LangSelection.fun + "9" + LangSelection.fun + "3" + LangSelection.fun + "3)" + LangSelection.fun + "1" + LangSelection.fun + "2", "=" },
/* 39 */ { Function.Mat + "(1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "4" + LangSelection.fun + "5" + LangSelection.fun + "6" + LangSelection.fun + "7" + LangSelection.fun + "8" + LangSelection.fun + "9" + LangSelection.fun + "3" + LangSelection.fun + "3)" + LangSelection.fun + "1" + LangSelection.fun + "2", "=" },
/* 40 */ { "1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "4" + LangSelection.fun + "5" + LangSelection.fun + "6" + LangSelection.fun + "2" + LangSelection.fun + "3", "" },
/* 41 */ { "1+2" + LangSelection.fun + "-3-4" + LangSelection.fun + "2" + LangSelection.fun + "1", "=" },
/* 42 */ { "1", "=" },
/* 43 */ { "∞", "=" },
/* 44 */ { "x" + LangSelection.fun + "x" + LangSelection.fun + "1" + LangSelection.fun + "2", "=" },
/* 45 */ { null, null },
/* 46 */ { Function.Mat + "(1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "4" + LangSelection.fun + "5" + LangSelection.fun + "6" + LangSelection.fun + "2" + LangSelection.fun + "3)" + LangSelection.fun + "1", "=" },
/* 47 */ { Function.Mat + "(1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "4" + LangSelection.fun + "5" + LangSelection.fun + "6" + LangSelection.fun + "2" + LangSelection.fun + "3)" + LangSelection.fun + "2", "=" },
/* 48 */ { Function.Mat + "(1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "4" + LangSelection.fun + "5" + LangSelection.fun + "6" + LangSelection.fun + "2" + LangSelection.fun + "3)" + LangSelection.fun + "2" + LangSelection.fun + "2", "=" },
/* 49 */ { Function.Mat + "(1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "4" + LangSelection.fun + "5" + LangSelection.fun + "6" + LangSelection.fun + "2" + LangSelection.fun + "3)", "=" },
/* 50 */ { Function.Mat + "(1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "4" + LangSelection.fun + "5" + LangSelection.fun + "6" + LangSelection.fun + "2" + LangSelection.fun + "3)", "=" },
/* 51 */ { "3" + LangSelection.fun + "4", "=" },
/* 52 */ { "5" + LangSelection.fun + "0" + LangSelection.sep + "9273", "=" },
/* 53 */ { "(1/{n!})" + LangSelection.fun + "n" + LangSelection.fun + "0" + LangSelection.fun + "25", "=" }, // суммирует 25 членов ряда начиная с члена n=0, где n == переменная
/* 54 */ { "n" + LangSelection.fun + "n" + LangSelection.fun + "1" + LangSelection.fun + "5", "=" }, // произведение с 1 до 5
/* 55 */ { "5+i*2", "=" },
/* 56 */ { "5+i*2", "=" },
/* 57 */ { Function.Mat + "(5" + LangSelection.fun + "-6" + LangSelection.fun + "5" + LangSelection.fun + "3" + LangSelection.fun + "1)", "=" },
/* 58 */ { "0", "=" },
/* 59 */ { Function.Mat + "(-1" + LangSelection.fun + "2" + LangSelection.fun + "-3" + LangSelection.fun + "4" + LangSelection.fun + "2" + LangSelection.fun + "2)", "=" },
/* 60 */ { Function.Mat + "(-1" + LangSelection.fun + "2" + LangSelection.fun + "-3" + LangSelection.fun + "4" + LangSelection.fun + "2" + LangSelection.fun + "2)", "=" },
/* 61 */ { Function.Mat + "(1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "4" + LangSelection.fun + "5" + LangSelection.fun + "6" + LangSelection.fun + "7" + LangSelection.fun + "8" + LangSelection.fun + "9" + LangSelection.fun + "3" + LangSelection.fun + "3)" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "1" + LangSelection.fun + "3", "=" },
/* 62 */ { null, null },
/* 63 */ { "e", "=" },
/* 64 */ { "e" + LangSelection.fun + "2", "=" },
/* 65 */ { "8" + LangSelection.fun + "2", "=" },
/* 66 */ { "2", "=" },
/* 67 */ { Function.Mat + "(1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "4" + LangSelection.fun + "5" + LangSelection.fun + "6" + LangSelection.fun + "2" + LangSelection.fun + "3)", "=" },
/* 68 */ { "0" + "≡" + "1" + LangSelection.fun + "1" + LangSelection.fun + "0", "=" },
/* 69 */ { "10", "=" },
/* 70 */ { "x^2+4*x" + LangSelection.fun + "x", "=" },
/* 71 */ { "j←1" + LangSelection.fun + "j≤5" + LangSelection.fun + "j←j+1" + LangSelection.fun + "k←k*j", "" },
/* 72 */ { null, null },
/* 73 */ { "a<b" + LangSelection.fun + "a←a+1", "" },
/* 74 */ { "a←1" + LangSelection.fun + "b←2" + LangSelection.fun + "2" + LangSelection.fun + "1", "" },
/* 75 */ { "2" + LangSelection.fun + "4", "=" },
/* 76 */ { null, null },
/* 77 */ { "a+b" + LangSelection.fun + "fileName", "=1" },
/* 78 */ { "fileName", "—a+b" },
/* 79 */ { "fileName", "=1" },
/* 80 */ { "3" + LangSelection.fun + "5", "=" },
/* 81 */ { "10", "=" },
/* 82 */ { "a/b+c", "—" },
/* 83 */ { Function.Mat + "(3" + LangSelection.fun + "1" + LangSelection.fun + "-2" + LangSelection.fun + "1" + LangSelection.fun + "3)" + LangSelection.fun + Function.Mat + "(5" + LangSelection.fun + "-6" + LangSelection.fun + "5" + LangSelection.fun + "-3" + LangSelection.fun + "0" + LangSelection.fun + "1" + LangSelection.fun + "2" + LangSelection.fun + "3)", "=" },
/* 84 */ { Function.Mat + "(5" + LangSelection.fun + "-6" + LangSelection.fun  + Function.Sqrt + "(3)" + LangSelection.fun + "3" + LangSelection.fun + "1)", "—" },
/* 85 */ { Function.Mat + "(3" + LangSelection.fun + "1" + LangSelection.fun + "-2" + LangSelection.fun + "3" + LangSelection.fun + "1)" + LangSelection.fun + Function.Mat + "(5" + LangSelection.fun + "-6" + LangSelection.fun + "5" + LangSelection.fun + "-3" + LangSelection.fun + "0" + LangSelection.fun + "1" + LangSelection.fun + "3" + LangSelection.fun + "2)", "=" },
/* 86 */ { "e", "—" },
/* 87 */ { Function.Mat + "(1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "3" + LangSelection.fun + "1)" + LangSelection.fun + Function.Mat + "(2" + LangSelection.fun + "3" + LangSelection.fun + "4" + LangSelection.fun + "3" + LangSelection.fun + "1)" + LangSelection.fun + "1" + LangSelection.sep + "5", "=" },
/* 88 */ { Function.Mat + "(1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "3" + LangSelection.fun + "1)" + LangSelection.fun + Function.Mat + "(2" + LangSelection.fun + "3" + LangSelection.fun + "4" + LangSelection.fun + "3" + LangSelection.fun + "1)" + LangSelection.fun + "1" + LangSelection.sep + "5", "=" },
/* 89 */ { Function.Mat + "(1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "3" + LangSelection.fun + "1)" + LangSelection.fun + Function.Mat + "(2" + LangSelection.fun + "3" + LangSelection.fun + "4" + LangSelection.fun + "3" + LangSelection.fun + "1)" + LangSelection.fun + "1" + LangSelection.sep + "5", "=" },
/* 90 */ { Function.Mat + "(1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "4" + LangSelection.fun + "2" + LangSelection.fun + "2)", "=" },
/* 91 */ { Function.Mat + "(1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "4" + LangSelection.fun + "2" + LangSelection.fun + "2)", "=" },
/* 92 */ { Function.Mat + "(1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "4" + LangSelection.fun + "2" + LangSelection.fun + "2)", "=" },
/* 93 */ { Function.Mat + "(7" + LangSelection.fun + "-1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "1)", "=" },
/* 94 */ { Function.Mat + "(3" + LangSelection.fun + "0" + LangSelection.fun + "-5" + LangSelection.fun + "1" + LangSelection.fun + "3" + LangSelection.fun + "0" + LangSelection.fun + "0" + LangSelection.fun + "2" + LangSelection.fun + "1" + LangSelection.fun + "3" + LangSelection.fun + "3)" + LangSelection.fun + "1", "=" },
/* 95 */ { Function.Mat + "(3" + LangSelection.fun + "0" + LangSelection.fun + "-5" + LangSelection.fun + "1" + LangSelection.fun + "3" + LangSelection.fun + "0" + LangSelection.fun + "0" + LangSelection.fun + "2" + LangSelection.fun + "1" + LangSelection.fun + "3" + LangSelection.fun + "3)" + LangSelection.fun + "1", "=" },
/* 96 */ { Function.Mat + "(7" + LangSelection.fun + "-1" + LangSelection.fun + "2" + LangSelection.fun + "3" + LangSelection.fun + "1)", "=" },
        };

        #region Конструкторы

        /// <summary>
        /// Вызывает инициализационный функционал и настраивает продукт
        /// </summary>
        public Functions()
        {
            // The renderer takes the system window colours, so the preview matches the dialog's
            // theme, while problem spots are drawn in red.
            math = new MathControl();
            math.FontHeight = 10;
            math.TextColor = SystemColors.WindowText;
            math.SelectedTextColor = SystemColors.HighlightText;
            math.BackColor = SystemColors.Window;
            math.SelectedBackColor = SystemColors.Highlight;
            math.WarningColor = Color.Red;
            // `math` and `dec` must exist before the category list is selected below, because that
            // selection cascades into the preview handler, which uses both.
            dec = new Decision(math);

            // Creates and wires the controls; every control access after this line depends on it
            // having run.
            InitializeComponent();

            // Gives the preview a white, framed area so the rendered formula stands out from the
            // form.
            this.exampleImage.BackColor = Color.White;
            this.exampleImage.BorderStyle = BorderStyle.FixedSingle;

            // After the clear, `SelectedIndex` is -1, so the assignment of 0 below is a real
            // change and raises the event. The six items come from fixed indices of the language
            // table, and their order defines category numbers 0 to 5.
            listBox2.Items.Clear();
            listBox2.Items.Add(torronex.LangSelection.LanguageForm[91]);
            listBox2.Items.Add(torronex.LangSelection.LanguageForm[92]);
            listBox2.Items.Add(torronex.LangSelection.LanguageForm[93]);
            listBox2.Items.Add(torronex.LangSelection.LanguageForm[94]);
            listBox2.Items.Add(torronex.LangSelection.LanguageForm[95]);
            listBox2.Items.Add(torronex.LangSelection.LanguageForm[146]);
            // Raises `listBox2_SelectedIndexChanged`, which fills the function list with all
            // visible functions and selects the first one, which produces the first preview.
            listBox2.SelectedIndex = 0;
            
            // Throws `ArgumentOutOfRangeException` if no function is visible, because the list
            // would then be empty.
            listBoxFunctions.SelectedIndex = 0;
        }

        /// <summary>
        /// Selected name plus an opening parenthesis. For example, a selected "sin" gives "sin(",
        /// and with nothing selected only "(" is returned. The Insert handler returns OK only when
        /// an item is selected.
        /// </summary>
        public string GetFunction
        {
            get { return this.listBoxFunctions.Text + "("; }
        }
        #endregion

        #region Различный функционал

        /// <summary>
        /// Метод (простого действия), преобразовывает язык интерфейса с выбранным в 
        /// заданный (пользователем) язык
        /// 
        /// РАБОТАЕТ напрямую с ПОЛЯМИ КЛАССА
        /// У ПОЛЕЙ управления размениваются параметры:
        /// - текст из образца (LangSelection.LanguageForm[])
        /// </summary>
        private void LangSel()
        {
            // Button, label and title texts come from fixed positions in `LanguageForm`; the title
            // joins two entries with " - ".
            this.buttonInsert.Text = torronex.LangSelection.LanguageForm[89];
            this.buttonCancel.Text = torronex.LangSelection.LanguageForm[90];
            this.label1.Text = LangSelection.LanguageForm[97];
            this.label2.Text = LangSelection.LanguageForm[96];
            this.label3.Text = LangSelection.LanguageForm[190];
            this.label4.Text = LangSelection.LanguageForm[189];
            this.Text = LangSelection.LanguageForm[74] + " - " + LangSelection.LanguageForm[88];
        }
        #endregion

        #region Функционал формы

        /// <summary>
        /// Метод, событие: 
        /// при загрузке формы настройка элементов
        /// </summary>
        private void Functions_Load(object sender, EventArgs e)
        {
            // The form's `Load` event runs after the constructor, so the controls exist and are
            // translated before the dialog is first drawn.
            LangSel();
        }

        /// <summary>
        /// Метод, событие: 
        /// выбор категории функций и заполнение списка функций
        /// </summary>
        private void listBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Collects the names to show. Entry i is listed when `FunctionVisibility[i]` is
            // non-negative and equals the selected category, or when category 0 is selected. For
            // example, with visibility {1, -1, 2}, category 1 shows name 0 only, category 0 shows
            // names 0 and 2, and name 1 never appears.
            System.Collections.ArrayList sorted = new System.Collections.ArrayList();
            for (int i = 0; i < torronex.LangSelection.FunctionVisibility.Length; ++i)
            {
                // A negative visibility hides the function from every category, including the
                // "all" view.
                if (torronex.LangSelection.FunctionVisibility[i] >= 0)
                    if (this.listBox2.SelectedIndex == torronex.LangSelection.FunctionVisibility[i] || this.listBox2.SelectedIndex == 0)
                    {
                        // `FunctionName` is indexed by the same i as `FunctionVisibility`, so the
                        // two arrays must stay parallel and `FunctionName` at least as long.
                        sorted.Add(torronex.LangSelection.FunctionName[i]);
                    }
            }
            // Sorts with the default string comparer, so the list order is alphabetical rather
            // than array order, and position in `listBoxFunctions` says nothing about the index in
            // `FunctionName`.
            sorted.Sort();
            // Clearing first keeps names from the previous category from piling up before the new
            // set is added.
            listBoxFunctions.Items.Clear();
            listBoxFunctions.Items.AddRange(sorted.ToArray());
            // Selecting the first name raises the preview handler. An empty category makes this
            // assignment throw.
            listBoxFunctions.SelectedIndex = 0;
        }

        /// <summary>
        /// Метод, событие: 
        /// выбор функции: показывает её описание и пример
        /// </summary>
        private void listBoxFunctions_SelectedIndexChanged(object sender, EventArgs e)
        {
            // index is left at FunctionVisibility.Length when the loop finds no match. The code
            // after the loop relies on this, so FunctionName must have at least as many entries as
            // FunctionVisibility.
            int index = 0;
            // Linear search by displayed text. The first match wins, so if two entries share a
            // name, the lower index supplies both description and example.
            for (; index < torronex.LangSelection.FunctionVisibility.Length; ++index)
            {
                if (torronex.LangSelection.FunctionName[index] == this.listBoxFunctions.Text)
                {
                    // Name and description are joined directly with no separator. When nothing
                    // matches, the box keeps the text of the previous selection.
                    this.textBox1.Text = torronex.LangSelection.FunctionName[index] + torronex.LangSelection.Descriptions[index];
                    break;
                }
            }
            // The preview shown so far is disposed once the next one has taken its place.
            Image shown = this.exampleImage.Image;
            try
            {
                // Rows of examples line up with FunctionName by index, so row i belongs to
                // FunctionName[i]. When no name matched, index equals FunctionVisibility.Length and
                // this indexing throws, which the catch below turns into an empty image. An empty
                // or null expression is replaced by "#" and written back into the array, so the
                // replacement persists for later selections.
                if (examples[index, 0] == "" || examples[index, 0] == null) examples[index, 0] = "#";
                // Builds the text "name(args)" and parses it into formula elements. For example,
                // row 80 for name N becomes N + "(" + "3" + fun + "5" + ")", with
                // `LangSelection.fun` as the argument separator.
                EquImage[] expression = new String2ArrayOfEquImage().Convert(torronex.LangSelection.FunctionName[index] + "(" + examples[index, 0] + ")");
                // The second column picks the mode. "=" evaluates numerically and "—"
                // symbolically, both with an empty parameter set, so no user variables are
                // defined. Any other value, such as "", "=1" or "—a+b", is appended literally and
                // only drawn. Row 79, for example, is shown as N(fileName)=1 without any
                // calculation.
                if (examples[index, 1] == "=")
                    math.Action(expression, dec.NumericCalculation(expression, new ParamWizard(new Parametr[0])), CalculateType.Number);
                else if (examples[index, 1] == "—")
                    math.Action(expression, dec.SymbolicEI(expression, new ParamWizard(new Parametr[0])), CalculateType.Symbol);
                else
                    math.IMG = new String2ArrayOfEquImage().Convert(torronex.LangSelection.FunctionName[index] + "(" + examples[index, 0] + ")" + examples[index, 1]);
                // Renders whatever `math` currently holds, either the expression with its computed
                // result or the literal text set through `IMG`.
                this.exampleImage.Image = math.GetImage();
            }
            catch
            {
                // Any failure in parsing, calculating or rendering leaves the preview blank rather
                // than stopping the dialog.
                this.exampleImage.Image = null;
            }
            // The control no longer references the old image on either path, so disposing it here
            // frees its resources without affecting what is on screen.
            if (shown != null) shown.Dispose();
        }

        /// <summary>
        /// Метод, событие: 
        /// выход и вставка выбранной функции
        /// </summary>
        private void buttonInsert_Click(object sender, EventArgs e)
        {
            // Shared by the Insert button and a double-click on the list. Setting `DialogResult`
            // on a modal form closes it, and when nothing is selected the dialog closes as
            // cancelled instead.
            if (this.listBoxFunctions.SelectedIndex > -1)
                this.DialogResult = DialogResult.OK;
            else buttonCancel_Click(null, null);
        }

        /// <summary>
        /// Метод, событие: 
        /// только выход (Cancel form)
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Closes the modal dialog as cancelled; `buttonCancel` also has `DialogResult.Cancel`
            // preset, so the form ends the same way either way.
            this.DialogResult = DialogResult.Cancel;
        }
        #endregion

        #region Windows Form Designer Functions

        /// <summary>
        /// Disposes the component container when called from `Dispose()`, then lets the base form
        /// dispose its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout and event wiring. `AcceptButton` maps Enter to Insert and `CancelButton`
        /// maps Escape to Cancel, and both selection events and the double-click are hooked up
        /// here, which is why the constructor must call this before selecting anything.
        /// </summary>
        private void InitializeComponent()
        {
            this.listBoxFunctions = new System.Windows.Forms.ListBox();
            this.listBox2 = new System.Windows.Forms.ListBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.buttonInsert = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.exampleImage = new System.Windows.Forms.PictureBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.exampleImage)).BeginInit();
            this.SuspendLayout();
            // 
            // listBoxFunctions
            // 
            this.listBoxFunctions.FormattingEnabled = true;
            this.listBoxFunctions.Location = new System.Drawing.Point(187, 25);
            this.listBoxFunctions.Name = "listBoxFunctions";
            this.listBoxFunctions.Size = new System.Drawing.Size(169, 108);
            this.listBoxFunctions.TabIndex = 0;
            this.listBoxFunctions.SelectedIndexChanged += new System.EventHandler(this.listBoxFunctions_SelectedIndexChanged);
            this.listBoxFunctions.DoubleClick += new System.EventHandler(this.buttonInsert_Click);
            // 
            // listBox2
            // 
            this.listBox2.FormattingEnabled = true;
            this.listBox2.Location = new System.Drawing.Point(12, 25);
            this.listBox2.Name = "listBox2";
            this.listBox2.Size = new System.Drawing.Size(169, 108);
            this.listBox2.TabIndex = 0;
            this.listBox2.SelectedIndexChanged += new System.EventHandler(this.listBox2_SelectedIndexChanged);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(12, 235);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox1.Size = new System.Drawing.Size(344, 104);
            this.textBox1.TabIndex = 1;
            // 
            // buttonInsert
            // 
            this.buttonInsert.Location = new System.Drawing.Point(200, 345);
            this.buttonInsert.Name = "buttonInsert";
            this.buttonInsert.Size = new System.Drawing.Size(75, 23);
            this.buttonInsert.TabIndex = 2;
            this.buttonInsert.UseVisualStyleBackColor = true;
            this.buttonInsert.Click += new System.EventHandler(this.buttonInsert_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(281, 345);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 13);
            this.label1.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(184, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0, 13);
            this.label2.TabIndex = 3;
            // 
            // exampleImage
            // 
            this.exampleImage.Location = new System.Drawing.Point(12, 152);
            this.exampleImage.Name = "exampleImage";
            this.exampleImage.Size = new System.Drawing.Size(344, 64);
            this.exampleImage.TabIndex = 4;
            this.exampleImage.TabStop = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 136);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0, 13);
            this.label3.TabIndex = 3;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 219);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(0, 13);
            this.label4.TabIndex = 3;
            // 
            // Functions
            // 
            this.AcceptButton = this.buttonInsert;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(368, 380);
            this.Controls.Add(this.exampleImage);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonInsert);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.listBox2);
            this.Controls.Add(this.listBoxFunctions);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Functions";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.Functions_Load);
            ((System.ComponentModel.ISupportInitialize)(this.exampleImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
