/*
 * Asks for an age in days. On OK it purges completed tasks older than that from the engine
 * context, then marks the action queue as not undoable. The Context setter must run before the
 * dialog is shown, since Load reads the current purge horizon and Closed updates and uses it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Life_Balance
{
	public class PurgeDialog : System.Windows.Forms.Form
	{
        private TextBox daysBox;
        private System.Windows.Forms.Label dayLabel;
        private System.Windows.Forms.Label noUndoLabel;
        private System.Windows.Forms.Button purgeBtn;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Label msg1Label;
        private System.Windows.Forms.Label msg2Label;
        private RenreVo.Context mContext;

		private System.ComponentModel.Container components = null;

		public PurgeDialog()
		{
			InitializeComponent();
		}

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
		private void InitializeComponent() {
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
            this.daysBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.daysBox_KeyPress);
            this.daysBox.TextChanged += new System.EventHandler(this.daysBox_TextChanged);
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
            this.Load += new System.EventHandler(this.PurgeDialog_Load);
            this.Closed += new System.EventHandler(this.PurgeDialog_Closed);
            this.ResumeLayout(false);

		}
		#endregion

        private void daysBox_TextChanged(object sender, EventArgs e)
        {
            // Catches non-digits that KeyPress lets through, such as pasted text. Rewriting Text
            // fires this handler again, but the second pass finds nothing to change and stops.
            string fixedText = Regex.Replace(daysBox.Text, "[^0-9]", "");
            if (fixedText != daysBox.Text)
            {
                daysBox.Text = fixedText;
            }
        }

        private void daysBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control characters pass, so backspace and clipboard shortcuts still work.
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void PurgeDialog_Load(object sender, EventArgs e)
        {
            // Only whole days are shown, so a horizon of 30.5 days appears as 30. SelectAll lets
            // the user's typing replace it.
            daysBox.Text = mContext.PurgeHorizon.Days.ToString();
            daysBox.SelectAll();
        }

        private void PurgeDialog_Closed(object sender, EventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                mContext.PurgeHorizon = new TimeSpan(Days, 0, 0, 0);
                mContext.PurgeCompletedTasks();
                mContext.ActionQueue.CantUndo();
            }
        }

        public RenreVo.Context Context
        {
            set { mContext = value; }
        }

        public int Days
        {
            // Empty text means 0. MaxLength 3 keeps the value at most 999, which fits in Int16.
            get { return (daysBox.Text == "" ? 0 : Convert.ToInt16(daysBox.Text)); }
        }
	}
}
