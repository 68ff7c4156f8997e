/*
 * Makes up part of the main planner window: it loads and saves the planner document, handles menu
 * and calendar events, keeps the places list and to-do cursor in step with document changes, and
 * restores saved window and panel layout. OpenFile reads the document with mIsInitializing set,
 * and that read calls back into ReadSlot, which stores layout values and control states that
 * RestoreWindowStateAfterOpen applies afterwards. Hot sync closes and hides the window in
 * BeginHotSync, then reopens the same file through OpenFile in EndHotSync. Appointment edits go
 * through CheckForAppointmentModification, which asks once how far a repeating appointment's
 * change should reach. OnClosing asks to save and can cancel an application-wide exit.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Text;
using System.IO;

using RenreVo;

namespace Life_Balance {
public partial class LBForm : System.Windows.Forms.Form, IStorableObject
{
	// MARK: Data storage methods.

	private void OpenFile(string filename)
	{
		// Reads and targets the same path, so the window starts with no unsaved changes.
		OpenFile(filename, filename, false);
	}

	/// <summary>
	/// Reads from savedFilename but associates the window with targetFilename, so a document can be
	/// loaded from one file and saved to another; unsavedChanges then becomes the starting
	/// IsModified state.
	/// </summary>
	private void OpenFile(string savedFilename, string targetFilename, bool unsavedChanges)
	{
		mDocument				=	new LifeBalanceDocument(this, targetFilename);
		
		// While set, placePopup_SelectedIndexChanged and closedPlacesCheck_CheckedChanged return
		// early, so controls that ReadSlot changes during Read neither rebuild the wish cursor nor
		// mark the document modified.
		mIsInitializing = true;
		try {
			mDocument.Read(savedFilename);
		} finally {
			mIsInitializing = false;
		}
		// Set once the file has been read, so a load error names the file that failed.
		mFilename				=	targetFilename;

		SetDocument(mDocument);
		
		// Layout runs after SetDocument, using the sizes ReadSlot stored during Read.
		RestoreWindowStateAfterOpen();
		
		// Set after the load and layout steps so that anything they mark as modified is replaced
		// by the caller's choice.
		IsModified				=	unsavedChanges;

		WinSanityChecker wsc = new WinSanityChecker();
		mDocument.SanityCheck(wsc);
		// Repairs are made in memory only, so the flag is forced on below and closing will offer
		// to save them.
		if (wsc.FoundProblems) {
			MessageBox.Show(this,
				String.Format(
				/* ext-begin */		StrUtils.Localized(
											"The file you just opened ({0}) contained data that was not self-consistent.  Your data has been repaired but not saved.",
											"")
				/* ext-end */			,
									Path.GetFileName(mFilename)),
			/* ext-begin */			StrUtils.Localized(
											"Life Balance Warning",
											"")
			/* ext-end */			,
				MessageBoxButtons.OK,
				MessageBoxIcon.Warning);
			IsModified				=	true;
		}

		mDocument.RemapToplevelColors();
	}


	// MARK: Event handlers

	private void meadowItem_Click(object sender, System.EventArgs e)
	{
		System.Diagnostics.Process.Start("http://www.vendor.example/Meadow/TheMeadowArchives.html");
	}

	private void saveAsItem_Click(object sender, System.EventArgs e)
	{
		// The filter list offers the exchange format only when major features are enabled;
		// saveFileDialog_FileOk tells the choices apart by FilterIndex.
		if (mDocument.MajorFeaturesAreEnabled) {
			saveFileDialog.Filter = kSaveFilterWithExchange;
		} else {
			saveFileDialog.Filter = kSaveFilterWithoutExchange;
		}
		// An existing file seeds the dialog with its folder and base name; an untitled document
		// starts with an empty name.
		if (mDocument.Filename != null) {
			saveFileDialog.InitialDirectory = Path.GetDirectoryName(mDocument.Filename);
			saveFileDialog.FileName = Path.GetFileNameWithoutExtension(mDocument.Filename);
			saveFileDialog.RestoreDirectory = false;
		} else {
			saveFileDialog.FileName = "";
			saveFileDialog.RestoreDirectory = true;
		}
		// The result is not checked here; the save itself happens in saveFileDialog_FileOk, which
		// the dialog raises on OK.
		saveFileDialog.ShowDialog();
	}

	private void windowMenu_Popup(object sender, System.EventArgs e)
	{
		int i;
		string name;
		MenuItem item;
		LifeBalanceDocument doc;

		// The static index is captured the first time: it is the count of fixed menu items, and
		// every later item stands for an open document. With five fixed items and three documents,
		// the documents use indices 5, 6 and 7.
		if (sLastWindowItemIndex == 0) {
			// Initialize the window menu
			sLastWindowItemIndex = windowMenu.MenuItems.Count;
		}
		// Hide all extra window items at the bottom
		foreach (MenuItem it in windowMenu.MenuItems) {
			if (it.Index >= sLastWindowItemIndex) {
				it.Enabled = it.Visible = false;
			}
		}
		// Add items for new windows
		int	untitledCount = 1;

		for (i = 0; i < mDocument.CountDocuments(); i++) {
			doc = mDocument.GetNthDocument(i);
			// Untitled documents are numbered in list order, so the second untitled one shows as
			// "Untitled 2".
			if (doc.Filename == null) {
				name = String.Format("{0} {1}", StrUtils.Localized("Untitled", "untitled document label"), untitledCount++);
			} else {
				name = doc.Filename;
			}
			// An item is created only when the menu has no slot yet at this position; otherwise
			// the hidden one is relabelled and shown.
			if (windowMenu.MenuItems.Count <= i + sLastWindowItemIndex) {
				// Need to add a new item for this window
				item = windowMenu.MenuItems.Add(Path.GetFileName(name), new EventHandler(WindowItemClickHandler));
			} else {
				// We can reuse an old item
				item = windowMenu.MenuItems[i + sLastWindowItemIndex];
				item.Text = Path.GetFileName(name);
				item.Enabled = item.Visible = true;
			}
			if (this.mDocument == doc) {
				// this window is the front
				item.Checked = true;
			}
		}
	}

	private void WindowItemClickHandler(object sender, EventArgs e)
	{
		MenuItem	item = (MenuItem) sender;
		// Subtracting the fixed-item count turns the menu index back into the document's position,
		// which relies on the document order being unchanged since the popup.
		LifeBalanceDocument target = mDocument.GetNthDocument(item.Index - sLastWindowItemIndex);

		target.TopLevel.Invoke((MethodInvoker)delegate {
		if (target.TopLevel.WindowState == FormWindowState.Minimized) {
			target.TopLevel.WindowState = FormWindowState.Normal;
		}
		target.TopLevel.BringToFront();
		});
	}

	/// <summary>
	/// FilterIndex is 1-based. Choice 1 saves as a new native file and adopts its name. Choice 2
	/// writes an exchange copy and leaves the document's filename and modified state as they were.
	/// </summary>
	private void saveFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
	{
		mSaveFailed = false;
		try {
			if (saveFileDialog.FilterIndex == 1) {
				// The name is set before SaveAsNewContext, and mFilename is copied afterwards from
				// the document.
				this.mDocument.Filename = saveFileDialog.FileName;
				mDocument.SaveAsNewContext(mDocument.Filename);
				mFilename = mDocument.Filename;
				SavedDocument();
				IsModified = false;
			} else if (saveFileDialog.FilterIndex == 2) {
				mDocument.WriteExchangeDocument(saveFileDialog.FileName, true);
			}
		}
		catch (System.Exception ex) {
			// Any exception from either save path is shown with the chosen file name and the
			// exception message; the document stays modified.
			mSaveFailed = true;
			MessageBox.Show(String.Format(
			/* ext-begin */		StrUtils.Localized("SAVE_ERROR_MESSAGE", "")
			/* ext-end */			,
									Path.GetFileName(saveFileDialog.FileName),
									ex.Message),
			/* ext-begin */		StrUtils.Localized("Life Balance error", "")
			/* ext-end */			,
				MessageBoxButtons.OK,
				MessageBoxIcon.Stop);
		}
	}

	private void fileMenu_Popup(object sender, System.EventArgs e)
	{
		// Plain Save needs an existing filename; untitled documents must use Save As.
		saveItem.Enabled = (mDocument.Filename != null);
		insertExchangeItem.Enabled = exportItem.Enabled = mDocument.MajorFeaturesAreEnabled;
	}

	/// <summary>
	/// Windows raises the Popup of the menu that holds a shortcut's item before it runs the
	/// shortcut, so the item acts with the enabling that menu would show now; Mono's menus run
	/// the shortcut on the enabling of the menu's last opening, so the Popup is raised here first.
	/// Mono's menus also keep the shortcut an item had before (TextGainedFocus moves Delete from Del
	/// to Ctrl+Del); a shortcut that no item holds now goes to the focused control, as on Windows.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		bool held = false;
		foreach (MenuItem menu in Menu.MenuItems) {
			if (HasShortcut(menu, (Shortcut)keyData)) {
				held = true;
				typeof(MenuItem).GetMethod("OnPopup", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(menu, new object[] { EventArgs.Empty });
			}
		}
		if (!held && Enum.IsDefined(typeof(Shortcut), (Shortcut)keyData)) {
			return false;
		}
		return base.ProcessCmdKey(ref msg, keyData);
	}

	/// <summary>
	/// Windows hands a mnemonic only to a control the user can see; Mono hands it to hidden ones
	/// too (the event details' check boxes with no event selected), and its GetNextControl does not
	/// walk into containers (the details panels). Here it goes, in Mono's order, to the shown
	/// controls alone, those inside the containers too.
	/// </summary>
	protected override bool ProcessMnemonic(char charCode)
	{
		return ProcessMnemonic(this, charCode);
	}

	private static bool ProcessMnemonic(ContainerControl container, char charCode)
	{
		System.Reflection.MethodInfo processMnemonic = typeof(Control).GetMethod("ProcessMnemonic", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		Control control = container.ActiveControl;
		do {
			control = container.GetNextControl(control, true);
			if (control != null && control.Visible && control.Enabled
				&& (control is ContainerControl ? ProcessMnemonic((ContainerControl)control, charCode)
					: (bool)processMnemonic.Invoke(control, new object[] { charCode }))) {
				return true;
			}
		} while (control != container.ActiveControl);
		return false;
	}

	private static bool HasShortcut(Menu menu, Shortcut shortcut)
	{
		foreach (MenuItem item in menu.MenuItems) {
			if (item.Shortcut == shortcut || HasShortcut(item, shortcut)) {
				return true;
			}
		}
		return false;
	}
	
	private void saveItem_Click(object sender, System.EventArgs e)
	{
		try {
			mDocument.SaveAs(mDocument.Filename);
			SavedDocument();
			IsModified	=	false;
		}
		catch (System.Exception ex) {
			MessageBox.Show(String.Format(
			/* ext-begin */		StrUtils.Localized("SAVE_ERROR_MESSAGE", "")
			/* ext-end */			,
									Path.GetFileName(mDocument.Filename), 
									ex.Message),
			/* ext-begin */		StrUtils.Localized("Life Balance error", "")
			/* ext-end */			,
				MessageBoxButtons.OK, 
				MessageBoxIcon.Stop);
		}
	}

	private void LBForm_Closed(object sender, System.EventArgs e)
	{
		// The form is removed from the static list of windows before its document is closed.
		sAllLBForms.Remove(this);
		
		if (mDocument != null) {
			mDocument.Close();
		}
	}

	private void closeItem_Click(object sender, System.EventArgs e)
	{
		this.Close();
	}

	private void newItem_Click(object sender, System.EventArgs e)
	{
		new LBForm.LBFormOpener(null);
	}

	private void resetItem_Click(object sender, System.EventArgs e)
	{
		mDocument.Perform(
		/* ext-begin */		StrUtils.Localized("Reset Desired Pie Slices", "")
		/* ext-end */			,
							new ResetDesiredCreditsAction(mDocument));
	}

	private void cascadeItem_Click(object sender, System.EventArgs e)
	{
		// Windows are stepped diagonally by the caption height. With a 20-pixel caption they go to
		// (0,0), (20,20), (40,40). When a window would pass the bottom of the working area, Y
		// wraps to 0; when it would pass the right edge, X wraps to 10, half the step.
		Point	desiredLocation = new Point(0, 0);
		Rectangle willFit = SystemInformation.WorkingArea;
		int	borderWidth = (SystemInformation.CaptionHeight );	// GUESS
		LifeBalanceDocument topDoc = null;

		foreach (LifeBalanceDocument foreachDoc in LifeBalanceDocument.OpenDocuments) {
			topDoc = foreachDoc;
			// A window is skipped only when it is wider and taller than the working area; one that
			// overflows in a single direction is still placed.
			if (foreachDoc.TopLevel.Width > willFit.Width && foreachDoc.TopLevel.Height > willFit.Height) {
				// skip: this window is too BIG
				continue;
			}
			if (foreachDoc.TopLevel.Height + desiredLocation.Y > willFit.Height) {
				desiredLocation.Y = 0;
			}
			if (foreachDoc.TopLevel.Width + desiredLocation.X > willFit.Width) {
				desiredLocation.X = borderWidth / 2;
			}
			Point location = desiredLocation;
			foreachDoc.TopLevel.Invoke((MethodInvoker)delegate {
			foreachDoc.TopLevel.DesktopLocation = location;
			// Switching TopMost on and then off raises each window in turn, so the stacking order
			// follows the loop order.
			foreachDoc.TopLevel.TopMost = true;
			foreachDoc.TopLevel.TopMost = false;
			});
			desiredLocation.X += borderWidth;
			desiredLocation.Y += borderWidth;
		}
		// The last document in the loop, skipped or not, is activated.
		topDoc.TopLevel.Invoke((MethodInvoker)delegate { topDoc.TopLevel.Activate(); });
	}

	private void CreatedPlace(Place place)
	{
		ListViewItem	newItem = new ListViewItem(place.Name);
		// The Place is kept in Tag so later handlers can find the list row by reference.
		newItem.Tag = place;
		placesView.Items.Add(newItem);
	}

	private void DeletedPlace(Place oldPlace, Place replacement)
	{
		// The details panel is cleared first so it never shows a place that has been deleted.
		placeDetails.Place = null;
		if (!mDocument.HasPlaceAnnotations()) {
			placesView.SmallImageList = null;
		}
		int	count = placesView.Items.Count;
		for (int u = 0; u < count; u++) {
			ListViewItem	item = placesView.Items[u];
			if (oldPlace == (Place) item.Tag) {
				// got one to delete
				object	select = null;
				// The next row is preferred and the previous row is the fallback. Deleting row 2
				// of 3 selects row 1; deleting an only row selects nothing. The selection is
				// queued before the row is removed.
				if (u < count - 1) {
					select = placesView.Items[u + 1];
				} else if (u > 0) {
					select = placesView.Items[u - 1];
				}
				QueuePlacesOperation(PlacesOp.Select, select);
				placesView.Items.Remove(item);
				break;
			}
		}
	}

	private void ChangedIncludedPlaces(Place place)
	{
		// The cursor is rebuilt only when the changed place is the one currently chosen in the
		// popup.
		if ((Place) placePopup.SelectedItem == place) {
			if (ToDoList.WishCursor != null) {
				ToDoList.WishCursor.Dispose();
			}
			ToDoList.WishCursor = new WishPriorityCursor(
										mDocument,
										mPriorityList,
										place,
										closedPlacesCheck.Checked);
		}
	}

	private void RenamedPlace(Place renamedPlace)
	{
		foreach (ListViewItem item in placesView.Items) {
			if (renamedPlace == (Place) item.Tag) {
				// Text is written only when it differs, then a sort is queued because the new name
				// may change the order.
				if (item.Text != renamedPlace.Name) {
					item.Text = renamedPlace.Name;
				}
				break;
			}
		}
		QueuePlacesOperation(PlacesOp.Sort);
	}

	private void placePopup_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		if (mIsInitializing) {
			return;
		}
		// The old cursor is disposed before its replacement is built from the current popup place
		// and the closed-places setting.
		if (ToDoList.WishCursor != null) {
			ToDoList.WishCursor.Dispose();
		}
		ToDoList.WishCursor = new WishPriorityCursor(
									mDocument,
									mPriorityList,
									(Place) placePopup.SelectedItem,
									closedPlacesCheck.Checked);
		IsModified = true;
	}

	private void closedPlacesCheck_CheckedChanged(object sender, System.EventArgs e)
	{
		if (mIsInitializing) {
			return;
		}
		if (ToDoList.WishCursor != null) {
			ToDoList.WishCursor.Dispose();
		}
		ToDoList.WishCursor = new WishPriorityCursor(
									mDocument,
									mPriorityList,
									(Place) placePopup.SelectedItem,
									closedPlacesCheck.Checked);
		IsModified = true;
	}

	private void UpdateIfUnlocked()
	{
		// The timer runs only while mUnlocked is set, so changes made while locked do not refresh
		// the to-do list.
		autoUpdateTimer.Enabled = mUnlocked;
	}

	private void autoUpdateTimer_Tick(object sender, System.EventArgs e)
	{
		// The timer is one-shot: it refreshes once and switches itself off until the next change
		// re-enables it.
		UpdateToDoList();
		autoUpdateTimer.Enabled = false;
	}

	private void ChangedWishForUpdate(Wish wish)
	{
		UpdateIfUnlocked();
	}

	private void monthYearPicker_ValueChanged(object sender, System.EventArgs e)
	{
	}

	private void monthYearPicker_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
	{
		// Large scroll steps move by a year and small steps by a month; other scroll types change
		// nothing but still refresh the label.
		switch (e.Type) {
		case ScrollEventType.LargeDecrement:
			monthView.PrevYear();
			break;
		case ScrollEventType.LargeIncrement:
			monthView.NextYear();
			break;
		case ScrollEventType.SmallDecrement:
			monthView.PrevMonth();
			break;
		case ScrollEventType.SmallIncrement:
			monthView.NextMonth();
			break;
		}
		UpdateMonthYearLabel();
	}

	private void UpdateMonthYearLabel()
	{
		monthYearLabel.Text = monthView.GetMonthYear();
	}

	private void UpdateWeekLabel()
	{
		// The label spans seven days, so a week starting on a Monday the 3rd ends on Sunday the
		// 9th.
		weekLabel.Text = weekView.StartOfWeek.ToString(kShortDayDateFormat) + " - "
								+ weekView.StartOfWeek.AddDays(6).ToString(kShortDayDateFormat);
	}

	private void weekPicker_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
	{
		// Only small steps move the week, by seven days each way.
		if (e.Type == ScrollEventType.SmallDecrement) {
			weekView.StartOfWeek = weekView.StartOfWeek.AddDays(-7.0);
		} else if (e.Type == ScrollEventType.SmallIncrement) {
			weekView.StartOfWeek = weekView.StartOfWeek.AddDays(7.0);
		}
		UpdateWeekLabel();
	}

	private void UpdateDay()
	{
		// The appointment list covers midnight to the next midnight of the selected day.
		dayAppointmentList.SetTimeRange(mStartDate.Date, mStartDate.Date.AddDays(1.0));
		UpdateDayLabel();
	}

	private void UpdateDayLabel()
	{
		// The highlight matches only when mStartDate has no time of day, as DateTime.Today has
		// none.
		dayLabel.BackColor = (mStartDate == DateTime.Today)
									? Color.LightCyan
									: this.BackColor;
		dayLabel.Text = mStartDate.ToLongDateString();
	}

	private void dayPicker_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
	{
		if (e.Type == ScrollEventType.SmallDecrement) {
			mStartDate	=	mStartDate.AddDays(-1.0);
		} else if (e.Type == ScrollEventType.SmallIncrement) {
			mStartDate	=	mStartDate.AddDays(1.0);
		}
		UpdateDay();
	}

	private void SelectedAppointment(Appointment appt, DateTime apptTime, bool isReplica)
	{
		// With a field selected, the calendar first jumps to the appointment's date.
		if (mDocument.SelectedField != RenreVo.Context.FieldType.NoField)
			ShowCalendarForDate(apptTime);

		appointmentDetails.Appointment = appt;
		// Selecting a real appointment resets the modification choice, so its next edit asks
		// again; selecting a replica keeps the choice already made.
		if (!isReplica)
			mAppointmentModificationFlag = AppointmentModification.NoModification;

		// Each view passes this on to its day lists, which draw the selection.
		monthView.Invalidate();
		weekView.Invalidate();
		dayAppointmentList.Invalidate();
	}

	private void DeselectedAppointment(Appointment appt, DateTime apptTime)
	{
		appointmentDetails.Appointment = null;

		monthView.Invalidate();
		weekView.Invalidate();
		dayAppointmentList.Invalidate();
	}

	public bool BeginHotSync(string path)
	{
		// Only the window whose file is being synced takes part. It saves pending changes, hides
		// itself, closes the document and stops the timer; mSyncFilename records the file for
		// EndHotSync.
		if (mDocument.Filename == path) {
			try {
				if (IsModified) {
					mDocument.SaveAs(mDocument.Filename);
				}
				this.Hide();
				mDocument.Close();
				autoUpdateTimer.Enabled = false;
				mPriorityList = null;
				IsModified = false;
				mSyncFilename = mDocument.Filename;
			}
			catch (System.Exception e) {
				// On a failed save mSyncFilename is cleared, so EndHotSync later does nothing. The
				// method still returns true because the path matched.
				mSyncFilename = null;
				this.Show();
				MessageBox.Show(String.Format(
				/* ext-begin */			StrUtils.Localized("SYNC_SAVE_ERROR_MESSAGE", "")
				/* ext-end */				,
										Path.GetFileName(mDocument.Filename), 
										e.Message),
				/* ext-begin */			StrUtils.Localized("Life Balance error", "")
				/* ext-end */				,
					MessageBoxButtons.OK, 
					MessageBoxIcon.Stop);
			}
			return true;
		}
		return false;
	}

	public void EndHotSync(string path)
	{
		if (mSyncFilename != null) {
			// The document is matched by the sync path or by the remembered name.
			if (mDocument.Filename == path || mDocument.Filename == mSyncFilename) {
				
				// The minimized state is captured first because OpenFile's layout restore never
				// leaves the window minimized.
				bool	wasMinimized = (WindowState == FormWindowState.Minimized);
				this.Show();
				try {
					OpenFile(mDocument.Filename);
				} catch (System.Exception e) {
					MessageBox.Show(String.Format(
					/* ext-begin */			StrUtils.Localized("SYNC_LOAD_ERROR_MESSAGE", "")
					/* ext-end */				,
											Path.GetFileName(mDocument.Filename), 
											e.Message),
					/* ext-begin */			StrUtils.Localized("Life Balance error", "")
					/* ext-end */				,
						MessageBoxButtons.OK, 
						MessageBoxIcon.Stop);
				}
				if (wasMinimized) {
					WindowState = FormWindowState.Minimized;
				}
			}
			mSyncFilename = null;
		}
	}

	protected override void OnNotifyMessage(Message m)
	{
		// Begin-sync reports 1 when this window took part and 0 otherwise.
		if (m.Msg == mBeginHotSyncMessage) {
			if (BeginHotSync(ConduitMonitor.GetHotSyncDocumentPath())) {
				m.Result = new System.IntPtr(1);
			} else {
				m.Result = System.IntPtr.Zero;
			}
		} else if (m.Msg == mEndHotSyncMessage) {
			EndHotSync(ConduitMonitor.GetHotSyncDocumentPath());
		} else if ((m.Msg == mOpenRunningInstanceMessage) && (this.TopLevelControl == sAllLBForms[0])
										&& ConduitMonitor.CheckUsername(SystemInformation.UserName))
		{
			mIsRunningMutex?.WaitOne(0, true);
			string openThis = ConduitMonitor.GetDocumentPath();
			// An empty path brings this window forward. Otherwise an already open window with that
			// filename is revealed, and only if none matches does a new window open the file.
			if (openThis == "") {
				mDocument.Reveal();
			} else {
				foreach (LifeBalanceDocument foreachDocument in LifeBalanceDocument.OpenDocuments) {
					if (foreachDocument.Filename == openThis) {
						foreachDocument.Reveal();
						return;
					}
				}
				new LBFormOpener(openThis);
			}
		}
	}

	private void aboutItem_Click(object sender, System.EventArgs e)
	{
		AboutBox dlog = new AboutBox();
		dlog.ShowDialog((IWin32Window) this.TopLevelControl);
	}

	internal void CheckForAppointmentModification()
	{
		CheckForAppointmentModification("", null);
	}
	internal void CheckForAppointmentModification(string actionName, ModifyAppointmentAction action)
	{
		// This guard stops re-entry while the dialog is up or an action is being performed.
		if (mCheckingForModification) {
			return;
		}
		if (mDocument.SelectedAppointment == null) {
			return;
		}
		mCheckingForModification = true;
		
		// A non-repeating appointment never shows the dialog and is treated as change-all-after.
		if (mDocument.SelectedAppointment.AppointmentRepeatType == Appointment.RepeatType.NoRepeat) {	// no dialog
			mAppointmentModificationFlag = AppointmentModification.ChangeAllAfter;
		}

		if (mAppointmentModificationFlag == AppointmentModification.NoModification) {
			AppointmentModDialog	dlog = mAppointmentModDialog;
			dlog.UpdateDialogState(mDocument.SelectedAppointment, mDocument.EffectiveSelectedAppointmentTime);
			if (dlog.ShowDialog((IWin32Window) this.TopLevelControl) == DialogResult.OK) {
				mAppointmentModificationFlag = dlog.ModFlag;
			} else {
				appointmentDetails.SetScheduleFromAppointment();
				mCheckingForModification = false;
				return;
			}
		}
		if (mAppointmentModificationFlag != AppointmentModification.NoModification && action != null) {
			action.SetModificationFlag(mAppointmentModificationFlag);
			// While a text box is being edited, the action replaces the pending one through the
			// typing filter instead of being performed at once.
			if (mCurrentTextBox != null) {
				TypingActionFilter typingFilter = new TypingActionFilter(mCurrentTextBox);
				mDocument.ActionQueue.ReplacePendingAction(actionName, action, typingFilter);
			} else {
				mDocument.Perform(actionName, action);
			}
			// "Change one" applies to a single edit, so the next edit asks again; other choices
			// stay until the next real selection.
			if (mAppointmentModificationFlag == AppointmentModification.ChangeOne) {
				mAppointmentModificationFlag = AppointmentModification.NoModification;
			}
		}
		mCheckingForModification = false;
	}

	internal AppointmentModification AppointmentModificationFlag
	{
		set
		{
			mAppointmentModificationFlag = value;
		}
	}

	// override OnClosing to check for unsaved changes
	protected override void OnClosing(CancelEventArgs e)
	{
		// Once a save prompt has been cancelled during application exit, every later close in that
		// exit is cancelled too.
		if (sExiting && sExitCanceled) {
			e.Cancel = true;
			return;
		}
		if (mDocument != null) {
			// Pending actions are finished first so that in-progress typing counts toward
			// IsModified.
			mDocument.ActionQueue.FinishPendingAction();
		}
		this.Focus();
		if (IsModified) {
			// The prompt reads "Save changes?" for an untitled document, or "Save changes to
			// Plan?" for Plan.xyz.
			StringBuilder	msg = new StringBuilder(StrUtils.Localized(kSaveChangesMessage, "Save changes"));
			if (mDocument.Filename == null) {
				msg.Append("?");
			} else {
				msg.Append(StrUtils.Localized(" to ", "joiner for file to save"))
						.Append(Path.GetFileNameWithoutExtension(mDocument.Filename))
						.Append("?");
			}
			this.BringToFront();
			switch (MessageBox.Show(
									msg.ToString(),
									"Life Balance",
									MessageBoxButtons.YesNoCancel,
									MessageBoxIcon.Warning)) {
			case DialogResult.Yes:
				if (mDocument.Filename == null) {
					// Cancel in the Save As dialog, or a failed save, keeps the window, as Cancel
					// in the prompt does.
					if (saveFileDialog.ShowDialog() == DialogResult.Cancel || mSaveFailed) {
						e.Cancel = true;
						sExitCanceled = true;
						return;
					}
				} else {
					try {
						mDocument.SaveAs(mDocument.Filename);
					} catch (System.Exception ex) {
						MessageBox.Show(String.Format(
						/* ext-begin */			StrUtils.Localized("EXIT_SAVE_ERROR_MESSAGE", "")
						/* ext-end */				,
												Path.GetFileName(mDocument.Filename),
												ex.Message),
						/* ext-begin */			StrUtils.Localized("Life Balance error", "")
						/* ext-end */				,
							MessageBoxButtons.OK,
							MessageBoxIcon.Stop);
						// A failed save cancels the close and marks the exit cancelled, so the
						// other windows stay open as well.
						e.Cancel = true;
						sExitCanceled = true;
						return;
					}
				}
				break;
			case DialogResult.Cancel:
				e.Cancel =  true;
				sExitCanceled = true;
				return;
			}
		}
		// When the window really closes, its autosave file is deleted. Its open-document record is
		// released only when other documents remain and the application is not exiting.
		if (mOpenDocumentInfo != null) {
			DeleteAutoSaveFile();
			if (mDocument != null) {
				if (mDocument.CountDocuments() > 1) {
					if (!sExiting) {
						LifeBalanceApplication.UserPreferences.FreeOpenDocumentInfo(mOpenDocumentInfo);
						mOpenDocumentInfo = null;
					}
				}
			}
		}
	}

	private void RestoreWindowStateAfterOpen()
	{
		// A saved minimized state opens as Normal, so the window is never minimized on open.
		if (mSavedWindowState != FormWindowState.Minimized) {
			this.WindowState = mSavedWindowState;
		} else {
			this.WindowState = FormWindowState.Normal;
		}
		// Each saved value is tried in turn. When the test fails, position falls back to the
		// mNormal values with negatives clamped to 0, and size falls back to the mNormal values
		// unchanged.
		if (Utils.TrySwap32IfNeeded(ref mSavedLeft, 65535u)) {
			this.Left = (int) mSavedLeft;
		} else {
			if (mNormalLeft >= 0) {
				this.Left = mNormalLeft;
			} else {
				this.Left = 0;
			}
		}
		if (Utils.TrySwap32IfNeeded(ref mSavedTop, 65535u)) {
			this.Top = (int) mSavedTop;
		} else {
			if (mNormalTop >= 0) {
				this.Top = mNormalTop;
			} else {
				this.Top = 0;
			}
		}
		if (Utils.TrySwap32IfNeeded(ref mSavedWidth, 65535u)) {
			this.Width = (int) mSavedWidth;
		} else {
			this.Width = mNormalWidth;
		}
		if (Utils.TrySwap32IfNeeded(ref mSavedHeight, 65535u)) {
			this.Height = (int) mSavedHeight;
		} else {
			this.Height = mNormalHeight;
		}
		bool	gotLeftWidth = Utils.TrySwap32IfNeeded(ref mSavedMainPanelWidth, 65535u);
		bool	gotRightHeight = Utils.TrySwap32IfNeeded(ref mSavedTopRightPanelHeight, 65535u);
		// The working area is applied before the panel sizes are checked, so they are clamped
		// against the final window size.
		this.RespectWorkingArea();
		if (gotLeftWidth) {
			// A panel as large as the window is reduced. In an 800-pixel-wide window, a saved
			// width of 900 becomes the smaller of kDefaultMainWidth and 400.
			if (mSavedMainPanelWidth >= this.Width) {
				mSavedMainPanelWidth = (uint) Math.Min(kDefaultMainWidth, this.Width / 2);
			}
			mainPanel.Width = (int) mSavedMainPanelWidth;
		}
		if (gotRightHeight) {
			if (mSavedTopRightPanelHeight >= this.Height) {
				mSavedTopRightPanelHeight = (uint) Math.Min(kDefaultRightHeight, this.Height / 2);
			}
			topRightPanel.Height = (int) mSavedTopRightPanelHeight;
		}
	}


	/// <summary>
	/// Called for each stored slot while the document is read. It returns true for the codes it
	/// handles and false for all others.
	/// </summary>
	public bool ReadSlot(DataInputStream stream, uint code, uint length)
	{
		if (code == StorageCode.UserInterfaceData) {
			ushort	val = (ushort) stream.ReadInt16();
			// A tab index is applied only when the check against 4 succeeds; otherwise the tab
			// stays as it was.
			if (Utils.TrySwap16IfNeeded(ref val, 4)) {
				TabsControl.SelectedIndex = val;
			}
			val = (ushort) stream.ReadInt16();
			if (Utils.TrySwap16IfNeeded(ref val, 4)) {
				calendarTabs.SelectedIndex = val;
			}
			return true;
		}
		if (code == StorageCode.UserInterfaceWindowsData) {
			mSavedLeft = (uint) stream.ReadInt32();
			mSavedTop = (uint) stream.ReadInt32();
			mSavedWidth = (uint) stream.ReadInt32();
			mSavedHeight = (uint) stream.ReadInt32();
			mSavedMainPanelWidth = (uint) stream.ReadInt32();
			mSavedTopRightPanelHeight = (uint) stream.ReadInt32();
			// The six 32-bit values take 24 bytes, so a longer slot also has one byte for the
			// window state, and older slots default to Normal.
			if (length > 24) {
				mSavedWindowState = (FormWindowState) stream.ReadByte();
			} else {
				mSavedWindowState = FormWindowState.Normal;
			}
			return true;
		}
		if (code == StorageCode.UserInterfaceToDoList) {
			// Container codes hand the rest of their content to this.Read.
			this.Read(stream);
			return true;
		}
		if (code == StorageCode.UIToDoListData) {
			// The stored flag has the opposite sense of the lock check box. The place ID is kept
			// in mPlacePopupPlaceID rather than selected now.
			lockCheck.Checked = !stream.ReadBoolean();
			mPlacePopupPlaceID = stream.ReadUInt64();
			closedPlacesCheck.Checked = stream.ReadBoolean();
			return true;
		}
		if (code == StorageCode.UIToDoPriorities) {
			// The priority list is rebuilt from scratch and reads its own slot.
			mPriorityList = new PriorityList(mDocument);
			mPriorityList.ReadSlot(stream, code, length);
			return true;
		}
		if (code == StorageCode.UIToDoWindowsPageSetup) {
			// If no page settings exist yet, a clone of the print defaults is the base that
			// ReadDataObject reads into; the same pattern is used for every view's page setup
			// below.
			if (ToDoList.Settings == null) {
				ToDoList.Settings = (System.Drawing.Printing.PageSettings)printDocument.DefaultPageSettings.Clone();
			}
			ToDoList.Settings = Utils.ReadDataObject(stream, ToDoList.Settings);
			return true;
		}
		if (code == StorageCode.UserInterfaceDetailsPanel) {
			this.Read(stream);
			return true;
		}
		if (code == StorageCode.UIDetailsPanelData) {
			ushort val = (ushort) stream.ReadInt16();
			if (Utils.TrySwap16IfNeeded(ref val, 4)) {
				taskDetails.SelectedIndex = (short) val;
			}
			val = (ushort) stream.ReadInt16();
			if (Utils.TrySwap16IfNeeded(ref val, 4)) {
				placeDetails.SelectedIndex = (short) val;
			}
			val = (ushort) stream.ReadInt16();
			if (Utils.TrySwap16IfNeeded(ref val, 4)) {
				appointmentDetails.SelectedIndex = (short) val;
			}
			return true;
		}
		if (code == StorageCode.UserInterfaceOutline) {
			this.Read(stream);
			return true;
		}
		if (code == StorageCode.UIOutlineWishVisiblity) {
			mVisibility = new WishVisibility(mDocument);
			mVisibility.ReadSlot(stream, code, length);
			return true;
		}
		if (code == StorageCode.UIOutlineWindowsPageSetup) {
			if (Outline.Settings == null) {
				Outline.Settings = (System.Drawing.Printing.PageSettings)printDocument.DefaultPageSettings.Clone();
			}
			Outline.Settings = Utils.ReadDataObject(stream, Outline.Settings);
			return true;
		}
		if (code == StorageCode.UserInterfaceBalance) {
			this.Read(stream);
			return true;
		}
		if (code == StorageCode.UIBalanceWindowsPageSetup) {
			if (Accomplishments.Settings == null) {
				Accomplishments.Settings = (System.Drawing.Printing.PageSettings)printDocument.DefaultPageSettings.Clone();
			}
			Accomplishments.Settings = Utils.ReadDataObject(stream, Accomplishments.Settings);
			return true;
		}
		if (code == StorageCode.UserInterfaceMonth) {
			this.Read(stream);
			return true;
		}
		if (code == StorageCode.UIMonthWindowsPageSetup) {
			if (monthView.Settings == null) {
				monthView.Settings = (System.Drawing.Printing.PageSettings)printDocument.DefaultPageSettings.Clone();
			}
			monthView.Settings = Utils.ReadDataObject(stream, monthView.Settings);
			return true;
		}
		if (code == StorageCode.UserInterfaceWeek) {
			this.Read(stream);
			return true;
		}
		if (code == StorageCode.UIWeekWindowsPageSetup) {
			if (weekView.Settings == null) {
				weekView.Settings = (System.Drawing.Printing.PageSettings)printDocument.DefaultPageSettings.Clone();
			}
			weekView.Settings = Utils.ReadDataObject(stream, weekView.Settings);
			return true;
		}
		if (code == StorageCode.UserInterfaceDay) {
			this.Read(stream);
			return true;
		}
		if (code == StorageCode.UIDayWindowsPageSetup) {
			if (dayAppointmentList.Settings == null) {
				dayAppointmentList.Settings = (System.Drawing.Printing.PageSettings)printDocument.DefaultPageSettings.Clone();
			}
			dayAppointmentList.Settings = Utils.ReadDataObject(stream, dayAppointmentList.Settings);
			return true;
		}
		return false;
	}
}

}
