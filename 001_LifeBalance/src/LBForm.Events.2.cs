/*
 * Saves and restores the form's layout and view settings in tagged slots, and handles menu
 * commands, trial-license warnings, drag feedback and editing in the places list. WriteSlots
 * writes slots in a fixed nesting, with plain slots grouped inside container objects; ReadSlot
 * takes one slot code at a time and hands container codes to Read, which passes the stream to
 * mStorableObject. The mNormal* bounds fields are shared between these two and the Resize handler,
 * which updates them only while the window is in the Normal state. IsModified combines the form's
 * own flag with the document's and drives the caption.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Timers;
using Life_Balance;
using RenreVo;
using ConduitMonitor;

namespace Life_Balance
{
    public partial class LBForm : System.Windows.Forms.Form, IStorableObject
    {

        /// <summary>
        /// Each case reads exactly the fields that WriteSlots writes for that code, in the same
        /// order, so the two must change together. Returns true for every code listed here and
        /// false for any other code.
        /// </summary>
        public bool ReadSlot(DataInputStream stream, uint code, uint length)
        {
            switch (code)
            {
            case 0x55496461:    // 'UIda'
                {
                    // Both tab indexes are read before anything is applied. Each index is applied
                    // only when Utils.TrySwap16IfNeeded, called with 4, returns true; otherwise
                    // that tab control keeps its current selection.
                    ushort a = (ushort)stream.ReadInt16();
                    if (Utils.TrySwap16IfNeeded(ref a, 4))
                        this.TabsControl.SelectedIndex = a;

                    a = (ushort)stream.ReadInt16();
                    if (Utils.TrySwap16IfNeeded(ref a, 4))
                        this.calendarTabs.SelectedIndex = a;
                }
                return true;
            case 0x5549776E:    // 'UIwn'
                {
                    // Six 32-bit values come first. The window-state byte after them is read only
                    // when the slot is longer than 6 × 4 = 24 bytes, so a shorter slot leaves
                    // WindowState unchanged.
                    uint left = (uint)stream.ReadInt32();
                    uint top = (uint)stream.ReadInt32();
                    uint width = (uint)stream.ReadInt32();
                    uint height = (uint)stream.ReadInt32();
                    uint mainWidth = (uint)stream.ReadInt32();
                    uint rightHeight = (uint)stream.ReadInt32();
                    
                    if (length > 24)
                    {
                        int windowState = stream.ReadByte();
                        // A saved Minimized state is restored as Normal, so the window never
                        // reopens minimized. The writer also saves Minimized as 0.
                        if (windowState != (int)FormWindowState.Minimized)
                            this.WindowState = (FormWindowState) windowState;
                        else
                            this.WindowState = FormWindowState.Normal;
                    }

                    // When a saved coordinate is rejected, the fallback is the remembered normal
                    // position if it is non-negative, and 0 otherwise. Width and height fall back
                    // to the remembered normal size with no further check.
                    if (Utils.TrySwap32IfNeeded(ref left, 0xFFFF))
                        this.Left = (int)left;
                    else if (mNormalLeft >= 0)
                        this.Left = mNormalLeft;
                    else
                        this.Left = 0;

                    if (Utils.TrySwap32IfNeeded(ref top, 0xFFFF))
                        this.Top = (int)top;
                    else if (mNormalTop >= 0)
                        this.Top = mNormalTop;
                    else
                        this.Top = 0;

                    if (Utils.TrySwap32IfNeeded(ref width, 0xFFFF))
                        this.Width = (int)width;
                    else
                        this.Width = mNormalWidth;
                        
                    if (Utils.TrySwap32IfNeeded(ref height, 0xFFFF))
                        this.Height = (int)height;
                    else
                        this.Height = mNormalHeight;

                    // The two panel sizes are only checked here. They are applied after
                    // RespectWorkingArea, so they are compared with the form size as it stands
                    // after that call.
                    bool mainWidthLooksOK = Utils.TrySwap32IfNeeded(ref mainWidth, 0xFFFF);
                    bool rightHeightLooksOK = Utils.TrySwap32IfNeeded(ref rightHeight, 0xFFFF);
                    
                    RespectWorkingArea();
                    if (mainWidthLooksOK)
                    {
                        // A panel at least as wide as the form is replaced by the default width,
                        // capped at half the form. For example, with a form 800 wide, a saved
                        // value of 900 becomes Math.Min(kDefaultMainWidth, 400).
                        if (mainWidth >= this.Width)
                            mainWidth = (uint)Math.Min(kDefaultMainWidth, this.Width / 2);
                        this.mainPanel.Width = (int)mainWidth;
                    }
                    if (rightHeightLooksOK)
                    {
                        if (rightHeight >= this.Height)
                            rightHeight = (uint)Math.Min(kDefaultRightHeight, this.Height / 2);
                        this.topRightPanel.Height = (int)rightHeight;
                    }
                }
                return true;
            case 0x55495444:    // 'UITD'
                // A container code does not read the slots inside it here. Read hands the stream
                // to mStorableObject.
                Read (stream);
                return true;
            case 0x54446461:    // 'TDda'
                {
                    // The stored flag is the inverse of the checkbox, because WriteSlots writes
                    // !lockCheck.Checked. Setting Checked here runs lockCheck_CheckedChanged,
                    // which also updates mUnlocked.
                    this.lockCheck.Checked = !stream.ReadBoolean();
                    this.mPlacePopupPlaceID = stream.ReadUInt64();
                    this.closedPlacesCheck.Checked = stream.ReadBoolean();
                    return true;
                }
            case 0x54447072:    // 'TDpr'
                // A new PriorityList replaces the old one on every load before it reads its own
                // slot. WriteSlots writes this slot only while the view is locked.
                this.mPriorityList = new PriorityList(this.mDocument);
                this.mPriorityList.ReadSlot (stream, code, length);
                return true;
            case 0x54447770:    // 'TDwp'
                // When no settings object exists yet, one is cloned from the print document's
                // defaults, so ReadDataObject always gets a PageSettings instance. Its return
                // value replaces the stored settings. The other print-settings cases below follow
                // the same pattern.
                if (ToDoList.Settings == null)
                    ToDoList.Settings = (PageSettings) this.printDocument.DefaultPageSettings.Clone();
                ToDoList.Settings = (PageSettings) Utils.ReadDataObject (stream, ToDoList.Settings);
                return true;
            case 0x55494450:    // 'UIDP'
                Read (stream);
                return true;
            case 0x44506461:    // 'DPda'
                {
                    ushort i = (ushort)stream.ReadInt16();
                    if (Utils.TrySwap16IfNeeded(ref i, 4))
                        this.taskDetails.SelectedIndex = (short)i;

                    i = (ushort)stream.ReadInt16();
                    if (Utils.TrySwap16IfNeeded(ref i, 4))
                        this.placeDetails.SelectedIndex = (short)i;

                    i = (ushort)stream.ReadInt16();
                    if (Utils.TrySwap16IfNeeded(ref i, 4))
                        this.appointmentDetails.SelectedIndex = (short)i;
                }
                return true;
            case 0x55494F4C:    // 'UIOL'
                Read (stream);
                return true;
            case 0x4F4C7776:    // 'OLwv'
                {
                    // Creates a new WishVisibility from this slot, while WriteSlots writes the
                    // visibility held by Outline.
                    mVisibility = new WishVisibility (this.mDocument);
                    mVisibility.ReadSlot (stream, code, length);
                    return true;
                }
            case 0x4F4C7770:    // 'OLwp'
                if (this.Outline.Settings == null)
                    this.Outline.Settings = (PageSettings) this.printDocument.DefaultPageSettings.Clone();
                this.Outline.Settings = (PageSettings) Utils.ReadDataObject (stream, this.Outline.Settings);
                return true;
            case 0x55494241:    // 'UIBA'
                Read (stream);
                return true;
            case 0x42417770:    // 'BAwp'
                if (Accomplishments.Settings == null)
                    Accomplishments.Settings = (PageSettings) this.printDocument.DefaultPageSettings.Clone();
                Accomplishments.Settings = (PageSettings) Utils.ReadDataObject (stream, Accomplishments.Settings);
                return true;
            case 0x55494D4F:    // 'UIMO'
                Read (stream);
                return true;
            case 0x4D4F7770:    // 'MOwp'
                if (this.monthView.Settings == null)
                    this.monthView.Settings = (PageSettings) this.printDocument.DefaultPageSettings.Clone();
                this.monthView.Settings = (PageSettings) Utils.ReadDataObject (stream, this.monthView.Settings);
                return true;
            case 0x55495745:    // 'UIWE'
                Read (stream);
                return true;
            case 0x57457770:    // 'WEwp'
                if (this.weekView.Settings == null)
                    this.weekView.Settings = (PageSettings) this.printDocument.DefaultPageSettings.Clone();
                this.weekView.Settings = (PageSettings) Utils.ReadDataObject (stream, this.weekView.Settings);
                return true;
            case 0x55494441:    // 'UIDA'
                Read (stream);
                return true;
            case 0x44417770:    // 'DAwp'
                if (this.dayAppointmentList.Settings == null)
                    this.dayAppointmentList.Settings = (PageSettings) this.printDocument.DefaultPageSettings.Clone();
                this.dayAppointmentList.Settings = (PageSettings) Utils.ReadDataObject (stream, this.dayAppointmentList.Settings);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Writes slots in a fixed nesting. Plain SlotWriter slots are closed before the
        /// ObjectWriter that contains them is closed, and every writer must be closed in that order
        /// for the framing to match what ReadSlot expects.
        /// </summary>
        public void WriteSlots(DataOutputStream stream)
        {
            SlotWriter uidaWriter = new SlotWriter (stream, 0x55496461);    // 'UIda'
            // Indexes are written as 16-bit values because ReadSlot reads them back with
            // ReadInt16.
            stream.WriteData ((short) this.TabsControl.SelectedIndex);
            stream.WriteData ((short) this.calendarTabs.SelectedIndex);
            uidaWriter.Close();

            SlotWriter uiwnWriter = new SlotWriter (stream, 0x5549776E);    // 'UIwn'
            // A negative remembered position means the Resize handler has not yet recorded normal
            // bounds. They are taken now if the window is Normal and visible; otherwise only left
            // and top are set to 0, and the remembered size keeps whatever it already holds.
            if (mNormalLeft < 0 || mNormalTop < 0)
            {   // Last time we got an OnResize event before we had a peer; oh well better late than never!
                if (this.WindowState == FormWindowState.Normal && Visible)
                {
                    mNormalLeft = Left;
                    mNormalTop = Top;
                    mNormalWidth = Width;
                    mNormalHeight = Height;
                    mNormalMainWidth = this.mainPanel.Width;
                    mNormalRightHeight = this.topRightPanel.Height;
                }
                else
                {
                    mNormalLeft = mNormalTop = 0;
                }
            }
            
            stream.WriteData (mNormalLeft);
            stream.WriteData (mNormalTop);
            stream.WriteData (mNormalWidth);
            stream.WriteData (mNormalHeight);
            stream.WriteData (mNormalMainWidth);
            stream.WriteData (mNormalRightHeight);
            // Minimized is written as 0, which is FormWindowState.Normal, so a later load never
            // restores a minimized window.
            if (this.WindowState == FormWindowState.Minimized)
                stream.WriteByte ((byte) 0);  // Save as Normal
            else
                stream.WriteByte ((byte) this.WindowState);
            uiwnWriter.Close();

            ObjectWriter uitdWriter = new ObjectWriter (stream, 0x55495444);    // 'UITD'

            SlotWriter tddaWriter = new SlotWriter (stream, 0x54446461);    // 'TDda'
            stream.WriteData (!this.lockCheck.Checked);
            // Only the ID of the place selected in placePopup is saved. ReadSlot stores it in
            // mPlacePopupPlaceID.
            stream.WriteData (((Place)this.placePopup.SelectedItem).UnwrapPlaceID());
            stream.WriteData (this.closedPlacesCheck.Checked);
            tddaWriter.Close();
            
            // The priority list is written only while locked (mUnlocked false). When unlocked, no
            // priority-list slot is written.
            if (!mUnlocked)
                mPriorityList.WriteSlots (stream);
            
            Utils.WriteDataObject (stream, 0x54447770, ToDoList.Settings);    // 'TDwp'
            uitdWriter.Close();

            ObjectWriter uidpWriter = new ObjectWriter (stream, 0x55494450);    // 'UIDP'
            SlotWriter dpdaWriter = new SlotWriter (stream, 0x44506461);    // 'DPda'
            stream.WriteData (this.taskDetails.SelectedIndex);
            stream.WriteData (this.placeDetails.SelectedIndex);
            stream.WriteData (this.appointmentDetails.SelectedIndex);
            dpdaWriter.Close();
            uidpWriter.Close();

            ObjectWriter uiolWriter = new ObjectWriter (stream, 0x55494F4C);    // 'UIOL'
                // These two calls are indented to show that they sit inside the 'UIOL' container
                // opened above.
                this.Outline.Visibility.WriteSlots(stream);
                Utils.WriteDataObject (stream, 0x4F4C7770, this.Outline.Settings);    // 'OLwp'
            uiolWriter.Close();

            ObjectWriter uibaWriter = new ObjectWriter (stream, 0x55494241);    // 'UIBA'
                Utils.WriteDataObject (stream, 0x42417770, Accomplishments.Settings);    // 'BAwp'
            uibaWriter.Close();
            
            ObjectWriter uimoWriter = new ObjectWriter (stream, 0x55494D4F);    // 'UIMO'
                Utils.WriteDataObject (stream, 0x4D4F7770, this.monthView.Settings);    // 'MOwp'
            uimoWriter.Close();

            ObjectWriter uiweWriter = new ObjectWriter (stream, 0x55495745);    // 'UIWE'
                Utils.WriteDataObject (stream, 0x57457770, this.weekView.Settings);    // 'WEwp'
            uiweWriter.Close();

            ObjectWriter uidaObjectWriter = new ObjectWriter (stream, 0x55494441);    // 'UIDA'
                Utils.WriteDataObject (stream, 0x44417770, this.dayAppointmentList.Settings);    // 'DAwp'
            uidaObjectWriter.Close();
        }

        /// <summary>
        /// Object framing is delegated entirely to mStorableObject.
        /// </summary>
        public void WriteObject (DataOutputStream stream, uint code)
        {
            mStorableObject.WriteObject (stream, code);
        }

        public void Read (DataInputStream stream)
        {
            mStorableObject.Read (stream);
        }
        
        /// <summary>
        /// The message shown depends on whether the license is valid. The unlicensed text is a
        /// localized format that takes the launch count, the singular or plural word, and the
        /// localized company string, in that order.
        /// </summary>
        private void licenseItem_Click(object sender, System.EventArgs e)
        {
            string registrationMsg;
            if (LBApplicationPrefs.LicenseIsValid())
                registrationMsg = StrUtils.Localized ("Thank you for purchasing a license for Life Balance.", "");
            else
                registrationMsg = string.Format (StrUtils.Localized ("REG_MESSAGE", "registration dialog message"),
                                                 LBApplicationPrefs.LaunchCount,
                                                 LBApplicationPrefs.LaunchCount == 1 ? "time" : "times",
                                                 StrUtils.Localized ("REG_COMPANY", ""));
            RegistrationDialog dialog = new RegistrationDialog (registrationMsg);
            // After the dialog returns OK, the task items are enabled only if the document now
            // reports major features enabled. The subtask item stays disabled while the Places tab
            // is selected.
            if (dialog.ShowDialog (this.TopLevelControl) == DialogResult.OK)
            {
                if (mDocument.MajorFeaturesAreEnabled)
                {
                    taskItem.Enabled = true;
                    subtaskItem.Enabled = (TabsControl.SelectedTab != Places);
                }
                else
                {
                    taskItem.Enabled = subtaskItem.Enabled = false;
                }
            }
        }
        
        private void userForumsItem_Click(object sender, System.EventArgs e)
        {
            // Opens the forum address with the system's default handler for it.
            Process.Start ("http://www.raltenex.example/dc/dcboard.php");
        }
        
        private void buyNowItem_Click(object sender, System.EventArgs e)
        {
            // The purchase address comes from the localized string table.
            Process.Start (StrUtils.Localized ("REG_URL", ""));
        }

        /// <summary>
        /// Does nothing once the license is valid. Otherwise it works out the trial's remaining
        /// time from the document's creation time plus 30 days, and shows an expiry message or a
        /// countdown warning.
        /// </summary>
        public void CheckLicense()
        {
            if (!LBApplicationPrefs.LicenseIsValid())
            {
                // The value is negative once more than 30 days have passed since creation. For
                // example, a document created 31 days ago gives -1 day.
                TimeSpan timeLeft = mDocument.CreationTime + TimeSpan.FromDays (30) - DateTime.Now;
                TimeSpan lastWarningTime = mDocument.LastTrialWarning;
                TimeSpan slop = TimeSpan.FromHours (12);
                	
                // Adding 12 hours rounds the elapsed days to the nearest whole day, and the result
                // is floored at 1. For example, 1.6 days elapsed gives 2.1, so the count is 2
                // days, while 0.2 days gives 0, which is raised to 1.
                int dayCount = (DateTime.Now - mDocument.CreationTime + slop).Days;
                if (dayCount < 1) dayCount = 1;
                
                string msg = null;
                if (timeLeft <= TimeSpan.FromDays (0))
                {
                    // The argument order must match the placeholders in the localized expiry
                    // string.
                    object[] args = {LBApplicationPrefs.LaunchCount,
                                     LBApplicationPrefs.LaunchCount == 1 ? " time" : " times",
                                     dayCount, dayCount == 1 ? " day" : " days",
                                     StrUtils.Localized ("REG_COMPANY", "company name")};
                    msg = string.Format (StrUtils.Localized ("REG_EXPIRED", "registration expired message"), args);
                }
                else if ((StrUtils.Localized ("REG_IMMEDIATE", "") == "Y" && lastWarningTime > TimeSpan.FromDays (30)) || 
                		(lastWarningTime > TimeSpan.FromDays (21) && timeLeft <= TimeSpan.FromDays (21)) ||
                         (lastWarningTime > TimeSpan.FromDays (14) && timeLeft <= TimeSpan.FromDays (14)) ||
                         (lastWarningTime > TimeSpan.FromDays (7) && timeLeft <= TimeSpan.FromDays (7)) ||
                         (lastWarningTime > TimeSpan.FromDays (6) && timeLeft <= TimeSpan.FromDays (6)) ||
                         (lastWarningTime > TimeSpan.FromDays (5) && timeLeft <= TimeSpan.FromDays (5)) ||
                         (lastWarningTime > TimeSpan.FromDays (4) && timeLeft <= TimeSpan.FromDays (4)) || 
                         (lastWarningTime > TimeSpan.FromDays (3) && timeLeft <= TimeSpan.FromDays (3)) ||
                         (lastWarningTime > TimeSpan.FromDays (2) && timeLeft <= TimeSpan.FromDays (2)) ||
                         (lastWarningTime > TimeSpan.FromDays (1) && timeLeft <= TimeSpan.FromDays (1)))
                {
                    // Saving the current remaining time stops the same threshold from firing
                    // again. For example, a warning at 13.9 days left blocks the 14-day clause,
                    // and the next warning comes at 7 days. After any warning the stored value is
                    // at most 30 days, so the immediate clause can fire again only if the clock is
                    // behind the creation time.
                    mDocument.LastTrialWarning = timeLeft;
                    long amount = 0;
                    
                    string unit;
                    // The unit is picked from the size of the remaining time, and the amount uses
                    // only that component. For example, 1 h 30 min gives "1 hour", 3 days 20 h
                    // gives "3 days", and 10 days gives 10/7 = 1 "week".
                    if (timeLeft < TimeSpan.FromHours (1))
                    {
                        amount = timeLeft.Minutes;
                        if (amount == 1)
                            unit = "minute";
                        else
                            unit = "minutes";
                    }
                    else if (timeLeft < TimeSpan.FromDays (1))
                    {
                        amount = timeLeft.Hours;
                        if (amount == 1)
                            unit = "hour";
                        else
                            unit = "hours";
                    }
                    else if (timeLeft < TimeSpan.FromDays (7))
                    {
                        amount = timeLeft.Days;
                        if (amount == 1)
                            unit = "day";
                        else
                            unit = "days";
                    }
                    else
                    {
                        amount = timeLeft.Days/7;
                        if (amount == 1)
                            unit = "week";
                        else
                            unit = "weeks";
                    }
                    
                    // Same arguments as the expiry message, plus the amount and unit in the
                    // middle, and the order must match the localized string's placeholders.
                    object[] args = {LBApplicationPrefs.LaunchCount,
                                     LBApplicationPrefs.LaunchCount == 1 ? " time" : " times",
                                     dayCount, dayCount == 1 ? " day" : " days",
                                     amount, unit, StrUtils.Localized ("REG_COMPANY", "company name")};
                    msg = string.Format (StrUtils.Localized ("REG_WILL_EXPIRE", "registration expired message"), args);
                }
                
                if (msg != null)
                {
                    // The warning dialog is centred on screen, kept topmost and shown modally
                    // without an owner.
                    RegistrationDialog dialog = new RegistrationDialog (msg);
                    dialog.StartPosition = FormStartPosition.CenterScreen;
                    dialog.TopMost = true;
                    dialog.ShowDialog();
                }
            }
        }
        
        public void ModifiedAppointment (object sender, AppointmentDetails.AppointmentModificationEventArgs e)
        {
            // Forwards the appointment change's action name and action to
            // CheckForAppointmentModification.
            CheckForAppointmentModification (e.ActionName, e.Action);
        }
        
        /// <summary>
        /// Draws the outline's drag image under the cursor during a drag over the form. It returns
        /// early when Outline has no drag image, and shows any exception in a message box instead
        /// of letting it escape the drag.
        /// </summary>
        protected override void
        OnDragOver (DragEventArgs drgevent)
        {
            try
            {
                if (Outline.DragImage == null)
                    return;
    	        dragImage.Size = Outline.DragImage.Size;
    	        dragImage.Image = Outline.DragImage;
                // DragEventArgs coordinates are in screen space. The image is placed at the cursor
                // minus the offset Outline recorded, and then converted to client coordinates.
                dragImage.Location = PointToClient (new Point (drgevent.X - Outline.DragOffset.X, drgevent.Y - Outline.DragOffset.Y));
    	        dragImage.Visible = true;
    	
    	        // Invalidate followed by Update repaints at once, so the image follows the cursor
    	        // during the drag instead of waiting for the next paint.
    	        Invalidate();
    	        Update();
            }
            catch (Exception exc) {Utils.ExceptionMessageBox ("Exception thrown by {2} in Form1.OnDragOver: {0}\nStack trace: {1}", exc);}
        }
    
        protected override void OnDragLeave (EventArgs e)
        {
            try
            {
                DragDone();
            }
            catch (Exception exc) {Utils.ExceptionMessageBox ("Exception thrown by {2} in Form1.OnDragLeave: {0}\nStack trace: {1}", exc);}
        }

        /// <summary>
        /// Hides the drag image and repaints right away.
        /// </summary>
        private void DragDone()
        {
            dragImage.Visible = false;
	        Update();
        }

        /// <summary>
        /// Moves the month view to the current month and refreshes its label. The week and day
        /// buttons below do the same for their own views.
        /// </summary>
        private void monthTodayBtn_Click(object sender, System.EventArgs e)
        {
            this.monthView.Year = DateTime.Today.Year;
            this.monthView.Month = DateTime.Today.Month;
            UpdateMonthYearLabel();
        }
        
        private void weekTodayBtn_Click(object sender, System.EventArgs e)
        {
            this.weekView.StartOfWeek = DateTime.Today;
            UpdateWeekLabel();
        }
        
        private void dayTodayBtn_Click(object sender, System.EventArgs e)
        {
            mStartDate = DateTime.Today;
            UpdateDay();
        }
        
        
        private void sampleDataItem_Click(object sender, System.EventArgs e)
        {
            // The new instance is not stored anywhere.
            LBFormOpener fo = new LBFormOpener ("");
        }
        
        /// <summary>
        /// Reads as true if either the form's own flag or the document reports changes. The setter
        /// sets only the form's flag, so setting false does not hide the document's changes, and it
        /// refreshes the caption each time.
        /// </summary>
        public bool IsModified
        {
            get
            {
                return mIsModified || (mDocument != null && mDocument.IsModified());
            }
            set
            {
                this.mIsModified = value;
                UpdateCaption();
            }
        }

        /// <summary>
        /// The caption shows the file name, or a numbered untitled label, with "*" appended while
        /// IsModified is true.
        /// </summary>
        private void UpdateCaption()
        {
            if (mFilename != null)
                this.Text = "Life Balance: " + Path.GetFileName (mFilename);
            else
            {
                // The untitled number is taken once per form from the static counter sUntitledNum
                // and then kept. For example, with the counter at 1, the first untitled form gets
                // 1 and the next gets 2.
                if (mUntitledNum == 0)
                    mUntitledNum = sUntitledNum++;
                this.Text = string.Format ("Life Balance: {0} {1}", StrUtils.Localized ("Untitled", "untitled document label"), mUntitledNum);
            }

            if (IsModified)
                this.Text += "*";
        }

        private void ChangedWishName (Wish wish)
        {
            // The slice label is updated only when the renamed wish is top-level and is the wish
            // at the selected slice index. A negative index means no slice is selected.
            if (wish.IsToplevel && mSelectedSlice >= 0 && wish == mDocument.FindExistingToplevelWishByIndex (mSelectedSlice))
                this.sliceLabel.Text = wish.Name;
        }

        private void MovedWishSection (Wish sectionHead)
        {
            // The slice selection is an index into the top-level wishes, so after a section moves
            // it is cleared instead of being left on another wish.
            SelectSlice (-1);
            UpdateIfUnlocked();
        }
        
        private void ChangedWishSectionExistence (Wish sectionHead, RecordExistence oldExistence, RecordExistence newExistence)
        {
            // Deleting or restoring a top-level section clears the slice selection, because the
            // index could then refer to a different wish. The view is refreshed in every case.
            if (newExistence == RecordExistence.kExistenceDeleted || oldExistence == RecordExistence.kExistenceDeleted)
            {
                if (sectionHead.IsToplevel)
                    SelectSlice (-1);
            }
            UpdateIfUnlocked();
        }

        /// <summary>
        /// Places-list operations deferred to the next placesTimer tick. Only one can be pending at
        /// a time.
        /// </summary>
        enum PlacesOp
        {
            Edit,
            Sort,
            Select
        }

        private void placesView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ListViewItem item = this.placesView.GetItemAt (e.X, e.Y);
                if (item != null)
                {
                    // Only a left click on an item's icon opens reconciliation. Clicks elsewhere
                    // on the item are ignored here.
                    if (item.GetBounds (ItemBoundsPortion.Icon).Contains (e.X, e.Y))
                    {
                        Place place = (Place) item.Tag;
                        ArrayList ids = mDocument.FindAnnotations (place);
                        if (ShowReconciliationDialog (item.Text, StrUtils.Localized ("Place", "Place"), ids) == DialogResult.OK)
                        {
                            ulong id = mReconciliationDialog.SelectedID;
                            // Choosing the document's own context ID keeps the current place and
                            // only updates its modification stamp. Any other ID copies that
                            // annotated version into the place.
                            if (id != mDocument.ContextID)
                            {
                                Place newPlace = mDocument.FindAnnotation (place, id);
                                place.CopyFrom (newPlace);
                            }
                            else
                                place.UpdateModificationStamp();
                                
                            // Afterwards the place leaves the annotation index and loses its icon.
                            // The image list is dropped once no place annotations remain, and undo
                            // is cut off because this change does not go through Perform.
                            mDocument.RemoveFromAnnotationIndex (place);
                            item.ImageIndex = -1;
                            if (!mDocument.HasPlaceAnnotations())
                                this.placesView.SmallImageList = null;
                            mDocument.ActionQueue.CantUndo();
                        }
                    }
                }
            }
        }

        private void placesView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The select action is performed only when the selected item differs from the place
            // already shown in placeDetails, so reselecting the shown place adds no action.
            if (this.placesView.SelectedItems.Count > 0 && (Place) this.placesView.SelectedItems[0].Tag != this.placeDetails.Place)
            {
                mDocument.Perform (StrUtils.Localized ("Select Place", "Select Place"), new SelectPlaceAction (mDocument, (Place) this.placesView.SelectedItems[0].Tag));
            }
        }

        private Shortcut mDeleteShortcutBeforeEdit = Shortcut.None;

        /// <summary>
        /// While a label is being edited, the delete menu item's shortcut is CtrlDel. The previous
        /// shortcut is saved here and restored in AfterLabelEdit.
        /// </summary>
        private void placesView_BeforeLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
        {
            mDeleteShortcutBeforeEdit = this.deleteItem.Shortcut;
            this.deleteItem.Shortcut = Shortcut.CtrlDel;
        }

        private void placesView_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
        {
            // An empty name cancels the edit. A null label or an unchanged name performs no
            // action. The delete shortcut is restored on every path.
            if (e.Label == "")
                e.CancelEdit = true;
            else if (e.Label != null && e.Label != this.placesView.Items[e.Item].Text)
            {
                mDocument.Perform (StrUtils.Localized ("Change Place Name", ""), new SetPlaceNameAction ((Place) this.placesView.Items[e.Item].Tag, e.Label));
            }
            this.deleteItem.Shortcut = mDeleteShortcutBeforeEdit;
        }

        /// <summary>
        /// Runs the single queued operation and then disables the timer, so each queued operation
        /// runs once.
        /// </summary>
        private void placesTimer_Tick(object sender, System.EventArgs e)
        {
            switch (mPlacesOp)
            {
                case PlacesOp.Edit:
                    if (this.placesView.SelectedItems.Count > 0)
                        this.placesView.SelectedItems[0].BeginEdit();
                    break;
                    
                case PlacesOp.Sort:
                    this.placesView.Sort();
                    break;

                case PlacesOp.Select:
                    if (mPlacesObject != null)
                        ((ListViewItem) mPlacesObject).Selected = true;
                    break;
            }
            
            this.placesTimer.Enabled = false;
        }
        
        private void QueuePlacesOperation (PlacesOp op)
        {
            QueuePlacesOperation (op, null);
        }

        /// <summary>
        /// Overwrites any operation still pending, so two calls before a tick run only the later
        /// one. placesObject is used only by Select, where it must be a ListViewItem.
        /// </summary>
        private void QueuePlacesOperation (PlacesOp op, object placesObject)
        {
            mPlacesOp = op;
            mPlacesObject = placesObject;
            this.placesTimer.Enabled = true;
        }

        private void placesView_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Return and F2 both start renaming the first selected place.
            if (e.KeyChar == '\r' && this.placesView.SelectedItems.Count > 0)       // return key
            {
                this.placesView.SelectedItems[0].BeginEdit();
            }
        }

        private void placesView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F2 && this.placesView.SelectedItems.Count > 0)
            {
                this.placesView.SelectedItems[0].BeginEdit();       // rename on F2
            }
        }
        
        private void placesView_Enter (object sender, EventArgs e)
        {
            // Add a selection to the list - if I don't do this the keyboard is completely
            // useless until I've used the mouse because the keys only affect the selection.
            if (this.placesView.SelectedItems.Count == 0 && this.placesView.Items.Count > 0)
            {
                this.placesView.Items[0].Selected = this.placesView.Items[0].Focused = true;
            }
        }

        /// <summary>
        /// Reuses one dialog instance. The chosen ID stays on the dialog afterwards and is read
        /// through mReconciliationDialog.SelectedID or ReconciliationID.
        /// </summary>
        public DialogResult ShowReconciliationDialog (string name, string type, ArrayList contextIDs)
        {
            mReconciliationDialog.ObjectName = name;
            mReconciliationDialog.ObjectType = type;
            mReconciliationDialog.ContextIDs = contextIDs;
            
            return mReconciliationDialog.ShowDialog (this.TopLevelControl);
        }

        private void placeLabel_Enter (object sender, System.EventArgs e)
        {
            // Focus that lands on the label is passed on to the place popup.
            this.placePopup.Focus();
        }
        
        private void preferencesItem_Click (object sender, System.EventArgs e)
        {
            // The dialog is created once, bound to the document and reused. The view is refreshed
            // only when it returns OK.
            if (mPreferencesDialog == null)
            {
                mPreferencesDialog = new PreferencesDialog();
                mPreferencesDialog.Document = mDocument;
            }
            
            if (mPreferencesDialog.ShowDialog (this.TopLevelControl) == DialogResult.OK)
                UpdateIfUnlocked();
        }
        
        private void helpItem_Click (object sender, System.EventArgs e)
        {
            Help.ShowHelp (this, this.lbHelpProvider.HelpNamespace);
        }
        
        private void purgeItem_Click (object sender, System.EventArgs e)
        {
            // Created once, bound to the document and reused on later clicks.
            if (mPurgeDialog == null)
            {
                mPurgeDialog = new PurgeDialog();
                mPurgeDialog.Context = mDocument;
            }

            mPurgeDialog.ShowDialog (this.TopLevelControl);
        }

        private void calendarTabs_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Only the selected calendar page's Today button gets the text with the & mnemonic, so
            // the Alt+D shortcut belongs to the visible button alone.
            string todayText = StrUtils.Localized ("To&day", "");
            string yourDayText = StrUtils.Localized ("Today", "");
            
            this.monthTodayBtn.Text = this.calendarTabs.SelectedTab == this.monthPage ? todayText : yourDayText;
            this.weekTodayBtn.Text = this.calendarTabs.SelectedTab == this.weekPage ? todayText : yourDayText;
            this.dayTodayBtn.Text = this.calendarTabs.SelectedTab == this.dayPage ? todayText : yourDayText;
            
            // The calendar tab index is saved in the 'UIda' slot, so switching tabs marks the form
            // modified.
            this.IsModified = true;
        }

        private void lockCheck_CheckedChanged(object sender, System.EventArgs e)
        {
            // mUnlocked follows the checkbox. When it is false, WriteSlots saves the priority
            // list.
            mUnlocked = this.lockCheck.Checked;
            if (mUnlocked)
            {
                this.lockCheck.ImageIndex = 4;      // unlocked
                this.toolTips.SetToolTip (this.lockCheck, sTTlockCheckUnlocked);
            }
            else
            {
                this.lockCheck.ImageIndex = 5;      // locked
                this.toolTips.SetToolTip (this.lockCheck, sTTlockCheckLocked);
            }

            // The icon and tooltip are always updated. During initialization, including when
            // ReadSlot sets the checkbox, the refresh and the modified flag are skipped.
            if (mIsInitializing)
                return;
                
            UpdateIfUnlocked();
            this.IsModified = true;
        }

        /// <summary>
        /// The remembered bounds change only in the Normal state, so a maximized window keeps its
        /// last normal bounds for WriteSlots. Any change from the remembered values marks the form
        /// modified.
        /// </summary>
        private void LBForm_Resize(object sender, System.EventArgs e)
        {
            if (this.WindowState == FormWindowState.Normal)
            {
                if (mNormalLeft != Left || mNormalTop != Top || mNormalWidth != Width ||
                     mNormalHeight != Height || mNormalMainWidth != this.mainPanel.Width ||
                     mNormalRightHeight != this.topRightPanel.Height)
                    IsModified = true;
                    
                mNormalLeft = Left;
                mNormalTop = Top;
                mNormalWidth = Width;
                mNormalHeight = Height;
                mNormalMainWidth = this.mainPanel.Width;
                mNormalRightHeight = this.topRightPanel.Height;
            }
        }

        public ulong ReconciliationID
        {
            get {return mReconciliationDialog.SelectedID;}
        }

        public Outline LBOutline
        {
            get {return this.Outline;}
        }
        
        public void SelectWish (Wish wish)
        {
            mIsSelectingWish = true;
            mDocument.Perform (StrUtils.Localized ("Select Task", "Select Task"), new SelectWishAction (mDocument, wish));
            mIsSelectingWish = false;
        }

        /// <summary>
        /// Hides Control.Click. Handlers added through an LBForm reference get the wish list's
        /// note-icon clicks, while handlers added through a Control or Form reference attach to the
        /// base event.
        /// </summary>
        public new event EventHandler Click;

        private void WishlistNoteIconClicked (object sender, EventArgs e)
        {
            if (Click != null)
                Click (sender, e);
        }
        
        /// <summary>
        /// Hides Control.DoubleClick in the same way, and is raised for the wish list's due-date
        /// clicks.
        /// </summary>
        public new event EventHandler DoubleClick;

        private void WishlistDueDateClicked (object sender, EventArgs e)
        {
            if (DoubleClick != null)
                DoubleClick (sender, e);
        }

        /// <summary>
        /// Resets to the normal state and the default size. The panels then get the same clamp
        /// ReadSlot uses: the default size, capped at half the form.
        /// </summary>
        private void restoreItem_Click (object sender, System.EventArgs e)
        {
            this.WindowState = FormWindowState.Normal;
            Width = kDefaultWidth;
            Height = kDefaultHeight;
            
            RespectWorkingArea();
            this.mainPanel.Width = Math.Min (kDefaultMainWidth, this.Width/2);
            this.topRightPanel.Height = Math.Min (kDefaultRightHeight, this.Height/2);
        }

        private void midnightTimer_Tick(object sender, System.EventArgs e)
        {
            // Reschedules the timer for the next midnight. For example, at 23:59:30 the interval
            // becomes 30000 ms. A delta under 1 ms is raised to 1, because the interval must be
            // positive.
            TimeSpan delta = DateTime.Today.AddDays (1) - DateTime.Now;     // delta until midnight
            if (delta.TotalMilliseconds >= 1.0)
                this.midnightTimer.Interval = (int) delta.TotalMilliseconds;
            else
                this.midnightTimer.Interval = 1;
                
            // At each tick the month and week views are redrawn and the day label is refreshed, so
            // they reflect the new date.
            this.monthView.Invalidate();
            this.weekView.Invalidate();
            UpdateDayLabel();
        }

        private void monthPage_Resize(object sender, System.EventArgs e)
        {
            SetPickerLocation (this.monthYearPicker);
        }

        private void SetPickerLocation (HScrollBar picker)
        {
            // Right-aligns the picker inside the calendar tabs with kCalPickerRightMargin of
            // space, at a fixed top of 9. The three page Resize handlers call this for their own
            // picker.
            picker.Left = this.calendarTabs.Width - picker.Width - kCalPickerRightMargin;
            picker.Top = 9;
        }
        
        private void weekPage_Resize(object sender, System.EventArgs e)
        {
            SetPickerLocation (this.weekPicker);
        }

        private void dayPage_Resize(object sender, System.EventArgs e)
        {
            SetPickerLocation (this.dayPicker);
        }
        
        private void insertExchangeItem_Click (object sender, System.EventArgs e)
        {
            // An untitled document clears the file name and lets the dialog restore the working
            // directory. Otherwise the dialog's current directory is kept.
            if (mDocument.Filename != null)
                this.insertFileDialog.RestoreDirectory = false;
            else
            {
                this.insertFileDialog.FileName = "";
                this.insertFileDialog.RestoreDirectory = true;
            }
            this.insertFileDialog.ShowDialog();
        }

        private void insertFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The file is parsed before the insert action is performed, and the action receives
            // the parser. mParser is cleared once the action has been performed.
            InitializeExchangeParser();
            mParser.Parse (this.insertFileDialog.FileName);
            mDocument.Perform (StrUtils.Localized ("Insert Exchange File", ""), new InsertExchangeFileAction ((DesktopContext) mDocument, mParser));
            mParser = null;
        }

        private void exportItem_Click(object sender, System.EventArgs e)
        {
            if (mDocument.SelectedWish == null)
                this.exportFileDialog.Title = "Export file";
            else
            {
                string name = mDocument.SelectedWish.Name;
                // Long section names are cut to their first 40 characters in the title.
                this.exportFileDialog.Title = "Export section: " + (name.Length > 40 ? name.Substring (0, 40) : name);
            }
            
            if (mDocument.Filename != null)
            {
                // A saved document gives the dialog its folder and base name as defaults.
                this.exportFileDialog.InitialDirectory = Path.GetDirectoryName (mDocument.Filename);
                this.exportFileDialog.FileName = Path.GetFileNameWithoutExtension (mDocument.Filename);
                this.exportFileDialog.RestoreDirectory = false;
            }
            else
                this.exportFileDialog.RestoreDirectory = true;
            
            this.exportFileDialog.ShowDialog();
        }

        private void exportFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Any pending action is finished first, so the export includes it.
            this.mDocument.ActionQueue.FinishPendingAction();
            this.mDocument.WriteExchangeDocument (exportFileDialog.FileName, false);
        }
        
        public bool IsSelectingWish {get {return mIsSelectingWish;}}
        
        /// <summary>
        /// Moves the month, week and day views to the date without changing the selected calendar
        /// tab.
        /// </summary>
        public void ShowCalendarForDate (DateTime date)
        {
            this.monthView.Year = date.Year;
            this.monthView.Month = date.Month;
            UpdateMonthYearLabel();

            this.weekView.StartOfWeek = date;
            UpdateWeekLabel();

            mStartDate = date;
            UpdateDay();
        }
        /// <summary>
        /// Updates only the day view, then selects the day page.
        /// </summary>
        public void ShowDayViewForDate (DateTime date)
        {            
            mStartDate = date;
            UpdateDay();
            this.calendarTabs.SelectedTab = this.dayPage;
        }
    }
}
