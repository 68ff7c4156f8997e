/*
 * Hosts one planner document in a window and connects it to the outline, to-do list, places,
 * balance charts, calendars and the File, Edit and Task menus. On load the form picks the document
 * source from mFilename: none, an empty string for sample data, an exchange file, or a document
 * file. SetDocument then subscribes to the document's change, selection and place events and
 * points every view at the document. The menu Popup handlers recompute item text and enabled state
 * each time a menu opens, from the selected wish, place or appointment and the current tab. Most
 * edits go through the document's Perform or ActionQueue so that Undo and Redo can reverse them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Palms;

using RenreVo;

namespace Life_Balance
{
	/// <summary>
	/// Summary description for LBForm.
	/// </summary>
	public partial class LBForm : System.Windows.Forms.Form, IStorableObject
	{
		/// <summary>
		/// The document shown by this form; the load failure branches set it to null.
		/// </summary>
		public LifeBalanceDocument Context {
			get { return mDocument; }
		}

		/// <summary>
		/// The outline view control, exposed under this name for callers outside the form.
		/// </summary>
		public Outline WishOutline {
			get { return this.Outline; }
		}

		private void tabControl3_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		private void LBForm_Load(object sender, System.EventArgs e)
		{
            // Every form takes an open-document record from user preferences; the document-file
            // failure branch below frees it again before closing.
            mOpenDocumentInfo = LifeBalanceApplication.UserPreferences.AllocateOpenDocumentInfo();

			// A null name starts an empty document with no file.
			if (mFilename == null) {
				mDocument = new LifeBalanceDocument(this);
				SetDocument(mDocument);
				IsModified = false;
			} else if (mFilename == "") {
				mDocument = new LifeBalanceDocument(this);
                try {
                    string pathname = System.Reflection.Assembly.GetExecutingAssembly().Location;
                    RenreVo.Action ai = new InsertExchangeFileAction(mDocument, System.IO.Path.Combine(System.IO.Path.GetDirectoryName(pathname), "New Sample Data.lbe"));
                    ai.Do();
                } catch {
				    mDocument.CreateInitialData();
                    mDocument.RemapToplevelColors();
                }
                SetDocument(mDocument);
                UpdateToDoList();
                // Cleared so the form holds no file name after the import.
                mFilename = null;
                LifeBalanceApplication.Shared.OpenDocumentSucceeded(this);
                // Set last, after the import and the to-do refresh, so the loaded data does not
                // count as unsaved changes.
                IsModified = false;
            } else if (System.IO.Path.GetExtension(mFilename) == ".lbe") {
				mDocument = new LifeBalanceDocument(this);
                try {
                    RenreVo.Action ai = new InsertExchangeFileAction(mDocument, mFilename);
                    ai.Do();
                } catch {
					mDocument.Close();
					mDocument = null;
					IsModified = false;
					// Under Mono a form closed in its Load is still being shown, and setting its
					// menu on the closed window ends the program.
					Menu = null;
					Close();
					return;
                }
                SetDocument(mDocument);
                mFilename = null;
			} else {
                // For a document file, mFilename is recorded as the autosave path only when it
                // differs from mTargetFilename, and a null target is stored as an empty path.
                mOpenDocumentInfo.AutoSavePathName = mFilename == mTargetFilename ? "" : mFilename;
                mOpenDocumentInfo.DocumentPathName = mTargetFilename == null ? "" : mTargetFilename;

                try {
				    OpenFile(mFilename, mTargetFilename, mUnsavedChanges);
                    LifeBalanceApplication.Shared.OpenDocumentSucceeded(this);
                } catch (System.Exception e2) {
                    LifeBalanceApplication.Shared.OpenDocumentFailed();
                    LifeBalanceApplication.Shared.CloseSplashScreen();

                    MessageBox.Show(String.Format(StrUtils.Localized("LOAD_ERROR_MESSAGE"),
                                                  System.IO.Path.GetFileName(mFilename), e2.Message),
                                    StrUtils.Localized("Life Balance error"), 
                                    MessageBoxButtons.OK, MessageBoxIcon.Stop);

					mDocument.Close();
					mDocument = null;
					IsModified = false;
                    LifeBalanceApplication.UserPreferences.FreeOpenDocumentInfo(mOpenDocumentInfo);
                    mOpenDocumentInfo = null;
					Menu = null;
					Close();
					return;
				}
			}

			try {
                // The HotSync menu shows only when at least one user is known; if the lookup
                // throws, the menu stays hidden.
                hotSyncMenu.Visible = Raltenex.Palm.User.Count > 0;
			} catch {
				hotSyncMenu.Visible = false;
			}

			RespectWorkingArea();

			// Everything from here on runs only after a successful load, because every failure
			// branch above returns.
			UpdateCaption();
			this.BringToFront();
			Activate();

			// Each calendar picker is two arrows wide plus a third of a thumb. With 17-pixel
			// arrows and thumb that is 34 + 5 = 39 pixels, placed 16 pixels inside the right edge
			// of calendarTabs, 9 pixels from the top, and never shorter than a horizontal scroll
			// bar.
			int width = 2*SystemInformation.HorizontalScrollBarArrowWidth + SystemInformation.HorizontalScrollBarThumbWidth / 3;
			int left = calendarTabs.Width - width - 16;
			int height = SystemInformation.HorizontalScrollBarHeight;

			monthYearPicker.Width = width;
			if (monthYearPicker.Height < height) {
				monthYearPicker.Height = height;
			}
			monthYearPicker.Left = left;
			monthYearPicker.Top = 9;

			weekPicker.Width = width;
			if (weekPicker.Height < height) {
				weekPicker.Height = height;
			}
			weekPicker.Left = left;
			weekPicker.Top = 9;

			dayPicker.Width = width;
			if (dayPicker.Height < height) {
				dayPicker.Height = height;
			}
			dayPicker.Left = left;
			dayPicker.Top = 9;

            LifeBalanceApplication.Shared.CloseSplashScreen();

            // The timer is set to fire at the next midnight, so at 23:00 the interval is 3,600,000
            // ms. Timer.Interval must be positive, so a span under 1 ms becomes 1.
            midnightTimer.Enabled = true;
            TimeSpan ts = DateTime.Today.AddDays(1) - DateTime.Now;
            if (ts.TotalMilliseconds >= 1) {
                midnightTimer.Interval = (int)ts.TotalMilliseconds;
            } else {
                midnightTimer.Interval = 1;
            }
            
            // All four file dialogs start in the user's documents folder; openItem_Click later
            // moves the open dialog to the current document's folder.
            exportFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            insertFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		}

		/// <summary>
		/// Keeps the window on the working area. Size is clamped first, so a window that overhangs
		/// can be shifted back without its top or left leaving the area. With a working-area bottom
		/// of 1040 and a window bottom of 1100, Top moves up by 60.
		/// </summary>
		private void RespectWorkingArea() {
			this.Width = Math.Min(this.Width, SystemInformation.WorkingArea.Width);
			this.Height = Math.Min(this.Height, SystemInformation.WorkingArea.Height);
			int top = SystemInformation.WorkingArea.Top;
			int bottom = SystemInformation.WorkingArea.Bottom;
			int left = SystemInformation.WorkingArea.Left;
			int right = SystemInformation.WorkingArea.Right;
			
			if (this.Top < top) {
				this.Top = top;
			}
			if (this.Bottom > bottom) {
				this.Top -= this.Bottom - bottom;
			}
			if (this.Left < left) {
				this.Left = left;
			}
			if (this.Right > right) {
				this.Left -= this.Right - right;
			}
		}

		/// <summary>
		/// Connects a loaded document to every view: it subscribes to the document's events, gives
		/// each view the document, builds the place list and sets the calendars' starting dates.
		/// </summary>
		private void SetDocument(LifeBalanceDocument document)
		{
			// set the information not specific to an outline
			document.OnChangedWishCredits	+= new ChangedWishCreditsHandler(ChangedWishForUpdate);
			document.OnChangedWishDone		+= new ChangedWishDoneHandler(ChangedWishForUpdate);
			document.OnChangedWishPlace		+= new ChangedWishPlaceHandler(ChangedWishForUpdate);
			document.OnChangedWishImportance+= new ChangedWishImportanceHandler(ChangedWishForUpdate);
			document.OnChangedWishSchedule	+= new ChangedWishScheduleHandler(ChangedWishForUpdate);
			document.OnChangedWishPeriod	+= new ChangedWishPeriodHandler(ChangedWishForUpdate);
			document.OnChangedWishLeadTime	+= new ChangedWishLeadTimeHandler(ChangedWishForUpdate);
			document.OnChangedWishIsStaged	+= new ChangedWishIsStagedHandler(ChangedWishForUpdate);

			document.OnChangedIncludedPlaces += new ChangedIncludedPlacesHandler(ChangedIncludedPlaces);

			document.OnChangedActionQueueSerialNumber += new ChangedActionQueueSerialNumberHandler(ChangedActionQueueSerialNumber);

			// the priority list
			ToDoList.Context = document;
			Place place;
			// A non-zero mPlacePopupPlaceID restores a previously chosen place once; it is reset
			// to 0 right after, and 0 selects all places.
			if (mPlacePopupPlaceID != 0) {
				place = Place.FindExistingPlace(document, mPlacePopupPlaceID);
			} else {
				place = Place.AllPlaces;
			}
			mPlacePopupPlaceID = 0;
			
			// The priority list is built once and kept for later calls; UpdateToDoList refreshes
			// it in place.
			if (mPriorityList == null) {
				mPriorityList = new PriorityList(document);
			}
			ToDoList.WishCursor = new WishPriorityCursor(document, mPriorityList, place, closedPlacesCheck.Checked);

			// the place popup
			placePopup.Context = document;
			placePopup.ShowAllPlaces = true;
			placePopup.Text = place.Name;

			// the lock popup
			if (mUnlocked) {
				toolTips.SetToolTip(lockCheck, sTTlockCheckUnlocked);
			} else {
				toolTips.SetToolTip(lockCheck, sTTlockCheckLocked);
			}

			// the outline view
			this.Outline.Context = document;
            // A saved outline visibility is applied only when one exists; otherwise the outline
            // keeps its own.
            if (mVisibility != null) {
                this.Outline.Visibility = mVisibility;
            }

			// the accomplishments
			Accomplishments.Context = document;
			Accomplishments.WishCursor = new AccomplishmentsCursor(document);

			// the places
			document.OnRenamedPlace	 += new RenamedPlaceHandler(RenamedPlace);
			document.OnCreatedPlace	 += new CreatedPlaceHandler(CreatedPlace);
			document.OnDeletedPlace	 += new DeletedPlaceHandler(DeletedPlace);

			// the task details
			taskDetails.Context = document;
			taskDetails.Wish = document.SelectedWish;
			document.OnSelectedWish		+= new SelectedWishHandler(SelectedWish);
			document.OnDeselectedWish	+= new DeselectedWishHandler(DeselectedWish);

			document.OnSelectedPlace	+= new SelectedPlaceHandler(SelectedPlace);
			document.OnDeselectedPlace	+= new DeselectedPlaceHandler(DeselectedPlace);

			placesView.Items.Clear();

			// Places are listed alphabetically. A place with annotations gets image 7, and the
			// image list is attached only when some place has annotations, so otherwise the rows
			// show no images.
			Place[] places = document.GetAlphabeticPlaces();
			ListViewItem[] items = new ListViewItem[places.GetLength(0)];
			for (int i = 0 ; i < places.GetLength(0) ; i++) {
				if (places[i].HasAnnotations()) {
					items[i] = new ListViewItem(places[i].Name, 7);
				} else {
					items[i] = new ListViewItem(places[i].Name);
				}
				// Tag holds the Place so that SelectedPlace can find the row by reference.
				items[i].Tag = places[i];
			}
			if (document.HasPlaceAnnotations()) {
				placesView.SmallImageList = imageList1;
			} else {
				placesView.SmallImageList = null;
			}
			placesView.Items.AddRange(items);

			placeDetails.Context = document;
			placeDetails.Place = document.SelectedPlace;

			// accomplishments
			desiredPieChart.Document = document;
			actualPieChart.Document = document;

			document.OnChangedWishName		  += new ChangedWishNameHandler(ChangedWishName);
			document.OnMovedWishSection       += new MovedWishSectionHandler(MovedWishSection);
			document.OnChangedWishSectionExistence += new ChangedWishSectionExistenceHandler(ChangedWishSectionExistence);

			// calendar

			monthYearPicker.Minimum = -32767;
			monthYearPicker.Maximum = 32766;

			monthView.Document = document;
			// The month, week and day views all start on today's date.
			monthView.Year = DateTime.Today.Year;
			monthView.Month = DateTime.Today.Month;
			UpdateMonthYearLabel();

			weekPicker.Minimum = -32767;
			weekPicker.Maximum = 32766;

			weekView.Document = document;
			weekView.StartOfWeek = DateTime.Now;
			UpdateWeekLabel();

			dayPicker.Minimum = -32767;
			dayPicker.Maximum = 32766;

			mStartDate = DateTime.Now.Date;
			// initialize the appointment list view
			dayAppointmentList.Document = document;
			dayAppointmentList.SetTimeRange(mStartDate.Date, mStartDate.Date.AddDays(1));
			UpdateDayLabel();

			appointmentDetails.Context = document;
			appointmentDetails.Appointment = document.SelectedAppointment;
			document.OnSelectedAppointment   += new SelectedAppointmentHandler(SelectedAppointment);
			document.OnDeselectedAppointment += new DeselectedAppointmentHandler(DeselectedAppointment);

			mReconciliationDialog.Document = document;

			if (mPreferencesDialog != null) {
				mPreferencesDialog.Document = document;
			}

			// The task creation items follow the license check: when major features are off both
			// are disabled, and on the Places tab only the subtask item is disabled.
			CheckLicense();
			if (document.MajorFeaturesAreEnabled) {
				UpdateIfUnlocked();
				taskItem.Enabled = true;
				subtaskItem.Enabled = (TabsControl.SelectedTab != Places);
			} else {
				taskItem.Enabled = subtaskItem.Enabled = false;
			}
		}

        /// <summary>
        /// Runs whenever the action queue's serial number changes, so the caption is refreshed
        /// after each change to the queue.
        /// </summary>
        private void ChangedActionQueueSerialNumber()
        {
            UpdateCaption();
        }

        /// <summary>
        /// Selecting a pie slice highlights it in both charts and narrows the accomplishments list
        /// to that top-level task; -1 clears the selection and restores a cursor over all tasks.
        /// Nothing happens when the slice is already selected. The cast relies on the cursor being
        /// an AccomplishmentsCursor, which SetDocument and the -1 branch both install.
        /// </summary>
        public void SelectSlice(int slice)
		{
			if (slice != mSelectedSlice) {
				mSelectedSlice = slice;

				desiredPieChart.SelectSlice(slice);
				actualPieChart.SelectSlice(slice);

				if (slice == -1) {
					sliceLabel.Text = "";
					Accomplishments.WishCursor = new AccomplishmentsCursor(mDocument);
				} else {
					Wish wish = mDocument.FindExistingToplevelWishByIndex(slice);
					sliceLabel.Text = wish.Name;
					((AccomplishmentsCursor)Accomplishments.WishCursor).SetSection(wish);
				}
			}
		}

		/// <summary>
		/// When SelectedField is non-zero, the form switches to the outline tab and scrolls to the
		/// wish. In every case the details pane follows the wish and any place selection in the
		/// places list is cleared.
		/// </summary>
		private void SelectedWish(Wish wish)
		{
			if (mDocument.SelectedField != 0) {
				TabsControl.SelectedTab = OutlineTab;
				this.Outline.MakeWishVisible(wish);
			}
			taskDetails.Wish = wish;
			DeselectCurrentPlace();

			calendarTabs.Refresh();
		}

		private void DeselectedWish(Wish wish) 
		{
			taskDetails.Wish = null;
		}

		/// <summary>
		/// Selects the matching row by reference, stopping at the first match; a non-zero
		/// SelectedField also switches to the Places tab.
		/// </summary>
		private void SelectedPlace(Place newPlace)
		{
			placeDetails.Place = newPlace;
			foreach(ListViewItem item in placesView.Items) {
				if ((Place)item.Tag == newPlace) {
					item.Focused = item.Selected = true;
					break;
				}
			}

			if (mDocument.SelectedField != 0) {
				TabsControl.SelectedTab = Places;
				placeDetails.Place = newPlace;
			}
		}

		private void DeselectedPlace(Place oldPlace)
		{
			placeDetails.Place = null;
			if (placesView.SelectedItems.Count > 0) {
				ListViewItem item = placesView.SelectedItems[0];
				item.Selected = item.Focused = false;
			}
		}

		/// <summary>
		/// Same steps as DeselectedPlace, used when a wish takes the selection.
		/// </summary>
		private void DeselectCurrentPlace()
		{
			placeDetails.Place = null;
			if (placesView.SelectedItems.Count > 0) {
				ListViewItem item = placesView.SelectedItems[0];
				item.Selected = item.Focused = false;
			}
		}

		/// <summary>
		/// Sets sExiting and resets sExitCanceled, then closes every other document window. It
		/// walks the list from the end so that indexes stay valid if closing a window removes its
		/// entry; this window closes last.
		/// </summary>
		private void exitItem_Click(object sender, System.EventArgs e)
		{
			int i;
			int n = LifeBalanceDocument.OpenDocuments.Count;

			sExiting = true;
			sExitCanceled = false;
			for (i = n - 1 ; i >= 0 ; i--) {
				LifeBalanceDocument doc = LifeBalanceDocument.OpenDocuments[i];
				if (doc.TopLevel != this) {
					doc.TopLevel.Invoke((MethodInvoker)delegate {
					doc.TopLevel.BringToFront();
					doc.TopLevel.Close();
					});
				}
			}

			Close();
			// Every window runs on this thread, so each has closed or cancelled the exit by now;
			// after a cancelled exit, later closes work as before it.
			sExiting = false;
		}

		private void CollapseAll_Click(object sender, System.EventArgs e)
		{
			this.Outline.CollapseAll();
		}

		private void ExpandAll_Click(object sender, System.EventArgs e)
		{
			this.Outline.ExpandAll();
		}

		/// <summary>
		/// Enables collapse and expand only on the outline tab, and relabels the new-item menu on
		/// the Places tab, where subtasks are not offered; focus moves to the list on the chosen
		/// tab.
		/// </summary>
		private void TabsControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			CollapseAll.Enabled = ExpandAll.Enabled = (TabsControl.SelectedTab == OutlineTab);
			if (mDocument != null && mDocument.MajorFeaturesAreEnabled) {
				taskItem.Enabled = true;
				if (TabsControl.SelectedTab == Places) {
					taskItem.Text = StrUtils.Localized("New Place");
					subtaskItem.Enabled = false;
					if (placesView.SelectedItems.Count > 0) {
						placesView.Focus();
					}
				} else {
					taskItem.Text = StrUtils.Localized("New Task");
					subtaskItem.Enabled = true;
					if (TabsControl.SelectedTab == OutlineTab) {
						this.Outline.SetFocus();
					} else if (TabsControl.SelectedTab == ToDoTab) {
						ToDoList.SetFocus();
					} else if (TabsControl.SelectedTab == Balance) {
						Accomplishments.SetFocus();
					}
				}
			} else {
				taskItem.Enabled = subtaskItem.Enabled = false;
			}
			IsModified = true;
		}

		/// <summary>
		/// Rebuilt every time the Edit menu opens. Undo and redo names come from the queue, and a
		/// null name disables the item.
		/// </summary>
		private void editMenu_Popup(object sender, System.EventArgs e)
		{
			ActionQueue queue = mDocument.ActionQueue;
			// undo && redo
			if (queue.CurrentUndoActionName != null) {
				undoMenuItem.Text = StrUtils.Localized("&Undo ") + queue.CurrentUndoActionName;
				undoMenuItem.Enabled = true;
			} else {
				undoMenuItem.Enabled = false;
				undoMenuItem.Text = StrUtils.Localized("&Undo");
			}
			if (queue.CurrentRedoActionName != null) {
				redoMenuItem.Text = StrUtils.Localized("&Redo ") + queue.CurrentRedoActionName;
				redoMenuItem.Enabled = true;
			} else {
				redoMenuItem.Enabled = false;
				redoMenuItem.Text = StrUtils.Localized("&Redo");
			}

			// duplicate
			if (mDocument.SelectedWish != null && TabsControl.SelectedTab == OutlineTab) {
				duplicateItem.Text = StrUtils.Localized("Dup&licate Task", "Duplicate task menu item");
				duplicateItem.Enabled = true;
			} else if (mDocument.SelectedPlace != null && TabsControl.SelectedTab == Places) {
				duplicateItem.Text = StrUtils.Localized("Dup&licate Place", "Duplicate place menu item");
				duplicateItem.Enabled = true;
			} else {
				duplicateItem.Text = StrUtils.Localized("Dup&licate", "Generic Duplicate menu item");
				duplicateItem.Enabled = false;
			}
			// Delete is first enabled for text editing in a box, then any selection overrides
			// that, checked in the order task, place, event.
			deleteItem.Text = StrUtils.Localized("Delete", "Delete object");
			deleteItem.Enabled = mCurrentTextBox != null || mCurrentComboBox != null;
			if (mDocument.SelectedWish != null) {
				deleteItem.Text = StrUtils.Localized("&Delete Task", "Delete task menu item");
				deleteItem.Enabled = true;
			} else if (mDocument.SelectedPlace != null) {
				deleteItem.Text = StrUtils.Localized("&Delete Place", "Delete place menu item");
				deleteItem.Enabled = true;
			} else if (mDocument.SelectedAppointment != null) {
				deleteItem.Text = StrUtils.Localized("&Delete Event", "Delete appointment menu item");
				deleteItem.Enabled = true;
			}

			// cut
			cutItem.Enabled = false;
			copyItem.Enabled = false;
			pasteItem.Enabled = false;
			clearItem.Enabled = false;
			allItem.Enabled = false;
			// Clipboard items need an active text or combo box: Cut and Copy also need selected
			// text, and Paste needs text on the clipboard.
			if (mCurrentTextBox != null || mCurrentComboBox != null) {
				clearItem.Enabled = true;
				allItem.Enabled = true;
				if ((mCurrentTextBox != null && mCurrentTextBox.SelectionLength != 0) ||
					(mCurrentComboBox != null && mCurrentComboBox.SelectionLength != 0)) {
					cutItem.Enabled = true;
					copyItem.Enabled = true;
				}
				if (Clipboard.GetDataObject()?.GetDataPresent(DataFormats.Text) == true) {
					pasteItem.Enabled = true;
				}
			}

			// find again
			findAgainItem.Enabled = (sGlobalFindText != "");
		}

		private void undoMenuItem_Click(object sender, System.EventArgs e)
		{
			mDocument.ActionQueue.Undo();
		}

		private void redoMenuItem_Click(object sender, System.EventArgs e)
		{
			mDocument.ActionQueue.Redo();
		}


		/// <summary>
		/// Rebuilt every time the Task menu opens; items start disabled and are enabled from the
		/// selected wish.
		/// </summary>
		private void taskMenu_Popup(object sender, System.EventArgs e)
		{
			collapseItem.Enabled = false;
			expandItem.Enabled = false;
			selectNextItem.Enabled = false;
			selectPreviousItem.Enabled = false;
			Wish wish = mDocument.SelectedWish;

			if (wish != null) {
				WishList list;

				// Only one of expand and collapse is enabled, whichever matches the wish's current
				// display state, because both items call the same ToggleTriangle.
				if (wish.HasExistingChildren()) {
					if (this.Outline.WishCursor.DisplayCollapsed(wish)) {
						expandItem.Enabled = true;
					} else {
						collapseItem.Enabled = true;
					}
				}

				// Next and previous are checked against the list on the current tab, defaulting to
				// the outline.
				list = this.Outline;
				if (TabsControl.SelectedTab == ToDoTab) {
					list = ToDoList;
				} else if (TabsControl.SelectedTab == Balance) {
					list = Accomplishments;
				}

				selectNextItem.Enabled = (list.WishToBeSelected(wish, WishList.SelectDir.Next) != null);
				selectPreviousItem.Enabled = (list.WishToBeSelected(wish, WishList.SelectDir.Prev) != null);

				completeMenuItem.Text = wish.WishIsDone ? "&Mark as Not Done" : "&Mark as Done";
			}

			// These checks also run when no wish is selected, and then they receive null.
			if (SkipAction.CanSkip(wish)) {
				skipMenuItem.Enabled = true;
			} else {
				skipMenuItem.Enabled = false;
			}
			if (PostponeAction.CanPostpone(wish)) {
				postponeMenuItem.Enabled = true;
			} else {
				postponeMenuItem.Enabled = false;
			}
			if (CatchUpAction.CanCatchUp(wish)) {
				catchUpMenuItem.Enabled = true;
			} else {
				catchUpMenuItem.Enabled = false;
			}
			completeMenuItem.Enabled = wish != null;
			// Moving a task is offered only while the outline holds focus.
			moveUpMenuItem.Enabled = (this.Outline.ContainsFocus && MoveTaskUpAction.CanDo(wish));
			moveDownMenuItem.Enabled = (this.Outline.ContainsFocus && MoveTaskDownAction.CanDo(wish));
			moveLeftMenuItem.Enabled = (this.Outline.ContainsFocus && MoveTaskLeftAction.CanDo(wish));
			moveRightMenuItem.Enabled = (this.Outline.ContainsFocus && MoveTaskRightAction.CanDo(wish));

			if (TabsControl.SelectedTab == Balance) {
				resetItem.Enabled = true;
			} else {
				resetItem.Enabled = false;
			}
		}

		/// <summary>
		/// Both items toggle; taskMenu_Popup enables only the one that fits the current state.
		/// </summary>
		private void collapseItem_Click(object sender, System.EventArgs e)
		{
			this.Outline.ToggleTriangle();
		}

		private void expandItem_Click(object sender, System.EventArgs e)
		{
			this.Outline.ToggleTriangle();
		}

		/// <summary>
		/// Duplicates the selected task through the outline, or else the selected place as an
		/// undoable action; a task takes precedence.
		/// </summary>
		private void duplicateItem_Click(object sender, System.EventArgs e)
		{
			if (mDocument.SelectedWish != null) {
				this.Outline.Duplicate();
			} else if (mDocument.SelectedPlace != null) {
				mDocument.Perform(StrUtils.Localized("Duplicate Place", "Duplicate Place action"),
					new DuplicatePlaceAction(mDocument, mDocument.SelectedPlace));
			}
		}

		/// <summary>
		/// Combo box helpers for the Edit menu, doing by hand what a TextBox does itself. Paste
		/// prefers Unicode text and falls back to plain text; with neither on the clipboard the box
		/// is left unchanged.
		/// </summary>
		private void Cut(ComboBox box)
		{
			Clipboard.SetDataObject(box.SelectedText);
			box.SelectedText = "";
		}

		private void Copy(ComboBox box)
		{
			Clipboard.SetDataObject(box.SelectedText);
		}

		private void Paste(ComboBox box)
		{
			IDataObject o = Clipboard.GetDataObject();
			if (o.GetDataPresent(DataFormats.UnicodeText)) {
				box.SelectedText = o.GetData(DataFormats.UnicodeText).ToString();
			} else if (o.GetDataPresent(DataFormats.Text)) {
				box.SelectedText = o.GetData(DataFormats.Text).ToString();
			}
		}

		private void Clear(ComboBox box)
		{
			box.Text = "";
		}

		/// <summary>
		/// Works on whichever of the text box or combo box is current, preferring the text box. The
		/// TypingAction is built from the control before the edit and queued after it, so keep that
		/// order.
		/// </summary>
		private void cutItem_Click(object sender, System.EventArgs e)
		{
			TypingAction action;
			if (mCurrentTextBox != null) {
				action = new TypingAction(mCurrentTextBox);
				mCurrentTextBox.Cut();
 			} else {
				action = new TypingAction(mCurrentComboBox);
				Cut(mCurrentComboBox);
			}

			mDocument.ActionQueue.Perform(StrUtils.Localized("Cut"), action);
		}

		private void copyItem_Click(object sender, System.EventArgs e)
		{
			if (mCurrentTextBox != null) {
				mCurrentTextBox.Copy();
			} else {
				Copy(mCurrentComboBox);
			}
		}

		/// <summary>
		/// Paste here also prefers Unicode text over plain text.
		/// </summary>
		private void pasteItem_Click(object sender, System.EventArgs e)
		{
			TypingAction action;
			if (mCurrentTextBox != null) {
				action = new TypingAction(mCurrentTextBox);
				IDataObject o = Clipboard.GetDataObject();
				if (o.GetDataPresent(DataFormats.UnicodeText)) {
					mCurrentTextBox.SelectedText = o.GetData(DataFormats.UnicodeText).ToString();
				} else if (o.GetDataPresent(DataFormats.Text)) {
					mCurrentTextBox.SelectedText = o.GetData(DataFormats.Text).ToString();
				}
			} else {
				action = new TypingAction(mCurrentComboBox);
				Paste(mCurrentComboBox);
			}

			mDocument.ActionQueue.Perform(StrUtils.Localized("Paste"), action);
		}

		private void clearItem_Click(object sender, System.EventArgs e)
		{
			TypingAction action;
			if (mCurrentTextBox != null) {
				action = new TypingAction(mCurrentTextBox);
				mCurrentTextBox.Clear();
			} else {
				action = new TypingAction(mCurrentComboBox);
				Clear(mCurrentComboBox);
			}

			mDocument.ActionQueue.Perform(StrUtils.Localized("Clear"), action);
		}

		/// <summary>
		/// Select All changes no text, so it is not queued.
		/// </summary>
		private void allItem_Click(object sender, System.EventArgs e)
		{
			if (mCurrentTextBox != null) {
				mCurrentTextBox.SelectAll();
			} else {
				mCurrentComboBox.SelectAll();
			}
		}

		private void updateBtn_Click(object sender, System.EventArgs e)
		{
			UpdateToDoList();
		}

		/// <summary>
		/// Refreshes the priority list and replaces the to-do cursor, disposing the old one first,
		/// using the place chosen in the popup and the closed-places option. Does nothing when
		/// major features are disabled.
		/// </summary>
		private void UpdateToDoList()
		{
			if (mDocument.MajorFeaturesAreEnabled) {
				mPriorityList.Update();
				if (ToDoList.WishCursor != null) {
					ToDoList.WishCursor.Dispose();
				}
				ToDoList.WishCursor = new WishPriorityCursor(mDocument, mPriorityList,
					(Place)placePopup.SelectedItem, closedPlacesCheck.Checked);
			}
		}

		/// <summary>
		/// Deletes the selected task, else the place, else the event. A place is deleted only after
		/// the deletion dialog returns OK, and the action gets the dialog's SelectedPlace. An event
		/// goes through CheckForAppointmentModification rather than straight to the queue.
		/// </summary>
		private void deleteItem_Click(object sender, System.EventArgs e)
		{
			if (mDocument.SelectedWish != null) {
				mDocument.ActionQueue.Perform(StrUtils.Localized("Delete Task", "Delete task action"),
					new DeleteWishSectionAction(mDocument));
			} else if (mDocument.SelectedPlace != null) {
				PlaceDeletionDialog dialog = mPlaceDeletionDialog;
				dialog.Context = mDocument;
				dialog.Place = mDocument.SelectedPlace;
				if (dialog.ShowDialog(this.TopLevelControl) == DialogResult.OK) {
					mDocument.ActionQueue.Perform(StrUtils.Localized("Delete Place", "Delete place action"),
						new DeletePlaceAction(mDocument, dialog.SelectedPlace));
				}
			} else if (mDocument.SelectedAppointment != null) {
				CheckForAppointmentModification(StrUtils.Localized("Delete event"),
					new DeleteAppointmentAction(mDocument));
			}
		}

		private void taskBtn_Click(object sender, System.EventArgs e)
		{
			NewTask();
		}

		private void subtaskBtn_Click(object sender, System.EventArgs e)
		{
			NewSubtask();
		}

		private void taskItem_Click(object sender, System.EventArgs e)
		{
			if (TabsControl.SelectedTab == Places) {
				Focus();
				NewPlace();
			} else {
				NewTask();
			}
		}

		private void subtaskItem_Click(object sender, System.EventArgs e)
		{
			NewSubtask();
		}

		/// <summary>
		/// Adds a task and moves focus to the visible task list; NewSubtask differs only in passing
		/// 1 instead of 0.
		/// </summary>
		public void NewTask()
		{
			if (mDocument.MajorFeaturesAreEnabled) {
				mDocument.ActionQueue.Perform(StrUtils.Localized("New Task"),
					new NewWishAction(mDocument, StrUtils.Localized("New Task"), 0));
				FocusOnWishlist();
			}
		}

		void NewSubtask()
		{
			if (mDocument.MajorFeaturesAreEnabled) {
				mDocument.ActionQueue.Perform(StrUtils.Localized("New Subtask"),
					new NewWishAction(mDocument, StrUtils.Localized("New Task"), 1));
				FocusOnWishlist();
			}
		}

		/// <summary>
		/// Focuses the first visible list in the order outline, to-do, accomplishments; if none is
		/// visible, focus stays where it is.
		/// </summary>
		void FocusOnWishlist()
		{
			if (this.Outline.Visible) {
				this.Outline.Focus();
				return;
			}

			if (ToDoList.Visible) {
				ToDoList.Focus();
				return;
			}
			
			if (Accomplishments.Visible) {
				Accomplishments.Focus();
				return;
			}
		}

		/// <summary>
		/// Adds a place, focuses the places list when it is shown, and queues an edit of the
		/// places.
		/// </summary>
		void NewPlace()
		{
			mDocument.Perform(StrUtils.Localized("New Place"), new NewPlaceAction(mDocument));
			if (placesView.Visible) {
				placesView.Focus();
			}
			QueuePlacesOperation(PlacesOp.Edit);
		}

		private void newPlaceBtn_Click(object sender, System.EventArgs e)
		{
			NewPlace();
		}

		/// <summary>
		/// Starts the open dialog in the current document's folder when the document has a file;
		/// otherwise the dialog restores the working directory when it closes.
		/// </summary>
		private void openItem_Click(object sender, System.EventArgs e)
		{
            if (mDocument.Filename != null) {
                openFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(mDocument.Filename);
                openFileDialog.FileName = "";
                openFileDialog.RestoreDirectory = false;
            } else {
                openFileDialog.FileName = "";
                openFileDialog.RestoreDirectory = true;
            }

			openFileDialog.ShowDialog();
		}

		/// <summary>
		/// A ".lbd" path already open in another window brings that window forward instead. The
		/// match is exact string equality, so "C:\a.lbd" and "c:\A.lbd" count as different files.
		/// All other paths, including exchange files, are always opened anew.
		/// </summary>
		private void openFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
            string pathname = openFileDialog.FileName;
            if (System.IO.Path.GetExtension(pathname) == ".lbd") {
                foreach(LifeBalanceDocument doc in LifeBalanceDocument.OpenDocuments) {
                    if (doc.Filename == pathname) {
                        doc.TopLevel.BringToFront();
                        return;
                    }
                }
            }

            new LBFormOpener(pathname);
		}
	}
}
