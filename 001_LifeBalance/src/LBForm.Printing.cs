/*
 * Drives page setup, preview and printing for the window's six views, builds the HotSync menu from
 * the organizer's user list, and passes task commands to the engine context. List views (outline,
 * to-do, accomplishments) get a page range from their own page count, while calendar views always
 * print as one page. Both paths create the view's PageSettings on first use, then call FixFPU
 * before handing the shared printDocument to the view. PrinterFixer wraps Win32 spooler and C
 * runtime calls used around printing (on Linux, Mono prints through CUPS and glibc masks the FPU
 * exception; FixPrintDocument mends Mono's landscape pages and printed text). LBFormOpener opens
 * every window on the program's one window thread, the start's; the shared form list stays
 * synchronized because the HotSync pipe's thread reads it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Threading;
using System.IO;
using System.Runtime.InteropServices;

using RenreVo;

using Raltenex.Palm;
using Raltenex.Utility;
using Raltenex.Installer;

namespace Life_Balance
{
	public partial class LBForm : System.Windows.Forms.Form, RenreVo.IStorableObject
	{
		#region UI CRUD

		#region Halves of the window
		/// <summary>
		/// Synchronized wrapper because the HotSync pipe's thread walks it while the window thread
		/// adds or removes forms.
		/// </summary>
		private static ArrayList sAllLBForms = ArrayList.Synchronized(new ArrayList());
		private static String sTTlockCheckLocked = StrUtils.Localized("Updates occur only when Update Now is clicked.", "");
		private static String sTTlockCheckUnlocked = StrUtils.Localized("Updates occur immediately whenever a Task, Place, or Event is changed.", "");
		private static int sLastWindowItemIndex = 0;
		private static String sGlobalFindText = "";
		private static bool sExiting = false;
		private static bool sExitCanceled = false;
		/// <summary>Whether the last save from the Save As dialog failed.</summary>
		private bool mSaveFailed = false;

		private static System.Threading.Mutex mIsRunningMutex = null;

		private static int sUntitledNum = 1;
		private static System.Text.StringBuilder sWindowStringBuilder = new System.Text.StringBuilder(64);
		#endregion

		#region Printing UI Hooks
		/// <summary>
		/// Prepares the shared printDocument for a list view: the list gets its own copy of the
		/// default page settings on first use, then the printable range is set to every page the
		/// list reports. Example: if CountPages returns 4, FromPage and ToPage become 1 and 4, and
		/// PrintFooter later shows "Page n/4". As in CalPrinterSetup, the list's settings become
		/// the document defaults, so each list prints with its own page setup.
		/// </summary>
		private void SetupForPrinting(WishList list)
		{
			CommonPrinterSetup();
			if (list.Settings == null)
			{
				list.Settings = (PageSettings)printDocument.DefaultPageSettings.Clone(); 
			}						
			printDocument.DefaultPageSettings = list.Settings;
			PrinterFixer.FixPrintDocument(printDocument);
			printDocument.PrinterSettings.MinimumPage = 1;
			// CountPages measures against printDocument, so it has to run after
			// CommonPrinterSetup.
			printDocument.PrinterSettings.MaximumPage = list.CountPages(printDocument);		
			printDocument.PrinterSettings.FromPage = 1;
			printDocument.PrinterSettings.ToPage = printDocument.PrinterSettings.MaximumPage;			
		}

		private void DoWishListPreview(WishList list)
		{		
			if (!PrinterIsInstalled())
			{
				return;
			}
			SetupForPrinting(list);
			printPreviewDialog.Document = printDocument;
			printPreviewDialog.WindowState = FormWindowState.Normal;
			printPreviewDialog.StartPosition = FormStartPosition.CenterScreen;				
			// The size is set only the first time per window, so a size the user picks later is
			// kept. Inflate with negative values shrinks the work area by 60 px on the left and
			// right and 50 px on the top and bottom, so a 1920 x 1040 work area gives an 1800 x
			// 940 dialog.
			if (!mPrintPreviewInitialized)
			{
				printPreviewDialog.Size = Rectangle.Inflate(SystemInformation.WorkingArea, -60, -50 ).Size;
				mPrintPreviewInitialized = true;
			}
			// _controlfp is called right before the view starts drawing pages, so the mask set by
			// FixFPU is in place while drawing.
			PrinterFixer.FixFPU ();
			// Mono's preview leaves its own print controller on the document; the one the
			// document had is put back, so that a later Print goes to the printer again.
			PrintController controller = printDocument.PrintController;
			list.PrintPreview(printPreviewDialog);
			printDocument.PrintController = controller;
		}

		private void DoPrintPreview(IPrintable printable)
		{			
			if (!PrinterIsInstalled())
			{
				return;
			}
			CalPrinterSetup(printable);
			printPreviewDialog.Document = printDocument;
			printPreviewDialog.WindowState = FormWindowState.Normal;
			printPreviewDialog.StartPosition = FormStartPosition.CenterScreen;
			if (!mPrintPreviewInitialized)
			{
				printPreviewDialog.Size = Rectangle.Inflate(SystemInformation.WorkingArea, -60, -50 ).Size;
				mPrintPreviewInitialized = true;
			}
			PrinterFixer.FixFPU ();
			PrintController controller = printDocument.PrintController;
			printable.PrintPreview(printPreviewDialog);
			printDocument.PrintController = controller;
		}
	
		/// <summary>
		/// Shows the print dialog owned by the top-level window and prints only on OK. On cancel,
		/// printDocument stays configured but nothing is printed.
		/// </summary>
		private void DoPrint(IPrintable printable)
		{
			if (!PrinterIsInstalled())
			{
				return;
			}
			CalPrinterSetup(printable);
			printDialog.Document = printDocument;
			// Mono's print dialog wraps the document's print controller in a status dialog on
			// each OK; the one the document had is put back, so the wrappers don't pile up.
			PrintController controller = printDocument.PrintController;
			if (printDialog.ShowDialog(TopLevelControl) == DialogResult.OK)
			{
				PrinterFixer.FixFPU ();
				printable.Print(printDocument);
			}
			printDocument.PrintController = controller;
		}


		/// <summary>
		/// Calendar views always print one page, so the range is pinned to 1..1 and the footer
		/// reads "Page 1/1". The view's own settings become the document defaults, so margins
		/// chosen in page setup apply to that view's next preview or print.
		/// </summary>
		private void CalPrinterSetup(IPrintable printable)
		{
			CommonPrinterSetup();
			if (printable.Settings == null)
			{
				printable.Settings = (PageSettings)printDocument.DefaultPageSettings.Clone(); 
			}
			printDocument.DefaultPageSettings = printable.Settings;			
			PrinterFixer.FixPrintDocument(printDocument);
			
			printDocument.PrinterSettings.MinimumPage = 1;
			printDocument.PrinterSettings.MaximumPage = 1;		
			printDocument.PrinterSettings.FromPage = 1;
			printDocument.PrinterSettings.ToPage = 1;			
		}
	
		#region Setup item clicks
		/// <summary>
		/// The view's page settings are created from the current printer on first use, so DoSetup
		/// never gets null. The same object is later used by preview and print, so setup changes
		/// persist per view. The other five setup handlers follow the same pattern.
		/// </summary>
		private void outlineSetupItem_Click(object sender, System.EventArgs e)
		{
			if (Outline.Settings == null)
			{
				Outline.Settings = new PageSettings(printDocument.PrinterSettings);	
			}
			DoSetup(Outline.Settings);
		}

		private void todoSetupItem_Click(object sender, System.EventArgs e)
		{
			if (ToDoList.Settings == null)
			{
				ToDoList.Settings = new PageSettings(printDocument.PrinterSettings);
			}
			
			DoSetup(ToDoList.Settings);
		}

		private void accomplishmentsSetupItem_Click(object sender, System.EventArgs e)
		{
			if (Accomplishments.Settings == null)
			{
				Accomplishments.Settings = new PageSettings(printDocument.PrinterSettings);
			}
			DoSetup(Accomplishments.Settings);
		}
		
		private void monthSetupItem_Click(object sender, System.EventArgs e)
		{
			if (monthView.Settings == null)
			{
				monthView.Settings = new PageSettings(printDocument.PrinterSettings);
			}
			DoSetup(monthView.Settings);				
		}
		
		private void weekSetupItem_Click(object sender, System.EventArgs e)
		{
			if (weekView.Settings == null)
			{
				weekView.Settings = new PageSettings(printDocument.PrinterSettings);
			}
			DoSetup(weekView.Settings);								
		}
	
		private void daySetupItem_Click(object sender, System.EventArgs e)
		{
			if (dayAppointmentList.Settings == null)
			{
				dayAppointmentList.Settings = new PageSettings(printDocument.PrinterSettings);
			}
			DoSetup(dayAppointmentList.Settings);								
		}
		#endregion

		#region Preview item clicks
		/// <summary>
		/// List views go through DoWishListPreview, which computes their page count. Calendar views
		/// use DoPrintPreview, which is always one page.
		/// </summary>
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
		#endregion

		#region Print item clicks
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
		#endregion
		#endregion

		#region Printing utilities
		/// <summary>
		/// True when the print document has a printer; otherwise shows the warning to install
		/// one. Windows' print dialogs throw InvalidPrinterException without a printer, which the
		/// setup and preview code catch; Mono's report it in a box of their own and go on (the
		/// preview stays open and blank, the print dialog offers no printer), so each page setup,
		/// preview and print asks first.
		/// </summary>
		private bool PrinterIsInstalled()
		{
			if (printDocument.PrinterSettings.IsValid)
			{
				return true;
			}
			MessageBox.Show(StrUtils.Localized(kNoPrinterMessage, "Message for no installed printers"), StrUtils.Localized("Life Balance warning", ""), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}

		/// <summary>
		/// Stamps the time shown in every footer. All pages drawn until the next call show this
		/// same time.
		/// </summary>
		public static void ResetPrintTime()
		{
			sPrintTime = DateTime.Now;
		}
		/// <summary>
		/// Draws one line at the bottom of the margin area, with three strings sharing one
		/// rectangle: print time on the left, file name in the center, page number on the right.
		/// The font is two points smaller than the given one (10 pt becomes 8 pt). The strip is
		/// exactly one line of that font tall and ends at the bottom margin bound. The total in
		/// "Page n/m" is the printer's ToPage, set by SetupForPrinting or CalPrinterSetup.
		/// </summary>
		public static void PrintFooter(PrintPageEventArgs e, String filename, Int32 currentPage, Font font)
		{
			// A copy: under Mono, GenericDefault is the one format every DrawString without a
			// format uses, so setting its alignment would move all later text.
			StringFormat format = (StringFormat)StringFormat.GenericDefault.Clone();
			Font currentFont = new Font(font.FontFamily, font.SizeInPoints - 2);
			RectangleF footer = new RectangleF(e.MarginBounds.X, e.MarginBounds.Bottom - currentFont.Height, 
				e.MarginBounds.Width, currentFont.Height);							
			
			//Print date, left
			format.Alignment = StringAlignment.Near;
			e.Graphics.DrawString(sPrintTime.ToShortDateString () + " " + sPrintTime.ToShortTimeString(), currentFont, System.Drawing.Brushes.Black, footer, format);														
			
			//Print filename, center
			format.Alignment = StringAlignment.Center;
			// Only the file name is printed, without its directory.
			e.Graphics.DrawString(System.IO.Path.GetFileName(filename), currentFont, Brushes.Black, footer, format);														
			
			//Print page number, right
			format.Alignment = StringAlignment.Far;
			e.Graphics.DrawString(
				String.Format(StrUtils.Localized("Page {0}/{1}", "footer page number"), 
				currentPage, e.PageSettings.PrinterSettings.ToPage),
				currentFont, Brushes.Black, footer, format);			
			currentFont.Dispose();
		}

		/// <summary>
		/// Draws a centered bold title at the top of the margin area. Returns how many pixels the
		/// caller should skip before the body: font height plus 16 when a title was drawn, 0
		/// otherwise. The to-do title names the selected place and whether closed places are
		/// included, so placePopup must have a selection. Accomplishments get a title only when
		/// sliceLabel has text.
		/// </summary>
		public int PrintHeader(WishList list, PrintPageEventArgs e)
		{
			Font headerFont = new Font(Font, FontStyle.Bold);
			StringFormat format = (StringFormat)StringFormat.GenericDefault.Clone();
			format.Alignment = StringAlignment.Center;						
			if (list == ToDoList)
			{
				String label = 
					String.Format(StrUtils.Localized("Place: {0}, {1} closed places", "place label print format string"), 
					placePopup.SelectedItem.ToString(), 
					closedPlacesCheck.Checked ? 
					StrUtils.Localized("includes", "") :
					StrUtils.Localized("excludes", ""));				
				e.Graphics.DrawString(label,
					headerFont, Brushes.Black, e.MarginBounds, format);
				headerFont.Dispose();
				return this.Font.Height + 16;
			}
			else if (list == Accomplishments && sliceLabel.Text != "")
			{
				e.Graphics.DrawString(sliceLabel.Text,
					headerFont, Brushes.Black, e.MarginBounds, format);
				headerFont.Dispose();
				return Font.Height + 16;
			}		
			headerFont.Dispose();
			return 0;
		}

		/// <summary>
		/// Opens another planner window on the program's window thread. The file names and the
		/// unsaved flag are stored before StartNew runs, so it reads them already set.
		/// </summary>
		internal class LBFormOpener
		{
			/// <summary>
			/// A control of the thread that runs every window, the start's, where the first opener
			/// is made: Mono's Windows Forms does not bear message loops on several threads, so an
			/// opener on another thread (the sync servers') hands its window to this one.
			/// </summary>
			private static Control sWindowThread = new Control();

			static LBFormOpener()
			{
				IntPtr handle = sWindowThread.Handle;
			}

			public LBFormOpener(String filename)
			{
				this.MakeFormOpener(filename);
			}
			
			public LBFormOpener(String savedFilename, String targetFilename, Boolean unsavedChanges)
			{
				this.MakeFormOpener(savedFilename, targetFilename, unsavedChanges);
			}

			private void MakeFormOpener(String filename)
			{
				this.MakeFormOpener(filename, filename, false);
			}

			private void MakeFormOpener(String savedFilename, String targetFilename, Boolean unsavedChanges)
			{
				mSavedFilename = savedFilename;
				mTargetFilename = targetFilename;
				mUnsavedChanges = unsavedChanges;
				if (sWindowThread.InvokeRequired)
				{
					sWindowThread.BeginInvoke(new MethodInvoker(this.StartNew));
				}
				else
				{
					this.StartNew();
				}
			}
		
			/// <summary>
			/// Runs on the window thread, so the form is created there and belongs to that thread.
			/// Show returns once the form has loaded; the start's message loop runs it.
			/// </summary>
			public void StartNew()
			{
				LBForm newForm = new LBForm();
				newForm.mFilename = mSavedFilename;
				newForm.mTargetFilename = mTargetFilename;
				newForm.mUnsavedChanges = mUnsavedChanges;
				newForm.Show();
			}
			
			public String mSavedFilename;
			public String mTargetFilename;
			public Boolean mUnsavedChanges;
		}

		public class PrinterFixer
		{
			private const int _MCW_EW = 0x8001F;
			private const int _EM_INVALID = 0x10;

			[DllImport("kernel32.dll", EntryPoint = "GlobalLock")]
			private static extern IntPtr GlobalLock(IntPtr hMem);

			[DllImport("kernel32.dll", EntryPoint = "GlobalUnlock")]
			private static extern bool GlobalUnlock(IntPtr hMem);

			[DllImport("kernel32.dll", EntryPoint = "GlobalFree")]
			public static extern IntPtr GlobalFree(IntPtr hMem);

			[DllImport("kernel32.dll", EntryPoint = "GlobalSize")]
			private static extern UIntPtr GlobalSize(IntPtr hMem);

			[DllImport("winspool.Drv", EntryPoint = "OpenPrinterA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
			private static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPStr)] String szPrinter, out IntPtr hPrinter, IntPtr pd);

			[DllImport("winspool.Drv", EntryPoint = "GetPrinterA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
			private static extern bool GetPrinter(IntPtr hPrinter, int dwLevel, IntPtr pData, int dwBufSize, out int dwReturned);

			[DllImport("winspool.drv", EntryPoint = "ClosePrinter")]
			private static extern bool ClosePrinter(IntPtr hMem);

			[DllImport("msvcrt.dll", EntryPoint = "_controlfp")]
			private static extern int _controlfp(int IN_New, int IN_Mask);

			/// <summary>
			/// glibc's counterpart of _controlfp for one exception: masks the given floating-point
			/// exceptions (traps them no more) and leaves the others as they are.
			/// </summary>
			[DllImport("libm.so.6", EntryPoint = "fedisableexcept")]
			private static extern int fedisableexcept(int excepts);

			/// <summary>
			/// glibc's FE_INVALID bit (the same value on x86-64 and ARM).
			/// </summary>
			private const int FE_INVALID = 0x01;

			/// <summary>
			/// _controlfp changes only the bits named in its mask. With mask _EM_INVALID, the
			/// invalid-operation bit is taken from _MCW_EW, which has it set, so invalid
			/// floating-point operations are masked instead of raising exceptions. Rounding and
			/// precision bits are left as they are. On Linux there is no msvcrt: the C library's
			/// fedisableexcept masks the same invalid-operation exception.
			/// </summary>
			public static void FixFPU()
			{
				if (Environment.OSVersion.Platform == PlatformID.Unix)
				{
					fedisableexcept(FE_INVALID);
					return;
				}
				_controlfp(_MCW_EW, _EM_INVALID);
			}

			/// <summary>
			/// Two mends for printing under Mono, which prints through CUPS. Mono turns a
			/// landscape page wrongly: the preview draws it on an upright sheet (its page image is
			/// sized from PaperSize alone), and the area inside the margins is worked out before
			/// the page is turned, so each margin lands on the wrong side. Each landscape page is
			/// therefore handed to the views as an upright page of the turned paper, which is the
			/// same sheet with the margins Page Setup chose; the printed job keeps its landscape
			/// paper, set up from the document's settings. And its printer graphics misplace text,
			/// so pages go to the printer as pictures (PagePrintController). Mono's preview, like
			/// its print, asks for a file name whenever PrintToFile is set, and the print dialog
			/// leaves it set after a print to a file; it is cleared before each preview or print,
			/// so that only a print whose dialog ticks "Print to file" goes to a file.
			/// </summary>
			public static void FixPrintDocument(PrintDocument document)
			{
				if (Type.GetType("Mono.Runtime") == null)
				{
					return;
				}
				document.PrinterSettings.PrintToFile = false;
				// Removed first so that a document prepared many times turns each page once.
				document.QueryPageSettings -= sTurnLandscapePage;
				document.QueryPageSettings += sTurnLandscapePage;
				if (!(document.PrintController is PagePrintController))
				{
					document.PrintController = new PagePrintController();
				}
			}

			private static readonly QueryPageSettingsEventHandler sTurnLandscapePage = new QueryPageSettingsEventHandler(TurnLandscapePage);

			/// <summary>
			/// e.PageSettings is the document's settings copied for this one page, so the view's
			/// own settings are left as Page Setup made them.
			/// </summary>
			private static void TurnLandscapePage(object sender, QueryPageSettingsEventArgs e)
			{
				PageSettings page = e.PageSettings;
				if (page.Landscape)
				{
					PaperSize paper = page.PaperSize;
					page.PaperSize = new PaperSize(paper.PaperName, paper.Height, paper.Width);
					page.Landscape = false;
				}
			}

			/// <summary>
			/// Returns the port name of the named printer, or null if it cannot be opened. The
			/// first GetPrinter call passes no buffer only to learn the byte count. The second
			/// fills a PRINTER_INFO_5 structure, whose second field points to the port string that
			/// GetPrinter stores in the same buffer. That is why the string is read before the
			/// buffer is freed.
			/// </summary>
			public static String GetPortForPrinter(String szPrinterName)
			{
				IntPtr hPrinter;
				if (OpenPrinter(szPrinterName, out hPrinter, IntPtr.Zero))
				{
					int bytesNeeded = 0;
					GetPrinter(hPrinter, 5, IntPtr.Zero, 0, out bytesNeeded);
					IntPtr buffer = Marshal.AllocHGlobal(bytesNeeded);
					// Views the buffer as 32-bit words. The division rounds down, so trailing
					// bytes past the last whole word are not copied.
					int[] fields = new int[bytesNeeded / 4];
					GetPrinter(hPrinter, 5, buffer, bytesNeeded, out bytesNeeded);
					ClosePrinter(hPrinter);
					Marshal.Copy(buffer, fields, 0, bytesNeeded / 4);
					String port = Marshal.PtrToStringAnsi(new IntPtr(fields[1]));
					Marshal.FreeHGlobal(buffer);
					return port;
				}
				return null;
			}

			/// <summary>
			/// Runs only where the system default character size is one byte. Reads the printer's
			/// device-names block, which starts with four 16-bit words followed by strings; the
			/// third word is the offset of the port string. When that string is empty, a new block
			/// is built with the port name inserted there, using "LPT1:" if no port can be found.
			/// On Linux the system character size is one byte too, but there is no device-names
			/// block: Mono's PrinterSettings keeps only the CUPS queue name (GetHdevnames is not
			/// implemented there) and CUPS finds the queue's device itself when the job is
			/// handed over, so there is no empty port to mend.
			/// </summary>
			public static void FixPrinterSettings(PrinterSettings ps)
			{
				if (Marshal.SystemDefaultCharSize == 1 && Environment.OSVersion.Platform != PlatformID.Unix)
				{
					IntPtr hDevNames = ps.GetHdevnames();
					UIntPtr size = GlobalSize(hDevNames);
					IntPtr devNames = GlobalLock(hDevNames);
					int byteCount = Convert.ToInt32(size.ToUInt32());
					short[] offsets = new short[4];
					Marshal.Copy(devNames, offsets, 0, 4);
					byte[] oldBytes = new byte[byteCount];
					Marshal.Copy(devNames, oldBytes, 0, byteCount);
					// A zero byte at the port offset means the port string is empty.
					if (oldBytes[offsets[2]] == 0)
					{
						String port = GetPortForPrinter(ps.PrinterName);
						if (port == null)
						{
							port = "LPT1:";
						}
						// Example: a 60-byte block with port offset 40 and port "LPT1:" becomes 65
						// bytes. Bytes 0-39 are copied, bytes 40-44 get the port, and bytes 45-64
						// take old bytes 40-59. That run starts with the old empty string's
						// terminating zero, which now ends the port name.
						int newCount = byteCount + port.Length;
						IntPtr newDevNames = Marshal.AllocHGlobal(newCount);
						byte[] newBytes = new byte[newCount];
						int dest = 0;
						for (; dest < offsets[2]; dest++)
						{
							newBytes[dest] = oldBytes[dest];
						}
						int source = dest;
						for (int i = 0; i < port.Length; i++)
						{
							newBytes[dest++] = Convert.ToByte(port[i]);
						}
						for (; dest < newCount; dest++)
						{
							newBytes[dest] = oldBytes[source++];
						}
						Marshal.Copy(newBytes, 0, newDevNames, newCount);
						// The header is written over the start of the new block, after the byte
						// copy; its fourth word is the default-printer flag and stays as it was.
						Marshal.Copy(offsets, 0, newDevNames, 4);
						ps.SetHdevnames(newDevNames);
						Marshal.FreeHGlobal(newDevNames);
					}
					GlobalUnlock(hDevNames);
					GlobalFree(hDevNames);
				}
			}
		}
		#endregion
		#region Conduit Event Handling
		/// <summary>
		/// Window message ids, fetched once when the type is initialized and shared by every
		/// window.
		/// </summary>
		private static uint mBeginHotSyncMessage = ConduitMonitor.GetBeginHotSyncWindowMessage();
		private static uint mEndHotSyncMessage = ConduitMonitor.GetEndHotSyncWindowMessage();
		private static uint mOpenRunningInstanceMessage = ConduitMonitor.GetOpenRunningInstanceWindowMessage();

		/// <summary>
		/// Rebuilds the per-user items each time the menu opens. The first two items are fixed;
		/// each later item stands for organizer user index minus 2, the mapping
		/// HotSyncItemClickHandler reverses. Every item is hidden first, then reused or appended,
		/// so users removed since the last popup leave hidden items rather than stale visible ones.
		/// </summary>
		private void hotSyncMenu_Popup(object sender, System.EventArgs e)
		{
			int hotSyncMenuIndex;

			// First erase all the items we've ever put there
			for( hotSyncMenuIndex = 2; hotSyncMenuIndex < hotSyncMenu.MenuItems.Count; hotSyncMenuIndex++)
			{
				MenuItem menu_item = hotSyncMenu.MenuItems[hotSyncMenuIndex];
				menu_item.Checked = menu_item.RadioCheck = menu_item.Enabled = menu_item.Visible = false;
			}
		
			// Go through all the users
			for(short user_num = 0 ; user_num < User.Count ; user_num++)
			{
				// Compute the index for the user
				int menu_idx = user_num + 2;

				// Get the user object for the username
				User userObj = new User(user_num);

				// Get the hotsync settings for this user
				LBHotSyncSettings settings = new LBHotSyncSettings(userObj);
				
				// Get the menu item at the index. 
				MenuItem menu_item;
				if (hotSyncMenu.MenuItems.Count <= menu_idx)
				{
					menu_item = hotSyncMenu.MenuItems.Add(userObj.Name + "...", 
						new System.EventHandler(HotSyncItemClickHandler));				
				}
				else 
				{
					menu_item = hotSyncMenu.MenuItems[menu_idx];
					menu_item.Text = userObj.Name + "...";
					menu_item.Enabled = menu_item.Visible = true;
				}

				// Overrides the enable just above: a document with no file name cannot be chosen
				// as a HotSync target.
				menu_item.Enabled = (mDocument.Filename != null);

				// if the document path for the user is the current document
				// then we should check the menu item and set the action the user
				// set
				if (settings.Document != null && settings.Document == mDocument.Filename)
				{
					menu_item.Checked = true;
					// The radio mark means the item is linked to this document but the user's
					// temporary action is not to sync.
					menu_item.RadioCheck = (settings.TempAction == LBHotSyncSettings.SyncAction.PERFORM_NO_SYNC);
				}
			}
		}

		/// <summary>
		/// Asks for confirmation only when the user already syncs with a different file. A user
		/// with no document, or with this one, goes straight to the dialog.
		/// </summary>
		private void HotSyncItemClickHandler(object sender, System.EventArgs e)
		{
			MenuItem menu_item = (MenuItem)sender;
			// Undoes the +2 offset used when the menu was built.
			User user = new User((short)(menu_item.Index - 2));
			LBHotSyncSettings hotSyncSettings = new LBHotSyncSettings(user);

			if (hotSyncSettings.Document != null && hotSyncSettings.Document != mDocument.Filename)
			{
				// if document doesnt equal then confirm the change
				String desc = String.Format(StrUtils.Localized("CONDUIT_CONFIRM_MESSAGE", ""), 
					user.Name, 
					Path.GetFileName(hotSyncSettings.Document),
					Path.GetFileName(mDocument.Filename));

				String title = StrUtils.Localized("Change HotSync document?", "");

				DialogResult result = MessageBox.Show(desc, title, 
					MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
				if (result != DialogResult.OK) return;
			}

			// reuse the dialog box. performance is quicker this way
			if (mHotSyncDialog == null) mHotSyncDialog  = new HotSyncActionDialog();

			// set the parameters in the dialog box
			mHotSyncDialog.Document = mDocument;
			mHotSyncDialog.User = user;
			mHotSyncDialog.Settings = hotSyncSettings;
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

		private void testConduit_Click(object sender, System.EventArgs e)
		{
		}

		private void DoSelectItem(WishList.SelectDir dir)
		{
			RenreVo.Wish selected = Context.SelectedWish;
			if (selected != null)
			{
				WishList list = Outline;
				if (TabsControl.SelectedTab == ToDoTab)
				{
					list = ToDoList;
				}
				else if (TabsControl.SelectedTab == Balance)
				{
					list = Accomplishments;					
				}
				list.SelectWish(selected, dir);
			}
		}
		#endregion

		private void installPalmSoftwareMenuItem_Click(object sender, EventArgs e)
		{
			PalmInstallForm.OpenInNewThread();
		}

		/// <summary>
		/// Each task command checks its action's Can... test first, so an enabled menu item does
		/// nothing for a wish that cannot take the action. Context.Perform receives the action
		/// together with a display name.
		/// </summary>
		private void skipMenuItem_Click(object sender, EventArgs e)
		{
			if (Context.SelectedWish != null &&
				RenreVo.SkipAction.CanSkip(Context.SelectedWish))
			{
				Context.Perform (		
					"Skip", 
					new RenreVo.SkipAction(Context.SelectedWish));
			}
		}

		private void postponeMenuItem_Click(object sender, EventArgs e)
		{
			if (Context.SelectedWish != null &&
				RenreVo.PostponeAction.CanPostpone(Context.SelectedWish))
			{
				PostponeDialog dlg = new PostponeDialog();
				dlg.SelectedWish = Context.SelectedWish;
				dlg.ShowDialog(this);
			}
		}

		private void completeMenuItem_Click(object sender, EventArgs e)
		{
			if (Context.SelectedWish != null)
			{
				// The name is chosen from the current state, so it describes the change about to
				// be made.
				Context.Perform (
					Context.SelectedWish.WishIsDone ? "Mark as Not Done" : "Mark as Done", 
					new RenreVo.CheckBoxAction(Context, Context.SelectedWish));
			}
		}
		
		
		private void catchUpMenuItem_Click(object sender, EventArgs e)
		{
			if (Context.SelectedWish != null &&
				RenreVo.CatchUpAction.CanCatchUp(Context.SelectedWish))
			{
				Context.Perform (		
					"Catch Up", 
					new RenreVo.CatchUpAction(Context.SelectedWish));
			}
		}

		private void moveUpMenuItem_Click(object sender, EventArgs e)
		{
			if (Context.SelectedWish != null &&
				RenreVo.MoveTaskUpAction.CanDo(Context.SelectedWish))
			{
				Context.Perform (		
					"Move Task Up", 
					new RenreVo.MoveTaskUpAction(Context.SelectedWish));
				// Scrolls the outline whichever tab is showing, so the moved task stays in view
				// there.
				this.Outline.MakeWishVisible(Context.SelectedWish);
			}
		}

		private void moveDownMenuItem_Click(object sender, EventArgs e)
		{
			if (Context.SelectedWish != null &&
				RenreVo.MoveTaskDownAction.CanDo(Context.SelectedWish))
			{
				Context.Perform (		
					"Move Task Down", 
					new RenreVo.MoveTaskDownAction(Context.SelectedWish));
				this.Outline.MakeWishVisible(Context.SelectedWish);
			}
		}

		private void moveLeftMenuItem_Click(object sender, EventArgs e)
		{
			if (Context.SelectedWish != null &&
				RenreVo.MoveTaskLeftAction.CanDo(Context.SelectedWish))
			{
				Context.Perform (		
					"Move Task Left", 
					new RenreVo.MoveTaskLeftAction(Context.SelectedWish));
				this.Outline.MakeWishVisible(Context.SelectedWish);
			}
		}

		private void moveRightMenuItem_Click(object sender, EventArgs e)
		{
			if (Context.SelectedWish != null &&
				RenreVo.MoveTaskRightAction.CanDo(Context.SelectedWish))
			{
				Context.Perform (		
					"Move Task Right", 
					new RenreVo.MoveTaskRightAction(Context.SelectedWish));
				this.Outline.MakeWishVisible(Context.SelectedWish);
			}
		}

		public void SyncWithSQLite(String sqlPath)
		{
			// The merge changes the data directly, not as an action: the undo queue finishes what
			// is pending first and, once the file is merged, can't undo past this point, and the
			// document counts as changed. A file the merge refuses leaves both as they were.
			mDocument.ActionQueue.FinishPendingAction();
			mDocument.SyncWithSQLite(sqlPath);
			mDocument.ActionQueue.CantUndo();
		}

		public void SaveAsSQLite(String sqlPath)
		{
			mDocument.SaveAsSQLite(sqlPath);
		}

		/// <summary>
		/// Explicit interface member that forwards to the form's own ReadSlot, so code holding an
		/// IStorableObject reaches the same reader.
		/// </summary>
		bool IStorableObject.ReadSlot(DataInputStream stream, uint slotId, uint slotLength)
		{
			return this.ReadSlot(stream, slotId, slotLength);
		}

		/// <summary>
		/// A label that paints itself, so a transparent back color is accepted. Setting BackColor
		/// to Transparent without SupportsTransparentBackColor throws an exception, so the styles
		/// must be set first.
		/// </summary>
		protected class DragImage : Label
		{
			public DragImage()
			{
				this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
				this.SetStyle(ControlStyles.UserPaint, true);
				this.BackColor = Color.Transparent;
			}
		}

		public delegate void DueDateClickedHandler(object sender, System.EventArgs e);
		public delegate void NoteIconClickedHandler(object sender, System.EventArgs e);

		private enum PlacesOp
		{
			Sort,
			Edit,
			Select
		}
		#endregion
	}
}
