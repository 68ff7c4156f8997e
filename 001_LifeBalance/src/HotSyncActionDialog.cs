/*
 * A modal dialog that shows and edits one handheld user's HotSync settings. The caller sets
 * Document, User and Settings, and the Settings setter copies the stored action, encoding and
 * snapshot values into the controls. OK then calls UpdateSettings, which copies the controls back
 * into the same settings object, saves it for the user and closes the form. Encodings are held in
 * two parallel lists, the combo box items and mEncodings, which are matched by position.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace Life_Balance
{
	public class HotSyncActionDialog : System.Windows.Forms.Form
	{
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
		private System.ComponentModel.IContainer components;

		private LifeBalanceDocument mDocument;
		private System.Windows.Forms.HelpProvider lbHelpProvider;
		private Raltenex.Palm.User mUser;
		private System.Windows.Forms.Label encodingLabel;
		private System.Windows.Forms.ComboBox encodingList;
		private System.Windows.Forms.CheckBox saveSnapshotsCheckBox;
		private System.Windows.Forms.TextBox snapshotsToKeepTextBox;
		private System.Windows.Forms.Label label1;
		private RenreVo.LBHotSyncSettings mSettings;

		/// <summary>
		/// Holds one code page per combo box item, in the same order, so that
		/// encodingList.SelectedIndex can index it directly. Both lists must always grow together.
		/// </summary>
		private System.Collections.ArrayList mEncodings = new System.Collections.ArrayList();

		/// <summary>
		/// Initialize the form.
		/// </summary>
		public HotSyncActionDialog()
		{
			InitializeComponent();

			// Replaces the designer's bare file name with a full path in the executable's folder,
			// so help is found whatever the working directory is.
			lbHelpProvider.HelpNamespace = Path.GetDirectoryName(Application.ExecutablePath)
					+ @"\" + @"Life Balance Help.chm";

			// These two values pair by position with the two items the designer already put in
			// encodingList.
			mEncodings.Add(-2);
			mEncodings.Add(-1);

			// Each call may add nothing, so the list and the index of each encoding depend on what
			// the machine supports.
			AppendEncoding(RenreVo.TextEncoding.CharEncodingPalmLatin);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingPalmSJIS);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingEucJp);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingCP1251);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingISO8859_5);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingMacCyr);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingKoi8R);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingKoi8);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingMacUkraine);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingGB2312);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingHZ);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingGBK);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingPalmGB);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingBig5);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingBig5_HKSCS);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingBig5Plus);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingPalmBig5);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingEucKr);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingCP1253);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingISO8859_9);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingISO8859_8I);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingISO8859_8);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingCP1255);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingCP1255V);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingISO8859_2);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingCP1250);
			AppendEncoding(RenreVo.TextEncoding.CharEncodingMacXLat2);

			// Shows the first entry until the Settings setter picks the stored one.
			encodingList.SelectedIndex = 0;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HotSyncActionDialog));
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
			this.saveSnapshotsCheckBox = new System.Windows.Forms.CheckBox();
			this.snapshotsToKeepTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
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
			this.actionImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("actionImageList.ImageStream")));
			this.actionImageList.TransparentColor = System.Drawing.Color.Silver;
			this.actionImageList.Images.SetKeyName(0, "");
			this.actionImageList.Images.SetKeyName(1, "");
			this.actionImageList.Images.SetKeyName(2, "");
			this.actionImageList.Images.SetKeyName(3, "");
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
			this.setDefaultCheck.Size = new System.Drawing.Size(104, 24);
			this.setDefaultCheck.TabIndex = 11;
			this.setDefaultCheck.Text = "Se&t as default";
			// 
			// lbHelpProvider
			// 
			this.lbHelpProvider.HelpNamespace = "Life Balance Help.chm";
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
			// saveSnapshotsCheckBox
			// 
			this.saveSnapshotsCheckBox.AutoSize = true;
			this.saveSnapshotsCheckBox.Location = new System.Drawing.Point(19, 278);
			this.saveSnapshotsCheckBox.Name = "saveSnapshotsCheckBox";
			this.saveSnapshotsCheckBox.Size = new System.Drawing.Size(78, 17);
			this.saveSnapshotsCheckBox.TabIndex = 14;
			this.saveSnapshotsCheckBox.Text = "Save up to";
			this.saveSnapshotsCheckBox.UseVisualStyleBackColor = true;
			// 
			// snapshotsToKeepTextBox
			// 
			this.snapshotsToKeepTextBox.Location = new System.Drawing.Point(97, 278);
			this.snapshotsToKeepTextBox.Name = "snapshotsToKeepTextBox";
			this.snapshotsToKeepTextBox.Size = new System.Drawing.Size(34, 20);
			this.snapshotsToKeepTextBox.TabIndex = 15;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(136, 280);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(99, 13);
			this.label1.TabIndex = 16;
			this.label1.Text = "HotSync snapshots";
			// 
			// HotSyncActionDialog
			// 
			this.AcceptButton = this.okBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelBtn;
			this.ClientSize = new System.Drawing.Size(410, 316);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.snapshotsToKeepTextBox);
			this.Controls.Add(this.saveSnapshotsCheckBox);
			this.Controls.Add(this.encodingList);
			this.Controls.Add(this.encodingLabel);
			this.Controls.Add(this.setDefaultCheck);
			this.Controls.Add(this.helpBtn);
			this.Controls.Add(this.cancelBtn);
			this.Controls.Add(this.groupBox);
			this.Controls.Add(this.okBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.lbHelpProvider.SetHelpKeyword(this, "SectChoosingHotSyncSettings");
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
			this.PerformLayout();

		}
		#endregion

		public LifeBalanceDocument Document
		{
			set
			{
				mDocument = value;
			}
		}

		public Raltenex.Palm.User User
		{
			set
			{
				mUser = value;
				// Reads mUser.Name, so a null user throws here.
				groupBox.Text = String.Format(StrUtils.Localized("HotSync Action for {0}", ""), mUser.Name);
			}
		}

		public RenreVo.LBHotSyncSettings Settings
		{
			set
			{
				mSettings = value;

				// Any action value not listed falls to the default case and shows as a merge.
				switch(mSettings.TempAction)
				{
					case RenreVo.LBHotSyncSettings.SyncAction.SyncFiles:
					default:
						syncBtn.Checked = true;
						break;
						
					case RenreVo.LBHotSyncSettings.SyncAction.DesktopOverwrites:
						desktopOvwBtn.Checked = true;
						break;
						
					case RenreVo.LBHotSyncSettings.SyncAction.HandheldOverwrites:
						handheldOvwBtn.Checked = true;
						break;
						
					case RenreVo.LBHotSyncSettings.SyncAction.DoNothing:
						doNothingBtn.Checked = true;
						break;
				}

				// Always starts unchecked, so PermAction changes only when the user ticks the box
				// this time.
				setDefaultCheck.Checked = false;

				// If the stored code page is not in mEncodings, IndexOf gives -1 and the selection
				// is cleared; OK then keeps the stored code page.
				encodingList.SelectedIndex =
					mEncodings.IndexOf(mSettings.Encoding);

				saveSnapshotsCheckBox.Checked = mSettings.SaveSnapshots;
				snapshotsToKeepTextBox.Text = mSettings.SnapshotsToKeep.ToString();
			}
		}

		/// <summary>
		/// Document, User and Settings must all be set first. Any exception, such as a bad snapshot
		/// count or a failed Save, is caught and shown, and false is returned. Fields assigned before
		/// the failure stay changed on mSettings, but Save is not reached.
		/// </summary>
		public bool UpdateSettings()
		{
			try
			{
				mSettings.Document = mDocument.Filename;
				// Starts from a merge, so if no other button is checked the result is SyncFiles.
				mSettings.TempAction = RenreVo.LBHotSyncSettings.SyncAction.SyncFiles;
			
				if(desktopOvwBtn.Checked)
				{
					mSettings.TempAction = RenreVo.LBHotSyncSettings.SyncAction.DesktopOverwrites;
				}
				else if(handheldOvwBtn.Checked)
				{
					mSettings.TempAction = RenreVo.LBHotSyncSettings.SyncAction.HandheldOverwrites;
				}
				else if(doNothingBtn.Checked)
				{
					mSettings.TempAction = RenreVo.LBHotSyncSettings.SyncAction.DoNothing;
				}

				// Copies only the one-time action into the stored default.
				if(setDefaultCheck.Checked)
					mSettings.PermAction = mSettings.TempAction;

				if (encodingList.SelectedIndex >= 0)
					mSettings.Encoding = (int)mEncodings[encodingList.SelectedIndex];
				
				mSettings.SaveSnapshots = saveSnapshotsCheckBox.Checked;
				// Empty or non-numeric text makes int.Parse throw a FormatException, which goes to
				// the catch.
				mSettings.SnapshotsToKeep = int.Parse(snapshotsToKeepTextBox.Text);

				mSettings.Save(mUser);
				return true;
			}
			catch
			{
				MessageBox.Show(StrUtils.Localized("Unable to save HotSync settings.", ""),
					StrUtils.Localized("Unable to save HotSync settings.", ""),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		private void helpBtn_Click(object sender, System.EventArgs e)
		{
			// Opens the topic page directly, not through the keyword set on the form.
			Help.ShowHelp(this, lbHelpProvider.HelpNamespace,
				HelpNavigator.Topic, "SectChoosingHotSyncSettings.html");
		}

		private void okBtn_Click(object sender, System.EventArgs e)
		{
			// A failed save keeps the dialog open with the user's edits.
			if (UpdateSettings())
				this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Adds a code page only if it is available and its display name is not already listed.
		/// When two code pages share a name, the first one added wins.
		/// </summary>
		private void AppendEncoding(uint codePage)
		{
			if (!RenreVo.TextEncoding.IsAvailable(codePage))
				return;

			string label = RenreVo.TextEncoding.GetEncodingName(codePage);
			// FindStringExact ignores case, so names that differ only in case count as duplicates.
			if (encodingList.FindStringExact(label) == -1)
			{
				encodingList.Items.Add(label);
				mEncodings.Add((int)codePage);
			}
		}
	}
}
