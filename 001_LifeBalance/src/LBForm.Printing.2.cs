/*
 * Runs find, autosave, page setup, print and preview, HotSync menu and item-selection commands for
 * the main window, and opens further windows on their own threads. Find stores its text in a
 * static so Find Again reuses it; autosave compares the action queue's serial number with the last
 * one saved. Each print path first runs CommonPrinterSetup, then sets a page range, then masks FPU
 * exceptions just before drawing. PrinterFixer calls kernel32, winspool and msvcrt directly to
 * read a printer's port and to patch an empty entry in the printer's device names block. Every
 * static field is shared by all LBForm windows, including those started on other threads by
 * LBFormOpener.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Runtime.InteropServices;
using System.Threading;
using RenreVo;
using ConduitMonitor;


namespace Life_Balance
{
	public partial class LBForm : System.Windows.Forms.Form, RenreVo.IStorableObject
	{
		/// <summary>
		/// Localized once when the type initializes, then shared by every window.
		/// </summary>
		private static string sTTlockCheckLocked = 
			StrUtils.Localized("Updates occur only when Update Now is clicked.", "");
		private static string sTTlockCheckUnlocked = 
			StrUtils.Localized("Updates occur immediately whenever a Task, Place, or Event is changed.", "");
		private static int sLastWindowItemIndex = 0;
		private static Thread mSplashThread = null;

		/// <summary>
		/// Window message numbers from ConduitMonitor, fetched once when the type initializes and
		/// shared by all windows.
		/// </summary>
		private static uint mBeginHotSyncMessage = ConduitMonitor.GetBeginHotSyncWindowMessage();
		private static uint mEndHotSyncMessage = ConduitMonitor.GetEndHotSyncWindowMessage();
		private static uint mOpenRunningInstanceMessage = ConduitMonitor.GetOpenRunningInstanceWindowMessage();

		private static RenreVo.LBUserPreferences sUserPrefs = null;
		/// <summary>
		/// Static, so Find Again repeats the last search made in any window, not only in this one.
		/// </summary>
		private static string sGlobalFindText = "";
		private static bool sExiting = false;
		private static bool sExitCanceled = false;
		private static Mutex mIsRunningMutex = null;
		private static int sUntitledNum = 1;
		private static int sAttemptedOpenCount = 0;
		private static int sSuccessfulOpenCount = 0;
		private static System.Text.StringBuilder sWindowStringBuilder = 
			new System.Text.StringBuilder(64);

		/// <summary>
		/// Only the list behind the selected tab is asked to show the wish; on any other tab
		/// nothing happens.
		/// </summary>
		public void MakeWishVisible(Wish wish)
		{
			if ( TabsControl.SelectedTab == OutlineTab )
			{
				this.Outline.MakeWishVisible(wish);
			}
			else if ( TabsControl.SelectedTab == ToDoTab )
			{
				ToDoList.MakeWishVisible(wish);
			}
			else if ( TabsControl.SelectedTab == Balance )
			{
				Accomplishments.MakeWishVisible(wish);
			}
		}

		private void mainPanel_Resize(object sender, System.EventArgs e)
		{
			// Updated on every resize so the field always holds the panel's latest width.
			mNormalMainWidth = mainPanel.Width;
		}

		private void topRightPanel_Resize(object sender, System.EventArgs e)
		{
			mNormalRightHeight = topRightPanel.Height;
		}

		private void findItem_Click(object sender, System.EventArgs e)
		{
			if (mFindDialog == null)
				mFindDialog = new FindDialog();
			if (mFindDialog.ShowDialog(TopLevelControl) == DialogResult.OK)
			{
				sGlobalFindText = mFindDialog.FindText;
				Find(sGlobalFindText, findItem.Text, false);
			}
		}

		/// <summary>
		/// An empty search text returns without a message, so Find Again before any search does
		/// nothing. The menu item's caption is passed to Perform as the action name. Any exception
		/// from Perform is reported as the text not being found.
		/// </summary>
		private void Find(string findText, string actionName, bool again)
		{
			if (findText == "")
				return;
			try
			{
				mDocument.Perform(actionName, 
					new FindAction(mDocument, findText, again));
			
			}
			catch
			{
				MessageBox.Show(
					this, 
					string.Format(
						StrUtils.Localized("The string \"{0}\" was not found in the Outline or in the notes field of Places or Events.", "search string not found"),
						findText),
					StrUtils.Localized("Not found", ""),
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
			}
		}

		private void findAgainItem_Click(object sender, System.EventArgs e)
		{
			Find(sGlobalFindText, findAgainItem.Text, true);
		}
		
		/// <summary>
		/// Autosaves only when the document is modified and its action serial number differs from
		/// the one last autosaved. For example, if serial 12 was saved and no action has run since,
		/// every tick skips.
		/// </summary>
		private void autoSaveTimer_Tick(object sender, System.EventArgs e)
		{
			if (IsModified && 
				mDocument.ActionQueue.CurrentSerialNumber != mLastAutoSaveSerialNumber)
			{
				// Recorded before the save, so a failed save is not retried until another action
				// changes the serial number.
				mLastAutoSaveSerialNumber = mDocument.ActionQueue.CurrentSerialNumber;
				try
				{
					string autoSavePathName;
					// An existing autosave path is reused. Otherwise a name is generated, based on
					// the document's path if it has one.
					if (mOpenDocumentInfo.AutoSavePathName == "")
					{
						if (mOpenDocumentInfo.DocumentPathName == "")
							autoSavePathName = mDocument.GenerateAutoSaveFilename();
						else
							autoSavePathName = mDocument.GenerateAutoSaveFilename(mOpenDocumentInfo.DocumentPathName);
					}
					else
						autoSavePathName = mOpenDocumentInfo.AutoSavePathName;
				
					try{
						mDocument.SaveFileSafely(autoSavePathName);
						// The preferences are written only when a new autosave path is first
						// assigned, so the path survives a restart.
						if (mOpenDocumentInfo.AutoSavePathName == "")
						{
							mOpenDocumentInfo.AutoSavePathName = autoSavePathName;
							sUserPrefs.Save();
						}
					}
					catch (Exception ex)
					{
						MessageBox.Show(string.Format(
							StrUtils.Localized("AUTOSAVE_ERROR_MESSAGE", ""), 
							ex.Message),
							StrUtils.Localized("Life Balance error", ""),
							MessageBoxButtons.OK,
							MessageBoxIcon.Error);
					}
				}
				catch (Exception ex)
				{
					// This catch handles failures from generating the file name. Save failures are
					// caught by the inner handler.
					MessageBox.Show(string.Format(StrUtils.Localized("GENERATE_FILENAME_MESSAGE", ""), 
						ex.Message),
						StrUtils.Localized("Life Balance error", ""),
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
				}
			}
		}
		
		/// <summary>
		/// Runs after a real save. Clearing the autosave path comes before the preferences save, so
		/// the stored preferences never point at the deleted autosave file.
		/// </summary>
		private void SavedDocument()
		{
			mOpenDocumentInfo.DocumentPathName = mFilename;
			DeleteAutoSaveFile();

			sUserPrefs.Save();
		}

		private void DeleteAutoSaveFile()
		{
			
			try{
				if (mOpenDocumentInfo.AutoSavePathName != "")
					File.Delete(mOpenDocumentInfo.AutoSavePathName);
			}
			catch{ } //don't care if it fails
			
			// Cleared even when the delete fails, so the next autosave generates a fresh name.
			mOpenDocumentInfo.AutoSavePathName = "";
		}

		private void updateBtn_VisibleChanged(object sender, System.EventArgs e)
		{
			// Re-evaluated each time the button's visibility changes. The button stays disabled
			// with no document or with major features off.
			updateBtn.Enabled = mDocument != null && mDocument.MajorFeaturesAreEnabled;
		}

		private void taskBtn_VisibleChanged(object sender, System.EventArgs e)
		{
			taskBtn.Enabled = mDocument != null && mDocument.MajorFeaturesAreEnabled;
		}

		private void subtaskBtn_VisibleChanged(object sender, System.EventArgs e)
		{
			subtaskBtn.Enabled = mDocument != null && mDocument.MajorFeaturesAreEnabled;
		}

		private void CommonPrinterSetup()
		{
			// Resetting the time here makes the footer show when this print or preview began.
			ResetPrintTime();
			if (printDocument.PrinterSettings != null)
				PrinterFixer.FixPrinterSettings(printDocument.PrinterSettings);
			printDocument.DocumentName = Path.GetFileName(mDocument.Filename);
		}

		/// <summary>
		/// The dialog edits the PageSettings object passed in, which is a view's own Settings.
		/// Pressing OK marks the document modified so the changed settings are saved.
		/// </summary>
		private void DoSetup(System.Drawing.Printing.PageSettings pageSettings)
		{
			CommonPrinterSetup();
			printDocument.DefaultPageSettings = pageSettings;
			pageSetupDialog.Document = printDocument;
			try
			{
				if (pageSetupDialog.ShowDialog(
					this.TopLevelControl) == DialogResult.OK)
				{
					IsModified = true;
				}
			}
			catch (System.Drawing.Printing.InvalidPrinterException)
			{
				MessageBox.Show(
					StrUtils.Localized(kNoPrinterMessage, "Message for no installed printers"),
					StrUtils.Localized("Life Balance warning", ""),
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
			}
		}

		private void DoWishListPrint(WishList list)
		{
			SetupForPrinting(list);
			printDialog.Document = printDocument;
			if (printDialog.ShowDialog(this.TopLevelControl) == DialogResult.OK)
			{
				PrinterFixer.FixFPU();
				list.Print(printDocument);
			}
		}

		private void SetupForPrinting(WishList list)
		{
			CommonPrinterSetup();
			if (list.Settings == null)
			{
				// A clone is made so later edits to the printer's defaults don't alter this list's
				// stored settings.
				list.Settings = (System.Drawing.Printing.PageSettings)printDocument.DefaultPageSettings.Clone();
			}
			// total pages unknown (but should be at least 1)
			printDocument.PrinterSettings.MinimumPage = 1;
			// The list counts its own pages. If CountPages returns 3, the print dialog offers
			// pages 1 to 3 and selects all of them by default.
			printDocument.PrinterSettings.MaximumPage = list.CountPages(printDocument);
			printDocument.PrinterSettings.FromPage = 1;
			printDocument.PrinterSettings.ToPage = printDocument.PrinterSettings.MaximumPage;
		}

		private void DoWishListPreview(WishList list)
		{
			SetupForPrinting(list);
			printPreviewDialog.Document = printDocument;
			printPreviewDialog.WindowState = FormWindowState.Normal;
			printPreviewDialog.StartPosition = FormStartPosition.CenterScreen;
			if (!mPrintPreviewInitialized)
			{
				// Only the first preview gets this size. Inflate with negative values shrinks each
				// side, so a 1280x1024 working area gives 1160x924. Later previews keep whatever
				// size the user left.
				printPreviewDialog.Size = Rectangle.Inflate(
					System.Windows.Forms.SystemInformation.WorkingArea, 
					-60, -50).Size;
				mPrintPreviewInitialized = true;
			}
			PrinterFixer.FixFPU();
			list.PrintPreview(printPreviewDialog);
		}

		private void DoPrintPreview(IPrintable printable)
		{
			CalPrinterSetup(printable);
			printPreviewDialog.Document = printDocument;
			printPreviewDialog.WindowState = FormWindowState.Normal;
			printPreviewDialog.StartPosition = FormStartPosition.CenterScreen;
			if (!mPrintPreviewInitialized)
			{
				printPreviewDialog.Size = Rectangle.Inflate(
					System.Windows.Forms.SystemInformation.WorkingArea, 
					-60, -50).Size;
				mPrintPreviewInitialized = true;
			}
			PrinterFixer.FixFPU();
			printable.PrintPreview(printPreviewDialog);
		}

		private void DoPrint(IPrintable printable)
		{
			CalPrinterSetup(printable);
			printDialog.Document = printDocument;
			if (printDialog.ShowDialog(this.TopLevelControl) == DialogResult.OK)
			{
				PrinterFixer.FixFPU();
				printable.Print(printDocument);
			}
		}

		private void CalPrinterSetup(IPrintable printable)
		{
			CommonPrinterSetup();
			if (printable.Settings == null)
			{
				printable.Settings = (System.Drawing.Printing.PageSettings)printDocument.DefaultPageSettings.Clone();
			}
			// The printable's own settings become the document defaults, so each calendar view
			// prints with its own page setup.
			printDocument.DefaultPageSettings = printable.Settings;
			// total pages unknown (but should be at least 1)
			printDocument.PrinterSettings.MinimumPage = 1;
			// total unknown
			printDocument.PrinterSettings.MaximumPage = 1;
			// don't make assumptions about these
			printDocument.PrinterSettings.FromPage = 1;
			// With the range fixed at 1 to 1, PrintFooter shows calendar pages as n/1, because it
			// uses ToPage as the total.
			printDocument.PrinterSettings.ToPage = 1;
		}

		private void outlineSetupItem_Click(object sender, System.EventArgs e)
		{
			if (Outline.Settings == null)
			{
				// Built from the current printer settings the first time this view's page setup is
				// opened.
				Outline.Settings = new System.Drawing.Printing.PageSettings(printDocument.PrinterSettings);
			}
			DoSetup(Outline.Settings);
		}

		private void todoSetupItem_Click(object sender, System.EventArgs e)
		{
			if (ToDoList.Settings == null)
			{
				ToDoList.Settings = new System.Drawing.Printing.PageSettings(printDocument.PrinterSettings);
			}
			DoSetup(ToDoList.Settings);
		}

		private void accomplishmentsSetupItem_Click(object sender, System.EventArgs e)
		{
			if (Accomplishments.Settings == null)
			{
				Accomplishments.Settings = new System.Drawing.Printing.PageSettings(printDocument.PrinterSettings);
			}
			DoSetup(Accomplishments.Settings);
		}

		private void monthSetupItem_Click(object sender, System.EventArgs e)
		{
			if (monthView.Settings == null)
			{
				monthView.Settings = new System.Drawing.Printing.PageSettings(printDocument.PrinterSettings);
			}
			DoSetup(monthView.Settings);
		}

		private void weekSetupItem_Click(object sender, System.EventArgs e)
		{
			if (weekView.Settings == null)
			{
				weekView.Settings = new System.Drawing.Printing.PageSettings(printDocument.PrinterSettings);
			}
			DoSetup(weekView.Settings);
		}

		private void daySetupItem_Click(object sender, System.EventArgs e)
		{
			if (dayAppointmentList.Settings == null)
			{
				dayAppointmentList.Settings = new System.Drawing.Printing.PageSettings(printDocument.PrinterSettings);
			}
			DoSetup(dayAppointmentList.Settings);
		}

		private void outlinePreviewItem_Click(object sender, System.EventArgs e)
		{
			DoWishListPreview(Outline);
		}

		private void toDoListPreviewItem_Click(object sender, System.EventArgs e)
		{
			DoWishListPreview(ToDoList);
		}

		private void accomplishmentsPreviewItem_Click(object sender, System.EventArgs e)
		{
			DoWishListPreview(Accomplishments);
		}

		private void monthPreviewItem_Click(object sender, System.EventArgs e)
		{
			DoPrintPreview(monthView);
		}

		private void weekPreviewItem_Click(object sender, System.EventArgs e)
		{
			DoPrintPreview(weekView);
		}

		private void dayPreviewItem_Click(object sender, System.EventArgs e)
		{
			DoPrintPreview(dayAppointmentList);
		}

		private void printOutlineItem_Click(object sender, System.EventArgs e)
		{
			DoWishListPrint(Outline);
		}

		private void printToDoListItem_Click(object sender, System.EventArgs e)
		{
			DoWishListPrint(ToDoList);
		}

		private void printAccomplishmentsItem_Click(object sender, System.EventArgs e)
		{
			DoWishListPrint(Accomplishments);
		}

		private void printMonthItem_Click(object sender, System.EventArgs e)
		{
			DoPrint(monthView);
		}

		private void printWeekItem_Click(object sender, System.EventArgs e)
		{
			DoPrint(weekView);
		}

		private void printDayItem_Click(object sender, System.EventArgs e)
		{
			DoPrint(dayAppointmentList);
		}

		public static void ResetPrintTime()
		{
			sPrintTime = DateTime.Now;
		}

		/// <summary>
		/// Draws three strings into the same rectangle, each with its own alignment: print time on
		/// the left, file name in the centre and page number on the right. The total page count is
		/// read from ToPage. The font is two points smaller than the one given, so 10pt gives 8pt.
		/// </summary>
		public static void PrintFooter(System.Drawing.Printing.PrintPageEventArgs e,
			string filename, int currentPage, Font font)
		{
			StringFormat format = StringFormat.GenericDefault;
			Font smallFont = new Font(font.FontFamily, font.SizeInPoints - 2);
			// The footer rectangle sits inside the bottom of the margin bounds, one small-font
			// line high.
			RectangleF footerRect = new RectangleF(
				e.MarginBounds.X,
				e.MarginBounds.Bottom - smallFont.Height,
				e.MarginBounds.Width,
				smallFont.Height);
		
			format.Alignment = StringAlignment.Near;
			e.Graphics.DrawString(
				sPrintTime.ToShortDateString() + " " + 
				sPrintTime.ToShortTimeString(),
				smallFont,
				Brushes.Black,
				footerRect,
				format);

			format.Alignment = StringAlignment.Center;
			e.Graphics.DrawString(
				Path.GetFileName(filename),
				smallFont,
				Brushes.Black,
				footerRect,
				format);

			format.Alignment = StringAlignment.Far;
			e.Graphics.DrawString(
				string.Format(StrUtils.Localized("Page {0}/{1}", "footer page number"), currentPage, e.PageSettings.PrinterSettings.ToPage),
				smallFont,
				Brushes.Black,
				footerRect,
				format);
			smallFont.Dispose();
			format.Dispose();
		}

		// Returns the height of the header in pixels
		public int PrintHeader(WishList list, System.Drawing.Printing.PrintPageEventArgs e)
		{
			// Draws a centred bold title at the top of the margin bounds. The Outline and other
			// lists get no header and a height of 0.
			Font boldFont = new Font(this.Font, FontStyle.Bold);
			StringFormat format = StringFormat.GenericDefault;
			format.Alignment = StringAlignment.Center;
			if (list == ToDoList)
			{
				string text = string.Format(StrUtils.Localized("Place: {0}, {1} closed places", "place label print format string"),
					placePopup.SelectedItem.ToString(),
					closedPlacesCheck.Checked ? 
						StrUtils.Localized("includes", "") : 
						StrUtils.Localized("excludes", ""));
				e.Graphics.DrawString(text, boldFont, 
					Brushes.Black,
					(System.Drawing.RectangleF)e.MarginBounds, 
					format);
				// return height in pixels of the label;
				boldFont.Dispose();
				// The returned height is the form font's height plus kCalPickerRightMargin, not
				// the height of the bold text actually drawn.
				return this.Font.Height + kCalPickerRightMargin;
			}
			else if (list == Accomplishments)
			{
				// The Accomplishments header is drawn only when the slice label has text. An empty
				// label falls through to a height of 0.
				if (sliceLabel.Text != "")
				{
					e.Graphics.DrawString(sliceLabel.Text, boldFont, 
						Brushes.Black,
						(System.Drawing.RectangleF)e.MarginBounds, 
						format);
					// return height in pixels of the label;
					boldFont.Dispose();
					return this.Font.Height + kCalPickerRightMargin;
				}
			}
			boldFont.Dispose();
			return 0;
		}

		private void hotSyncMenu_Popup(object sender, System.EventArgs e)
		{
			// Every existing item is first hidden and cleared, so items beyond the current user
			// count stay hidden rather than being removed.
			foreach (MenuItem userItem in hotSyncMenu.MenuItems)
				userItem.Checked = userItem.RadioCheck = 
					userItem.Enabled = userItem.Visible = false;
			// Item positions match Palm user indexes. HotSyncItemClickHandler depends on this,
			// because it rebuilds the user from item.Index.
			for (short userIndex = 0; userIndex < Raltenex.Palm.User.Count; userIndex++)
			{
				Raltenex.Palm.User user = new Raltenex.Palm.User(userIndex);
				LBHotSyncSettings settings = new LBHotSyncSettings(user);
				MenuItem item;
				if (hotSyncMenu.MenuItems.Count <= userIndex)
					item = hotSyncMenu.MenuItems.Add(user.Name + "...",
						new EventHandler(HotSyncItemClickHandler));
				else
				{
					item = hotSyncMenu.MenuItems[userIndex];
					item.Text = user.Name + "...";
					item.Enabled = item.Visible = true;
				}
				// This overrides the Enabled set just above: items are enabled only when the
				// document has a file name.
				item.Enabled = mDocument.Filename != null;
				if (settings.Document == mDocument.Filename)
				{
					item.Checked = true;
					// A checked item shows the radio mark when that user's temporary action is
					// Backup.
					item.RadioCheck = settings.TempAction == 
						LBHotSyncSettings.SyncAction.Backup;
				}
			}
		}

		private void HotSyncItemClickHandler(object sender, EventArgs e)
		{
			MenuItem item = (MenuItem)sender;
			Raltenex.Palm.User user = new Raltenex.Palm.User(
				(short)item.Index);
			LBHotSyncSettings settings = new LBHotSyncSettings(user);
			// A confirmation is asked only when the user already syncs a different document.
			// Cancel leaves the settings untouched.
			if (settings.Document != null && 
				settings.Document != mDocument.Filename &&
				MessageBox.Show(string.Format(
					StrUtils.Localized("CONDUIT_CONFIRM_MESSAGE", ""),
					user.Name, 
					Path.GetFileName(settings.Document), 
					Path.GetFileName(mDocument.Filename)), 
					StrUtils.Localized("Change HotSync document?", ""),
					MessageBoxButtons.OKCancel,
					MessageBoxIcon.Warning) != DialogResult.OK)
				return;
			// The dialog is created once and reused for later clicks.
			if (mHotSyncDialog == null)
				mHotSyncDialog = new HotSyncActionDialog();
			mHotSyncDialog.Document = mDocument;
			mHotSyncDialog.User = user;
			mHotSyncDialog.Settings = settings;
			mHotSyncDialog.ShowDialog();
		}

		private void selectPreviousItem_Click(object sender, System.EventArgs e)
		{
			DoSelectItem(WishList.SelectDir.Prev);
		}

		private void selectNextItem_Click(object sender, System.EventArgs e)
		{
			DoSelectItem(WishList.SelectDir.Next);
		}

		private void DoSelectItem(WishList.SelectDir dir)
		{
			Wish selWish = mDocument.SelectedWish;
			if (selWish != null)
			{
				// The Outline is the default, so any tab other than To Do or Balance moves the
				// selection in the Outline.
				WishList parentList = Outline;
				if (TabsControl.SelectedTab == ToDoTab)
					parentList = ToDoList;
				else if (TabsControl.SelectedTab == Balance)
					parentList = Accomplishments;
				parentList.SelectWish(selWish, dir);
			}
		}

		bool RenreVo.IStorableObject.ReadSlot(RenreVo.DataInputStream stream, uint slot, uint size)
		{
			// Explicit interface member that forwards to the form's own ReadSlot.
			return ReadSlot(stream, slot, size);
		}

		/// <summary>
		/// Each opener starts an STA thread that runs a new LBForm in its own message loop, so
		/// every window has its own UI thread.
		/// </summary>
		internal class LBFormOpener
		{
			public string mSavedFilename;
			public string mTargetFilename;
			public bool mUnsavedChanges;

			public LBFormOpener(string filename)
			{
				MakeFormOpener(filename);
			}

			public LBFormOpener(string savedFilename, string targetFilename, 
				bool unsavedChanges)
			{
				MakeFormOpener(savedFilename, targetFilename, unsavedChanges);
			}

			private void MakeFormOpener(string filename)
			{
				// With one file name, the saved and target names are the same and there are no
				// unsaved changes.
				MakeFormOpener(filename, filename, false);
			}

			private void MakeFormOpener(string savedFilename, string targetFilename,
				bool unsavedChanges)
			{
				// The fields are set before the thread starts, so StartNew sees them.
				mSavedFilename = savedFilename;
				mTargetFilename = targetFilename;
				mUnsavedChanges = unsavedChanges;
				Thread t = new Thread(new ThreadStart(this.StartNew));
				t.Name = targetFilename;
				// Windows Forms needs a single-threaded apartment on the thread that runs the
				// form.
				t.ApartmentState = ApartmentState.STA;
				t.Start();
			}

			public void StartNew()
			{		
				LBForm f = new LBForm();
				f.mFilename = mSavedFilename;
				f.mTargetFilename = mTargetFilename;
				f.mUnsavedChanges = mUnsavedChanges;
				Application.Run(f);
			}
		}

		/// <summary>
		/// A label that supports a transparent background and paints itself.
		/// </summary>
		protected class DragImage: System.Windows.Forms.Label
		{
			public DragImage()
			{
				SetStyle(ControlStyles.SupportsTransparentBackColor, true);
				SetStyle(ControlStyles.UserPaint, true);
				this.BackColor = Color.Transparent;
			}
		}

		public delegate void DueDateClickedHandler(object sender, System.EventArgs e);

		public delegate void NoteIconClickedHandler(object sender, System.EventArgs e);

		/// <summary>
		/// The explicit numbers keep each operation tied to a fixed integer value.
		/// </summary>
		private enum PlacesOp {Sort = 0, Edit = 1, Select = 2};

		public class PrinterFixer
		{
			[DllImport("kernel32.dll")]
			private static extern IntPtr GlobalLock(IntPtr hMem);

			[DllImport("kernel32.dll")]
			private static extern bool GlobalUnlock(IntPtr hMem);

			[DllImport("kernel32.dll")]
			public static extern IntPtr GlobalFree(IntPtr hMem);

			[DllImport("kernel32.dll")]
			private static extern UIntPtr GlobalSize(IntPtr hMem);

			[DllImport("winspool.Drv", EntryPoint="OpenPrinterA", SetLastError=true, CharSet=CharSet.Ansi, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
			private static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPStr)] string szPrinter, out IntPtr hPrinter, IntPtr pd);
			
			[DllImport("winspool.Drv", EntryPoint="GetPrinterA", SetLastError=true, CharSet=CharSet.Ansi, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
			private static extern bool GetPrinter(IntPtr hPrinter, int dwLevel, IntPtr pData, int dwBufSize, out int dwReturned);

			[DllImport("winspool.drv")]
			private static extern bool ClosePrinter(IntPtr hMem);

			const int _MCW_EW = 0x0008001f;
			const int _EM_INVALID = 0x00000010;
			[DllImport("msvcrt.dll")]
			private static extern int _controlfp(int IN_New, int IN_Mask);

			/// <summary>
			/// Tell the C runtime floating point unit to mask the "invalid" FP
			/// exceptions, because otherwise it throws this exception when printing
			/// to the XPS printer that ships with Vista.
			/// </summary>
			public static void FixFPU()
			{
				// Sets the bits in _EM_INVALID within the exception mask given by _MCW_EW.
				_controlfp(_MCW_EW, _EM_INVALID);
			}

			/// <summary>
			/// Returns null when the printer cannot be opened. Otherwise it reads PRINTER_INFO_5
			/// from GetPrinter and returns its port name.
			/// </summary>
			public static string GetPortForPrinter(string szPrinterName)
			{
				IntPtr hPrinter;
				if (OpenPrinter(szPrinterName, out hPrinter, IntPtr.Zero))
				{
					int dwPIsize = 0;
					// The first call passes no buffer and only reports the size needed. The second
					// call fills a buffer of that size.
					GetPrinter(hPrinter, 5, IntPtr.Zero, 0, out dwPIsize);

					/*allocating memory to struct PRINTER_INFO_5 - pPtr*/
					IntPtr pPtr = Marshal.AllocHGlobal(dwPIsize);
					int[] printerInfo = new int[dwPIsize / 4];

					/*Now we are taking data from the printer to pPtr*/
					GetPrinter(hPrinter, 5, pPtr, dwPIsize, out dwPIsize);
					ClosePrinter(hPrinter);

					/*Coping data in to particular memory*/
					Marshal.Copy(pPtr, printerInfo, 0, dwPIsize / 4);

					// The second 4-byte field of the copied block is treated as the address of an
					// ANSI port-name string.
					string sPort = Marshal.PtrToStringAnsi(new IntPtr(printerInfo[1]));

					Marshal.FreeHGlobal(pPtr);
					return sPort;
				}
				return null;
			}

			public static void FixPrinterSettings(System.Drawing.Printing.PrinterSettings ps)
			{
				// Runs only when the system's default character size is one byte.
				if (Marshal.SystemDefaultCharSize == 1) //Check to make sure it's Win98
				{
					IntPtr handleDevNames = ps.GetHdevnames();
					UIntPtr lngFinalsize = GlobalSize(handleDevNames);	// Return the contents size
					IntPtr ptrDevNames = GlobalLock(handleDevNames);
					int finalSize = Convert.ToInt32(lngFinalsize.ToUInt32());
				
					// The first four 16-bit values of the device names block are its header. The
					// third one is the offset tested and patched below.
					short[] deviceOffsets = new Int16[4];
					Marshal.Copy(ptrDevNames, deviceOffsets, 0, 4);
									
					byte[] newDevNames = new byte[finalSize];
					Marshal.Copy(ptrDevNames, newDevNames, 0, finalSize);
				
					// If the string at the third offset is empty, the port name is spliced in at
					// that offset. If no port can be read, "LPT1:" is used.
					if (newDevNames[deviceOffsets[2]] == 0) //"Device" string not initialized properly
					{
						string port = PrinterFixer.GetPortForPrinter(ps.PrinterName);
						if (port == null) port = "LPT1:";
					
						// The block grows by the port's length. For a 40-byte block with offset 30
						// and "LPT1:", bytes 0 to 29 are copied, bytes 30 to 34 get the port, and
						// bytes 35 to 44 get the old bytes 30 to 39.
						int newGlobalSize = finalSize + port.Length;

						IntPtr pDevNames = Marshal.AllocHGlobal(newGlobalSize);
						byte[] newDevNames2 = new byte[newGlobalSize];

						int i2 = 0;
						for(; i2 < deviceOffsets[2]; i2++)
						{
							newDevNames2[i2] = newDevNames[i2];
						}	
						int i3 = i2;

						for(int i = 0; i < port.Length; i++)
						{
							newDevNames2[i2++] = Convert.ToByte(port[i]);
						}

						for(; i2 < newGlobalSize; i2++)
						{
							newDevNames2[i2] = newDevNames[i3++];
						}	
					
						Marshal.Copy(newDevNames2, 0, pDevNames, newGlobalSize);


						// The header is written with its original offsets, so the third offset now
						// points at the inserted port text.
						Marshal.Copy(deviceOffsets, 0, pDevNames, 4);

						ps.SetHdevnames(pDevNames);
						// The temporary buffer is freed once SetHdevnames has been given it.
						Marshal.FreeHGlobal(pDevNames);
					}
					GlobalUnlock(handleDevNames);
					// The handle returned by GetHdevnames is unlocked and freed on every path
					// through this branch.
					GlobalFree(handleDevNames);
				}
			}
		}
	}
}
