/*
 * Builds a dialog in code, then fetches a version string over HTTP without blocking.
 * CheckForUpdates starts the download, and client_DownloadStringCompleted parses the reply, writes
 * it into labelNewest and enables OK only when the reply is newer than LangSelection.FVersion. The
 * Check button and outside callers both use this path. When the form is hidden, a newer version
 * raises update instead, so a caller can check at startup without showing the dialog. Each call
 * uses its own WebClient, which the completion handler disposes.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using torronex;

namespace SyroDor
{
    /// <summary>
    /// Asks the update server for the newest version and shows it beside this one. SelectedIndex
    /// is how often to check: 0 never, 1 at every start. The server's address is the setting
    /// "UpdateAddress" of the program's .config file.
    /// </summary>
    public class CheckUpdate : Form
    {
        /// <summary>
        /// Raised only from the completion handler, only for a newer version, and only while the
        /// form is not visible.
        /// </summary>
        public event EventHandler update;

        private Label labelCurrent;
        private Label labelNewest;
        private Label labelMode;
        private ComboBox comboBoxMode;
        private Button buttonCheck;
        private Button buttonOK;
        private Button buttonCancel;

        public CheckUpdate()
        {
            labelCurrent = new Label();
            labelNewest = new Label();
            labelMode = new Label();
            comboBoxMode = new ComboBox();
            buttonCheck = new Button();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();
            labelCurrent.Location = new Point(12, 12);
            labelCurrent.Size = new Size(300, 20);
            labelCurrent.Text = LangSelection.LanguageForm[244] + ": " + LangSelection.FVersion;
            labelNewest.Name = "labelNewest";
            labelNewest.Location = new Point(12, 36);
            labelNewest.Size = new Size(300, 20);
            labelNewest.Text = LangSelection.LanguageForm[245] + ": ?";
            labelMode.Location = new Point(12, 66);
            labelMode.Size = new Size(140, 20);
            labelMode.Text = LangSelection.LanguageForm[250];
            comboBoxMode.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxMode.Items.AddRange(new object[] { LangSelection.LanguageForm[248], LangSelection.LanguageForm[249] });
            comboBoxMode.Location = new Point(160, 63);
            comboBoxMode.Size = new Size(150, 21);
            buttonCheck.Location = new Point(12, 100);
            buttonCheck.Size = new Size(100, 23);
            buttonCheck.Text = LangSelection.LanguageForm[246];
            buttonCheck.Click += delegate { CheckForUpdates(); };
            buttonOK.DialogResult = DialogResult.OK;
            // OK starts disabled; only a completed check that finds a newer version turns it on.
            buttonOK.Enabled = false;
            buttonOK.Location = new Point(122, 100);
            buttonOK.Size = new Size(100, 23);
            buttonOK.Text = LangSelection.LanguageForm[247];
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(232, 100);
            buttonCancel.Size = new Size(80, 23);
            buttonCancel.Text = LangSelection.LanguageForm[90];
            CancelButton = buttonCancel;
            ClientSize = new Size(324, 135);
            Controls.AddRange(new Control[] { labelCurrent, labelNewest, labelMode, comboBoxMode, buttonCheck, buttonOK, buttonCancel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = LangSelection.LanguageForm[167];
            ResumeLayout(false);
        }

        public int SelectedIndex
        {
            get { return comboBoxMode.SelectedIndex; }
            // Clamps into the list's two items, so 5 selects index 1 and -3 selects index 0, and
            // no value can throw here.
            set { comboBoxMode.SelectedIndex = Math.Min(Math.Max(value, 0), comboBoxMode.Items.Count - 1); }
        }

        /// <summary>
        /// Starts the question and returns at once. When the answer is newer than this version,
        /// OK is enabled and, while the dialog is not shown, update is raised.
        /// </summary>
        public void CheckForUpdates()
        {
            // A new client for every call lets checks overlap without sharing state.
            WebClient client = new WebClient();
            client.DownloadStringCompleted += client_DownloadStringCompleted;
            // If the setting is absent, new Uri gets null and throws here, in the caller, before
            // anything is sent.
            client.DownloadStringAsync(new Uri(ConfigurationManager.AppSettings["UpdateAddress"]));
        }

        /// <summary>
        /// With the event-based WebClient pattern, this runs on the synchronization context that
        /// was current when the download started. A check started from the UI thread can therefore
        /// touch the controls directly.
        /// </summary>
        private void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            ((WebClient)sender).Dispose();
            Version newest;
            // The || stops e.Result from being read when e.Error is set. TryParse needs two to
            // four dotted numbers, so a reply such as "2" or extra text counts as a failure and
            // shows "?".
            if (e.Error != null || !Version.TryParse(e.Result.Trim(), out newest))
            {
                labelNewest.Text = LangSelection.LanguageForm[245] + ": ?";
                buttonOK.Enabled = false;
                return;
            }
            labelNewest.Text = LangSelection.LanguageForm[245] + ": " + newest;
            // The two values are compared as Version, part by part and as numbers. For example, a
            // reply of "2.1.0" against "2.0.5" is newer because minor 1 > 0, and "1.10" is newer
            // than "1.9".
            buttonOK.Enabled = newest > new Version(LangSelection.FVersion);
            if (buttonOK.Enabled && !Visible && update != null)
                update(this, EventArgs.Empty);
        }
    }
}
