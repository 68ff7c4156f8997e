/*
 * Shows and edits one place: its name, the other places it includes, its weekly opening hours and
 * a free-text note. Setting Context loads an alphabetical list of places into a checkbox list and
 * subscribes to the context's change events. Setting Place fills every editor from that place.
 * Edits are not written to the place directly: checkbox toggles, hour changes and button clicks go
 * through mContext.Perform as actions, and name and note edits become pending actions in
 * FinishAction. The context's events then refresh the shown fields, and mUpdatingIncluded stops
 * those refreshes from being sent back as new actions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using RenreVo;
using Button = System.Windows.Forms.Button;
using Label = System.Windows.Forms.Label;
using RichTextBox = System.Windows.Forms.RichTextBox;
using TabControl = System.Windows.Forms.TabControl;
using TabPage = System.Windows.Forms.TabPage;

namespace Life_Balance.Controls
{
	public class PlaceDetails : System.Windows.Forms.UserControl, IFinishable
	{
		/// <summary>
		/// Orders list items by the place name in the second column, because the first column only
		/// holds the checkbox; it is installed as the ListViewItemSorter, so Sort() keeps names in
		/// culture-sensitive string order.
		/// </summary>
		protected class IncludedItemComparer : IComparer
		{	
			public int Compare( object x, object y )
			{
				// A null on either side compares as equal.
				if ( x == null || y == null ) return 0;
				return String.Compare(((ListViewItem)x).SubItems[1].Text, ((ListViewItem)y).SubItems[1].Text);
			}
		}
	
		// Sub-controls
		private System.Windows.Forms.Label placeIcon;
		private System.Windows.Forms.Label placeLabel;
		private System.Windows.Forms.RichTextBox placeBox;
		private System.Windows.Forms.TabControl placesTabs;
		private System.Windows.Forms.TabPage includesTab;
		private System.Windows.Forms.TabPage hoursTab;
		private System.Windows.Forms.TabPage Note;
		private System.Windows.Forms.ColumnHeader checkColumn;
		private System.Windows.Forms.ColumnHeader includedHeader;
		private System.Windows.Forms.ListView includedPlaces;
		private System.Windows.Forms.Button openBtn;
		private System.Windows.Forms.Label sunLabel;
		private System.Windows.Forms.Label monLabel;
		private System.Windows.Forms.Label tueLabel;
		private System.Windows.Forms.Label wedLabel;
		private System.Windows.Forms.Label thuLabel;
		private System.Windows.Forms.Label friLabel;
		private System.Windows.Forms.Label satLabel;
		/// <summary>
		/// Index 0 is Sunday through 6 for Saturday; DaysToText and DayRangeToText use the same day
		/// numbering and read these labels' texts as day names.
		/// </summary>
		private System.Windows.Forms.Label[] mDayLabels;
		private System.Windows.Forms.Label mid1Label;
		private System.Windows.Forms.Label am3Label;
		private System.Windows.Forms.Label am6Label;
		private System.Windows.Forms.Label am9Label;
		private System.Windows.Forms.Label noonLabel;
		private System.Windows.Forms.Label pm3Label;
		private System.Windows.Forms.Label pm6Label;
		private System.Windows.Forms.Label pm9Label;
		private System.Windows.Forms.Label mid2Label;
		/// <summary>
		/// Nine labels, three hours apart, from midnight to the following midnight; OnLayout
		/// spreads them over the picker's height as eight equal gaps.
		/// </summary>
		private System.Windows.Forms.Label[] mSlotLabels;
		private System.Windows.Forms.Label summaryLabel;
		private System.Windows.Forms.Button closeBtn;
		private HoursPicker hoursPicker;
		private RichTextBox notebox;

		// UI-wide variables
		private RenreVo.Place mPlace;
		private RenreVo.Context mContext;
		/// <summary>
		/// Snapshot taken when Context is set; the list is then kept current by CreatedPlace,
		/// DeletedPlace and RenamedPlace, not by re-reading this array.
		/// </summary>
		private RenreVo.Place[] mAlphabeticPlaces;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The list item for the place being shown, held outside the list while that place is
		/// displayed so a place is never offered as including itself; it goes back into the list
		/// when another place is shown or Place is set to null.
		/// </summary>
		private ListViewItem mCurrentItem = null;
		/// <summary>
		/// True until the control has first been made visible; DeletedPlace also clears it.
		/// </summary>
		private bool mFirstTime = true;
		/// <summary>
		/// While true, ItemCheck events come from code setting check states, and
		/// includedPlaces_ItemCheck does not turn them into actions.
		/// </summary>
		private bool mUpdatingIncluded = false;
		/// <summary>
		/// Set only while FinishAction's message box is open, so the focus loss it causes doesn't
		/// finish the pending rename a second time.
		/// </summary>
		private bool mExpectingLossOfFocus = false;

		// Constructor & destructor
		public PlaceDetails()
		{
			try{
			InitializeComponent();

			// These handlers tell the hosting LBForm which text box is active, and they finish
			// pending edits when focus leaves.
			placeBox.GotFocus +=new EventHandler(placeBox_GotFocus);
			placeBox.LostFocus +=new EventHandler(placeBox_LostFocus);
			notebox.GotFocus +=new EventHandler(notebox_GotFocus);
			notebox.LostFocus +=new EventHandler(notebox_LostFocus);

			mDayLabels = new Label[] { sunLabel, monLabel, tueLabel, wedLabel,
										  thuLabel, friLabel, satLabel };
			mSlotLabels = new Label[] {mid1Label, am3Label, am6Label, am9Label, noonLabel,
										 pm3Label, pm6Label, pm9Label, mid2Label };

			// Get around C#'s short-sighted insistence that I not modify the properties
			// of a constant DateTime object.
			DateTime dt = new DateTime(1, 1, 1, 0, 0, 0);
			// Starts at midnight and steps by three hours, so after eight steps the ninth label is
			// midnight of the next day; the format comes from Utils.HoursPickerPattern and
			// overrides the designer texts.
			this.mid1Label.Text = dt.ToString(Utils.HoursPickerPattern).ToLower();
			dt = dt.AddHours(3.0);
			this.am3Label.Text = dt.ToString(Utils.HoursPickerPattern).ToLower();
			dt = dt.AddHours(3.0);
			this.am6Label.Text = dt.ToString(Utils.HoursPickerPattern).ToLower();
			dt = dt.AddHours(3.0);
			this.am9Label.Text = dt.ToString(Utils.HoursPickerPattern).ToLower();
			dt = dt.AddHours(3.0);
			this.noonLabel.Text = dt.ToString(Utils.HoursPickerPattern).ToLower();
			dt = dt.AddHours(3.0);
			this.pm3Label.Text = dt.ToString(Utils.HoursPickerPattern).ToLower();
			dt = dt.AddHours(3.0);
			this.pm6Label.Text = dt.ToString(Utils.HoursPickerPattern).ToLower();
			dt = dt.AddHours(3.0);
			this.pm9Label.Text = dt.ToString(Utils.HoursPickerPattern).ToLower();
			dt = dt.AddHours(3.0);
			this.mid2Label.Text = dt.ToString(Utils.HoursPickerPattern).ToLower();
				
			// The picker draws one line per slot label (nine here), and it is given a reference
			// back to this panel.
			hoursPicker.NumSlotLines = mSlotLabels.Length;
			hoursPicker.DetailsPanel = this;
			this.includedPlaces.ListViewItemSorter = new IncludedItemComparer();
			this.checkColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			}catch{}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		public Context Context
		{
			set
			{
				// A null context is stored and nothing else happens; for a non-null one the list
				// is rebuilt before the event handlers are attached.
				mContext = value;
				if ( mContext != null )
				{
					mAlphabeticPlaces = mContext.GetAlphabeticPlaces();
					CreateIncludedPlaces();
					mContext.OnRenamedPlace += new RenamedPlaceHandler(RenamedPlace);
					mContext.OnChangedIncludedPlaces += new ChangedIncludedPlacesHandler(ChangedIncludedPlaces);
					mContext.OnChangedPlaceHours += new ChangedPlaceHoursHandler(ChangedPlaceHours);
					mContext.OnChangedPlaceNotes += new ChangedPlaceNotesHandler(ChangedPlaceNotes);
					mContext.OnCreatedPlace += new CreatedPlaceHandler(CreatedPlace);
					mContext.OnDeletedPlace += new DeletedPlaceHandler(DeletedPlace);
				}
			}
		}

		public Place Place
		{
			get { return mPlace; }
			set
			{
				// mContext must already be set before a non-null place is assigned, because the
				// notes-selection check below reads mContext.SelectedField.
				mPlace = value;
				if ( mPlace != null )
				{
					this.SuspendLayout();

					this.placeBox.Rtf = null;
					this.placeBox.Text = mPlace.Name;
					this.hoursPicker.Hours = mPlace.Hours;
					summaryLabel.Text = this.HoursToText(mPlace.Hours);
					
					// Only on the first non-null assignment is the control shown before the
					// includes list is rebuilt; after that it becomes visible at the end of the
					// update.
					if ( mFirstTime )
					{
						base.Visible = true;
						mFirstTime = false;
					}

					UpdateIncludedPlaces();

					this.notebox.Rtf = null;
					this.notebox.Text = mPlace.Notes;

					this.ResumeLayout();
					
					base.Visible = true;

					// When the context has a notes field selected, the Note tab is opened and the
					// same character range is selected and focused.
					if ( mContext.SelectedField == RenreVo.Context.FieldType.kNotes )
					{
						placesTabs.SelectedTab = Note;
						notebox.SelectionStart = mContext.SelectedFieldStart;
						notebox.SelectionLength = mContext.SelectedFieldLength;
						notebox.Focus();
					}
				}
				else
				{
					// Returns the held-out item to the list with mUpdatingIncluded set, so any
					// check event raised by adding it is not performed as an action.
					if ( mCurrentItem != null )
					{
						mUpdatingIncluded = true;
						this.includedPlaces.Items.Add(mCurrentItem);
						mUpdatingIncluded = false;
						mCurrentItem = null;
					}
					base.Visible = false;
				}
			}
		}

		/// <summary>
		/// One item per place, including the one later shown, with the Place in Tag and an empty
		/// first column for the checkbox; UpdateIncludedPlaces later takes the shown place's item
		/// out.
		/// </summary>
		private void CreateIncludedPlaces()
		{
			if ( this.mAlphabeticPlaces != null )
			{
				this.includedPlaces.BeginUpdate();
				this.includedPlaces.Items.Clear();
				foreach ( Place place in this.mAlphabeticPlaces )
				{
					ListViewItem item = new ListViewItem( new String[] { "", place.Name} );
					item.Tag = place;
					this.includedPlaces.Items.Add(item);
				}
				this.includedPlaces.EndUpdate();
			}
		}
	
		/// <summary>
		/// Swaps the held-out item. The shown place's item becomes mCurrentItem, and the previously
		/// held-out item gets its check state recomputed and is re-added. For example, going from
		/// place A to place B re-adds A's item, checked if B includes A, and removes B's. Adding
		/// and removing wait until after the foreach, because changing Items inside it would throw.
		/// </summary>
		private void UpdateIncludedPlaces()
		{
			mUpdatingIncluded = true;

			ListViewItem selectedItem = null, addedItem = null;
			this.includedPlaces.BeginUpdate();

			foreach ( ListViewItem item in this.includedPlaces.Items)
			{
				Place itemPlace = (Place)item.Tag;
				if ( itemPlace == mPlace )
				{
					addedItem = mCurrentItem;
					if ( addedItem != null ) addedItem.Checked = mPlace.IncludesPlace((Place)addedItem.Tag);
					mCurrentItem = item;
					selectedItem = item;
				}
				else item.Checked = mPlace.IncludesPlace(itemPlace);
			}

			if ( addedItem != null ) 
				try
				{
					this.includedPlaces.Items.Add( addedItem );
				}
				catch(ArgumentException) {} // ArgumentException if duplicate items added
							// (happens when we open a document in which an item was checked
							//  while the document window was closed, so that a notification was
							//  missed (since we weren't listening).
			if ( selectedItem != null ) this.includedPlaces.Items.Remove( selectedItem );
			// Add appends at the end, so the list is re-sorted to restore name order.
			this.includedPlaces.Sort();
			this.includedPlaces.EndUpdate();

			mUpdatingIncluded = false;
		}

		private void ChangedIncludedPlaces( Place place )
		{
			// Only changes to the shown place affect the check marks; changes to other places are
			// ignored.
			if ( place == this.mPlace ) {
				UpdateIncludedPlaces();
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			try {
			ManagedWrapper.minitialize();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PlaceDetails)); 
			this.placeIcon = new System.Windows.Forms.Label();
			this.placeLabel = new System.Windows.Forms.Label();
			this.placeBox = new System.Windows.Forms.RichTextBox();
			this.placesTabs = new System.Windows.Forms.TabControl();
			this.includesTab = new System.Windows.Forms.TabPage();
			this.includedPlaces = new System.Windows.Forms.ListView();
			this.checkColumn = new System.Windows.Forms.ColumnHeader();
			this.includedHeader = new System.Windows.Forms.ColumnHeader();
			this.hoursTab = new System.Windows.Forms.TabPage();
			this.hoursPicker = new HoursPicker();
			this.closeBtn = new System.Windows.Forms.Button();
			this.summaryLabel = new System.Windows.Forms.Label();
			this.mid2Label = new System.Windows.Forms.Label();
			this.mid1Label = new System.Windows.Forms.Label();
			this.am3Label = new System.Windows.Forms.Label();
			this.am6Label = new System.Windows.Forms.Label();
			this.am9Label = new System.Windows.Forms.Label();
			this.pm3Label = new System.Windows.Forms.Label();
			this.pm6Label = new System.Windows.Forms.Label();
			this.pm9Label = new System.Windows.Forms.Label();
			this.satLabel = new System.Windows.Forms.Label();
			this.friLabel = new System.Windows.Forms.Label();
			this.thuLabel = new System.Windows.Forms.Label();
			this.wedLabel = new System.Windows.Forms.Label();
			this.tueLabel = new System.Windows.Forms.Label();
			this.openBtn = new System.Windows.Forms.Button();
			this.sunLabel = new System.Windows.Forms.Label();
			this.monLabel = new System.Windows.Forms.Label();
			this.noonLabel = new System.Windows.Forms.Label();
			this.Note = new System.Windows.Forms.TabPage();
			this.notebox = new System.Windows.Forms.RichTextBox();
			this.placesTabs.SuspendLayout();
			this.includesTab.SuspendLayout();
			this.hoursTab.SuspendLayout();
			this.Note.SuspendLayout();
			this.SuspendLayout();
			// 
			// placeIcon
			// 
			this.placeIcon.Image = ((System.Drawing.Image)(resources.GetObject("placeIcon.Image")));
			this.placeIcon.Location = new System.Drawing.Point(0, 0);
			this.placeIcon.Name = "placeIcon";
			this.placeIcon.Size = new System.Drawing.Size(16, 16);
			this.placeIcon.TabIndex = 0;
			// 
			// placeLabel
			// 
			this.placeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.placeLabel.Location = new System.Drawing.Point(24, 0);
			this.placeLabel.Name = "placeLabel";
			this.placeLabel.Size = new System.Drawing.Size(48, 16);
			this.placeLabel.TabIndex = 0;
			this.placeLabel.Text = "&Place:";
			// 
			// placeBox
			// 
			this.placeBox.AllowDrop = true;
			this.placeBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.placeBox.Location = new System.Drawing.Point(72, 0);
			this.placeBox.Name = "placeBox";
			this.placeBox.Size = new System.Drawing.Size(296, 20);
			this.placeBox.TabIndex = 1;
			this.placeBox.Text = "";
			this.placeBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.placeBox_KeyDown);
			this.placeBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.placeBox_DragDrop);
			this.placeBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.placeBox_DragEnter);
			// 
			// placesTabs
			// 
			this.placesTabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.placesTabs.Controls.Add(this.includesTab);
			this.placesTabs.Controls.Add(this.hoursTab);
			this.placesTabs.Controls.Add(this.Note);
			this.placesTabs.Location = new System.Drawing.Point(0, 32);
			this.placesTabs.Name = "placesTabs";
			this.placesTabs.SelectedIndex = 0;
			this.placesTabs.Size = new System.Drawing.Size(368, 256);
			this.placesTabs.TabIndex = 2;
			this.placesTabs.SelectedIndexChanged += new System.EventHandler(this.placesTabs_SelectedIndexChanged);
			// 
			// includesTab
			// 
			this.includesTab.Controls.Add(this.includedPlaces);
			this.includesTab.Location = new System.Drawing.Point(4, 22);
			this.includesTab.Name = "includesTab";
			this.includesTab.Size = new System.Drawing.Size(360, 230);
			this.includesTab.TabIndex = 0;
			this.includesTab.Text = "Includes";
			// 
			// includedPlaces
			// 
			this.includedPlaces.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.includedPlaces.CheckBoxes = true;
			this.includedPlaces.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							  this.checkColumn,
																							  this.includedHeader});
			this.includedPlaces.FullRowSelect = true;
			this.includedPlaces.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.includedPlaces.Location = new System.Drawing.Point(8, 8);
			this.includedPlaces.MultiSelect = false;
			this.includedPlaces.Name = "includedPlaces";
			this.includedPlaces.Size = new System.Drawing.Size(344, 216);
			this.includedPlaces.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.includedPlaces.TabIndex = 0;
			this.includedPlaces.View = System.Windows.Forms.View.Details;
			this.includedPlaces.Resize += new System.EventHandler(this.includedPlaces_Resize);
			this.includedPlaces.Layout += new System.Windows.Forms.LayoutEventHandler(this.includedPlaces_Layout);
			this.includedPlaces.Enter += new System.EventHandler(this.includedPlaces_Enter);
			this.includedPlaces.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.includedPlaces_ItemCheck);
			// 
			// checkColumn
			// 
			this.checkColumn.Text = "";
			this.checkColumn.Width = 22;
			// 
			// includedHeader
			// 
			this.includedHeader.Text = "Included place";
			this.includedHeader.Width = 283;
			// 
			// hoursTab
			// 
			this.hoursTab.Controls.Add(this.hoursPicker);
			this.hoursTab.Controls.Add(this.closeBtn);
			this.hoursTab.Controls.Add(this.summaryLabel);
			this.hoursTab.Controls.Add(this.mid2Label);
			this.hoursTab.Controls.Add(this.mid1Label);
			this.hoursTab.Controls.Add(this.am3Label);
			this.hoursTab.Controls.Add(this.am6Label);
			this.hoursTab.Controls.Add(this.am9Label);
			this.hoursTab.Controls.Add(this.pm3Label);
			this.hoursTab.Controls.Add(this.pm6Label);
			this.hoursTab.Controls.Add(this.pm9Label);
			this.hoursTab.Controls.Add(this.satLabel);
			this.hoursTab.Controls.Add(this.friLabel);
			this.hoursTab.Controls.Add(this.thuLabel);
			this.hoursTab.Controls.Add(this.wedLabel);
			this.hoursTab.Controls.Add(this.tueLabel);
			this.hoursTab.Controls.Add(this.openBtn);
			this.hoursTab.Controls.Add(this.sunLabel);
			this.hoursTab.Controls.Add(this.monLabel);
			this.hoursTab.Controls.Add(this.noonLabel);
			this.hoursTab.Location = new System.Drawing.Point(4, 22);
			this.hoursTab.Name = "hoursTab";
			this.hoursTab.Size = new System.Drawing.Size(360, 230);
			this.hoursTab.TabIndex = 1;
			this.hoursTab.Text = "Hours";
			// 
			// hoursPicker
			// 
			this.hoursPicker.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.hoursPicker.Cursor = System.Windows.Forms.Cursors.Cross;
			this.hoursPicker.Location = new System.Drawing.Point(64, 64);
			this.hoursPicker.Name = "hoursPicker";
			this.hoursPicker.Size = new System.Drawing.Size(288, 139);
			this.hoursPicker.TabIndex = 24;
			this.hoursPicker.TabStop = false;
			// 
			// closeBtn
			// 
			this.closeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.closeBtn.Location = new System.Drawing.Point(248, 208);
			this.closeBtn.Name = "closeBtn";
			this.closeBtn.Size = new System.Drawing.Size(104, 20);
			this.closeBtn.TabIndex = 23;
			this.closeBtn.Text = "Always &closed";
			this.closeBtn.Click += new System.EventHandler(this.closeBtn_Click);
			// 
			// summaryLabel
			// 
			this.summaryLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.summaryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.summaryLabel.Location = new System.Drawing.Point(8, 0);
			this.summaryLabel.Name = "summaryLabel";
			this.summaryLabel.Size = new System.Drawing.Size(336, 48);
			this.summaryLabel.TabIndex = 22;
			// 
			// mid2Label
			// 
			this.mid2Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.mid2Label.BackColor = System.Drawing.Color.Transparent;
			this.mid2Label.Location = new System.Drawing.Point(8, 192);
			this.mid2Label.Name = "mid2Label";
			this.mid2Label.Size = new System.Drawing.Size(48, 16);
			this.mid2Label.TabIndex = 21;
			this.mid2Label.Text = "12 mid";
			this.mid2Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// mid1Label
			// 
			this.mid1Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.mid1Label.BackColor = System.Drawing.Color.Transparent;
			this.mid1Label.Location = new System.Drawing.Point(8, 58);
			this.mid1Label.Name = "mid1Label";
			this.mid1Label.Size = new System.Drawing.Size(48, 16);
			this.mid1Label.TabIndex = 20;
			this.mid1Label.Text = "12 mid";
			this.mid1Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// am3Label
			// 
			this.am3Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.am3Label.BackColor = System.Drawing.Color.Transparent;
			this.am3Label.Location = new System.Drawing.Point(8, 82);
			this.am3Label.Name = "am3Label";
			this.am3Label.Size = new System.Drawing.Size(48, 16);
			this.am3Label.TabIndex = 19;
			this.am3Label.Text = "3 am";
			this.am3Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// am6Label
			// 
			this.am6Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.am6Label.BackColor = System.Drawing.Color.Transparent;
			this.am6Label.Location = new System.Drawing.Point(8, 98);
			this.am6Label.Name = "am6Label";
			this.am6Label.Size = new System.Drawing.Size(48, 16);
			this.am6Label.TabIndex = 18;
			this.am6Label.Text = "6 am";
			this.am6Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// am9Label
			// 
			this.am9Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.am9Label.BackColor = System.Drawing.Color.Transparent;
			this.am9Label.Location = new System.Drawing.Point(8, 114);
			this.am9Label.Name = "am9Label";
			this.am9Label.Size = new System.Drawing.Size(48, 16);
			this.am9Label.TabIndex = 17;
			this.am9Label.Text = "9 am";
			this.am9Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// pm3Label
			// 
			this.pm3Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.pm3Label.BackColor = System.Drawing.Color.Transparent;
			this.pm3Label.Location = new System.Drawing.Point(8, 144);
			this.pm3Label.Name = "pm3Label";
			this.pm3Label.Size = new System.Drawing.Size(48, 16);
			this.pm3Label.TabIndex = 16;
			this.pm3Label.Text = "3 pm";
			this.pm3Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// pm6Label
			// 
			this.pm6Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.pm6Label.BackColor = System.Drawing.Color.Transparent;
			this.pm6Label.Location = new System.Drawing.Point(8, 160);
			this.pm6Label.Name = "pm6Label";
			this.pm6Label.Size = new System.Drawing.Size(48, 16);
			this.pm6Label.TabIndex = 15;
			this.pm6Label.Text = "6 pm";
			this.pm6Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// pm9Label
			// 
			this.pm9Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.pm9Label.BackColor = System.Drawing.Color.Transparent;
			this.pm9Label.Location = new System.Drawing.Point(8, 176);
			this.pm9Label.Name = "pm9Label";
			this.pm9Label.Size = new System.Drawing.Size(48, 16);
			this.pm9Label.TabIndex = 14;
			this.pm9Label.Text = "9 pm";
			this.pm9Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// satLabel
			// 
			this.satLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.satLabel.AutoSize = true;
			this.satLabel.Location = new System.Drawing.Point(316, 48);
			this.satLabel.Name = "satLabel";
			this.satLabel.Size = new System.Drawing.Size(21, 16);
			this.satLabel.TabIndex = 13;
			this.satLabel.Text = "Sat";
			this.satLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// friLabel
			// 
			this.friLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.friLabel.AutoSize = true;
			this.friLabel.Location = new System.Drawing.Point(276, 48);
			this.friLabel.Name = "friLabel";
			this.friLabel.Size = new System.Drawing.Size(17, 16);
			this.friLabel.TabIndex = 12;
			this.friLabel.Text = "Fri";
			this.friLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// thuLabel
			// 
			this.thuLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.thuLabel.AutoSize = true;
			this.thuLabel.Location = new System.Drawing.Point(236, 48);
			this.thuLabel.Name = "thuLabel";
			this.thuLabel.Size = new System.Drawing.Size(24, 16);
			this.thuLabel.TabIndex = 11;
			this.thuLabel.Text = "Thu";
			this.thuLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// wedLabel
			// 
			this.wedLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.wedLabel.AutoSize = true;
			this.wedLabel.Location = new System.Drawing.Point(186, 48);
			this.wedLabel.Name = "wedLabel";
			this.wedLabel.Size = new System.Drawing.Size(27, 16);
			this.wedLabel.TabIndex = 10;
			this.wedLabel.Text = "Wed";
			this.wedLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// tueLabel
			// 
			this.tueLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.tueLabel.AutoSize = true;
			this.tueLabel.Location = new System.Drawing.Point(148, 48);
			this.tueLabel.Name = "tueLabel";
			this.tueLabel.Size = new System.Drawing.Size(24, 16);
			this.tueLabel.TabIndex = 9;
			this.tueLabel.Text = "Tue";
			this.tueLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// openBtn
			// 
			this.openBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.openBtn.Location = new System.Drawing.Point(144, 208);
			this.openBtn.Name = "openBtn";
			this.openBtn.Size = new System.Drawing.Size(96, 20);
			this.openBtn.TabIndex = 8;
			this.openBtn.Text = "Always &open";
			this.openBtn.Click += new System.EventHandler(this.openBtn_Click);
			// 
			// sunLabel
			// 
			this.sunLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.sunLabel.AutoSize = true;
			this.sunLabel.Location = new System.Drawing.Point(68, 48);
			this.sunLabel.Name = "sunLabel";
			this.sunLabel.Size = new System.Drawing.Size(24, 16);
			this.sunLabel.TabIndex = 7;
			this.sunLabel.Text = "Sun";
			this.sunLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// monLabel
			// 
			this.monLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.monLabel.AutoSize = true;
			this.monLabel.Location = new System.Drawing.Point(108, 48);
			this.monLabel.Name = "monLabel";
			this.monLabel.Size = new System.Drawing.Size(26, 16);
			this.monLabel.TabIndex = 6;
			this.monLabel.Text = "Mon";
			this.monLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// noonLabel
			// 
			this.noonLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.noonLabel.BackColor = System.Drawing.Color.Transparent;
			this.noonLabel.Location = new System.Drawing.Point(8, 130);
			this.noonLabel.Name = "noonLabel";
			this.noonLabel.Size = new System.Drawing.Size(48, 16);
			this.noonLabel.TabIndex = 5;
			this.noonLabel.Text = "12 noon";
			this.noonLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// Note
			// 
			this.Note.Controls.Add(this.notebox);
			this.Note.Location = new System.Drawing.Point(4, 22);
			this.Note.Name = "Note";
			this.Note.Size = new System.Drawing.Size(360, 230);
			this.Note.TabIndex = 2;
			this.Note.Text = "Note";
			// 
			// notebox
			// 
			this.notebox.AllowDrop = true;
			this.notebox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.notebox.DetectUrls = false;
			this.notebox.Location = new System.Drawing.Point(8, 8);
			this.notebox.Name = "notebox";
			this.notebox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			this.notebox.Size = new System.Drawing.Size(344, 216);
			this.notebox.TabIndex = 1;
			this.notebox.Text = "";
			this.notebox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.notebox_KeyDown);
			this.notebox.DragDrop += new System.Windows.Forms.DragEventHandler(this.notebox_DragDrop);
			this.notebox.DragEnter += new System.Windows.Forms.DragEventHandler(this.notebox_DragEnter);
			// 
			// PlaceDetails
			// 
			this.Controls.Add(this.placesTabs);
			this.Controls.Add(this.placeBox);
			this.Controls.Add(this.placeLabel);
			this.Controls.Add(this.placeIcon);
			this.Name = "PlaceDetails";
			this.Size = new System.Drawing.Size(368, 288);
			this.placesTabs.ResumeLayout(false);
			this.includesTab.ResumeLayout(false);
			this.hoursTab.ResumeLayout(false);
			this.Note.ResumeLayout(false);
			this.ResumeLayout(false);
			}catch{}
		}
		#endregion

		private void includedPlaces_Resize(object sender, System.EventArgs e)
		{
			// The name column fills whatever width the 22-pixel checkbox column leaves; a client
			// width of 340 gives 318.
			includedHeader.Width = includedPlaces.ClientSize.Width - checkColumn.Width;
		}

		private void placeBox_GotFocus(object sender, EventArgs e)
		{
			// The control must be hosted in an LBForm, or this cast throws.
			LBForm form = (LBForm)this.TopLevelControl;
			form.TextGainedFocus(placeBox);
		}

		private void placeBox_LostFocus(object sender, EventArgs e)
		{
			LBForm form = (LBForm)this.TopLevelControl;
			form.TextLostFocus(placeBox);
			// Skipped while FinishAction's message box has taken focus, which avoids finishing the
			// same rename again in the middle of handling it.
			if ( !mExpectingLossOfFocus ) mContext.ActionQueue.FinishPendingAction();
		}

		public String DayRangeToText(int startDay, int endDay)
		{
			// Equal days give one name, adjacent days are joined with the name separator, and
			// wider spans use a dash. With the designer texts, (1,2) gives "Mon, Tue" and (1,3)
			// gives "Mon-Wed".
			if ( startDay == endDay ) return mDayLabels[startDay].Text;

			StringBuilder sb = new StringBuilder(mDayLabels[startDay].Text);
			if ( startDay == endDay - 1 )
				sb.Append(StrUtils.Localized(", ", "day name separator"));
			else sb.Append(StrUtils.Localized("-", "day range separator"));
			sb.Append(mDayLabels[endDay].Text);
			return sb.ToString();
		}

		public static String TimeSlotToText(int timeSlot)
		{
			// A slot is half an hour and a tick is 100 ns, so slot 19 is 19·1800·10^7 ticks, which
			// is 9:30. The long cast keeps slot 48 (8.64·10^11 ticks) from overflowing int; that
			// slot lands on midnight of the next day.
			DateTime dt = new DateTime((long)timeSlot*30*60*10000000);
			return dt.ToString(Utils.ShortTimePattern);
		}

		public static String TimeRangeToText(int startSlot, int endSlot)
		{
			StringBuilder sb = new StringBuilder(TimeSlotToText(startSlot));
			sb.Append(StrUtils.Localized("-", "time range separator")).Append(TimeSlotToText(endSlot));
			return sb.ToString();
		}

		public String DaysToText(int dayBits)
		{
			// Bit i is day i, so 0x3e (bits 1 to 5) is Monday to Friday. Runs of set bits become
			// ranges: 0x4B (bits 0, 1, 3, 6) gives "Sun, Mon, Wed, Sat", because runs do not wrap
			// from Saturday to Sunday.
			if ( dayBits == 0 ) return "";
			if ( dayBits == 0x3e ) return StrUtils.Localized("Weekdays", "");
			StringBuilder sb = new StringBuilder();
			int start = -1;
			for ( int i = 0 ; i < 7 ; ++i )
			{
				if ( (dayBits & (1 << i)) != 0 )
				{
					if ( start == -1 ) start = i;
				}
				else if ( start != -1 )
				{
					if ( sb.Length > 0 )
						sb.Append(StrUtils.Localized(", ", "day name separator"));
					sb.Append(DayRangeToText(start, i-1));
					start = -1;
				}
			}
			// A run that reaches Saturday never meets a clear bit inside the loop, so it is closed
			// here.
			if ( start != -1 )
			{
				if ( sb.Length > 0 )
					sb.Append(StrUtils.Localized(", ", "day name separator"));
				sb.Append(DayRangeToText(start, 6));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Scans the 48 half-hour slots for runs of open slots. Each range ends at the first closed
		/// slot, so slots 18 to 33 open give the range 9:00 to 17:00.
		/// </summary>
		public String DayHoursToText(Hours hours, int day)
		{
			if (hours.AlwaysOpenOnDay(day)) return StrUtils.Localized("Always open", "");
			if (hours.AlwaysClosedOnDay(day)) return StrUtils.Localized("Always closed", "");
			
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			int start = -1;
			for ( int i = 0 ; i <= 47 ; ++i )
			{
				if ( hours.IsOpenAt(day, i) )
				{
					if ( start == -1 ) start = i;
				}
				else if ( start != -1 )
				{
					if ( sb.Length > 0 )
						sb.Append(StrUtils.Localized(", ", "separator between time ranges on same day"));
					sb.Append( TimeRangeToText(start, i) );
					start = -1;
				}
			}
			if ( start != -1 )
			{
				if ( sb.Length > 0 )
					sb.Append(StrUtils.Localized(", ", "separator between time ranges on same day"));
				// A run still open at the last slot ends at slot 48, which formats as midnight.
				sb.Append( TimeRangeToText(start, 48) );
			}
			
			return sb.ToString();
		}

		public String HoursToText(Hours hours)
		{
			if (hours.AlwaysOpen()) return StrUtils.Localized("Always open", "");
			if (hours.AlwaysClosed()) return StrUtils.Localized("Always closed", "");
			
			// groupedDays marks days already printed. Each remaining day that is not always closed
			// collects the later days with identical hours, so Monday to Friday with the same
			// hours prints once as "Weekdays: …". Closed days are left out entirely.
			int groupedDays = 0;
			StringBuilder sb = new StringBuilder();
			for ( int i = 0 ; i < 7 ; ++i )
			{
				if ( ((groupedDays & (1 << i)) == 0) && !hours.AlwaysClosedOnDay(i) )
				{
					if ( sb.Length > 0 ) sb.Append(StrUtils.Localized("; ", "separator between hours on different days"));

					int days = 1 << i;
					for ( int j = i + 1 ; j < 7 ; ++j )
					{
						if ( hours.DaysHaveSameHours(i, j) ) days |= (1 << j);
					}
					sb.Append(DaysToText(days));
					sb.Append(StrUtils.Localized(": ", "separator between day and hours"));
					sb.Append(DayHoursToText(hours, i));
					groupedDays |= days;
				}
			}
			return sb.ToString();
		}

		public void HoursChanged()
		{
			// Applies to mContext.SelectedPlace; the model change returns through
			// ChangedPlaceHours, which redraws the picker and the summary.
			mContext.Perform(StrUtils.Localized("Change Hours", ""), new RenreVo.SetPlaceHoursAction(mContext.SelectedPlace,hoursPicker.Hours));
		}

		public  void ChangedPlaceHours( Place place )
		{
			if ( place == mContext.SelectedPlace )
			{
				// The check is against the context's selected place, not mPlace.
				this.hoursPicker.Hours = place.Hours;
				this.summaryLabel.Text = HoursToText(place.Hours);
			}
		}

		public void ChangedPlaceNotes( RenreVo.Place place )
		{
			if ( place == mContext.SelectedPlace )
			{
				this.notebox.Rtf = null;
				this.notebox.Text = place.Notes;
			}
		}

		private void openBtn_Click(object sender, System.EventArgs e)
		{
			// Uses a freshly constructed Hours, while closeBtn explicitly clears every slot.
			mContext.Perform(StrUtils.Localized("Change Hours", ""), new RenreVo.SetPlaceHoursAction(mContext.SelectedPlace,new Hours()));
		}

		private void closeBtn_Click(object sender, System.EventArgs e)
		{
			Hours hours = new Hours();
			// Days 0 to 6 and slots 0 to 47 are all set to false, so every half hour of the week
			// is closed.
			hours.SetSlots(0, 6, 0, 47, false);
			mContext.Perform(StrUtils.Localized("Change Hours", ""), new RenreVo.SetPlaceHoursAction(mContext.SelectedPlace,hours));
		}

		private void includedPlaces_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// ItemCheck fires before the check state changes, so e.NewValue is the state the user
			// is asking for; the resulting model change comes back through ChangedIncludedPlaces.
			Place place = (Place)includedPlaces.Items[e.Index].Tag;
			if ( !mUpdatingIncluded ) mContext.Perform( StrUtils.Localized(e.NewValue == CheckState.Checked ?"Add Included Place" : "Remove Included Place", "menu item for undoing Add/Remove Include Place") , new RenreVo.SetIncludedPlaceAction(mPlace, place, e.NewValue == CheckState.Checked));
		}

		private void includedPlaces_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			includedHeader.Width = includedPlaces.ClientSize.Width - checkColumn.Width;
		}

		private void CreatedPlace(Place place)
		{
			ListViewItem item = new ListViewItem( new String[] { "", place.Name} );
			item.Tag = place;
			includedPlaces.Items.Add(item);
		}

		private void DeletedPlace( Place oldPlace, Place substitute )
		{
			// Drops the held-out item if it belongs to the deleted place; it is no longer in the
			// list, so the loop won't find it.
			if ( mCurrentItem != null && (Place)mCurrentItem.Tag == oldPlace ) mCurrentItem = null;
			foreach ( ListViewItem item in includedPlaces.Items )
			{
				if ( (Place)item.Tag == oldPlace )
				{
					// If the control has never been shown, it is made visible just for the removal
					// and then hidden again, and mFirstTime is cleared.
					if ( !Visible && mFirstTime )
					{
						Visible = true;
						includedPlaces.Items.Remove(item);
						Visible = false;
						mFirstTime = false;
					}
					else includedPlaces.Items.Remove(item);
					// Leaves right after Remove, because continuing the foreach over a changed
					// collection would throw.
					break;
				}
			}
		}
		
		public void FinishAction(ActionQueue queue, Control control, ActionFilter filter)
		{
			// Called for the control whose edit is pending. With no selected place nothing is
			// recorded.
			Place place = mContext.SelectedPlace;
			if ( place == null ) return;
			if ( control == placeBox )
			{
				if ( placeBox.Text == "" )
				{
					// An empty name is refused: the flag covers the focus loss caused by the
					// message box, focus is returned to the name box, and the pending edit is
					// undone.
					mExpectingLossOfFocus = true;
					MessageBox.Show(StrUtils.Localized("You cannot rename a place with an empty name.", ""));
					mExpectingLossOfFocus = false;
					placeBox.Focus();
					mContext.ActionQueue.Undo();
				}
				else queue.ReplacePendingAction( StrUtils.Localized("Change Place Name", ""), new RenreVo.SetPlaceNameAction(place, placeBox.Text), filter);
			}
			else if (control == notebox )
			{
				// The notes action is passed without the filter that the rename uses.
				queue.ReplacePendingAction( StrUtils.Localized("Change Place Notes", ""), new RenreVo.SetPlaceNotesAction(place, notebox.Text) );
			}
		}

		private void HandleKeyDown(System.Windows.Forms.KeyEventArgs e, bool returnFinishes)
		{
			// Alt or control modifier keys mean the user's going for a tool, but
			// shift doesn't - users do shifted letters to get capitals.
			if ( e.Alt || e.Control || e.KeyCode == Keys.ShiftKey ) return;
			
			LBForm form = (LBForm)this.TopLevelControl;
			// In placeBox, Return finishes the edit and is marked handled so no line break is
			// inserted. notebox passes false, so there Return is plain typing.
			if ( returnFinishes && e.KeyCode == Keys.Return )
			{
				form.Context.ActionQueue.FinishPendingAction();
				e.Handled = true;
			}
			else form.StartTyping();
		}

		private void placeBox_KeyDown(object sender, KeyEventArgs e)
		{
			HandleKeyDown(e, true);
		}

		private void RenamedPlace( RenreVo.Place place )
		{
			if ( place == mPlace )
			{
				this.placeBox.Rtf = null;
				this.placeBox.Text = place.Name;
			}
			// Update includes item
			if ( mCurrentItem != null && (Place)mCurrentItem.Tag == place )
				mCurrentItem.SubItems[1].Text = place.Name;
			else foreach ( ListViewItem item in includedPlaces.Items )
			{
				if ( (Place)item.Tag == place ) { item.SubItems[1].Text = place.Name; break; }
			}
		}

		private void notebox_GotFocus(object sender, EventArgs e)
		{
			LBForm form = (LBForm)this.TopLevelControl;
			form.TextGainedFocus(notebox);
		}

		private void notebox_LostFocus(object sender, EventArgs e)
		{
			LBForm form = (LBForm)this.TopLevelControl;
			form.TextLostFocus(notebox);
			// Unlike placeBox, there is no guard flag here, so leaving the note box always
			// finishes the pending action.
			mContext.ActionQueue.FinishPendingAction();
		}

		private void notebox_KeyDown(object sender, KeyEventArgs e)
		{
			HandleKeyDown(e, false);
		}

		private void placesTabs_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Also runs when the Place setter switches tabs in code.
			if ( placesTabs.SelectedTab == Note )
			{
				notebox.Focus();	// Note: selecting the tab doesn't give the control keyboard focus.
			}
			
			LBForm form = (LBForm)this.TopLevelControl;
			// A tab change marks the form as modified.
			form.IsModified = true;
		}

		private void includedPlaces_Enter(object sender, System.EventArgs e)
		{
			// Every time we tab (or otherwise focus) the list, we want it to have an item selected.
			if ( includedPlaces.SelectedItems.Count == 0 && includedPlaces.Items.Count > 0 )
				includedPlaces.Items[0].Selected = includedPlaces.Items[0].Focused = true;
		}

		private void placeBox_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Dropping is handled by Utils with the target box and the context.
			Life_Balance.Utils.DragDrop(e, placeBox, mContext);
		}

		private void placeBox_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			Life_Balance.Utils.DragEnter(e);	
		}

		private void notebox_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			Life_Balance.Utils.DragDrop(e, notebox, mContext);
		}

		private void notebox_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			Life_Balance.Utils.DragEnter(e);
		}

		public Int16 SelectedIndex
		{
			// There are three tabs, so the value fits an Int16: 0 to 2, or -1 when no tab is
			// selected.
			get { return (Int16)placesTabs.SelectedIndex; }
			set { placesTabs.SelectedIndex = value; }
		}

		protected override void OnLayout(System.Windows.Forms.LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			
			// position day labels along their line
			float w = hoursPicker.Width/7.0f;
			// Centres each day label in one seventh of the picker's width; a width of 288 gives
			// columns of about 41.1 pixels, and the first centre sits 20.6 pixels in.
			float p = hoursPicker.Left + w/2;
			foreach ( Label label in mDayLabels )
			{
				label.Left = (int)p - label.Width/2;
				p += w;
			}
			
			// position time-slot labels
			float h = (float)hoursPicker.Height/(mSlotLabels.Length - 1);
			p = hoursPicker.Top;
			foreach ( Label label in mSlotLabels )
			{
				label.Top = (int)p - label.Height/2;
				p += h;
			}
		}
	}
}
