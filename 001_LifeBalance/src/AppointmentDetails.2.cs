/*
 * A WinForms user control that shows one appointment's schedule, repeat rule and notes on three
 * tabs and turns user edits into actions. Setting Context subscribes it to the context's change
 * broadcasts, which refresh the matching fields. Setting Appointment fills every field and shows
 * the control, or hides it. Most edit handlers compare the control's value with the appointment,
 * first try to fold the change into the queue's pending action of the same type, and otherwise
 * raise AppointmentModified with a new action. Text edits in the frequency box and notes are
 * committed later through FinishAction, which a flag guards against reentry.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using RenreVo;
using Life_Balance.Controls;


namespace Life_Balance
{
	/// <summary>
	/// A user control for viewing and editing event details.
	/// </summary>
	public class AppointmentDetails : System.Windows.Forms.UserControl, IFinishable
	{
		//
		// types
		//

		// this class provides repeat types as user-friendly strings for the repeat combo box
		public class RepeatType
		{
			/// <summary>
			/// Wraps one Appointment.RepeatType so the combo box can show a localized name while
			/// its SelectedItem still carries the enum value.
			/// </summary>
			public RepeatType(Appointment.RepeatType type)
			{
				mRepeatType = type;
			}
			public Appointment.RepeatType LBType { get { return mRepeatType; } }

			public override string ToString() 
			{ 
				// Only four types have their own display strings; any other value, such as
				// DayOfWeek or DayOfYear, falls through to localizing the enum's own name.
				switch (mRepeatType)
				{
					case Appointment.RepeatType.Never:
						return StrUtils.Localized("Never", "");
					case Appointment.RepeatType.Daily:
						return StrUtils.Localized("Daily", "");
					case Appointment.RepeatType.DayOfMonth: 
						return StrUtils.Localized("Same date each month", "");
					case Appointment.RepeatType.WeekDaily: 
						return StrUtils.Localized("Same week each month", "");
				}
				return StrUtils.Localized(mRepeatType.ToString(), "localized version of RepeatType enum");
			}
			/// <summary>
			/// Equality compares only the wrapped enum, so the combo box can select an item by
			/// value using a freshly built RepeatType instead of the instance stored in Items.
			/// </summary>
			public override bool Equals(object obj) 									{ return ((RepeatType)obj).mRepeatType == mRepeatType; }
			public override int GetHashCode()											{ return base.GetHashCode(); } 

			private Appointment.RepeatType mRepeatType;
		}


		/// <summary>
		/// Arguments to be created for the <see cref="AppointmentModified"/> event.
		/// </summary>
		/// <remarks>
		/// This self-generating modification event is only fired when something in the user control has
		/// been modified though a GUI action.  For example, if the test of a notes field has been changed.
		/// The actual modification value is determined by LBForm, which has a calendar that also needs to 
		/// know about the modification.  If this modification matches what's in the calendar, the calendar
		/// will be updated faster than it would be by just listening to the RenreVo data event.  
		/// </remarks>
		public class AppointmentModificationEventArgs : EventArgs
		{
			/// <summary>
			/// The action is only built and carried here; this control never performs it on this
			/// path.
			/// </summary>
			public AppointmentModificationEventArgs(string actionName, ModifyAppointmentAction action)	
			{ 
				mActionName = actionName;
				mAction = action;
			}

			public ModifyAppointmentAction Action		{ get { return mAction; } }
			public string ActionName					{ get { return mActionName; } }

			private string						mActionName;
			private ModifyAppointmentAction		mAction;
		}

		/// <summary>
		/// Defines the signature for the modification event of this class.
		/// </summary>
		public delegate void ModifiedAppointmentHandler(object sender, AppointmentModificationEventArgs e);


		/// <summary>
		/// Fired whenever a date is modified by the user, as opposed to being modified by an engine event.
		/// </summary>
		public event ModifiedAppointmentHandler AppointmentModified;

		/// <summary>
		/// Raises the <see cref="AppointmentModified"/> event.
		/// </summary>
		protected virtual void OnAppointmentModified(AppointmentModificationEventArgs e)
		{
			// With no subscriber, the event is simply not raised and the action it carries is
			// never performed.
			if (AppointmentModified != null)
				AppointmentModified(this, e);
		}


		//
		// methods
		//

		/// <summary>
		/// Same as Hide() if set to null or appt.IsNull.  Same as Show() if appointment is valid.
		/// </summary>
		public Appointment Appointment
		{
			set 
			{ 
				// The value is stored before the checks, so the getter returns it even when it is
				// null. If no context has been set, the control hides even when the appointment is
				// valid.
				mAppointment = value; 
				if ((mContext != null) && (mAppointment != null))
				{
					nameLabel.Text = mAppointment.Wish.Name;
					// SetScheduleFromAppointment reads mContext.EffectiveSelectedAppointmentTime,
					// which is one reason a context is required before the fields can be filled.
					SetScheduleFromAppointment();
					// clear the rich text box to disable any rich text formatting carried over from the last
					// appointment (has to be done before setting the Text or it has no effect)
					notebox.Rtf = null;
					notebox.Text = mAppointment.Notes;
					// have to make this first so the control is visible before we check the selected field
					Show();

					// focus on the right tab and field within that tab
					if (mContext.SelectedField == Context.FieldType.Notes)
					{
						// Only the Notes field has its tab, caret position and selection restored,
						// using the start and length held by the context.
						tabControl.SelectedTab = notePage;
						notebox.SelectionStart = mContext.SelectedFieldStart;
						notebox.SelectionLength = mContext.SelectedFieldLength;
						notebox.Focus();
					}
				}
				else
				{
					Hide();
				}
			}
			get { return mAppointment; }
		}

		/// <summary>
		/// Sets the application context to which this dialog will listen for data events.
		/// </summary>
		public Context Context
		{
			set
			{
				// Handlers are added on every non-null assignment, and this setter never removes
				// them.
				mContext = value;

				if (mContext != null)
				{
					mContext.OnChangedWishName += new ChangedWishNameHandler(ChangedWishName);
					mContext.OnAppointmentDurationChanged += new AppointmentDurationChangedHandler(DurationChanged);
					mContext.OnAppointmentStartTimeChanged += new AppointmentStartTimeChangedHandler(StartTimeChanged);
					mContext.OnAppointmentScheduleChanged += new AppointmentScheduleChangedHandler(ScheduleChanged);
					mContext.OnAppointmentNotesChanged += new AppointmentNotesChangedHandler(NotesChanged);
				}
			}
		}

		// provided for update from Context broadcasts
		//
		private void ChangedWishName(Wish wish)
		{
			// The null check keeps a rename broadcast from failing while no appointment is
			// displayed. Wishes are compared by reference.
			if ((mAppointment != null) && (wish == mAppointment.Wish))
			{
				nameLabel.Text = wish.Name;
			}
		}
		private void DurationChanged(Appointment appt)
		{
			// Each broadcast handler compares by reference and ignores changes to any appointment
			// other than the displayed one.
			if (appt == mAppointment)
			{
				durationPicker.Duration = mAppointment.Duration;
			}
		}
		private void StartTimeChanged(Appointment appt)
		{
			if (appt == mAppointment)
			{
				SetStartTimeFromAppointment();
			}
		}
		private void ScheduleChanged(Appointment appt)
		{
			if (appt == mAppointment)
			{
				// The whole Repeats page is rebuilt because a schedule change can change which of
				// its fields are visible.
				SetRepeatDetailsFromAppointment();
			}
		}
		private void NotesChanged(Appointment appt)
		{
			if (appt == mAppointment)
			{
				// clear the rich text box to disable any rich text formatting carried over from the last
				// appointment (has to be done before setting the Text or it has no effect)
				notebox.Rtf = null;
				notebox.Text = mAppointment.Notes;
			}
		}


		// the displayed appointment and the application context
		private Appointment		mAppointment;
		/// <summary>
		/// Must be set before Appointment: the Appointment setter, SetStartTimeFromAppointment and
		/// most handlers read it.
		/// </summary>
		private Context			mContext;

		// controls
		private System.Windows.Forms.Label calendarIcon;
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
		/// Set to a 1 ms interval and disabled after its first tick, so it defers one modification
		/// check until the current focus events have been processed.
		/// </summary>
		private System.Windows.Forms.Timer enterTimer;
		private Life_Balance.Controls.DayOfWeekPicker dayOfWeekPicker;
		private System.Windows.Forms.ToolTip toolTips;

		// component designer generated code
		private System.ComponentModel.IContainer components = null;

		// indicates that we're currently finishing an action, which is used as a to prevent
		// recursion if something causes an action's finish method to be called within the
		// finish method (such as popping up a message box for an error) 
		private bool	mFinishingAction = false;


		/// <summary>
		/// Creates the control and initializes the items within it.
		/// </summary>
		public AppointmentDetails()
		{
			// required by designer
			InitializeComponent();

			// The order of these items is the order shown in the combo box. Because RepeatType
			// overrides Equals, SetRepeatDetailsFromAppointment can select an item by value.
			object[]	items = { new RepeatType(Appointment.RepeatType.Never),
									new RepeatType(Appointment.RepeatType.Daily),
									new RepeatType(Appointment.RepeatType.DayOfWeek),
									new RepeatType(Appointment.RepeatType.DayOfMonth),
									new RepeatType(Appointment.RepeatType.WeekDaily),
									new RepeatType(Appointment.RepeatType.DayOfYear) };
			repeatCombo.Items.AddRange(items);

			// The enum values are added directly, so the combo box shows their ToString names and
			// SelectedItem unboxes straight back to WeekOfMonth.
			object[]	nthitems = 
							{ 
									Appointment.WeekOfMonth.First,
									Appointment.WeekOfMonth.Second,
									Appointment.WeekOfMonth.Third,
									Appointment.WeekOfMonth.Fourth,
									Appointment.WeekOfMonth.Last
							};
			nthWeekCombo.Items.AddRange(nthitems);

			// add some handlers to tailor each field's behavior with respect to the enter timer
			everyNthBox.GotFocus += new EventHandler(everyNthBox_GotFocus);
			everyNthBox.LostFocus += new EventHandler(everyNthBox_LostFocus);

			notebox.GotFocus += new EventHandler(notebox_GotFocus);
			notebox.LostFocus += new EventHandler(notebox_LostFocus);

			// Replaces the designer's fixed time format with the pattern supplied by Utils.
			timePicker.CustomFormat = Utils.ShortTimePattern;

			toolTips.SetToolTip(toTaskIcon, sTTtaskLink);
			toolTips.SetToolTip(calendarIcon, sTTcalendarLink);
		}

		
		// retrieves the schedule details from the appointment that are displayed in the UI
		// (the start time, the duration, and the repeat info)
		//
		public void SetScheduleFromAppointment()
		{
			// Each setter here can fire a value-changed handler. Those handlers compare the
			// control's value with the appointment, so filling in matching values raises no
			// action.
			SetStartTimeFromAppointment();
			durationPicker.Duration = mAppointment.Duration;
			SetRepeatDetailsFromAppointment();
		}

		// clears, reads, and sets the repeat details; called at startup and when the schedule changes
		//
		void SetRepeatDetailsFromAppointment()
		{
			// Layout stays suspended while the controls are shown and hidden, and is resumed once
			// at the end.
			SuspendLayout();

			// disable everything
			foreach (Control control in repeatsPage.Controls)
			{
				control.Hide();
			}

			// re-enable just the ones we need...

			// reset the "on" label here until proven otherwise
			onLabel.Text = StrUtils.Localized("&On:", "");

			// the combo box and its label are always enabled
			repeatCombo.SelectedItem = new RepeatType(mAppointment.AppointmentRepeatType);
			repeatLabel.Show();
			repeatCombo.Show();

			// the Every: label and text box are always enabled
			everyLabel.Show();
			everyNthBox.Text = mAppointment.RepeatFrequency.ToString();
			everyNthBox.Show();
			unitsLabel.Show();

			// the ending field needs to consider whether the date is never
			if (!Utils.IsNever(mAppointment.RepeatLastTime))
			{
				// The picker's value is set before the checkbox. Both change handlers then find
				// the controls already matching the appointment and do nothing.
				repeatEndingPicker.Value = mAppointment.RepeatLastTime;
				endingCheck.Checked = true;
			}
			else
			{
				endingCheck.Checked = false;
			}
			repeatEndingPicker.Enabled = endingCheck.Checked;
			endingCheck.Show();
			repeatEndingPicker.Show();

			// enable one more thing based on the repeat type, as follows
			switch (mAppointment.AppointmentRepeatType)
			{
				// Never hides the frequency and ending fields again, leaving only the repeat combo
				// and its label.
				case Appointment.RepeatType.Never:
					// hide the frequency and ending fields
					everyLabel.Hide();
					everyNthBox.Hide();
					unitsLabel.Hide();
					endingCheck.Hide();
					repeatEndingPicker.Hide();
					break;

				case Appointment.RepeatType.Daily:
					unitsLabel.Text = StrUtils.Localized("days", "");
					break;

				// The weekday-set picker is shown only for this type. WeekDaily also reads
				// RepeatDaysOfWeek, but shows it as a read-only localized day name.
				case Appointment.RepeatType.DayOfWeek:
					unitsLabel.Text = StrUtils.Localized("weeks", "");
					dayOfWeekPicker.DaysOfWeek = mAppointment.RepeatDaysOfWeek;
					onLabel.Show();
					dayOfWeekPicker.Show();
					break;

				case Appointment.RepeatType.DayOfMonth:
					unitsLabel.Text = StrUtils.Localized("months", "");
					break;

				case Appointment.RepeatType.WeekDaily:
					unitsLabel.Text = StrUtils.Localized("months", "");
					onLabel.Text = StrUtils.Localized("&On the:", "");
					// Selecting a boxed enum matches the enum items added in the constructor,
					// because boxed enums compare by value.
					nthWeekCombo.SelectedItem = mAppointment.RepeatWeek;
					weekdayLabel.Text = StrUtils.LocalizedRepeatDayOfWeek(mAppointment.RepeatDaysOfWeek); 
					onLabel.Show();
					nthWeekCombo.Show();
					weekdayLabel.Show();
					break;

				case Appointment.RepeatType.DayOfYear:
					unitsLabel.Text = StrUtils.Localized("years", "");
					break;
			}

			ResumeLayout();
		}

		// sets the date and time fields from the effective start time of the selected appointment
		//
		void SetStartTimeFromAppointment()
		{
			// The date and time come from the context's effective selected time, not from
			// mAppointment directly.
			this.datePicker.Value = mContext.EffectiveSelectedAppointmentTime.Date;
			this.timePicker.Value = mContext.EffectiveSelectedAppointmentTime;
			// In this chained assignment, the checkbox state and the time picker's enabled state
			// both follow IsSpecificTime. timeCheck_CheckedChanged then sees no difference and
			// raises nothing.
			timeCheck.Checked = timePicker.Enabled = mAppointment.IsSpecificTime;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );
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
			this.nameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.nameLabel.Location = new System.Drawing.Point(80, 0);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(224, 16);
			this.nameLabel.TabIndex = 2;
			this.nameLabel.UseMnemonic = false;
			// 
			// toTaskIcon
			// 
			this.toTaskIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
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
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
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
			this.durationPicker.Enter += new EventHandler(this.durationPicker_Enter);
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
			this.dayOfWeekPicker.DaysOfWeek = default(RenreVo.Appointment.DaysOfWeek);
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
			this.notebox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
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


		//
		// event handlers
		//

		// switches to the project this event is working with
		//
		private void toTaskIcon_Click(object sender, System.EventArgs e)
		{
			// Focus moves to the icon first. A focused frequency box or note box then loses focus
			// and commits its edit before the selection switches.
			toTaskIcon.Focus();
			// This is performed directly on the context instead of being raised through
			// AppointmentModified.
			mContext.Perform(StrUtils.Localized("Select Task", ""), new SelectWishAction(mContext, mAppointment.Wish));
		}

		#region Schedule
		// changes the start time by directly performing the action since this object
		// isn't observing the engine data events
		//
		private void datePicker_ValueChanged(object sender, System.EventArgs e)
		{
			// Comparing with the effective date means no action is raised when
			// SetStartTimeFromAppointment itself set the picker.
			if (datePicker.Value.Date != mContext.EffectiveSelectedAppointmentTime.Date)
			{
				try
				{
					// try to replace.  If this fails, the action was popped somewhere else,
					// and the catch will submit a new action.
					SetAppointmentStartDateAction		replaceAction = (SetAppointmentStartDateAction)mContext.ActionQueue.PendingAction;
					// A failed cast (no pending action, or one of another type) throws and lands
					// in the empty catch. Update returning false also falls through. Either way a
					// new action is raised below.
					if (replaceAction.Update(mContext, StartDate))
						return;
				}
				catch {}

				// The new start combines the picked date with either the picked time or the
				// context's default time; see StartDate.
				OnAppointmentModified(new AppointmentModificationEventArgs(StrUtils.Localized("Change Start Date", ""), 
																	new SetAppointmentStartDateAction(mContext, StartDate)));
			}
		}

		/// <summary>
		/// Entering the date, time or duration picker starts the enter timer, so the form's
		/// modification check runs on a later tick.
		/// </summary>
		private void datePicker_Enter(object sender, System.EventArgs e)
		{
			enterTimer.Enabled = true;
		}

		private void timePicker_Enter(object sender, System.EventArgs e)
		{
			enterTimer.Enabled = true;
		}

		private void durationPicker_Enter(object sender, EventArgs e)
		{
			enterTimer.Enabled = true;
		}

		private void everyNthBox_GotFocus(object sender, EventArgs e)
		{
			// Assumes the control is hosted in an LBForm; otherwise the cast throws.
			LBForm		form = (LBForm)TopLevelControl;

			form.TextGainedFocus(everyNthBox);
			// Unlike the picker fields, the frequency box asks for the modification check
			// immediately rather than through the enter timer.
			form.CheckForAppointmentModification();
		}

		private void timeCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			// This guard keeps the programmatic update in SetStartTimeFromAppointment from raising
			// an action.
			if (timeCheck.Checked != mAppointment.IsSpecificTime)
				OnAppointmentModified(new AppointmentModificationEventArgs(StrUtils.Localized("Change Is Specific Time", ""), 
																	new SetAppointmentIsSpecificTimeAction(mContext, timeCheck.Checked)));
		}

		private void timePicker_ValueChanged(object sender, System.EventArgs e)
		{
			// Only the time of day is compared; date changes are handled by
			// datePicker_ValueChanged.
			if (timePicker.Value.TimeOfDay != mContext.EffectiveSelectedAppointmentTime.TimeOfDay)
			{
				try
				{
					// try to replace.  If this fails, the action was popped somewhere else,
					// and the catch will submit a new action.
					SetAppointmentStartTimeAction		replaceAction = (SetAppointmentStartTimeAction)mContext.ActionQueue.PendingAction;
					// StartDate is passed here as well, so the action receives the combined date
					// and time.
					if (replaceAction.Update(mContext, StartDate))
						return;
				}
				catch {}
				OnAppointmentModified(new AppointmentModificationEventArgs(StrUtils.Localized("Change Start Time", ""), 
																	new SetAppointmentStartTimeAction(mContext, StartDate)));
			}
		}
		#endregion

		#region Repeats

		private void repeatCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// comboType wraps the appointment's current type, not the combo box selection.
			RepeatType		comboType = new RepeatType(mAppointment.AppointmentRepeatType);

			if (!comboType.Equals(repeatCombo.SelectedItem))
			{
				OnAppointmentModified(new AppointmentModificationEventArgs(StrUtils.Localized("Change Repeat Type", ""), 
																	new SetAppointmentRepeatTypeAction(mContext, ((RepeatType)repeatCombo.SelectedItem).LBType)));
				// ensure that an un-typed repeat is undone with one edit
				if (comboType.LBType == Appointment.RepeatType.Never)
					((LBForm)TopLevelControl).AppointmentModificationFlag = AppointmentModification.None;
			}
 		}

 		private void everyNthBox_TextChanged(object sender, EventArgs e)
 		{
 			// An empty box is allowed while typing. FinishAction later restores the stored
 			// frequency if the box is still empty.
 			if (everyNthBox.Text == "")
				return;
 
 			LBForm		    form = (LBForm)TopLevelControl;
 			// Example: pasted "1a2" becomes "12". Assigning Text raises TextChanged again, which
 			// then finds nothing to strip.
 			string			edited = Regex.Replace(everyNthBox.Text, "[^0-9]", "");
 		
 			if (edited != everyNthBox.Text)
 			{
 				form.StartTyping();
 				everyNthBox.Text = edited;
 			}
 		}


 		private void endingCheck_CheckedChanged(object sender, EventArgs e)
 		{
 			// Acts only when the checkbox disagrees with whether the appointment has an end, for
 			// example when the box is checked on a repeat that never ends.
 			if (endingCheck.Checked != !Utils.IsNever(mAppointment.RepeatLastTime))
 				HandleEndingChanged();
 		}
 		private void repeatEndingPicker_ValueChanged(object sender, EventArgs e)
 		{
 			// Only dates are compared, so a different time part in the picker does not count as a
 			// change.
 			if (repeatEndingPicker.Value.Date != mAppointment.RepeatLastTime.Date)
 				HandleEndingChanged();
 		}

		void HandleEndingChanged()
		{
			// When the checkbox is unchecked, DateTime.MinValue is sent as the last time.
			DateTime		lastTime = DateTime.MinValue;

			if (endingCheck.Checked)
				lastTime = repeatEndingPicker.Value.Date;

			// Only the date parts are compared, so an unchanged ending creates no action.
			if (lastTime != mAppointment.RepeatLastTime.Date)
			{
				try
				{
					// try to replace.  If this fails, the action was popped somewhere else,
					// and the catch will submit a new action.
					SetAppointmentRepeatLastTimeAction		replaceAction = (SetAppointmentRepeatLastTimeAction)mContext.ActionQueue.PendingAction;
					if (replaceAction.Update(mContext, lastTime))
						return;
				}
				catch {}

				// Unlike the other edits, the ending date is performed directly through the
				// context instead of being raised through AppointmentModified.
				mContext.Perform(StrUtils.Localized("Change Ending Date", ""), 
																	new SetAppointmentRepeatLastTimeAction(mContext, lastTime));
			}
		}

		private void nthWeekCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Unboxes the selected enum that the constructor added.
			Appointment.WeekOfMonth		newWeekOfMonth = (Appointment.WeekOfMonth)nthWeekCombo.SelectedItem;

			if (newWeekOfMonth != mAppointment.RepeatWeek)
				OnAppointmentModified(new AppointmentModificationEventArgs(StrUtils.Localized("Change Week of Month", ""), 
																	new SetAppointmentWeekOfMonthAction(mContext, newWeekOfMonth)));
		}

		private void dayOfWeekPicker_DaysOfWeekChanged(object sender, System.EventArgs e)
		{
			// The flags value is compared as a whole, so any added or removed day counts as a
			// change.
			Appointment.DaysOfWeek	repeatDays = dayOfWeekPicker.DaysOfWeek;
			
			if (repeatDays != mAppointment.RepeatDaysOfWeek)
				OnAppointmentModified(new AppointmentModificationEventArgs(StrUtils.Localized("Change Days of Week", ""), 
																	new SetAppointmentDaysOfWeekAction(mContext, repeatDays)));
		}
		#endregion

		#region Duration

		private void durationPicker_DurationChanged(object sender, EventArgs e)
		{
			// Follows the same pattern as the date: fold the change into a pending duration action
			// if possible, otherwise raise a new one.
			if (durationPicker.Duration != mAppointment.Duration)
			{
				try
				{
					SetAppointmentDurationAction	replace = (SetAppointmentDurationAction)mContext.ActionQueue.PendingAction;
					if (replace.Update(mContext, durationPicker.Duration))
						return;
				}
				catch {}
				OnAppointmentModified(new AppointmentModificationEventArgs(StrUtils.Localized("Change Duration", ""), 
																	new SetAppointmentDurationAction(mContext, durationPicker.Duration)));
			}
		}

		#endregion

		#region Trigger time modification

		private void enterTimer_Tick(object sender, System.EventArgs e)
		{
			// Disabled on the first tick, so each Enter leads to exactly one check.
			enterTimer.Enabled = false;
			
			LBForm	form = (LBForm)TopLevelControl;
			
			form.CheckForAppointmentModification();
		}

		#endregion


		#region IFinishable details

		private void everyNthBox_LostFocus(object sender, EventArgs e)
		{
			LBForm		form = (LBForm)TopLevelControl;

			form.Context.ActionQueue.FinishPendingAction();	// have to make sure any other pending Duration changes are completed when we lose track of the selected appt
			form.TextLostFocus(everyNthBox);
		}

		private void everyNthBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			LBForm		form = (LBForm)TopLevelControl;

			// Enter commits the pending action and is marked handled, so the box does not process
			// it further.
			if (e.KeyChar == '\r')
			{
				form.Context.ActionQueue.FinishPendingAction();
				e.Handled = true;
			}
			else if (!Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar))
			{
				e.Handled = true;
			}
			else
			{
				form.StartTyping();
			}
		}

		// this is for buttons and menu commands to complete editing that may be in progress by finishing either
		// the pending action or an action in the undo stack
		//
		public void FinishAction(ActionQueue queue, Control control, ActionFilter filter)
		{
			// Reentry guard. Once the flag is set, every return path must clear it again, as the
			// early returns below do.
			if (mFinishingAction)
				return;
            
			// The context's selected appointment is only used as a null check; the edits below
			// compare against mAppointment.
			Appointment		selectedAppt = mContext.SelectedAppointment;
            
			if (selectedAppt == null)
				return;
            
			mFinishingAction = true;
            
			// The duration picker is a composite control, so the focused control is one of its
			// children; hence the Parent comparison.
			if (control.Parent == durationPicker)
			{ 
				TimeSpan	editedDuration = durationPicker.Duration;
				if (editedDuration != mAppointment.Duration)
				{
					try
					{
						SetAppointmentDurationAction	replace = (SetAppointmentDurationAction)mContext.ActionQueue.PendingAction;
						if (replace.Update(mContext, editedDuration))
						{
							mFinishingAction = false;
							return;
						}
					}
					catch {}
					OnAppointmentModified(new AppointmentModificationEventArgs(StrUtils.Localized("Change Duration", ""), 
																		new SetAppointmentDurationAction(mContext, editedDuration)));
				}
				else
				{
					// When the duration is unchanged, the pending action is removed so that an
					// empty edit is not committed.
					queue.RemovePendingAction(filter);
				}
			}
            
			else if (control == notebox)
			{
				// Notes always replace the pending action with the current text, even when the
				// text is unchanged.
				queue.ReplacePendingAction(StrUtils.Localized("Change Event Notes", ""), 
										   new SetAppointmentNotesAction(mContext, notebox.Text), filter);
			}
            
			else if (control == everyNthBox)
			{ 
				uint	edited;
                
				// Example: the user deletes "3" and leaves the box. The box shows "3" again, and
				// the pending action is removed because the value is equal.
				if (everyNthBox.Text == "")
				{ 
					edited = (uint)mAppointment.RepeatFrequency;
					everyNthBox.Text = mAppointment.RepeatFrequency.ToString();
				}
				else
				{
					// TextChanged has reduced the text to ASCII digits and MaxLength caps it at 6,
					// so the largest value is 999999, which fits a uint.
					edited = Convert.ToUInt32(everyNthBox.Text);
				}
                
				if (edited != mAppointment.RepeatFrequency)
				{
					try
					{
						SetAppointmentFrequencyAction	replace = (SetAppointmentFrequencyAction)mContext.ActionQueue.PendingAction;
						if (replace.Update(mContext, edited))
						{
							mFinishingAction = false;
							return;
						}
					}
					catch {}
					OnAppointmentModified(new AppointmentModificationEventArgs(StrUtils.Localized("Change Frequency", ""), 
																		new SetAppointmentFrequencyAction(mContext, edited)));
				}
				else
				{
					queue.RemovePendingAction(filter);
				}
			}
            
			// Clears the flag on every path that does not return early.
			mFinishingAction = false;
		}

		private void notebox_GotFocus(object sender, EventArgs e)
		{
			LBForm		form = (LBForm)TopLevelControl;

			// Unlike the frequency box, gaining focus here only notifies the form and does not run
			// a modification check.
			form.TextGainedFocus(notebox);
		}

		private void notebox_LostFocus(object sender, EventArgs e)
		{
			LBForm		form = (LBForm)TopLevelControl;

			form.TextLostFocus(notebox);
			// The form is told first, then the pending action is finished, which is the reverse of
			// the order in everyNthBox_LostFocus.
			mContext.ActionQueue.FinishPendingAction();
		}

		#endregion

		#region Notebox handlers
		
		private void notebox_KeyDown(object sender, KeyEventArgs e)
		{
			// Alt and Ctrl chords and a bare Shift press do not count as typing; Shift with a
			// letter does.
			if (e.Alt || e.Control || (e.KeyCode == Keys.ShiftKey))
				return;

			((LBForm)TopLevelControl).StartTyping();
		}

		#endregion

		private void tabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Switching to the Note tab moves focus into the note box so the user can type at
			// once.
			if (tabControl.SelectedTab == notePage)
			{
				notebox.Focus();
			}

			// Calling this to change the main menu and buttons.
			((LBForm)TopLevelControl).IsModified = true;
		}

		//code to handle user dragging text/file/image to notebox
		private void notebox_DragDrop(object sender, DragEventArgs e) 
		{ 
			// The context is passed along with the drop so Utils.DragDrop can work with
			// application data.
			Utils.DragDrop(e, notebox, mContext);
		} 

		private void notebox_DragEnter(object sender, DragEventArgs e) 
		{ 
			Utils.DragEnter(e);
		}
 
		private void notebox_LinkClicked(object sender, LinkClickedEventArgs e)
		{
			// Empty links are ignored. A Win32Exception from Process.Start, such as when no
			// program handles the link, is swallowed, while other exceptions propagate.
			if (e.LinkText.Length > 0)
			{
				try
				{
					System.Diagnostics.Process.Start(e.LinkText);
				}
				catch (System.ComponentModel.Win32Exception)
				{
				}
			}
		}

		// prepares for an edit to the start date and time
		//
		private DateTime StartDate
		{
			get
			{
				// Example: with the time box unchecked and a context default of 9:00, picking a
				// day D gives D at 9:00. With the box checked, the time picker's time of day is
				// used instead.
				return datePicker.Value.Date + (timeCheck.Checked ? timePicker.Value.TimeOfDay : mContext.DefaultAppointmentStartTime);
			}
		}

		// simply show the selected event in the calendar.  The event will remain selected as long
		// as the calendar appears to be showing the selected day and there's an event on that day.
		//
		private void calendarIcon_Click(object sender, EventArgs e)
		{
			LBForm		form = (LBForm) TopLevelControl;

			// Shows the effective selected time, the same value the date and time fields are
			// filled from.
			form.ShowCalendarForDate(mContext.EffectiveSelectedAppointmentTime);
		}

		// mapping of the exposed interface for the controlled tab page to internal details
		public short SelectedIndex
		{
			set { tabControl.SelectedIndex = value; }
			// The tab index is narrowed to short for the exposed interface.
			get { return (short) tabControl.SelectedIndex; }
		}

		// tooltips
		static string				sTTtaskLink = StrUtils.Localized("Click to select the associated Task.", "");
		/// <summary>
		/// Static initializers run before the first instance is built, so these strings are
		/// localized once and reused by every instance's tooltips.
		/// </summary>
		static string				sTTcalendarLink = StrUtils.Localized("Click to show the event in the Calendar.", "");
	}
}
