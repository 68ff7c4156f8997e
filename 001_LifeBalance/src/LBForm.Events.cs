/*
 * Keeps the main planner window's layout and view settings, and handles its menu, toolbar and
 * timer events. WriteSlots stores the selected tabs, the normal-state window bounds, the to-do
 * filter and lock, the details tabs, outline visibility and each view's page setup, using the
 * bounds fields that the resize handlers keep current. Trial reminders compare the remaining trial
 * time against the last warning saved in the document. The autosave timer writes a recovery file
 * whenever a new action has been performed, and a normal save deletes that file. Find, export,
 * insert and printing all go through the shared document and its dialogs.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.ComponentModel;
using RenreVo;
using static ConduitMonitor;

namespace Life_Balance
{
    public partial class LBForm : System.Windows.Forms.Form, IStorableObject
    {

        /// <summary>
        /// Writes the form's interface state as tagged sections: each SlotWriter or ObjectWriter
        /// opens a section that its Close ends, so every write between them belongs to that
        /// section. Fields go in a fixed order inside each section, so reordering, adding or
        /// removing a write changes the stored layout.
        /// </summary>
        public void WriteSlots(DataOutputStream stream)
        {
            // ui
            SlotWriter writer = new SlotWriter(stream, StorageCode.UserInterfaceData);
                // Both tab indices are narrowed to short, so the stored values match that width.
                stream.WriteData((short)TabsControl.SelectedIndex);
                stream.WriteData((short)calendarTabs.SelectedIndex);
            writer.Close();
            
            // ui.windows_data
            writer = new SlotWriter(stream, StorageCode.UserInterfaceWindowsData);
            // A negative left or top means no normal-state bounds have been recorded yet, because
            // LBForm_Resize has not yet seen a normal-state window.
            if (mNormalLeft < 0 || mNormalTop < 0)
            {
                // Live bounds are captured only from a visible window in normal state, because
                // minimized or maximized bounds are not the size the window should reopen at.
                if(WindowState == FormWindowState.Normal && Visible)
                {
                    mNormalLeft = Left;
                    mNormalTop = Top;
                    mNormalWidth = Width;
                    mNormalHeight = Height;
                    mNormalMainWidth = mainPanel.Width;
                    mNormalRightHeight = topRightPanel.Height;
                }
                else
                {
                    // Only left and top are reset here; the width, height and pane sizes are
                    // written with whatever values they already hold.
                    mNormalLeft = mNormalTop = 0;
                }
            }	
            // Saved bounds always come from the normal state, even while the window is maximized,
            // so a restored window gets its earlier size back.
            stream.WriteData(mNormalLeft);
            stream.WriteData(mNormalTop);	
            stream.WriteData(mNormalWidth);		
            stream.WriteData(mNormalHeight);	
            stream.WriteData(mNormalMainWidth);	
            stream.WriteData(mNormalRightHeight);		
            // A minimized window is stored as state 0, which is FormWindowState.Normal, so the
            // document never reopens minimized; Normal and Maximized are stored as they are.
            if (WindowState == FormWindowState.Minimized)
            {
                    stream.WriteByte(0);
            }
            else
            {
                    stream.WriteByte((byte)WindowState);
            }
            writer.Close();

            // ui.todo_list
            ObjectWriter todoListWriter = new ObjectWriter(stream, StorageCode.UserInterfaceToDoList);
                // The flag is written as the inverse of the lock checkbox, followed by the ID of
                // the place chosen in the to-do filter and the closed-places option.
                writer = new SlotWriter(stream, StorageCode.UIToDoListData);
                    // The cast to Place assumes that the place popup always has a selected item,
                    // so a null selection would fail here.
                    stream.WriteData(!lockCheck.Checked);
                    stream.WriteData(((Place)placePopup.SelectedItem).UnwrapPlaceID());
                    stream.WriteData(closedPlacesCheck.Checked);
                writer.Close();
                // The priority list is written only when the to-do list is locked, which is when
                // mUnlocked is false.
                if (!mUnlocked)
                    mPriorityList.WriteSlots(stream);
                // Each view writes its page setup under its own storage code, and these are the
                // same settings objects that DoSetup hands to the page setup dialog.
                Utils.WriteDataObject(stream, StorageCode.UIToDoWindowsPageSetup, ToDoList.Settings);
            todoListWriter.Close();

            // ui.details_panel
            ObjectWriter detailsWriter = new ObjectWriter(stream, StorageCode.UserInterfaceDetailsPanel);
                writer = new SlotWriter(stream, StorageCode.UIDetailsPanelData);
                    stream.WriteData(taskDetails.SelectedIndex);
                    stream.WriteData(placeDetails.SelectedIndex);
                    stream.WriteData(appointmentDetails.SelectedIndex);
                writer.Close();
            detailsWriter.Close();
            
            // ui.outline
            ObjectWriter outlineWriter = new ObjectWriter(stream, StorageCode.UserInterfaceOutline);
                Outline.Visibility.WriteSlots(stream);
                Utils.WriteDataObject(stream, StorageCode.UIOutlineWindowsPageSetup, Outline.Settings);
            outlineWriter.Close();
            
            // ui.balance
            ObjectWriter balanceWriter = new ObjectWriter(stream, StorageCode.UserInterfaceBalance);
                Utils.WriteDataObject(stream, StorageCode.UIBalanceWindowsPageSetup, Accomplishments.Settings);
            balanceWriter.Close();
            
            // ui.month
            ObjectWriter monthWriter = new ObjectWriter(stream, StorageCode.UserInterfaceMonth);
                Utils.WriteDataObject(stream, StorageCode.UIMonthWindowsPageSetup, monthView.Settings);
            monthWriter.Close();
            
            // ui.week
            ObjectWriter weekWriter = new ObjectWriter(stream, StorageCode.UserInterfaceWeek);
                Utils.WriteDataObject(stream, StorageCode.UIWeekWindowsPageSetup, weekView.Settings);
            weekWriter.Close();
            
            // ui.day
            ObjectWriter dayWriter = new ObjectWriter(stream, StorageCode.UserInterfaceDay);
                Utils.WriteDataObject(stream, StorageCode.UIDayWindowsPageSetup, dayAppointmentList.Settings);
            dayWriter.Close();
        }
        /// <summary>
        /// Writing whole objects and reading are both passed to mStorableObject; this class only
        /// adds the interface slots above.
        /// </summary>
        public void WriteObject(DataOutputStream stream, uint code)
        {
            mStorableObject.WriteObject(stream, code);
        }

        /// <summary>
        /// Reading goes entirely through mStorableObject, so this class does no parsing of its own.
        /// </summary>
        public void Read(DataInputStream stream)
        {
            mStorableObject.Read(stream);
        }
        
        /// <summary>
        /// Shows the registration dialog with a thank-you text when the licence is valid. Otherwise
        /// it shows a message built from the launch count, with "time" or "times" chosen to match
        /// that count.
        /// </summary>
        private void licenseItem_Click(object sender, System.EventArgs e)
        {
            string informationalString;
            if (LBApplicationPrefs.LicenseIsValid())
                informationalString = StrUtils.Localized("Thank you for purchasing a license for Life Balance.", "");
            else
                informationalString = (String.Format(StrUtils.Localized("REG_MESSAGE", "registration dialog message"),
                                    LBApplicationPrefs.LaunchCount,
                                    LBApplicationPrefs.LaunchCount == 1 ? "time" : "times",
                                    StrUtils.Localized("REG_COMPANY", "")));
            
            RegistrationDialog registrationDialog = new RegistrationDialog(informationalString);

            // After an OK the task commands are re-evaluated, because registering may change
            // whether major features are enabled.
            if (registrationDialog.ShowDialog(TopLevelControl) == DialogResult.OK)
            {
                if (mDocument.MajorFeaturesAreEnabled)
                {
                    taskItem.Enabled = true;
                    // Subtasks stay disabled while the Places tab is showing, even though tasks
                    // are enabled.
                    subtaskItem.Enabled = (TabsControl.SelectedTab != (TabPage)Places);
                }
                else
                    taskItem.Enabled = subtaskItem.Enabled = false;
            }
        }

        private void userForumsItem_Click(object sender, System.EventArgs e)
        {
            Process.Start("http://www.raltenex.com/dc/dcboard.php");
        }

        private void buyNowItem_Click(object sender, System.EventArgs e)
        {
            Process.Start(StrUtils.Localized("REG_URL", ""));
        }

        /// <summary>
        /// Does nothing when the licence is valid. Otherwise it shows a top-most, screen-centred
        /// registration dialog either when the 30-day trial has expired, or when the remaining time
        /// has just dropped past a reminder threshold that was not yet reached at the last warning.
        /// </summary>
        public void CheckLicense()
        {
            if (!LBApplicationPrefs.LicenseIsValid())
            {
                // Remaining time is measured from the document's creation time, not from the
                // install or first launch.
                TimeSpan remainingTime = mDocument.CreationTime + TimeSpan.FromDays(30) - DateTime.Now;
                // LastTrialWarning holds the remaining time at the last reminder, and each
                // threshold test below compares it with the current remaining time.
                TimeSpan lastTrialWarning = mDocument.LastTrialWarning;
                
                // Adding 12 hours before taking whole days rounds to the nearest day: 2 days 13
                // hours becomes 3, and 2 days 11 hours stays 2. The result is clamped to at least
                // 1.
                int daysTrial = (int)((DateTime.Now - mDocument.CreationTime + TimeSpan.FromHours(12)).Days);	// round
                if (daysTrial < 1)
                  daysTrial = 1;
                
                string description = null;
                // Once the trial has expired the message is shown on every call, because this
                // branch neither checks nor updates LastTrialWarning.
                if (!mDocument.MajorFeaturesAreEnabled)
                {
                    description = string.Format(StrUtils.Localized("REG_EXPIRED", "registration expired message"),
                                                  LBApplicationPrefs.LaunchCount,
                                                  LBApplicationPrefs.LaunchCount == 1 ? " time" : " times",
                                                  daysTrial,
                                                  daysTrial == 1 ? " day" : " days",
                                                  StrUtils.Localized("REG_COMPANY", "company name"));
                }
                else if ((StrUtils.Localized("REG_IMMEDIATE", "") == "Y" &&
                              lastTrialWarning > TimeSpan.FromDays(30))
|| (lastTrialWarning > TimeSpan.FromDays(21) && remainingTime <= TimeSpan.FromDays(21))
|| (lastTrialWarning > TimeSpan.FromDays(14) && remainingTime <= TimeSpan.FromDays(14))
|| (lastTrialWarning > TimeSpan.FromDays(7) && remainingTime <= TimeSpan.FromDays(7))
|| (lastTrialWarning > TimeSpan.FromDays(6) && remainingTime <= TimeSpan.FromDays(6))
|| (lastTrialWarning > TimeSpan.FromDays(5) && remainingTime <= TimeSpan.FromDays(5))
|| (lastTrialWarning > TimeSpan.FromDays(4) && remainingTime <= TimeSpan.FromDays(4))
|| (lastTrialWarning > TimeSpan.FromDays(3) && remainingTime <= TimeSpan.FromDays(3))
|| (lastTrialWarning > TimeSpan.FromDays(2) && remainingTime <= TimeSpan.FromDays(2))
|| (lastTrialWarning > TimeSpan.FromDays(1) && remainingTime <= TimeSpan.FromDays(1)))
                {
                    // A reminder fires when the last stored remaining time was above a threshold
                    // and the current one is at or below it. For example, if the stored value is
                    // 22 days and 20 remain, the 21-day test fires and 20 days is stored. At 15
                    // days no test passes, so nothing is shown until 14 days. When the
                    // REG_IMMEDIATE text is "Y", a stored value above 30 days also fires at once.
                    mDocument.LastTrialWarning = remainingTime;
                    
                    // The unit is the largest one that still gives a count of at least one. Counts
                    // use whole components, so 3 days 23 hours shows as 3 days, and 20 days shows
                    // as 2 weeks because Days/7 truncates.
                    long duration = 0;
                    string units;
                    if (remainingTime < TimeSpan.FromHours(1))
                    {
                        duration = remainingTime.Minutes;
                        units = duration == 1 ? "minute" : "minutes";
                    }
                    else if (remainingTime < TimeSpan.FromDays(1))
                    {
                        duration = remainingTime.Hours;
                        units = duration == 1 ? "hour" : "hours";
                    }
                    else if (remainingTime < TimeSpan.FromDays(7))
                    {
                        duration = remainingTime.Days;
                        units = duration == 1 ? "day" : "days";
                    }
                    else
                    {
                        duration = remainingTime.Days / 7;
                        units = duration == 1 ? "week" : "weeks";
                    }
                    description = string.Format(StrUtils.Localized("REG_WILL_EXPIRE", "registration expired message"),
                                                  LBApplicationPrefs.LaunchCount,
                                                  LBApplicationPrefs.LaunchCount == 1 ? " time" : " times",
                                                  daysTrial,
                                                  daysTrial == 1 ? " day" : " days",
                                                  duration,
                                                  units,
                                                  StrUtils.Localized("REG_COMPANY", "company name"));
                }

                // description stays null when no threshold was crossed, so no dialog appears.
                if (description != null)
                {
                    RegistrationDialog dlg = new RegistrationDialog(description);
                    dlg.StartPosition = FormStartPosition.CenterScreen;
                    dlg.TopMost = true;
                    dlg.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Passes the appointment edit to CheckForAppointmentModification with its action name and
        /// action.
        /// </summary>
        public void ModifiedAppointment(object sender, AppointmentDetails.AppointmentModificationEventArgs e)
        {
            CheckForAppointmentModification(e.ActionName, e.Action);
        }

        /// <summary>
        /// While the outline supplies a drag image, moves the dragImage control so it follows the
        /// cursor. The drop point is converted from screen to client coordinates and shifted back
        /// by the outline's drag offset.
        /// </summary>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            try
            {
                // Drags that come from anywhere but the outline have no DragImage, and they get no
                // preview here.
                if (Outline.DragImage == null)
                    return;
                dragImage.Size = Outline.DragImage.Size;
                dragImage.Image = Outline.DragImage;
                dragImage.Location = PointToClient(new Point(drgevent.X - Outline.DragOffset.X, drgevent.Y - Outline.DragOffset.Y));
                dragImage.Visible = true;
                // Prevents ghost images in this window.
                this.Invalidate();
                this.Update();
            }
            catch (Exception ex)
            {
                // Exceptions are shown in a message box rather than being allowed to escape the
                // drag event.
                Utils.ExceptionMessageBox("Exception thrown by {2} in Form1.OnDragOver: {0}\nStack trace: {1}", ex);
            }
        }

        /// <summary>
        /// Hides the drag preview when the drag leaves the form, and shows any failure in a message
        /// box.
        /// </summary>
        protected override void OnDragLeave(EventArgs e)
        {
            try
            {
                DragDone();
            }
            catch (Exception ex)
            {
                Utils.ExceptionMessageBox("Exception thrown by {2} in Form1.OnDragLeave: {0}\nStack trace: {1}", ex);
            }
        }

        /// <summary>
        /// Hides the preview and repaints at once, so no leftover image stays on screen.
        /// </summary>
        void DragDone()
        {
            dragImage.Visible = false;
            // Prevents ghost images in this window.
            this.Update();
        }

        #region Monthly and weekly views
        /// <summary>
        /// Moves the month view to the current month and refreshes its label; the week and day
        /// views are not changed.
        /// </summary>
        void monthTodayBtn_Click(object sender, System.EventArgs e)
        {
            monthView.Year  = DateTime.Today.Year;
            monthView.Month = DateTime.Today.Month;
            UpdateMonthYearLabel();
        }

        void weekTodayBtn_Click(object sender, System.EventArgs e)
        {
            weekView.StartOfWeek = DateTime.Today;
            UpdateWeekLabel();
        }
        
        /// <summary>
        /// The day view reads mStartDate, and UpdateDay redraws it.
        /// </summary>
        void dayTodayBtn_Click(object sender, System.EventArgs e)
        {
            mStartDate = DateTime.Today;
            UpdateDay();
        }
        
        void sampleDataItem_Click(object sender, System.EventArgs e)
        {
            new LBFormOpener("");
        }
        #endregion

        #region Standard Menu Actions

        /// <summary>
        /// The form counts as modified when its own flag is set or when a document exists and
        /// reports changes. Setting the property changes only the form flag, so a modified document
        /// still makes the getter return true.
        /// </summary>
        public bool IsModified
        {
            get { return mIsModified || mDocument != null && mDocument.IsModified(); }
            set
            {
                mIsModified = value;
                UpdateCaption();
            }
        }

        /// <summary>
        /// The caption shows the file name, or an Untitled label with a number for a document that
        /// has no file, and a trailing asterisk when the form is modified.
        /// </summary>
        void UpdateCaption()
        {
            if (mFilename != null)
                Text = "Life Balance: " + Path.GetFileName(mFilename);
            else
            {
                // An mUntitledNum of 0 means no number is assigned yet. The form takes the current
                // counter value once and advances the counter, so later caption refreshes keep the
                // same number.
                if (mUntitledNum == 0) mUntitledNum = sUntitledNum++;
                Text = string.Format("Life Balance: {0} {1}", StrUtils.Localized("Untitled", "untitled document label"), mUntitledNum);
            }
            if (IsModified)
                Text += "*";
        }

        /// <summary>
        /// Updates the slice label only when the renamed wish is top level and is the wish for the
        /// selected slice; -1 means no slice is selected.
        /// </summary>
        void ChangedWishName(Wish wish)
        {
            if (wish.IsToplevel && mSelectedSlice >= 0 && wish == mDocument.FindExistingToplevelWishByIndex(mSelectedSlice))
                sliceLabel.Text = wish.Name;
        }

        /// <summary>
        /// A section that has moved may no longer match the slice index, so the slice selection is
        /// cleared before the views are updated.
        /// </summary>
        void MovedWishSection(Wish sectionHead)
        {
            SelectSlice(-1);
            UpdateIfUnlocked();
        }

        /// <summary>
        /// Clears the slice selection only when a top-level section enters or leaves the Normal
        /// state. Changes between other states leave the selection alone but still update the
        /// views.
        /// </summary>
        void ChangedWishSectionExistence(Wish sectionHead, RecordExistence oldExistence, RecordExistence newExistence)
        {
            if (newExistence == RecordExistence.Normal || oldExistence == RecordExistence.Normal)
                if (sectionHead.IsToplevel)
                    SelectSlice(-1);
            UpdateIfUnlocked();
        }
        #endregion

        #region Places Views
        /// <summary>
        /// A left click on a place's icon (the icon marks conflicting annotations) opens the
        /// reconciliation dialog. Clicks elsewhere on the item are ignored here.
        /// </summary>
        void placesView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ListViewItem item = placesView.GetItemAt(e.X, e.Y);
                if (item != null)
                {
                    if (item.GetBounds(ItemBoundsPortion.Icon).Contains(e.X, e.Y))
                    {
                        // Get the ID of each annotation.
                        // Present selection menu.
                        // If selection was cancelled - return.
                        // Get information from selected anotation
                        // Delete selected anotation.
                        // Change to selected info and icon. 
                        Place place = (Place)item.Tag;
                        ArrayList ids = mDocument.FindAnnotations(place);
                        if (ShowReconciliationDialog(item.Text, StrUtils.Localized("Place", "Place"), ids) == DialogResult.OK)
                        {
                            ulong id = mReconciliationDialog.SelectedID;
                            // Picking an annotation from another context copies its data into this
                            // place. Picking this document's own context keeps the local data and
                            // only refreshes its modification stamp.
                            if (id != mDocument.ContextID)
                            {
                                Place otherPlace = mDocument.FindAnnotation(place, id);
                                place.CopyFrom(otherPlace);
                            }
                            else place.UpdateModificationStamp();
                            // Either way the place leaves the annotation index and loses its icon.
                            // The image list is dropped once no place has annotations left.
                            mDocument.RemoveFromAnnotationIndex(place);
                            item.ImageIndex = -1;
                            if (!mDocument.HasPlaceAnnotations())
                                placesView.SmallImageList = null;
                            // The reconciliation is done directly on the data rather than as an
                            // action, so the undo queue is told that it can't undo past this
                            // point.
                            mDocument.ActionQueue.CantUndo();
                        }
                    }
                }
            }
        }

        // If the user clicks a different place, select the place.
        
        void placesView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // A Select Place action is performed only when the chosen place differs from the one
            // in the details panel, so reselecting the same place records no action.
            if (placesView.SelectedItems.Count > 0 && (Place)placesView.SelectedItems[0].Tag != placeDetails.Place)
                mDocument.Perform(StrUtils.Localized("Select Place", "Select Place"), new SelectPlaceAction(mDocument, (Place)placesView.SelectedItems[0].Tag));
        }

        #region Editing the place name
        /// <summary>
        /// Runs when the user starts renaming a place, and sets the delete shortcut for the
        /// duration of the edit.
        /// </summary>
        void placesView_BeforeLabelEdit(object sender,
                                        System.Windows.Forms.LabelEditEventArgs e)
        {
            // Keep the delete shortcut on Ctrl+Del while editing the name.
            // Otherwise - pressing delete simultaneous deletes the name
            // and the place.
            deleteItem.Shortcut = Shortcut.CtrlDel;
        }

        /// <summary>
        /// Windows Forms passes a null label when an edit ends without a change, so only a
        /// non-null, non-empty, different label is applied, as a Set Place Name action. The plain
        /// Delete shortcut is restored when the edit finishes.
        /// </summary>
        void placesView_AfterLabelEdit(object sender,
                                       System.Windows.Forms.LabelEditEventArgs e)
        {            
            // Delete/backspace should not delete the whole place.
            if (e.Label == "")
                e.CancelEdit = true;
            else if (e.Label != null && e.Label != placesView.Items[e.Item].Text)
                mDocument.Perform(StrUtils.Localized("Change Place Name", ""), new SetPlaceNameAction((Place)placesView.Items[e.Item].Tag, e.Label));

            deleteItem.Shortcut = Shortcut.Del;
        }

        /// <summary>
        /// Runs the single queued places operation and then turns the timer off, so each queued
        /// operation runs once, after the current event has finished.
        /// </summary>
        void placesTimer_Tick(object sender, System.EventArgs e)
        {
            switch (mPlacesOp)
            {
                case PlacesOp.Edit:
                    if (placesView.SelectedItems.Count > 0)
                        placesView.SelectedItems[0].BeginEdit();
                    break;
                case PlacesOp.Sort:
                    placesView.Sort();
                    break;
                case PlacesOp.Select:
                    // Select needs the ListViewItem that was queued with it; without one, nothing
                    // is selected.
                    if (mPlacesObject != null)
                        ((ListViewItem)mPlacesObject).Selected = true;
                    break;
            }
            placesTimer.Enabled = false;
        }
        #endregion

        #region Queued operations
        void QueuePlacesOperation(PlacesOp op)
        {
            QueuePlacesOperation(op, null);
        }

        /// <summary>
        /// Only one operation is held at a time: queuing again before the timer ticks replaces the
        /// earlier operation and its object.
        /// </summary>
        void QueuePlacesOperation(PlacesOp op, object placesObject)
        {
            mPlacesOp = op;
            mPlacesObject = placesObject;
            placesTimer.Enabled = true;
        }
        #endregion

        #region Keyboard events
        // Without this - enter was deleting the whole place.
        void placesView_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Enter starts renaming the first selected place; nothing happens if no place is
            // selected.
            if (e.KeyChar == '\r')
                if (placesView.SelectedItems.Count > 0)
                    placesView.SelectedItems[0].BeginEdit();
        }

        /// <summary>
        /// F2 starts renaming the selected place, as in Explorer.
        /// </summary>
        void placesView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F2)
                if (placesView.SelectedItems.Count > 0)
                    placesView.SelectedItems[0].BeginEdit();
        }
        #endregion

        #region Keyboard and mouse focus
        /// <summary>
        /// Does nothing if the list is empty or something is already selected.
        /// </summary>
        void placesView_Enter(object sender, EventArgs e)
        {
            // When the places list gets focus select the first item if there
            // is no selection.
            if (placesView.SelectedItems.Count == 0 && placesView.Items.Count > 0)
                placesView.Items[0].Selected = placesView.Items[0].Focused = true;
        }
        #endregion

        #region Miscellaneous

        /// <summary>
        /// Fills the shared reconciliation dialog and shows it modally. The caller reads the choice
        /// afterwards through SelectedID or ReconciliationID.
        /// </summary>
        public DialogResult ShowReconciliationDialog(string name, string type, System.Collections.ArrayList contextIDs)
        {
            mReconciliationDialog.ObjectName = name;
            mReconciliationDialog.ObjectType = type;
            mReconciliationDialog.ContextIDs = contextIDs;
            return mReconciliationDialog.ShowDialog(TopLevelControl);
        }
        #endregion

        /// <summary>
        /// Hands focus from the label to the place popup, so reaching the label by keyboard lands
        /// on the popup.
        /// </summary>
        void placeLabel_Enter(object sender, EventArgs e)
        {
            placePopup.Focus();
        }
        #endregion

        /// <summary>
        /// The preferences dialog is created on first use, is bound to the current document, and is
        /// then reused. After an OK the unlocked views are refreshed.
        /// </summary>
        void preferencesItem_Click(object sender, System.EventArgs e)
        {
            if (mPreferencesDialog == null)
            {
                mPreferencesDialog = new PreferencesDialog();
                mPreferencesDialog.Document = mDocument;
            }
            
            if (mPreferencesDialog.ShowDialog(TopLevelControl) == DialogResult.OK)
                UpdateIfUnlocked();
        }
        
        void iPhoneSyncSettingsItem_Click(object sender, EventArgs e)
        {
            LifeBalanceApplication.Shared.ShowIPhoneSyncSettings();
        }
        
        void helpItem_Click(object sender, System.EventArgs e)
        {
            Help.ShowHelp(this, lbHelpProvider.HelpNamespace);
        }

        /// <summary>
        /// The purge dialog is created once, is bound to the document, and is reused after that.
        /// </summary>
        void purgeItem_Click(object sender, EventArgs e)
        {
            if (mPurgeDialog == null)
            {
                mPurgeDialog = new PurgeDialog();
                mPurgeDialog.Context = mDocument;
            }
            mPurgeDialog.ShowDialog(TopLevelControl);
        }
        		
        #region Event handlers
        
        /// <summary>
        /// Only the button on the selected calendar tab gets the To&amp;day text with its access
        /// key, so the shortcut reaches only the visible button. The selected tab is part of the
        /// stored interface state, so changing it marks the form modified.
        /// </summary>
        private void calendarTabs_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string today_str = StrUtils.Localized("To&day", "");
            string Today_str = StrUtils.Localized("Today", "");
            
            monthTodayBtn.Text = calendarTabs.SelectedTab == (TabPage)monthPage ? today_str : Today_str;
            weekTodayBtn.Text = calendarTabs.SelectedTab == (TabPage)weekPage ? today_str : Today_str;
            dayTodayBtn.Text = calendarTabs.SelectedTab == (TabPage)dayPage ? today_str : Today_str;
            IsModified = true;
        }
        
        /// <summary>
        /// Checked means unlocked, so the stored value in WriteSlots is the inverse. The icon and
        /// tooltip always update, but during initialization the views are not refreshed and the
        /// form is not marked modified.
        /// </summary>
        private void lockCheck_CheckedChanged(object sender, System.EventArgs e)
        {
            mUnlocked = lockCheck.Checked;
            if (mUnlocked)
            {
                lockCheck.ImageIndex = 4;
                toolTips.SetToolTip(lockCheck, sTTlockCheckUnlocked);
            }
            else
            {
                lockCheck.ImageIndex = 5;
                toolTips.SetToolTip(lockCheck, sTTlockCheckLocked);
            }

            if (mIsInitializing)    // To avoid changing document as part of the initialization.
                return;
            UpdateIfUnlocked();
            IsModified = true;
        }

        /// <summary>
        /// Records the bounds and pane sizes only while the window is in normal state, so
        /// WriteSlots keeps the last normal size even after the window is maximized. A change from
        /// the recorded values marks the form modified.
        /// </summary>
        private void LBForm_Resize(object sender, System.EventArgs e)
        {
            if (WindowState == FormWindowState.Normal)
            {
                if (mNormalLeft != Left || mNormalTop != Top || mNormalWidth != Width || mNormalHeight != Height
                    || mNormalMainWidth != mainPanel.Width || mNormalRightHeight != topRightPanel.Height)
                    IsModified = true;
                mNormalLeft = Left;
                mNormalTop = Top;
                mNormalWidth = Width;
                mNormalHeight = Height;
                mNormalMainWidth = mainPanel.Width;
                mNormalRightHeight = topRightPanel.Height;
            }
        }

        /// <summary>
        /// Returns the window to normal state at the default size, shrinks it if needed to fit the
        /// screen, and limits each pane to half the window. For example, a 700-pixel-wide window
        /// gets a main panel at most 350 wide.
        /// </summary>
        void restoreItem_Click(object sender, System.EventArgs e)
        {
            // Set window back to normal size in case the user maximized it,
            // and resize it to the default size.
            WindowState = FormWindowState.Normal;
            Width = kDefaultWidth;
            Height = kDefaultHeight;

            // If there's not enough room on the screen, contract the form.
            RespectWorkingArea();

            // Shrink the panes if the window is too small.
            mainPanel.Width = Math.Min(kDefaultMainWidth, Width/2);
            topRightPanel.Height = Math.Min(kDefaultRightHeight, Height/2);
        }
        
        /// <summary>
        /// Re-arms the timer for the next midnight and redraws the date-dependent views so that
        /// "today" moves on. At 23:00 the interval becomes 3,600,000 ms; the interval is kept at 1
        /// or more because a Windows Forms timer rejects zero.
        /// </summary>
        private void midnightTimer_Tick(object sender, System.EventArgs e)
        {
            TimeSpan span = (DateTime.Today.AddDays(1) - DateTime.Now);
            if (span.TotalMilliseconds >= 1)
                midnightTimer.Interval = (int)span.TotalMilliseconds;
            else
                midnightTimer.Interval = 1;
            monthView.Invalidate();
            weekView.Invalidate();
            UpdateDayLabel();
        }

        // We move the spin control whenever the user resizes the window because the
        // picker is supposed to be anchored to the right edge.
        private void monthPage_Resize(object sender, System.EventArgs e)
        {
            SetPickerLocation(monthYearPicker);
        }

        /// <summary>
        /// Places the picker against the right edge of the calendar tabs, with a 16-pixel margin, 9
        /// pixels from the top.
        /// </summary>
        private void SetPickerLocation(System.Windows.Forms.HScrollBar picker)
        {
            picker.Left = calendarTabs.Width - picker.Width - 16;
            picker.Top = 9;
        }
        
        private void weekPage_Resize(object sender, System.EventArgs e)
        {
            SetPickerLocation(weekPicker);
        }
        
        private void dayPage_Resize(object sender, System.EventArgs e)
        {
            SetPickerLocation(dayPicker);
        }
        										
        /// <summary>
        /// With a saved document the dialog keeps the current folder; without one it restores its
        /// start folder. The chosen file is handled in insertFileDialog_FileOk.
        /// </summary>
        private void insertExchangeItem_Click(object sender, System.EventArgs e)
        {
            if (mDocument.Filename != null)
            {
                // This should be the current folder.
                insertFileDialog.RestoreDirectory = false;
            }
            else
            {
                // Use the desktop folder.
                insertFileDialog.FileName = "";
                insertFileDialog.RestoreDirectory = true;
            }
            // Show the dialog:
            insertFileDialog.ShowDialog();
        }

        /// <summary>
        /// Runs only after the user confirms a file, and performs the insertion as a document
        /// action.
        /// </summary>
        private void insertFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Perform the file insertion (will prompt the user that the action cannot be undone).
            try
            {
                mDocument.Perform(StrUtils.Localized("Insert Exchange File", ""), new InsertExchangeFileAction(mDocument, insertFileDialog.FileName));
            }
            catch (Exception ex)
            {
                // A file that cannot be read is named in the error; nothing is inserted and the dialog closes.
                MessageBox.Show(string.Format(StrUtils.Localized("INSERT_ERROR_MESSAGE", ""), Path.GetFileName(insertFileDialog.FileName), ex.Message), StrUtils.Localized("Life Balance error", ""), MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// The title names the selected section and is cut to 40 characters. For a saved document
        /// the dialog starts in its folder with its base name filled in; otherwise the dialog
        /// restores its start folder.
        /// </summary>
        private void exportItem_Click(object sender, System.EventArgs e)
        {
            if (mDocument.SelectedWish == null)
                exportFileDialog.Title = "Export file";
            else
            {
                string name = mDocument.SelectedWish.Name;
                if (name.Length > 40)
                    name = name.Substring(0, 40);
                exportFileDialog.Title = "Export section: " + name;
            }
            
            if (mDocument.Filename != null)
            {
                exportFileDialog.InitialDirectory = Path.GetDirectoryName(mDocument.Filename);
                exportFileDialog.FileName = Path.GetFileNameWithoutExtension(mDocument.Filename);
                exportFileDialog.RestoreDirectory = false;
            }
            else
            {
                // Use the desktop folder.
                exportFileDialog.RestoreDirectory = true;
            }
            // Show the dialog:
            exportFileDialog.ShowDialog();
        }

        /// <summary>
        /// The pending action is finished before writing, so an edit still in progress is completed
        /// before the exchange file is written.
        /// </summary>
        private void exportFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            mDocument.ActionQueue.FinishPendingAction();
            mDocument.WriteExchangeDocument(exportFileDialog.FileName, false);
        }
        
        #endregion

        public bool IsSelectingWish { get { return mIsSelectingWish; } }
        
        /// <summary>
        /// IsSelectingWish is true only while the Select Task action runs, so code reached during
        /// that action can tell a programmatic selection from a user one.
        /// </summary>
        public void SelectWish(Wish wish)
        {
            mIsSelectingWish = true;
            mDocument.Perform(StrUtils.Localized("Select Task", "Select Task"), new SelectWishAction(mDocument, wish));
            mIsSelectingWish = false;
        }
        
        public ulong ReconciliationID { get { return mReconciliationDialog.SelectedID; } }
        public Outline LBOutline
        {
            get
            {
                return Outline;
            }
        }

        #region Jump to date

        /// <summary>
        /// Moves the month, week and day views all to the given date, but leaves the selected
        /// calendar tab as it is.
        /// </summary>
        public void ShowCalendarForDate(DateTime date)
        {
            monthView.Year  = date.Year;
            monthView.Month = date.Month;
            UpdateMonthYearLabel();

            weekView.StartOfWeek = date;
            UpdateWeekLabel();
            
            mStartDate = date.Date;
            UpdateDay();
        }
        
        /// <summary>
        /// Sets the day view's date and then brings the day tab to the front.
        /// </summary>
        public void ShowDayViewForDate(DateTime date)
        {
            mStartDate = date;
            UpdateDay();
            calendarTabs.SelectedTab = dayPage;
        }

        #endregion
        
        #region Summary icons
        
        /// <summary>
        /// Passes the wish list's note icon click on to this form's subscribers; the null check
        /// skips the call when there are none.
        /// </summary>
        private void WishlistNoteIconClicked(object sender, EventArgs e)
        {
            if (NoteIconClicked != null)
                NoteIconClicked(sender, e);
        }

        private void WishlistDueDateClicked(object sender, EventArgs e)
        {
            if (DueDateClicked != null)
                DueDateClicked(sender, e);
        }
        #endregion

        #region Restoring main window size
        
        /// <summary>
        /// These pane handlers update the saved sizes in every window state, not only in normal
        /// state as LBForm_Resize does.
        /// </summary>
        private void mainPanel_Resize(object sender, System.EventArgs e)
        {
            mNormalMainWidth = mainPanel.Width; 
        }

        private void topRightPanel_Resize(object sender, System.EventArgs e)
        {
            mNormalRightHeight = topRightPanel.Height;
        }
        #endregion

        #region Find & Find Again

        /// <summary>
        /// Only the outline, to-do and balance tabs can reveal a wish; on any other tab nothing
        /// happens.
        /// </summary>
        public void MakeWishVisible(Wish wish)
        {
            if (TabsControl.SelectedTab == OutlineTab)
                Outline.MakeWishVisible(wish);
            else if (TabsControl.SelectedTab == ToDoTab)
                ToDoList.MakeWishVisible(wish);
            else if (TabsControl.SelectedTab == Balance)
                Accomplishments.MakeWishVisible(wish);
        }
        
        /// <summary>
        /// The find dialog is reused. After an OK its text is kept in sGlobalFindText so that Find
        /// Again can search for it again.
        /// </summary>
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
        /// Runs the search as a document action, and uses the menu item's text as the action name.
        /// Empty text does nothing, and any exception from the action is reported as the text not
        /// being found.
        /// </summary>
        private void Find(string findText, string actionName, bool again)
        {
            if (findText == "")
                return;
            
            try
            {
                mDocument.Perform(actionName, new FindAction(mDocument, findText, again));
            }
            catch
            {
                MessageBox.Show(this, string.Format(StrUtils.Localized("The string \"{0}\" was not found in the Outline or in the notes field of Places or Events.", "search string not found"), findText), StrUtils.Localized("Not found", ""), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        
        private void findAgainItem_Click(object sender, System.EventArgs e)
        {
            Find(sGlobalFindText, findAgainItem.Text, true);
        }
        #endregion
        
        #region Auto Save

        /// <summary>
        /// Autosaves only when the form is modified and the action serial number has moved since
        /// the last autosave. The number is recorded before the save, so a failed save is not
        /// retried until another action occurs.
        /// </summary>
        private void autoSaveTimer_Tick(object sender, System.EventArgs e)
        {
            if (IsModified)
            {
                if (mDocument.ActionQueue.CurrentSerialNumber != mLastAutoSaveSerialNumber)
                {
                    mLastAutoSaveSerialNumber = mDocument.ActionQueue.CurrentSerialNumber;
                    try
                    {
                        string pathName;
                        // An existing autosave path is reused. Otherwise a name is generated from
                        // the document's path, or on its own for a document that has never been
                        // saved.
                        if (mOpenDocumentInfo.AutoSavePathName == "")
                        {
                            if (mOpenDocumentInfo.DocumentPathName == "")
                                pathName = mDocument.GenerateAutoSaveFilename();
                            else
                                pathName = mDocument.GenerateAutoSaveFilename(mOpenDocumentInfo.DocumentPathName);
                        }
                        else
                            pathName = mOpenDocumentInfo.AutoSavePathName;
                        try
                        {
                            mDocument.SaveFileSafely(pathName);
                            // The first successful autosave stores its path in the open-document
                            // info and saves the preferences, so the path is kept for later ticks
                            // and sessions.
                            if (mOpenDocumentInfo.AutoSavePathName == "")
                            {
                                mOpenDocumentInfo.AutoSavePathName = pathName;
                                LifeBalanceApplication.UserPreferences.Save();
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(string.Format(StrUtils.Localized("AUTOSAVE_ERROR_MESSAGE", ""), ex.Message), StrUtils.Localized("Life Balance error", ""), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(string.Format(StrUtils.Localized("GENERATE_FILENAME_MESSAGE", ""), ex.Message), StrUtils.Localized("Life Balance error", ""), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                }
            }
        }

        /// <summary>
        /// After a normal save, records the document's path, deletes the recovery file that is no
        /// longer needed and saves the preferences.
        /// </summary>
        private void SavedDocument()
        {
            mOpenDocumentInfo.DocumentPathName = mFilename;
            DeleteAutoSaveFile();
            LifeBalanceApplication.UserPreferences.Save();
        }

        /// <summary>
        /// Any failure to delete the file is ignored, and the stored path is cleared either way, so
        /// the next autosave generates a new name.
        /// </summary>
        private void DeleteAutoSaveFile()
        {
            try
            {
                if (mOpenDocumentInfo.AutoSavePathName != "")
                    File.Delete(mOpenDocumentInfo.AutoSavePathName);
            }
            catch
            {
            }
            mOpenDocumentInfo.AutoSavePathName = "";
        }
        #endregion

        #region Toolbar buttons updating

        /// <summary>
        /// Each of these toolbar handlers enables its button only when a document exists and major
        /// features are enabled, and checks this each time the button's visibility changes.
        /// </summary>
        void updateBtn_VisibleChanged(object sender, System.EventArgs e)
        {
            updateBtn.Enabled = mDocument != null && mDocument.MajorFeaturesAreEnabled;
        }

        void taskBtn_VisibleChanged(object sender, System.EventArgs e)
        {
            taskBtn.Enabled = mDocument != null && mDocument.MajorFeaturesAreEnabled;
        }

        void subtaskBtn_VisibleChanged(object sender, System.EventArgs e)
        {
            subtaskBtn.Enabled = mDocument != null && mDocument.MajorFeaturesAreEnabled;
        }
        #endregion

        #region Printing

        /// <summary>
        /// Resets the print time, passes the printer settings to PrinterFixer when there are any,
        /// and names the print job after the document's file.
        /// </summary>
        void CommonPrinterSetup()
        {
            ResetPrintTime();
            if (printDocument.PrinterSettings != null)
                PrinterFixer.FixPrinterSettings(printDocument.PrinterSettings);
            printDocument.DocumentName = Path.GetFileName(mDocument.Filename);
        }

        /// <summary>
        /// The given PageSettings object becomes the document's default, so the page setup dialog
        /// edits that object directly. After an OK the form is marked modified so that the new
        /// setup is saved with the interface state.
        /// </summary>
        void DoSetup(PageSettings pageSettings) // For Accomplishments and WishList.
        {
            if (!PrinterIsInstalled())
                return;
            CommonPrinterSetup();
            printDocument.DefaultPageSettings = pageSettings;
            pageSetupDialog.Document = printDocument;
            try
            {
                if (pageSetupDialog.ShowDialog(TopLevelControl) == DialogResult.OK)
                    IsModified = true;
            }
            catch (InvalidPrinterException)
            {
                // InvalidPrinterException is raised when no printer is installed, and it becomes a
                // warning instead of a crash.
                MessageBox.Show(StrUtils.Localized(kNoPrinterMessage, "Message for no installed printers"), StrUtils.Localized("Life Balance warning", ""), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Prepares the print document for the list, and prints only after the user confirms the
        /// print dialog.
        /// </summary>
        void DoWishListPrint(WishList list)
        {
            if (!PrinterIsInstalled())
                return;
            SetupForPrinting(list);
            printDialog.Document = printDocument;
            // As in DoPrint, the controller Mono's print dialog wraps is put back afterwards.
            PrintController controller = printDocument.PrintController;
            if (printDialog.ShowDialog(TopLevelControl) == DialogResult.OK)
            {
                PrinterFixer.FixFPU();
                list.Print(printDocument);
            }
            printDocument.PrintController = controller;
        }
        #endregion
    }
}
