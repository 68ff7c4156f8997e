/*
 * Starts the program and loads one document into each form, then connects the document's events to
 * the form's views and keeps the Edit and Task menus in step with the current selection. Main sets
 * up native helpers and uses a per-user named mutex so only one instance runs. It starts a splash
 * thread, then opens either the command-line file or each previously open document one at a time.
 * It waits on a monitor until each open reports back through OpenDocumentSucceeded or
 * OpenDocumentFailed. LBForm_Load chooses a load path from mFilename, then SetDocument subscribes
 * the form's handlers and points the views at the document.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Reflection;

using RenreVo;
using Action = RenreVo.Action;
using Token = RenreVo.ExchangeParser.Token;
using Raltenex.Palm;

namespace Life_Balance
{
	public partial class LBForm : System.Windows.Forms.Form, RenreVo.IStorableObject
	{
		/// <summary>
		/// Returns the form's document; it stays null until LBForm_Load assigns one, and a failed
		/// load sets it back to null.
		/// </summary>
		public Context Context
		{
			get { return mDocument; }
		}

		/// <summary>
		/// Gives outside callers the form's Outline control as a read-only property.
		/// </summary>
		public Outline WishOutline
		{
			get { return this.Outline; }
		}

#region Entry point

		/// <summary>
		/// STAThread is required because Windows Forms and the Clipboard calls below need a
		/// single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main (string [] args)
		{
			// Native wrappers and the conduit DLL are set up before user preferences are created
			// or any window opens.
			ManagedWrapper.minitialize ();
			ManagedWrapper.RunUnitTests ();
			ConduitMonitor.DLLInitialize ();
			if (sUserPrefs == null)
				sUserPrefs = new LBUserPreferences ();
			
			// A test build past its expiration date shows a message and returns before the mutex
			// is created, so nothing else starts.
			if (LifeBalanceVersion.IsTestBuild && DateTime.Now > LifeBalanceVersion.BetaExpirationDate) {
				MessageBox.Show (StrUtils.Localized ("This beta copy of Life Balance for Windows has expired.", ""), "Life Balance");
				return;
			}

			bool firstInstance = false;
			// The mutex name ends with the Windows user name, so each user gets one instance.
			// firstInstance comes back false when another process already owns the name. The mutex
			// is kept in a static field so it stays reachable for the life of the process.
			mIsRunningMutex = new Mutex (true,
						      "com.raltenex.life-balance.app-running-mutex."
						      + SystemInformation.UserName,
						      out firstInstance);

			// A second instance passes its first argument (or an empty string) to the running
			// instance and exits without opening anything.
			if (!firstInstance) {
				string argument = "";
				if (args.Length > 0)
					argument = args [0];
				ConduitMonitor.BroadcastOpenRunningInstance (argument, SystemInformation.UserName);
				return;
			}

			// The splash box runs on its own STA thread so it can show while documents load;
			// LBForm_Load stops it once the form is set up.
			mSplashThread = new Thread (new ThreadStart (AboutBox.Start));
			mSplashThread.Name = "About box";
			mSplashThread.ApartmentState = ApartmentState.STA;
			mSplashThread.Start ();

			ConduitMonitor.LifeBalanceStarted ();

			// A command-line file is the only document opened; the previously open documents are
			// not restored in that case.
			if (args.Length > 0) {
				new LBFormOpener (args[0]);
				return;
			}

			// The lock on typeof(LBForm) is the monitor that OpenDocumentSucceeded and
			// OpenDocumentFailed pulse.
			lock (typeof(LBForm))
			{
				sSuccessfulOpenCount = 0;
				foreach (OpenDocumentInfo info in sUserPrefs.PreviousOpenDocuments) {
					// Reset for each entry so the wait below blocks until this particular document
					// reports either success or failure.
					sAttemptedOpenCount = 0;
					string openName = info.DocumentPathName;
					string autoSaveName = info.AutoSavePathName;
					// Entries with neither a document path nor an autosave path are skipped and
					// never waited on.
					if (openName == "" && autoSaveName == "")
						continue;
					// An autosave path means the earlier session left unsaved changes, so the user
					// is asked whether to recover them.
					if (autoSaveName != "") {
						RecoverAutoSaveFile (info);
					} else
						new LBFormOpener (openName);
					// Monitor.Wait releases the lock while blocked, which lets the success or
					// failure handlers get in, bump the counter and pulse.
					while (sAttemptedOpenCount == 0)
						Monitor.Wait(typeof(LBForm));
				}

				// When nothing reopened, an empty filename is used, which LBForm_Load treats as a
				// new document filled with sample data.
				if (sSuccessfulOpenCount == 0)
					new LBFormOpener ("");
			}
		}

		/// <summary>
		/// Asks the user what to do with an autosave file. Yes opens the autosave contents with the
		/// original path as save target and marks the changes unsaved. No opens the saved file as
		/// it stands. Cancel counts as a failed attempt so Main's wait loop moves on to the next
		/// entry.
		/// </summary>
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
				// A document that was never saved has an empty path. It becomes null here, and
				// LBForm_Load then records DocumentPathName as "".
				if (openName == "")
					openName = null;
				new LBFormOpener (autoSaveName, openName, true);
				break;

			case DialogResult.No:
				new LBFormOpener (openName, openName, false);
				break;

			case DialogResult.Cancel:
				OpenDocumentFailed ();
				break;
			}
		}


		/// <summary>
		/// Counts one finished attempt, which ends Main's wait, and one success, which stops Main
		/// from opening a blank sample document.
		/// </summary>
		static void OpenDocumentSucceeded ()
		{
			lock (typeof(LBForm)) {
				sAttemptedOpenCount++;
				sSuccessfulOpenCount++;
				Monitor.Pulse (typeof (LBForm));
			}
		}

		/// <summary>
		/// Counts the attempt without a success and wakes Main so it can continue with the next
		/// previously open document.
		/// </summary>
		static void OpenDocumentFailed ()
		{
			lock (typeof(LBForm)) {
				sAttemptedOpenCount++;
				Monitor.Pulse (typeof (LBForm));
			}
		}

#endregion

		private void tabControl3_SelectedIndexChanged(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Registers the two schema files against their XML namespaces on mParser. schemafile
		/// always holds the file being registered, so the error message names the one that failed.
		/// The exception is rethrown so the caller can fall back.
		/// </summary>
		private void InitializeExchangeParser ()
		{
			mParser = new ExchangeParser ();
			string schemafile = "life-balance-exchange.xsd";
			try {
				mParser.AddSchemaMapping ("http://www.raltenex.com/life-balance-exchange",
							  schemafile);
				schemafile = "xcal.xsd";
				mParser.AddSchemaMapping ("http://www.ietf.org/internet-drafts/draft-ietf-calsch-many-xcal-01.txt",
							  schemafile);
			} catch (Exception x) {
				MessageBox.Show (string.Format (StrUtils.Localized ("LOAD_ERROR_MESSAGE", "") + "",
								schemafile, x.Message),
						StrUtils.Localized ("Life Balance error", ""), MessageBoxButtons.OK, MessageBoxIcon.Error);
				throw;
			};
		}

		/// <summary>
		/// Chooses a load path from mFilename. Null gives a blank document. An empty string gives
		/// sample data. A .lbe path is imported as exchange data. Any other path is opened as a
		/// native file with mTargetFilename and mUnsavedChanges. The shared window setup after the
		/// branches runs only when loading succeeded.
		/// </summary>
		private void LBForm_Load(object sender, System.EventArgs e)
		{
			// Reserves a preferences entry for this window, which the native-file branch fills
			// with its paths.
			mOpenDocumentInfo = sUserPrefs.AllocateOpenDocumentInfo ();

			if (mFilename == null) {
				mDocument = new LifeBalanceDocument (this);
				SetDocument (mDocument);
				IsModified = false;
			} else if (mFilename == "") {
				mDocument = new LifeBalanceDocument (this);
				try {
					InitializeExchangeParser ();
					string exePath = Assembly.GetExecutingAssembly ().Location;
					mParser.Parse (Path.GetDirectoryName (exePath) + "\\New Sample Data.lbe");
					Action action = new InsertExchangeFileAction (mDocument, mParser);
					action.Do ();
					mParser = null; // free memory
				} catch {
					/* Some kind of error finding or parsing "New Sample Data.lbe" file.
					 * Use built-in example instead. */
					mDocument.CreateInitialData ();
					mDocument.RemapToplevelColors ();
				}
				SetDocument (mDocument);
				UpdateToDoList ();
				// Clearing mFilename leaves the sample document untitled, so saving asks for a
				// name instead of writing over the sample file.
				mFilename = null;
				OpenDocumentSucceeded ();
				IsModified = false;
			} else if (Path.GetExtension (mFilename) == ".lbe") {
				mDocument = new LifeBalanceDocument (this);
				try {
					// Uses a local parser rather than mParser, with the same two schema
					// registrations as InitializeExchangeParser.
					ExchangeParser parser = new ExchangeParser ();
					string schemafile = "life-balance-exchange.xsd";
					try {
						parser.AddSchemaMapping ("http://www.raltenex.com/life-balance-exchange",
									  schemafile);
						schemafile = "xcal.xsd";
						parser.AddSchemaMapping ("http://www.ietf.org/internet-drafts/draft-ietf-calsch-many-xcal-01.txt",
									  schemafile);
					} catch (Exception x) {
						MessageBox.Show (string.Format (StrUtils.Localized ("LOAD_ERROR_MESSAGE", "") + "",
										schemafile, x.Message),
								StrUtils.Localized ("Life Balance error", ""), MessageBoxButtons.OK, MessageBoxIcon.Error);
						throw;
					}
					parser.Parse (mFilename);
					Action action = new InsertExchangeFileAction (mDocument, parser);
					action.Do ();
				} catch {
					mDocument.Close ();
					mDocument = null;
					IsModified = false;
					Close ();
					return;
				}
				SetDocument (mDocument);
				mFilename = null;
			} else {
				// When the file being read differs from the save target, it is an autosave file
				// and is recorded as such. For example, reading X with target Y stores X as
				// AutoSavePathName and Y as DocumentPathName. If both are X, the autosave path is
				// stored as "".
				mOpenDocumentInfo.AutoSavePathName =
				      mFilename == mTargetFilename ? "" : mFilename;
				mOpenDocumentInfo.DocumentPathName =
				      mTargetFilename == null ? "" : mTargetFilename;
				try {
					OpenFile (mFilename, mTargetFilename, mUnsavedChanges);
					OpenDocumentSucceeded ();
				} catch (Exception x) {
					// Failure is reported before the message box, then the preferences entry
					// reserved above is released along with the document.
					OpenDocumentFailed ();
					MessageBox.Show (
						string.Format (StrUtils.Localized ("LOAD_ERROR_MESSAGE", "") + "",
							       Path.GetFileName (mFilename),
							       x.Message),
						StrUtils.Localized ("Life Balance error", ""),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					mDocument.Close ();
					mDocument = null;
					IsModified = false;
					sUserPrefs.FreeOpenDocumentInfo (mOpenDocumentInfo);
					mOpenDocumentInfo = null;
					Close ();
					return;
				}
			}

			// Don't show HotSync menu if there is no palm attached
			try {
				// User.Count may throw, for example when the Palm desktop libraries are
				// unavailable; the menu is hidden in that case.
				hotSyncMenu.Visible = User.Count > 0;
			} catch {
				hotSyncMenu.Visible = false;
			}

			if (hotSyncMenu.Visible) {
				// A placeholder child item is added so the HotSync menu has a submenu entry for
				// its handler.
				hotSyncMenu.MenuItems.Add ("dummy", new EventHandler (HotSyncItemClickHandler));
			}

			RespectWorkingArea ();
			UpdateCaption ();

			this.BringToFront ();
			this.Activate ();

			// Position controls in Calendar for better visuals
			int pickerWidth = 2 * SystemInformation.HorizontalScrollBarArrowWidth
				+ SystemInformation.HorizontalScrollBarThumbWidth / 3;
			int pickerLeft = calendarTabs.Width - pickerWidth - kCalPickerRightMargin;
			int pickerHeight = SystemInformation.HorizontalScrollBarHeight;

			monthYearPicker.Width = pickerWidth;
			// Each picker's height is only ever raised to the scroll bar height, never reduced.
			if (monthYearPicker.Height < pickerHeight)
				monthYearPicker.Height = pickerHeight;
			monthYearPicker.Left = pickerLeft;
			monthYearPicker.Top = 9;

			weekPicker.Width = pickerWidth;
			if (weekPicker.Height < pickerHeight)
				weekPicker.Height = pickerHeight;
			weekPicker.Left = pickerLeft;
			weekPicker.Top = 9;

			dayPicker.Width = pickerWidth;
			if (dayPicker.Height < pickerHeight)
				dayPicker.Height = pickerHeight;
			dayPicker.Left = pickerLeft;
			dayPicker.Top = 9;

			// End positioning controls in Calendar

			if (mSplashThread != null) {
				AboutBox.Stop ();
				mSplashThread = null;
			}

			// The first tick is set to fire at the next midnight. At 23:00 the interval is
			// 3,600,000 ms, which always fits in an int because a day is 86,400,000 ms.
			midnightTimer.Enabled = true;
			TimeSpan remainingTime = DateTime.Today.AddDays (1) - DateTime.Now;
			if (remainingTime.TotalMilliseconds >= 1) {
				midnightTimer.Interval = (int) remainingTime.TotalMilliseconds;
			} else
				midnightTimer.Interval = 1;	// the time is weird anyway; don't bother to get it right.

			// All four file dialogs start in the user's Personal (My Documents) folder.
			exportFileDialog.InitialDirectory
				= Environment.GetFolderPath (Environment.SpecialFolder.Personal);
			insertFileDialog.InitialDirectory
				= Environment.GetFolderPath (Environment.SpecialFolder.Personal);
			openFileDialog.InitialDirectory
				= Environment.GetFolderPath (Environment.SpecialFolder.Personal);
			saveFileDialog.InitialDirectory
				= Environment.GetFolderPath (Environment.SpecialFolder.Personal);
		}

		/// <summary>
		/// Keeps the form inside the screen's working area. Width and height are clamped first, so
		/// after shifting the form up or left its top or left edge cannot leave the area. For
		/// example, with a working-area bottom of 1040 and a form at Top 900 with Height 300,
		/// Bottom is 1200 and Top becomes 740.
		/// </summary>
		private void RespectWorkingArea ()
		{
			Width = Math.Min (Width, SystemInformation.WorkingArea.Width);
			Height = Math.Min (Height, SystemInformation.WorkingArea.Height);

			int top = SystemInformation.WorkingArea.Top;
			int bottom = SystemInformation.WorkingArea.Bottom;
			int left = SystemInformation.WorkingArea.Left;
			int right = SystemInformation.WorkingArea.Right;

			if (Top < top)
				Top = top;
			if (Bottom > bottom)
				Top -= Bottom - bottom;
			if (Left < left)
				Left = left;
			if (Right > right)
				Left -= Right - right;
		}

		/// <summary>
		/// Subscribes the form's handlers to the document's change and selection events, then binds
		/// the to-do list, outline, balance, places, pie chart and calendar views to the document.
		/// It finishes by setting the task menu items from the license and feature state.
		/// </summary>
		private void SetDocument (LifeBalanceDocument document)
		{
			document.OnChangedWishCredits += new ChangedWishCreditsHandler (ChangedWishForUpdate);
			document.OnChangedWishDone += new ChangedWishDoneHandler (ChangedWishForUpdate);
			document.OnChangedWishPlace += new ChangedWishPlaceHandler (ChangedWishForUpdate);
			document.OnChangedWishImportance += new ChangedWishImportanceHandler (ChangedWishForUpdate);
			document.OnChangedWishSchedule += new ChangedWishScheduleHandler (ChangedWishForUpdate);
			document.OnChangedWishPeriod += new ChangedWishPeriodHandler (ChangedWishForUpdate);
			document.OnChangedWishLeadTime += new ChangedWishLeadTimeHandler (ChangedWishForUpdate);
			document.OnChangedWishIsStaged += new ChangedWishIsStagedHandler (ChangedWishForUpdate);
			document.OnChangedIncludedPlaces += new ChangedIncludedPlacesHandler (ChangedIncludedPlaces);
			document.OnChangedActionQueueSerialNumber += new ChangedActionQueueSerialNumberHandler (ChangedActionQueueSerialNumber);

			ToDoList.Context = document;

			Place latestPlace;
			// A place ID saved from the place popup restores that place; otherwise the cursor
			// shows all places. The ID is cleared after use.
			if (mPlacePopupPlaceID != 0)
				latestPlace = Place.FindExistingPlace (document, mPlacePopupPlaceID);
			else
				latestPlace = Place.AllPlaces;

			mPlacePopupPlaceID = 0;

			// The priority list is created once and reused if the form gets a later document.
			if (mPriorityList == null)
				mPriorityList = new PriorityList (document);
			ToDoList.WishCursor =
				new WishPriorityCursor (document, mPriorityList, latestPlace, closedPlacesCheck.Checked);
			placePopup.Context = document;
			placePopup.ShowAllPlaces = true;
			placePopup.Text = latestPlace.Name;

			if (mUnlocked)
				toolTips.SetToolTip (lockCheck, sTTlockCheckUnlocked);
			else
				toolTips.SetToolTip (lockCheck, sTTlockCheckLocked);

			Outline.Context = document;
			if (mVisibility != null)
				Outline.Visibility = mVisibility;

			Accomplishments.Context = document;
			Accomplishments.WishCursor = new AccomplishmentsCursor (document);

			document.OnRenamedPlace += new RenamedPlaceHandler (RenamedPlace);
			document.OnCreatedPlace += new CreatedPlaceHandler (CreatedPlace);
			document.OnDeletedPlace += new DeletedPlaceHandler (DeletedPlace);

			taskDetails.Context = document;
			taskDetails.Wish = document.SelectedWish;
			document.OnSelectedWish += new SelectedWishHandler (SelectedWish);
			document.OnDeselectedWish += new DeselectedWishHandler (DeselectedWish);

			document.OnSelectedPlace += new SelectedPlaceHandler (SelectedPlace);
			document.OnDeselectedPlace += new DeselectedPlaceHandler (DeselectedPlace);

			placesView.Items.Clear ();
			Place[] allPlaces = document.GetAlphabeticPlaces ();
			ListViewItem[] placeItems = new ListViewItem[allPlaces.GetLength (0)];
			// Places with annotations get image index 7. The image list is attached only when the
			// document has any annotated place.
			for (int i = 0; i < allPlaces.GetLength (0); i++)
			{
				if (allPlaces [i].HasAnnotations ())
					placeItems [i] = new ListViewItem (allPlaces [i].Name, 7);
				else
					placeItems [i] = new ListViewItem (allPlaces [i].Name);

				placeItems [i].Tag = allPlaces [i];
			}

			if (document.HasPlaceAnnotations ())
				placesView.SmallImageList = imageList1;
			else
				placesView.SmallImageList = null;
			placesView.Items.AddRange (placeItems);
			placeDetails.Context = document;
			placeDetails.Place = document.SelectedPlace;

			desiredPieChart.Document = document;
			actualPieChart.Document = document;

			document.OnChangedWishName += new ChangedWishNameHandler(ChangedWishName);
			document.OnMovedWishSection += new MovedWishSectionHandler(MovedWishSection);
			document.OnChangedWishSectionExistence += new ChangedWishSectionExistenceHandler (ChangedWishSectionExistence);

			monthYearPicker.Minimum = -32767;
			monthYearPicker.Maximum = 32766;
			monthView.Document = document;
			monthView.Year = DateTime.Today.Year;
			monthView.Month = DateTime.Today.Month;
			UpdateMonthYearLabel ();

			weekPicker.Minimum = -32767;
			weekPicker.Maximum = 32766;
			weekView.Document = document;
			weekView.StartOfWeek = DateTime.Now;
			UpdateWeekLabel ();

			dayPicker.Minimum = -32767;
			dayPicker.Maximum = 32766;
			mStartDate = DateTime.Now.Date;
			dayAppointmentList.Document = document;
			// The day list covers midnight today up to, but not including, the next midnight.
			dayAppointmentList.SetTimeRange (mStartDate.Date, mStartDate.Date.AddDays(1));
			UpdateDayLabel ();

			appointmentDetails.Context = document;
			appointmentDetails.Appointment = document.SelectedAppointment;
			document.OnSelectedAppointment += new SelectedAppointmentHandler (SelectedAppointment);
			document.OnDeselectedAppointment += new DeselectedAppointmentHandler (DeselectedAppointment);

			mReconciliationDialog.Document = document;

			if (mPreferencesDialog != null)
				mPreferencesDialog.Document = document;

			CheckLicense ();

			// The subtask item stays disabled while the Places tab is showing, matching
			// TabsControl_SelectedIndexChanged.
			if (document.MajorFeaturesAreEnabled) {
				UpdateIfUnlocked ();
				taskItem.Enabled = true;
				subtaskItem.Enabled = TabsControl.SelectedTab != Places;
			} else {
				taskItem.Enabled = subtaskItem.Enabled = false;
			}
		}

		/// <summary>
		/// The caption is rebuilt whenever the document's action-queue serial number changes.
		/// </summary>
		private void ChangedActionQueueSerialNumber ()
		{
			UpdateCaption ();
		}

		/// <summary>
		/// A slice of -1 means no selection and resets the balance list to the whole document. Any
		/// other value is the index of a top-level wish, whose section the existing
		/// AccomplishmentsCursor is narrowed to. Nothing happens when the slice is already
		/// selected.
		/// </summary>
		public void SelectSlice (int slice)
		{
			if (slice != mSelectedSlice) {
				mSelectedSlice = slice;
				desiredPieChart.SelectSlice (slice);
				actualPieChart.SelectSlice (slice);
				if (slice == -1) {
					sliceLabel.Text = "";
					Accomplishments.WishCursor = new AccomplishmentsCursor (mDocument);
				} else {
					Wish topWish = mDocument.FindExistingToplevelWishByIndex (slice);
					sliceLabel.Text = topWish.Name;
					((AccomplishmentsCursor) Accomplishments.WishCursor).SetSection (topWish);
				}
			}
		}

		/// <summary>
		/// The form switches to the Outline tab only when a field is selected. A selected wish
		/// always clears the place selection so only one details pane is active.
		/// </summary>
		private void SelectedWish (Wish wish)
		{
			if (mDocument.SelectedField != Context.FieldType.FIELD_NONE) {
				TabsControl.SelectedTab = OutlineTab;
				Outline.MakeWishVisible (wish);
			}
			taskDetails.Wish = wish;
			DeselectCurrentPlace ();

			// Refresh in case the AppointmentList was hiliting this appointment, but no more
			calendarTabs.Refresh ();
		}

		private void DeselectedWish (Wish wish)
		{
			taskDetails.Wish = null;
		}

		/// <summary>
		/// Highlights the list item whose Tag is the new place, stopping at the first match.
		/// </summary>
		private void SelectedPlace (Place newPlace)
		{
			placeDetails.Place = newPlace;

			foreach (ListViewItem item in placesView.Items) {
				if ((Place) item.Tag == newPlace) {
					item.Focused = item.Selected = true;
					break;
				}
			}

			if (mDocument.SelectedField != Context.FieldType.FIELD_NONE) {
				TabsControl.SelectedTab = Places;
				placeDetails.Place = newPlace;
			}
		}

		private void DeselectedPlace (Place oldPlace)
		{
			placeDetails.Place = null;

			if (placesView.SelectedItems.Count > 0) {
				ListViewItem item = placesView.SelectedItems [0];
				item.Selected = item.Focused = false;
			}
		}

		/// <summary>
		/// Same body as DeselectedPlace, called directly when a wish becomes selected rather than
		/// from a document event.
		/// </summary>
		void DeselectCurrentPlace ()
		{
			placeDetails.Place = null;

			if (placesView.SelectedItems.Count > 0) {
				ListViewItem item = placesView.SelectedItems [0];
				item.Selected = item.Focused = false;
			}
		}

		/// <summary>
		/// Sets sExiting, closes every other document's window from last to first, saves
		/// preferences, then closes this form last. If a close removes its document from
		/// OpenDocuments, the indices still to be visited are unaffected.
		/// </summary>
		private void exitItem_Click(object sender, System.EventArgs e)
		{
			int count = mDocument.OpenDocuments.Count;
			sExiting = true;
			sExitCanceled = false;
			for (int i = count - 1; i >= 0; i--) {
				LifeBalanceDocument doc = (LifeBalanceDocument) mDocument.OpenDocuments[i];
				if (doc.TopLevel != this) {
					doc.TopLevel.BringToFront ();
					doc.TopLevel.Close ();
				}
			}
			sUserPrefs.Save ();
			Close ();
		}

		private void CollapseAll_Click(object sender, System.EventArgs e)
		{
			Outline.CollapseAll();
		}

		private void ExpandAll_Click(object sender, System.EventArgs e)
		{
			Outline.ExpandAll();
		}

		/// <summary>
		/// Collapse and Expand All only apply on the Outline tab. On the Places tab the task item
		/// creates a place and subtasks are disabled; on other tabs the visible list takes focus.
		/// </summary>
		private void TabsControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			CollapseAll.Enabled = ExpandAll.Enabled = TabsControl.SelectedTab == OutlineTab;
			if (mDocument != null && mDocument.MajorFeaturesAreEnabled) {
				taskItem.Enabled = true;
				if (TabsControl.SelectedTab == Places) {
					taskItem.Text = StrUtils.Localized ("New Place", "");
					subtaskItem.Enabled = false;
					if (placesView.SelectedItems.Count > 0)
						placesView.Focus ();
				} else {
					taskItem.Text = StrUtils.Localized ("New Task", "");
					subtaskItem.Enabled = true;
					if (TabsControl.SelectedTab == OutlineTab)
						Outline.SetFocus ();
					else if (TabsControl.SelectedTab == ToDoTab)
						ToDoList.SetFocus ();
					else if (TabsControl.SelectedTab == Balance)
						Accomplishments.SetFocus ();
				}
			} else {
				taskItem.Enabled = subtaskItem.Enabled = false;
			}
			IsModified = true;
		}

		/// <summary>
		/// Undo and Redo text comes from the action queue's current action names. Delete starts
		/// enabled only when a text or combo box is active, and is then retitled and enabled when a
		/// task, place or event is selected, in that order of priority.
		/// </summary>
		private void editMenu_Popup(object sender, System.EventArgs e)
		{
			ActionQueue queue = mDocument.ActionQueue;
			if (queue.CurrentUndoActionName != null) {
				undoMenuItem.Text = StrUtils.Localized ("&Undo ", "") + queue.CurrentUndoActionName;
				undoMenuItem.Enabled = true;
			} else {
				undoMenuItem.Enabled = false;
				undoMenuItem.Text = StrUtils.Localized ("&Undo", "");
			}

			if (queue.CurrentRedoActionName != null) {
				redoMenuItem.Text = StrUtils.Localized ("&Redo ", "") + queue.CurrentRedoActionName;
				redoMenuItem.Enabled = true;
			} else {
				redoMenuItem.Enabled = false;
				redoMenuItem.Text = StrUtils.Localized ("&Redo", "");
			}

			if (mDocument.SelectedWish != null && TabsControl.SelectedTab == OutlineTab) {
				duplicateItem.Text = StrUtils.Localized ("Dup&licate Task", "Duplicate task menu item");
				duplicateItem.Enabled = true;
			} else if (mDocument.SelectedPlace != null && TabsControl.SelectedTab == Places) {
				duplicateItem.Text = StrUtils.Localized ("Dup&licate Place", "Duplicate place menu item");
				duplicateItem.Enabled = true;
			} else {
				duplicateItem.Text = StrUtils.Localized ("Dup&licate", "Generic Duplicate menu item");
				duplicateItem.Enabled = false;
			}

			deleteItem.Text = StrUtils.Localized ("Delete", "Delete object");
			deleteItem.Enabled = mCurrentTextBox != null || mCurrentComboBox != null;
			if (mDocument.SelectedWish != null) {
				deleteItem.Text = StrUtils.Localized ("&Delete Task", "Delete task menu item");
				deleteItem.Enabled = true;
			} else if (mDocument.SelectedPlace != null) {
				deleteItem.Text = StrUtils.Localized ("&Delete Place", "Delete place menu item");
				deleteItem.Enabled = true;
			} else if (mDocument.SelectedAppointment != null) {
				deleteItem.Text = StrUtils.Localized ("&Delete Event", "Delete appointment menu item");
				deleteItem.Enabled = true;
			}

			cutItem.Enabled = false;
			copyItem.Enabled = false;
			pasteItem.Enabled = false;
			clearItem.Enabled = false;
			allItem.Enabled = false;

			// Clipboard items apply only to an active text or combo box. Cut and copy need a
			// non-empty selection; paste needs text on the clipboard.
			if (mCurrentTextBox != null || mCurrentComboBox != null) {
				clearItem.Enabled = true;
				allItem.Enabled = true;
				if ((mCurrentTextBox != null && mCurrentTextBox.SelectionLength != 0) ||
					(mCurrentComboBox != null && mCurrentComboBox.SelectionLength != 0))
				{
					cutItem.Enabled = true;
					copyItem.Enabled = true;
				}
				if (Clipboard.GetDataObject ().GetDataPresent (DataFormats.Text))
					pasteItem.Enabled = true;
			}

			// Find Again uses static text shared by every window, and is enabled once any search
			// has been entered.
			findAgainItem.Enabled = sGlobalFindText != "";
		}

		private void undoMenuItem_Click(object sender, System.EventArgs e)
		{
			mDocument.ActionQueue.Undo ();
		}

		private void redoMenuItem_Click(object sender, System.EventArgs e)
		{
			mDocument.ActionQueue.Redo ();
		}

		/// <summary>
		/// Expand and collapse are mutually exclusive and depend on how the outline currently shows
		/// the selected wish. Next and previous are checked against the list on the visible tab.
		/// </summary>
		private void taskMenu_Popup(object sender, System.EventArgs e)
		{
			collapseItem.Enabled = false;
			expandItem.Enabled = false;
			selectNextItem.Enabled = selectPreviousItem.Enabled = false;
			Wish selectedWish = mDocument.SelectedWish;
			if (selectedWish != null) {
				if (selectedWish.HasExistingChildren ()) {
					if (Outline.WishCursor.DisplayCollapsed (selectedWish))
						expandItem.Enabled = true;
					else
						collapseItem.Enabled = true;
				}

				WishList wishPanel = Outline;
				if (TabsControl.SelectedTab == ToDoTab) {
					wishPanel = ToDoList;
				} else if (TabsControl.SelectedTab == Balance) {
					wishPanel = Accomplishments;
				}
				selectNextItem.Enabled = wishPanel.WishToBeSelected (selectedWish, WishList.SelectDir.Next) != null;
				selectPreviousItem.Enabled = wishPanel.WishToBeSelected (selectedWish, WishList.SelectDir.Prev) != null;
			}

			if (TabsControl.SelectedTab == Balance) {
				resetItem.Enabled = true;
			} else
				resetItem.Enabled = false;
		}

		/// <summary>
		/// Both collapse and expand simply toggle, because taskMenu_Popup enables only the one that
		/// matches the current state.
		/// </summary>
		private void collapseItem_Click(object sender, System.EventArgs e)
		{
			Outline.ToggleTriangle();
		}

		private void expandItem_Click(object sender, System.EventArgs e)
		{
			Outline.ToggleTriangle();
		}

		/// <summary>
		/// A selected wish takes priority and is duplicated by the outline. A place is duplicated
		/// through an undoable document action.
		/// </summary>
		private void duplicateItem_Click(object sender, System.EventArgs e)
		{
			if (mDocument.SelectedWish != null) {
				Outline.Duplicate ();
			} else if (mDocument.SelectedPlace != null) {
				mDocument.Perform (
					StrUtils.Localized ("Duplicate Place", "Duplicate Place action"),
					new DuplicatePlaceAction (mDocument, mDocument.SelectedPlace));
			}
		}

		/// <summary>
		/// ComboBox has no Cut, Copy or Paste methods of its own, so these helpers work on
		/// SelectedText.
		/// </summary>
		void Cut (ComboBox box)
		{
			Clipboard.SetDataObject (box.SelectedText);
			box.SelectedText = "";
		}

		void Copy (ComboBox box)
		{
			Clipboard.SetDataObject (box.SelectedText);
		}

		/// <summary>
		/// Unicode text is preferred over plain text; if the clipboard has neither, the box is left
		/// unchanged.
		/// </summary>
		void Paste (ComboBox box)
		{
			IDataObject obj = Clipboard.GetDataObject ();

			if (obj.GetDataPresent (DataFormats.UnicodeText))
			{
				box.SelectedText = obj.GetData (DataFormats.UnicodeText).ToString ();
				return;
			}

			if (obj.GetDataPresent (DataFormats.Text))
			{
				box.SelectedText = obj.GetData (DataFormats.Text).ToString ();
				return;
			}

		}

		void Clear (ComboBox box)
		{
			box.Text = "";
		}

		/// <summary>
		/// The TypingAction is built before the cut changes the text, then queued under the name
		/// Cut so it can be undone.
		/// </summary>
		private void cutItem_Click(object sender, System.EventArgs e)
		{
			Action action;
			if (mCurrentTextBox != null) {
				action = new TypingAction (mCurrentTextBox);
				mCurrentTextBox.Cut ();
			} else {
				action = new TypingAction (mCurrentComboBox);
				Cut (mCurrentComboBox);
			}
			mDocument.ActionQueue.Perform (
				StrUtils.Localized ("Cut", ""),
				action);
		}

		/// <summary>
		/// Copy changes no text, so it is not queued as an undoable action.
		/// </summary>
		private void copyItem_Click(object sender, System.EventArgs e)
		{
			if (mCurrentTextBox != null) {
				mCurrentTextBox.Copy ();
			} else {
				Copy (mCurrentComboBox);
			}
		}
	}
}
