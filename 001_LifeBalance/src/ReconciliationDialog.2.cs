/*
 * Shows a sync-conflict message with one radio button per context ID and reports which one the
 * user picked. Document, ObjectName, ObjectType and ContextIDs must all be set before showing,
 * because Load reads them to build the buttons and size the form. The width comes from the widest
 * description and the height from the stack of buttons. Closed records the checked button's ID in
 * SelectedID and removes the buttons, so the form can be loaded again without duplicates.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace Life_Balance {
	/// <summary>
	/// Dialog that lets the user reconcile two conflicting records.
	/// </summary>
	public class ReconciliationDialog : System.Windows.Forms.Form {

		private System.Windows.Forms.Button cancelBtn;
		private System.Windows.Forms.Button okBtn;
		private AutosizeTextBox autosizeTextBox;
		
		private LifeBalanceDocument mDocument;
		private string mObjectName;
		private string mObjectType;
		
		// Array of UInt64.
		private ArrayList mContextIDs;	
		
		/// <summary>
		/// Stays 0 until Closed finds a checked button, which never happens when ContextIDs is
		/// empty.
		/// </summary>
		private ulong mSelectedID = 0;
		private ArrayList mRadioButtons = new ArrayList( 2 );
		
		private int mPreferredWidth;
		private int mPreferredHeight;

		private System.ComponentModel.Container components = null;

		public ReconciliationDialog() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// Save the default size so that some space remains after resizing.
			mPreferredWidth = Width;
			mPreferredHeight = Height;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if( components != null ) {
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
			this.cancelBtn = new System.Windows.Forms.Button();
			this.okBtn = new System.Windows.Forms.Button();
			this.autosizeTextBox = new AutosizeTextBox();
			this.SuspendLayout();
			// 
			// cancelBtn
			// 
			this.cancelBtn.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Location = new System.Drawing.Point( 152, 60 );
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.TabIndex = 1;
			this.cancelBtn.Text = "Cancel";
			// 
			// okBtn
			// 
			this.okBtn.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okBtn.Location = new System.Drawing.Point( 48, 60 );
			this.okBtn.Name = "okBtn";
			this.okBtn.TabIndex = 0;
			this.okBtn.Text = "OK";
			// 
			// autosizeTextBox
			// 
			this.autosizeTextBox.BackColor = System.Drawing.SystemColors.Control;
			this.autosizeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.autosizeTextBox.Location = new System.Drawing.Point( 8, 8 );
			this.autosizeTextBox.Name = "autosizeTextBox";
			this.autosizeTextBox.ReadOnly = true;
			this.autosizeTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.autosizeTextBox.Size = new System.Drawing.Size( 272, 13 );
			this.autosizeTextBox.TabIndex = 2;
			this.autosizeTextBox.Text = "";
			// 
			// ReconciliationDialog
			// 
			this.AcceptButton = this.okBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size( 5, 13 );
			this.CancelButton = this.cancelBtn;
			this.ClientSize = new System.Drawing.Size( 290, 94 );
			this.Controls.AddRange( new System.Windows.Forms.Control[] {
                                                                           this.okBtn,
                                                                           this.cancelBtn,
                                                                           this.autosizeTextBox} );
			this.Font = new System.Drawing.Font( "Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (System.Byte)( 0 ) ) );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ReconciliationDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Reconcile";
			this.Load += new System.EventHandler( this.ReconciliationDialog_Load );
			this.Closed += new System.EventHandler( this.ReconciliationDialog_Closed );
			this.ResumeLayout( false );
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

		private void ReconciliationDialog_Load(object sender, System.EventArgs e) {
			// Set up some metrics for measuring text.
			SizeF size;
			Graphics g = CreateGraphics();
	
			// Stretch horizontally to fit the radio button names.
			Size clientSize = ClientSize;
			int minWidth = 0;
			// Each element must be a boxed ulong, or the foreach cast throws.
			foreach( ulong contextID in mContextIDs ) {
				string description;
				
				if( contextID == mDocument.ContextID ) {
					description = StrUtils.Localized("Windows file ", "") + Path.GetFileName( mDocument.Filename );
				} else {
					description = mDocument.GetRemoteDescription( contextID );
				}
	
				// Text wider than half the working area is measured as wrapped. The extra pixel
				// and the icon width leave room for the radio circle, so 150 px of text with 32 px
				// icons needs 183.
				SizeF s = g.MeasureString( description, Font, SystemInformation.WorkingArea.Width / 2 );
				minWidth = (int) Math.Max( (float) minWidth, s.Width + 1 + SystemInformation.IconSize.Width );
			}
			// The form is never narrower than the width saved in the constructor.
			clientSize.Width = Math.Max( minWidth, mPreferredWidth );
			autosizeTextBox.Width = clientSize.Width - 16;

			// Fill the textbox with a message
			autosizeTextBox.Text = string.Format( StrUtils.Localized("There was a conflict when syncing {0} “{1}”. To reconcile this, select which context should win. This action cannot be undone. ", ""), mObjectType, mObjectName );

			// Create a vertical stack of radio buttons.
			int nextTop = autosizeTextBox.Bottom + 8;
			bool anyChecked = false;
			foreach( ulong contextID in mContextIDs ) {
				// Set up the radio button.
				RadioButton radioButton = new RadioButton();
				
				if( !anyChecked ) {
					// The first button starts checked, so OK always has a choice to report.
					anyChecked = radioButton.Checked = true;
				}
				radioButton.Tag = contextID;

				if( contextID == mDocument.ContextID ) {
					radioButton.Text = StrUtils.Localized("Windows file ", "") + Path.GetFileName( mDocument.Filename );
				} else {
					radioButton.Text = mDocument.GetRemoteDescription( contextID );
				}
				
				// Let's find the height.
				size = g.MeasureString( radioButton.Text, Font, Width );
				radioButton.Left = 12;
				radioButton.Top = nextTop;
				radioButton.Width = (int) size.Width + 1 + SystemInformation.IconSize.Width;
				radioButton.Height = (int) Math.Max( (float) size.Height + 1, (float) SystemInformation.SmallIconSize.Height );
				nextTop = radioButton.Bottom + 4;
				
				// Add it to the controls and the radioButton list.
				Controls.Add( radioButton );
				mRadioButtons.Add( radioButton );
			}
			nextTop = nextTop + okBtn.Height + 16;
			// Stretch vertically to fit everything.
			clientSize.Height = Math.Max( nextTop, mPreferredHeight );
			ClientSize = clientSize;
			
			// Center the buttons.
			okBtn.Top = cancelBtn.Top = ClientSize.Height - okBtn.Height - 8;
			// Places the buttons 8 pixels on either side of the centre. A 296-pixel form with
			// 75-pixel buttons puts OK at 65 and Cancel at 156.
			okBtn.Left = Width / 2 - 8 - okBtn.Width;
			cancelBtn.Left = Width / 2 + 8;
			
			g.Dispose();
		}

		private void ReconciliationDialog_Closed(object sender, System.EventArgs e) {
			// Read the selected radio button to see which context it represents; then clean this temporary array up.
			foreach( RadioButton radioButton in mRadioButtons ) {
				if( radioButton.Checked ) {
					mSelectedID = (ulong) radioButton.Tag;
				}
				// Removing the buttons here keeps a later Load from stacking a second set under
				// the first.
				Controls.Remove( radioButton );
			}
			mRadioButtons.Clear();
		}

		/// <summary>
		/// Closed fills this whether the dialog ended with OK or Cancel, so callers must check
		/// DialogResult before using it.
		/// </summary>
		public ulong SelectedID {
			get { return mSelectedID; }
		}

	}
}
