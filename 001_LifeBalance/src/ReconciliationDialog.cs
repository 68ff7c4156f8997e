/*
 * Shows a dialog for a sync conflict: each context in ContextIDs appears as a radio button, and
 * after the dialog closes SelectedID holds the ID of the checked one. Document, ObjectName,
 * ObjectType and ContextIDs must be set before the dialog is shown, because the Load handler reads
 * them to size the window and build the buttons. The Closed handler reads the choice and removes
 * the buttons, so the same dialog can be shown again with new IDs.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using RenreVo;

namespace Life_Balance {
	/// <summary>
	/// The dialog to use when reconciling events during sync.
	/// </summary>
	public class ReconciliationDialog : System.Windows.Forms.Form
	{
		private LifeBalanceDocument mDocument;
		private string mObjectName;
		private string mObjectType;
		private ArrayList mContextIDs;
		private int mPreferredWidth, mPreferredHeight;
		/// <summary>
		/// Zero until a dialog closes with a button checked; otherwise it keeps the last choice.
		/// </summary>
		private ulong mSelectedID;
		
		private ArrayList mRadioButtons = new ArrayList(2);
		private System.Windows.Forms.Button cancelBtn;
		private System.Windows.Forms.Button okBtn;
		private AutosizeTextBox autosizeTextBox;
		private System.ComponentModel.Container components = null;

		public ReconciliationDialog()
		{
			InitializeComponent();
			mPreferredWidth = this.Width; // since we're not using AutoScaling
			mPreferredHeight = this.Height;
		}		

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.cancelBtn = new System.Windows.Forms.Button();
			this.okBtn = new System.Windows.Forms.Button();
			this.autosizeTextBox = new Life_Balance.AutosizeTextBox();
			this.SuspendLayout();
			// 
			// cancelBtn
			// 
			this.cancelBtn.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Location = new System.Drawing.Point(152, 60);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.TabIndex = 1;
			this.cancelBtn.Text = "Cancel";
			// 
			// okBtn
			// 
			this.okBtn.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okBtn.Location = new System.Drawing.Point(48, 60);
			this.okBtn.Name = "okBtn";
			this.okBtn.TabIndex = 0;
			this.okBtn.Text = "OK";
			// 
			// autosizeTextBox
			// 
			this.autosizeTextBox.BackColor = System.Drawing.SystemColors.Control;
			this.autosizeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.autosizeTextBox.Location = new System.Drawing.Point(8, 8);
			this.autosizeTextBox.Name = "autosizeTextBox";
			this.autosizeTextBox.ReadOnly = true;
			this.autosizeTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.autosizeTextBox.Size = new System.Drawing.Size(272, 13);
			this.autosizeTextBox.TabIndex = 2;
			this.autosizeTextBox.Text = "";
			// 
			// ReconciliationDialog
			// 
			this.AcceptButton = this.okBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelBtn;
			this.ClientSize = new System.Drawing.Size(290, 94);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.okBtn,
																		  this.cancelBtn,
																		  this.autosizeTextBox});
			this.Font = new System.Drawing.Font("Tahoma", 8F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ReconciliationDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Reconcile";
			this.Load += new System.EventHandler(this.ReconciliationDialog_Load);
			this.Closed += new System.EventHandler(this.ReconciliationDialog_Closed);
			this.ResumeLayout(false);
		}
		#endregion
		
		public LifeBalanceDocument Document {
			set { mDocument = value; }
		}
		
		
		public string ObjectName {
			set { mObjectName = value; }
		}

		public string ObjectType {
			set { mObjectType = value; }
		}

		public ArrayList ContextIDs {
			set { mContextIDs = value; }
		}

		private void ReconciliationDialog_Load(object sender, EventArgs e)
		{
			SizeF sizeF;
			Graphics graf = CreateGraphics();
			Size size = ClientSize;
			
			// compute "preferred" size
			int prefWidth = 0;
			string contextName;
			// The local document is shown as "Windows file " plus its file name; other contexts
			// use the document's remote description.
			foreach (ulong id in mContextIDs) {
				if (id == mDocument.ContextID) {
					contextName = StrUtils.Localized("Windows file ", "") + Path.GetFileName(mDocument.Filename);
				} else {
					contextName = mDocument.GetRemoteDescription(id);
				}
				// Text is measured wrapped at half the working area width, with the icon width
				// added for the button's circle; the dialog never gets narrower than its designer
				// width.
				sizeF = graf.MeasureString(contextName, Font, SystemInformation.WorkingArea.Width / 2);
				prefWidth = (int) Math.Max(prefWidth, sizeF.Width + 1 + SystemInformation.IconSize.Width);
			}
			size.Width = Math.Max(prefWidth, mPreferredWidth);
			autosizeTextBox.Width = size.Width - 2 * autosizeTextBox.Left;
			autosizeTextBox.Text = String.Format(StrUtils.Localized("There was a conflict when syncing {0} “{1}”. To reconcile this, select which context should win. This action cannot be undone. ", ""), mObjectType, mObjectName);
			
			int top = autosizeTextBox.Bottom + 8;
			RadioButton radio;
			bool checkedOne = false;
			foreach (ulong id in mContextIDs) {
				radio = new RadioButton();
				// The first button is checked so a choice always exists; its Tag carries the
				// context ID that is read back on close.
				if (!checkedOne) {
					checkedOne = radio.Checked = true;
				}
				radio.Tag = id;
				if (id == mDocument.ContextID) {
					radio.Text = StrUtils.Localized("Windows file ", "") + Path.GetFileName(mDocument.Filename);
				} else {
					radio.Text = mDocument.GetRemoteDescription(id);
				}
				sizeF = graf.MeasureString(radio.Text, Font, Width);
				radio.Left = 12;
				radio.Top = top;
				radio.Width = (int) sizeF.Width + 1 + SystemInformation.IconSize.Width;
				radio.Height = (int) Math.Max(sizeF.Height + 1, SystemInformation.SmallIconSize.Height);
				top = radio.Bottom + 4;
				Controls.Add(radio);
				mRadioButtons.Add(radio);
			}
			
			// Height grows to fit all buttons plus the OK row, but never drops below the designer
			// height.
			int minHeight = top + okBtn.Height + 16;
			size.Height = Math.Max(minHeight, mPreferredHeight);
			ClientSize = size;
			
			// The buttons are placed after ClientSize changes: 8 pixels above the bottom and 16
			// pixels apart around the centre.
			okBtn.Top = cancelBtn.Top = ClientSize.Height - okBtn.Height - 8;
			okBtn.Left = Width / 2 - 8 - okBtn.Width;
			cancelBtn.Left = Width / 2 + 8;
			graf.Dispose();
		}

		private void ReconciliationDialog_Closed(object sender, EventArgs e)
		{
			foreach (RadioButton button in mRadioButtons) {
				if (button.Checked) {
					// Only one radio button in the group can be checked, so this assignment picks
					// up that button's ID.
					mSelectedID = (ulong) button.Tag;
				}
				// Removing and clearing the buttons lets the next Load build a fresh set instead
				// of adding to the old ones.
				Controls.Remove(button);
				button.Dispose();
			}
			mRadioButtons.Clear();
		}

		public ulong SelectedID {
			get { return mSelectedID; }
		}
	}
}
