/*
 * Dialog that purges completed non-repeating tasks older than a number of days typed by the user.
 * Load fills the box from the context's PurgeHorizon, so Context must be set before the dialog is
 * shown. On close with OK, the typed days become the new horizon, the purge runs, and the action
 * queue is told that the purge cannot be undone.
 */
using System;
using System.Windows.Forms;

using RenreVo;

namespace Life_Balance
{
	public class PurgeDialog : Form
	{
		private System.Windows.Forms.TextBox daysBox;
		private System.Windows.Forms.Label dayLabel;
		private System.Windows.Forms.Label noUndoLabel;
		private System.Windows.Forms.Button purgeBtn;
		private System.Windows.Forms.Button cancelBtn;
		private System.Windows.Forms.Label msg1Label;
		private System.Windows.Forms.Label msg2Label;
		private System.ComponentModel.Container components = null;
		private Context mContext = null;

		public PurgeDialog()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.msg1Label = new System.Windows.Forms.Label();
			this.daysBox = new System.Windows.Forms.TextBox();
			this.dayLabel = new System.Windows.Forms.Label();
			this.noUndoLabel = new System.Windows.Forms.Label();
			this.purgeBtn = new System.Windows.Forms.Button();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.msg2Label = new System.Windows.Forms.Label();

			this.SuspendLayout();

			// 
			// msg1Label
			// 
			this.msg1Label.AutoSize = true;
			this.msg1Label.Location = new System.Drawing.Point(8, 8);
			this.msg1Label.Name = "msg1Label";
			this.msg1Label.Size = new System.Drawing.Size(185, 13);
			this.msg1Label.TabIndex = 0;
			this.msg1Label.Text = "Purge completed non-repeating tasks";
			this.msg1Label.UseMnemonic = false;
			// 
			// daysBox
			// 
			this.daysBox.Location = new System.Drawing.Point(64, 28);
			this.daysBox.MaxLength = 3;
			this.daysBox.Name = "daysBox";
			this.daysBox.Size = new System.Drawing.Size(24, 20);
			this.daysBox.TabIndex = 1;
			this.daysBox.Text = "30";
            this.daysBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.daysBox.KeyPress += new KeyPressEventHandler(daysBox_KeyPress);
            this.daysBox.TextChanged += new EventHandler(daysBox_TextChanged);
			// 
			// dayLabel
			// 
			this.dayLabel.AutoSize = true;
			this.dayLabel.Location = new System.Drawing.Point(92, 32);
			this.dayLabel.Name = "dayLabel";
			this.dayLabel.Size = new System.Drawing.Size(30, 13);
			this.dayLabel.TabIndex = 2;
			this.dayLabel.Text = "days.";
			this.dayLabel.UseMnemonic = false;
			// 
			// noUndoLabel
			// 
			this.noUndoLabel.AutoSize = true;
			this.noUndoLabel.Location = new System.Drawing.Point(8, 56);
			this.noUndoLabel.Name = "noUndoLabel";
			this.noUndoLabel.Size = new System.Drawing.Size(156, 13);
			this.noUndoLabel.TabIndex = 3;
			this.noUndoLabel.Text = "This command is not undoable.";
			this.noUndoLabel.UseMnemonic = false;
			// 
			// purgeBtn
			// 
			this.purgeBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.purgeBtn.Location = new System.Drawing.Point(16, 80);
			this.purgeBtn.Name = "purgeBtn";
			this.purgeBtn.TabIndex = 4;
			this.purgeBtn.Text = "&Purge";
			// 
			// cancelBtn
			// 
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Location = new System.Drawing.Point(104, 80);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.TabIndex = 5;
			this.cancelBtn.Text = "Cancel";
			// 
			// msg2Label
			// 
			this.msg2Label.AutoSize = true;
			this.msg2Label.Location = new System.Drawing.Point(8, 32);
			this.msg2Label.Name = "msg2Label";
			this.msg2Label.Size = new System.Drawing.Size(53, 13);
			this.msg2Label.TabIndex = 6;
			this.msg2Label.Text = "older than";
			this.msg2Label.UseMnemonic = false;

			// 
			// PurgeDialog
			// 
			this.AcceptButton = this.purgeBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelBtn;
			this.ClientSize = new System.Drawing.Size(194, 110);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.msg2Label,
				this.noUndoLabel,
				this.dayLabel,
				this.msg1Label,
				this.cancelBtn,
				this.purgeBtn,
				this.daysBox});
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PurgeDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Purge";

            this.Load += new System.EventHandler(PurgeDialog_Load);
            this.Closed += new System.EventHandler(PurgeDialog_Closed);

			this.ResumeLayout(false);
		}

        private void daysBox_TextChanged(object sender, System.EventArgs e)
        {
            // Pasted text can bypass the KeyPress filter, so any non-digit characters are stripped
            // here.
            string stripped = System.Text.RegularExpressions.Regex.Replace(daysBox.Text, @"[^0-9]", "");
            if (stripped != daysBox.Text)
                daysBox.Text = stripped;
        }

        private void daysBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits and control keys such as backspace get through.
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
                e.Handled = true;
        }

        private void PurgeDialog_Load(object sender, System.EventArgs e)
        {
            daysBox.Text = mContext.PurgeHorizon.Days.ToString();
            daysBox.SelectAll();
        }

        private void PurgeDialog_Closed(object sender, System.EventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                // The horizon is saved first so that PurgeCompletedTasks uses the newly typed
                // value.
                mContext.PurgeHorizon = new TimeSpan(Days, 0, 0, 0);
                mContext.PurgeCompletedTasks();
                mContext.ActionQueue.CantUndo();
            }
        }

        public Context Context
        {
            set { mContext = value; }
        }

        public int Days
        {
            get
            {
                // An empty box means 0 days. Digits only and MaxLength 3 cap typed values at 999,
                // which fits Int16.
                if(daysBox.Text == "")
                    return 0;
                else
                    return Convert.ToInt16(daysBox.Text);
            }
        }
	}
}
