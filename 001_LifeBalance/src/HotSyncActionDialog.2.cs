/*
 * Shows a modal form that edits one handheld user's HotSync settings. The caller assigns Document,
 * User and Settings. The Settings setter copies the stored temporary action and encoding into the
 * controls, and OK writes the choices back and saves them for that user. The encoding combo box
 * and mEncodings are filled side by side, so a list index maps straight to a code page value.
 */
namespace Life_Balance {
	#region Using directives

	using System;
	using System.Collections;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;

	using RenreVo;

	#endregion

	public class HotSyncActionDialog : System.Windows.Forms.Form {
		#region Control Declarations

		private System.Windows.Forms.ImageList actionImageList;
		private System.Windows.Forms.Label sync0Label;
		private System.Windows.Forms.GroupBox groupBox;
		private System.Windows.Forms.Label sync1Label;
		private System.Windows.Forms.Label sync2Label;
		private System.Windows.Forms.Label sync3Label;
		private System.Windows.Forms.RadioButton syncBtn;
		private System.Windows.Forms.RadioButton desktopOvwBtn;
		private System.Windows.Forms.RadioButton handheldOvwBtn;
		private System.Windows.Forms.RadioButton doNothingBtn;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.Button cancelBtn;
		private System.Windows.Forms.Button helpBtn;
		private System.Windows.Forms.CheckBox setDefaultCheck;
		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Data Members

		private LifeBalanceDocument mDocument;
		private HelpProvider lbHelpProvider;
		private Raltenex.Palm.User mUser;
		private System.Windows.Forms.Label encodingLabel;
		private System.Windows.Forms.ComboBox encodingList;
		private LBHotSyncSettings mSettings;
		/// <summary>
		/// Holds the value for each encoding list entry at the same index. The two fixed designer
		/// entries come first, matched by -2 and -1, followed by one code page per entry that
		/// AppendEncoding adds.
		/// </summary>
		private ArrayList mEncodings = new ArrayList();

		#endregion

		#region LifeBalanceDocument property
		public LifeBalanceDocument Document {
			set {
				mDocument = value;
			}
		}
		#endregion

		#region User Property
		public Raltenex.Palm.User User {
			set {
				mUser = value;
				// The group title is rebuilt from mUser.Name on every assignment. mUser is also
				// passed to Save, so User must be set before OK is pressed.
				groupBox.Text = String.Format(StrUtils.Localized("HotSync Action for {0}", ""), mUser.Name);
			}
		}
		#endregion

		#region Settings property
		public LBHotSyncSettings Settings {
			set {
				mSettings = value;

				// An unrecognised action falls to the default branch and checks Synchronize, so
				// exactly one radio button ends up checked.
				switch (mSettings.TempAction) {
					case LBHotSyncSettings.SyncAction.synchronize:
					default: syncBtn.Checked = true; break;
					case LBHotSyncSettings.SyncAction.desktopOverwritesHandheld: desktopOvwBtn.Checked = true; break;
					case LBHotSyncSettings.SyncAction.handheldOverwritesDesktop: handheldOvwBtn.Checked = true; break;
					case LBHotSyncSettings.SyncAction.doNothing: doNothingBtn.Checked = true; break;
				}

				// The default box starts clear on every assignment, so PermAction changes only if
				// the user ticks it again.
				setDefaultCheck.Checked = false;
				// This relies on the constructor having filled mEncodings. A stored encoding that
				// is not in that list gives IndexOf -1, which leaves no entry selected.
				encodingList.SelectedIndex = mEncodings.IndexOf(mSettings.Encoding);
			}
		}
		#endregion
		
		#region Constructor/Destructor

		public HotSyncActionDialog() {
			InitializeComponent();

			// Replaces the help file name set by InitializeComponent with a path beside the
			// running executable. helpBtn_Click opens that path.
			lbHelpProvider.HelpNamespace = Path.GetDirectoryName(Application.ExecutablePath) + "\\Life Balance Help.chm";

			mEncodings.Add(-2);
			mEncodings.Add(-1);

			AppendEncoding(TextEncoding.CharEncodingPalmLatin);
			AppendEncoding(TextEncoding.CharEncodingPalmSJIS);

			AppendEncoding(TextEncoding.CharEncodingEucJp);
			AppendEncoding(TextEncoding.CharEncodingCP1251);
			AppendEncoding(TextEncoding.CharEncodingISO8859_5);
			AppendEncoding(TextEncoding.CharEncodingMacCyr);
			AppendEncoding(TextEncoding.CharEncodingKoi8R);
			AppendEncoding(TextEncoding.CharEncodingKoi8);
			AppendEncoding(TextEncoding.CharEncodingMacUkraine);

			AppendEncoding(TextEncoding.CharEncodingGB2312);
			AppendEncoding(TextEncoding.CharEncodingHZ);
			AppendEncoding(TextEncoding.CharEncodingGBK);

			AppendEncoding(TextEncoding.CharEncodingPalmGB);

			AppendEncoding(TextEncoding.CharEncodingBig5);
			AppendEncoding(TextEncoding.CharEncodingBig5_HKSCS);
			AppendEncoding(TextEncoding.CharEncodingBig5Plus);
			AppendEncoding(TextEncoding.CharEncodingPalmBig5);

			AppendEncoding(TextEncoding.CharEncodingEucKr);

			AppendEncoding(TextEncoding.CharEncodingCP1253);

			AppendEncoding(TextEncoding.CharEncodingISO8859_9);

			AppendEncoding(TextEncoding.CharEncodingISO8859_8I);
			AppendEncoding(TextEncoding.CharEncodingISO8859_8);
			AppendEncoding(TextEncoding.CharEncodingCP1255);
			AppendEncoding(TextEncoding.CharEncodingCP1255V);

			// Selects the first entry, the Palm system encoding, until a Settings assignment
			// replaces it.
			encodingList.SelectedIndex = 0;
		}

		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Initialize component
		private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(HotSyncActionDialog));
      this.sync0Label = new System.Windows.Forms.Label();
      this.actionImageList = new System.Windows.Forms.ImageList(this.components);
      this.groupBox = new System.Windows.Forms.GroupBox();
      this.doNothingBtn = new System.Windows.Forms.RadioButton();
      this.handheldOvwBtn = new System.Windows.Forms.RadioButton();
      this.desktopOvwBtn = new System.Windows.Forms.RadioButton();
      this.syncBtn = new System.Windows.Forms.RadioButton();
      this.sync3Label = new System.Windows.Forms.Label();
      this.sync2Label = new System.Windows.Forms.Label();
      this.sync1Label = new System.Windows.Forms.Label();
      this.okBtn = new System.Windows.Forms.Button();
      this.cancelBtn = new System.Windows.Forms.Button();
      this.helpBtn = new System.Windows.Forms.Button();
      this.setDefaultCheck = new System.Windows.Forms.CheckBox();
      this.lbHelpProvider = new System.Windows.Forms.HelpProvider();
      this.encodingLabel = new System.Windows.Forms.Label();
      this.encodingList = new System.Windows.Forms.ComboBox();
      this.groupBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // sync0Label
      // 
      this.sync0Label.ImageIndex = 0;
      this.sync0Label.ImageList = this.actionImageList;
      this.sync0Label.Location = new System.Drawing.Point(16, 32);
      this.sync0Label.Name = "sync0Label";
      this.sync0Label.Size = new System.Drawing.Size(48, 23);
      this.sync0Label.TabIndex = 0;
      // 
      // actionImageList
      // 
      this.actionImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth4Bit;
      this.actionImageList.ImageSize = new System.Drawing.Size(48, 24);
      this.actionImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("actionImageList.ImageStream")));
      this.actionImageList.TransparentColor = System.Drawing.Color.Silver;
      // 
      // groupBox
      // 
      this.groupBox.Controls.Add(this.doNothingBtn);
      this.groupBox.Controls.Add(this.handheldOvwBtn);
      this.groupBox.Controls.Add(this.desktopOvwBtn);
      this.groupBox.Controls.Add(this.syncBtn);
      this.groupBox.Controls.Add(this.sync3Label);
      this.groupBox.Controls.Add(this.sync2Label);
      this.groupBox.Controls.Add(this.sync1Label);
      this.groupBox.Controls.Add(this.sync0Label);
      this.groupBox.Location = new System.Drawing.Point(16, 16);
      this.groupBox.Name = "groupBox";
      this.groupBox.Size = new System.Drawing.Size(264, 208);
      this.groupBox.TabIndex = 1;
      this.groupBox.TabStop = false;
      this.groupBox.Text = "HotSync Action for";
      // 
      // doNothingBtn
      // 
      this.doNothingBtn.Location = new System.Drawing.Point(80, 168);
      this.doNothingBtn.Name = "doNothingBtn";
      this.doNothingBtn.Size = new System.Drawing.Size(176, 24);
      this.doNothingBtn.TabIndex = 7;
      this.doNothingBtn.Text = "Do &nothing";
      // 
      // handheldOvwBtn
      // 
      this.handheldOvwBtn.Location = new System.Drawing.Point(80, 120);
      this.handheldOvwBtn.Name = "handheldOvwBtn";
      this.handheldOvwBtn.Size = new System.Drawing.Size(176, 24);
      this.handheldOvwBtn.TabIndex = 6;
      this.handheldOvwBtn.Text = "H&andheld overwrites desktop";
      // 
      // desktopOvwBtn
      // 
      this.desktopOvwBtn.Location = new System.Drawing.Point(80, 72);
      this.desktopOvwBtn.Name = "desktopOvwBtn";
      this.desktopOvwBtn.Size = new System.Drawing.Size(176, 24);
      this.desktopOvwBtn.TabIndex = 5;
      this.desktopOvwBtn.Text = "&Desktop overwrites handheld";
      // 
      // syncBtn
      // 
      this.syncBtn.Location = new System.Drawing.Point(80, 32);
      this.syncBtn.Name = "syncBtn";
      this.syncBtn.Size = new System.Drawing.Size(176, 24);
      this.syncBtn.TabIndex = 4;
      this.syncBtn.Text = "&Synchronize the files";
      // 
      // sync3Label
      // 
      this.sync3Label.ImageIndex = 3;
      this.sync3Label.ImageList = this.actionImageList;
      this.sync3Label.Location = new System.Drawing.Point(16, 168);
      this.sync3Label.Name = "sync3Label";
      this.sync3Label.Size = new System.Drawing.Size(48, 23);
      this.sync3Label.TabIndex = 3;
      // 
      // sync2Label
      // 
      this.sync2Label.ImageIndex = 2;
      this.sync2Label.ImageList = this.actionImageList;
      this.sync2Label.Location = new System.Drawing.Point(16, 120);
      this.sync2Label.Name = "sync2Label";
      this.sync2Label.Size = new System.Drawing.Size(48, 23);
      this.sync2Label.TabIndex = 2;
      // 
      // sync1Label
      // 
      this.sync1Label.ImageIndex = 1;
      this.sync1Label.ImageList = this.actionImageList;
      this.sync1Label.Location = new System.Drawing.Point(16, 72);
      this.sync1Label.Name = "sync1Label";
      this.sync1Label.Size = new System.Drawing.Size(48, 23);
      this.sync1Label.TabIndex = 1;
      // 
      // okBtn
      // 
      this.okBtn.Location = new System.Drawing.Point(312, 24);
      this.okBtn.Name = "okBtn";
      this.okBtn.Size = new System.Drawing.Size(72, 23);
      this.okBtn.TabIndex = 8;
      this.okBtn.Text = "OK";
      this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
      // 
      // cancelBtn
      // 
      this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelBtn.Location = new System.Drawing.Point(312, 56);
      this.cancelBtn.Name = "cancelBtn";
      this.cancelBtn.Size = new System.Drawing.Size(72, 23);
      this.cancelBtn.TabIndex = 9;
      this.cancelBtn.Text = "Cancel";
      // 
      // helpBtn
      // 
      this.lbHelpProvider.SetHelpKeyword(this.helpBtn, "");
      this.helpBtn.Location = new System.Drawing.Point(312, 88);
      this.helpBtn.Name = "helpBtn";
      this.lbHelpProvider.SetShowHelp(this.helpBtn, true);
      this.helpBtn.Size = new System.Drawing.Size(72, 23);
      this.helpBtn.TabIndex = 10;
      this.helpBtn.Text = "&Help";
      this.helpBtn.Click += new System.EventHandler(this.helpBtn_Click);
      // 
      // setDefaultCheck
      // 
      this.setDefaultCheck.Location = new System.Drawing.Point(312, 136);
      this.setDefaultCheck.Name = "setDefaultCheck";
      this.setDefaultCheck.TabIndex = 11;
      this.setDefaultCheck.Text = "Se&t as default";
      // 
      // lbHelpProvider
      // 
      this.lbHelpProvider.HelpNamespace = "LB Windows Help.chm";
      // 
      // encodingLabel
      // 
      this.encodingLabel.Location = new System.Drawing.Point(16, 240);
      this.encodingLabel.Name = "encodingLabel";
      this.encodingLabel.Size = new System.Drawing.Size(56, 16);
      this.encodingLabel.TabIndex = 12;
      this.encodingLabel.Text = "Encoding:";
      // 
      // encodingList
      // 
      this.encodingList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.encodingList.Items.AddRange(new object[] {
                                                      "Palm system encoding",
                                                      "Windows system encoding"});
      this.encodingList.Location = new System.Drawing.Point(80, 240);
      this.encodingList.Name = "encodingList";
      this.encodingList.Size = new System.Drawing.Size(200, 21);
      this.encodingList.TabIndex = 13;
      // 
      // HotSyncActionDialog
      // 
      this.AcceptButton = this.okBtn;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.cancelBtn;
      this.ClientSize = new System.Drawing.Size(410, 278);
      this.Controls.Add(this.encodingList);
      this.Controls.Add(this.encodingLabel);
      this.Controls.Add(this.setDefaultCheck);
      this.Controls.Add(this.helpBtn);
      this.Controls.Add(this.cancelBtn);
      this.Controls.Add(this.groupBox);
      this.Controls.Add(this.okBtn);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.lbHelpProvider.SetHelpKeyword(this, "Choosing HotSync Settings");
      this.lbHelpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "HotSyncActionDialog";
      this.lbHelpProvider.SetShowHelp(this, true);
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Change HotSync Action";
      this.groupBox.ResumeLayout(false);
      this.ResumeLayout(false);

    }
		#endregion

		#region Events

		private void helpBtn_Click(object sender, EventArgs e) {
			Help.ShowHelp(this, lbHelpProvider.HelpNamespace, HelpNavigator.Topic, "Choosing HotSync Settings");
		}

		/// <summary>
		/// Saves and closes in one step. A save failure is reported inside UpdateSettings, and the
		/// dialog stays open with the user's edits.
		/// </summary>
		private void okBtn_Click(object sender, System.EventArgs e) {
			if (UpdateSettings())
				this.DialogResult = DialogResult.OK;
		}

		#endregion

		#region Methods
		public bool UpdateSettings() {
			try {
				mSettings.Document = mDocument.Filename;
				mSettings.TempAction = LBHotSyncSettings.SyncAction.synchronize;

				if (desktopOvwBtn.Checked) 
					mSettings.TempAction = LBHotSyncSettings.SyncAction.desktopOverwritesHandheld;
				else if (handheldOvwBtn.Checked)
					mSettings.TempAction = LBHotSyncSettings.SyncAction.handheldOverwritesDesktop;
				else if (doNothingBtn.Checked)
					mSettings.TempAction = LBHotSyncSettings.SyncAction.doNothing;

				// The permanent action is overwritten only when the box is ticked. Otherwise only
				// the temporary action changes.
				if (setDefaultCheck.Checked)
					mSettings.PermAction = mSettings.TempAction;

				// Reads the code page at the selected index from the parallel list; for example,
				// index 0 stores -2.
				if (encodingList.SelectedIndex >= 0)
					mSettings.Encoding = (int)mEncodings[encodingList.SelectedIndex];
				mSettings.Save(mUser);
				return true;
			}
			catch {
				// Any exception above, including one from Save, ends here with an error box.
				// Fields already written to mSettings keep their new values.
				MessageBox.Show(StrUtils.Localized("Unable to save HotSync settings.", ""), StrUtils.Localized("Unable to save HotSync settings.", ""), 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		/// <summary>
		/// Adds a code page only if TextEncoding reports it available and its display name is not
		/// yet listed. It adds to both lists together so their indexes stay aligned, and a skipped
		/// code page leaves both lists untouched.
		/// </summary>
		private void AppendEncoding(uint codePage) {
			if (!TextEncoding.IsAvailable(codePage))
				return;
			
			string name = TextEncoding.GetEncodingName(codePage);
			if (encodingList.FindStringExact(name) == -1) {
				encodingList.Items.Add(name);
				mEncodings.Add((int)codePage);
			}
		}
		#endregion
	}
}
