/*
 * Edits two settings of a LifeBalanceDocument: the credit half-life and the rebalance weight. The
 * Document setter must run before the dialog is shown, because Load copies both values into the
 * controls. Closed writes them back only on OK, and flags the owning LBForm as modified when
 * something changed. The document keeps the weight as 0 to 1, but the dialog shows it as a 0 to
 * 100 slider whose position also picks one of four text labels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Life_Balance.Controls;

namespace Life_Balance
{
	public class PreferencesDialog : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Label creditLabel;
        private System.Windows.Forms.Label balanceLabel;
        private DurationPicker creditDuration;
        private Label valueLabel;
        private TrackBar balanceBar;
        private static string[] mBalanceLabels = new string[] {
            StrUtils.Localized("not at all", ""),
            StrUtils.Localized("a little", ""),
            StrUtils.Localized("some", ""),
            StrUtils.Localized("a lot", "")
        };
        private static Keys[] kSliderKeys = new Keys[] { Keys.Left, Keys.Right, Keys.Up, Keys.Down, Keys.PageUp, Keys.PageDown };
        private Button okBtn;
        private Button cancelBtn;
        private LifeBalanceDocument mDocument;
        /// <summary>
        /// True only when the slider has moved since Load; it decides whether the weight is written
        /// back on close.
        /// </summary>
        private bool mBalanceClicked = false;

		private System.ComponentModel.Container components = null;

		public PreferencesDialog()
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
			this.creditLabel = new System.Windows.Forms.Label();
			this.balanceLabel = new System.Windows.Forms.Label();
			this.creditDuration = new Life_Balance.Controls.DurationPicker();
			this.valueLabel = new System.Windows.Forms.Label();
			this.balanceBar = new System.Windows.Forms.TrackBar();
			this.okBtn = new System.Windows.Forms.Button();
			this.cancelBtn = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.balanceBar)).BeginInit();
			this.SuspendLayout();
			// 
			// creditLabel
			// 
			this.creditLabel.AutoSize = true;
			this.creditLabel.Location = new System.Drawing.Point(8, 8);
			this.creditLabel.Name = "creditLabel";
			this.creditLabel.Size = new System.Drawing.Size(244, 13);
			this.creditLabel.TabIndex = 0;
			this.creditLabel.Text = "Reduce credit for completed tasks to 50% after...";
			// 
			// balanceLabel
			// 
			this.balanceLabel.AutoSize = true;
			this.balanceLabel.Location = new System.Drawing.Point(8, 64);
			this.balanceLabel.Name = "balanceLabel";
			this.balanceLabel.Size = new System.Drawing.Size(185, 13);
			this.balanceLabel.TabIndex = 1;
			this.balanceLabel.Text = "Encourage me to balance my effort...";
			// 
			// creditDuration
			// 
			this.creditDuration.Duration = System.TimeSpan.Parse("00:00:00");
			this.creditDuration.Location = new System.Drawing.Point(84, 32);
			this.creditDuration.Name = "creditDuration";
			this.creditDuration.Size = new System.Drawing.Size(99, 24);
			this.creditDuration.TabIndex = 14;
			// 
			// valueLabel
			// 
			this.valueLabel.BackColor = System.Drawing.SystemColors.Control;
			this.valueLabel.Location = new System.Drawing.Point(83, 88);
			this.valueLabel.Name = "valueLabel";
			this.valueLabel.Size = new System.Drawing.Size(100, 12);
			this.valueLabel.TabIndex = 16;
			this.valueLabel.Text = "some";
			this.valueLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// balanceBar
			// 
			this.balanceBar.LargeChange = 10;
			this.balanceBar.Location = new System.Drawing.Point(29, 96);
			this.balanceBar.Maximum = 100;
			this.balanceBar.Name = "balanceBar";
			this.balanceBar.Size = new System.Drawing.Size(208, 42);
			this.balanceBar.TabIndex = 15;
			this.balanceBar.TickFrequency = 0;
			this.balanceBar.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this.balanceBar.Value = 50;
			this.balanceBar.ValueChanged += new System.EventHandler(this.balanceBar_ValueChanged);
			// 
			// okBtn
			// 
			this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okBtn.Location = new System.Drawing.Point(48, 144);
			this.okBtn.Name = "okBtn";
			this.okBtn.TabIndex = 17;
			this.okBtn.Text = "OK";
			// 
			// cancelBtn
			// 
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Location = new System.Drawing.Point(144, 144);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.TabIndex = 18;
			this.cancelBtn.Text = "Cancel";
			// 
			// PreferencesDialog
			// 
			this.AcceptButton = this.okBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelBtn;
			this.ClientSize = new System.Drawing.Size(266, 174);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.cancelBtn,
            this.okBtn,
            this.valueLabel,
            this.balanceBar,
            this.creditDuration,
            this.balanceLabel,
            this.creditLabel});
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PreferencesDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Preferences";
			this.Load += new System.EventHandler(this.PreferencesDialog_Load);
			this.Closed += new System.EventHandler(this.PreferencesDialog_Closed);
			((System.ComponentModel.ISupportInitialize)(this.balanceBar)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

        public LifeBalanceDocument Document
        {
            set { mDocument = value; }
        }

        /// <summary>
        /// Maps the slider position to a label. The two ends get the first and last labels, and
        /// every inner value falls on one of the middle labels. With a range of 0 to 100 and four
        /// labels, 49 gives 49*2/100+1 = 1 ("a little") and 50 gives 2 ("some").
        /// </summary>
        private void balanceBar_ValueChanged(object sender, EventArgs e)
        {
            int val = balanceBar.Value;
            int range1 = balanceBar.Minimum;
            int range2 = balanceBar.Maximum;
            int labelCt = mBalanceLabels.Length;
            int index = 0;

            if (val == range1)
            {
                index = 0;
            }
            else if (val == range2)
            {
                index = labelCt - 1;
            }
            else
            {
                index = (val - range1) * (labelCt - 2) / (range2 - range1) + 1;
            }
            
            valueLabel.Text = mBalanceLabels[index];
            mBalanceClicked = true;
        }

        private void PreferencesDialog_Load(object sender, EventArgs e)
        {
            creditDuration.Duration = mDocument.CreditHalfLife;
            // Setting Value fires ValueChanged, which sets mBalanceClicked, so the next line has
            // to clear it again.
            balanceBar.Value = (int) Math.Round(100.0 * mDocument.RebalanceWeight);
            mBalanceClicked = false;
        }

        private void PreferencesDialog_Closed(object sender, EventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                // Owner must be an LBForm, or this cast throws.
                if (mDocument.CreditHalfLife != creditDuration.Duration || mBalanceClicked)
                {
                    ((LBForm)Owner).IsModified = true;
                }
                mDocument.CreditHalfLife = creditDuration.Duration;
                if (mBalanceClicked)
                {
                    // Scales the slider back to the document's range, so 75 is stored as 0.75.
                    mDocument.RebalanceWeight = ((double)balanceBar.Value) / 100;
                }
            }
        }

	}
}
