/*
 * The Palm software installer (HotSync > Install Palm Software...): the user picks a HotSync user
 * and the handheld files to install (programs and databases: .prc, .pdb, .pqa), and Install copies
 * them into that user's install folder, where HotSync takes them to the handheld at the user's
 * next HotSync. The users and their folders are those of Raltenex.Palm.User (the HotSync stand-in
 * folder here, see stubs/). Like the main windows, the form is shown modelessly on the program's
 * window thread, so it does not block the window that opened it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using Life_Balance;
using Raltenex.Palm;

namespace Raltenex.Installer
{
	public class PalmInstallForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label userLabel;
		private System.Windows.Forms.ComboBox userList;
		private System.Windows.Forms.Label filesLabel;
		private System.Windows.Forms.ListBox fileList;
		private System.Windows.Forms.Button addBtn;
		private System.Windows.Forms.Button removeBtn;
		private System.Windows.Forms.Label statusLabel;
		private System.Windows.Forms.Button installBtn;
		private System.Windows.Forms.Button closeBtn;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PalmInstallForm()
		{
			InitializeComponent();

			// The users in HotSync's order; a User shows as its name.
			for (short index = 0; index < User.Count; index++)
				userList.Items.Add(new User(index));
			if (userList.Items.Count > 0)
				userList.SelectedIndex = 0;
			UpdateButtons();
		}

		/// <summary>
		/// Opens the form and returns at once. Its messages are dispatched on the program's window
		/// thread, the caller's, with every window's: Mono's Windows Forms bears no second thread.
		/// </summary>
		public static void OpenInNewThread()
		{
			new PalmInstallForm().Show();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.userLabel = new System.Windows.Forms.Label();
			this.userList = new System.Windows.Forms.ComboBox();
			this.filesLabel = new System.Windows.Forms.Label();
			this.fileList = new System.Windows.Forms.ListBox();
			this.addBtn = new System.Windows.Forms.Button();
			this.removeBtn = new System.Windows.Forms.Button();
			this.statusLabel = new System.Windows.Forms.Label();
			this.installBtn = new System.Windows.Forms.Button();
			this.closeBtn = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// userLabel
			// 
			this.userLabel.Location = new System.Drawing.Point(8, 11);
			this.userLabel.Name = "userLabel";
			this.userLabel.Size = new System.Drawing.Size(64, 16);
			this.userLabel.TabIndex = 0;
			this.userLabel.Text = StrUtils.Localized("User:", "");
			// 
			// userList
			// 
			this.userList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.userList.Location = new System.Drawing.Point(72, 8);
			this.userList.Name = "userList";
			this.userList.Size = new System.Drawing.Size(240, 21);
			this.userList.TabIndex = 1;
			// 
			// filesLabel
			// 
			this.filesLabel.Location = new System.Drawing.Point(8, 40);
			this.filesLabel.Name = "filesLabel";
			this.filesLabel.Size = new System.Drawing.Size(304, 16);
			this.filesLabel.TabIndex = 2;
			this.filesLabel.Text = StrUtils.Localized("Files to install on the handheld:", "");
			// 
			// fileList
			// 
			this.fileList.Location = new System.Drawing.Point(8, 58);
			this.fileList.Name = "fileList";
			this.fileList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.fileList.Size = new System.Drawing.Size(304, 108);
			this.fileList.TabIndex = 3;
			this.fileList.SelectedIndexChanged += new System.EventHandler(this.fileList_SelectedIndexChanged);
			// 
			// addBtn
			// 
			this.addBtn.Location = new System.Drawing.Point(320, 58);
			this.addBtn.Name = "addBtn";
			this.addBtn.TabIndex = 4;
			this.addBtn.Text = StrUtils.Localized("Add...", "");
			this.addBtn.Click += new System.EventHandler(this.addBtn_Click);
			// 
			// removeBtn
			// 
			this.removeBtn.Location = new System.Drawing.Point(320, 88);
			this.removeBtn.Name = "removeBtn";
			this.removeBtn.TabIndex = 5;
			this.removeBtn.Text = StrUtils.Localized("Remove", "");
			this.removeBtn.Click += new System.EventHandler(this.removeBtn_Click);
			// 
			// statusLabel
			// 
			this.statusLabel.Location = new System.Drawing.Point(8, 174);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(304, 32);
			this.statusLabel.TabIndex = 6;
			this.statusLabel.UseMnemonic = false;
			// 
			// installBtn
			// 
			this.installBtn.Location = new System.Drawing.Point(320, 174);
			this.installBtn.Name = "installBtn";
			this.installBtn.TabIndex = 7;
			this.installBtn.Text = StrUtils.Localized("Install", "");
			this.installBtn.Click += new System.EventHandler(this.installBtn_Click);
			// 
			// closeBtn
			// 
			this.closeBtn.Location = new System.Drawing.Point(320, 204);
			this.closeBtn.Name = "closeBtn";
			this.closeBtn.TabIndex = 8;
			this.closeBtn.Text = StrUtils.Localized("Close", "");
			this.closeBtn.Click += new System.EventHandler(this.closeBtn_Click);
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "Palm files (*.prc;*.pdb;*.pqa)|*.prc;*.pdb;*.pqa|All files (*.*)|*.*";
			this.openFileDialog.Multiselect = true;
			this.openFileDialog.Title = "Add Files to Install";
			// 
			// PalmInstallForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.closeBtn;
			this.ClientSize = new System.Drawing.Size(402, 236);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.closeBtn,
				this.installBtn,
				this.statusLabel,
				this.removeBtn,
				this.addBtn,
				this.fileList,
				this.filesLabel,
				this.userList,
				this.userLabel});
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PalmInstallForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = StrUtils.Localized("Install Palm Software", "");
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>Remove needs a selected file; Install needs a user and a file.</summary>
		private void UpdateButtons()
		{
			removeBtn.Enabled = fileList.SelectedItems.Count > 0;
			installBtn.Enabled = userList.SelectedItem != null && fileList.Items.Count > 0;
		}

		private void fileList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateButtons();
		}

		/// <summary>Adds the files picked in the open dialog, each once.</summary>
		private void addBtn_Click(object sender, System.EventArgs e)
		{
			if (openFileDialog.ShowDialog(this) != DialogResult.OK)
				return;
			foreach (string path in openFileDialog.FileNames)
			{
				if (!fileList.Items.Contains(path))
					fileList.Items.Add(path);
			}
			statusLabel.Text = "";
			UpdateButtons();
		}

		private void removeBtn_Click(object sender, System.EventArgs e)
		{
			while (fileList.SelectedItems.Count > 0)
				fileList.Items.Remove(fileList.SelectedItems[0]);
			UpdateButtons();
		}

		/// <summary>
		/// Copies the files into the chosen user's install folder, replacing files of the same
		/// name, and empties the list. A file that cannot be copied stops the install with a
		/// message; the files copied before it stay.
		/// </summary>
		private void installBtn_Click(object sender, System.EventArgs e)
		{
			User user = (User)userList.SelectedItem;
			try
			{
				string installFolder = Path.Combine(user.Folder, "install");
				Directory.CreateDirectory(installFolder);
				foreach (string path in fileList.Items)
					File.Copy(path, Path.Combine(installFolder, Path.GetFileName(path)), true);
			}
			catch (Exception error)
			{
				MessageBox.Show(this, error.Message, StrUtils.Localized("Install Palm Software", ""),
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}
			statusLabel.Text = String.Format(StrUtils.Localized("{0} file(s) will be installed at {1}'s next HotSync.", ""),
				fileList.Items.Count, user.Name);
			fileList.Items.Clear();
			UpdateButtons();
		}

		private void closeBtn_Click(object sender, System.EventArgs e)
		{
			// The form is shown modelessly, so the button closes it itself.
			Close();
		}
	}
}
