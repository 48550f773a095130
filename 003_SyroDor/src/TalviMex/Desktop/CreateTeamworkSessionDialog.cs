/*
 * Collects a host, login name, password and session id, then passes them to the shared Teamwork
 * object's OpenConnection. The public teamwork field must be assigned before the form is shown,
 * because Load subscribes to its onConnectionStatusChanged event and FormClosing unsubscribes
 * without a null check. Status reports from that event are moved onto the UI thread. They either
 * close the dialog and save the host and login to LangSelection, or are shown as a message.
 * SessionStartType, set before showing, picks between create and join mode.
 */
using System;
using System.Windows.Forms;
using NuLib;

using torronex;

namespace TalviMex.Desktop
{
	public partial class CreateTeamworkSessionDialog : Form
	{
        /// <summary>
        /// Defaults to create mode; Load reads it only once, so setting it after the form has
        /// loaded changes nothing.
        /// </summary>
        private TeamworkSessionStartType sessionStartType = TeamworkSessionStartType.CreateSession;

        public TeamworkSessionStartType SessionStartType
        {
            get { return sessionStartType; }
            set { sessionStartType = value; }
        }
        public Teamwork teamwork;

        private delegate void ReceiveMessageCallback(string type, string value);

		/// <summary>
		/// Host and login start from the values that ReceiveMessage saved after the last successful
		/// connection. Calling the password link handler with null arguments clears the password.
		/// </summary>
		public CreateTeamworkSessionDialog()
        {
			InitializeComponent();

            this.tbDomainIp.Text = LangSelection.SessionHost;
            this.tbLoginName.Text = LangSelection.SessionLogin;
            this.llPasswordDefault_LinkClicked(null, null);
		}

        private void CreateTeamworkSessionDialog_Load(object sender, EventArgs e)
        {

            this.lblDomainIp.Text = LangSelection.LanguageForm[229] + ":";
            this.lblPassword.Text = LangSelection.LanguageForm[230] + ":";
            this.lblLoginName.Text = LangSelection.LanguageForm[231] + ":";
            this.btnCancel.Text = LangSelection.LanguageForm[158];
            this.llDomainIpDefault.Text = LangSelection.LanguageForm[232];
            this.llLoginNameDefault.Text = LangSelection.LanguageForm[232];
            this.gbSessionOptions.Text = LangSelection.LanguageForm[233];
            this.lblDamainIpHint.Text = LangSelection.LanguageForm[234];
            this.lblLoginNameHint.Text = LangSelection.LanguageForm[235];
            this.lblPasswordHint.Text = LangSelection.LanguageForm[236];
            this.llPasswordDefault.Text = LangSelection.LanguageForm[232];
            this.lblSessionId.Text = LangSelection.LanguageForm[237];
            this.lblSessionIdHint.Text = LangSelection.LanguageForm[238];
            this.llSessionIdDefault.Text = LangSelection.LanguageForm[232];
				
            // In create mode the session id controls are disabled and hold a localized text.
            // Because btnCreateSession_Click checks tbSessionId.Enabled, it sends "new" instead of
            // that text. Join mode leaves the controls editable.
            if (sessionStartType == TeamworkSessionStartType.CreateSession)
            {
                this.Text = LangSelection.LanguageForm[227];
                this.btnCreateSession.Text = LangSelection.LanguageForm[239];
                this.lblSessionId.Enabled = this.lblSessionIdHint.Enabled = this.llSessionIdDefault.Enabled = this.tbSessionId.Enabled = false;
                this.tbSessionId.Text = LangSelection.LanguageForm[240];
            }
            else if (sessionStartType == TeamworkSessionStartType.JoinSession)
            {
                this.Text = LangSelection.LanguageForm[228];
                this.btnCreateSession.Text = LangSelection.LanguageForm[241];
            }
            
			this.teamwork.onConnectionStatusChanged += new OnConnectionStatusChanged(this.teamwork_onConnectionStatusChanged);
		}

		/// <summary>
		/// The event may be raised off the UI thread, so Invoke runs ReceiveMessage on the form's
		/// thread and waits for it to finish.
		/// </summary>
		void teamwork_onConnectionStatusChanged(string type, string value)
		{
            this.Invoke(new ReceiveMessageCallback(ReceiveMessage), new object[] { type, value });
        }

        private void llDomainIpDefault_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.tbDomainIp.Text = "teamwork.example";
        }

        private void llLoginNameDefault_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.tbLoginName.Text = Environment.MachineName;
        }

        private void llPasswordDefault_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.tbPassword.Text = "";
        }

        private void llSessionIdDefault_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.tbSessionId.Text = "";
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnCreateSession_Click(object sender, EventArgs e)
        {
            if (this.teamwork == null)
                return;

            // A '|' or ',' in the login, the password or the session id stops the click with a
            // localized error before any connection attempt. The checks run in that order, so only
            // the first field that fails is reported.
            if (tbLoginName.Text.IndexOfAny(new[] { '|', ',' } ) != -1)
			{
                MessageBox.Show(SSException.GetErrorText(Error.TEAMWORK_LOGIN_SYMBOLS), LangSelection.FTitle + " " + LangSelection.FVersion);
                return;
			}

            if (tbPassword.Text.IndexOfAny(new[] { '|', ',' }) != -1)
            {
                MessageBox.Show(SSException.GetErrorText(Error.TEAMWORK_PASSWORD_SYMBOLS), LangSelection.FTitle + " " + LangSelection.FVersion);
                return;
            }

            if (tbSessionId.Text.IndexOfAny(new[] { '|', ',' }) != -1)
            {
                MessageBox.Show(SSException.GetErrorText(Error.TEAMWORK_SESSION_ID_SYMBOLS), LangSelection.FTitle + " " + LangSelection.FVersion);
                return;
            }

            // The dialog stays open after this call and only closes once ReceiveMessage receives a
            // success status.
            teamwork.OpenConnection(tbDomainIp.Text, tbLoginName.Text, tbPassword.Text, tbSessionId.Enabled ? tbSessionId.Text : "new");        
			
		}
 
		private void ReceiveMessage(string type, string value)
		{
            // A "sessionid" or "userlist" status counts as success: host and login are kept for
            // the next dialog and the form closes. Any other type shows its value and leaves the
            // dialog open so the user can retry.
            if (type == "sessionid" || type == "userlist")
            {
                    
                LangSelection.SessionHost = tbDomainIp.Text;
                LangSelection.SessionLogin = tbLoginName.Text;
                Close();
                
                return;
            }

            MessageBox.Show(value, LangSelection.FTitle + " " + LangSelection.FVersion);
		}

		private void CreateTeamworkSessionDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			// A new delegate with the same target and method compares equal, so this removes the
			// handler added in Load. Later status changes then no longer reach the closed form.
			this.teamwork.onConnectionStatusChanged -= new OnConnectionStatusChanged(this.teamwork_onConnectionStatusChanged);
        }

   }
}
