/*
 * Asks for the text to search for. The window keeps one FindDialog and shows it again for each
 * Edit > Find, so the box still holds the last text and comes up with it selected, ready to be typed
 * over. Find closes the dialog with OK and Cancel or Escape with Cancel. After an OK the window reads
 * FindText and runs the search itself (LBForm.Find), which also serves Find Again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Life_Balance
{
	public class FindDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label findLabel;
		private System.Windows.Forms.TextBox findBox;
		private System.Windows.Forms.Button findBtn;
		private System.Windows.Forms.Button cancelBtn;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FindDialog()
		{
			InitializeComponent();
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
			this.findLabel = new System.Windows.Forms.Label();
			this.findBox = new System.Windows.Forms.TextBox();
			this.findBtn = new System.Windows.Forms.Button();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// findLabel
			// 
			this.findLabel.AutoSize = true;
			this.findLabel.Location = new System.Drawing.Point(8, 12);
			this.findLabel.Name = "findLabel";
			this.findLabel.Size = new System.Drawing.Size(30, 13);
			this.findLabel.TabIndex = 0;
			this.findLabel.Text = StrUtils.Localized("Find:", "");
			// 
			// findBox
			// 
			this.findBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.findBox.Location = new System.Drawing.Point(48, 8);
			this.findBox.Name = "findBox";
			this.findBox.Size = new System.Drawing.Size(232, 20);
			this.findBox.TabIndex = 1;
			this.findBox.Text = "";
			// 
			// findBtn
			// 
			this.findBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.findBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.findBtn.Location = new System.Drawing.Point(124, 40);
			this.findBtn.Name = "findBtn";
			this.findBtn.TabIndex = 2;
			this.findBtn.Text = StrUtils.Localized("&Find", "");
			// 
			// cancelBtn
			// 
			this.cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Location = new System.Drawing.Point(205, 40);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.TabIndex = 3;
			this.cancelBtn.Text = StrUtils.Localized("Cancel", "");
			// 
			// FindDialog
			// 
			this.AcceptButton = this.findBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelBtn;
			this.ClientSize = new System.Drawing.Size(288, 72);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.cancelBtn,
				this.findBtn,
				this.findBox,
				this.findLabel});
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FindDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = StrUtils.Localized("Find", "");
			this.VisibleChanged += new System.EventHandler(this.FindDialog_VisibleChanged);
			this.ResumeLayout(false);
		}
		#endregion

		private void FindDialog_VisibleChanged(object sender, System.EventArgs e)
		{
			// The dialog is shown again for each Find, so the previous text is selected each time
			// it comes up, and typing replaces it.
			if (Visible)
			{
				ActiveControl = findBox;
				findBox.SelectAll();
			}
		}

		/// <summary>
		/// The text in the box; the window reads it after the dialog closes with OK.
		/// </summary>
		public string FindText
		{
			get { return findBox.Text; }
		}
	}
}
