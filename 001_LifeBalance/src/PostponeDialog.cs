/*
 * Asks until which day the selected task is postponed (Task > Postpone Until...). SelectedWish must
 * be set before the dialog is shown, and the dialog must be shown with its LBForm as owner, because
 * the action is performed on that window's document. The date starts at tomorrow. When the dialog
 * closes with OK, "Postpone" is performed on the document as a PostponeAction for the task and the
 * chosen day (its midnight), so it can be undone like the other task commands; Cancel or Escape
 * changes nothing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RenreVo;

namespace Life_Balance
{
	public class PostponeDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.DateTimePicker untilPicker;
		private System.Windows.Forms.Button postponeBtn;
		private System.Windows.Forms.Button cancelBtn;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private Wish mWish = null;

		public PostponeDialog()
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
			this.messageLabel = new System.Windows.Forms.Label();
			this.untilPicker = new System.Windows.Forms.DateTimePicker();
			this.postponeBtn = new System.Windows.Forms.Button();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// messageLabel
			// 
			this.messageLabel.Location = new System.Drawing.Point(8, 8);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(232, 32);
			this.messageLabel.TabIndex = 0;
			this.messageLabel.UseMnemonic = false;
			// 
			// untilPicker
			// 
			this.untilPicker.Format = System.Windows.Forms.DateTimePickerFormat.Long;
			this.untilPicker.Location = new System.Drawing.Point(8, 44);
			this.untilPicker.Name = "untilPicker";
			this.untilPicker.Size = new System.Drawing.Size(232, 20);
			this.untilPicker.TabIndex = 1;
			// 
			// postponeBtn
			// 
			this.postponeBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.postponeBtn.Location = new System.Drawing.Point(84, 76);
			this.postponeBtn.Name = "postponeBtn";
			this.postponeBtn.TabIndex = 2;
			this.postponeBtn.Text = StrUtils.Localized("&Postpone", "");
			// 
			// cancelBtn
			// 
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Location = new System.Drawing.Point(165, 76);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.TabIndex = 3;
			this.cancelBtn.Text = StrUtils.Localized("Cancel", "");
			// 
			// PostponeDialog
			// 
			this.AcceptButton = this.postponeBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelBtn;
			this.ClientSize = new System.Drawing.Size(248, 108);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.cancelBtn,
				this.postponeBtn,
				this.untilPicker,
				this.messageLabel});
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PostponeDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = StrUtils.Localized("Postpone Until", "");
			this.Load += new System.EventHandler(this.PostponeDialog_Load);
			this.Closed += new System.EventHandler(this.PostponeDialog_Closed);
			this.ResumeLayout(false);
		}
		#endregion

		private void PostponeDialog_Load(object sender, System.EventArgs e)
		{
			messageLabel.Text = string.Format(StrUtils.Localized("Postpone the task “{0}” until:", ""), mWish.Name);
			untilPicker.Value = DateTime.Today.AddDays(1);
		}

		private void PostponeDialog_Closed(object sender, System.EventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				// The owner is the LBForm that showed the dialog; its document takes the action,
				// which puts it on that document's undo queue.
				((LBForm) Owner).Context.Perform(
					"Postpone",
					new RenreVo.PostponeAction(mWish, untilPicker.Value.Date));
			}
		}

		/// <summary>
		/// The task to postpone; set before the dialog is shown.
		/// </summary>
		public Wish SelectedWish
		{
			set { mWish = value; }
		}
	}
}
