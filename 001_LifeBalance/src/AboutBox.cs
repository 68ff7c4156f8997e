using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Life_Balance
{
	public class AboutBox: System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.RichTextBox richTextBox1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.ComponentModel.Container components;

		public AboutBox()
		{
			InitializeComponent();

			System.Reflection.Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
			System.Object[] attributes = thisExe.GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), false);
			this.richTextBox1.Text =
				Application.ProductName + "\nVersion " + RenreVo.LifeBalanceVersion.VersionString + "\n" +
				((System.Reflection.AssemblyCopyrightAttribute)(attributes[0])).Copyright;
		}

		public static void Start()
		{
			mStartupBox = new AboutBox();
			try
			{
				mStartupBox.StartPosition = FormStartPosition.CenterScreen;
				mStartupBox.Text = "Life Balance is Starting...";
				// Shown on the start's thread, which runs every window, and drawn at once, before
				// the first window loads: Mono maps and draws the box's controls only through the
				// messages handled here. The first window's load calls Stop.
				mStartupBox.Show();
				mStartupBox.Refresh();
				Application.DoEvents();
			}
			catch (System.Threading.ThreadAbortException)
			{
				mStartupBox.Close();
			}
		}

		public static void Stop()
		{
			if (mStartupBox != null)
			{
				mStartupBox.Invoke(new CloseFormDelegate(mStartupBox.Close));
				mStartupBox = null;
			}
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
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutBox));
			this.OKButton = new System.Windows.Forms.Button();
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// OKButton
			// 
			this.OKButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.OKButton.Location = new System.Drawing.Point(139, 152);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new System.Drawing.Size(72, 24);
			this.OKButton.TabIndex = 0;
			this.OKButton.Text = "OK";
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// richTextBox1
			// 
			this.richTextBox1.BackColor = System.Drawing.SystemColors.ControlLight;
			this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.richTextBox1.DetectUrls = false;
			this.richTextBox1.Location = new System.Drawing.Point(142, 7);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.ReadOnly = true;
			this.richTextBox1.Size = new System.Drawing.Size(200, 128);
			this.richTextBox1.TabIndex = 1;
			this.richTextBox1.Text = "Life Balance\nVersion 3.1\nCopyright (c) 2002, Example Software, Inc.";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(7, 7);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(128, 131);
			this.pictureBox1.TabIndex = 2;
			this.pictureBox1.TabStop = false;
			// 
			// AboutBox
			// 
			this.AcceptButton = this.OKButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.ControlLight;
			this.CancelButton = this.OKButton;
			this.ControlBox = false;
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.richTextBox1);
			this.Controls.Add(this.OKButton);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About Life Balance";
			// Set once the box has its title: Mono sizes a box without a control box for a title bar
			// only when it has a title, and keeps that size when the title comes later.
			this.ClientSize = new System.Drawing.Size(350, 183);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AboutBox_FormClosed);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void OKButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private delegate void CloseFormDelegate();

		private static AboutBox mStartupBox;

		private void AboutBox_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
			// Clears the static reference when the box closes, so a later Stop does nothing.
			mStartupBox = null;
		}
	}
}
