/*
 * Shows one Appointment in three tabs (schedule, repeats, note) and turns each edit into an
 * undoable action object. Most edits first try to merge into the action queue's pending action
 * through Update; otherwise a new action goes out through AppointmentModified, or straight to
 * Context.Perform for the ending date and task jump. Context events for the same appointment push
 * changes made elsewhere back into the controls, and each change handler compares against the
 * appointment so these refreshes create no action. Context must be set before Appointment, because
 * the Appointment setter only fills the controls when both are non-null. Text-like fields are
 * committed later through FinishAction, which guards against reentry.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Diagnostics;

using RenreVo;

namespace Life_Balance
{
	/// <summary>
	/// Summary description for AppointmentDetails.
	/// </summary>
	public class AppointmentDetails : UserControl, IFinishable
	{
        /// <summary>
        /// The event carries an action that this control builds but does not perform itself; what
        /// happens to it is up to the subscriber.
        /// </summary>
        public delegate void ModifiedAppointmentHandler( object sender, AppointmentModificationEventArgs e );
        public event ModifiedAppointmentHandler AppointmentModified;
        /// <summary>
        /// With no subscriber, an action routed through here is simply dropped.
        /// </summary>
        protected virtual void OnAppointmentModified(AppointmentModificationEventArgs e)
        {
            if( AppointmentModified != null )
            {
                AppointmentModified(this, e );
            }
        }

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        /// <summary>
        /// The appointment on display; a null value makes the Appointment setter hide the whole
        /// control.
        /// </summary>
        private Appointment mAppointment = null;
        private Label calendarIcon;
        private System.Windows.Forms.Label eventLabel;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.Label toTaskIcon;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage schedulePage;
        private System.Windows.Forms.TabPage repeatsPage;
        private System.Windows.Forms.TabPage notePage;
        private System.Windows.Forms.Label dateLabel;
        private System.Windows.Forms.DateTimePicker datePicker;
        private System.Windows.Forms.CheckBox timeCheck;
        private System.Windows.Forms.DateTimePicker timePicker;
        private System.Windows.Forms.Label durationLabel;
        private System.Windows.Forms.Label repeatLabel;
        private System.Windows.Forms.Label everyLabel;
        private System.Windows.Forms.Label onLabel;
        private System.Windows.Forms.Label unitsLabel;
        private System.Windows.Forms.CheckBox endingCheck;
        private System.Windows.Forms.ComboBox repeatCombo;
        private System.Windows.Forms.DateTimePicker repeatEndingPicker;
        private System.Windows.Forms.TextBox everyNthBox;
        private System.Windows.Forms.ComboBox nthWeekCombo;
        private System.Windows.Forms.Label weekdayLabel;
        private Life_Balance.Controls.DurationPicker durationPicker;
        private System.Windows.Forms.RichTextBox notebox;
        /// <summary>
        /// Started when a picker is entered; its Tick runs CheckForAppointmentModification on a
        /// later message-loop pass instead of inside the Enter event.
        /// </summary>
        private System.Windows.Forms.Timer enterTimer;
        private Context mContext = null;
        private Life_Balance.Controls.DayOfWeekPicker dayOfWeekPicker;
        private ToolTip toolTips;

        //------------------------------------- RepeatType


        public class RepeatType
        {
            /// <summary>
            /// Engine enum value wrapped so the repeat combo can show localized text for it.
            /// </summary>
            private Appointment.RepeatType mRepeatType;

            public RepeatType( Appointment.RepeatType type )
            {
                mRepeatType = type;
            }

            public Appointment.RepeatType LBType
            {
                get { return mRepeatType; }
            }

            /// <summary>
            /// Gives the combo's display text; types without a special phrase fall back to
            /// localizing the enum member's own name.
            /// </summary>
            public override string  ToString()
            {
                switch( mRepeatType )
                {
                    case Appointment.RepeatType.Never:
						return StrUtils.Localized("Never","");
                    case Appointment.RepeatType.Daily:
						return StrUtils.Localized("Daily", "");
                    case Appointment.RepeatType.Monthly:
                        return StrUtils.Localized("Same date each month", "");
                    case Appointment.RepeatType.NthWeek:
                        return StrUtils.Localized("Same week each month", "");
					default:
						return StrUtils.Localized(mRepeatType.ToString(),
							"localized version of RepeatType enum");
                }
            }

            /// <summary>
            /// Compares by wrapped value, so a freshly built RepeatType matches the equal item
            /// already in repeatCombo when assigned to SelectedItem.
            /// </summary>
            public override bool Equals(object obj)
            {
                return( ((RepeatType)obj).mRepeatType == mRepeatType );
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }

        //------------------------------------- AppointmentModificationEventArgs


        public class AppointmentModificationEventArgs : EventArgs
        {
            private string mActionName;
            private ModifyAppointmentAction mAction;

            /// <summary>
            /// Pairs the localized undo name with the action it describes.
            /// </summary>
            public AppointmentModificationEventArgs( string actionName, ModifyAppointmentAction action )
            {
                mActionName = actionName;
                mAction = action;
            }

            public string ActionName
            {
                get { return mActionName; }
            }

            public ModifyAppointmentAction Action
            {
                get { return mAction; }
            }
        }


//--------------------------------- Properties

		private static string sTTtaskLink = StrUtils.Localized( "Click to select the associated Task.", "" );
		/// <summary>
		/// Tooltip strings are localized once, when the type is first used.
		/// </summary>
		private static string sTTcalendarLink = StrUtils.Localized( "Click to show the event in the Calendar.","" );

        /// <summary>
        /// Assigning refreshes the name, all schedule and repeat controls and the notes; if the
        /// context says the Notes field is selected, it also opens the Note tab and restores that
        /// text selection.
        /// </summary>
        public Appointment Appointment
        {
            get { return mAppointment; }
            set {
				mAppointment = value;
                if (mContext != null && mAppointment != null)
                {
					nameLabel.Text = mAppointment.Wish.Name;
					SetScheduleFromAppointment();
					// The rich box is reset through Rtf before the plain Notes string is assigned.
					notebox.Rtf = "";
					notebox.Text = mAppointment.Notes;
					Show();
					if (mContext.SelectedField == Context.FieldType.Notes) {
						tabControl.SelectedTab = notePage;
						notebox.SelectionStart = mContext.SelectedFieldStart;
						notebox.SelectionLength = mContext.SelectedFieldLength;
						notebox.Focus();
					}
				} else {
					Hide();
				}
			}
        }

        /// <summary>
        /// Only a setter exists; each subscribed handler ignores changes that are not about the
        /// appointment currently shown.
        /// </summary>
        public Context Context
        {
            set {
                mContext = value;
                if (mContext != null )
                {
					// register for context changes
					mContext.OnChangedWishName
						+= new ChangedWishNameHandler( ChangedWishName );
					mContext.OnAppointmentDurationChanged
						+= new AppointmentDurationChangedHandler( DurationChanged );
					mContext.OnAppointmentStartTimeChanged
						+= new AppointmentStartTimeChangedHandler( StartTimeChanged );
					mContext.OnAppointmentScheduleChanged
						+= new AppointmentScheduleChangedHandler( ScheduleChanged );
					mContext.OnAppointmentNotesChanged
						+= new AppointmentNotesChangedHandler( NotesChanged );
				}
            }
        }

        /// <summary>
        /// Matches by Wish reference, so renaming any other task leaves the label alone.
        /// </summary>
        private void ChangedWishName( Wish wish )
        {
            if (mAppointment != null && wish == mAppointment.Wish) {
                nameLabel.Text = wish.Name;
            }
        }

        /// <summary>
        /// Keeps the picker in step when the duration is changed by something other than this
        /// control, such as an undo.
        /// </summary>
        private void DurationChanged( Appointment appt )
        {
            if (appt == mAppointment) {
				durationPicker.Duration = mAppointment.Duration;
			}
        }

        private void StartTimeChanged( Appointment appt )
        {
            if (appt == mAppointment) {
                SetStartTimeFromAppointment();
            }
        }

        /// <summary>
        /// Rebuilds the whole Repeats tab, because a schedule change can alter which controls are
        /// visible.
        /// </summary>
        private void ScheduleChanged( Appointment appt )
        {
			if (appt == mAppointment) {
				SetRepeatDetailsFromAppointment();
			}
        }

        /// <summary>
        /// Notes are reloaded as plain text, discarding any rich formatting in the box.
        /// </summary>
        private void NotesChanged( Appointment appt )
        {
            if (appt == mAppointment) {
				notebox.Rtf = "";
				notebox.Text = mAppointment.Notes;
			}
        }

        //--------------------------------------- AppointmentDetails

		public AppointmentDetails()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            //
            // Populate the comboboxes
            //
            repeatCombo.Items.AddRange( new object[] {
                                            new RepeatType( Appointment.RepeatType.Never ),
                                            new RepeatType( Appointment.RepeatType.Daily ),
                                            new RepeatType( Appointment.RepeatType.Weekly ),
                                            new RepeatType( Appointment.RepeatType.Monthly ),
                                            new RepeatType( Appointment.RepeatType.NthWeek ),
                                            new RepeatType( Appointment.RepeatType.Yearly )
                                        } );
            nthWeekCombo.Items.AddRange( new object[] { 
                                             Appointment.WeekOfMonth.First,
                                             Appointment.WeekOfMonth.Second,
                                             Appointment.WeekOfMonth.Third,
                                             Appointment.WeekOfMonth.Fourth,
                                             Appointment.WeekOfMonth.Last } );

			everyNthBox.GotFocus += new EventHandler( everyNthBox_GotFocus );
            everyNthBox.LostFocus += new EventHandler( everyNthBox_LostFocus );

            notebox.GotFocus += new EventHandler( notebox_GotFocus );
            notebox.LostFocus += new EventHandler( notebox_LostFocus );

            timePicker.CustomFormat = Utils.ShortTimePattern;

			toolTips.SetToolTip( toTaskIcon, sTTtaskLink );
			toolTips.SetToolTip( calendarIcon, sTTcalendarLink );
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Public refresh of the schedule and repeat tabs; needs both mAppointment and mContext to
        /// be non-null.
        /// </summary>
        public void SetScheduleFromAppointment()
        {
            SetStartTimeFromAppointment();
            durationPicker.Duration = mAppointment.Duration;
            SetRepeatDetailsFromAppointment();
        }

        /// <summary>
        /// Hides every Repeats control, shows the ones all types share, then the switch adjusts
        /// units and shows type-specific rows; for example Weekly sets the units to "weeks" and
        /// shows the day-of-week picker, while Never leaves only the Repeat row.
        /// </summary>
        private void SetRepeatDetailsFromAppointment()
        {
			SuspendLayout();
			foreach (Control control in repeatsPage.Controls) {
				control.Hide();
			}
			// Reset on every refresh, because the NthWeek case changes this label to "On the:".
			onLabel.Text = StrUtils.Localized( "&On:", "" );
			repeatCombo.SelectedItem = new RepeatType( mAppointment.AppointmentRepeatType );
			repeatLabel.Show();
			repeatCombo.Show();
			//every
			everyLabel.Show();
			// This assignment fires TextChanged, which only strips non-digits and so adds no
			// action.
			everyNthBox.Text = mAppointment.RepeatFrequency.ToString();
			everyNthBox.Show();
			unitsLabel.Show();
			//ending
			if( !Utils.IsNever( mAppointment.RepeatLastTime ) ) {
				repeatEndingPicker.Value = mAppointment.RepeatLastTime;
				endingCheck.Checked = true;
			} else {
				endingCheck.Checked = false;
			}
			// With no ending, the picker keeps whatever date it last held but is disabled.
			repeatEndingPicker.Enabled = endingCheck.Checked;
			endingCheck.Show();
			repeatEndingPicker.Show();

			switch( mAppointment.AppointmentRepeatType ) {
			case Appointment.RepeatType.Never:
				everyLabel.Hide();
				everyNthBox.Hide();
				unitsLabel.Hide();
				endingCheck.Hide();
				repeatEndingPicker.Hide();
				break;
			case Appointment.RepeatType.Daily:
				unitsLabel.Text = StrUtils.Localized( "days", "" );
				break;
			case Appointment.RepeatType.Weekly:
				unitsLabel.Text = StrUtils.Localized( "weeks", "" );
				dayOfWeekPicker.DaysOfWeek = mAppointment.RepeatDaysOfWeek;
				onLabel.Show();
				dayOfWeekPicker.Show();
				break;
			case Appointment.RepeatType.Monthly:
				unitsLabel.Text = StrUtils.Localized( "months", "" );
				break;
			case Appointment.RepeatType.NthWeek:
				unitsLabel.Text = StrUtils.Localized( "months", "" );
				onLabel.Text = StrUtils.Localized( "&On the:", "" );
				nthWeekCombo.SelectedItem = mAppointment.RepeatWeek;
				weekdayLabel.Text = StrUtils.LocalizedRepeatDayOfWeek( mAppointment.RepeatDaysOfWeek );
				onLabel.Show();
				nthWeekCombo.Show();
				weekdayLabel.Show();
				break;
			case Appointment.RepeatType.Yearly:
				unitsLabel.Text = StrUtils.Localized( "years", "" );
				break;
			}
			ResumeLayout();
 		}

        /// <summary>
        /// Date and time both come from the context's effective selected time rather than from the
        /// appointment itself.
        /// </summary>
        private void SetStartTimeFromAppointment()
        {
			datePicker.Value = mContext.EffectiveSelectedAppointmentTime.Date;
			timePicker.Value = mContext.EffectiveSelectedAppointmentTime;
			// One value drives both the check box and the time picker's enabled state; the
			// CheckedChanged this fires matches the appointment and raises nothing.
			timeCheck.Checked = timePicker.Enabled = mAppointment.IsSpecificTime;
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AppointmentDetails));
			this.calendarIcon = new System.Windows.Forms.Label();
			this.eventLabel = new System.Windows.Forms.Label();
			this.nameLabel = new System.Windows.Forms.Label();
			this.toTaskIcon = new System.Windows.Forms.Label();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.schedulePage = new System.Windows.Forms.TabPage();
			this.durationPicker = new Life_Balance.Controls.DurationPicker();
			this.durationLabel = new System.Windows.Forms.Label();
			this.timePicker = new System.Windows.Forms.DateTimePicker();
			this.timeCheck = new System.Windows.Forms.CheckBox();
			this.datePicker = new System.Windows.Forms.DateTimePicker();
			this.dateLabel = new System.Windows.Forms.Label();
			this.repeatsPage = new System.Windows.Forms.TabPage();
			this.dayOfWeekPicker = new Life_Balance.Controls.DayOfWeekPicker();
			this.weekdayLabel = new System.Windows.Forms.Label();
			this.nthWeekCombo = new System.Windows.Forms.ComboBox();
			this.everyNthBox = new System.Windows.Forms.TextBox();
			this.repeatEndingPicker = new System.Windows.Forms.DateTimePicker();
			this.repeatCombo = new System.Windows.Forms.ComboBox();
			this.endingCheck = new System.Windows.Forms.CheckBox();
			this.unitsLabel = new System.Windows.Forms.Label();
			this.onLabel = new System.Windows.Forms.Label();
			this.everyLabel = new System.Windows.Forms.Label();
			this.repeatLabel = new System.Windows.Forms.Label();
			this.notePage = new System.Windows.Forms.TabPage();
			this.notebox = new System.Windows.Forms.RichTextBox();
			this.enterTimer = new System.Windows.Forms.Timer(this.components);
			this.toolTips = new System.Windows.Forms.ToolTip(this.components);
			this.tabControl.SuspendLayout();
			this.schedulePage.SuspendLayout();
			this.repeatsPage.SuspendLayout();
			this.notePage.SuspendLayout();
			this.SuspendLayout();
			// 
			// calendarIcon
			// 
			this.calendarIcon.Cursor = System.Windows.Forms.Cursors.Hand;
			this.calendarIcon.Image = ((System.Drawing.Image)(resources.GetObject("calendarIcon.Image")));
			this.calendarIcon.Location = new System.Drawing.Point(0, 0);
			this.calendarIcon.Name = "calendarIcon";
			this.calendarIcon.Size = new System.Drawing.Size(16, 16);
			this.calendarIcon.TabIndex = 0;
			this.calendarIcon.Click += new System.EventHandler(this.calendarIcon_Click);
			// 
			// eventLabel
			// 
			this.eventLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.eventLabel.Location = new System.Drawing.Point(24, 0);
			this.eventLabel.Name = "eventLabel";
			this.eventLabel.Size = new System.Drawing.Size(48, 16);
			this.eventLabel.TabIndex = 1;
			this.eventLabel.Text = "Event:";
			// 
			// nameLabel
			// 
			this.nameLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.nameLabel.Location = new System.Drawing.Point(80, 0);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(224, 16);
			this.nameLabel.TabIndex = 2;
			this.nameLabel.UseMnemonic = false;
			// 
			// toTaskIcon
			// 
			this.toTaskIcon.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.toTaskIcon.Cursor = System.Windows.Forms.Cursors.Hand;
			this.toTaskIcon.Image = ((System.Drawing.Image)(resources.GetObject("toTaskIcon.Image")));
			this.toTaskIcon.Location = new System.Drawing.Point(312, 0);
			this.toTaskIcon.Name = "toTaskIcon";
			this.toTaskIcon.Size = new System.Drawing.Size(30, 14);
			this.toTaskIcon.TabIndex = 12;
			this.toTaskIcon.Click += new System.EventHandler(this.toTaskIcon_Click);
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.tabControl.Controls.Add(this.schedulePage);
			this.tabControl.Controls.Add(this.repeatsPage);
			this.tabControl.Controls.Add(this.notePage);
			this.tabControl.Location = new System.Drawing.Point(0, 24);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(344, 192);
			this.tabControl.TabIndex = 0;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// schedulePage
			// 
			this.schedulePage.Controls.Add(this.durationPicker);
			this.schedulePage.Controls.Add(this.durationLabel);
			this.schedulePage.Controls.Add(this.timePicker);
			this.schedulePage.Controls.Add(this.timeCheck);
			this.schedulePage.Controls.Add(this.datePicker);
			this.schedulePage.Controls.Add(this.dateLabel);
			this.schedulePage.Location = new System.Drawing.Point(4, 22);
			this.schedulePage.Name = "schedulePage";
			this.schedulePage.Size = new System.Drawing.Size(336, 166);
			this.schedulePage.TabIndex = 0;
			this.schedulePage.Text = "Schedule";
			// 
			// durationPicker
			// 
			this.durationPicker.Duration = System.TimeSpan.Parse("00:00:00");
			this.durationPicker.Location = new System.Drawing.Point(80, 72);
			this.durationPicker.Name = "durationPicker";
			this.durationPicker.Size = new System.Drawing.Size(104, 24);
			this.durationPicker.TabIndex = 5;
			this.durationPicker.DurationChanged += new Life_Balance.Controls.DurationPicker.ChangedDurationHandler(this.durationPicker_DurationChanged);
			this.durationPicker.Enter += new System.EventHandler(this.durationPicker_Enter);
			// 
			// durationLabel
			// 
			this.durationLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.durationLabel.Location = new System.Drawing.Point(8, 72);
			this.durationLabel.Name = "durationLabel";
			this.durationLabel.Size = new System.Drawing.Size(72, 16);
			this.durationLabel.TabIndex = 4;
			this.durationLabel.Text = "Du&ration:";
			// 
			// timePicker
			// 
			this.timePicker.CustomFormat = "h:mm tt";
			this.timePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.timePicker.Location = new System.Drawing.Point(80, 40);
			this.timePicker.Name = "timePicker";
			this.timePicker.ShowUpDown = true;
			this.timePicker.Size = new System.Drawing.Size(88, 20);
			this.timePicker.TabIndex = 3;
			this.timePicker.Enter += new System.EventHandler(this.timePicker_Enter);
			this.timePicker.ValueChanged += new System.EventHandler(this.timePicker_ValueChanged);
			// 
			// timeCheck
			// 
			this.timeCheck.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.timeCheck.Location = new System.Drawing.Point(8, 40);
			this.timeCheck.Name = "timeCheck";
			this.timeCheck.Size = new System.Drawing.Size(64, 16);
			this.timeCheck.TabIndex = 2;
			this.timeCheck.Text = "&Time:";
			this.timeCheck.CheckedChanged += new System.EventHandler(this.timeCheck_CheckedChanged);
			// 
			// datePicker
			// 
			this.datePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.datePicker.Location = new System.Drawing.Point(80, 8);
			this.datePicker.MaxDate = new System.DateTime(5683, 12, 31, 0, 0, 0, 0);
			this.datePicker.Name = "datePicker";
			this.datePicker.Size = new System.Drawing.Size(88, 20);
			this.datePicker.TabIndex = 1;
			this.datePicker.Enter += new System.EventHandler(this.datePicker_Enter);
			this.datePicker.ValueChanged += new System.EventHandler(this.datePicker_ValueChanged);
			// 
			// dateLabel
			// 
			this.dateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.dateLabel.Location = new System.Drawing.Point(8, 8);
			this.dateLabel.Name = "dateLabel";
			this.dateLabel.Size = new System.Drawing.Size(48, 16);
			this.dateLabel.TabIndex = 0;
			this.dateLabel.Text = "&Date:";
			// 
			// repeatsPage
			// 
			this.repeatsPage.Controls.Add(this.dayOfWeekPicker);
			this.repeatsPage.Controls.Add(this.weekdayLabel);
			this.repeatsPage.Controls.Add(this.nthWeekCombo);
			this.repeatsPage.Controls.Add(this.everyNthBox);
			this.repeatsPage.Controls.Add(this.repeatEndingPicker);
			this.repeatsPage.Controls.Add(this.repeatCombo);
			this.repeatsPage.Controls.Add(this.endingCheck);
			this.repeatsPage.Controls.Add(this.unitsLabel);
			this.repeatsPage.Controls.Add(this.onLabel);
			this.repeatsPage.Controls.Add(this.everyLabel);
			this.repeatsPage.Controls.Add(this.repeatLabel);
			this.repeatsPage.Location = new System.Drawing.Point(4, 22);
			this.repeatsPage.Name = "repeatsPage";
			this.repeatsPage.Size = new System.Drawing.Size(336, 166);
			this.repeatsPage.TabIndex = 1;
			this.repeatsPage.Text = "Repeats";
			// 
			// dayOfWeekPicker
			// 
			this.dayOfWeekPicker.DaysOfWeek = RenreVo.Appointment.DaysOfWeek.None;
			this.dayOfWeekPicker.Location = new System.Drawing.Point(96, 72);
			this.dayOfWeekPicker.Name = "dayOfWeekPicker";
			this.dayOfWeekPicker.Size = new System.Drawing.Size(280, 24);
			this.dayOfWeekPicker.TabIndex = 5;
			this.dayOfWeekPicker.DaysOfWeekChanged += new Life_Balance.Controls.DayOfWeekPicker.ChangedDaysOfWeekHandler(this.dayOfWeekPicker_DaysOfWeekChanged);
			// 
			// weekdayLabel
			// 
			this.weekdayLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.weekdayLabel.Location = new System.Drawing.Point(216, 72);
			this.weekdayLabel.Name = "weekdayLabel";
			this.weekdayLabel.Size = new System.Drawing.Size(96, 16);
			this.weekdayLabel.TabIndex = 10;
			this.weekdayLabel.Text = "Wednesday";
			// 
			// nthWeekCombo
			// 
			this.nthWeekCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.nthWeekCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.nthWeekCombo.Location = new System.Drawing.Point(96, 72);
			this.nthWeekCombo.Name = "nthWeekCombo";
			this.nthWeekCombo.Size = new System.Drawing.Size(121, 21);
			this.nthWeekCombo.TabIndex = 6;
			this.nthWeekCombo.SelectedIndexChanged += new System.EventHandler(this.nthWeekCombo_SelectedIndexChanged);
			// 
			// everyNthBox
			// 
			this.everyNthBox.AcceptsReturn = true;
			this.everyNthBox.Location = new System.Drawing.Point(96, 40);
			this.everyNthBox.MaxLength = 6;
			this.everyNthBox.Name = "everyNthBox";
			this.everyNthBox.Size = new System.Drawing.Size(24, 20);
			this.everyNthBox.TabIndex = 3;
			this.everyNthBox.Text = "1";
			this.everyNthBox.WordWrap = false;
			this.everyNthBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.everyNthBox_KeyPress);
			this.everyNthBox.TextChanged += new System.EventHandler(this.everyNthBox_TextChanged);
			// 
			// repeatEndingPicker
			// 
			this.repeatEndingPicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.repeatEndingPicker.Location = new System.Drawing.Point(96, 104);
			this.repeatEndingPicker.Name = "repeatEndingPicker";
			this.repeatEndingPicker.Size = new System.Drawing.Size(96, 20);
			this.repeatEndingPicker.TabIndex = 8;
			this.repeatEndingPicker.ValueChanged += new System.EventHandler(this.repeatEndingPicker_ValueChanged);
			// 
			// repeatCombo
			// 
			this.repeatCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.repeatCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.repeatCombo.Location = new System.Drawing.Point(96, 8);
			this.repeatCombo.Name = "repeatCombo";
			this.repeatCombo.Size = new System.Drawing.Size(216, 21);
			this.repeatCombo.TabIndex = 1;
			this.repeatCombo.SelectedIndexChanged += new System.EventHandler(this.repeatCombo_SelectedIndexChanged);
			// 
			// endingCheck
			// 
			this.endingCheck.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.endingCheck.Location = new System.Drawing.Point(8, 104);
			this.endingCheck.Name = "endingCheck";
			this.endingCheck.Size = new System.Drawing.Size(88, 24);
			this.endingCheck.TabIndex = 7;
			this.endingCheck.Text = "E&nding:";
			this.endingCheck.CheckedChanged += new System.EventHandler(this.endingCheck_CheckedChanged);
			// 
			// unitsLabel
			// 
			this.unitsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.unitsLabel.Location = new System.Drawing.Point(128, 40);
			this.unitsLabel.Name = "unitsLabel";
			this.unitsLabel.Size = new System.Drawing.Size(64, 16);
			this.unitsLabel.TabIndex = 2;
			this.unitsLabel.Text = "days";
			// 
			// onLabel
			// 
			this.onLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.onLabel.Location = new System.Drawing.Point(8, 72);
			this.onLabel.Name = "onLabel";
			this.onLabel.Size = new System.Drawing.Size(56, 16);
			this.onLabel.TabIndex = 4;
			this.onLabel.Text = "&On:";
			// 
			// everyLabel
			// 
			this.everyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.everyLabel.Location = new System.Drawing.Point(8, 40);
			this.everyLabel.Name = "everyLabel";
			this.everyLabel.Size = new System.Drawing.Size(48, 16);
			this.everyLabel.TabIndex = 2;
			this.everyLabel.Text = "&Every:";
			// 
			// repeatLabel
			// 
			this.repeatLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.repeatLabel.Location = new System.Drawing.Point(8, 8);
			this.repeatLabel.Name = "repeatLabel";
			this.repeatLabel.Size = new System.Drawing.Size(64, 16);
			this.repeatLabel.TabIndex = 0;
			this.repeatLabel.Text = "&Repeat:";
			// 
			// notePage
			// 
			this.notePage.Controls.Add(this.notebox);
			this.notePage.Location = new System.Drawing.Point(4, 22);
			this.notePage.Name = "notePage";
			this.notePage.Size = new System.Drawing.Size(336, 166);
			this.notePage.TabIndex = 2;
			this.notePage.Text = "Note";
			// 
			// notebox
			// 
			this.notebox.AllowDrop = true;
			this.notebox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right));
			this.notebox.Location = new System.Drawing.Point(8, 8);
			this.notebox.Name = "notebox";
			this.notebox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			this.notebox.Size = new System.Drawing.Size(320, 152);
			this.notebox.TabIndex = 0;
			this.notebox.Text = "";
			this.notebox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.notebox_KeyDown);
			this.notebox.DragDrop += new System.Windows.Forms.DragEventHandler(this.notebox_DragDrop);
			this.notebox.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.notebox_LinkClicked);
			this.notebox.DragEnter += new System.Windows.Forms.DragEventHandler(this.notebox_DragEnter);
			// 
			// enterTimer
			// 
			this.enterTimer.Interval = 1;
			this.enterTimer.Tick += new System.EventHandler(this.enterTimer_Tick);
			// 
			// AppointmentDetails
			// 
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.toTaskIcon);
			this.Controls.Add(this.nameLabel);
			this.Controls.Add(this.eventLabel);
			this.Controls.Add(this.calendarIcon);
			this.Name = "AppointmentDetails";
			this.Size = new System.Drawing.Size(344, 216);
			this.tabControl.ResumeLayout(false);
			this.schedulePage.ResumeLayout(false);
			this.repeatsPage.ResumeLayout(false);
			this.notePage.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

        //------------------------------------------- Change event handlers

        private void toTaskIcon_Click(object sender, System.EventArgs e)
        {
            toTaskIcon.Focus();
			// Task selection is handed straight to the context as its own action instead of going
			// through AppointmentModified.
			mContext.Perform( StrUtils.Localized("Select Task", ""), new SelectWishAction( mContext, mAppointment.Wish ));
        }

		//----------------- Dates and Times

        private void datePicker_ValueChanged(object sender, System.EventArgs e)
        {
			// Reacts only when the calendar day differs from the shown time, so refreshes from the
			// appointment do nothing.
			DateTime startDT = datePicker.Value;
            if (startDT.Date != mContext.EffectiveSelectedAppointmentTime.Date) {
                try {
                    // If the pending action is of another type the cast throws, and if none is
                    // pending Update throws on null; either way the empty catch falls through to a
                    // new action. A false result from Update also falls through.
                    SetAppointmentStartDateAction oldAction = (SetAppointmentStartDateAction)mContext.ActionQueue.PendingAction;
                    if( oldAction.Update( mContext, StartDate )) {
                        return;
                    }
                }
                catch { }
				// The action carries StartDate, the picked day combined with the current time
				// choice, not just the date.
				OnAppointmentModified( new AppointmentModificationEventArgs (
					StrUtils.Localized( "Change Start Date", ""),
					new SetAppointmentStartDateAction(mContext, StartDate)));
			}
		}

        /// <summary>
        /// Each of the three pickers starts the same one-shot timer when entered.
        /// </summary>
        private void datePicker_Enter(object sender, System.EventArgs e)
        {
            enterTimer.Enabled = true;
        }

        private void timePicker_Enter(object sender, System.EventArgs e)
        {
            enterTimer.Enabled = true;
        }

        private void durationPicker_Enter(object sender, System.EventArgs e)
        {
            enterTimer.Enabled = true;
        }

		//------------------- Repeats

		private void everyNthBox_GotFocus( object sender, EventArgs e )
		{
			// Assumes the control sits on an LBForm; it registers the box as the active text field
			// and checks at once for an unfinished appointment change.
			LBForm form = (LBForm)this.TopLevelControl;
			form.TextGainedFocus(everyNthBox);
			form.CheckForAppointmentModification();
		}

		private void timeCheck_CheckedChanged(object sender, System.EventArgs e)
		{
            // Only a real difference from the appointment raises an action, so the refresh in
            // SetStartTimeFromAppointment is ignored.
            if (timeCheck.Checked != mAppointment.IsSpecificTime) {
				OnAppointmentModified( new AppointmentModificationEventArgs(
						StrUtils.Localized( "Change Is Specific Time", "" ),
						new SetAppointmentIsSpecificTimeAction(mContext, timeCheck.Checked )));
			}
		}

        private void timePicker_ValueChanged(object sender, System.EventArgs e)
        {
            DateTime startDT = timePicker.Value;
            // Compares only the time of day, yet the action still carries the full StartDate built
            // from both pickers.
            if (startDT.TimeOfDay != mContext.EffectiveSelectedAppointmentTime.TimeOfDay) {
                try {
                    SetAppointmentStartTimeAction oldAction = (SetAppointmentStartTimeAction)mContext.ActionQueue.PendingAction;
                    if( oldAction.Update( mContext, StartDate )) {
                        return;
                    }
                }
                catch { }
				OnAppointmentModified( new AppointmentModificationEventArgs (
					StrUtils.Localized( "Change Start Time", "" ),
					new SetAppointmentStartTimeAction(mContext, StartDate)));
			}
		}

		private void repeatCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The type before the change, wrapped so Equals can compare it with the combo's
			// selected item.
			RepeatType current = new RepeatType( mAppointment.AppointmentRepeatType );
            if (!current.Equals( repeatCombo.SelectedItem)) {
				OnAppointmentModified( new AppointmentModificationEventArgs (
					StrUtils.Localized( "Change Repeat Type", "" ),
					new SetAppointmentRepeatTypeAction(mContext,
					((RepeatType)repeatCombo.SelectedItem).LBType)));
				// When the appointment was not repeating before, the form's modification flag is
				// reset to None.
				if (current.LBType == Appointment.RepeatType.Never) {
					((LBForm)TopLevelControl).AppointmentModificationFlag = AppointmentModification.None;
				}
			}
        }

        private void everyNthBox_TextChanged(object sender, System.EventArgs e)
        {
			// An empty box is allowed while typing; FinishAction later restores the appointment's
			// frequency.
			if (everyNthBox.Text == "") {
				return;
			}
			LBForm form = (LBForm)TopLevelControl;
			// Pasted text such as "1a2" becomes "12"; assigning Text re-enters this handler, which
			// then stops because nothing more changes.
			string cleaned = Regex.Replace( everyNthBox.Text, "[^0-9]", "" );
			if( cleaned != everyNthBox.Text ) {
				form.StartTyping();
				everyNthBox.Text = cleaned;
			}
		}

		private void endingCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			// Acts only when the box disagrees with whether the appointment already has an ending.
			if (endingCheck.Checked != !Utils.IsNever( mAppointment.RepeatLastTime )) {
                HandleEndingChanged();
            }
        }

        private void repeatEndingPicker_ValueChanged(object sender, System.EventArgs e)
        {
            DateTime newEnding = repeatEndingPicker.Value;
            // Only the calendar day matters; a change of time within the same day is ignored.
            if (newEnding.Date != mAppointment.RepeatLastTime.Date) {
                HandleEndingChanged();
            }
        }

        private void HandleEndingChanged()
        {
            // MinValue stands for no ending whenever the box is unchecked.
            DateTime lastTime = DateTime.MinValue;
            if (endingCheck.Checked) {
                DateTime endingDT = repeatEndingPicker.Value;
                lastTime = endingDT.Date;
            }
            // An unchecked box on an appointment whose ending date is already MinValue's date
            // gives no change and no action.
            if (lastTime != mAppointment.RepeatLastTime.Date) {
                try {
                    SetAppointmentRepeatLastTimeAction oldAction = (SetAppointmentRepeatLastTimeAction)mContext.ActionQueue.PendingAction;
                    if( oldAction.Update( mContext, lastTime )) {
                        return;
                    }
                }
                catch { }
				// The ending date goes straight to Context.Perform rather than through
				// AppointmentModified.
				mContext.Perform( StrUtils.Localized( "Change Ending Date", "" ),
					new SetAppointmentRepeatLastTimeAction(mContext, lastTime ));
            }
		}

		private void nthWeekCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The combo holds WeekOfMonth values directly, so the selected item casts back to the
			// enum.
			Appointment.WeekOfMonth selectedWeek = (Appointment.WeekOfMonth)nthWeekCombo.SelectedItem;
            if (selectedWeek != mAppointment.RepeatWeek) {
				OnAppointmentModified( new AppointmentModificationEventArgs (
					StrUtils.Localized( "Change Week of Month", "" ),
					new SetAppointmentWeekOfMonthAction(mContext, selectedWeek )));
			}
		}

        private void dayOfWeekPicker_DaysOfWeekChanged(object sender, System.EventArgs e)
        {
            Appointment.DaysOfWeek daysOfWeek = dayOfWeekPicker.DaysOfWeek;
            // Compares the whole day set, so a refresh that sets the same days raises nothing.
            if (daysOfWeek != mAppointment.RepeatDaysOfWeek) {
				OnAppointmentModified( new AppointmentModificationEventArgs (
					StrUtils.Localized( "Change Days of Week", "" ),
					new SetAppointmentDaysOfWeekAction(mContext, daysOfWeek )));
			}
		}

        private void durationPicker_DurationChanged(object sender, System.EventArgs e)
        {
            if (durationPicker.Duration != mAppointment.Duration) {
                try {
                    // Same merge-or-create pattern as the date picker, so steady spinning can fold
                    // into the pending duration action.
                    SetAppointmentDurationAction oldAction = (SetAppointmentDurationAction)mContext.ActionQueue.PendingAction;
                    if( oldAction.Update( mContext, durationPicker.Duration )) {
                        return;
                    }
                }
                catch { }
				OnAppointmentModified( new AppointmentModificationEventArgs (
					StrUtils.Localized( "Change Duration", "" ),
					new SetAppointmentDurationAction(mContext, durationPicker.Duration ) ) );
			}
        }

        private void enterTimer_Tick(object sender, System.EventArgs e)
        {
			// Disabled first so each Enter leads to exactly one check.
			enterTimer.Enabled = false;
			LBForm form = (LBForm)TopLevelControl;
			form.CheckForAppointmentModification();
        }

        private void everyNthBox_LostFocus(object sender, System.EventArgs e)
        {
            LBForm form = (LBForm)TopLevelControl;
            // Leaving the box commits any pending action before the form is told the text lost
            // focus.
            form.Context.ActionQueue.FinishPendingAction();
            form.TextLostFocus(everyNthBox);
        }

        private void everyNthBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
			LBForm form = (LBForm)TopLevelControl;
			// Enter commits the pending action; any other key that is neither a digit nor a
			// control key such as Backspace is swallowed, and the rest start typing.
			if( e.KeyChar == '\r' ) {
				form.Context.ActionQueue.FinishPendingAction();
				e.Handled = true;
			} else if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar)) {
                e.Handled = true; //this key is ignored
			} else {
				form.StartTyping();
			}
		}

        /// <summary>
        /// True while FinishAction runs; every return taken after it is set clears it again.
        /// </summary>
        bool mFinishingAction = false;
		/// <summary>
		/// Called with the control being edited and dispatches on it: a part inside the duration
		/// picker, the note box or the frequency box. Unchanged values remove the pending action
		/// through the filter instead of adding one.
		/// </summary>
		public void FinishAction(ActionQueue queue, Control control, ActionFilter filter)
		{
			// This complicated method exists to avoid a recursive reentrancy problem
			// in which multiple mechanisms are trying to finish the same action at
			// the same time
			if(mFinishingAction) {
				return;
			}
			// The context's selected appointment is only a null guard here; every comparison below
			// uses mAppointment.
			Appointment appt = mContext.SelectedAppointment;
			if (appt == null) {
				return;
			}
			mFinishingAction = true;
			// The focused control is a child inside the DurationPicker, so the check is on its
			// parent.
			if( control.Parent == durationPicker ) {
				TimeSpan value = durationPicker.Duration;
				if( value != mAppointment.Duration ) {
					try {
						SetAppointmentDurationAction oldAction = (SetAppointmentDurationAction)mContext.ActionQueue.PendingAction;
						if( oldAction.Update( mContext, value )) {
				            mFinishingAction = false;
							return;
						}
					}
					catch { }
					OnAppointmentModified( new AppointmentModificationEventArgs (
						StrUtils.Localized( "Change Duration", "" ),
						new SetAppointmentDurationAction(mContext, value ) ) );
				} else {
					queue.RemovePendingAction(filter);
				}
			} else if( control == notebox ) {
				// Notes always replace the pending action with the full current text, with no
				// comparison against the stored notes.
				queue.ReplacePendingAction( StrUtils.Localized( "Change Event Notes", "" ),
					new SetAppointmentNotesAction( mContext, notebox.Text ),
					filter );
			} else if( control == everyNthBox ) {
				uint value;
				// An empty box is put back to the stored frequency, for example "3", so leaving it
				// blank adds no action.
				if (everyNthBox.Text == "") {
					value = (uint)mAppointment.RepeatFrequency;
					everyNthBox.Text = mAppointment.RepeatFrequency.ToString();
				} else {
					// The text holds only digits, since TextChanged strips everything else.
					value = Convert.ToUInt32( everyNthBox.Text );
				}
				if( (uint)value != mAppointment.RepeatFrequency ) {
					try {
						SetAppointmentFrequencyAction oldAction = (SetAppointmentFrequencyAction)mContext.ActionQueue.PendingAction;
						if( oldAction.Update( mContext, value )) {
				            mFinishingAction = false;
							return;
						}
					}
					catch { }
					OnAppointmentModified( new AppointmentModificationEventArgs (
						StrUtils.Localized( "Change Frequency", "" ),
						new SetAppointmentFrequencyAction(mContext, value ) ) );
				} else {
					queue.RemovePendingAction(filter);
				}
			}
            // Cleared on the normal path so later calls are not blocked.
            mFinishingAction = false;
		}

		//-------------- Note
		private void notebox_GotFocus(object sender, System.EventArgs e)
		{
			LBForm form = (LBForm)this.TopLevelControl;
			// Tells the form a text field now has focus.
			form.TextGainedFocus(notebox);
		}

		private void notebox_LostFocus(object sender, System.EventArgs e)
		{
			LBForm form = (LBForm)this.TopLevelControl;
			form.TextLostFocus(notebox);
			// Leaving the notes finishes the pending action, which for the note box goes through
			// FinishAction.
			mContext.ActionQueue.FinishPendingAction();
		}

		private void notebox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Shortcuts such as Ctrl+C and a lone Shift press do not count as typing.
			if( e.Alt || e.Control || (e.KeyCode == Keys.ShiftKey )) {
				return;
			}
			LBForm form = (LBForm)this.TopLevelControl;
			form.StartTyping();
		}

		//--------------- Chrome
		private void tabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Opening the Note tab moves focus into the note box; any tab change marks the form as
			// modified.
			if (tabControl.SelectedTab == notePage) {
				notebox.Focus();
			}
			LBForm form = (LBForm)this.TopLevelControl;
			form.IsModified = true;
		}

		//------- notebox drags
		private void notebox_DragDrop(object sender, DragEventArgs e)
		{
			// Dropping is handed to Utils.DragDrop with this box and the context.
			Utils.DragDrop( e, notebox, mContext );
		}

		private void notebox_DragEnter(object sender, DragEventArgs e)
		{
			Utils.DragEnter(e);
		}

		private void notebox_LinkClicked(object sender, LinkClickedEventArgs e)
		{
			// Empty link text is ignored, and a Win32Exception from Process.Start is swallowed, so
			// a link that cannot be opened does nothing.
			if ( e.LinkText.Length > 0 ) {
				try {
					Process.Start(e.LinkText );
				} catch( System.ComponentModel.Win32Exception ) {
				}
			}
		}

        //------------------------- Calendar icon
        private void calendarIcon_Click(object sender, System.EventArgs e)
        {
            // Opens the calendar at the context's effective time for the selected appointment.
            LBForm form = (LBForm)TopLevelControl;
            form.ShowCalendarForDate(mContext.EffectiveSelectedAppointmentTime);
        }


        //----------------------------- Misc

        private DateTime StartDate
        {
            // The picked day at midnight plus either the time picker's time of day or, when Time
            // is unchecked, the context's default start time; a default of 09:00 gives that day at
            // 09:00.
            get {
                DateTime tempDT = datePicker.Value;
                return tempDT.Date +
                    (timeCheck.Checked ? timePicker.Value.TimeOfDay : mContext.DefaultAppointmentStartTime);
            }
        }

        /// <summary>
        /// Index of the open tab, from 0 to 2 for Schedule, Repeats and Note.
        /// </summary>
        public short SelectedIndex
		{
			get { return (short)tabControl.SelectedIndex; }
			set { tabControl.SelectedIndex = value; }
		}

    }
}
