/*
 * Asks whether to recover auto-saved changes and returns the choice as the dialog result: Recover
 * gives Yes, Revert gives No, and Cancel or Escape gives Cancel, while Enter picks Recover.
 * Setting Filename adapts the buttons and the localized message to whether a document was open.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace Life_Balance
{
	/// <summary>
	/// Summary description for AutoSaveDialog.
	/// </summary>
	public class AutoSaveDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button restoreBtn;
		private System.Windows.Forms.Button revertBtn;
		private System.Windows.Forms.Button cancelBtn;
		private System.Windows.Forms.Label msgLbl;
		private System.Windows.Forms.Label iconLbl;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AutoSaveDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // The label exists only after InitializeComponent, so the warning icon is set here.
            iconLbl.Image = System.Drawing.SystemIcons.Warning.ToBitmap();
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
            this.restoreBtn = new System.Windows.Forms.Button();
            this.revertBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.msgLbl = new System.Windows.Forms.Label();
            this.iconLbl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // restoreBtn
            // 
            this.restoreBtn.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.restoreBtn.Location = new System.Drawing.Point(84, 72);
            this.restoreBtn.Name = "restoreBtn";
            this.restoreBtn.TabIndex = 0;
            this.restoreBtn.Text = "Recover";
            // 
            // revertBtn
            // 
            this.revertBtn.DialogResult = System.Windows.Forms.DialogResult.No;
            this.revertBtn.Location = new System.Drawing.Point(176, 72);
            this.revertBtn.Name = "revertBtn";
            this.revertBtn.TabIndex = 1;
            this.revertBtn.Text = "Revert";
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(268, 72);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.TabIndex = 2;
            this.cancelBtn.Text = "Cancel";
            // 
            // msgLbl
            // 
            this.msgLbl.Location = new System.Drawing.Point(72, 8);
            this.msgLbl.Name = "msgLbl";
            this.msgLbl.Size = new System.Drawing.Size(344, 48);
            this.msgLbl.TabIndex = 3;
            this.msgLbl.Text = "Would you like to recover unsaved changes";
            // 
            // iconLbl
            // 
            this.iconLbl.Location = new System.Drawing.Point(16, 16);
            this.iconLbl.Name = "iconLbl";
            this.iconLbl.Size = new System.Drawing.Size(32, 32);
            this.iconLbl.TabIndex = 4;
            // 
            // AutoSaveDialog
            // 
            this.AcceptButton = this.restoreBtn;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(426, 102);
            this.Controls.Add(this.iconLbl);
            this.Controls.Add(this.msgLbl);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.revertBtn);
            this.Controls.Add(this.restoreBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoSaveDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Recover auto-save file?";
            this.ResumeLayout(false);

		}
		#endregion

		public string Filename
		{
			set {
				// An empty name means no document was open, so Revert is hidden; null is not equal
				// to empty and takes the other branch.
				if (value == "")
				{
					this.revertBtn.Visible = false;
					this.cancelBtn.Text = "Discard";
					this.msgLbl.Text = StrUtils.Localized( "Would you like to recover unsaved changes from your previous session?", "auto save no file message" );
				}
				else
				{
					this.revertBtn.Visible = true;
					this.cancelBtn.Text = "Cancel";
					// The name fills {0}, so "Budget" gives "...to the document Budget?".
					this.msgLbl.Text = String.Format( StrUtils.Localized( "Would you like to recover unsaved changes to the document {0}?", "auto save with file message" ), value );
				}
			}
		}
	}
}
