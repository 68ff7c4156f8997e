/*
 * Shows and edits two settings of the plan: how long completed-task credit takes to halve, and a 0
 * to 100 slider for balancing effort. The Document property must be set before the form loads,
 * because Load copies both values from it into the controls. While the dialog is open, each slider
 * move relabels the slider and records that it was moved. When the dialog closes with OK, both
 * values are written back to the document, and the owning LBForm is marked modified if anything
 * changed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Life_Balance
{
	public class PreferencesDialog : System.Windows.Forms.Form
	{
        /// <summary>
        /// Ordered weakest to strongest; balanceBar_ValueChanged picks one by slider position.
        /// </summary>
        static string[] mBalanceLabels = new string[] {
            StrUtils.Localized("not at all", ""),
            StrUtils.Localized("a little", ""),
            StrUtils.Localized("some", ""),
            StrUtils.Localized("a lot", "")
            };
		private System.Windows.Forms.Label creditLabel;
		private Life_Balance.Controls.DurationPicker creditDuration;
		private System.Windows.Forms.Label balanceLabel;
		private System.Windows.Forms.TrackBar balanceBar;
		private System.Windows.Forms.Label valueLabel;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.Button cancelBtn;

        /// <summary>
        /// The underlying document.
        /// </summary>
		private LifeBalanceDocument mDocument;

		/// <summary>
        /// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        public PreferencesDialog()
        {
            InitializeComponent();
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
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
			this.valueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
			this.balanceBar.TickStyle = System.Windows.Forms.TickStyle.Both;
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
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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

        /// <summary>
        /// Must be assigned before the dialog is shown, or Load dereferences null.
        /// </summary>
        public LifeBalanceDocument Document {
            set { mDocument = value; }
        }

        private void balanceBar_ValueChanged(object sender, EventArgs e) {
            int value = balanceBar.Value;
            int min = balanceBar.Minimum;
            int max = balanceBar.Maximum;
            int choices = mBalanceLabels.Length;
            int pick = 0;
            if (value == min) {
                pick = 0;
            } else if (value == max) {
                pick = choices - 1;
            } else {
                // Only the exact ends give the first and last labels; every other value spreads
                // over the middle ones. With 0..100 and four labels, 50 gives 50*2/100+1 = 2
                // ("some") and 99 gives 2 as well.
                pick = (value - min) * (choices - 2) / (max - min) + 1;
                }
            valueLabel.Text = mBalanceLabels[pick];
            // Load's own assignment also raises this event, so Load clears the flag afterwards.
            mBalanceClicked = true;
            }

        static Keys[] kSliderKeys = new Keys[] {
            Keys.Left, Keys.Right, Keys.Up, Keys.Down, Keys.PageUp, Keys.PageDown
            };
        /// <summary>
        /// Marks a slider change since Load; only then is the weight written back, so an untouched
        /// weight is never rounded to hundredths.
        /// </summary>
        private bool mBalanceClicked;

        private void PreferencesDialog_Load(object sender, EventArgs e) {
            creditDuration.Duration = mDocument.CreditHalfLife;
            // The stored weight, a fraction from 0 to 1, becomes a slider position; a weight
            // outside that range gives a value the TrackBar rejects.
            balanceBar.Value = (int) System.Math.Round(100.0 * mDocument.RebalanceWeight);
            mBalanceClicked = false;
            }

        private void PreferencesDialog_Closed(object sender, EventArgs e) {
            if (this.DialogResult == DialogResult.OK) {
                // The cast needs the dialog to be shown with an LBForm as its owner.
                if (mDocument.CreditHalfLife != creditDuration.Duration  ||  mBalanceClicked) {
                    ((LBForm) this.Owner).IsModified = true;
                    }
                // Written on every OK, even when the duration is unchanged.
                mDocument.CreditHalfLife = creditDuration.Duration;
                if (mBalanceClicked) {
                    mDocument.RebalanceWeight = (double) balanceBar.Value / 100.0 ;
                    }
                }
            }
        }
}
