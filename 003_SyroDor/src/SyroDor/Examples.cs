/*
 * Shows a dialog that lists the worksheet examples found on disk and lets the user pick one to
 * open. On load it opens every .sm file in the application's examples folder, keeps that example's
 * metadata in the best available language, and fills the list in file order. Selecting an item
 * shows its title, description and author, and stores the file path in FileToOpen, which stays
 * readable after the OK button closes the dialog.
 */
using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using SMathDecision;

namespace SyroDor
{
	public class Examples : Form
	{
		/// <summary>
		/// Stays empty until an item is selected, then holds the full path of the chosen example.
		/// </summary>
		public string FileToOpen;
		
		private string[] files;
		/// <summary>
		/// Runs parallel to files and to the list items, so index i in all three refers to the same
		/// example.
		/// </summary>
		private CanvasInfo[] metaInfos;
		private System.ComponentModel.IContainer components;
		private ListBox lbExamples;
		private Label lblAvailableExamples;
		private Label lblDescription;
		private TextBox tbDescription;
		private Label lblAuthorCompany;
		private TextBox tbAuthorCompany;
		private Button bnOpen;
		private Button bnCancel;
		private Label lbTitle;
		private PictureBox pictureBox1;
		private LinkLabel llHowToShareExample;

	    public Examples()
		{
			InitializeComponent();

			this.lblAvailableExamples.Text = torronex.LangSelection.LanguageForm[218] + ":";
			this.lblDescription.Text = torronex.LangSelection.LanguageForm[189] + ":";
			this.lblAuthorCompany.Text = torronex.LangSelection.LanguageForm[1] + " (" + torronex.LangSelection.LanguageForm[207] + "):";

			this.bnOpen.Text = torronex.LangSelection.LanguageForm[164];
			this.bnCancel.Text = torronex.LangSelection.LanguageForm[158];

			this.Text = torronex.LangSelection.LanguageForm[219] + ":";

			this.llHowToShareExample.Text = torronex.LangSelection.LanguageForm[223];

			FileToOpen = String.Empty;
		}

		private void Examples_Load(object sender, EventArgs e)
		{
			// Recalculation is switched off while each example is opened, and the finally block
			// restores it even if reading a file throws.
			bool prevState = torronex.LangSelection.autoReCalc;

			try
			{
				torronex.LangSelection.autoReCalc = false;

				// Only .sm files directly inside the examples folder are listed.
				files = Directory.GetFiles(torronex.LangSelection.ApplicationPath + "examples", "*.sm");

				Hashtable[] allMetaInfos = new Hashtable[files.Length];
				metaInfos = new CanvasInfo[files.Length];

				int[] selectedMetaInfos = new int[files.Length];

				for (int i = 0; i < files.Length; i++)
				{
					allMetaInfos[i] = new Hashtable();

					CanvasControl cc = new CanvasControl();
					cc.OpenXML(files[i], true);

					int engIndex = -1;
					int curLangIndex = -1;

					int lastIndex = -1;

					// Scans the languages from last to first, so lastIndex ends on the
					// lowest-index language that the example contains.
					for (int j = torronex.LangSelection.Languages.GetLength(0) - 1; j >= 0; j--)
					{
						if (cc.canvasInfo.ContainsKey(torronex.LangSelection.Languages[j, 0]))
						{
							lastIndex = j;

							allMetaInfos[i].Add(torronex.LangSelection.Languages[j, 0], new CanvasInfo((CanvasInfo)cc.canvasInfo[torronex.LangSelection.Languages[j, 0]]));

							if (torronex.LangSelection.Languages[j, 0] == "ENG")
							{
								engIndex = j;
							}

							if (torronex.LangSelection.Languages[j, 0] == torronex.LangSelection.CurLang3Letter)
							{
								curLangIndex = j;
							}
						}
					}

					// Preference order is the current UI language, then ENG, then the lowest-index
					// language present; -1 means the file has none of the known languages.
					if (curLangIndex != -1)
					{
						selectedMetaInfos[i] = curLangIndex;
					}
					else if (engIndex != -1)
					{
						selectedMetaInfos[i] = engIndex;
					}
					else if (lastIndex != -1)
					{
						selectedMetaInfos[i] = lastIndex;
					}
					else
					{
						selectedMetaInfos[i] = -1;
					}

					if (selectedMetaInfos[i] != -1)
					{
						metaInfos[i] = (CanvasInfo)allMetaInfos[i][torronex.LangSelection.Languages[selectedMetaInfos[i], 0]];
					}
					else
					{
						// Without language metadata the title falls back to the bare file name, so
						// a path ending in examples and sum.sm gives the title sum.sm.
						string[] paths = files[i].Split(Path.DirectorySeparatorChar);
						metaInfos[i] = new CanvasInfo(paths[paths.Length - 1], String.Empty, String.Empty, String.Empty, String.Empty);
					}

					// An item shown in a language other than the current one gets that language's
					// display name in parentheses before its title. File-name fallbacks and
					// current-language items get no prefix.
					this.lbExamples.Items.Add((curLangIndex != -1 || selectedMetaInfos[i] == -1 ? String.Empty : "(" + torronex.LangSelection.Languages[selectedMetaInfos[i], 1] + ") ") + metaInfos[i].Title);
				}

				// Selecting the first item fires SelectedIndexChanged, so FileToOpen and the
				// detail fields are filled before any click.
				if (this.lbExamples.Items.Count > 0)
				{
					this.lbExamples.SelectedIndex = 0;
				}
			}
			finally
			{
				torronex.LangSelection.autoReCalc = prevState;
			}
		}

		private void lbExamples_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.lbExamples.SelectedIndex != -1)
			{
				// SelectedIndex indexes files and metaInfos directly, which relies on the list
				// having been filled in file order.
				this.FileToOpen = files[this.lbExamples.SelectedIndex];

				this.lbTitle.Text = metaInfos[this.lbExamples.SelectedIndex].Title;
				this.tbDescription.Text = metaInfos[this.lbExamples.SelectedIndex].Description;
				this.tbAuthorCompany.Text = metaInfos[this.lbExamples.SelectedIndex].Author;

				// The company is appended in parentheses only when it is present, giving Author
				// (Company).
				if (!String.IsNullOrEmpty(metaInfos[this.lbExamples.SelectedIndex].Company))
				{
					this.tbAuthorCompany.Text += " (" + metaInfos[this.lbExamples.SelectedIndex].Company + ")";
				}
			}
		}

		private void llHowToShareExample_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Opens the sharing page through the system's default handler for web addresses.
			Process.Start("http://worksheets.example/share");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbExamples = new System.Windows.Forms.ListBox();
			this.lblAvailableExamples = new System.Windows.Forms.Label();
			this.lblDescription = new System.Windows.Forms.Label();
			this.tbDescription = new System.Windows.Forms.TextBox();
			this.lblAuthorCompany = new System.Windows.Forms.Label();
			this.tbAuthorCompany = new System.Windows.Forms.TextBox();
			this.bnOpen = new System.Windows.Forms.Button();
			this.bnCancel = new System.Windows.Forms.Button();
			this.lbTitle = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.llHowToShareExample = new System.Windows.Forms.LinkLabel();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// lbExamples
			// 
			this.lbExamples.FormattingEnabled = true;
			this.lbExamples.HorizontalScrollbar = true;
			this.lbExamples.Location = new System.Drawing.Point(12, 25);
			this.lbExamples.Name = "lbExamples";
			this.lbExamples.Size = new System.Drawing.Size(196, 212);
			this.lbExamples.TabIndex = 0;
			this.lbExamples.SelectedIndexChanged += new System.EventHandler(this.lbExamples_SelectedIndexChanged);
			// 
			// lblAvailableExamples
			// 
			this.lblAvailableExamples.AutoSize = true;
			this.lblAvailableExamples.Location = new System.Drawing.Point(9, 9);
			this.lblAvailableExamples.Name = "lblAvailableExamples";
			this.lblAvailableExamples.Size = new System.Drawing.Size(0, 13);
			this.lblAvailableExamples.TabIndex = 1;
			// 
			// lblDescription
			// 
			this.lblDescription.AutoSize = true;
			this.lblDescription.Location = new System.Drawing.Point(214, 58);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(0, 13);
			this.lblDescription.TabIndex = 1;
			// 
			// tbDescription
			// 
			this.tbDescription.Location = new System.Drawing.Point(214, 74);
			this.tbDescription.Multiline = true;
			this.tbDescription.Name = "tbDescription";
			this.tbDescription.ReadOnly = true;
			this.tbDescription.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tbDescription.Size = new System.Drawing.Size(291, 124);
			this.tbDescription.TabIndex = 1;
			// 
			// lblAuthorCompany
			// 
			this.lblAuthorCompany.AutoSize = true;
			this.lblAuthorCompany.Location = new System.Drawing.Point(214, 201);
			this.lblAuthorCompany.Name = "lblAuthorCompany";
			this.lblAuthorCompany.Size = new System.Drawing.Size(0, 13);
			this.lblAuthorCompany.TabIndex = 1;
			// 
			// tbAuthorCompany
			// 
			this.tbAuthorCompany.Location = new System.Drawing.Point(214, 217);
			this.tbAuthorCompany.Name = "tbAuthorCompany";
			this.tbAuthorCompany.ReadOnly = true;
			this.tbAuthorCompany.Size = new System.Drawing.Size(291, 20);
			this.tbAuthorCompany.TabIndex = 2;
			// 
			// bnOpen
			// 
			this.bnOpen.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bnOpen.Location = new System.Drawing.Point(349, 243);
			this.bnOpen.Name = "bnOpen";
			this.bnOpen.Size = new System.Drawing.Size(75, 23);
			this.bnOpen.TabIndex = 3;
			this.bnOpen.UseVisualStyleBackColor = true;
			// 
			// bnCancel
			// 
			this.bnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bnCancel.Location = new System.Drawing.Point(430, 243);
			this.bnCancel.Name = "bnCancel";
			this.bnCancel.Size = new System.Drawing.Size(75, 23);
			this.bnCancel.TabIndex = 4;
			this.bnCancel.UseVisualStyleBackColor = true;
			// 
			// lbTitle
			// 
			this.lbTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lbTitle.Location = new System.Drawing.Point(258, 1);
			this.lbTitle.Name = "lbTitle";
			this.lbTitle.Size = new System.Drawing.Size(259, 70);
			this.lbTitle.TabIndex = 1;
			this.lbTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::SyroDor.Properties.Resources.document;
			this.pictureBox1.Location = new System.Drawing.Point(226, 18);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(34, 37);
			this.pictureBox1.TabIndex = 5;
			this.pictureBox1.TabStop = false;
			// 
			// llHowToShareExample
			// 
			this.llHowToShareExample.AutoSize = true;
			this.llHowToShareExample.Location = new System.Drawing.Point(12, 248);
			this.llHowToShareExample.Name = "llHowToShareExample";
			this.llHowToShareExample.Size = new System.Drawing.Size(141, 13);
			this.llHowToShareExample.TabIndex = 6;
			this.llHowToShareExample.TabStop = true;
			this.llHowToShareExample.Text = "How_to_share?";
			this.llHowToShareExample.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llHowToShareExample_LinkClicked);
			// 
			// Examples
			// 
			this.AcceptButton = this.bnOpen;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bnCancel;
			this.ClientSize = new System.Drawing.Size(517, 277);
			this.Controls.Add(this.llHowToShareExample);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.bnCancel);
			this.Controls.Add(this.bnOpen);
			this.Controls.Add(this.tbDescription);
			this.Controls.Add(this.lbTitle);
			this.Controls.Add(this.tbAuthorCompany);
			this.Controls.Add(this.lblAuthorCompany);
			this.Controls.Add(this.lblAvailableExamples);
			this.Controls.Add(this.lbExamples);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Examples";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Load += new System.EventHandler(this.Examples_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
