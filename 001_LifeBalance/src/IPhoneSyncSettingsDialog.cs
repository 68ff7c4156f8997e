/*
 * The iPhone sync settings and their dialog (Edit > iPhone Sync Settings...): whether the program
 * serves its documents to the iPhone, and the port its sync server listens on, on 127.0.0.1. The
 * settings are kept with the user's preferences, in the file iphone-sync beside them: "on" or
 * "off" on the first line, the port on the second. Sync is off until the user turns it on.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RenreVo;

namespace Life_Balance
{
	public class IPhoneSyncSettings
	{
		public bool Enabled;
		public string Port = "8080";

		private static string PathName
		{
			get { return Path.Combine (Path.GetDirectoryName (LBUserPreferences.PathName), "iphone-sync"); }
		}

		/// <summary>The settings kept, or the defaults when none are.</summary>
		public static IPhoneSyncSettings Read ()
		{
			IPhoneSyncSettings settings = new IPhoneSyncSettings ();
			if (File.Exists (PathName)) {
				string [] lines = File.ReadAllLines (PathName);
				settings.Enabled = lines [0] == "on";
				settings.Port = lines [1];
			}
			return settings;
		}

		public void Save ()
		{
			Directory.CreateDirectory (Path.GetDirectoryName (PathName));
			File.WriteAllLines (PathName, new string [] { Enabled ? "on" : "off", Port });
		}
	}

	public class IPhoneSyncSettingsDialog : Form
	{
		private CheckBox enabledCheck = new CheckBox ();
		private TextBox portBox = new TextBox ();
		private Button okBtn = new Button ();
		private Button cancelBtn = new Button ();

		/// <summary>Shows the settings kept; OK keeps the ones shown.</summary>
		public IPhoneSyncSettingsDialog ()
		{
			IPhoneSyncSettings settings = IPhoneSyncSettings.Read ();
			Text = "iPhone Sync Settings";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size (280, 110);

			enabledCheck.Text = "&Sync with iPhone";
			enabledCheck.Location = new Point (12, 12);
			enabledCheck.Size = new Size (250, 24);
			enabledCheck.Checked = settings.Enabled;
			Label portLabel = new Label ();
			portLabel.Text = "&Port:";
			portLabel.Location = new Point (12, 46);
			portLabel.Size = new Size (50, 20);
			portBox.Location = new Point (70, 44);
			portBox.Size = new Size (80, 20);
			portBox.Text = settings.Port;

			okBtn.Text = "OK";
			okBtn.Location = new Point (112, 76);
			okBtn.DialogResult = DialogResult.OK;
			okBtn.Click += delegate {
				settings.Enabled = enabledCheck.Checked;
				settings.Port = portBox.Text.Trim ();
				settings.Save ();
			};
			cancelBtn.Text = "Cancel";
			cancelBtn.Location = new Point (196, 76);
			cancelBtn.DialogResult = DialogResult.Cancel;
			AcceptButton = okBtn;
			CancelButton = cancelBtn;
			Controls.AddRange (new Control [] { enabledCheck, portLabel, portBox, okBtn, cancelBtn });
		}
	}
}
