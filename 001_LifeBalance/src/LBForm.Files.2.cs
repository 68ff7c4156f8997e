/*
 * Handles the main form's menu, button, picker and window-message events, and routes most edits
 * through mDocument's ActionQueue as named, localized actions. Clipboard and clear commands act on
 * mCurrentTextBox when it is set and otherwise on mCurrentComboBox. Files open through
 * LBFormOpener, load inside an mIsInitializing guard and are sanity-checked, and they are saved
 * through the save dialog or directly under their current name. The to-do list's
 * WishPriorityCursor is disposed and rebuilt whenever the place filter, the closed-places option
 * or the priorities change. OnNotifyMessage and OnClosing handle saving and reloading around a
 * sync, activation by a second instance, and save prompts on close.
 */
using System;
using System.IO;
using System.Drawing;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using Life_Balance.Controls;

using RenreVo;
using System.Text;

namespace Life_Balance {
   public partial class LBForm : Form, IStorableObject {
      /// <summary>
      /// Creates a TypingAction over the focused control before its text changes, then hands it to
      /// the action queue after the paste under the localized name "Paste". If the clipboard holds
      /// Unicode text, that is used; plain text is the fallback. If it holds neither, the text box
      /// is untouched but the action is still performed. When mCurrentTextBox is null, the combo
      /// box is taken as the target.
      /// </summary>
      private void pasteItem_Click(object sender, System.EventArgs e)
      {
         TypingAction wAction;

         if (mCurrentTextBox != null) {
            wAction = new TypingAction(mCurrentTextBox);

            IDataObject iData = Clipboard.GetDataObject();
            if (iData.GetDataPresent(DataFormats.UnicodeText)) {
               mCurrentTextBox.SelectedText = iData.GetData(DataFormats.UnicodeText).ToString();
            } else if (iData.GetDataPresent(DataFormats.Text)) {
               mCurrentTextBox.SelectedText = iData.GetData(DataFormats.Text).ToString();
            }
         } else {
            wAction = new TypingAction(mCurrentComboBox);
            Paste(mCurrentComboBox);
         }

         mDocument.ActionQueue.Perform(StrUtils.Localized("Paste",""), (RenreVo.Action)wAction);
      }

      /// <summary>
      /// Works like paste: the TypingAction is created over the control before the clear and
      /// performed afterwards under the name "Clear".
      /// </summary>
      private void clearItem_Click(object sender, System.EventArgs e)
      {
         TypingAction wAction;
         if (mCurrentTextBox != null) {
            wAction = new TypingAction(mCurrentTextBox);
            mCurrentTextBox.Clear();
         } else {
            wAction = new TypingAction(mCurrentComboBox);
            Clear(mCurrentComboBox);
         }

         mDocument.ActionQueue.Perform(StrUtils.Localized("Clear",""), (RenreVo.Action)wAction);
      }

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
      /// Does nothing while major features are disabled. Otherwise it refreshes mPriorityList and
      /// then rebuilds the to-do cursor from it. It uses the place chosen in placePopup and the
      /// closed-places checkbox. The previous cursor is disposed before being replaced.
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
      /// Deletes whatever is selected, checking in this order: a wish, then a place, then an
      /// appointment. A place deletion needs the reused place dialog to return OK, and the dialog's
      /// SelectedPlace is passed on to DeletePlaceAction. An appointment deletion goes through
      /// CheckForAppointmentModification, which may ask which instances of a repeating event to
      /// affect before performing the action.
      /// </summary>
      private void deleteItem_Click(object sender, System.EventArgs e)
      {
         if (mDocument.SelectedWish != null) {
            mDocument.ActionQueue.Perform(StrUtils.Localized("Delete Task", "Delete task action"),
                                          new DeleteWishSectionAction(mDocument));
         } else if (mDocument.SelectedPlace != null) {
            PlaceDeletionDialog wDialog = mPlaceDeletionDialog;
            wDialog.Context             = mDocument;
            wDialog.Place               = mDocument.SelectedPlace;

            if (wDialog.ShowDialog(TopLevelControl) == DialogResult.OK) {
               mDocument.ActionQueue.Perform(StrUtils.Localized("Delete Place", "Delete place action"),
                                             new DeletePlaceAction(mDocument, wDialog.SelectedPlace));
            }
         } else if (mDocument.SelectedAppointment != null) {
            CheckForAppointmentModification(StrUtils.Localized("Delete event",""), 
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

      /// <summary>
      /// The same menu item creates a place while the Places tab is showing and a task on any other
      /// tab. The form takes focus before the place is added.
      /// </summary>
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
      /// NewTask and NewSubtask build the same NewWishAction with the same default name "New Task".
      /// They differ only in the last argument, 0 here and 1 for a subtask. Afterwards focus moves
      /// to whichever wish view is visible.
      /// </summary>
      public void NewTask()
      {
         if (mDocument.MajorFeaturesAreEnabled) {
            mDocument.ActionQueue.Perform(StrUtils.Localized("New Task",""), new NewWishAction(mDocument, 
                                          StrUtils.Localized("New Task",""), 0));

            FocusOnWishlist();
         }
      }

      private void NewSubtask()
      {
         if (mDocument.MajorFeaturesAreEnabled) {
            mDocument.ActionQueue.Perform(StrUtils.Localized("New Subtask",""), new NewWishAction(mDocument, 
                                          StrUtils.Localized("New Task",""), 1));

            FocusOnWishlist();
         }
      }

      private void FocusOnWishlist()
      {
         if (Outline.Visible) {
            Outline.Focus();
         } else if (ToDoList.Visible) {
            ToDoList.Focus();
         } else if (Accomplishments.Visible) {
            Accomplishments.Focus();
         }
      }

      /// <summary>
      /// After the place is added, a PlacesOp.Edit is queued for the places view rather than run at
      /// once.
      /// </summary>
      private void NewPlace()
      {
         mDocument.Perform(StrUtils.Localized("New Place",""), new NewPlaceAction(mDocument));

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
      /// When the document has a file, the dialog starts in that file's folder; an untitled
      /// document leaves the start folder to the dialog. The file is opened later, in
      /// openFileDialog_FileOk.
      /// </summary>
      private void openItem_Click(object sender, System.EventArgs e)
      {
         if (mDocument.Filename != null) {
            openFileDialog.InitialDirectory = Path.GetDirectoryName(mDocument.Filename);
            openFileDialog.FileName         = "";
            openFileDialog.RestoreDirectory = false;
         } else {
            openFileDialog.FileName         = "";
            openFileDialog.RestoreDirectory = true;
         }

         openFileDialog.ShowDialog();
      }

      /// <summary>
      /// Only targets whose extension is exactly ".lbd" are matched against open documents. The
      /// match compares the full path strings exactly, so a match only brings the existing window
      /// forward. Anything else, including an unmatched .lbd file, gets a new LBFormOpener.
      /// </summary>
      private void openFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
      {
         string wTargetFilename = openFileDialog.FileName;

         // If the file being opened is already open, bring it to the top rather than
         // opening it up again.
         if (Path.GetExtension(wTargetFilename) == ".lbd") {
            foreach (LifeBalanceDocument wDoc in mDocument.OpenDocuments) {
               if (wDoc.Filename == wTargetFilename) {
                  wDoc.TopLevel.BringToFront();
                  return;
               }
            }
         }
         new LBFormOpener(wTargetFilename);
      }

      /// <summary>
      /// Reads the file and names the document after it, with no unsaved changes.
      /// </summary>
      private void OpenFile(string filename)
      {
         OpenFile(filename, filename, false);
      }

      /// <summary>
      /// Reads the data from savedFilename but gives the new document and mFilename the name
      /// targetFilename. The read runs with mIsInitializing set, so the place-popup and
      /// closed-places handlers return early and don't mark the document modified while controls
      /// are filled. The finally block clears the flag even if Read throws, and the exception still
      /// propagates. IsModified is set only after SetDocument has attached the document.
      /// </summary>
      private void OpenFile(string savedFilename, string targetFilename, bool unsavedChanges)
      {
         mDocument = new LifeBalanceDocument(this, targetFilename);
         mFilename = targetFilename;

         mIsInitializing = true;

         try {
            mDocument.Read(savedFilename);
         } finally {
            mIsInitializing = false;
         }

         SetDocument(mDocument);

         IsModified = unsavedChanges;

         // Automatically check the data on the file read.  If any errors were
         // encountered then inform the user and mark the document as modified in
         // hopes that they'll re-save it.
         WinSanityChecker wSaneCheckReport = new WinSanityChecker();
         // WinSanityChecker collects any problems the document's own check finds. If it found
         // some, the user is warned and IsModified is forced to true, so the repaired data counts
         // as unsaved even when unsavedChanges was false.
         mDocument.SanityCheck(wSaneCheckReport);

         if (wSaneCheckReport.FoundProblems) {
            MessageBox.Show(this, 
                            String.Format(StrUtils.Localized("The file you just opened ({0}) contained data" +
                                                             " that was not self-consistent.  Your data has" +
                                                             " been repaired but not saved.", ""), 
                                              Path.GetFileName(mFilename)), 
                            StrUtils.Localized("Life Balance Warning", ""), 
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Warning);
            IsModified = true;
         }

         mDocument.RemapToplevelColors();
      }


      /// <summary>
      /// Process.Start with a web address opens it in the shell's default handler.
      /// </summary>
      private void meadowItem_Click(object sender, System.EventArgs e)
      {
         Process.Start("http://www.vendor.example/Meadow/TheMeadowArchives.html");
      }

      /// <summary>
      /// The exchange format is offered only when major features are enabled. The suggested name
      /// has no extension, so the dialog adds the one that matches the chosen filter.
      /// </summary>
      private void saveAsItem_Click(object sender, System.EventArgs e)
      {
         if (mDocument.MajorFeaturesAreEnabled) {
            saveFileDialog.Filter = kSaveFilterWithExchange;
         } else {
            saveFileDialog.Filter = kSaveFilterWithoutExchange;
         }

         if (mDocument.Filename != null) {
            saveFileDialog.InitialDirectory = Path.GetDirectoryName(mDocument.Filename);
            saveFileDialog.FileName         = Path.GetFileNameWithoutExtension(mDocument.Filename);
            saveFileDialog.RestoreDirectory = false;
         } else {
            saveFileDialog.FileName         = "";
            saveFileDialog.RestoreDirectory = true;
         }

         saveFileDialog.ShowDialog();
      }

      /// <summary>
      /// On the first popup, sLastWindowItemIndex records how many fixed items the menu has.
      /// Entries from that index on belong to documents, so document n sits at item
      /// sLastWindowItemIndex + n. For example, with five fixed items, document 2 is item 7.
      /// sLastWindowItemIndex is static, so every form shares it.
      /// </summary>
      private void windowMenu_Popup(object sender, System.EventArgs e)
      {
         if (sLastWindowItemIndex == 0) {
            sLastWindowItemIndex = windowMenu.MenuItems.Count;
         }

         // Remove any old MenuItems
         foreach (MenuItem wMenuItem in windowMenu.MenuItems) {
            if (wMenuItem.Index >= sLastWindowItemIndex) {
               wMenuItem.Enabled = wMenuItem.Visible = false;
            }
         }

         // Untitled documents are numbered in list order. With documents [untitled, a.lbd,
         // untitled], the labels become "Untitled 1", "a.lbd" and "Untitled 2".
         int wUntitledNumber = 1;

         for (int wDocIndex = 0; wDocIndex < mDocument.CountDocuments(); wDocIndex++) {
            LifeBalanceDocument wDocument = mDocument.GetNthDocument(wDocIndex);

            string wFilename;
            if (wDocument.Filename == null) {
               wFilename = string.Format("{0} {1}", StrUtils.Localized("Untitled","untitled document label"), wUntitledNumber++);
            } else {
               wFilename = wDocument.Filename;
            }

            MenuItem wMenuItem;
            if (windowMenu.MenuItems.Count <= wDocIndex + sLastWindowItemIndex) {
               wMenuItem = windowMenu.MenuItems.Add(Path.GetFileName(wFilename), 
                                                    new EventHandler(WindowItemClickHandler));
            } else {
               // Reuse an old item rather than allocating a new menu.
               wMenuItem         = windowMenu.MenuItems[wDocIndex + sLastWindowItemIndex];
               wMenuItem.Text    = Path.GetFileName(wFilename);
               wMenuItem.Enabled = wMenuItem.Visible = true;
            }

            // Put a check next to this window's document only.
            wMenuItem.Checked = (mDocument == wDocument);
         }
      }

      /// <summary>
      /// Turns the clicked item's index back into a document index, using the offset set up in
      /// windowMenu_Popup. A minimized window is restored before it is brought forward.
      /// </summary>
      private void WindowItemClickHandler(object sender, System.EventArgs e)
      {
         MenuItem wMenuItem = (MenuItem)sender;
         
         LifeBalanceDocument wDoc = mDocument.GetNthDocument(wMenuItem.Index - sLastWindowItemIndex);
         if (wDoc.TopLevel.WindowState == FormWindowState.Minimized)
         {
             wDoc.TopLevel.WindowState = FormWindowState.Normal;
         }
         wDoc.TopLevel.BringToFront();
      }

      /// <summary>
      /// FilterIndex counts from 1. Index 1 is a native save: it renames the document, writes it as
      /// a new context, syncs mFilename and clears IsModified. Index 2 writes an exchange file and
      /// leaves the document's name and modified state alone. Any exception is reported in a
      /// message box, and e is not cancelled, so the dialog still closes.
      /// </summary>
      private void saveFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
      {
         try {
            if (saveFileDialog.FilterIndex == 1) {
               mDocument.Filename = saveFileDialog.FileName;
               mDocument.SaveAsNewContext(mDocument.Filename);

               mFilename = mDocument.Filename;

               SavedDocument();

               IsModified = false;
            } else if (saveFileDialog.FilterIndex == 2) {
               mDocument.WriteExchangeDocument(saveFileDialog.FileName, true);
            }
         } catch (Exception wException) {
            MessageBox.Show(string.Format(StrUtils.Localized("SAVE_ERROR_MESSAGE",""), 
                                          Path.GetFileName(saveFileDialog.FileName), wException.Message),
                            StrUtils.Localized("Life Balance error",""), MessageBoxButtons.OK, MessageBoxIcon.Error);
         }
      }

      /// <summary>
      /// Save is enabled only for a document that already has a file, so an untitled document has
      /// to go through Save As.
      /// </summary>
      private void fileMenu_Popup(object sender, System.EventArgs e)
      {
         saveItem.Enabled = mDocument.Filename != null;
         insertExchangeItem.Enabled = exportItem.Enabled = mDocument.MajorFeaturesAreEnabled;
      }

      /// <summary>
      /// Writes to the current filename. If that fails, the error is reported and IsModified stays
      /// as it was.
      /// </summary>
      private void saveItem_Click(object sender, System.EventArgs e)
      {
         try {
            mDocument.SaveAs(mDocument.Filename);
            SavedDocument();
            IsModified = false;
         } catch (Exception wException) {
            MessageBox.Show(string.Format(StrUtils.Localized("SAVE_ERROR_MESSAGE",""),
                                          Path.GetFileName(mDocument.Filename), wException.Message),
                            StrUtils.Localized("Life Balance error",""), MessageBoxButtons.OK, MessageBoxIcon.Error);
         }
      }

      private void LBForm_Closed(object sender, System.EventArgs e)
      {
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
         new LBFormOpener(null);
      }

      private void resetItem_Click(object sender, System.EventArgs e)
      {
         mDocument.Perform(StrUtils.Localized("Reset Desired Pie Slices",""), new ResetDesiredCreditsAction(mDocument));
      }

      /// <summary>
      /// Places each window one caption height further down and right. For example, with a caption
      /// height of 20, windows go to (0,0), (20,20), (40,40) and so on. If a window's bottom would
      /// pass the working area, Y wraps to 0. If its right edge would pass it, X wraps to half a
      /// caption height. Setting TopMost to true and then false raises each window without leaving
      /// it topmost. The last document in the loop is then activated.
      /// </summary>
      private void cascadeItem_Click(object sender, System.EventArgs e)
      {
         Point wPoint = new Point(0, 0);
         Rectangle wWorkArea = SystemInformation.WorkingArea;
         int wHPos = SystemInformation.CaptionHeight;
         LifeBalanceDocument wDoc = null;

         foreach (LifeBalanceDocument wLB in mDocument.OpenDocuments) {
            wDoc = wLB;
            if (wLB.TopLevel.Width <= wWorkArea.Width || wLB.TopLevel.Height <= wWorkArea.Height) {
               if (wLB.TopLevel.Height + wPoint.Y > wWorkArea.Height) {
                  wPoint.Y = 0;
               }
               if (wLB.TopLevel.Width + wPoint.X > wWorkArea.Width) {
                  wPoint.X = wHPos / 2;
               }

               wLB.TopLevel.DesktopLocation = wPoint;
               wLB.TopLevel.TopMost         = true;
               wLB.TopLevel.TopMost         = false;
               wPoint.X += wHPos;
               wPoint.Y += wHPos;
            }

         }
         wDoc.TopLevel.Activate();
      }

      /// <summary>
      /// The item's Tag holds the Place itself, and DeletedPlace and RenamedPlace find items by
      /// comparing that reference.
      /// </summary>
      private void CreatedPlace(Place place)
      {
         ListViewItem wPlace = new ListViewItem(place.Name);
         wPlace.Tag = place;

         placesView.Items.Add(wPlace);
      }
      
      /// <summary>
      /// Clears the details pane and drops the small image list once no place annotations remain.
      /// It then finds the list item whose Tag is oldPlace.
      /// </summary>
      private void DeletedPlace(Place oldPlace, Place replacement)
      {
         // The place shown in the details was deleted.
         placeDetails.Place = null;
         if (!mDocument.HasPlaceAnnotations())
         {
             placesView.SmallImageList = null;
         }

         int wCount = placesView.Items.Count;

         for (int wIndex = 0; wIndex < wCount; ++wIndex) {
            ListViewItem wItem = placesView.Items[wIndex];

            if (oldPlace == (Place)wItem.Tag) {
               // Unselect the item in the view, this will force the popup and document
               // to be properly updated.
               object wItemToSelect = null;

               // Selects the next item, or the previous one if the deleted item is last. For
               // example, deleting index 2 of three items selects index 1. With a single item,
               // null is selected. The selection is queued before the item is removed.
               if (wIndex < wCount - 1) {
                  wItemToSelect = placesView.Items[wIndex + 1];
               } else if (wIndex > 0) {
                  wItemToSelect = placesView.Items[wIndex - 1];
               }

               QueuePlacesOperation(PlacesOp.Select, wItemToSelect);

               // Now remove the current place's control.
               placesView.Items.Remove(wItem);
               break;
            }
         }
      }

      /// <summary>
      /// The to-do cursor is rebuilt only when the changed place is the one currently chosen in
      /// placePopup.
      /// </summary>
      private void ChangedIncludedPlaces(Place place)
      {
         if ((Place)placePopup.SelectedItem == place) {
            if(ToDoList.WishCursor != null) {
               ToDoList.WishCursor.Dispose();
            }
            ToDoList.WishCursor = new WishPriorityCursor(mDocument, 
                                                         mPriorityList, 
                                                         place, 
                                                         closedPlacesCheck.Checked);
         }
      }

      /// <summary>
      /// Updates the text of the item whose Tag is renamedPlace, if it differs. A PlacesOp.Sort is
      /// queued in every case, even when the text was already current.
      /// </summary>
      private void RenamedPlace(Place renamedPlace)
      {
         foreach (ListViewItem wPlace in placesView.Items) {
            if (renamedPlace == (Place)wPlace.Tag) {
               if (wPlace.Text == renamedPlace.Name) {
                  break;
               } else {
                  wPlace.Text = renamedPlace.Name;
                  break;
               }
            }
         }

         QueuePlacesOperation(PlacesOp.Sort);
      }

      /// <summary>
      /// Returns early during OpenFile's read. At other times a new place filter disposes and
      /// rebuilds the to-do cursor and marks the document modified.
      /// </summary>
      private void placePopup_SelectedIndexChanged(object sender, System.EventArgs e)
      {
         if (mIsInitializing) {
            return;
         }

         if (ToDoList.WishCursor != null) {
            ToDoList.WishCursor.Dispose();
         }

         ToDoList.WishCursor = new WishPriorityCursor(mDocument, 
                                                      mPriorityList, 
                                                      (Place)placePopup.SelectedItem, 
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

         ToDoList.WishCursor = new WishPriorityCursor(mDocument, 
                                                      mPriorityList, 
                                                      (Place)placePopup.SelectedItem, 
                                                      closedPlacesCheck.Checked);
         IsModified = true;
      }

      /// <summary>
      /// Any wish change starts the timer only when mUnlocked is set; when it is not, the change
      /// disables the timer and drops a pending update. Because the tick runs one update and then
      /// turns the timer off, several changes before the tick lead to a single update.
      /// </summary>
      private void UpdateIfUnlocked()
      {
         autoUpdateTimer.Enabled = mUnlocked;
      }

      private void autoUpdateTimer_Tick(object sender, System.EventArgs e)
      {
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

      /// <summary>
      /// Large scroll steps move the month view by a year and small steps by a month. Any other
      /// scroll type only refreshes the label.
      /// </summary>
      private void monthYearPicker_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
      {
         switch (e.Type) {
            case ScrollEventType.LargeDecrement: {
               monthView.PrevYear();
            } break;

            case ScrollEventType.LargeIncrement: {
               monthView.NextYear();
            } break;

            case ScrollEventType.SmallDecrement: {
               monthView.PrevMonth();
            } break;

            case ScrollEventType.SmallIncrement: {
               monthView.NextMonth();
            } break;
         }
 
         UpdateMonthYearLabel();
      }

      private void UpdateMonthYearLabel()
      {
         monthYearLabel.Text = monthView.GetMonthYear();
      }

      /// <summary>
      /// Shows a seven-day span. The end date is the start plus six days, so a Monday start gives
      /// Monday through Sunday.
      /// </summary>
      private void UpdateWeekLabel()
      {
         weekLabel.Text = weekView.StartOfWeek.ToString(kShortDayDateFormat) + " - " 
                        + weekView.StartOfWeek.AddDays(6).ToString(kShortDayDateFormat);
      }

      /// <summary>
      /// Only small steps move the week, seven days at a time. Other scroll types just redraw the
      /// label.
      /// </summary>
      private void weekPicker_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
      {
         if (e.Type == ScrollEventType.SmallDecrement) {
            weekView.StartOfWeek = weekView.StartOfWeek.AddDays(-7);
         } else if (e.Type == ScrollEventType.SmallIncrement) {
            weekView.StartOfWeek = weekView.StartOfWeek.AddDays(7);
         }

         UpdateWeekLabel();
      }

      /// <summary>
      /// The day list covers the range from mStartDate's midnight to the next midnight.
      /// </summary>
      private void UpdateDay()
      {
         dayAppointmentList.SetTimeRange(mStartDate.Date, mStartDate.Date.AddDays(1));
         UpdateDayLabel();
      }

      private void UpdateDayLabel()
      {
         // The highlight applies only when mStartDate equals DateTime.Today, which is today at
         // midnight.
         dayLabel.BackColor = ((mStartDate == DateTime.Today) ? Color.LightCyan : BackColor);
         dayLabel.Text = mStartDate.ToLongDateString();
      }

      private void dayPicker_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
      {
         if (e.Type == ScrollEventType.SmallDecrement) {
            mStartDate = mStartDate.AddDays(-1);
         } else if (e.Type == ScrollEventType.SmallIncrement) {
            mStartDate = mStartDate.AddDays(1);
         }

         UpdateDay();
      }

      /// <summary>
      /// Selecting a date field first moves the calendar to the appointment's time. The
      /// modification choice resets to kDefault for a non-replica selection, so the next edit asks
      /// again. Selecting a replica keeps the earlier choice.
      /// </summary>
      private void SelectedAppointment(Appointment appt, DateTime apptTime, bool isReplica)
      {
         if (mDocument.SelectedField != Context.FieldType.kNone) {
            ShowCalendarForDate(apptTime);
         }
         appointmentDetails.Appointment = appt;

         // Ask again how to modify the event unless a replica was selected.
         if (!isReplica) {
            mAppointmentModificationFlag = AppointmentModification.kDefault;
         }
         calendarTabs.Refresh();
      }

      private void DeselectedAppointment(Appointment appt, DateTime apptTime)
      {
         appointmentDetails.Appointment = null;
         calendarTabs.Refresh();
      }

      protected override void OnNotifyMessage(Message m)
      {
         // Handles the begin-sync message only when this form's document is the sync document's
         // path. It saves the document if modified, hides the window, closes the document, drops
         // mPriorityList and records the name in mSyncFilename. m.Result is 1 whether or not the
         // save succeeded; other documents reply 0.
         if (m.Msg == mBeginHotSyncMessage) {
            if (this.mDocument.Filename == ConduitMonitor.GetHotSyncDocumentPath()) {
               // Locked for AutoSaving during HotSync
               try
               {
                   if (IsModified)
                   {
                       mDocument.SaveAs(mDocument.Filename);
                   }
                   this.Hide();
                   mDocument.Close();
                   mPriorityList = null;
                   IsModified = false;

                   mSyncFilename = mDocument.Filename;
               } catch (Exception wException) {
                   // Clearing mSyncFilename on failure means the end-sync message will not reload
                   // this document. The window is shown again so the error is visible.
                   mSyncFilename = null;
                   this.Show();
                   MessageBox.Show(String.Format(StrUtils.Localized("SYNC_SAVE_ERROR_MESSAGE",""),
                                                 Path.GetFileName(mDocument.Filename), wException.Message),
                                                 StrUtils.Localized("Life Balance error",""), MessageBoxButtons.OK, MessageBoxIcon.Error);
               }

               m.Result = new IntPtr(1);
            } else {
               m.Result = IntPtr.Zero;
            }
         } else if (m.Msg == mEndHotSyncMessage) {
            // Reloads only a form that recorded mSyncFilename and whose name matches either the
            // sync path or the recorded name. The document is read back from disk. A window that
            // was minimized is shown for the reload and then minimized again. mSyncFilename is
            // cleared whether or not the reload happened.
            if (mSyncFilename != null) {
               if (this.mDocument.Filename == ConduitMonitor.GetHotSyncDocumentPath() ||
                   this.mDocument.Filename == mSyncFilename) {
                   // Unlocked For AutoSave after HotSync
                   bool windowWasMinimized = WindowState == FormWindowState.Minimized;
                   this.Show();
                   try
                   {
                       OpenFile(mDocument.Filename);
                   }
                   catch (Exception wException)
                   {
                       MessageBox.Show(String.Format(StrUtils.Localized("SYNC_LOAD_ERROR_MESSAGE",""),
                                                     Path.GetFileName(mDocument.Filename), wException.Message),
                                                     StrUtils.Localized("Life Balance error",""), MessageBoxButtons.OK, MessageBoxIcon.Error);
                   }
                   if (windowWasMinimized)
                   {
                       WindowState = FormWindowState.Minimized;
                   }
               }
               mSyncFilename = null;
            }
         } else if (m.Msg == mOpenRunningInstanceMessage) {
            // If a second instance is started, this message comes in the original process.
            // We bring forward a window using the original process.
            // Don't use the wParam home user name, because FUS might have switched user before the OpenRunningInstance
            // msg was sent
            if (this.TopLevelControl.Handle == Process.GetCurrentProcess().MainWindowHandle &&
                ConduitMonitor.CheckUsername(SystemInformation.UserName)) { 
               // Tries to take mIsRunningMutex with a zero timeout, so this call never blocks.
               mIsRunningMutex.WaitOne(0, true);

               // Find the filename of a specific document to open in a window
               string wTargetFile = ConduitMonitor.GetDocumentPath();

               // An empty path means no particular document was requested, so this window is
               // restored if minimized, shown and brought to the front.
               if (wTargetFile == "") {
                  // No file specified - just bring the most recent LB window to
                  // the front

                  // Show the window if it was hidden because of sync
                  if (WindowState == FormWindowState.Minimized) {
                     WindowState = FormWindowState.Normal;
                  }
                  Show();
                  Activate();
                  BringToFront();

               } else {
                  // Check if this document is already open.
                  foreach (LifeBalanceDocument wDoc in mDocument.OpenDocuments) {
                     if (wDoc.Filename == wTargetFile) {
                        // The document is already open.  Let's bring it to the top.
                        if (wDoc.TopLevel.WindowState == FormWindowState.Minimized) {
                           wDoc.TopLevel.WindowState = FormWindowState.Normal;
                        }
                        wDoc.TopLevel.Activate();
                        wDoc.TopLevel.BringToFront();
                        return;
                     }
                  }

                  // If we didn't find any currently open document with a matching name,
                  // we'll open it up
                  new LBFormOpener(wTargetFile);
               }
            }
         }
      }

      private void aboutItem_Click(object sender, System.EventArgs e)
      {
         AboutBox wBox = new AboutBox();
         wBox.ShowDialog(this.TopLevelControl);
      }

      internal void CheckForAppointmentModification()
      {
         CheckForAppointmentModification("", null);
      }

      /// <summary>
      /// mCheckingForModification stops nested calls while the dialog is open. A non-repeating
      /// appointment is treated as kOnlyThisInstance without asking. With kDefault the dialog asks;
      /// if it is cancelled, the details pane is reset from the appointment and no action runs. The
      /// parameterless overload passes a null action, so it only settles the flag.
      /// </summary>
      internal void CheckForAppointmentModification(string actionName, ModifyAppointmentAction action)
      {
         if (mCheckingForModification) {
            return;
         }

         if (mDocument.SelectedAppointment == null) {
            return;
         }

         mCheckingForModification = true;

         if (mDocument.SelectedAppointment.AppointmentRepeatType == Appointment.RepeatType.kNonRepeat) {
            mAppointmentModificationFlag = AppointmentModification.kOnlyThisInstance;
         }

         if (mAppointmentModificationFlag == AppointmentModification.kDefault) {
            AppointmentModDialog wDialog = mAppointmentModDialog;
            wDialog.UpdateDialogState(mDocument.SelectedAppointment, mDocument.EffectiveSelectedAppointmentTime);
            if (wDialog.ShowDialog(TopLevelControl) == DialogResult.OK) {
               mAppointmentModificationFlag = wDialog.ModFlag;
            } else {
               appointmentDetails.SetScheduleFromAppointment();
               mCheckingForModification = false;
               return;
            }
         }

         if (mAppointmentModificationFlag != AppointmentModification.kDefault && action != null) {
            action.SetModificationFlag(mAppointmentModificationFlag);

            // When a text box has focus, the pending queue entry is replaced with this action and
            // a TypingActionFilter over that box. Without a text box, the action is simply
            // performed.
            if (mCurrentTextBox != null) {
               TypingActionFilter wAction = new TypingActionFilter(mCurrentTextBox);
               mDocument.ActionQueue.ReplacePendingAction(actionName, action, wAction);
            } else {
               mDocument.Perform(actionName, action);
            }

            // Only the all-future-and-template choice is forgotten after one use. Any other choice
            // stays until SelectedAppointment resets it or the setter below changes it.
            if (mAppointmentModificationFlag == AppointmentModification.kAllFutureInstancesAndTemplate) {
               mAppointmentModificationFlag = AppointmentModification.kDefault;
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


      /// <summary>
      /// sExiting and sExitCanceled are static. Once one window's prompt is cancelled during an
      /// exit, every later window refuses to close. FinishPendingAction runs before IsModified is
      /// read, so an edit still in progress counts.
      /// </summary>
      protected override void OnClosing(CancelEventArgs e)
      {
         // Once quitting has been canceled, keep the remaining windows open.
         if (sExiting && sExitCanceled) {
            e.Cancel = true;
            return;
         }

         if (mDocument != null) {
            mDocument.ActionQueue.FinishPendingAction();
         }

         Focus();

         // The prompt reads "Save changes?" for an untitled document and "Save changes to name?"
         // otherwise. Choosing No closes without saving. Cancel, or a failed save, cancels the
         // close and sets sExitCanceled.
         if (IsModified) {
            // Only give an opportunity to save the changes in you modified the document.
            StringBuilder wPromptAndFilename = new StringBuilder(StrUtils.Localized(kSaveChangesMessage, "Save changes"));
            if (this.mDocument.Filename == null) {
               wPromptAndFilename.Append("?");
            } else {
               wPromptAndFilename.Append( StrUtils.Localized(" to ", "joiner for file to save"))
                              .Append( Path.GetFileNameWithoutExtension(this.mDocument.Filename))
                              .Append("?");
            }

            bool wCanceled = false;

            BringToFront();
            switch (MessageBox.Show(wPromptAndFilename.ToString(), 
                                    "Life Balance", 
                                    MessageBoxButtons.YesNoCancel, 
                                    MessageBoxIcon.Warning)) {
               case DialogResult.No:
                  break;

               case DialogResult.Yes:
                  if (this.mDocument.Filename == null) {
                     // For an untitled document the save happens in saveFileDialog_FileOk. Only
                     // dismissing the dialog cancels the close.
                     if (this.saveFileDialog.ShowDialog() != DialogResult.OK) {
                        e.Cancel = true;

                        sExitCanceled = true;
                        wCanceled = true;
                     }
                  } else {
                     try {
                        this.mDocument.SaveAs(this.mDocument.Filename);
                     } catch (Exception wException) {
                        MessageBox.Show(String.Format(StrUtils.Localized("EXIT_SAVE_ERROR_MESSAGE",""),
                                                      Path.GetFileName(this.mDocument.Filename), wException.Message),
                                        StrUtils.Localized("Life Balance error",""), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        e.Cancel = true;

                        sExitCanceled = true;
                        wCanceled = true;
                     }
                  }
                  break;
               case DialogResult.Cancel:
                  e.Cancel = true;

                  sExitCanceled = true;
                  wCanceled = true;
                  break;
            }

            if (wCanceled) {
               return;
            }
         }

         // The autosave file is deleted whenever open-document info exists. That info is freed
         // only when other documents remain open and the application is not exiting. When the last
         // document closes, ConduitMonitor is told the program exited, and user preferences are
         // saved on every close that gets this far.
         if (mOpenDocumentInfo != null) {
            DeleteAutoSaveFile();

            if (mDocument != null && mDocument.CountDocuments() > 1 && !LBForm.sExiting) {
               sUserPrefs.FreeOpenDocumentInfo(mOpenDocumentInfo);
               mOpenDocumentInfo = null;
            }
         }

         if (mDocument != null && mDocument.CountDocuments() == 1) {
            ConduitMonitor.LifeBalanceExited();
         }

         sUserPrefs.Save();
      }
   }

}
