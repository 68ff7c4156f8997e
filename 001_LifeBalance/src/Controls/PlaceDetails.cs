/*
 * Edits one place: its name, the places it includes, its weekly opening hours with a text summary,
 * and its notes. User edits leave through mContext.Perform as action objects, or through
 * FinishAction, which turns pending text edits into name and notes actions. Results come back
 * through Context events (RenamedPlace, ChangedPlaceHours and the rest), which refresh the
 * controls. The shared state is mPlace, mCurrentItem (the list row for the edited place, kept out
 * of the list), and mUpdatingIncluded, which stops code-driven check changes from becoming
 * actions. Context must be set before Place, because the Place setter reads mContext and the
 * included list is built from it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using RenreVo;

namespace Life_Balance.Controls
{
	/// <summary>
	/// Implements IFinishable so the action queue can ask this panel to turn a pending name or
	/// notes edit into a concrete action.
	/// </summary>
	public class PlaceDetails : UserControl, IFinishable
	{
		//----------------------------------------
		// Constructors
		//----------------------------------------
		public PlaceDetails()
		{
			try 
			{
				InitializeComponent();

				// These focus handlers report the text boxes to the form and finish pending
				// actions when focus leaves.
				placeBox.GotFocus += new EventHandler(placeBox_GotFocus);
				placeBox.LostFocus += new EventHandler(placeBox_LostFocus);
			notebox.GotFocus += new EventHandler(notebox_GotFocus);
			notebox.LostFocus += new EventHandler(notebox_LostFocus);

			// The order is Sunday to Saturday, so index i is day i in DayRangeToText, in the 1 <<
			// i bits of DaysToText, and in the columns positioned by OnLayout.
			mDayLabels = new Label[] {sunLabel, monLabel, tueLabel, wedLabel, thuLabel, friLabel, satLabel};
			// Nine row labels mark the eight 3-hour bands, so midnight appears both at the top and
			// at the bottom.
			mSlotLabels = new Label[] {mid1Label, am3Label, am6Label, am9Label, noonLabel, pm3Label, pm6Label, pm9Label, mid2Label};

			// Only the time of day matters here; the label texts are rebuilt from
			// Utils.HoursPickerPattern in lower case, replacing the designer text.
			DateTime time = new DateTime(1, 1, 1, 0, 0, 0);
			mid1Label.Text = time.ToString(Utils.HoursPickerPattern).ToLower();

			time = time.AddHours(3.0);
			am3Label.Text = time.ToString(Utils.HoursPickerPattern).ToLower();

			time = time.AddHours(3.0);
			am6Label.Text = time.ToString(Utils.HoursPickerPattern).ToLower();

			time = time.AddHours(3.0);
			am9Label.Text = time.ToString(Utils.HoursPickerPattern).ToLower();

			time = time.AddHours(3.0);
			noonLabel.Text = time.ToString(Utils.HoursPickerPattern).ToLower();

			time = time.AddHours(3.0);
			pm3Label.Text = time.ToString(Utils.HoursPickerPattern).ToLower();

			time = time.AddHours(3.0);
			pm6Label.Text = time.ToString(Utils.HoursPickerPattern).ToLower();

			time = time.AddHours(3.0);
			pm9Label.Text = time.ToString(Utils.HoursPickerPattern).ToLower();

			time = time.AddHours(3.0);
			// After eight 3-hour steps the time is 24:00, which rolls over to midnight of the next
			// day, so this label shows midnight again.
			mid2Label.Text = time.ToString(Utils.HoursPickerPattern).ToLower();

			// The picker gets 9 lines, matching the row labels that OnLayout spaces over its
			// height.
			hoursPicker.NumSlotLines = mSlotLabels.Length;
			hoursPicker.DetailsPanel = this;

			// Rows sort by the place-name column, not by the empty checkbox column.
			includedPlaces.ListViewItemSorter = new IncludedItemComparer();

			checkColumn.TextAlign = HorizontalAlignment.Right;
		}
		catch
		{
		}
		}

		//----------------------------------------
		// Dispose
		//----------------------------------------
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		//----------------------------------------
		// Context property
		//----------------------------------------
		public Context Context
		{
			set
			{
				// Setting a Context takes a snapshot of the alphabetical places and builds one row
				// per place, including rows that UpdateIncludedPlaces will later hide for the
				// edited place.
				mContext = value;
				
				if (mContext != null)
				{
					mAlphabeticPlaces = mContext.GetAlphabeticPlaces();
					CreateIncludedPlaces();
					
					// Each set subscribes these handlers on the new context.
					mContext.OnRenamedPlace += new RenamedPlaceHandler(RenamedPlace);
					mContext.OnChangedIncludedPlaces += new ChangedIncludedPlacesHandler(ChangedIncludedPlaces);
					mContext.OnChangedPlaceHours += new ChangedPlaceHoursHandler(ChangedPlaceHours);
					mContext.OnChangedPlaceNotes += new ChangedPlaceNotesHandler(ChangedPlaceNotes);
					mContext.OnCreatedPlace += new CreatedPlaceHandler(CreatedPlace);
					mContext.OnDeletedPlace += new DeletedPlaceHandler(DeletedPlace);
				}
			}
		}

		//----------------------------------------
		// Place property
		//----------------------------------------
		public Place Place
		{
			get
				{return mPlace;}

			set
			{
				// With a place, every control is reloaded from it; with null, the hidden row goes
				// back into the list and the panel hides.
				mPlace = value;
				
				if (mPlace != null)
				{
					this.SuspendLayout();
					
					placeBox.Rtf = "";	// kill bold formatting that we get from the RTF file
					placeBox.Text = mPlace.Name;
					
					hoursPicker.Hours = mPlace.Hours;
					summaryLabel.Text = HoursToText(mPlace.Hours);
					
					if (mFirstTime)
					{
						Visible = true;
						mFirstTime = false;
					}

					// This must run after mPlace is assigned, because it finds the edited place's
					// row by comparing each row against mPlace.
					UpdateIncludedPlaces();
					
					notebox.Rtf = "";		// kill bold formatting that we get from the RTF file
					notebox.Text = mPlace.Notes;
					
					ResumeLayout();
					Visible = true;
					
					// When the context points at a text field, the Note tab opens with that
					// character range selected and focused.
					if (mContext.SelectedField == Context.FieldType.kTextField)
					{
						placesTabs.SelectedTab = Note;
						notebox.SelectionStart = mContext.SelectedFieldStart;
						notebox.SelectionLength = mContext.SelectedFieldLength;
						notebox.Focus();
					}
				}
		
				else
				{
					// Putting the held-out row back keeps the list complete while no place is
					// shown; the flag keeps any ItemCheck raised by the add from being recorded as
					// an action.
					if (mCurrentItem != null)	// current item can be null on creation
					{
						mUpdatingIncluded = true;
							includedPlaces.Items.Add(mCurrentItem);
						mUpdatingIncluded = false;
					
						mCurrentItem = null;
					}
					
					Visible = false;
				}
			}
		}
		
		//----------------------------------------
		// Private Methods
		//----------------------------------------
		private void CreateIncludedPlaces()
		{
			// Rebuilds every row from mAlphabeticPlaces; column 0 is left blank for the checkbox,
			// and Tag carries the Place for later handlers.
			if (mAlphabeticPlaces != null)
			{
				includedPlaces.BeginUpdate();
				includedPlaces.Items.Clear();
				
				foreach (Place place in mAlphabeticPlaces)
				{
					ListViewItem item = new ListViewItem(new string[] {"", place.Name});
					item.Tag = place;

					includedPlaces.Items.Add(item);
				}
				
				includedPlaces.EndUpdate();
			}
		}

		/// <summary>
		/// Swaps which row is hidden: the edited place's own row is taken out of the list. Example:
		/// rows A, B, C with B being edited, then C is selected. The loop finds C's row, gives the
		/// held B row its check state (does C include B?), and records C's row as mCurrentItem. B
		/// is then re-added and C's row removed. Each other row is checked only if mPlace includes
		/// its place.
		/// </summary>
		private void UpdateIncludedPlaces()
		{
			mUpdatingIncluded = true;
			
			ListViewItem oldCurrentItem = null;
			ListViewItem newCurrentItem = null;
				
			includedPlaces.BeginUpdate();

			foreach (ListViewItem item in includedPlaces.Items)
			{
				Place place = (Place) item.Tag;

				if (place == mPlace)
				{
					newCurrentItem = mCurrentItem;
					if (newCurrentItem != null)
						newCurrentItem.Checked = mPlace.IncludesPlace((Place)newCurrentItem.Tag);
					
					mCurrentItem = item;
					oldCurrentItem = item;
				}

				else
					item.Checked = mPlace.IncludesPlace(place);
			}
			
			// The add and the remove happen after the loop, so the collection is not changed while
			// it is being enumerated.
			if (newCurrentItem != null)
			{
				try
					{includedPlaces.Items.Add(newCurrentItem);}		// can throw if already comtains item
				catch (ArgumentException)
				{
					// Ignore.
				}
			}
			
			if (oldCurrentItem != null)
				includedPlaces.Items.Remove(oldCurrentItem);		// this can throw while we are testing changes to included places
			
			// Sorting puts the re-added row back at its alphabetical position.
			includedPlaces.Sort();
			includedPlaces.EndUpdate();
						
			mUpdatingIncluded = false;
		}

		//----------------------------------------
		// Event Handlers
		//----------------------------------------
		private void ChangedIncludedPlaces(Place place)
		{
			// Changes to other places' includes leave this list untouched.
			if (place == mPlace)
				UpdateIncludedPlaces();
		}

		//--------------------------------------------------------------------
		private void InitializeComponent()
		{
			try
			{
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
			this.hoursPicker = new Life_Balance.Controls.HoursPicker();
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
			this.placesTabs.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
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
			this.includedPlaces.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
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
			this.hoursPicker.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.hoursPicker.Cursor = System.Windows.Forms.Cursors.Cross;
			this.hoursPicker.Location = new System.Drawing.Point(64, 64);
			this.hoursPicker.Name = "hoursPicker";
			this.hoursPicker.Size = new System.Drawing.Size(288, 139);
			this.hoursPicker.TabIndex = 24;
			this.hoursPicker.TabStop = false;
			// 
			// closeBtn
			// 
			this.closeBtn.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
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
			this.mid2Label.TextAlign = System.Drawing.ContentAlignment.TopRight;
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
			this.mid1Label.TextAlign = System.Drawing.ContentAlignment.TopRight;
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
			this.am3Label.TextAlign = System.Drawing.ContentAlignment.TopRight;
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
			this.am6Label.TextAlign = System.Drawing.ContentAlignment.TopRight;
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
			this.am9Label.TextAlign = System.Drawing.ContentAlignment.TopRight;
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
			this.pm3Label.TextAlign = System.Drawing.ContentAlignment.TopRight;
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
			this.pm6Label.TextAlign = System.Drawing.ContentAlignment.TopRight;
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
			this.pm9Label.TextAlign = System.Drawing.ContentAlignment.TopRight;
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
			this.satLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
			this.friLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
			this.thuLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
			this.wedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
			this.tueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// openBtn
			// 
			this.openBtn.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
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
			this.sunLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
			this.monLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
			this.noonLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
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
			this.notebox.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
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

			}
			catch
			{
			}
		}
		
		//--------------------------------------------------------------------
		private void includedPlaces_Resize(object sender, System.EventArgs e)
		{
			// The name column fills the rest of the width; a client width of 340 gives 340 - 22 =
			// 318.
			includedHeader.Width = includedPlaces.ClientSize.Width - checkColumn.Width;
		}

		private void placeBox_GotFocus(object sender, EventArgs e)
		{
			// The panel must be hosted in an LBForm; the cast throws otherwise.
			LBForm form = (LBForm) TopLevelControl;
			form.TextGainedFocus(placeBox);
		}
		
		private void placeBox_LostFocus(object sender, EventArgs e)
		{
			LBForm form = (LBForm) TopLevelControl;
			form.TextLostFocus(placeBox);

			// FinishAction sets mExpectingLossOfFocus while its message box is open, so the focus
			// that box takes does not finish the pending action a second time.
			if (!mExpectingLossOfFocus)							// this can happen if we get here when places are added/removed, or the user clicks a place icon
				mContext.ActionQueue.FinishPendingAction();
		}
		
		//--------------------------------------------------------------------
		public string DayRangeToText(int startDay, int endDay)
		{
			// A single day gives its label. Adjacent days are joined with a comma, so (1, 2) gives
			// "Mon, Tue". Longer runs use a dash, so (0, 3) gives "Sun-Wed".
			if (startDay == endDay)
				return mDayLabels[startDay].Text;
				
			StringBuilder text = new StringBuilder(mDayLabels[startDay].Text);
			
			if (startDay == endDay - 1)
				text.Append(StrUtils.Localized(", ", "day name separator"));
			
			else
				text.Append(StrUtils.Localized("-", "day range separator"));
				
			text.Append(mDayLabels[endDay].Text);
			
			return text.ToString();
		}

		//--------------------------------------------------------------------
		public static string TimeSlotToText(int timeSlot)
		{
			// Each slot is 30 minutes, so slot 19 is 19 * 1800 s = 9:30; slot 48 is 24 hours and
			// formats as midnight.
			DateTime time = new DateTime(timeSlot*30*60*TimeSpan.TicksPerSecond);
			return time.ToString(Utils.ShortTimePattern);
		}

		//--------------------------------------------------------------------
		public static string TimeRangeToText(int startSlot, int endSlot)
		{
			// The end slot is exclusive: slots 18 to 34 read as 9:00 to 17:00.
			StringBuilder text = new StringBuilder(TimeSlotToText(startSlot));
			text.Append(StrUtils.Localized("-", "time range separator")).Append(TimeSlotToText(endSlot));
			
			return text.ToString();
		}
		
		//--------------------------------------------------------------------
		// Note that everything can be summarized like this:
		// "Day1: Hours1; Day2[=Day1]..DayN[=Day1]: Hours2; [Day[=Day1]..[=Day1]]DayN: [Hours3]"
		// Where "=Day1" mean "if DayN has the same hours as Day1".
		public string DaysToText(int dayBits)
		{
			// Bit i stands for day i; no bits gives an empty string, and exactly bits 1 to 5
			// (Monday to Friday) give "Weekdays".
			if (dayBits == 0)
				return "";
			else if (dayBits == (0x02 | 0x04 | 0x08 | 0x10 | 0x20))		// mon-fri
				return StrUtils.Localized("Weekdays", "");
				
			StringBuilder text = new StringBuilder();
			int firstMatch = -1;
			
			// Each run of set bits closes at the first clear bit and is written as a range ending
			// at i - 1.
			for (int i = 0; i < 7; i++)
			{
				if ((dayBits & (1 << i)) != 0)
				{
					if (firstMatch == -1)
						firstMatch = i;
				}
				
				else if (firstMatch != -1)
				{
					if (text.Length > 0)
						text.Append(StrUtils.Localized(", ", "day name separator"));
						
					text.Append(DayRangeToText(firstMatch, i - 1));
						
					firstMatch = -1;
				}
			}
			
			// A run still open after Saturday is closed here. Example: 0x43 (bits 0, 1 and 6)
			// gives "Sun, Mon, Sat"; Saturday and Sunday are not joined across the week's end.
			if (firstMatch != -1)
			{
				if (text.Length > 0)
						text.Append(StrUtils.Localized(", ", "day name separator"));
				
				text.Append(DayRangeToText(firstMatch, 6));
			}
			
			return text.ToString();
		}

		public string DayHoursToText(Hours hours, int day)
		{
			if (hours.AlwaysOpenOnDay(day))
				return StrUtils.Localized("Always open", "");
				
			else if (hours.AlwaysClosedOnDay(day))
				return StrUtils.Localized("Always closed", "");
				
			StringBuilder text = new StringBuilder();

			int firstMatch = -1;

			// Scans the day's 48 half-hour slots for runs of open slots, closing each run at the
			// first closed slot.
			for (int i = 0; i < 48; i++)
			{
				if (hours.IsOpenAt(day, i))
				{
					if (firstMatch == -1)
						firstMatch = i;
				}
				
				else if (firstMatch != -1)
				{
					if (text.Length > 0)
						text.Append(StrUtils.Localized(", ", "separator between time ranges on same day"));
						
					text.Append(TimeRangeToText(firstMatch, i));
					firstMatch = -1;
				}
			}

			if (firstMatch != -1)
			{
				if (text.Length > 0)
					text.Append(StrUtils.Localized(", ", "separator between time ranges on same day"));

				// A run that reaches the end of the day ends at slot 48, which prints as midnight.
				text.Append(TimeRangeToText(firstMatch, 48));
			}
			
			return text.ToString();
		}
		
		public string HoursToText(Hours hours)
		{
			if (hours.AlwaysOpen())
				return StrUtils.Localized("Always open", "");
				
			else if (hours.AlwaysClosed())
				return StrUtils.Localized("Always closed", "");

			StringBuilder text = new StringBuilder();

			// Bit d is set once day d has been written as part of some group, so every later day
			// that matches it is skipped.
			int matchedDays = 0;
			
			for (int day = 0; day < 7; day++)
			{
				// Always-closed days are left out of the summary entirely.
				if ((matchedDays & (1 << day)) == 0 && !hours.AlwaysClosedOnDay(day))
				{
					if (text.Length > 0)
						text.Append(StrUtils.Localized("; ", "separator between hours on different days"));
					
					int matches = 1 << day;

					// Days with the same hours are grouped into one entry. Example: Sunday closed,
					// Monday to Friday 9 to 17, Saturday different. This gives "Weekdays:
					// 9:00-17:00; Sat: ...".
					for (int day2 = day + 1; day2 < 7; day2++)
					{
						if (hours.DaysHaveSameHours(day, day2))
							matches |= 1 << day2;
					}
					
					matchedDays |= matches;
					
					text.Append(DaysToText(matches));
					text.Append(StrUtils.Localized(": ", "separator between day and hours"));
					text.Append(DayHoursToText(hours, day));
				}
			}
			
			return text.ToString();
		}
		
		//--------------------------------------------------------------------
		public void HoursChanged()
		{
			// Records the picker's current hours as an undoable action on the context's selected
			// place.
			mContext.Perform(StrUtils.Localized("Change Hours", ""), new SetPlaceHoursAction(mContext.SelectedPlace, hoursPicker.Hours));
		}
		
		//--------------------------------------------------------------------
		public void ChangedPlaceHours(Place place)
		{
			// Only the selected place refreshes the picker and the summary.
			if (place == mContext.SelectedPlace)
			{
				hoursPicker.Hours = place.Hours;
				summaryLabel.Text = HoursToText(place.Hours);
			}
		}
		
		//--------------------------------------------------------------------
		public void ChangedPlaceNotes(Place place)
		{
			if (place == mContext.SelectedPlace)
			{
				notebox.Rtf = "";	// kill bold formatting that we get from the RTF file
				notebox.Text = place.Notes;
			}
		}
		
		//--------------------------------------------------------------------
		private void openBtn_Click(object sender, System.EventArgs e)
		{
			// Always open is recorded as a default-constructed Hours, the counterpart of
			// closeBtn_Click clearing every slot of one.
			Hours hours = new Hours();
			mContext.Perform(StrUtils.Localized("Change Hours", ""), new SetPlaceHoursAction(mContext.SelectedPlace, hours));
		}

		//--------------------------------------------------------------------
		private void closeBtn_Click(object sender, System.EventArgs e)
		{
			Hours hours = new Hours();
			// Days 0 to 6 and slots 0 to 47 cover every half hour of the week, all set to closed.
			hours.SetSlots(0, 6, 0, 47, false);
			mContext.Perform(StrUtils.Localized("Change Hours", ""), new SetPlaceHoursAction(mContext.SelectedPlace, hours));
		}

		//--------------------------------------------------------------------
		private void includedPlaces_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			Place included = (Place) includedPlaces.Items[e.Index].Tag;
			
			// e.NewValue is the state after the click: Checked records an add to mPlace's
			// includes, anything else a removal.
			if (!mUpdatingIncluded)
			{
				string verb = e.NewValue == CheckState.Checked ? "Add Included Place" : "Remove Included Place";
				mContext.Perform(StrUtils.Localized(verb, "menu item for undoing Add/Remove Include Place"), new SetIncludedPlaceAction(mPlace, included, e.NewValue == CheckState.Checked));
			}
		}
		
		//--------------------------------------------------------------------
		private void includedPlaces_Layout(object sender, LayoutEventArgs e)
		{
			// Layout events also resize the name column, the same way Resize does.
			includedHeader.Width = includedPlaces.ClientSize.Width - checkColumn.Width;
		}
		
		private void CreatedPlace(Place place)
		{
			// New places come in unchecked; the sorter places the new row by name.
			ListViewItem item = new ListViewItem(new string[] {"", place.Name});
			item.Tag = place;

			includedPlaces.Items.Add(item);
		}
		
		private void DeletedPlace(Place oldPlace, Place substitute)
		{
			if (mCurrentItem != null && (Place)mCurrentItem.Tag == oldPlace)
				mCurrentItem = null;
			foreach (ListViewItem item in includedPlaces.Items)
			{
				Place place = (Place) item.Tag;
				
				if (place == oldPlace)
				{
					// Before the first show, the row is removed while the panel is briefly made
					// visible, and mFirstTime is cleared as the Place setter would clear it.
					if (!Visible && mFirstTime)
					{
						Visible = true;
						includedPlaces.Items.Remove(item);
						Visible = false;
						mFirstTime = false;
					}

					else
						includedPlaces.Items.Remove(item);
					
					break;
				}
			}
		}

		//--------------------------------------------------------------------
		// Implement IFinishable
		public void FinishAction(ActionQueue queue, Control control, ActionFilter filter)
		{
			// With no selected place, nothing is finished.
			Place place = mContext.SelectedPlace;
			if (place == null)
				return;
				
			if (control == placeBox)
			{
				// An empty name is refused: the message box shows while focus loss is expected,
				// focus returns to the name box, and the pending edit is undone.
				if (placeBox.Text == "")
				{
					mExpectingLossOfFocus = true;
						MessageBox.Show(StrUtils.Localized("You cannot rename a place with an empty name.", ""));
					mExpectingLossOfFocus = false;
						
					placeBox.Focus();
					
					mContext.ActionQueue.Undo();
				}
				
				else
					queue.ReplacePendingAction(StrUtils.Localized("Change Place Name", ""), new SetPlaceNameAction(place, placeBox.Text), (ActionFilter) filter);
			}
			
			else if (control == notebox)
				queue.ReplacePendingAction(StrUtils.Localized("Change Place Notes", ""), new SetPlaceNotesAction(place, notebox.Text));
		}
		
		private void HandleKeyDown(KeyEventArgs e, bool returnFinishes)
		{
			// Alt or Ctrl combinations and a bare Shift are ignored here.
			if (e.Alt || e.Control || e.KeyCode == Keys.ShiftKey)
				return;
			
			LBForm form = (LBForm) this.TopLevelControl;
			
			// In the name box, Return finishes the edit and is marked handled so it does not reach
			// the text box; in the notes, Return is ordinary typing.
			if (returnFinishes && e.KeyCode == Keys.Return)
			{
				form.Context.ActionQueue.FinishPendingAction();
				e.SuppressKeyPress = true;
			}
			
			else
				form.StartTyping();
		}
		
		private void placeBox_KeyDown(object sender, KeyEventArgs e)
		{
			HandleKeyDown(e, true);
		}

		/// <summary>
		/// Writes the new name into the box when the renamed place is the edited one, and into its
		/// row: mCurrentItem, the row held for the edited place, or its row in the list.
		/// </summary>
		private void RenamedPlace(Place place)
		{
			if (place == mPlace)
			{
				placeBox.Rtf = "";		// kill bold formatting that we get from the RTF file
				placeBox.Text = place.Name;
			}
			
			if (mCurrentItem != null && (Place)mCurrentItem.Tag == place)
				mCurrentItem.SubItems[1].Text = place.Name;
			foreach (ListViewItem item in includedPlaces.Items)
			{
				if ((Place)item.Tag == place)
					item.SubItems[1].Text = place.Name;
			}
		}

		private void notebox_GotFocus(object sender, EventArgs e)
		{
			LBForm form = (LBForm) TopLevelControl;
			form.TextGainedFocus(notebox);
		}
		
		private void notebox_LostFocus(object sender, EventArgs e)
		{
			LBForm form = (LBForm) TopLevelControl;
			form.TextLostFocus(notebox);

			// Unlike the name box, leaving the notes always finishes the pending action.
			mContext.ActionQueue.FinishPendingAction();
		}
		
		private void notebox_KeyDown(object sender, KeyEventArgs e)
		{
			HandleKeyDown(e, false);
		}

		private void placesTabs_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Opening the Note tab moves focus to the notes; any tab change marks the form
			// modified.
			if  (placesTabs.SelectedTab == this.Note)
				notebox.Focus();
				
			((LBForm) this.TopLevelControl).IsModified = true;
		}

		private void includedPlaces_Enter(object sender, System.EventArgs e)
		{
			// Entering an unselected, non-empty list selects and focuses the first row so the
			// keyboard has a target.
			if (includedPlaces.SelectedItems.Count == 0 && includedPlaces.Items.Count > 0)
			{
				includedPlaces.Items[0].Selected      = true;
				includedPlaces.Items[0].Focused       = true;
			}
		}

		private void placeBox_DragDrop(object sender, DragEventArgs e)
		{
			Utils.DragDrop(e, placeBox, mContext);
		}

		private void placeBox_DragEnter(object sender, DragEventArgs e)
		{
			Utils.DragEnter(e);
		}

		private void notebox_DragDrop(object sender, DragEventArgs e)
		{
			Utils.DragDrop(e, notebox, mContext);
		}

		private void notebox_DragEnter(object sender, DragEventArgs e)
		{
			Utils.DragEnter(e);
		}

		public short SelectedIndex
		{
			// The tab index is exposed as a short.
			get {return (short) placesTabs.SelectedIndex;}
			set {placesTabs.SelectedIndex = value;}
		}
		
		protected override void OnLayout(LayoutEventArgs levent)
		{
			// After the base layout, the labels are centred on the picker's grid. For a width of
			// 288, xStep is about 41.1, and the Sunday label is centred near 64 + 20.6.
			base.OnLayout (levent);

			// Column labels.
			float xStep = hoursPicker.Width/7f;
			float x = hoursPicker.Left + xStep/2;

			foreach (Label label in mDayLabels)
			{
				label.Left = (int) x - label.Width/2;
				x += xStep;
			}

			// Row labels
			float yStep = hoursPicker.Height/(mSlotLabels.Length - 1f);
			// Rows are centred on 8 equal gaps starting at the picker's top edge; a height of 139
			// gives yStep 17.375, so the last label sits on the bottom edge.
			float y = hoursPicker.Top;

			foreach (Label label in mSlotLabels)
			{
				label.Top = (int) y - label.Height/2;
				y += yStep;
			}
		}

		/// <summary>
		/// Orders list rows by their place-name column using the culture-aware string.Compare; a
		/// null row compares as equal.
		/// </summary>
		protected class IncludedItemComparer : IComparer
		{
			// x and y are ListViewItems.
			public int Compare(object x, object y)
			{
				if (x == null || y == null)
					return 0;
					
				return string.Compare(((ListViewItem) x).SubItems[1].Text, ((ListViewItem) y).SubItems[1].Text);
			}
		}

		//----------------------------------------
		// Member Data
		//----------------------------------------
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
		/// Indexed by day, 0 for Sunday to 6 for Saturday.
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
		/// Top to bottom, from midnight to midnight in 3-hour steps.
		/// </summary>
		private System.Windows.Forms.Label[] mSlotLabels;
		private System.Windows.Forms.Label summaryLabel;
		private System.Windows.Forms.Button closeBtn;
		private Controls.HoursPicker hoursPicker;
		private System.Windows.Forms.RichTextBox notebox;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		private Place mPlace;
		private Context mContext;
		
		private Place[] mAlphabeticPlaces;
		/// <summary>
		/// The row for the place being edited; it stays out of the list while that place is shown
		/// and is re-added when another place or null is set.
		/// </summary>
		private ListViewItem mCurrentItem;
		
		/// <summary>
		/// True while code changes checkboxes or rows, so includedPlaces_ItemCheck records no
		/// action.
		/// </summary>
		private bool mUpdatingIncluded;
		/// <summary>
		/// Cleared when the panel is first made visible, by the Place setter or by DeletedPlace.
		/// </summary>
		private bool mFirstTime = true;
		
		private bool mExpectingLossOfFocus;
	}
}
