/*
 * The program's start and the services its windows share. Main shows the splash screen, reopens
 * the documents that were open when the program last ended (offering to recover unsaved changes
 * from their autosave files), or opens sample data when there are none; each document opens in
 * its own window, and Main waits for each window to report whether its document opened. Every
 * window's messages are then dispatched on Main's thread until the last document window closes:
 * Mono's Windows Forms does not bear message loops on several threads at once. The user's
 * preferences are saved when the program ends.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;

using RenreVo;

namespace Life_Balance
{
	public class LifeBalanceApplication
	{
		private static LifeBalanceApplication sShared = new LifeBalanceApplication();
		private static LBUserPreferences sUserPrefs;
		private static Mutex mIsRunningMutex;
		private static int sAttemptedOpenCount;
		private static int sSuccessfulOpenCount;
		private static ConduitPipeMonitor sConduitPipeMonitor;
		private static LBIPhoneSyncServer sIPhoneSyncServer = new LBIPhoneSyncServer ();

		public static LifeBalanceApplication Shared
		{
			get { return sShared; }
		}

		public static LBUserPreferences UserPreferences
		{
			get { return sUserPrefs; }
		}

#region Entry point

		[STAThread]
		static void Main (string [] args)
		{
			ManagedWrapper.minitialize ();
			ManagedWrapper.RunUnitTests ();
			ConduitMonitor.DLLInitialize ();
			LBApplicationPrefs.CountLaunch ();
			if (sUserPrefs == null)
				sUserPrefs = new LBUserPreferences ();
			
			if (LifeBalanceVersion.IsTestBuild && DateTime.Now > LifeBalanceVersion.BetaExpirationDate) {
				MessageBox.Show (StrUtils.Localized ("This beta copy of Life Balance for Windows has expired.", ""), "Life Balance");
				return;
			}

			bool firstInstance = false;
			mIsRunningMutex = new Mutex (true,
						      "com.raltenex.life-balance.app-running-mutex."
						      + SystemInformation.UserName,
						      out firstInstance);
			// A named mutex is not shared between processes under Mono: the first program of the
			// user listens for later starts instead, and a later start finds it listening.
			if (firstInstance)
				firstInstance = ConduitMonitor.ClaimRunningInstance (SystemInformation.UserName);

			if (!firstInstance) {
				string argument = "";
				if (args.Length > 0)
					argument = args [0];
				ConduitMonitor.BroadcastOpenRunningInstance (argument, SystemInformation.UserName);
				return;
			}

			AppDomain.CurrentDomain.ProcessExit += new EventHandler(SaveUserPreferences);
			// An exception that a window's handler lets through is shown to the user, as Windows
			// Forms does; Mono would otherwise end every window.
			Application.ThreadException += delegate (object sender, ThreadExceptionEventArgs e) { new ThreadExceptionDialog (e.Exception).ShowDialog (); };
			StartIPhoneSyncServer ();

			AboutBox.Start ();

			ConduitMonitor.LifeBalanceStarted ();
			sConduitPipeMonitor = new ConduitPipeMonitor ();

			if (args.Length > 0) {
				new LBForm.LBFormOpener (args[0]);
				RunWindows ();
				return;
			}

			lock (typeof(LBForm))
			{
				sSuccessfulOpenCount = 0;
				foreach (OpenDocumentInfo info in sUserPrefs.PreviousOpenDocuments) {
					sAttemptedOpenCount = 0;
					string openName = info.DocumentPathName;
					string autoSaveName = info.AutoSavePathName;
					if (openName == "" && autoSaveName == "")
						continue;
					if (autoSaveName != "") {
						RecoverAutoSaveFile (info);
					} else
						new LBForm.LBFormOpener (openName);
					while (sAttemptedOpenCount == 0)
						Monitor.Wait(typeof(LBForm));
				}

				if (sSuccessfulOpenCount == 0)
					new LBForm.LBFormOpener ("");
			}
			RunWindows ();
		}

		/// <summary>Dispatches the messages of every window on this thread until the last document window closes.</summary>
		static void RunWindows ()
		{
			ApplicationContext windows = new ApplicationContext ();
			Application.Idle += delegate {
				if (LBForm.AllLBForms.Count == 0)
					windows.ExitThread ();
			};
			Application.Run (windows);
		}

		static void RecoverAutoSaveFile (OpenDocumentInfo docInfo)
		{
			string openName = docInfo.DocumentPathName;
			string autoSaveName = docInfo.AutoSavePathName;
			if (autoSaveName == "")
				return;
			AutoSaveDialog d = new AutoSaveDialog ();
			d.Filename = Path.GetFileName (openName);
			d.ShowDialog ();
			switch (d.DialogResult) {
			case DialogResult.Yes:
				if (openName == "")
					openName = null;
				new LBForm.LBFormOpener (autoSaveName, openName, true);
				break;

			case DialogResult.No:
				new LBForm.LBFormOpener (openName, openName, false);
				break;

			case DialogResult.Cancel:
				Shared.OpenDocumentFailed ();
				break;
			}
		}

		public void OpenDocumentSucceeded (LBForm form)
		{
			lock (typeof(LBForm)) {
				sAttemptedOpenCount++;
				sSuccessfulOpenCount++;
				Monitor.Pulse (typeof (LBForm));
			}
		}

		public void OpenDocumentFailed ()
		{
			lock (typeof(LBForm)) {
				sAttemptedOpenCount++;
				Monitor.Pulse (typeof (LBForm));
			}
		}

#endregion

		/// <summary>Closes the splash screen once the first window has loaded.</summary>
		public void CloseSplashScreen ()
		{
			AboutBox.Stop ();
		}

		/// <summary>Shows the settings of the iPhone sync server.</summary>
		public void ShowIPhoneSyncSettings ()
		{
			if (new IPhoneSyncSettingsDialog ().ShowDialog () == DialogResult.OK)
				StartIPhoneSyncServer ();
		}

		/// <summary>(Re)starts the iPhone sync server as the settings say: stopped, or listening at their port.</summary>
		private static void StartIPhoneSyncServer ()
		{
			sIPhoneSyncServer.Stop ();
			IPhoneSyncSettings settings = IPhoneSyncSettings.Read ();
			if (!settings.Enabled)
				return;
			try {
				sIPhoneSyncServer.Start (settings.Port);
			} catch (Exception e) {
				MessageBox.Show (String.Format (StrUtils.Localized ("The iPhone sync server could not listen on port {0}: {1}", ""), settings.Port, e.Message), "Life Balance");
			}
		}

		/// <summary>Keeps the list of open documents for the next start, stops the iPhone sync server, and tells the conduit the program ended.</summary>
		private static void SaveUserPreferences (object sender, EventArgs e)
		{
			sUserPrefs.Save ();
			sIPhoneSyncServer.Stop ();
			ConduitMonitor.LifeBalanceExited ();
		}
	}
}
