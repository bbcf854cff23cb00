/*
 * Shows a fixed-size dialog where the user picks online or email activation and types a serial,
 * and keeps OK disabled until the text passes a local format check. Each text change reruns
 * SerialValidate and copies its result into OKBtn.Enabled, so OK can only close the form with
 * DialogResult.OK after the check has passed. The radio buttons and serial box are public, so code
 * holding the form can read the choice and the serial after it closes. The link passes a fixed URL
 * to Web.Open.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Cylerio.Support
{
	public class Activate : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.LinkLabel xpLink1;
		private System.Windows.Forms.GroupBox groupBoxEx1;
		private System.Windows.Forms.GroupBox groupBoxEx2;
		private System.Windows.Forms.Label xLabel1;
		public System.Windows.Forms.RadioButton CtlOnline;
		public System.Windows.Forms.RadioButton CtlEml;
		public System.Windows.Forms.TextBox CtlSerial;
		private System.Windows.Forms.Button OKBtn;
		private System.Windows.Forms.Button CancelBtn;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public Activate()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}


		/// <summary>
		/// Accepts only 41-character text in which at least 36 characters appear in valid_chars.
		/// The match is case-sensitive, so lowercase letters count as misses. In the shown layout
		/// of six groups of six separated by hyphens, the five hyphens use up the five allowed
		/// misses, so all 36 other characters must come from the set.
		/// </summary>
		bool SerialValidate(String serialtxt)
		{
			if (serialtxt.Length!=41) return false;
			else
			{
				char[] valid_chars = new char[] {'9','B','8','C','7','D','6','F','4','G','3','H','2','J','Y','K','X','M','W','P','V','Q','R','T'};
				int count=0;
				foreach(char ch in serialtxt)
				{
					foreach(char ch2 in valid_chars)
					{
						if (ch.Equals(ch2))
						{
							count++;
							// Stop at the first match so each character adds at most one to count.
							break;
						}
					}
				}

				// Example: 41 characters made of 5 hyphens and 36 listed characters gives count
				// 36, which is not below 41-5, so the result is true; one more stray character
				// makes count 35 and the check fails.
				if (count < serialtxt.Length-5) return false;
				else return true;
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Activate));
			this.label1 = new System.Windows.Forms.Label();
			this.groupBoxEx1 = new System.Windows.Forms.GroupBox();
			this.CtlEml = new System.Windows.Forms.RadioButton();
			this.CtlOnline = new System.Windows.Forms.RadioButton();
			this.groupBoxEx2 = new System.Windows.Forms.GroupBox();
			this.CtlSerial = new System.Windows.Forms.TextBox();
			this.xLabel1 = new System.Windows.Forms.Label();
			this.OKBtn = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.xpLink1 = new System.Windows.Forms.LinkLabel();
			this.groupBoxEx1.SuspendLayout();
			this.groupBoxEx2.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(506, 40);
			this.label1.TabIndex = 2;
			this.label1.Text = "Welcome to Cylerio Product Activation. With this feature you can unlock the full po" +
				"tential of this product. You must have a valid serial number to activate.";
			// 
			// groupBoxEx1
			// 
			this.groupBoxEx1.Controls.Add(this.CtlEml);
			this.groupBoxEx1.Controls.Add(this.CtlOnline);
			this.groupBoxEx1.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBoxEx1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxEx1.Location = new System.Drawing.Point(8, 48);
			this.groupBoxEx1.Name = "groupBoxEx1";
			this.groupBoxEx1.Size = new System.Drawing.Size(506, 56);
			this.groupBoxEx1.TabIndex = 4;
			this.groupBoxEx1.TabStop = false;
			this.groupBoxEx1.Text = "Choose an Activation Method";
			// 
			// CtlEml
			// 
			this.CtlEml.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.CtlEml.Location = new System.Drawing.Point(264, 24);
			this.CtlEml.Name = "CtlEml";
			this.CtlEml.Size = new System.Drawing.Size(224, 24);
			this.CtlEml.TabIndex = 0;
			this.CtlEml.Text = "Activate by &Email";
			// 
			// CtlOnline
			// 
			this.CtlOnline.Checked = true;
			this.CtlOnline.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.CtlOnline.Location = new System.Drawing.Point(8, 24);
			this.CtlOnline.Name = "CtlOnline";
			this.CtlOnline.Size = new System.Drawing.Size(224, 24);
			this.CtlOnline.TabIndex = 1;
			this.CtlOnline.TabStop = true;
			this.CtlOnline.Text = "Activate &Online";
			// 
			// groupBoxEx2
			// 
			this.groupBoxEx2.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.groupBoxEx2.Controls.Add(this.CtlSerial);
			this.groupBoxEx2.Controls.Add(this.xLabel1);
			this.groupBoxEx2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxEx2.Location = new System.Drawing.Point(8, 112);
			this.groupBoxEx2.Name = "groupBoxEx2";
			this.groupBoxEx2.Size = new System.Drawing.Size(506, 72);
			this.groupBoxEx2.TabIndex = 5;
			this.groupBoxEx2.TabStop = false;
			this.groupBoxEx2.Text = "Enter Activation Key";
			// 
			// CtlSerial
			// 
			this.CtlSerial.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.CtlSerial.Location = new System.Drawing.Point(8, 40);
			this.CtlSerial.Name = "CtlSerial";
			this.CtlSerial.Size = new System.Drawing.Size(488, 20);
			this.CtlSerial.TabIndex = 1;
			this.CtlSerial.Text = "";
			this.CtlSerial.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
			// 
			// xLabel1
			// 
			this.xLabel1.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.xLabel1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.xLabel1.Location = new System.Drawing.Point(8, 16);
			this.xLabel1.Name = "xLabel1";
			this.xLabel1.Size = new System.Drawing.Size(488, 24);
			this.xLabel1.TabIndex = 0;
			this.xLabel1.Text = "Enter the serial number below (For example, CM89DQ-J2KXD6-7YR298-2RVKDT-JYB4JC-6Q" +
				"6WCG):";
			// 
			// OKBtn
			// 
			this.OKBtn.Enabled = false;
			this.OKBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.OKBtn.Image = ((System.Drawing.Image)(resources.GetObject("OKBtn.Image")));
			this.OKBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.OKBtn.Location = new System.Drawing.Point(352, 192);
			this.OKBtn.Name = "OKBtn";
			this.OKBtn.TabIndex = 1;
			this.OKBtn.Text = "&OK";
			this.OKBtn.Click += new System.EventHandler(this.OKBtn_Click);
			// 
			// CancelBtn
			// 
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.CancelBtn.Image = ((System.Drawing.Image)(resources.GetObject("CancelBtn.Image")));
			this.CancelBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.CancelBtn.Location = new System.Drawing.Point(440, 192);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.TabIndex = 0;
			this.CancelBtn.Text = "&Cancel";
			this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// xpLink1
			// 
			this.xpLink1.ActiveLinkColor = System.Drawing.SystemColors.ActiveCaption;
			this.xpLink1.DisabledLinkColor = System.Drawing.SystemColors.GrayText;
			this.xpLink1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.xpLink1.LinkColor = System.Drawing.SystemColors.HotTrack;
			this.xpLink1.Location = new System.Drawing.Point(8, 192);
			this.xpLink1.Name = "xpLink1";
			this.xpLink1.Size = new System.Drawing.Size(272, 23);
			this.xpLink1.TabIndex = 6;
			this.xpLink1.TabStop = true;
			this.xpLink1.Text = "Click here to order this product online";
			this.xpLink1.VisitedLinkColor = System.Drawing.SystemColors.InactiveCaption;
			this.xpLink1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.xpLink1_LinkClicked_1);
			// 
			// Activate
			// 
			this.AcceptButton = this.OKBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size(522, 224);
			this.Controls.Add(this.CancelBtn);
			this.Controls.Add(this.OKBtn);
			this.Controls.Add(this.groupBoxEx2);
			this.Controls.Add(this.groupBoxEx1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.xpLink1);
			this.DockPadding.All = 8;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Activate";
			this.Text = "Activation";
			this.groupBoxEx1.ResumeLayout(false);
			this.groupBoxEx2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void textBox1_TextChanged(object sender, System.EventArgs e)
		{
			OKBtn.Enabled = this.SerialValidate(this.CtlSerial.Text);
		}

		private void CancelBtn_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult already closes a modal form; Close also ends the form when it
			// is shown modelessly.
			DialogResult=DialogResult.Cancel;
			Close();
		}

		private void OKBtn_Click(object sender, System.EventArgs e)
		{
			DialogResult=DialogResult.OK;
			Close();
		}

		private void xpLink1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
		
		}

		private void xpLink1_LinkClicked_1(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Web.Open(@"http://www.cylerio.example/webapp");
		}
	}
}
