/*
 * Asks whether to delete a place and which place takes over its references. Context fills the
 * place popup, and Place excludes the deleted place and fills in the message. Delete closes the
 * dialog with OK, and SelectedPlace returns the popup's current choice.
 */
namespace Life_Balance {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using RenreVo;

	public class PlaceDeletionDialog : System.Windows.Forms.Form {
		private System.Windows.Forms.Label message;
		private Life_Balance.PlacePopup placePopup;
		private System.Windows.Forms.Button deleteButton;
		private System.Windows.Forms.Button cancelButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private Context mContext = null;
		/// <summary>
		/// Localized once per dialog. {0} receives the place passed to the Place setter.
		/// </summary>
		private string mMessage = StrUtils.Localized(
			"Delete place \"{0}\"?  All references to this place will be changed to:", 
			"Parameterized message for Delete Place dialog");

		public PlaceDeletionDialog() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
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
			this.message = new System.Windows.Forms.Label();
			this.placePopup = new Life_Balance.PlacePopup();
			this.deleteButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// message
			// 
			this.message.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.message.Location = new System.Drawing.Point(16, 8);
			this.message.Name = "message";
			this.message.Size = new System.Drawing.Size(200, 64);
			this.message.TabIndex = 0;
			// 
			// placePopup
			// 
			this.placePopup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.placePopup.Context = null;
			this.placePopup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.placePopup.IsUpdating = false;
			this.placePopup.Location = new System.Drawing.Point(8, 80);
			this.placePopup.MaxDropDownItems = 16;
			this.placePopup.Name = "placePopup";
			this.placePopup.ShowAllPlaces = false;
			this.placePopup.Size = new System.Drawing.Size(208, 21);
			this.placePopup.TabIndex = 16;
			// 
			// deleteButton
			// 
			this.deleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.deleteButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.deleteButton.Location = new System.Drawing.Point(24, 112);
			this.deleteButton.Name = "deleteButton";
			this.deleteButton.TabIndex = 17;
			this.deleteButton.Text = "Delete";
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(120, 112);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 18;
			this.cancelButton.Text = "Cancel";
			// 
			// PlaceDeletionDialog
			// 
			this.AcceptButton = this.deleteButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(226, 143);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.deleteButton);
			this.Controls.Add(this.placePopup);
			this.Controls.Add(this.message);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PlaceDeletionDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Delete Place";
			this.Load += new System.EventHandler(this.PlaceDeletionDialog_Load);
			this.ResumeLayout(false);

		}
		#endregion

		public Context Context {
			set {
				mContext = value;
				if (mContext != null) {
					// Initialize the placePopup
					placePopup.Context = mContext;
					// Starts the popup on the Anywhere place. A null context leaves the popup
					// unchanged.
					placePopup.Text = Place.Anywhere.Name;
				}
			}
		}

		public Place Place {
			set {
				// Excluding the place being deleted keeps it from being picked as its own
				// replacement.
				placePopup.ExcludedPlace = value;
				string str = String.Format(mMessage, value);
				message.Text = str;
			}
		}

		public Place SelectedPlace {
			get {
				// Gives null when nothing is selected.
				return (Place)placePopup.SelectedItem;
			}
		}

		private void PlaceDeletionDialog_Load(object sender, System.EventArgs e) {}
	}
}
