/*
 * A fixed dialog with a status label, a progress bar and a disabled Stop button, whose public
 * fields let callers such as Activation set the text and the bar value directly while they poll.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Cylerio.Support
{
	public class Progress : System.Windows.Forms.Form
	{
		public ProgressBar		ProgressBar;
		public Label			Status;
		public Button			CancelButton;

		public Progress()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.ProgressBar = new System.Windows.Forms.ProgressBar();
			this.Status = new System.Windows.Forms.Label();
			this.CancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// ProgressBar
			// 
			this.ProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ProgressBar.Location = new System.Drawing.Point(8, 64);
			this.ProgressBar.Name = "ProgressBar";
			this.ProgressBar.Size = new System.Drawing.Size(368, 23);
			this.ProgressBar.TabIndex = 1;
			// 
			// Status
			// 
			this.Status.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.Status.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.Status.Location = new System.Drawing.Point(8, 8);
			this.Status.Name = "Status";
			this.Status.Size = new System.Drawing.Size(368, 48);
			this.Status.TabIndex = 0;
			this.Status.Text = "...";
			// 
			// CancelButton
			// 
			this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.CancelButton.Enabled = false;
			this.CancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.CancelButton.Location = new System.Drawing.Point(288, 96);
			this.CancelButton.Name = "CancelButton";
			this.CancelButton.Size = new System.Drawing.Size(88, 23);
			this.CancelButton.TabIndex = 2;
			this.CancelButton.Text = "&Stop";
			this.CancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// Progress
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(386, 128);
			this.Controls.Add(this.CancelButton);
			this.Controls.Add(this.ProgressBar);
			this.Controls.Add(this.Status);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Progress";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Status Window";
			this.Load += new System.EventHandler(this.Progress_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void cancelButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void Progress_Load(object sender, EventArgs e)
		{
			if (DesignMode) return;
		}
	}
}
