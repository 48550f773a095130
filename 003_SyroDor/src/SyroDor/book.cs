/*
 * Builds a window with a category tree on the left and a read-only text pane filling the rest;
 * selecting a function node shows its name followed by its description.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using torronex;

namespace SyroDor
{
    /// <summary>
    /// The math reference: the functions of the language data by category, each with its
    /// description.
    /// </summary>
    public class book : Form
    {
        private TreeView treeView1;
        private TextBox textBox1;

        public book()
        {
            treeView1 = new TreeView();
            textBox1 = new TextBox();
            SuspendLayout();
            treeView1.Dock = DockStyle.Left;
            treeView1.Width = 200;
            treeView1.AfterSelect += new TreeViewEventHandler(treeView1_AfterSelect);
            textBox1.Dock = DockStyle.Fill;
            textBox1.Multiline = true;
            textBox1.ReadOnly = true;
            textBox1.ScrollBars = ScrollBars.Vertical;
            // The categories of the Functions dialog, without its first "all functions" entry.
            int[] categories = { 92, 93, 94, 95, 146 };
            for (int c = 0; c < categories.Length; c++)
            {
                TreeNode category = treeView1.Nodes.Add(LangSelection.LanguageForm[categories[c]]);
                // Function i goes under category c when its FunctionVisibility value is c + 1, so
                // a value of 0 or above 5 puts it under no category.
                for (int i = 0; i < LangSelection.FunctionVisibility.Length; i++)
                    if (LangSelection.FunctionVisibility[i] == c + 1)
                        category.Nodes.Add(LangSelection.FunctionName[i]).Tag = LangSelection.FunctionName[i] + LangSelection.Descriptions[i];
            }
            Controls.Add(textBox1);
            Controls.Add(treeView1);
            ClientSize = new Size(560, 380);
            Text = LangSelection.LanguageForm[141];
            ResumeLayout(false);
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Category nodes carry no Tag, so selecting one shows only its own text.
            textBox1.Text = e.Node.Tag as string ?? e.Node.Text;
        }
    }
}
