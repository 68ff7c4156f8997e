/*
 * Shows a registration message (the thank-you text, the trial reminder or the expiry notice that
 * LBForm builds) above a box for a licence code, with OK and Cancel. The dialog grows downwards when
 * the message needs more lines than the default size shows. On OK a typed code is handed to
 * LBApplicationPrefs, which stores it; the dialog itself neither checks nor accepts a code, and
 * storing one does not make the licence valid. Cancel or Escape stores nothing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Life_Balance
{
	public class RegistrationDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.Label codeLabel;
		private System.Windows.Forms.TextBox codeBox;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.Button cancelBtn;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public RegistrationDialog(string message)
		{
			InitializeComponent();

			messageLabel.Text = message;
			// The designer height holds about six lines. A longer message makes the label, and
			// with it the form, taller by the difference; the controls below are anchored to the
			// bottom, so they move down with it.
			Size needed = TextRenderer.MeasureText(message, messageLabel.Font,
				new Size(messageLabel.Width, Int32.MaxValue), TextFormatFlags.WordBreak);
			int extra = needed.Height - messageLabel.Height;
			if (extra > 0)
				ClientSize = new Size(ClientSize.Width, ClientSize.Height + extra);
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
			this.codeLabel = new System.Windows.Forms.Label();
			this.codeBox = new System.Windows.Forms.TextBox();
			this.okBtn = new System.Windows.Forms.Button();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// messageLabel
			// 
			this.messageLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.messageLabel.Location = new System.Drawing.Point(8, 8);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(344, 80);
			this.messageLabel.TabIndex = 0;
			this.messageLabel.UseMnemonic = false;
			// 
			// codeLabel
			// 
			this.codeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.codeLabel.AutoSize = true;
			this.codeLabel.Location = new System.Drawing.Point(8, 100);
			this.codeLabel.Name = "codeLabel";
			this.codeLabel.Size = new System.Drawing.Size(72, 13);
			this.codeLabel.TabIndex = 1;
			this.codeLabel.Text = StrUtils.Localized("License code:", "");
			// 
			// codeBox
			// 
			this.codeBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.codeBox.Location = new System.Drawing.Point(96, 96);
			this.codeBox.Name = "codeBox";
			this.codeBox.Size = new System.Drawing.Size(256, 20);
			this.codeBox.TabIndex = 2;
			this.codeBox.Text = "";
			// 
			// okBtn
			// 
			this.okBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okBtn.Location = new System.Drawing.Point(196, 128);
			this.okBtn.Name = "okBtn";
			this.okBtn.TabIndex = 3;
			this.okBtn.Text = StrUtils.Localized("OK", "");
			// 
			// cancelBtn
			// 
			this.cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Location = new System.Drawing.Point(277, 128);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.TabIndex = 4;
			this.cancelBtn.Text = StrUtils.Localized("Cancel", "");
			// 
			// RegistrationDialog
			// 
			this.AcceptButton = this.okBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelBtn;
			this.ClientSize = new System.Drawing.Size(360, 160);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.cancelBtn,
				this.okBtn,
				this.codeBox,
				this.codeLabel,
				this.messageLabel});
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RegistrationDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = StrUtils.Localized("License Code", "");
			this.Closed += new System.EventHandler(this.RegistrationDialog_Closed);
			this.ResumeLayout(false);
		}
		#endregion

		private void RegistrationDialog_Closed(object sender, System.EventArgs e)
		{
			// Only an OK with something typed hands the code on; an empty box leaves any stored
			// code as it was.
			if (DialogResult == DialogResult.OK && codeBox.Text.Trim() != "")
				LBApplicationPrefs.StoreLicenseCode(codeBox.Text);
		}
	}
}
