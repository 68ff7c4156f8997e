/*
 * Shows one task (a Wish) in a tabbed pane and turns the user's edits into undoable actions on the
 * Context's action queue. Setting Context hands it to both popups and subscribes to the
 * wish-change events. Setting Wish fills every control through the SetXFromWish methods, and each
 * notification refreshes only its own controls when it concerns the shown wish. Edits flow back
 * either at once through Context.Perform or, for typed text and the place combo, as a pending
 * action that FinishAction replaces or removes when focus leaves or Return is pressed in the
 * combo. Sliders only relabel while moving and commit on left mouse release or on release of a
 * navigation key; most handlers cast TopLevelControl to LBForm and read mWish.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using RenreVo;

namespace Life_Balance.Controls
{
	/// <summary>
	/// The detail pane of a task.
	/// </summary>
	public class TaskDetails : System.Windows.Forms.UserControl, IFinishable
	{
		/// <summary>
		/// A helper structure for items in the "happens" combo box.
		/// </summary>
		private class Happens
		{
			public	Wish.ScheduleType enumValue;
			public	string label;
			public	Happens(Wish.ScheduleType enumValue, string label)
				{ this.enumValue = enumValue; this.label = label; }
			/// <summary>
			/// Label and EnumValue are properties because the combo box binds by property name
			/// through the DisplayMember and ValueMember set in the constructor.
			/// </summary>
			public	string Label
				{ get { return label; } set { label = value; } }
			public Wish.ScheduleType EnumValue
				{ get { return enumValue; } set { enumValue = value; } }
		};

		/// <summary>
		/// Entry order is the order shown in happensList; SetScheduleFromWish selects by enum
		/// value, so reordering does not affect which entry matches a wish.
		/// </summary>
		private	Happens[] mHappensList = new Happens[] {
			new Happens( Wish.ScheduleType.Once, StrUtils.Localized( "Once", "" ) ),
			new Happens( Wish.ScheduleType.Routinely, StrUtils.Localized( "Routinely", "" ) ),
			new Happens( Wish.ScheduleType.ByDueDate, StrUtils.Localized( "By due date", "" ) ),
			new Happens( Wish.ScheduleType.ByCalendar, StrUtils.Localized( "By Calendar", "" ) )
			};
		private System.Windows.Forms.RichTextBox nameBox;
		private System.Windows.Forms.TabControl detailsTabs;
		private System.Windows.Forms.TabPage generalTab;
		private System.Windows.Forms.TabPage timeTab;
		private System.Windows.Forms.TabPage effortTab;
		private System.Windows.Forms.TabPage noteTab;
		private System.Windows.Forms.Label taskLabel;
		private System.Windows.Forms.Label importanceLabel;
		private System.Windows.Forms.Label ofLabel;
		private System.Windows.Forms.Label toLabel;
		private System.Windows.Forms.Label isLabel;
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.Label parentLabel;
		private System.Windows.Forms.Label toParentIcon;
		private System.Windows.Forms.TrackBar importanceBar;
		private System.Windows.Forms.Label valueLabel;
		private System.Windows.Forms.Label placeLabel;
		private Life_Balance.Controls.PlacePopup placePopup;
		private System.Windows.Forms.Label toPlaceIcon;
		private System.Windows.Forms.Label happensLabel;
		private System.Windows.Forms.CheckBox subtasksCheck;
		private System.Windows.Forms.ComboBox happensList;
		private System.Windows.Forms.Label effortLabel;
		private System.Windows.Forms.TrackBar effortBar;
		private System.Windows.Forms.Label effortValueLabel;
		private System.Windows.Forms.RichTextBox notebox;
		/// <summary>
		/// Five labels read by importanceBar_ValueChanged: index 0 only at the slider minimum, the
		/// last only at its maximum, and the middle three share every value in between.
		/// </summary>
		private static string[]	mImportanceLabels = new string[] {
			StrUtils.Localized( "none", "" ),
			StrUtils.Localized( "not very", "" ),
			StrUtils.Localized( "somewhat", "" ),
			StrUtils.Localized( "rather", "" ),
			StrUtils.Localized( "essential", "" )
			};
		/// <summary>
		/// Same five-step scheme as the importance labels, applied to effortBar's 0 to 200 range.
		/// </summary>
		private static string[]	mEffortLabels = new string[] {
			StrUtils.Localized( "none", "" ),
			StrUtils.Localized( "below average", "" ),
			StrUtils.Localized( "average", "" ),
			StrUtils.Localized( "above average", "" ),
			StrUtils.Localized( "maximum", "" )
			};
		private static string sTTtaskProxy = StrUtils.Localized("Click to make Task visible in outline.\n Drag to move or schedule.", "");
		private static string sTTparentLink = StrUtils.Localized("Click to select parent Task.", "");
		private static string sTTplaceLink = StrUtils.Localized("Click to select Place.", "");
		private static string sTTeventLink = StrUtils.Localized("Click to select Calendar Event.", "");
		private System.Windows.Forms.Label everyLabel;
		private System.Windows.Forms.Label leadLabel;
		private System.Windows.Forms.Label dateLabel;
		private Life_Balance.Controls.DurationPicker leadDuration;
		private Life_Balance.Controls.DurationPicker everyDuration;
		private System.Windows.Forms.Label nextLabel;
		private System.Windows.Forms.Label calendarLabel;
		private System.Windows.Forms.Label timeLabel;
		private System.Windows.Forms.DateTimePicker datePicker;
		private System.Windows.Forms.DateTimePicker timePicker;
		private Life_Balance.Controls.NextPopup nextPopup;
		private System.Windows.Forms.Button calendarAddBtn;
		private System.Windows.Forms.Button calendarOpenBtn;
		private System.Windows.Forms.Label appointmentLink;
		private System.Windows.Forms.Label taskProxy;
		/// <summary>
		/// Releasing one of these keys commits the slider value in importanceBar_KeyUp and
		/// effortBar_KeyUp; releasing any other key commits nothing.
		/// </summary>
		private static Keys[] kSliderKeys = new Keys[] { Keys.Left, Keys.Right, Keys.Up, Keys.Down, Keys.PageUp, Keys.PageDown };
		private System.Windows.Forms.ToolTip toolTips;
		private Context mContext;
		private Wish mWish;
		private int mNameBoxSelStart;
		private int mNameBoxSelLength;
		/// <summary>
		/// Prevent expected loss of focus from placing the place popup value back into the wish.
		/// </summary>
		private bool mExpectingLossOfFocus = false;
		/// <summary>
		/// Owns the ToolTip created in InitializeComponent; Dispose releases it through this
		/// container.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
	
		/// <summary>
		/// The methods from this class needed by interface IFinishable.
		/// </summary>
		private bool mFinishingAction = false;
		/// <summary>
		/// Called through IFinishable with the control whose pending edit is ending. It builds the
		/// action that matches that control and swaps it in for the pending action selected by
		/// filter, or drops that pending action when nothing changed. mFinishingAction is cleared
		/// on every exit after it is set, including the early return for an empty place name.
		/// </summary>
		public void FinishAction( ActionQueue queue, Control control, ActionFilter filter )
		{
			// prevent recursion from triggering focus loss
			if ( mFinishingAction ) { return; }

			// element data to change
			Wish wish = mContext.SelectedWish;
			// Edits go to the context's selected wish, not mWish; with no selection nothing is
			// queued and the pending action is left as it is.
			if ( wish == null ) { return; }

			// prevent recursion from triggering focus loss
			mFinishingAction = true;
			
			// The pending action picked by filter becomes a SetWishNameAction that holds the box's
			// whole text, so the typing session is recorded as one name change.
			if ( control == nameBox )
			{
				queue.ReplacePendingAction( StrUtils.Localized("Change Task Name", ""),
					new SetWishNameAction( wish, nameBox.Text )
					, filter );
			}
			else if ( control == notebox )
			{
				queue.ReplacePendingAction( StrUtils.Localized("Change Task Notes", ""),
					new SetWishNotesAction( wish, notebox.Text ), filter );
			}
			else if ( control == placePopup )
			{
				Place place = null;
				// chosen items automatically handle their own Undo/Redo state; we're safe here
				if ( placePopup.Text == "" )
				{
					// Set around the modal box so that placePopup_LostFocus skips
					// FinishPendingAction while the dialog takes focus away from the combo.
					mExpectingLossOfFocus = true;
					MessageBox.Show( StrUtils.Localized( "You cannot create a place with an empty name.", "" ) );
					mExpectingLossOfFocus = false;
					// restore previous settings
					mContext.ActionQueue.Undo();
					// Focus goes back to the combo after the undo so the user can enter a name
					// again.
					placePopup.Focus();
					mFinishingAction = false;
					return;
				}
				// create the new place if it doesn't exist
				string name = placePopup.Text;
				// FindStringExact gives -1 when no listed place has exactly this text, which is
				// taken to mean the user typed a new place name.
				int ind = placePopup.FindStringExact( name );
				if ( ind == -1 )
				{
					DialogResult result = MessageBox.Show( TopLevelControl, 
						string.Format( StrUtils.Localized( "CREATE_PLACE_MESSAGE", "message for creating new place in task details"), name ), 
						StrUtils.Localized("Create New Place", ""),
						MessageBoxButtons.OKCancel,
						MessageBoxIcon.Warning,
						MessageBoxDefaultButton.Button1);
					
					switch ( result )
					{
						case DialogResult.OK:
							// The new place is created by its own performed action, then selected
							// by name so the combo shows the new entry; that selection change can
							// run placePopup_SelectedIndexChanged, which queues the wish's place
							// change.
							queue.Perform( StrUtils.Localized("Create Place", ""), new NewPlaceAction( mContext, name ) );
							placePopup.SelectedIndex = placePopup.FindStringExact( name );
							break;
						case DialogResult.Cancel:
							// Cancel drops the typing action and rewrites the combo text from the
							// wish, so the typed name is discarded without an undo entry.
							queue.RemovePendingAction( filter );
							SetPlaceFromWish();
							break;
					}
				}
				else
				{
					// An existing place that equals the wish's current one removes the pending
					// action instead, so an unchanged choice leaves no undo step.
					place = (Place)placePopup.Items[ind];
					if ( place != null && place != wish.Place )
					{
						queue.ReplacePendingAction( StrUtils.Localized("Change Place", ""),
							new SetWishPlaceAction( wish, place ), filter );
					}
					else
					{
						queue.RemovePendingAction( filter );
					}
				}
			}
			else if ( control.Parent == everyDuration )
			{
				queue.ReplacePendingAction( StrUtils.Localized("Change Routinely Period", ""),
					new SetWishPeriodAction( wish, everyDuration.Duration), filter );
			}
			else if ( control.Parent == leadDuration )
			{
				queue.ReplacePendingAction( StrUtils.Localized("Change Lead Time", ""),
					new SetWishLeadTimeAction( wish, leadDuration.Duration), filter );
			}
	
			// Cleared here on the normal path; the empty-name branch clears it before its own
			// return.
			mFinishingAction = false;
		}

		/// <summary>
		/// Focus events are hooked here rather than in InitializeComponent; they report text and
		/// combo focus to the form and close pending actions when focus leaves.
		/// </summary>
		public TaskDetails()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// event handlers for undo/redo
			nameBox.GotFocus += new EventHandler(nameBox_GotFocus);
			nameBox.LostFocus += new EventHandler(nameBox_LostFocus);
			placePopup.GotFocus += new EventHandler(placePopup_GotFocus);
			placePopup.LostFocus += new EventHandler(placePopup_LostFocus);
			notebox.GotFocus += new EventHandler(notebox_GotFocus);
			notebox.LostFocus += new EventHandler(notebox_LostFocus);

			// initialize the happens combo
			happensList.DisplayMember = "Label";
			happensList.ValueMember = "EnumValue";
			// DataSource is assigned after DisplayMember and ValueMember so items bind with their
			// labels; this can already run happensList_SelectedValueChanged while mWish is null,
			// which then only changes control visibility.
			happensList.DataSource = mHappensList;

			// text tooltips
			toolTips.SetToolTip(taskProxy, sTTtaskProxy);
			toolTips.SetToolTip(toParentIcon, sTTparentLink);
			toolTips.SetToolTip(toPlaceIcon, sTTplaceLink);
			toolTips.SetToolTip(appointmentLink, sTTeventLink);

			// format the datetime controls
			this.timePicker.CustomFormat = Utils.ShortTimePattern;

			// size the non-wrapping controls to match the font
			this.nameLabel.Height = Font.Height;
			this.parentLabel.Height = Font.Height;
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

		public Life_Balance.Controls.PlacePopup PlacePopup
			{ get { return placePopup; } }
		/// <summary>
		/// The handlers added here compare the reported wish with mWish, so only notifications
		/// about the shown wish refresh anything.
		/// </summary>
		public Context Context
		{
			get { return mContext; }
			set { mContext = value;
				if ( mContext != null )
				{
					placePopup.Context = mContext;
					nextPopup.Context = mContext;
					mContext.OnChangedWishName += new ChangedWishNameHandler( ChangedWishName );
					mContext.OnChangedWishPlace += new ChangedWishPlaceHandler( ChangedWishPlace );
					mContext.OnChangedWishNotes += new ChangedWishNotesHandler( ChangedWishNotes );
					mContext.OnChangedWishImportance += new ChangedWishImportanceHandler( ChangedWishImportance );
					mContext.OnChangedWishEffort += new ChangedWishEffortHandler( ChangedWishEffort );
					mContext.OnMovedWishSection += new MovedWishSectionHandler( MovedWishSection );
					mContext.OnChangedWishSchedule += new ChangedWishScheduleHandler( ChangedWishSchedule );
					mContext.OnChangedWishPeriod += new ChangedWishPeriodHandler( ChangedWishPeriod );
					mContext.OnChangedWishLeadTime += new ChangedWishLeadTimeHandler( ChangedWishLeadTime );
					mContext.OnChangedWishIsStaged += new ChangedWishIsStagedHandler( ChangedWishIsStaged );
				}
			}
		}
		public Wish Wish
		{
			get { return mWish; }
			set { mWish = value;
				// Until the control sits in a form the value is only stored, because the null-wish
				// path below casts TopLevelControl to LBForm.
				if ( TopLevelControl == null ) { return; }
				
				// if the wish is null, and we're not selecting one, hide the view
				if ( mWish == null )
				{
					// Hiding is skipped while the form is selecting a wish, so the pane stays
					// visible during that selection.
					if ( !((LBForm)TopLevelControl).IsSelectingWish )
					{
						Visible = false;
					}
				}
				// else fill in the info and display it
				else
				{
					// Filling the controls fires their change handlers; each handler compares the
					// control with the wish and queues nothing when they match, which relies on
					// mWish being assigned before these calls.
					SuspendLayout();
					SetNameFromWish();
					SetImportanceFromWish();
					SetPlaceFromWish();
					SetNotesFromWish();
					SetParentFromWish();
					SetEffortFromWish();
					SetScheduleFromWish();
					SetIsStagedFromWish();
					ResumeLayout();
					Visible = true;
					
					// select the appropriate field and text
					if ( mContext.SelectedField == Context.FieldType.Name )
					{
						nameBox.SelectionStart = Context.SelectedFieldStart;
						nameBox.SelectionLength = Context.SelectedFieldLength;
						nameBox.Focus();					
					}
					else if ( mContext.SelectedField == Context.FieldType.Note )
					{
						// have the tab control switch to the note tab
						detailsTabs.SelectedTab = noteTab;
						// Switching tabs also runs detailsTabs_SelectedIndexChanged, which focuses
						// the note box and sets the form's IsModified flag.
						notebox.SelectionStart = Context.SelectedFieldStart;
						notebox.SelectionLength = Context.SelectedFieldLength;
						notebox.Focus();					
					}
				}
			}
		}
		
		/// <summary>
		/// Handle context notifications.
		/// </summary>
		private void ChangedWishName( Wish wish )
		{	if ( wish == mWish ) { SetNameFromWish(); } }
		private void ChangedWishPlace( Wish wish )
		{	if ( wish == mWish ) { SetPlaceFromWish(); } }
		private void ChangedWishNotes( Wish wish )
		{	if ( wish == mWish ) { SetNotesFromWish(); } }
		private void ChangedWishImportance( Wish wish )
		{	if ( wish == mWish ) { SetImportanceFromWish(); } }
		private void ChangedWishEffort( Wish wish )
		{	if ( wish == mWish ) { SetEffortFromWish(); } }
		/// <summary>
		/// Refreshes the parent label only when the reported section head is the wish being shown.
		/// </summary>
		private void MovedWishSection( Wish sectionHead )
		{	if ( sectionHead == mWish )
				{ SetParentFromWish(); } }
		private void ChangedWishSchedule( Wish wish )
		{	if ( wish == mWish ) { SetScheduleFromWish(); } }
		/// <summary>
		/// Period and lead-time changes reload the whole schedule, since SetScheduleFromWish sets
		/// both duration pickers.
		/// </summary>
		private void ChangedWishPeriod( Wish wish )
		{	if ( wish == mWish ) { SetScheduleFromWish(); } }
		private void ChangedWishLeadTime( Wish wish )
		{	if ( wish == mWish ) { SetScheduleFromWish(); } }
		private void ChangedWishIsStaged( Wish wish )
		{	if ( wish == mWish ) { SetIsStagedFromWish(); } }

		/// <summary>
		/// Set controls from wish values.
		/// </summary>
		private void SetNameFromWish()
		{
			nameBox.Rtf = null;
			nameBox.Text = mWish.Name;
			// Line breaks are removed for the one-line label, e.g. "Buy\r\nmilk" shows as
			// "Buymilk", while the name box keeps the original text.
			nameLabel.Text = Regex.Replace(mWish.Name, "\r|\n", "");
		}
		private void SetImportanceFromWish()
		{
			// Importance is stored as a fraction and shown in hundredths, e.g. 0.374 becomes 37;
			// results outside the bar's range are clamped to Minimum or Maximum (0 and 100)
			// instead of being assigned.
			int newValue = (int)Math.Round( 100 * mWish.WishImportance );

			// safe guards for min and max importance
			if( newValue > importanceBar.Maximum )
			{
				importanceBar.Value = importanceBar.Maximum;
			}
			else if( newValue < importanceBar.Minimum )
			{
				importanceBar.Value = importanceBar.Minimum;
			}
			else
			{
				importanceBar.Value = newValue;
			}
		}
		private void SetPlaceFromWish()
		{
			// IsUpdating makes placePopup_SelectedIndexChanged return early, so loading the wish's
			// place queues no place change.
			placePopup.IsUpdating = true;
			placePopup.Text = mWish.Place.Name;
			placePopup.IsUpdating = false;
			// The jump-to-place icon is disabled for Place.Anywhere.
			toPlaceIcon.Enabled = (mWish.Place != Place.Anywhere);
		}
		private void SetNotesFromWish()
		{
			// rid existing rich text format
			notebox.Rtf = null;
			notebox.Text = Wish.Notes;
		}
		private void SetParentFromWish()
		{
			Wish parent = mWish.Parent;
			if ( parent == null )
			{
				parentLabel.Text = StrUtils.Localized("Your life as a whole", "");
			}
			else
			{
				parentLabel.Text = Regex.Replace(parent.Name, "\r|\n", "");
			}
			toParentIcon.Enabled = mWish.Parent != null;
		}
		private void SetEffortFromWish()
		{
			// Effort maps to the bar's 0 to 200 range in hundredths, e.g. 1.0 becomes 100; unlike
			// importance there is no clamping, so the wish's effort must stay between 0 and 2.
			effortBar.Value = (int)Math.Round( 100 * mWish.Effort );
		}
		private void SetScheduleFromWish()
		{
			// Selecting by value runs happensList_SelectedValueChanged, which shows the controls
			// for this type; lead time is loaded for every type, the other fields only for the
			// active one, so hidden controls keep their earlier values.
			happensList.SelectedValue = mWish.WishScheduleType;
			leadDuration.Duration = mWish.WishLeadTime;
			switch ( mWish.WishScheduleType )
			{
			case Wish.ScheduleType.Routinely:
				everyDuration.Duration = mWish.WishPeriod;
				break;
			case Wish.ScheduleType.ByDueDate:
				datePicker.Value = mWish.WishScheduledTime.Date;
				timePicker.Value = mWish.WishScheduledTime;
				break;
			case Wish.ScheduleType.ByCalendar:
				nextPopup.Wish = mWish;
				// The open button and the event link are enabled exactly when nextPopup is, after
				// it has been given the wish.
				calendarOpenBtn.Enabled = appointmentLink.Enabled = nextPopup.Enabled;
				break;
			}
		}
		private void SetIsStagedFromWish()
		{
			subtasksCheck.Checked = mWish.WishIsStaged;
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TaskDetails));
			this.nameBox = new System.Windows.Forms.RichTextBox();
			this.detailsTabs = new System.Windows.Forms.TabControl();
			this.generalTab = new System.Windows.Forms.TabPage();
			this.isLabel = new System.Windows.Forms.Label();
			this.valueLabel = new System.Windows.Forms.Label();
			this.toPlaceIcon = new System.Windows.Forms.Label();
			this.placePopup = new Life_Balance.Controls.PlacePopup();
			this.toParentIcon = new System.Windows.Forms.Label();
			this.parentLabel = new System.Windows.Forms.Label();
			this.nameLabel = new System.Windows.Forms.Label();
			this.toLabel = new System.Windows.Forms.Label();
			this.ofLabel = new System.Windows.Forms.Label();
			this.importanceLabel = new System.Windows.Forms.Label();
			this.importanceBar = new System.Windows.Forms.TrackBar();
			this.placeLabel = new System.Windows.Forms.Label();
			this.timeTab = new System.Windows.Forms.TabPage();
			this.datePicker = new System.Windows.Forms.DateTimePicker();
			this.timePicker = new System.Windows.Forms.DateTimePicker();
			this.calendarAddBtn = new System.Windows.Forms.Button();
			this.nextPopup = new Life_Balance.Controls.NextPopup();
			this.appointmentLink = new System.Windows.Forms.Label();
			this.calendarOpenBtn = new System.Windows.Forms.Button();
			this.everyDuration = new Life_Balance.Controls.DurationPicker();
			this.leadDuration = new Life_Balance.Controls.DurationPicker();
			this.dateLabel = new System.Windows.Forms.Label();
			this.nextLabel = new System.Windows.Forms.Label();
			this.leadLabel = new System.Windows.Forms.Label();
			this.everyLabel = new System.Windows.Forms.Label();
			this.happensList = new System.Windows.Forms.ComboBox();
			this.subtasksCheck = new System.Windows.Forms.CheckBox();
			this.happensLabel = new System.Windows.Forms.Label();
			this.calendarLabel = new System.Windows.Forms.Label();
			this.timeLabel = new System.Windows.Forms.Label();
			this.effortTab = new System.Windows.Forms.TabPage();
			this.effortValueLabel = new System.Windows.Forms.Label();
			this.effortLabel = new System.Windows.Forms.Label();
			this.effortBar = new System.Windows.Forms.TrackBar();
			this.noteTab = new System.Windows.Forms.TabPage();
			this.notebox = new System.Windows.Forms.RichTextBox();
			this.taskLabel = new System.Windows.Forms.Label();
			this.taskProxy = new System.Windows.Forms.Label();
			this.toolTips = new System.Windows.Forms.ToolTip(this.components);
			this.detailsTabs.SuspendLayout();
			this.generalTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.importanceBar)).BeginInit();
			this.timeTab.SuspendLayout();
			this.effortTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.effortBar)).BeginInit();
			this.noteTab.SuspendLayout();
			this.SuspendLayout();
			// 
			// nameBox
			// 
			this.nameBox.AllowDrop = true;
			this.nameBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.nameBox.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.nameBox.Location = new System.Drawing.Point(72, 0);
			this.nameBox.Name = "nameBox";
			this.nameBox.Size = new System.Drawing.Size(336, 56);
			this.nameBox.TabIndex = 1;
			this.nameBox.Text = "";
			this.nameBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.nameBox_KeyDown);
			this.nameBox.DragOver += new System.Windows.Forms.DragEventHandler(this.nameBox_DragOver);
			this.nameBox.DragLeave += new System.EventHandler(this.nameBox_DragLeave);
			this.nameBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.nameBox_DragDrop);
			this.nameBox.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.notebox_LinkClicked);
			this.nameBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.nameBox_DragEnter);
			// 
			// detailsTabs
			// 
			this.detailsTabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.detailsTabs.Controls.Add(this.generalTab);
			this.detailsTabs.Controls.Add(this.timeTab);
			this.detailsTabs.Controls.Add(this.effortTab);
			this.detailsTabs.Controls.Add(this.noteTab);
			this.detailsTabs.Location = new System.Drawing.Point(0, 64);
			this.detailsTabs.Name = "detailsTabs";
			this.detailsTabs.SelectedIndex = 0;
			this.detailsTabs.Size = new System.Drawing.Size(408, 248);
			this.detailsTabs.TabIndex = 3;
			this.detailsTabs.SelectedIndexChanged += new System.EventHandler(this.detailsTabs_SelectedIndexChanged);
			// 
			// generalTab
			// 
			this.generalTab.Controls.Add(this.isLabel);
			this.generalTab.Controls.Add(this.valueLabel);
			this.generalTab.Controls.Add(this.toPlaceIcon);
			this.generalTab.Controls.Add(this.placePopup);
			this.generalTab.Controls.Add(this.toParentIcon);
			this.generalTab.Controls.Add(this.parentLabel);
			this.generalTab.Controls.Add(this.nameLabel);
			this.generalTab.Controls.Add(this.toLabel);
			this.generalTab.Controls.Add(this.ofLabel);
			this.generalTab.Controls.Add(this.importanceLabel);
			this.generalTab.Controls.Add(this.importanceBar);
			this.generalTab.Controls.Add(this.placeLabel);
			this.generalTab.Location = new System.Drawing.Point(4, 22);
			this.generalTab.Name = "generalTab";
			this.generalTab.Size = new System.Drawing.Size(400, 222);
			this.generalTab.TabIndex = 0;
			this.generalTab.Text = "General";
			// 
			// isLabel
			// 
			this.isLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.isLabel.Location = new System.Drawing.Point(24, 88);
			this.isLabel.Name = "isLabel";
			this.isLabel.Size = new System.Drawing.Size(24, 16);
			this.isLabel.TabIndex = 8;
			this.isLabel.Text = "is:";
			// 
			// valueLabel
			// 
			this.valueLabel.BackColor = System.Drawing.SystemColors.Control;
			this.valueLabel.Location = new System.Drawing.Point(102, 88);
			this.valueLabel.Name = "valueLabel";
			this.valueLabel.Size = new System.Drawing.Size(100, 16);
			this.valueLabel.TabIndex = 13;
			this.valueLabel.Text = "somewhat";
			this.valueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// toPlaceIcon
			// 
			this.toPlaceIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.toPlaceIcon.Cursor = System.Windows.Forms.Cursors.Hand;
			this.toPlaceIcon.Image = ((System.Drawing.Image)(resources.GetObject("toPlaceIcon.Image")));
			this.toPlaceIcon.Location = new System.Drawing.Point(360, 144);
			this.toPlaceIcon.Name = "toPlaceIcon";
			this.toPlaceIcon.Size = new System.Drawing.Size(30, 16);
			this.toPlaceIcon.TabIndex = 16;
			this.toPlaceIcon.Click += new System.EventHandler(this.toPlaceIcon_Click);
			// 
			// placePopup
			// 
			this.placePopup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.placePopup.Context = null;
			this.placePopup.IsUpdating = false;
			this.placePopup.Location = new System.Drawing.Point(24, 152);
			this.placePopup.Name = "placePopup";
			this.placePopup.ShowAllPlaces = false;
			this.placePopup.Size = new System.Drawing.Size(320, 21);
			this.placePopup.TabIndex = 3;
			this.placePopup.KeyDown += new System.Windows.Forms.KeyEventHandler(this.placePopup_KeyDown);
			this.placePopup.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.placePopup_KeyPress);
			this.placePopup.SelectedIndexChanged += new System.EventHandler(this.placePopup_SelectedIndexChanged);
			// 
			// toParentIcon
			// 
			this.toParentIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.toParentIcon.Cursor = System.Windows.Forms.Cursors.Hand;
			this.toParentIcon.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.toParentIcon.Image = ((System.Drawing.Image)(resources.GetObject("toParentIcon.Image")));
			this.toParentIcon.Location = new System.Drawing.Point(360, 64);
			this.toParentIcon.Name = "toParentIcon";
			this.toParentIcon.Size = new System.Drawing.Size(30, 14);
			this.toParentIcon.TabIndex = 11;
			this.toParentIcon.Click += new System.EventHandler(this.toParentIcon_Click);
			// 
			// parentLabel
			// 
			this.parentLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.parentLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.parentLabel.Location = new System.Drawing.Point(48, 64);
			this.parentLabel.Name = "parentLabel";
			this.parentLabel.Size = new System.Drawing.Size(296, 20);
			this.parentLabel.TabIndex = 10;
			this.parentLabel.UseMnemonic = false;
			// 
			// nameLabel
			// 
			this.nameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.nameLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.nameLabel.Location = new System.Drawing.Point(48, 32);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(336, 20);
			this.nameLabel.TabIndex = 9;
			this.nameLabel.UseMnemonic = false;
			// 
			// toLabel
			// 
			this.toLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.toLabel.Location = new System.Drawing.Point(24, 64);
			this.toLabel.Name = "toLabel";
			this.toLabel.Size = new System.Drawing.Size(24, 16);
			this.toLabel.TabIndex = 7;
			this.toLabel.Text = "to:";
			// 
			// ofLabel
			// 
			this.ofLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.ofLabel.Location = new System.Drawing.Point(24, 32);
			this.ofLabel.Name = "ofLabel";
			this.ofLabel.Size = new System.Drawing.Size(24, 16);
			this.ofLabel.TabIndex = 6;
			this.ofLabel.Text = "of:";
			// 
			// importanceLabel
			// 
			this.importanceLabel.BackColor = System.Drawing.Color.Transparent;
			this.importanceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.importanceLabel.Location = new System.Drawing.Point(8, 8);
			this.importanceLabel.Name = "importanceLabel";
			this.importanceLabel.Size = new System.Drawing.Size(96, 16);
			this.importanceLabel.TabIndex = 0;
			this.importanceLabel.Text = "&Importance";
			// 
			// importanceBar
			// 
			this.importanceBar.LargeChange = 10;
			this.importanceBar.Location = new System.Drawing.Point(48, 96);
			this.importanceBar.Maximum = 100;
			this.importanceBar.Name = "importanceBar";
			this.importanceBar.Size = new System.Drawing.Size(208, 42);
			this.importanceBar.TabIndex = 1;
			this.importanceBar.TickFrequency = 0;
			this.importanceBar.TickStyle = System.Windows.Forms.TickStyle.Both;
			this.importanceBar.Value = 50;
			this.importanceBar.KeyUp += new System.Windows.Forms.KeyEventHandler(this.importanceBar_KeyUp);
			this.importanceBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.importanceBar_MouseUp);
			this.importanceBar.ValueChanged += new System.EventHandler(this.importanceBar_ValueChanged);
			// 
			// placeLabel
			// 
			this.placeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.placeLabel.Location = new System.Drawing.Point(8, 128);
			this.placeLabel.Name = "placeLabel";
			this.placeLabel.Size = new System.Drawing.Size(56, 16);
			this.placeLabel.TabIndex = 2;
			this.placeLabel.Text = "&Place:";
			// 
			// timeTab
			// 
			this.timeTab.Controls.Add(this.datePicker);
			this.timeTab.Controls.Add(this.timePicker);
			this.timeTab.Controls.Add(this.calendarAddBtn);
			this.timeTab.Controls.Add(this.nextPopup);
			this.timeTab.Controls.Add(this.appointmentLink);
			this.timeTab.Controls.Add(this.calendarOpenBtn);
			this.timeTab.Controls.Add(this.everyDuration);
			this.timeTab.Controls.Add(this.leadDuration);
			this.timeTab.Controls.Add(this.dateLabel);
			this.timeTab.Controls.Add(this.nextLabel);
			this.timeTab.Controls.Add(this.leadLabel);
			this.timeTab.Controls.Add(this.everyLabel);
			this.timeTab.Controls.Add(this.happensList);
			this.timeTab.Controls.Add(this.subtasksCheck);
			this.timeTab.Controls.Add(this.happensLabel);
			this.timeTab.Controls.Add(this.calendarLabel);
			this.timeTab.Controls.Add(this.timeLabel);
			this.timeTab.Location = new System.Drawing.Point(4, 22);
			this.timeTab.Name = "timeTab";
			this.timeTab.Size = new System.Drawing.Size(400, 222);
			this.timeTab.TabIndex = 1;
			this.timeTab.Text = "Time";
			// 
			// datePicker
			// 
			this.datePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.datePicker.Location = new System.Drawing.Point(96, 48);
			this.datePicker.MaxDate = new System.DateTime(5683, 12, 31, 0, 0, 0, 0);
			this.datePicker.Name = "datePicker";
			this.datePicker.Size = new System.Drawing.Size(88, 20);
			this.datePicker.TabIndex = 3;
			this.datePicker.ValueChanged += new System.EventHandler(this.datePicker_ValueChanged);
			// 
			// timePicker
			// 
			this.timePicker.CustomFormat = "h:mm tt";
			this.timePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.timePicker.Location = new System.Drawing.Point(96, 80);
			this.timePicker.Name = "timePicker";
			this.timePicker.ShowUpDown = true;
			this.timePicker.Size = new System.Drawing.Size(88, 20);
			this.timePicker.TabIndex = 7;
			this.timePicker.ValueChanged += new System.EventHandler(this.timePicker_ValueChanged);
			// 
			// calendarAddBtn
			// 
			this.calendarAddBtn.Location = new System.Drawing.Point(96, 80);
			this.calendarAddBtn.Name = "calendarAddBtn";
			this.calendarAddBtn.Size = new System.Drawing.Size(40, 22);
			this.calendarAddBtn.TabIndex = 10;
			this.calendarAddBtn.Text = "&Add";
			this.calendarAddBtn.Click += new System.EventHandler(this.calendarAddBtn_Click);
			// 
			// nextPopup
			// 
			this.nextPopup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.nextPopup.Location = new System.Drawing.Point(96, 48);
			this.nextPopup.MaxDropDownItems = 11;
			this.nextPopup.Name = "nextPopup";
			this.nextPopup.Size = new System.Drawing.Size(121, 21);
			this.nextPopup.TabIndex = 5;
			this.nextPopup.Wish = null;
			// 
			// appointmentLink
			// 
			this.appointmentLink.Cursor = System.Windows.Forms.Cursors.Hand;
			this.appointmentLink.Image = ((System.Drawing.Image)(resources.GetObject("appointmentLink.Image")));
			this.appointmentLink.Location = new System.Drawing.Point(208, 83);
			this.appointmentLink.Name = "appointmentLink";
			this.appointmentLink.Size = new System.Drawing.Size(32, 16);
			this.appointmentLink.TabIndex = 11;
			this.appointmentLink.Click += new System.EventHandler(this.appointmentLink_Click);
			// 
			// calendarOpenBtn
			// 
			this.calendarOpenBtn.Enabled = false;
			this.calendarOpenBtn.Location = new System.Drawing.Point(144, 80);
			this.calendarOpenBtn.Name = "calendarOpenBtn";
			this.calendarOpenBtn.Size = new System.Drawing.Size(48, 22);
			this.calendarOpenBtn.TabIndex = 11;
			this.calendarOpenBtn.Text = "&Open";
			this.calendarOpenBtn.Click += new System.EventHandler(this.calendarOpenBtn_Click);
			// 
			// everyDuration
			// 
			this.everyDuration.Duration = System.TimeSpan.Parse("00:00:00");
			this.everyDuration.Location = new System.Drawing.Point(96, 80);
			this.everyDuration.Name = "everyDuration";
			this.everyDuration.Size = new System.Drawing.Size(121, 24);
			this.everyDuration.TabIndex = 9;
			this.everyDuration.DurationChanged += new Life_Balance.Controls.DurationPicker.ChangedDurationHandler(this.everyDuration_DurationChanged);
			// 
			// leadDuration
			// 
			this.leadDuration.Duration = System.TimeSpan.Parse("00:00:00");
			this.leadDuration.Location = new System.Drawing.Point(96, 112);
			this.leadDuration.Name = "leadDuration";
			this.leadDuration.Size = new System.Drawing.Size(121, 24);
			this.leadDuration.TabIndex = 13;
			this.leadDuration.DurationChanged += new Life_Balance.Controls.DurationPicker.ChangedDurationHandler(this.leadDuration_DurationChanged);
			// 
			// dateLabel
			// 
			this.dateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.dateLabel.Location = new System.Drawing.Point(8, 48);
			this.dateLabel.Name = "dateLabel";
			this.dateLabel.Size = new System.Drawing.Size(40, 16);
			this.dateLabel.TabIndex = 2;
			this.dateLabel.Text = "&Date:";
			// 
			// nextLabel
			// 
			this.nextLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.nextLabel.Location = new System.Drawing.Point(8, 48);
			this.nextLabel.Name = "nextLabel";
			this.nextLabel.Size = new System.Drawing.Size(40, 16);
			this.nextLabel.TabIndex = 4;
			this.nextLabel.Text = "&Next:";
			// 
			// leadLabel
			// 
			this.leadLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.leadLabel.Location = new System.Drawing.Point(8, 112);
			this.leadLabel.Name = "leadLabel";
			this.leadLabel.Size = new System.Drawing.Size(80, 16);
			this.leadLabel.TabIndex = 12;
			this.leadLabel.Text = "&Lead time:";
			// 
			// everyLabel
			// 
			this.everyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.everyLabel.Location = new System.Drawing.Point(8, 80);
			this.everyLabel.Name = "everyLabel";
			this.everyLabel.Size = new System.Drawing.Size(48, 16);
			this.everyLabel.TabIndex = 8;
			this.everyLabel.Text = "&Every:";
			// 
			// happensList
			// 
			this.happensList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.happensList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.happensList.Location = new System.Drawing.Point(96, 16);
			this.happensList.Name = "happensList";
			this.happensList.Size = new System.Drawing.Size(121, 21);
			this.happensList.TabIndex = 1;
			this.happensList.SelectedValueChanged += new System.EventHandler(this.happensList_SelectedValueChanged);
			this.happensList.SelectedIndexChanged += new System.EventHandler(this.happensList_SelectedIndexChanged);
			// 
			// subtasksCheck
			// 
			this.subtasksCheck.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.subtasksCheck.Location = new System.Drawing.Point(8, 136);
			this.subtasksCheck.Name = "subtasksCheck";
			this.subtasksCheck.Size = new System.Drawing.Size(280, 24);
			this.subtasksCheck.TabIndex = 14;
			this.subtasksCheck.Text = "&Complete subtasks in order";
			this.subtasksCheck.CheckedChanged += new System.EventHandler(this.subtasksCheck_CheckedChanged);
			// 
			// happensLabel
			// 
			this.happensLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.happensLabel.Location = new System.Drawing.Point(8, 16);
			this.happensLabel.Name = "happensLabel";
			this.happensLabel.Size = new System.Drawing.Size(72, 15);
			this.happensLabel.TabIndex = 0;
			this.happensLabel.Text = "&Happens:";
			// 
			// calendarLabel
			// 
			this.calendarLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.calendarLabel.Location = new System.Drawing.Point(8, 80);
			this.calendarLabel.Name = "calendarLabel";
			this.calendarLabel.Size = new System.Drawing.Size(80, 16);
			this.calendarLabel.TabIndex = 12;
			this.calendarLabel.Text = "Calendar:";
			// 
			// timeLabel
			// 
			this.timeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.timeLabel.Location = new System.Drawing.Point(8, 80);
			this.timeLabel.Name = "timeLabel";
			this.timeLabel.Size = new System.Drawing.Size(56, 16);
			this.timeLabel.TabIndex = 6;
			this.timeLabel.Text = "&Time:";
			// 
			// effortTab
			// 
			this.effortTab.Controls.Add(this.effortValueLabel);
			this.effortTab.Controls.Add(this.effortLabel);
			this.effortTab.Controls.Add(this.effortBar);
			this.effortTab.Location = new System.Drawing.Point(4, 22);
			this.effortTab.Name = "effortTab";
			this.effortTab.Size = new System.Drawing.Size(400, 222);
			this.effortTab.TabIndex = 2;
			this.effortTab.Text = "Effort";
			// 
			// effortValueLabel
			// 
			this.effortValueLabel.Location = new System.Drawing.Point(88, 40);
			this.effortValueLabel.Name = "effortValueLabel";
			this.effortValueLabel.Size = new System.Drawing.Size(104, 16);
			this.effortValueLabel.TabIndex = 9;
			this.effortValueLabel.Text = "average";
			this.effortValueLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// effortLabel
			// 
			this.effortLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.effortLabel.Location = new System.Drawing.Point(8, 8);
			this.effortLabel.Name = "effortLabel";
			this.effortLabel.Size = new System.Drawing.Size(240, 15);
			this.effortLabel.TabIndex = 0;
			this.effortLabel.Text = "&Effort required to complete this task:";
			// 
			// effortBar
			// 
			this.effortBar.LargeChange = 10;
			this.effortBar.Location = new System.Drawing.Point(32, 48);
			this.effortBar.Maximum = 200;
			this.effortBar.Name = "effortBar";
			this.effortBar.Size = new System.Drawing.Size(216, 42);
			this.effortBar.TabIndex = 1;
			this.effortBar.TickFrequency = 0;
			this.effortBar.TickStyle = System.Windows.Forms.TickStyle.Both;
			this.effortBar.Value = 100;
			this.effortBar.KeyUp += new System.Windows.Forms.KeyEventHandler(this.effortBar_KeyUp);
			this.effortBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.effortBar_MouseUp);
			this.effortBar.ValueChanged += new System.EventHandler(this.effortBar_ValueChanged);
			// 
			// noteTab
			// 
			this.noteTab.Controls.Add(this.notebox);
			this.noteTab.Location = new System.Drawing.Point(4, 22);
			this.noteTab.Name = "noteTab";
			this.noteTab.Size = new System.Drawing.Size(400, 222);
			this.noteTab.TabIndex = 3;
			this.noteTab.Text = "Note";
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
			this.notebox.Size = new System.Drawing.Size(384, 208);
			this.notebox.TabIndex = 0;
			this.notebox.Text = "";
			this.notebox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.notebox_KeyDown);
			this.notebox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.notebox_KeyPress);
			this.notebox.DragDrop += new System.Windows.Forms.DragEventHandler(this.notebox_DragDrop);
			this.notebox.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.notebox_LinkClicked);
			this.notebox.DragEnter += new System.Windows.Forms.DragEventHandler(this.notebox_DragEnter);
			// 
			// taskLabel
			// 
			this.taskLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.taskLabel.Location = new System.Drawing.Point(24, 0);
			this.taskLabel.Name = "taskLabel";
			this.taskLabel.Size = new System.Drawing.Size(48, 16);
			this.taskLabel.TabIndex = 0;
			this.taskLabel.Text = "Tas&k:";
			// 
			// taskProxy
			// 
			this.taskProxy.Image = ((System.Drawing.Image)(resources.GetObject("taskProxy.Image")));
			this.taskProxy.Location = new System.Drawing.Point(0, 0);
			this.taskProxy.Name = "taskProxy";
			this.taskProxy.Size = new System.Drawing.Size(16, 23);
			this.taskProxy.TabIndex = 12;
			this.taskProxy.MouseEnter += new System.EventHandler(this.taskProxy_MouseEnter);
			this.taskProxy.MouseUp += new System.Windows.Forms.MouseEventHandler(this.taskProxy_MouseUp);
			this.taskProxy.MouseMove += new System.Windows.Forms.MouseEventHandler(this.taskProxy_MouseMove);
			this.taskProxy.MouseLeave += new System.EventHandler(this.taskProxy_MouseLeave);
			// 
			// TaskDetails
			// 
			this.Controls.Add(this.taskProxy);
			this.Controls.Add(this.taskLabel);
			this.Controls.Add(this.nameBox);
			this.Controls.Add(this.detailsTabs);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.Name = "TaskDetails";
			this.Size = new System.Drawing.Size(408, 312);
			this.Load += new System.EventHandler(this.TaskDetails_Load);
			this.detailsTabs.ResumeLayout(false);
			this.generalTab.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.importanceBar)).EndInit();
			this.timeTab.ResumeLayout(false);
			this.effortTab.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.effortBar)).EndInit();
			this.noteTab.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		
		/// <summary>
		/// Maps the slider value to a label. With the range 0 to 100 and five labels, 0 gives 0 and
		/// 100 gives 4; otherwise value*3/100+1 with integer division, so 1 gives 1, 50 gives 2
		/// ("somewhat") and 99 gives 3.
		/// </summary>
		private void importanceBar_ValueChanged(object sender, System.EventArgs e)
		{
			// compute the index of the label to use
			int value = importanceBar.Value;
			int min = importanceBar.Minimum;
			int max = importanceBar.Maximum;
			int count = mImportanceLabels.Length;
			int index = 0;
			if( value == min )
			{
				index = 0;
			}
			else if( value == max )
			{
				index = count - 1;
			}
			else
			{
				index = ( value - min ) * ( count - 2 ) / ( max - min ) + 1 ;
			}
            valueLabel.Text = mImportanceLabels[ index ];
		}

		/// <summary>
		/// Only a left-button release commits; the ValueChanged handler has already updated the
		/// label during the drag.
		/// </summary>
		private void importanceBar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if( e.Button == MouseButtons.Left )
			{
				SetImportanceFromControl();
			} 
		}

		private void importanceBar_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			foreach( Keys key in kSliderKeys )
			{
				if( e.KeyCode == key ) 
				{
					SetImportanceFromControl();
					break;
				}
			}
		}

		/// <summary>
		/// Commits the slider to the wish. If the queue's pending action is already an importance
		/// change, Update may absorb the new value so a run of slider moves stays one undo step;
		/// when Update returns false, or the pending action is another type and the cast throws
		/// InvalidCastException, a new action is performed.
		/// </summary>
		private void SetImportanceFromControl()
		{
			double newValue = (double)importanceBar.Value / 100;
			// Comparing against the rounded stored value keeps a release at the same position from
			// creating an undo entry.
			if( importanceBar.Value != (int)Math.Round( 100 * mWish.WishImportance ) )
			{
				try
				{
					// handle successive changes that can be continually updated with one undo action
					SetWishImportanceAction action = (SetWishImportanceAction)mContext.ActionQueue.PendingAction;
					if ( action.Update( mWish, newValue ) ) { return; }
				}
				catch( InvalidCastException )
				{}
				mContext.Perform( StrUtils.Localized("Change Importance Slider", ""), new SetWishImportanceAction( mWish, newValue ) );
			}
		}

		/*
		 * Set the Wish from the component.
		 */
		private void happensList_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// no selection === no op
			if ( happensList.SelectedValue == null ) { return; }

			// no need to forcibly perform layout (or generate exceptions)
			SuspendLayout();

			// set all control visibilities to false to suppress redrawing
			dateLabel.Visible = false;
			// Every schedule-specific control is hidden first, so only the set for the new type
			// ends up shown; several share positions on the Time tab (date and next at y 48;
			// every, time, calendar and add at y 80).
			datePicker.Visible = false;
			nextLabel.Visible = false;
			nextPopup.Visible = false;
			everyLabel.Visible = false;
			everyDuration.Visible = false;
			timeLabel.Visible = false;
			timePicker.Visible = false;
			calendarLabel.Visible = false;
			calendarAddBtn.Visible = false;
			calendarOpenBtn.Visible = false;
			appointmentLink.Visible = false;
			
			// always make the lead controls visible
			leadLabel.Visible = true;
			leadDuration.Visible = true;

			// show schedule-type-specific controls
			Wish.ScheduleType newSchedule = (Wish.ScheduleType)happensList.SelectedValue;
			switch( newSchedule )
			{
				case Wish.ScheduleType.Routinely:
					everyLabel.Visible = true;
					everyDuration.Visible = true;
					break;
				case Wish.ScheduleType.ByDueDate:
					dateLabel.Visible = true;
					datePicker.Visible = true;
					timeLabel.Visible = true;
					timePicker.Visible = true;
					break;
				case Wish.ScheduleType.ByCalendar:
					nextLabel.Visible = true;
					nextPopup.Visible = true;
					calendarLabel.Visible = true;
					calendarAddBtn.Visible = true;
					calendarOpenBtn.Visible = true;
					appointmentLink.Visible = true;
					break;
				// Once, and any value not listed, hides the lead-time controls as well.
				case Wish.ScheduleType.Once:
				default:
					leadLabel.Visible = false;
					leadDuration.Visible = false;
					break;
			}
				
			// change the wish and context state
			if ( mWish != null && newSchedule != mWish.WishScheduleType )
			{
				// Only a user choice that differs from the wish queues an action; when
				// SetScheduleFromWish sets the value, the types already match.
				mContext.Perform( StrUtils.Localized("Change Schedule Type", ""), new SetWishScheduleTypeAction( mWish, newSchedule ) );
			}
				
			ResumeLayout();
		}

		/// <summary>
		/// Both selection events run the same handler; the second run repeats the visibility work
		/// and queues again only if the wish's type still differs.
		/// </summary>
		private void happensList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			happensList_SelectedValueChanged( sender, e );
		}

		/// <summary>
		/// Helper methods for various controls.
		/// </summary>
		private void nameBox_GotFocus( object sender, EventArgs e )
		{
			LBForm owner = (LBForm)TopLevelControl;
			owner.TextGainedFocus( nameBox );
		}
		private void nameBox_LostFocus( object sender, EventArgs e )
		{
			LBForm owner = (LBForm)TopLevelControl;
			owner.TextLostFocus( nameBox );
			// Leaving the name box closes the queue's pending action.
			owner.Context.ActionQueue.FinishPendingAction();
		}
		private void placePopup_GotFocus( object sender, EventArgs e )
		{
			LBForm owner = (LBForm)TopLevelControl;
			owner.ComboGainedFocus( placePopup );
		}
		private void placePopup_LostFocus( object sender, EventArgs e )
		{
			LBForm owner = (LBForm)TopLevelControl;
			owner.ComboLostFocus( placePopup );
			// FinishAction sets mExpectingLossOfFocus while it shows its message box, so that
			// focus change does not close the pending action.
			if ( !mExpectingLossOfFocus ) { owner.Context.ActionQueue.FinishPendingAction(); }
		}
		
		/// <summary>
		/// Just monitor keypressed, do nothing.
		/// </summary>
		private void nameBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		}

		/// <summary>
		/// KeyDown starts an action if the key was not recognized.
		/// </summary>
		private void HandleKeyDown(KeyEventArgs e, bool returnFinishes)
		{
			// ctrl+tab only works on the place popup, which isn't supposed to keep focus after tab focus switches
			if ( placePopup.Focused && e.Control && e.KeyCode == Keys.Tab )
			{
				// Ctrl+Tab in the place combo moves from the General tab to Time, and
				// Ctrl+Shift+Tab wraps back to Note; the key then returns below because Control is
				// held.
				if ( e.Shift ) { detailsTabs.SelectedTab = noteTab; }
				else { detailsTabs.SelectedTab = timeTab; }
			}

			// ignore modifier keys
			if (e.Alt || e.Control ||
				e.KeyCode == Keys.ShiftKey ||
				e.KeyCode == Keys.Down ||
				e.KeyCode == Keys.Up ||
				e.KeyCode == Keys.Left ||
				e.KeyCode == Keys.Right )
				{ return; }
				
			// Reached only for keys without Alt or Ctrl other than Shift and the arrows.
			LBForm owner = (LBForm)TopLevelControl;
			
			// RETURN finishes the action
			if ( returnFinishes && e.KeyCode == Keys.Return )
			{
				// Return finishes only where returnFinishes is true (the place combo) and is
				// marked handled; in the name and note boxes it reaches StartTyping like any other
				// key.
				owner.Context.ActionQueue.FinishPendingAction();
				e.Handled = true;
			}
			// everything else begins a change action
			else
			{
				owner.StartTyping();
			}
		}
		private void placePopup_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			HandleKeyDown(e, true);
		}
		/// <summary>
		/// Only letters, digits, punctuation, separators such as space, and Backspace start typing;
		/// Return, Escape and other control characters do not.
		/// </summary>
		private void placePopup_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// the key must be a character and not a return or modifier
			if ( char.IsLetterOrDigit( e.KeyChar ) || char.IsPunctuation( e.KeyChar ) || char.IsSeparator( e.KeyChar ) || e.KeyChar == '\b' )
			{
				((LBForm)TopLevelControl).StartTyping();
			}
		}
		private void placePopup_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Ignores selection changes caused by SetPlaceFromWish and any made while no wish is
			// shown.
			if ( placePopup.IsUpdating || mWish == null ) { return; }

			// only generate an event sequence if we actually pick a new place
			Place place = (Place)placePopup.SelectedItem;
			// A real new place replaces the combo's pending typing action; choosing the current
			// place, or no item, removes it so nothing is recorded.
			if ( place != null && place != mWish.Place )
			{
				mContext.ActionQueue.ReplacePendingAction( StrUtils.Localized("Change Place", ""), 
					new SetWishPlaceAction( mWish, place ), new TypingActionFilter(placePopup) );
			}
			else
			{
				mContext.ActionQueue.RemovePendingAction( new TypingActionFilter(placePopup) );
			}
		}

		/// <summary>
		/// Same mapping as for importance over 0 to 200: 100 gives 100*3/200+1 = 2 ("average"), 150
		/// and 199 give 3, and only 200 gives "maximum".
		/// </summary>
		private void effortBar_ValueChanged(object sender, System.EventArgs e)
		{
			// compute the index of the label to use
			int value = effortBar.Value;
			int min = effortBar.Minimum;
			int max = effortBar.Maximum;
			int count = mEffortLabels.Length;
			int index = 0;
			if( value == min )
			{
				index = 0;
			}
			else if( value == max )
			{
				index = count - 1;
			}
			else
			{
				index = ( value - min ) * ( count - 2 ) / ( max - min ) + 1 ;
			}
			effortValueLabel.Text = mEffortLabels[ index ];
		}

		private void effortBar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if( e.Button == MouseButtons.Left )
			{
				SetEffortFromControl();
			} 
		}

		private void effortBar_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			foreach( Keys key in kSliderKeys )
			{
				if( e.KeyCode == key ) 
				{
					SetEffortFromControl();
					break;
				}
			}
		}

		/// <summary>
		/// Unlike importance there is no merging with a pending action, so each committing release
		/// is performed as its own action.
		/// </summary>
		private void SetEffortFromControl()
		{
			if( effortBar.Value != (int)Math.Round( 100 * mWish.Effort ) )
			{
				mContext.Perform( StrUtils.Localized("Change Effort Slider", ""), 
					new SetCreditIncrementAction( mWish, (double)effortBar.Value / 100 ) );
			}
		}

		private void notebox_GotFocus(object sender, System.EventArgs e)
		{
			LBForm owner = (LBForm)TopLevelControl;
			owner.TextGainedFocus( notebox );
		}

		private void notebox_LostFocus(object sender, System.EventArgs e)
		{
			LBForm owner = (LBForm)TopLevelControl;
			owner.TextLostFocus( notebox );
			mContext.ActionQueue.FinishPendingAction();
		}

		/// <summary>
		/// The note and name boxes pass false, so Return is entered as text and focus loss ends the
		/// edit here.
		/// </summary>
		private void notebox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			HandleKeyDown(e, false);
		}

		private void nameBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			HandleKeyDown(e, false);
		}

		private void calendarOpenBtn_Click(object sender, System.EventArgs e)
		{
			OpenAppointment();
		}

		/// <summary>
		/// Open the indicated appointment and show the next occurrence.
		/// </summary>
		private void OpenAppointment()
		{
			// Uses the context's selected wish. The next calendar occurrence after the wish's
			// last-done time is tried first, then the previous one; DateTime.MinValue from either
			// means none was found, and nothing is performed unless an appointment was also
			// returned.
			Wish selWish = mContext.SelectedWish;
			Appointment appointment = null;
			DateTime start = mContext.NextOccurrence( selWish, selWish.WishLastDone, ref appointment );
			if ( start == DateTime.MinValue )
			{
				start = mContext.PrevOccurrence( selWish, selWish.WishLastDone, ref appointment );
			}
			if ( start != DateTime.MinValue && appointment != null )
			{
				mContext.Perform( StrUtils.Localized("Open Event", ""), new SelectAppointmentAction( mContext, appointment, start ) );
			}
		}

		private void appointmentLink_Click(object sender, System.EventArgs e)
		{
			OpenAppointment();
		}

		private void subtasksCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			// Equal values mean the change came from SetIsStagedFromWish, so no action is queued.
			if( mWish.WishIsStaged != subtasksCheck.Checked )
			{
				mContext.Perform( StrUtils.Localized("Change Is Staged", ""), 
					new SetWishStagedAction( mWish, subtasksCheck.Checked ) );
			}
		}

		private void datePicker_ValueChanged(object sender, System.EventArgs e)
		{
			// Only the date part is compared, so setting the picker from the wish causes no
			// action.
			if( datePicker.Value.Date != mWish.WishScheduledTime.Date )
			{
				TimeChanged( StrUtils.Localized("Change Scheduled Date", "") );
			}
		}

		private void timePicker_ValueChanged(object sender, System.EventArgs e)
		{
			// Only the time of day is compared, for the same reason as the date picker.
			if( timePicker.Value.TimeOfDay != mWish.WishScheduledTime.TimeOfDay )
			{
				TimeChanged( StrUtils.Localized("Change Scheduled Time", "") );
			}
		}

		/// <summary>
		/// Update the time of the wish.
		/// </summary>
		private void TimeChanged( string actionName )
		{
			// Takes the date part from one picker and the time of day from the other, e.g. a
			// chosen day at midnight plus 14:30 gives that day at 14:30.
			DateTime newTime = datePicker.Value.Date + timePicker.Value.TimeOfDay;
			try
			{
				// A pending scheduled-time action may absorb the new value through Update so
				// repeated edits stay one undo step; if the pending action is another type, the
				// cast throws InvalidCastException and a new action is performed.
				RenreVo.Action action = mContext.ActionQueue.PendingAction;
				SetWishScheduledTimeAction timeAction = (SetWishScheduledTimeAction)action;
				if ( timeAction.Update( mWish, newTime ) ) { return; }
			}
			catch( InvalidCastException )
			{}
			mContext.Perform( actionName, new SetWishScheduledTimeAction( mWish, newTime ) );
		}
		
		private void everyDuration_DurationChanged(object sender, System.EventArgs e)
		{
			// The comparison keeps SetScheduleFromWish's assignment of the period from queuing an
			// action.
			if( everyDuration.Duration != mWish.WishPeriod )
			{
				mContext.Perform( StrUtils.Localized("Change Routinely Period", ""),
					new SetWishPeriodAction( mWish, everyDuration.Duration ) );
			}
		}

		private void leadDuration_DurationChanged(object sender, System.EventArgs e)
		{
			// Same guard for lead time, which SetScheduleFromWish loads for every schedule type.
			if( leadDuration.Duration != mWish.WishLeadTime )
			{
				mContext.Perform( StrUtils.Localized("Change Lead Time", ""),
					new SetWishLeadTimeAction( mWish, leadDuration.Duration ) );
			}
		}

		private void calendarAddBtn_Click(object sender, System.EventArgs e)
		{
			// The new event starts today at the context's default start time, e.g. a default of 9
			// hours gives today at 09:00.
			mContext.Perform( StrUtils.Localized("Create Event", ""),
				new CreateAppointmentAction( mContext, mWish, DateTime.Now.Date + mContext.DefaultAppointmentStartTime, false ) );
		}

		/// <summary>
		/// The icon is disabled when the wish has no parent, and disabled labels raise no Click, so
		/// a click normally carries a parent.
		/// </summary>
		private void toParentIcon_Click(object sender, System.EventArgs e)
		{
			((LBForm)TopLevelControl).SelectWish( mWish.Parent );
		}

		private void toPlaceIcon_Click(object sender, System.EventArgs e)
		{
			mContext.Perform( StrUtils.Localized("Select Place", "Select Place"),
				new SelectPlaceAction( mContext, mWish.Place ) );
		}

		/// <summary>
		/// Focus tab control on the note tab page.
		/// </summary>
		private void detailsTabs_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Any tab switch, not only to the note tab, sets the form's IsModified flag.
			if ( detailsTabs.SelectedTab == noteTab ) { notebox.Focus(); }
			((LBForm)TopLevelControl).IsModified = true;
		}

		private void notebox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		}
		private void taskProxy_MouseEnter(object sender, EventArgs e)
		{
			// Sets the cursor of the whole pane; the proxy icon inherits it because it sets no
			// cursor of its own.
			Cursor = Cursors.Cross;
		}

		private void taskProxy_MouseLeave(object sender, EventArgs e)
		{
			Cursor = Cursors.Default;
		}

		private void nameBox_DragEnter(object sender, DragEventArgs e)
		{
			// Only plain text can be dropped on the name, and it is copied, never moved.
			if ( e.Data.GetDataPresent(DataFormats.Text) )
			{
				e.Effect = DragDropEffects.Copy;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void nameBox_DragDrop(object sender, DragEventArgs e)
		{
			if ( e.Data.GetDataPresent(DataFormats.Text) )
			{
				// The action is built before the text is inserted and performed afterwards, so it
				// is constructed from the box as it was before the drop.
				TypingAction action = new TypingAction(nameBox);
				nameBox.SelectedText = e.Data.GetData(DataFormats.Text).ToString();
				mContext.Perform( StrUtils.Localized("Drop", ""), action );
			}
		}

		private void taskProxy_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if( e.Button == MouseButtons.Left ) 
			{
				// e.X and e.Y are relative to the icon while Bounds is in the pane's coordinates;
				// they line up because the icon sits at (0,0). A drag starts only once the held
				// left button has left the icon.
				if ( !taskProxy.Bounds.Contains( e.X, e.Y ) )
				{
					taskProxy.Focus();
					((LBForm)TopLevelControl).LBOutline.StartDrag( mWish );
				}
			}
		}

		private void taskProxy_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A left-button release over the icon asks the form to reveal this wish in the
			// outline.
			if( e.Button == MouseButtons.Left ) 
			{
				((LBForm)TopLevelControl).MakeWishVisible( mWish );
			}
		}

		private void nameBox_DragLeave(object sender, EventArgs e)
		{

		}

		private void nameBox_DragOver(object sender, DragEventArgs e)
		{

		}

		private void notebox_DragDrop(object sender, DragEventArgs e)
		{
			Utils.DragDrop( e, notebox, mContext );
		}

		private void notebox_DragEnter(object sender, DragEventArgs e)
		{
			Utils.DragEnter( e );
		}

		private void notebox_LinkClicked(object sender, System.Windows.Forms.LinkClickedEventArgs e)
		{
			if(e.LinkText.Length > 0)
			{
				try
				{
					// "%20" is turned back into spaces before the link is launched; a
					// Win32Exception, raised when no program can open the link, is ignored.
					System.Diagnostics.Process.Start(e.LinkText.Replace("%20", " "));
				}
				catch ( System.ComponentModel.Win32Exception )
				{ }
			}
		}

		/// <summary>
		/// Exposes the tab index as a short; the four tabs give 0 to 3.
		/// </summary>
		public short SelectedIndex { get { return (short)detailsTabs.SelectedIndex; }
			set { detailsTabs.SelectedIndex = value; } }

		private void NoteIconClickedHandler(object sender, EventArgs e)
		{
			detailsTabs.SelectedTab = noteTab; 
		}
		
		private void DueDateClickedHandler(object sender, EventArgs e)
		{
			detailsTabs.SelectedTab = timeTab;
		}
		
		private void TaskDetails_Load(object sender, EventArgs e)
		{
			// Handlers are attached only if the pane is already inside a form at load time; the
			// cast requires that form to be an LBForm.
			if ( TopLevelControl != null )
			{
				((LBForm)TopLevelControl).NoteIconClicked += new LBForm.NoteIconClickedHandler(NoteIconClickedHandler);
				((LBForm)TopLevelControl).DueDateClicked += new LBForm.DueDateClickedHandler(DueDateClickedHandler);
			}
		}
	}
}
