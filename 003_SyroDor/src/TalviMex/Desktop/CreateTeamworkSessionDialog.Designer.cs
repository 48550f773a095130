namespace TalviMex.Desktop
{
	partial class CreateTeamworkSessionDialog
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblDomainIp = new System.Windows.Forms.Label();
			this.tbDomainIp = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.tbPassword = new System.Windows.Forms.TextBox();
			this.btnCreateSession = new System.Windows.Forms.Button();
			this.lblLoginName = new System.Windows.Forms.Label();
			this.tbLoginName = new System.Windows.Forms.TextBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.llDomainIpDefault = new System.Windows.Forms.LinkLabel();
			this.llLoginNameDefault = new System.Windows.Forms.LinkLabel();
			this.gbSessionOptions = new System.Windows.Forms.GroupBox();
			this.tbSessionId = new System.Windows.Forms.TextBox();
			this.llSessionIdDefault = new System.Windows.Forms.LinkLabel();
			this.llPasswordDefault = new System.Windows.Forms.LinkLabel();
			this.lblSessionIdHint = new System.Windows.Forms.Label();
			this.lblPasswordHint = new System.Windows.Forms.Label();
			this.lblLoginNameHint = new System.Windows.Forms.Label();
			this.lblDamainIpHint = new System.Windows.Forms.Label();
			this.lblSessionId = new System.Windows.Forms.Label();
			this.gbSessionOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblDomainIp
			// 
			this.lblDomainIp.AutoSize = true;
			this.lblDomainIp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblDomainIp.Location = new System.Drawing.Point(7, 44);
			this.lblDomainIp.Name = "lblDomainIp";
			this.lblDomainIp.Size = new System.Drawing.Size(154, 13);
			this.lblDomainIp.TabIndex = 0;
			this.lblDomainIp.Text = "Domain name / IP adress:";
			// 
			// tbDomainIp
			// 
			this.tbDomainIp.Location = new System.Drawing.Point(178, 59);
			this.tbDomainIp.Name = "tbDomainIp";
			this.tbDomainIp.Size = new System.Drawing.Size(192, 20);
			this.tbDomainIp.TabIndex = 1;
			// 
			// lblPassword
			// 
			this.lblPassword.AutoSize = true;
			this.lblPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblPassword.Location = new System.Drawing.Point(7, 166);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(112, 13);
			this.lblPassword.TabIndex = 2;
			this.lblPassword.Text = "Session password:";
			// 
			// tbPassword
			// 
			this.tbPassword.Location = new System.Drawing.Point(178, 181);
			this.tbPassword.Name = "tbPassword";
			this.tbPassword.PasswordChar = '*';
			this.tbPassword.Size = new System.Drawing.Size(192, 20);
			this.tbPassword.TabIndex = 5;
			// 
			// btnCreateSession
			// 
			this.btnCreateSession.Location = new System.Drawing.Point(286, 291);
			this.btnCreateSession.Name = "btnCreateSession";
			this.btnCreateSession.Size = new System.Drawing.Size(96, 23);
			this.btnCreateSession.TabIndex = 9;
			this.btnCreateSession.Text = "Create";
			this.btnCreateSession.UseVisualStyleBackColor = true;
			this.btnCreateSession.Click += new System.EventHandler(this.btnCreateSession_Click);
			// 
			// lblLoginName
			// 
			this.lblLoginName.AutoSize = true;
			this.lblLoginName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblLoginName.Location = new System.Drawing.Point(7, 105);
			this.lblLoginName.Name = "lblLoginName";
			this.lblLoginName.Size = new System.Drawing.Size(76, 13);
			this.lblLoginName.TabIndex = 5;
			this.lblLoginName.Text = "Login name:";
			// 
			// tbLoginName
			// 
			this.tbLoginName.Location = new System.Drawing.Point(178, 120);
			this.tbLoginName.Name = "tbLoginName";
			this.tbLoginName.Size = new System.Drawing.Size(192, 20);
			this.tbLoginName.TabIndex = 3;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(184, 291);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(96, 23);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// llDomainIpDefault
			// 
			this.llDomainIpDefault.AutoSize = true;
			this.llDomainIpDefault.Location = new System.Drawing.Point(7, 62);
			this.llDomainIpDefault.Name = "llDomainIpDefault";
			this.llDomainIpDefault.Size = new System.Drawing.Size(70, 13);
			this.llDomainIpDefault.TabIndex = 0;
			this.llDomainIpDefault.TabStop = true;
			this.llDomainIpDefault.Text = "Default value";
			this.llDomainIpDefault.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llDomainIpDefault_LinkClicked);
			// 
			// llLoginNameDefault
			// 
			this.llLoginNameDefault.AutoSize = true;
			this.llLoginNameDefault.Location = new System.Drawing.Point(7, 123);
			this.llLoginNameDefault.Name = "llLoginNameDefault";
			this.llLoginNameDefault.Size = new System.Drawing.Size(70, 13);
			this.llLoginNameDefault.TabIndex = 2;
			this.llLoginNameDefault.TabStop = true;
			this.llLoginNameDefault.Text = "Default value";
			this.llLoginNameDefault.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llLoginNameDefault_LinkClicked);
			// 
			// gbSessionOptions
			// 
			this.gbSessionOptions.Controls.Add(this.tbDomainIp);
			this.gbSessionOptions.Controls.Add(this.tbSessionId);
			this.gbSessionOptions.Controls.Add(this.tbPassword);
			this.gbSessionOptions.Controls.Add(this.tbLoginName);
			this.gbSessionOptions.Controls.Add(this.llSessionIdDefault);
			this.gbSessionOptions.Controls.Add(this.llPasswordDefault);
			this.gbSessionOptions.Controls.Add(this.lblSessionIdHint);
			this.gbSessionOptions.Controls.Add(this.lblPasswordHint);
			this.gbSessionOptions.Controls.Add(this.lblLoginNameHint);
			this.gbSessionOptions.Controls.Add(this.lblDamainIpHint);
			this.gbSessionOptions.Controls.Add(this.lblDomainIp);
			this.gbSessionOptions.Controls.Add(this.llLoginNameDefault);
			this.gbSessionOptions.Controls.Add(this.lblSessionId);
			this.gbSessionOptions.Controls.Add(this.llDomainIpDefault);
			this.gbSessionOptions.Controls.Add(this.lblPassword);
			this.gbSessionOptions.Controls.Add(this.lblLoginName);
			this.gbSessionOptions.Location = new System.Drawing.Point(6, 7);
			this.gbSessionOptions.Name = "gbSessionOptions";
			this.gbSessionOptions.Size = new System.Drawing.Size(376, 278);
			this.gbSessionOptions.TabIndex = 9;
			this.gbSessionOptions.TabStop = false;
			this.gbSessionOptions.Text = "Session options";
			// 
			// tbSessionId
			// 
			this.tbSessionId.Location = new System.Drawing.Point(177, 242);
			this.tbSessionId.Name = "tbSessionId";
			this.tbSessionId.Size = new System.Drawing.Size(192, 20);
			this.tbSessionId.TabIndex = 7;
			// 
			// llSessionIdDefault
			// 
			this.llSessionIdDefault.AutoSize = true;
			this.llSessionIdDefault.Location = new System.Drawing.Point(6, 245);
			this.llSessionIdDefault.Name = "llSessionIdDefault";
			this.llSessionIdDefault.Size = new System.Drawing.Size(70, 13);
			this.llSessionIdDefault.TabIndex = 6;
			this.llSessionIdDefault.TabStop = true;
			this.llSessionIdDefault.Text = "Default value";
			this.llSessionIdDefault.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llSessionIdDefault_LinkClicked);
			// 
			// llPasswordDefault
			// 
			this.llPasswordDefault.AutoSize = true;
			this.llPasswordDefault.Location = new System.Drawing.Point(7, 184);
			this.llPasswordDefault.Name = "llPasswordDefault";
			this.llPasswordDefault.Size = new System.Drawing.Size(70, 13);
			this.llPasswordDefault.TabIndex = 4;
			this.llPasswordDefault.TabStop = true;
			this.llPasswordDefault.Text = "Default value";
			this.llPasswordDefault.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llPasswordDefault_LinkClicked);
			// 
			// lblSessionIdHint
			// 
			this.lblSessionIdHint.AutoSize = true;
			this.lblSessionIdHint.Location = new System.Drawing.Point(6, 209);
			this.lblSessionIdHint.Name = "lblSessionIdHint";
			this.lblSessionIdHint.Size = new System.Drawing.Size(215, 13);
			this.lblSessionIdHint.TabIndex = 11;
			this.lblSessionIdHint.Text = "Specify ID of the session you want to join in.";
			// 
			// lblPasswordHint
			// 
			this.lblPasswordHint.AutoSize = true;
			this.lblPasswordHint.Location = new System.Drawing.Point(7, 148);
			this.lblPasswordHint.Name = "lblPasswordHint";
			this.lblPasswordHint.Size = new System.Drawing.Size(316, 13);
			this.lblPasswordHint.TabIndex = 11;
			this.lblPasswordHint.Text = "Use empty value to create a session without password protection.";
			// 
			// lblLoginNameHint
			// 
			this.lblLoginNameHint.AutoSize = true;
			this.lblLoginNameHint.Location = new System.Drawing.Point(7, 87);
			this.lblLoginNameHint.Name = "lblLoginNameHint";
			this.lblLoginNameHint.Size = new System.Drawing.Size(224, 13);
			this.lblLoginNameHint.TabIndex = 10;
			this.lblLoginNameHint.Text = "Unique name to identify you in a chat window.";
			// 
			// lblDamainIpHint
			// 
			this.lblDamainIpHint.AutoSize = true;
			this.lblDamainIpHint.Location = new System.Drawing.Point(7, 26);
			this.lblDamainIpHint.Name = "lblDamainIpHint";
			this.lblDamainIpHint.Size = new System.Drawing.Size(171, 13);
			this.lblDamainIpHint.TabIndex = 9;
			this.lblDamainIpHint.Text = "Host adress where server installed.";
			// 
			// lblSessionId
			// 
			this.lblSessionId.AutoSize = true;
			this.lblSessionId.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblSessionId.Location = new System.Drawing.Point(6, 227);
			this.lblSessionId.Name = "lblSessionId";
			this.lblSessionId.Size = new System.Drawing.Size(72, 13);
			this.lblSessionId.TabIndex = 2;
			this.lblSessionId.Text = "Session ID:";
			// 
			// CreateTeamworkSessionDialog
			// 
			this.AcceptButton = this.btnCreateSession;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(388, 321);
			this.Controls.Add(this.gbSessionOptions);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnCreateSession);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CreateTeamworkSessionDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Create Session";
			this.Load += new System.EventHandler(this.CreateTeamworkSessionDialog_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CreateTeamworkSessionDialog_FormClosing);
			this.gbSessionOptions.ResumeLayout(false);
			this.gbSessionOptions.PerformLayout();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Label lblDomainIp;
		private System.Windows.Forms.TextBox tbDomainIp;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox tbPassword;
		private System.Windows.Forms.Button btnCreateSession;
		private System.Windows.Forms.Label lblLoginName;
		private System.Windows.Forms.TextBox tbLoginName;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.LinkLabel llDomainIpDefault;
		private System.Windows.Forms.LinkLabel llLoginNameDefault;
		private System.Windows.Forms.GroupBox gbSessionOptions;
		private System.Windows.Forms.Label lblPasswordHint;
		private System.Windows.Forms.Label lblLoginNameHint;
		private System.Windows.Forms.Label lblDamainIpHint;
		private System.Windows.Forms.LinkLabel llPasswordDefault;
		private System.Windows.Forms.LinkLabel llSessionIdDefault;
		private System.Windows.Forms.Label lblSessionIdHint;
		private System.Windows.Forms.Label lblSessionId;
		private System.Windows.Forms.TextBox tbSessionId;
	}
}
