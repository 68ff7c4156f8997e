/*
 * STAND-IN for the Palm software installer (HotSync > Install Palm Software...). The real form
 * installed the Life Balance handheld program onto a Palm handheld. Neither the handheld nor Palm
 * HotSync Manager is rebuilt here, so this form only says what it would install and that no
 * handheld can be reached; Close or Escape closes it. Like the main windows, it runs on its own STA
 * thread with its own message loop, so it does not block the window that opened it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

using Life_Balance;

namespace Raltenex.Installer
{
	public class PalmInstallForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.Button closeBtn;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PalmInstallForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Opens the form on a new STA thread and returns at once; the thread ends when the form
		/// is closed.
		/// </summary>
		public static void OpenInNewThread()
		{
			Thread formThread = new Thread(new ThreadStart(Run));
			formThread.Name = "Install Palm Software";
			// Windows Forms needs a single-threaded apartment on the thread that creates its
			// controls, and this must be set before Start.
			formThread.SetApartmentState(ApartmentState.STA);
			formThread.Start();
		}

		private static void Run()
		{
			Application.Run(new PalmInstallForm());
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.messageLabel = new System.Windows.Forms.Label();
			this.closeBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// messageLabel
			// 
			this.messageLabel.Location = new System.Drawing.Point(8, 8);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(304, 96);
			this.messageLabel.TabIndex = 0;
			this.messageLabel.UseMnemonic = false;
			this.messageLabel.Text = StrUtils.Localized("This would install the Life Balance program for Palm OS handhelds onto your Palm handheld.\n\nNo Palm handheld or HotSync Manager can be reached on this computer, so nothing has been installed.", "");
			// 
			// closeBtn
			// 
			this.closeBtn.Location = new System.Drawing.Point(237, 112);
			this.closeBtn.Name = "closeBtn";
			this.closeBtn.TabIndex = 1;
			this.closeBtn.Text = StrUtils.Localized("Close", "");
			this.closeBtn.Click += new System.EventHandler(this.closeBtn_Click);
			// 
			// PalmInstallForm
			// 
			this.AcceptButton = this.closeBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.closeBtn;
			this.ClientSize = new System.Drawing.Size(320, 144);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.closeBtn,
				this.messageLabel});
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PalmInstallForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = StrUtils.Localized("Install Palm Software", "");
			this.ResumeLayout(false);
		}
		#endregion

		private void closeBtn_Click(object sender, System.EventArgs e)
		{
			// The form is run by Application.Run, not shown modally, so the button closes it
			// itself.
			Close();
		}
	}
}
