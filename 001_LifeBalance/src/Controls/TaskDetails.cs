/*
 * Gives an editing panel for the one selected task: Wish-to-control methods copy the task's fields
 * into the controls, and event handlers turn user edits back into actions run through the
 * context's action queue. Context-level change events call the same Set...FromWish methods, so
 * undo, redo and edits made elsewhere show up here. Those events are filtered to the edited task.
 * Text and place edits stay pending while typing and are finished by FinishAction when focus
 * leaves or Return is pressed. Slider edits are committed only when the mouse or a slider key is
 * released, and each commit first checks for a real difference from the task, so refreshing a
 * control from the task never adds an action.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using RenreVo;

namespace Life_Balance.Controls
{
	/// <summary>
	/// User control to edit the details of a selected task.
	/// </summary>
	public class TaskDetails : System.Windows.Forms.UserControl, IFinishable
	{
		#region Form Elements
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
		private Life_Balance.PlacePopup placePopup;
		private System.Windows.Forms.Label toPlaceIcon;
		private System.Windows.Forms.Label happensLabel;
		private System.Windows.Forms.Label dateLabel;
		private System.Windows.Forms.CheckBox subtasksCheck;
		private System.Windows.Forms.ComboBox happensList;
		private System.Windows.Forms.Label effortLabel;
		private System.Windows.Forms.TrackBar effortBar;
		private System.Windows.Forms.Label effortValueLabel;
		private System.Windows.Forms.RichTextBox notebox;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label everyLabel;
		private System.Windows.Forms.Label leadLabel;
		private Life_Balance.Controls.DurationPicker leadDuration;
		private Life_Balance.Controls.DurationPicker everyDuration;
		private System.Windows.Forms.Label nextLabel;
		private System.Windows.Forms.Label calendarLabel;
		private System.Windows.Forms.Label timeLabel;
		private System.Windows.Forms.DateTimePicker datePicker;
		private System.Windows.Forms.DateTimePicker timePicker;
		private Life_Balance.NextPopup nextPopup;
		private System.Windows.Forms.Button calendarAddBtn;
		private System.Windows.Forms.Button calendarOpenBtn;
		private System.Windows.Forms.Label appointmentLink;
		private System.Windows.Forms.Label taskProxy;
		private System.Windows.Forms.ToolTip toolTips;
		#endregion

		/// <summary>
		/// Create a <see cref="TaskDetails"/> object.
		/// </summary>
		public TaskDetails()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// add finish action delegates, for undoing convenience
			nameBox.GotFocus += new EventHandler(nameBox_GotFocus);
			// Losing focus finishes the pending typing action for the name, place or notes, which
			// lets FinishAction turn it into one undoable step.
			nameBox.LostFocus += new EventHandler(nameBox_LostFocus);
			placePopup.GotFocus += new EventHandler(placePopup_GotFocus);
			placePopup.LostFocus += new EventHandler(placePopup_LostFocus);
			notebox.GotFocus += new EventHandler(notebox_GotFocus);
			notebox.LostFocus += new EventHandler(notebox_LostFocus);

			// bind happens-list to array of literals
			happensList.DisplayMember = "Label";
			// ValueMember and DisplayMember name the Happens properties, and they are set before
			// DataSource so the binding uses them as soon as items appear.
			happensList.ValueMember = "EnumValue";
			happensList.DataSource = mHappensList;
			
			// tooltips
			toolTips.SetToolTip(taskProxy, sTTtaskProxy);
			toolTips.SetToolTip(toParentIcon, sTTparentLink);
			toolTips.SetToolTip(toPlaceIcon, sTTplaceLink);
			toolTips.SetToolTip(appointmentLink, sTTeventLink);

			// customize time control
			timePicker.CustomFormat = Utils.ShortTimePattern;

			// size labels to a single line of text
			nameLabel.Height = this.Font.Height;
			parentLabel.Height = this.Font.Height;
		}

		#region Cleanup
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here; the controls themselves are disposed
			// by the base class.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region IFinishable implementation
		/// <summary>
		/// Finsh the action correpsonding to a control in this task details.
		/// </summary>
		/// <param name="queue"><see cref="ActionQueue"/> to finishing action on.</param>
		/// <param name="control"><see cref="Control"/> of finishing action.</param>
		/// <param name="filter"><see cref="ActionFilter"/> to identify control's action.</param>
		public void FinishAction(ActionQueue queue, Control control, ActionFilter filter)
		{
			// avoid recursion
			if (mFinishingAction)
				return;

			// Edits always apply to the context's selected task rather than mWish, and nothing is
			// done when no task is selected.
			Wish wish = mContext.SelectedWish;
			if (wish == null)
				return;

			// Stays true while this call runs, because a message box or a queue call can move
			// focus and cause a nested FinishAction that must return at once.
			mFinishingAction = true;
			if (control == nameBox)
			{
				queue.ReplacePendingAction(StrUtils.Localized("Change Task Name"), new SetWishNameAction(wish, nameBox.Text), filter);
			}
			else if (control == notebox)
			{
				queue.ReplacePendingAction(StrUtils.Localized("Change Task Notes"), new SetWishNotesAction(wish, notebox.Text), filter);
			}
			else if (control == placePopup)
			{
				Place place = null;

				// an empty place name is not allowed; undo and return focus to the control
				if (placePopup.Text == "")
				{
					// The message box takes focus from placePopup, so this flag stops
					// placePopup_LostFocus from finishing the pending action a second time while
					// the empty name is being rejected.
					mExpectingLossOfFocus = true;
					MessageBox.Show(StrUtils.Localized("You cannot create a place with an empty name."));
					mExpectingLossOfFocus = false;
					// Undoes the last action on the queue, then focus goes back so the user can
					// type a valid place name.
					mContext.ActionQueue.Undo();
					placePopup.Focus();
					mFinishingAction = false;
					// The flag must be cleared by hand here because this early return skips the
					// reset at the end of the method.
					return;
				}

				string text = placePopup.Text;
				// An exact, case-aware match against the popup's items decides between picking an
				// existing place and creating a new one.
				int index = placePopup.FindStringExact(text);
				if( -1 == index )
				{
					DialogResult result = MessageBox.Show(this.TopLevelControl,
						string.Format(StrUtils.Localized("CREATE_PLACE_MESSAGE", "message for creating new place in task details"), text),
						StrUtils.Localized("Create New Place"),
						MessageBoxButtons.OKCancel,
						MessageBoxIcon.Exclamation,
						MessageBoxDefaultButton.Button1
						);

					switch (result)
					{
					case DialogResult.OK:
						// After the new place is created, it is looked up by its exact name again
						// so the popup selects the newly added item.
						queue.Perform(StrUtils.Localized("Create Place"), new NewPlaceAction(mContext, text));
						placePopup.SelectedIndex = placePopup.FindStringExact(text);
						break;
					case DialogResult.Cancel:
						// On Cancel the pending place edit is dropped and the popup text goes back
						// to the task's current place.
						queue.RemovePendingAction(filter);
						SetPlaceFromWish();
						break;
					}
				}
				else
				{
					place = (Place) placePopup.Items[index];
					// Choosing the place the task already has, or a null item, adds no action and
					// just clears the pending one.
					if (place != null && place != wish.Place)
					{
						queue.ReplacePendingAction(StrUtils.Localized("Change Place"), new SetWishPlaceAction(wish, place), filter);
					}
					else
					{
						queue.RemovePendingAction(filter);
					}
				}
			}
			else if (control.Parent == everyDuration)
			{
				queue.ReplacePendingAction(StrUtils.Localized("Change Routinely Period"), new SetWishPeriodAction(wish, everyDuration.Duration), filter);
			}
			else if (control.Parent == leadDuration)
			{
				queue.ReplacePendingAction(StrUtils.Localized("Change Lead Time"), new SetWishLeadTimeAction(wish, leadDuration.Duration), filter);
			}
			mFinishingAction = false;
		}
		#endregion
		#region Properties
		/// <summary>
		/// Get or set the <see cref="Context"/> this control works within.
		/// </summary>
		public Context Context
		{
			get
			{
				return mContext;
			}
			set
			{
				// Context can be set to null, and nothing is wired up then; otherwise both popups
				// share the context, and every change event from it is routed to the handlers
				// below.
				mContext = value;
				if (mContext != null)
				{
					placePopup.Context = mContext;
					nextPopup.Context = mContext;

					// set callback delegates
					mContext.OnChangedWishName += new ChangedWishNameHandler(ChangedWishName);
					mContext.OnChangedWishPlace += new ChangedWishPlaceHandler(ChangedWishPlace);
					mContext.OnChangedWishNotes += new ChangedWishNotesHandler(ChangedWishNotes);
					mContext.OnChangedWishImportance += new ChangedWishImportanceHandler(ChangedWishImportance);
					mContext.OnChangedWishEffort += new ChangedWishEffortHandler(ChangedWishEffort);
					mContext.OnMovedWishSection += new MovedWishSectionHandler(MovedWishSection);
					mContext.OnChangedWishSchedule += new ChangedWishScheduleHandler(ChangedWishSchedule);
					mContext.OnChangedWishPeriod += new ChangedWishPeriodHandler(ChangedWishPeriod);
					mContext.OnChangedWishLeadTime += new ChangedWishLeadTimeHandler(ChangedWishLeadTime);
					mContext.OnChangedWishIsStaged += new ChangedWishIsStagedHandler(ChangedWishIsStaged);
				}
			}
		}

		/// <summary>
		/// Get or set the <see cref="Wish"/> this control edits.
		/// </summary>
		public Wish Wish
		{
			get
			{
				return mWish;
			}

			set
			{
				mWish = value;
				// Until the control is placed on a form, the task is only stored and no controls
				// are refreshed, since the form is needed to decide visibility.
				if (this.TopLevelControl == null)
					return;

				if (mWish == null)
				{
					// When no task is selected the panel is hidden, unless the form is in the
					// middle of selecting a task, which keeps the panel from flickering off and
					// on.
					if (!((LBForm)this.TopLevelControl).IsSelectingWish)
					{
						this.Visible = false;
					}
				}
				else
				{
					// Layout is suspended while every control is refreshed, so the many visibility
					// and value changes cause one layout pass.
					this.SuspendLayout();
					SetNameFromWish();
					SetImportanceFromWish();
					SetPlaceFromWish();
					SetNotesFromWish();
					SetParentFromWish();
					SetEffortFromWish();
					SetScheduleFromWish();
					SetIsStagedFromWish();
					this.ResumeLayout();
					this.Visible = true;
					
					// Position to edit selected field, if set
					if (mContext.SelectedField == Context.FieldType.Name)
					{
						// A field selection recorded on the context, for example a search hit in
						// the name, is shown as a text selection and gets focus; for notes the
						// Note tab is brought forward first.
						nameBox.SelectionStart = Context.SelectedFieldStart;
						nameBox.SelectionLength = Context.SelectedFieldLength;
						nameBox.Focus();
					}
					else if (mContext.SelectedField == Context.FieldType.Notes)
					{
						detailsTabs.SelectedTab = noteTab;
						notebox.SelectionStart = Context.SelectedFieldStart;
						notebox.SelectionLength = Context.SelectedFieldLength;
						notebox.Focus();
					}
				}
			}
		}
		#endregion
		
		#region Wish update delegates
		private void ChangedWishName(Wish wish)
		{
			if (wish == mWish)
				SetNameFromWish();
		}

		private void ChangedWishPlace(Wish wish)
		{
			if (wish == mWish)
				SetPlaceFromWish();
		}

		private void ChangedWishNotes(Wish wish)
		{
			if (wish == mWish)
				SetNotesFromWish();
		}
		
		private void ChangedWishImportance(Wish wish)
		{
			if (wish == mWish)
				SetImportanceFromWish();
		}

		private void ChangedWishEffort(Wish wish)
		{
			if (wish == mWish)
				SetEffortFromWish();
		}

		/// <summary>
		/// Only a move of the edited task itself can change its parent, so that is the only case
		/// that refreshes the parent label.
		/// </summary>
		private void MovedWishSection(Wish sectionHead)
		{
			if (sectionHead == mWish)
				SetParentFromWish();
		}
		
		private void ChangedWishSchedule(Wish wish)
		{
			if (wish == mWish)
				SetScheduleFromWish();
		}
		
		/// <summary>
		/// Period and lead time live on the Time tab, so both refresh the whole schedule panel.
		/// </summary>
		private void ChangedWishPeriod(Wish wish)
		{
			if (wish == mWish)
				SetScheduleFromWish();
		}
		
		private void ChangedWishLeadTime(Wish wish)
		{
			if (wish == mWish)
				SetScheduleFromWish();
		}
		
		private void ChangedWishIsStaged(Wish wish)
		{
			if (wish == mWish)
				SetIsStagedFromWish();
		}
		#endregion
		
		#region Wish -> Control methods
		private void SetNameFromWish()
		{
			// Any earlier rich content is cleared before the plain name is set.
			nameBox.Rtf = "";
			nameBox.Text = mWish.Name;
			// The one-line label strips CR and LF, so a name typed as "Buy\r\nmilk" shows as
			// "Buymilk".
			nameLabel.Text = Regex.Replace(mWish.Name, "\r|\n", "");
		}
		
		private void SetImportanceFromWish()
		{
			// Importance is a fraction scaled to the 0–100 bar and clamped to its range, so 0.456
			// becomes position 46, and 1.3 would become 100.
			int position = (int)System.Math.Round(mWish.WishImportance * 100.0);
			if (position > importanceBar.Maximum)
			{
				importanceBar.Value = importanceBar.Maximum;
			}
			else if (position < importanceBar.Minimum)
			{
				importanceBar.Value = importanceBar.Minimum;
			}
			else
			{
				importanceBar.Value = position;
			}
		}

		private void SetPlaceFromWish()
		{
			// IsUpdating makes placePopup_SelectedIndexChanged ignore this change, so showing the
			// current place never queues a place action.
			placePopup.IsUpdating = true;
			placePopup.Text = mWish.Place.Name;
			placePopup.IsUpdating = false;
			
			// enable the go-to-place link
			toPlaceIcon.Enabled = mWish.Place != Place.Anywhere;
		}

		private void SetNotesFromWish()
		{
			notebox.Rtf = "";
			notebox.Text = Wish.Notes;
		}

		private void SetParentFromWish()
		{
			Wish p = mWish.Parent;
			if (p == null)
			{
				// A task with no parent is shown as belonging to life as a whole, and the
				// go-to-parent link is disabled.
				parentLabel.Text = StrUtils.Localized("Your life as a whole");
			}
			else
			{
				parentLabel.Text = Regex.Replace(p.Name, "\r|\n", "");
			}

			// enable the go-to-parent link
			toParentIcon.Enabled = mWish.Parent != null;
		}
		
		private void SetEffortFromWish()
		{
			// Effort is scaled by 100 onto the 0–200 bar, so an effort of 1.0 sits at position
			// 100, the middle.
			effortBar.Value = (int)System.Math.Round(mWish.Effort * 100.0);
		}

		private void SetScheduleFromWish()
		{
			// Setting SelectedValue fires happensList's change handlers, which re-layout the Time
			// tab; they add no action because the type now equals the task's.
			happensList.SelectedValue = mWish.WishScheduleType;
			
			// scheduled lead time (default)
			leadDuration.Duration = mWish.WishLeadTime;

			// selected scheduled panel
			switch (mWish.WishScheduleType)
			{
				case Wish.ScheduleType.Routine:
					everyDuration.Duration = mWish.WishPeriod;
					break;
				case Wish.ScheduleType.Appointed:
					// The date and time pickers both get the scheduled time; their ValueChanged
					// handlers compare against the task, so this load adds no action.
					datePicker.Value = mWish.WishScheduledTime.Date;
					timePicker.Value = mWish.WishScheduledTime;
					break;
				case Wish.ScheduleType.Linked:
					nextPopup.Wish = mWish;
					// The open button and the event link follow whatever NextPopup decided about
					// its own enabled state once given the task.
					calendarOpenBtn.Enabled = appointmentLink.Enabled = nextPopup.Enabled;
					break;
			}
		}
		
		private void SetIsStagedFromWish()
		{
			subtasksCheck.Checked = mWish.WishIsStaged;
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Life_Balance.Controls.TaskDetails));
			this.nameBox = new System.Windows.Forms.RichTextBox();
			this.detailsTabs = new System.Windows.Forms.TabControl();
			this.generalTab = new System.Windows.Forms.TabPage();
			this.isLabel = new System.Windows.Forms.Label();
			this.valueLabel = new System.Windows.Forms.Label();
			this.toPlaceIcon = new System.Windows.Forms.Label();
			this.placePopup = new Life_Balance.PlacePopup();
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
			this.nextPopup = new Life_Balance.NextPopup();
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
			this.nameBox.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.nameBox.Location = new System.Drawing.Point(72, 0);
			this.nameBox.Name = "nameBox";
			this.nameBox.Size = new System.Drawing.Size(336, 56);
			this.nameBox.TabIndex = 1;
			this.nameBox.Text = "";
			this.nameBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.nameBox_DragEnter);
			this.nameBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.nameBox_DragDrop);
			this.nameBox.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.notebox_LinkClicked);
			this.nameBox.DragLeave += new System.EventHandler(this.nameBox_DragLeave);
			this.nameBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.nameBox_KeyDown);
			this.nameBox.DragOver += new System.Windows.Forms.DragEventHandler(this.nameBox_DragOver);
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
			this.isLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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
			this.placePopup.SelectedIndexChanged += new System.EventHandler(this.placePopup_SelectedIndexChanged);
			this.placePopup.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.placePopup_KeyPress);
			this.placePopup.KeyDown += new System.Windows.Forms.KeyEventHandler(this.placePopup_KeyDown);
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
			this.parentLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.parentLabel.Location = new System.Drawing.Point(48, 60);
			this.parentLabel.Name = "parentLabel";
			this.parentLabel.Size = new System.Drawing.Size(296, 20);
			this.parentLabel.TabIndex = 10;
			this.parentLabel.UseMnemonic = false;
			// 
			// nameLabel
			// 
			this.nameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.nameLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.nameLabel.Location = new System.Drawing.Point(48, 32);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(336, 20);
			this.nameLabel.TabIndex = 9;
			this.nameLabel.UseMnemonic = false;
			// 
			// toLabel
			// 
			this.toLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.toLabel.Location = new System.Drawing.Point(24, 60);
			this.toLabel.Name = "toLabel";
			this.toLabel.Size = new System.Drawing.Size(24, 16);
			this.toLabel.TabIndex = 7;
			this.toLabel.Text = "to:";
			// 
			// ofLabel
			// 
			this.ofLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ofLabel.Location = new System.Drawing.Point(24, 32);
			this.ofLabel.Name = "ofLabel";
			this.ofLabel.Size = new System.Drawing.Size(24, 16);
			this.ofLabel.TabIndex = 6;
			this.ofLabel.Text = "of:";
			// 
			// importanceLabel
			// 
			this.importanceLabel.BackColor = System.Drawing.Color.Transparent;
			this.importanceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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
			this.importanceBar.ValueChanged += new System.EventHandler(this.importanceBar_ValueChanged);
			this.importanceBar.KeyUp += new System.Windows.Forms.KeyEventHandler(this.importanceBar_KeyUp);
			this.importanceBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.importanceBar_MouseUp);
			// 
			// placeLabel
			// 
			this.placeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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
			this.datePicker.Location = new System.Drawing.Point(96, 47);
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
			this.timePicker.Location = new System.Drawing.Point(96, 79);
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
			this.dateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.dateLabel.Location = new System.Drawing.Point(8, 51);
			this.dateLabel.Name = "dateLabel";
			this.dateLabel.Size = new System.Drawing.Size(40, 16);
			this.dateLabel.TabIndex = 2;
			this.dateLabel.Text = "&Date:";
			// 
			// nextLabel
			// 
			this.nextLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.nextLabel.Location = new System.Drawing.Point(8, 51);
			this.nextLabel.Name = "nextLabel";
			this.nextLabel.Size = new System.Drawing.Size(40, 16);
			this.nextLabel.TabIndex = 4;
			this.nextLabel.Text = "&Next:";
			// 
			// leadLabel
			// 
			this.leadLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.leadLabel.Location = new System.Drawing.Point(8, 115);
			this.leadLabel.Name = "leadLabel";
			this.leadLabel.Size = new System.Drawing.Size(80, 16);
			this.leadLabel.TabIndex = 12;
			this.leadLabel.Text = "&Lead time:";
			// 
			// everyLabel
			// 
			this.everyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.everyLabel.Location = new System.Drawing.Point(8, 83);
			this.everyLabel.Name = "everyLabel";
			this.everyLabel.Size = new System.Drawing.Size(48, 16);
			this.everyLabel.TabIndex = 8;
			this.everyLabel.Text = "&Every:";
			// 
			// happensList
			// 
			this.happensList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.happensList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.happensList.Location = new System.Drawing.Point(96, 16);
			this.happensList.Name = "happensList";
			this.happensList.Size = new System.Drawing.Size(121, 21);
			this.happensList.TabIndex = 1;
			this.happensList.SelectedIndexChanged += new System.EventHandler(this.happensList_SelectedIndexChanged);
			this.happensList.SelectedValueChanged += new System.EventHandler(this.happensList_SelectedValueChanged);
			// 
			// subtasksCheck
			// 
			this.subtasksCheck.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.subtasksCheck.Location = new System.Drawing.Point(11, 142);
			this.subtasksCheck.Name = "subtasksCheck";
			this.subtasksCheck.Size = new System.Drawing.Size(280, 24);
			this.subtasksCheck.TabIndex = 14;
			this.subtasksCheck.Text = "&Complete subtasks in order";
			this.subtasksCheck.CheckedChanged += new System.EventHandler(this.subtasksCheck_CheckedChanged);
			// 
			// happensLabel
			// 
			this.happensLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.happensLabel.Location = new System.Drawing.Point(8, 19);
			this.happensLabel.Name = "happensLabel";
			this.happensLabel.Size = new System.Drawing.Size(72, 15);
			this.happensLabel.TabIndex = 0;
			this.happensLabel.Text = "&Happens:";
			// 
			// calendarLabel
			// 
			this.calendarLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.calendarLabel.Location = new System.Drawing.Point(8, 83);
			this.calendarLabel.Name = "calendarLabel";
			this.calendarLabel.Size = new System.Drawing.Size(80, 16);
			this.calendarLabel.TabIndex = 12;
			this.calendarLabel.Text = "Calendar:";
			// 
			// timeLabel
			// 
			this.timeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.timeLabel.Location = new System.Drawing.Point(8, 83);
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
			this.effortLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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
			this.effortBar.ValueChanged += new System.EventHandler(this.effortBar_ValueChanged);
			this.effortBar.KeyUp += new System.Windows.Forms.KeyEventHandler(this.effortBar_KeyUp);
			this.effortBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.effortBar_MouseUp);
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
			this.notebox.DragEnter += new System.Windows.Forms.DragEventHandler(this.notebox_DragEnter);
			this.notebox.DragDrop += new System.Windows.Forms.DragEventHandler(this.notebox_DragDrop);
			this.notebox.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.notebox_LinkClicked);
			this.notebox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.notebox_KeyDown);
			this.notebox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.notebox_KeyPress);
			// 
			// taskLabel
			// 
			this.taskLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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
			this.taskProxy.MouseLeave += new System.EventHandler(this.taskProxy_MouseLeave);
			this.taskProxy.MouseMove += new System.Windows.Forms.MouseEventHandler(this.taskProxy_MouseMove);
			this.taskProxy.MouseEnter += new System.EventHandler(this.taskProxy_MouseEnter);
			this.taskProxy.MouseUp += new System.Windows.Forms.MouseEventHandler(this.taskProxy_MouseUp);
			// 
			// TaskDetails
			// 
			this.Controls.Add(this.taskProxy);
			this.Controls.Add(this.taskLabel);
			this.Controls.Add(this.nameBox);
			this.Controls.Add(this.detailsTabs);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "TaskDetails";
			this.Size = new System.Drawing.Size(408, 312);
			this.Load += new System.EventHandler(this.TaskDetails_Load);
			this.detailsTabs.ResumeLayout(false);
			this.generalTab.ResumeLayout(false);
			this.generalTab.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.importanceBar)).EndInit();
			this.timeTab.ResumeLayout(false);
			this.effortTab.ResumeLayout(false);
			this.effortTab.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.effortBar)).EndInit();
			this.noteTab.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void importanceBar_ValueChanged(object sender, EventArgs e)
		{
			// Maps the slider to one of the five words: the two ends get the first and last word,
			// and the positions between are split evenly over the middle three. With min 0, max
			// 100 and 5 labels, 50 gives 50*3/100+1 = 2 ("somewhat"), 1 gives 1 ("not very") and
			// 99 gives 297/100+1 = 3 ("rather").
			int v = importanceBar.Value;
			int min = importanceBar.Minimum;
			int max = importanceBar.Maximum;
			int labels = mImportanceLabels.Length;
			int i = 0;
			if (v == min)
				i = 0;
			else if (v == max)
				i = labels - 1;
			else 
				i = (v - min) * (labels - 2) / (max - min) + 1;

			valueLabel.Text = mImportanceLabels[i];
		}

		/// <summary>
		/// ValueChanged only updates the label; the task is changed when the left button is
		/// released, so one drag makes one action rather than one per tick.
		/// </summary>
		private void importanceBar_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				SetImportanceFromControl();
			}
		}

		/// <summary>
		/// Keyboard moves are committed on key release, but only for the keys in kSliderKeys.
		/// </summary>
		private void importanceBar_KeyUp(object sender, KeyEventArgs e)
		{
			foreach (Keys k in kSliderKeys)
			{
				if (e.KeyCode == k)
				{
					SetImportanceFromControl();
					break;
				}
			}
		}

		private void SetImportanceFromControl()
		{
			// update task in real time
			double value = importanceBar.Value / 100.0;
			// No action is queued when the bar already matches the task, as after a refresh from
			// the task.
			if (importanceBar.Value != (int)System.Math.Round(mWish.WishImportance * 100.0))
			{
				try
				{
					// When the pending action is already an importance action, it is asked to take
					// the new value instead of a new action being added. Any other pending action
					// type fails the cast and falls through to performing a new action.
					SetWishImportanceAction action = (SetWishImportanceAction) mContext.ActionQueue.PendingAction;
					if (action != null && action.Update(mWish, value))
						return;
				}
				catch (InvalidCastException) {}

				mContext.Perform(StrUtils.Localized("Change Importance Slider"), new SetWishImportanceAction(mWish, value));
			}
		}

		private void happensList_SelectedValueChanged(object sender, EventArgs e)
		{
			// nothing selected, nothing to do
			if( happensList.SelectedValue == null )
				return;

			// Every schedule widget is hidden first and then only the ones for the chosen type are
			// shown, so several widgets can share the same position on the Time tab.
			this.SuspendLayout();  
			
			// Restore labels and widgets to default state.
			dateLabel.Visible = false;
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
			leadLabel.Visible = true;
			leadDuration.Visible = true;

			// selected scheduled panel
			Wish.ScheduleType sched = (Wish.ScheduleType) happensList.SelectedValue;
			switch ( sched )
			{
				case Wish.ScheduleType.Routine:
					everyLabel.Visible = true;
					everyDuration.Visible = true;
					break;
				case Wish.ScheduleType.Appointed:
				{
					dateLabel.Visible = true;
					datePicker.Visible = true;
					timeLabel.Visible = true;
					timePicker.Visible = true;
					break;
				}
				case Wish.ScheduleType.Linked:
				{
					nextLabel.Visible = true;
					nextPopup.Visible = true;
					calendarLabel.Visible = true;
					calendarAddBtn.Visible = true;
					calendarOpenBtn.Visible = true;
					appointmentLink.Visible = true;
					break;
				}
				// The remaining type, Once, shows no extra fields and also hides the lead time.
				default:
					leadLabel.Visible = false;
					leadDuration.Visible = false;
					break;
			}
			
			// update task in new schedule
			if (mWish != null && sched != mWish.WishScheduleType)
			{
				mContext.Perform(StrUtils.Localized("Change Schedule Type"), new SetWishScheduleTypeAction(mWish, sched));
			}
			this.ResumeLayout();
		}

		/// <summary>
		/// Both selection events route to the same handler, so either one keeps the layout in step
		/// with the list.
		/// </summary>
		private void happensList_SelectedIndexChanged(object sender, EventArgs e)
		{
			happensList_SelectedValueChanged(sender, e);
		}

		private void nameBox_GotFocus(object sender, EventArgs e)
		{
			LBForm form = (LBForm)this.TopLevelControl;
			form.TextGainedFocus(nameBox);
		}

		private void nameBox_LostFocus(object sender, EventArgs e)
		{
			LBForm form = (LBForm)this.TopLevelControl;
			form.TextLostFocus(nameBox);
			((Context)form.Context).ActionQueue.FinishPendingAction();
		}

		private void placePopup_GotFocus(object sender, EventArgs e)
		{
			LBForm form = (LBForm)this.TopLevelControl;
			form.ComboGainedFocus(placePopup);
		}

		private void placePopup_LostFocus(object sender, EventArgs e)
		{
			LBForm form = (LBForm)this.TopLevelControl;
			form.ComboLostFocus(placePopup);
			// Skipped while FinishAction shows its empty-name message, which takes focus from the
			// popup on purpose.
			if (!mExpectingLossOfFocus)
			{
				((Context)form.Context).ActionQueue.FinishPendingAction();
			}
		}

		private void nameBox_KeyPress(object sender, KeyPressEventArgs e)
		{
		}

		/// <summary>
		/// Handle KeyDown as a LBForm.StartTyping() event unless command keys held down.
		/// </summary>
		/// <param name="e">Key event data.</param>
		/// <param name="returnFinishes">Flag to enable/disable return key finishing action.</param>
		private void HandleKeyDown(KeyEventArgs e, bool returnFinishes)
		{
			// Ctrl+Tab in the place popup switches tabs
			if( placePopup.Focused && e.Control && ( e.KeyCode == Keys.Tab ) )
			{
				// In the place popup, Ctrl+Tab jumps from the General tab to the Time tab, and
				// Ctrl+Shift+Tab wraps back to the Note tab.
				if( e.Shift )
				{
					detailsTabs.SelectedTab = noteTab; // rev by one
				}
				else
				{
					detailsTabs.SelectedTab = timeTab; // fwd by one
				}
			}
			
			// Modified keys, Shift alone and the arrow keys neither finish nor start typing, so
			// moving the caret or the list selection does not open a typing action.
			if (e.Alt || e.Control || e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.Down || e.KeyCode == Keys.Up || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
				return;

			// Check for finish
			LBForm form = (LBForm)this.TopLevelControl;
			// Return finishes the pending edit only where returnFinishes is set, the place popup;
			// it is marked handled so the combo box does not process it too.
			if (returnFinishes && e.KeyCode == Keys.Return)
			{
				((Context)form.Context).ActionQueue.FinishPendingAction();
				e.Handled = true;
			}
			else
			{
				form.StartTyping();
			}
		}

		private void placePopup_KeyDown(object sender, KeyEventArgs e)
		{
			HandleKeyDown(e, true);
		}

		private void placePopup_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Recognize chars that are likely to change the form instead of being ignored
			if (Char.IsLetterOrDigit(e.KeyChar) || Char.IsPunctuation(e.KeyChar) || Char.IsSeparator(e.KeyChar) || e.KeyChar == '\b')
			{
				((LBForm)this.TopLevelControl).StartTyping();
			}
		}

		private void placePopup_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignores the popup changes made by SetPlaceFromWish and changes made while no task is
			// shown.
			if (placePopup.IsUpdating || mWish == null)
				return;

			Place pl = (Place) placePopup.SelectedItem;
			if (pl != null && pl != mWish.Place)
			{
				// Choosing a place replaces the pending place action keyed to this popup, so
				// several choices before focus leaves end up as one undo step.
				mContext.ActionQueue.ReplacePendingAction(StrUtils.Localized("Change Place"), new SetWishPlaceAction(mWish, pl), new TypingActionFilter(placePopup));
			}
			else
			{
				mContext.ActionQueue.RemovePendingAction(new TypingActionFilter(placePopup));
			}
		}

		private void effortBar_ValueChanged(object sender, EventArgs e)
		{
			// map slider position to a descriptive label
			int v = effortBar.Value;
			int min = effortBar.Minimum;
			int max = effortBar.Maximum;
			// Uses the same five-bucket mapping as the importance label over the 0–200 range: 100
			// gives 100*3/200+1 = 2 ("average"), and 199 gives 597/200+1 = 3 ("above average").
			int labels = mEffortLabels.Length;
			int i = 0;

			if (v == min)
				i = 0;
			else if (v == max)
				i = labels - 1;
			else 
				i = (v - min) * (labels - 2) / (max - min) + 1;

			effortValueLabel.Text = mEffortLabels[i];
		}

		private void effortBar_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				SetEffortFromControl();
			}
		}

		private void effortBar_KeyUp(object sender, KeyEventArgs e)
		{
			foreach (Keys k in kSliderKeys)
			{
				if (e.KeyCode == k)
				{
					SetEffortFromControl();
					break;
				}
			}
		}

		/// <summary>
		/// Unlike importance, each effort commit queues its own action, with the position divided
		/// by 100, so 150 becomes an increment of 1.5.
		/// </summary>
		private void SetEffortFromControl()
		{
			// update task in real time
			if (effortBar.Value != (int)System.Math.Round(mWish.Effort * 100.0))
				mContext.Perform(StrUtils.Localized("Change Effort Slider"), new SetCreditIncrementAction(mWish, effortBar.Value / 100.0));
		}

		private void notebox_GotFocus(object sender, EventArgs e)
		{
			LBForm form = (LBForm)this.TopLevelControl;
			form.TextGainedFocus(notebox);
		}

		private void notebox_LostFocus(object sender, EventArgs e)
		{
			// If the form is being disposed, don't try to stop editing.
			LBForm form = (LBForm)this.TopLevelControl;
			// While the form is being disposed the form is not told that text lost focus, but the
			// pending action is still finished.
			if (!form.IsBeingDisposed)
				form.TextLostFocus(notebox);
			mContext.ActionQueue.FinishPendingAction();
		}

		private void notebox_KeyDown(object sender, KeyEventArgs e)
		{
			// The name and notes boxes pass false, so Return stays a line break in the text
			// instead of finishing the edit.
			HandleKeyDown(e, false);
		}

		private void nameBox_KeyDown(object sender, KeyEventArgs e)
		{
			HandleKeyDown(e, false);
		}

		private void calendarOpenBtn_Click(object sender, EventArgs e)
		{
			OpenAppointment();
		}

		private void OpenAppointment()
		{
			// find the next, or else the previous, occurrence of the selected task
			Wish w = mContext.SelectedWish;
			
			// Select the appointment for easy doing
			Appointment a = null;
			// Picks the first occurrence after the task was last done, or the one before it if
			// there is none after, and selects that event only when both a time and an appointment
			// were found.
			DateTime time = mContext.NextOccurrence(w, w.WishLastDone, ref a);
			if (time == DateTime.MinValue)
				time = mContext.PrevOccurrence(w, w.WishLastDone, ref a);

			if (time != DateTime.MinValue && a != null)
			{
				mContext.Perform(StrUtils.Localized("Open Event"), new SelectAppointmentAction(mContext, a, time));
			}
		}

		private void appointmentLink_Click(object sender, EventArgs e)
		{
			OpenAppointment();
		}

		private void subtasksCheck_CheckedChanged(object sender, EventArgs e)
		{
			// Compares with the task first, so setting the box from SetIsStagedFromWish adds no
			// action.
			if (mWish.WishIsStaged != subtasksCheck.Checked)
			{
				mContext.Perform(StrUtils.Localized("Change Is Staged"), new SetWishStagedAction(mWish, subtasksCheck.Checked));
			}
		}

		private void datePicker_ValueChanged(object sender, EventArgs e)
		{
			DateTime date = datePicker.Value;
			// Each picker reacts only to its own part of the value: the date picker checks the
			// date, and the time picker checks the time of day.
			if (date.Date != mWish.WishScheduledTime.Date)
				TimeChanged(StrUtils.Localized("Change Scheduled Date"));
		}

		private void timePicker_ValueChanged(object sender, EventArgs e)
		{
			DateTime time = timePicker.Value;
			if (time.TimeOfDay != mWish.WishScheduledTime.TimeOfDay)
				TimeChanged(StrUtils.Localized("Change Scheduled Time"));
		}

		private void TimeChanged(string actionName)
		{
			// Joins the date part of datePicker with the time of day of timePicker, so day D with
			// 14:30 becomes D at 14:30, whatever time datePicker or date timePicker happens to
			// hold.
			DateTime time = datePicker.Value.Date + timePicker.Value.TimeOfDay;
			try
			{
				// A pending scheduled-time action is updated in place when possible, so a run of
				// picker changes can collapse into one step; otherwise the cast fails and a new
				// action is performed.
				RenreVo.Action action = mContext.ActionQueue.PendingAction;
				SetWishScheduledTimeAction spwspa = (SetWishScheduledTimeAction) action;
				if (spwspa != null && spwspa.Update(mWish, time))
					return;
			}
			catch (InvalidCastException) {}

			mContext.Perform(actionName, new SetWishScheduledTimeAction(mWish, time));
		}

		private void everyDuration_DurationChanged(object sender, EventArgs e)
		{
			// Only a duration different from the task's queues an action, so loading a duration
			// into the picker is not recorded.
			if (everyDuration.Duration != mWish.WishPeriod)
			{
				mContext.Perform(StrUtils.Localized("Change Routinely Period"), new SetWishPeriodAction(mWish, everyDuration.Duration));
			}
		}

		private void leadDuration_DurationChanged(object sender, EventArgs e)
		{
			if (leadDuration.Duration != mWish.WishLeadTime)
			{
				mContext.Perform(StrUtils.Localized("Change Lead Time"), new SetWishLeadTimeAction(mWish, leadDuration.Duration));
			}
		}

		private void calendarAddBtn_Click(object sender, EventArgs e)
		{
			// The new event is put on today's date at the context's default start time.
			mContext.Perform(StrUtils.Localized("Create Event"), new CreateAppointmentAction(mContext, mWish, DateTime.Now.Date + mContext.DefaultAppointmentStartTime, false));
		}

		private void toParentIcon_Click(object sender, EventArgs e)
		{
			((LBForm)this.TopLevelControl).SelectWish(mWish.Parent);
		}

		private void toPlaceIcon_Click(object sender, EventArgs e)
		{
			mContext.Perform(StrUtils.Localized("Select Place", "Select Place"), new SelectPlaceAction(mContext, mWish.Place));
		}

		private void detailsTabs_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Opening the Note tab puts the caret in the notes so the user can type at once; any
			// tab change marks the form as modified.
			if (detailsTabs.SelectedTab == noteTab)
			{
				notebox.Focus();
			}
			((LBForm) this.TopLevelControl).IsModified = true;
		}

		private void notebox_KeyPress(object sender, KeyPressEventArgs e)
		{
		}

		private void taskProxy_MouseEnter(object sender, EventArgs e)
		{
			this.Cursor = Cursors.Cross;
		}

		private void taskProxy_MouseLeave(object sender, EventArgs e)
		{
			this.Cursor = Cursors.Default;
		}

		private void nameBox_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.Text))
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
			if (e.Data.GetDataPresent(DataFormats.Text))
			{
				// inserting text is a typing action, so create a type-action to encapsulate it and manage undo/redo
				TypingAction action = new TypingAction(nameBox);
				// The typing action is created before the dropped text is inserted and performed
				// after it, so the drop is recorded as one typing step.
				nameBox.SelectedText = e.Data.GetData(DataFormats.Text).ToString();
				mContext.Perform(StrUtils.Localized("Drop"), action);
			}
		}

		private void taskProxy_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// taskProxy sits at (0,0), so its Bounds match its own client coordinates, and
				// this tests whether the pointer has left the icon with the button down, which
				// starts a drag of the task in the outline.
				if (!taskProxy.Bounds.Contains(e.X, e.Y))
				{
					taskProxy.Focus();
					((LBForm)this.TopLevelControl).LBOutline.StartDrag(mWish);
				}
			}
		}

		private void taskProxy_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				((LBForm)this.TopLevelControl).MakeWishVisible(mWish);
			}
		}

		private void nameBox_DragLeave(object sender, EventArgs e)
		{

		}

		private void nameBox_DragOver(object sender, DragEventArgs e)
		{

		}
		#region Drag and Drop Utility Methods

		private void notebox_DragDrop(object sender, DragEventArgs e)
		{
			Utils.DragDrop(e, notebox, mContext);
		}

		private void notebox_DragEnter(object sender, DragEventArgs e)
		{
			Utils.DragEnter(e);
		}
		#endregion 
		private void notebox_LinkClicked(object sender, LinkClickedEventArgs e)
		{
			// An empty link is ignored; "%20" is turned back into spaces before the link is
			// opened, and a Win32Exception from starting it is swallowed.
			if (e.LinkText.Length > 0)
			{
				try
				{
					System.Diagnostics.Process.Start(e.LinkText.Replace("%20", " "));
				}
				catch (System.ComponentModel.Win32Exception)
				{
				}
			}
		}

		#region Properties

		/// <summary>
		/// Set or get selected tab index.
		/// </summary>
		public short SelectedIndex
		{
			get
			{
				// The tab index is narrowed to short for callers of this property.
				return (short)detailsTabs.SelectedIndex;
			}
			set
			{
				detailsTabs.SelectedIndex = value;
			}
		}
		#endregion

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
			// The form's note-icon and due-date events are subscribed to only once the control is
			// hosted; they switch to the Note or Time tab.
			if (this.TopLevelControl != null)
			{
				((LBForm)this.TopLevelControl).NoteIconClicked += new LBForm.NoteIconClickedHandler(this.NoteIconClickedHandler);
				((LBForm)this.TopLevelControl).DueDateClicked += new LBForm.DueDateClickedHandler(this.DueDateClickedHandler);
			}
		}

		#region Member Fields
		/// <summary>
		/// Index 0 and the last index are kept for the slider's end positions; the middle entries
		/// share the positions between them.
		/// </summary>
		private static string[] mImportanceLabels
			= new string[] {StrUtils.Localized("none"), StrUtils.Localized("not very"), StrUtils.Localized("somewhat"), StrUtils.Localized("rather"), StrUtils.Localized("essential")};
		private static string[] mEffortLabels
			= new string[] {StrUtils.Localized("none"), StrUtils.Localized("below average"), StrUtils.Localized("average"), StrUtils.Localized("above average"), StrUtils.Localized("maximum")};
		private static string sTTtaskProxy = StrUtils.Localized("Click to make Task visible in outline.\n Drag to move or schedule.");
		private static string sTTparentLink = StrUtils.Localized("Click to select parent Task.");
		private static string sTTplaceLink = StrUtils.Localized("Click to select Place.");
		private static string sTTeventLink = StrUtils.Localized("Click to select Calendar Event.");
	
		/// <summary>
		/// True only while FinishAction shows the empty-place message, so the popup's focus loss
		/// does not finish the pending action.
		/// </summary>
		private bool mExpectingLossOfFocus = false;
		/// <summary>
		/// One entry in the schedule-type list; the binding reads the Label and EnumValue
		/// properties, since data binding works through properties rather than fields.
		/// </summary>
		class Happens
		{
			public Wish.ScheduleType enumValue;
			public string label;

			public Happens(Wish.ScheduleType enumValue, string label)
			{
				this.enumValue = enumValue;
				this.label = label;
			}

			public string Label
			{
				set
				{
					label = value;
				}
				get
				{
					return label;
				}
			}

			public Wish.ScheduleType EnumValue
			{
				set
				{
					enumValue = value;
				}
				get
				{
					return enumValue;
				}
			}
		}

		/// <summary>
		/// The order here is the order shown in the Happens list, and each entry's value is what
		/// happensList.SelectedValue returns.
		/// </summary>
		private Happens[] mHappensList = new Happens[] {
			new Happens(Wish.ScheduleType.One, StrUtils.Localized("Once")), 
			new Happens(Wish.ScheduleType.Routine, StrUtils.Localized("Routinely")), 
			new Happens(Wish.ScheduleType.Appointed, StrUtils.Localized("By due date")), 
			new Happens(Wish.ScheduleType.Linked, StrUtils.Localized("By Calendar"))};

		/// <summary>
		/// The <see cref="Context"/> this control is using.
		/// </summary>
		private Context mContext = null;
		private Wish mWish = null;
		/// <summary>
		/// Set while FinishAction runs so nested calls caused by its message boxes and queue calls
		/// return at once.
		/// </summary>
		private bool mFinishingAction = false;
		/// <summary>
		/// Release of any of these keys on a slider commits its value to the task.
		/// </summary>
		private static Keys[] kSliderKeys
			= new Keys[] {Keys.Left, Keys.Right, Keys.Up, Keys.Down, Keys.PageUp, Keys.PageDown, Keys.Home, Keys.End};
		#endregion
	}
}
