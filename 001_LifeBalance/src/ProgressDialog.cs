/*
 * Shows a step-by-step progress window on a dedicated thread with its own message loop, while the
 * working thread drives it. Start launches that thread and waits for the Shown event. After that,
 * Step and Stop reach the window only through Invoke. The first Step after Steps is set only shows
 * its message, and each later Step also advances the bar by one.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Life_Balance
{
	public class ProgressDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label label1;
		private bool firstStep = true;
		private volatile bool stopping = false;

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
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressDialog));
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(12, 40);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(331, 23);
			this.progressBar1.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(9, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(128, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Installing Palm Software...";
			// 
			// ProgressDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(355, 76);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.progressBar1);
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressDialog";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Installing Palm Software...";
			this.Shown += new System.EventHandler(this.ProgressDialog_Shown);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProgressDialog_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public ProgressDialog()
		{
			InitializeComponent();
			
			stepDelegate = new StepDelegate(StepInternal);
			closeFormDelegate = new CloseFormDelegate(Close);
		}

		/// <summary>
		/// Gets or sets the number of steps in the progress bar.
		/// </summary>
		public int Steps
		{
			get
			{
				return progressBar1.Maximum;
			}
			set
			{
				progressBar1.Value = progressBar1.Minimum;
				progressBar1.Maximum = value;
				// Resets so the next step only updates the label. For example, Steps = 3 takes
				// four Step calls to fill the bar: one call shows text, then three increments
				// reach the maximum.
				firstStep = true;
			}
		}

		private void StartInternal()
		{
			Application.Run(this);
		}

		/// <summary>
		/// Shows the progress bar.
		/// This will start a new thread to handle the window, before returning to the caller.
		/// </summary>
		public void Start()
		{
			System.Threading.Thread starter = new System.Threading.Thread(new System.Threading.ThreadStart(StartInternal));
			starter.Name = "Progress dialog";
			starter.Start();
			// Waits until ProgressDialog_Shown sets the event, so the window exists before Step or
			// Stop call Invoke on it.
			dialogReady.WaitOne();
		}

		private void StepInternal(string message)
		{
			label1.Text = message;
			if (firstStep)
			{
				firstStep = false;
			}
			else
			{
				progressBar1.Value++;
			}
			Refresh();
		}

		public void Step(string message)
		{
			// Invoke runs StepInternal on the dialog's thread and waits for it to finish.
			Invoke(stepDelegate, new object[] { message });
		}

		private System.Threading.ManualResetEvent dialogReady = new System.Threading.ManualResetEvent(false);
		private void ProgressDialog_Shown(object sender, System.EventArgs e)
		{
			dialogReady.Set();
		}

		public void Stop()
		{
			stopping = true;
			Invoke(closeFormDelegate);
		}

		private void ProgressDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Every close other than the one Stop requests is cancelled and the window is only
			// hidden, so the form is not disposed.
			if (!stopping)
			{
				e.Cancel = true;
				Hide();
			}
		}

		private delegate void CloseFormDelegate();

		private delegate void StepDelegate(string myString);
		private StepDelegate stepDelegate;
		private CloseFormDelegate closeFormDelegate;
	}
}
