namespace Life_Balance
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Collections;
	using System.Windows.Forms;
	using System.Text;
	using System.Resources;
	using System.Drawing.Text;
	using System.Drawing.Printing;

	using ConduitMonitor;
	using RenreVo;

	using Context = RenreVo.Context;
	using StrUtils = RenreVo.StrUtils;
	using Action = RenreVo.Action;

	public class AppointmentList : UserControl, IPrintable
	{
		#region Private Variables

		private System.ComponentModel.IContainer components;
		private LifeBalanceDocument mDocument;
		private DateTime mStartRange, mEndRange;
		private AppointmentIterator mIterator = null;
		private System.Windows.Forms.ToolTip quickTips;
		private System.Windows.Forms.ToolTip slowTips;
		private static string sTTclick = StrUtils.Localized ("Click to display event details.");
		private ArrayList mStringSizes = new ArrayList ();
		private int mMaxX = 0, mMaxY = 0;
		private Appointment mLastAppt = null;
		private Point mDragPoint = Point.Empty;

		private short mColorBarWidth = 4;
		private short mLeftMargin = 0;
		PageSettings mPageSettings = null;
		#endregion
		#region Public Properties
		public LifeBalanceDocument Document
		{
			get
			{
				return this.mDocument;
			}
			set
			{
				this.mDocument = value;
				if (value != null)
				{
					mDocument.OnAppointmentScheduleChanging += new AppointmentScheduleChangingHandler (this.AppointmentScheduleChanging);
					mDocument.OnAppointmentScheduleChanged += new AppointmentScheduleChangedHandler (this.AppointmentScheduleChanged);
					mDocument.OnCreatedAppointment += new CreatedAppointmentHandler (this.CreatedAppointment);
					mDocument.OnDeletingAppointment += new DeletingAppointmentHandler (this.DeletingAppointment);
					mDocument.OnChangedWishName += new ChangedWishNameHandler (this.ChangedWishName);
				}
			}
		}

		public short ColorBarWidth
		{
			get
			{
				return this.mColorBarWidth;
			}
			set
			{
				if (value < 0)
					mColorBarWidth = 0;
				else
					mColorBarWidth = value;
			}
		}

		public short LeftMargin
		{
			get
			{
				return this.mLeftMargin;
			}
			set
			{
				if (value < 0)
					mLeftMargin = 0;
				else
					mLeftMargin = value;
			}
		}
		#endregion
		#region Constructors

		public AppointmentList()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Allow for smooth drawing
			this.SetStyle (ControlStyles.UserPaint, true);
			this.SetStyle (ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle (ControlStyles.DoubleBuffer, true);

			slowTips.SetToolTip (this, sTTclick);
		}

		public void SetTimeRange (DateTime startRange, DateTime endRange)
		{
			mStartRange = startRange;
			mEndRange = endRange;
			if (mDocument != null)
				mIterator = new AppointmentIterator (mDocument, mStartRange, mEndRange);
			this.Invalidate ();
		}

		#endregion
		#region Windows Forms Designer Support

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing)
				if (components != null)
					components.Dispose ();

			base.Dispose (disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.quickTips = new System.Windows.Forms.ToolTip(this.components);
            this.slowTips = new System.Windows.Forms.ToolTip(this.components);
            // 
            // quickTips
            // 
            this.quickTips.AutomaticDelay = 200;
            this.quickTips.AutoPopDelay = 4000;
            this.quickTips.InitialDelay = 100;
            this.quickTips.ReshowDelay = 40;
            // 
            // slowTips
            // 
            this.slowTips.AutomaticDelay = 4100;
            this.AllowDrop = true;
            this.Name = "AppointmentList";
        }
		#endregion

		// Paint the contents
		protected override void OnPaint (PaintEventArgs e)
		{
			DoPaint ( e.Graphics, false );
		}

		#region Draw and Mouse events
		public void DoPaint ( System.Drawing.Graphics graphics, bool isPrinting )
		{
			if (mIterator == null)
				return;

			// letter box shows the area in which we can draw; note that we currently do no clipping,
			// so if we make it too large, we'll spill into the scheduler's label column, and eventually
			// into the WishList, which we don't want to happen
			RectangleF letterBox;
			if (isPrinting)  // isPrinting means offset by left margin (not appropriate for On screen versions)
				letterBox = new RectangleF (mLeftMargin+ Bounds.X, Bounds.Y, Bounds.Width - mLeftMargin, Font.Height);
			else
				letterBox = new RectangleF (mLeftMargin, 0, Bounds.Width - mLeftMargin, Font.Height);

			// the Trim tells us to use ellipses if the text is too long to fit
			StringFormat formatter = new StringFormat ();
			formatter.Trimming = StringTrimming.EllipsisCharacter;

			// We'll keep track of where our text went so that we can respond to mouse clicks
			mStringSizes.Clear ();

			foreach (Appointment appt in mIterator)
			{
				// avoid drawing stuff beyond the end of our window
				if (letterBox.Top >= Bounds.Bottom)
					break;

				// we build up our appointment text in the string
				StringBuilder txt = new StringBuilder ();

				// Retrieve the associated wish
				Wish wish = mDocument.FindWish (appt);
				Color wishColor = LifeBalanceDocument.GetWishColor (wish);

				// draw a little colored rectangle representing the wish color
				using (SolidBrush barBrush = new SolidBrush (wishColor))
					graphics.FillRectangle (barBrush, letterBox.X - mLeftMargin, letterBox.Y, mColorBarWidth, letterBox.Height + 1);

				// draw a little warning if it's got annotations
				if (appt.HasAnnotations ())
				{
					graphics.DrawIcon (SystemIcons.Warning, new Rectangle (new Point ((int) (letterBox.X - mLeftMargin), (int) letterBox.Y), SystemInformation.SmallIconSize)); 
					letterBox.X += SystemInformation.SmallIconSize.Width + 4; // 4 pixel space
					letterBox.Width -= SystemInformation.SmallIconSize.Width;
				}

				// calculate where the wish name will go (just the first part)
				SizeF  wishSize = graphics.MeasureString (wish.Name, this.Font, int.MaxValue);
				// save one entry in the list for each appointment; we'll use the label size later for mouse clicks
				mStringSizes.Add (new RectangleF (letterBox.X, letterBox.Y, Math.Max (wishSize.Width + 1, letterBox.Width), Font.Height));
				mMaxX = (int) Math.Max (mMaxX, (letterBox.X + (int) wishSize.Width + 1));

				if (appt.IsSpecificTime)
				{
					// What if the time like "13:00" is longer than the wish like "Vacation!!"?
					// We make the time string shorter to fit the available space.
					string timeString = mIterator.AppointmentStartTime.ToString (Utils.ShortTimePattern);
					SizeF timeSize = graphics.MeasureString ( timeString, this.Font, int.MaxValue);
					if ((int) (wishSize.Width + timeSize.Width) >= letterBox.Width)
						txt.Append (Utils.VeryShortTimeString (mIterator.AppointmentStartTime));
					else
						txt.Append (timeString);
				}

				// highlight it if we've currently got that wish (or appt) selected
				if (wish == mDocument.SelectedWish || appt == mDocument.SelectedAppointment)
					using (Pen highlightPen = new Pen (wishColor))
						graphics.DrawRectangle (highlightPen, letterBox.X, letterBox.Y, letterBox.Width - 1, letterBox.Height);
				if (appt == mDocument.SelectedAppointment && mIterator.AppointmentStartTime.Date == mDocument.EffectiveSelectedAppointmentTime.Date)
					using (SolidBrush highlightBrush = new SolidBrush (wishColor))
						graphics.FillRectangle (highlightBrush, letterBox.X, letterBox.Y, letterBox.Width - 1, letterBox.Height);

				// add the wish next (after adding the time)
				txt.Append (" ").Append (wish.Name);

				// actually draw the string
				graphics.DrawString (txt.ToString(), this.Font, Brushes.DarkBlue, letterBox, formatter);

				// update the size...
				letterBox.Y += Font.Height;
				// ... and restore indicator to its original position.
				if (appt.HasAnnotations ())
				{
					letterBox.X -= SystemInformation.SmallIconSize.Width + 4; // 4 pixel space
					letterBox.Width += SystemInformation.SmallIconSize.Width;
				}
			}

			// record how big we think we need to be to hold all this text
			mMaxY = (int) Math.Max (mMaxY, (int) letterBox.Y);

			// if we're currently dragging a wish, display where that would be so far
			Image dragImage = ((LBForm) TopLevelControl).WishOutline.DragImage;
			if (mDragPoint != Point.Empty && dragImage != null)
			{
				graphics.DrawImage (dragImage,mDragPoint);
			}
		}

		protected override void OnMouseDown ( MouseEventArgs e )
		{
			// only the left mouse button selects or deselects
			if (e.Button == MouseButtons.Left)
			{
				// if they clicked inside the box of text, see what they hit
				if (e.Y <= mMaxY && e.X <= mMaxX)
				{
					int i = 0;

					this.Focus();

					// see if they clicked on a string representation...if so, select
					// the appointment; we use the index to keep track of where we are in the enumeration
					foreach (Appointment appt in mIterator)
					{
						if (i >= mStringSizes.Count)
							break;

						RectangleF hit = (RectangleF) mStringSizes[i];

						// define the area of the warning icon specially
						RectangleF annotationHit = new RectangleF (new PointF (0, hit.Y), SystemInformation.SmallIconSize);

						// if they clicked the annotation icon, open them up to be edited
						if (appt.HasAnnotations () && annotationHit.Contains (e.X, e.Y))
						{
							Reconcile (appt);
							return;
						}

						// otherwise, see if they clicked the wish itself
						if (hit.Contains (e.X, e.Y))
						{
							// found it!  OK, now select only the appointment.
							mDocument.Perform ("Select Event", new SelectAppointmentAction (mDocument, appt, mIterator.AppointmentStartTime));
							return;
						}
						i++;
					}
				}
				// if we get here, then no, they didn't click on the any string at all...so deselect
				// whatever was selected to start with.
				mDocument.Perform ("Deselect Event", new DeselectAction (mDocument));
			}
		}

		protected override void OnMouseMove ( MouseEventArgs e )
		{
			// quit as soon as they mouse beyond the max area; no point in looping through all of our items
			if (e.Y <= mMaxY && e.X <= mMaxX)
			{
				mIterator.Reset();
				mIterator.MoveNext();

				// Try doing it with our current cursor position (which avoids massive CPU hits)
				foreach (RectangleF hit in mStringSizes)
				{
					if (hit.Contains (e.X, e.Y))
					{
						// only do tips if the mouse is over a wish
						Cursor = Cursors.Hand;
						Appointment appt = (Appointment) mIterator.Current;
						if (appt == null)
							break;

						if (appt != mLastAppt)
						{
							quickTips.RemoveAll();
							slowTips.Active = false;

							// slow tips have a very long delay...we display the appointment
							// text in quicktips and the additional help in slowtips
							mLastAppt = appt;

							if (appt.IsSpecificTime)
							{
								string prefix;
								if (appt.Duration > TimeSpan.Zero)
									prefix = string.Format ("{0} - {1}", appt.StartTime.ToString (Utils.ShortTimePattern), (appt.StartTime + appt.Duration).ToString (Utils.ShortTimePattern));
								else
									prefix = appt.StartTime.ToString (Utils.ShortTimePattern);
								quickTips.SetToolTip (this, prefix + " " + appt.Wish.Name);
							}
							else
							{
								quickTips.SetToolTip (this, appt.Wish.Name);
							}

							// don't be fooled, this actually shows the slow tip
							slowTips.Active = true;
						}
						return;
					}
					mIterator.MoveNext();
				}
			}
			Cursor = Cursors.Default;
			quickTips.RemoveAll();
			slowTips.Active = false;
			mLastAppt = null;
		}

		// reconcile this annotated appointment
		private void Reconcile (Appointment appt)
		{
			// grab some data
			Wish parentWish = mDocument.FindWish (appt);
			LBForm parentForm = (LBForm) TopLevelControl;

			// do the reconciliation
			if (parentForm.ShowReconciliationDialog ( parentWish.Name, StrUtils.Localized("Event"), mDocument.FindAnnotations (appt)) == DialogResult.OK)
			{
				// process their return values
				ulong winner = parentForm.ReconciliationID;
				if (winner != this.mDocument.ContextID)
				{
					// update the appointment we're working on with the annotation given
					Appointment foundAppt = mDocument.FindAnnotation (appt, winner);
					appt.CopyFrom (foundAppt);
				}
				else
				{
					// bump the modification time up (since the winning appointment is from this document)
					appt.UpdateModificationStamp();
				}
				// either way, the appointment is changed from the original; lose its annotation
				mDocument.RemoveFromAnnotationIndex (appt);

				// we can't possibly undo this, since if we annotated appointment, it was probably entered on
				// a different machine!
				mDocument.ActionQueue.CantUndo ();

				Parent.Invalidate ();	// redraw
			}
		}

		#endregion

		#region Event handlers

		// Two methods that let us refresh if our document is changed.  We don't particularly care if
		// the appointment changes, except when it leaves or enters our viewing window
		private void AppointmentChanged (Appointment target)
		{
			if (target.OccursBetween (mStartRange, mEndRange))
			{
				if (mDocument != null)
					mIterator = new AppointmentIterator (mDocument, mStartRange, mEndRange);
				mStringSizes.Clear ();
				this.Invalidate ();
			}
		}

		private void AppointmentScheduleChanging (Appointment target)
		{
			AppointmentChanged (target);
		}

		private void AppointmentScheduleChanged (Appointment target)
		{
			AppointmentChanged (target);
		}

		public void CreatedAppointment (Appointment target)
		{
			if (target.OccursBetween (mStartRange, mEndRange))
			{
				if (mDocument != null)
					mIterator = new AppointmentIterator (mDocument, mStartRange, mEndRange);
				this.Invalidate ();
			}
		}

		public void DeletingAppointment (Appointment target)
		{
			AppointmentChanged (target);
		}

		public void ChangedWishName (Wish target)
		{
			// no need to refresh if this doesn't affect us (this could also be saved into
			// something other than a list box)
			foreach (Appointment appt in mIterator)
				if (mDocument.FindWish (appt) == target)
				{
					Refresh ();
					return;
				}
		}

		#endregion
		#region Support for Drag and Drop

		// the DragEnter events happen when the proposed drop actually passes into our rectangle
		protected override void OnDragEnter (DragEventArgs drgevent)
		{
			// we'll only accept wishes from our document
			if (drgevent.Data.GetDataPresent (typeof(Wish)))
			{
				Wish wish = (Wish) drgevent.Data.GetData(typeof (Wish));
				if (wish.WishContext == this.mDocument)
					drgevent.Effect = DragDropEffects.Move;
				else
					drgevent.Effect = DragDropEffects.None;
			}
			else
				drgevent.Effect = DragDropEffects.None;
		}
		
		// this happens when the proposed drop passes out of our rectangle
		// note that this event happens BEFORE the OnDragDrop event.
		protected override void OnDragLeave (EventArgs e)
		{
			// tell the LBForm (our parent) that we are finished dragging
			LBForm theForm = (LBForm) TopLevelControl;

			// if they dropped somewhere else, the dragged wish outline wouldn't be around, and
			// we'd leave ourselves with an outline destruct
			if (theForm.WishOutline.DragImage == null)
			{
				if (Parent is IDragFeedback)
				{
					(Parent as IDragFeedback).GiveDragFeedback (null, this);
				}
			}
			DragDone ();
		}

		// this happens when they've released the dragged object into our box
		protected override void OnDragDrop (DragEventArgs drgevent)
		{
			if (Parent is IDragFeedback)
			{
				(Parent as IDragFeedback).GiveDragFeedback (null, null);
			}

			DragDone ();

			// we'll only accept wishes from our document
			if (drgevent.Data.GetDataPresent (typeof(Wish)))
			{
				Wish wish = (Wish) drgevent.Data.GetData(typeof (Wish));

				if (wish.WishContext == mDocument)
				{
					// The CreateAppointmentAction will move and create.
					this.mDocument.Perform ("Create Event", new CreateAppointmentAction (mDocument, wish, this.mStartRange.Date + mDocument.DefaultAppointmentStartTime, false));
					return;
				}
			}
			drgevent.Effect = DragDropEffects.None;
		}

		// This happens when they're moving the wish past us
		protected override void OnDragOver (DragEventArgs drgevent)
		{
			// tell the LBForm (our parent) that we are being dragged over
			if (Parent is IDragFeedback)
			{
				(Parent as IDragFeedback).GiveDragFeedback (drgevent, this);
			}

			// We actually want to move the image around our client area, not just where the cursor tells us
			// to go (which is over by the wishlist
			Point offset = ((LBForm) TopLevelControl).WishOutline.DragOffset;
			mDragPoint = PointToClient (new Point (drgevent.X - offset.X, drgevent.Y - offset.Y));
			Invalidate ();
			Update ();
		}

		public void DragDone ()
		{
			if (IntersectsImage ())
				Invalidate ();
			mDragPoint = Point.Empty;
		}

		// Called from LBForm forwarding drag feeback info
		public void GiveDragFeeback (DragEventArgs drgevent)
		{
			// We actually want to move the image around our client area, not just where the cursor tells us
			// to go (which is over by the wishlist
			Point offset = ((LBForm) TopLevelControl).WishOutline.DragOffset;
			Point mousePt = PointToClient (new Point (drgevent.X - offset.X, drgevent.Y - offset.Y));

			Image dragImage = ((LBForm) TopLevelControl).WishOutline.DragImage;
			if (dragImage == null)
				return;

			if (mousePt != mDragPoint)
			{
				mDragPoint = mousePt;

				// the aggregate of the two will be null if we didn't intersect before, and neither do now
				if (IntersectsImage ())
				{
					Invalidate ();
					Update ();
				}
			}
		}

		// Decides if the image we'd be dragging over here would actually appear within our client area
		// works off of mDragPoint, which records position relative to our client area
		private bool IntersectsImage ()
		{
			Image dragImage = ((LBForm) TopLevelControl).WishOutline.DragImage;
			if (dragImage == null)
				return true;	// no image here, so let them draw it like we're in it!

			// calculate our rectangle
			GraphicsUnit units = GraphicsUnit.Pixel;
			RectangleF imageRect = dragImage.GetBounds (ref units);
			imageRect.X = mDragPoint.X;
			imageRect.Y = mDragPoint.Y;

			// bound the client area
			RectangleF window = new RectangleF (0, 0, Bounds.Width, Bounds.Height);

			// if it intersects, we're done!
			return imageRect.IntersectsWith (window);
		}

		#endregion

		#region IPrintable Members

		private void PrintPage (Object sender, PrintPageEventArgs e)
		{
			Rectangle savedArea = Bounds;

			string dateString = mStartRange.ToLongDateString ();
			Font boldFont = new Font (Font, FontStyle.Bold);

			Rectangle printArea = e.MarginBounds;
			printArea.Height -= 50 + Font.Height;
			// mark today with a very faint box
			if (mStartRange.Date == DateTime.Today.Date)
			{
				SizeF stringSize = e.Graphics.MeasureString (dateString, boldFont);
				Rectangle highlightRect = printArea;
				highlightRect.Height = (int) (stringSize.Height + 1);
				highlightRect.Width = (int) (stringSize.Width + 1);
				e.Graphics.FillRectangle (Brushes.LightCyan, highlightRect);
			}

			e.Graphics.DrawString (dateString, boldFont, Brushes.Black, e.MarginBounds.X, e.MarginBounds.Y);
			boldFont.Dispose ();

			// move down the page a little
			printArea.Y += Font.Height + 8;
	
			Bounds = printArea;
			DoPaint ( e.Graphics, true );	// so print subroutine can override bounds
			LBForm.PrintFooter (e, mDocument.Filename, 1, Font);
			Bounds = savedArea;
		}

		public void PrintPreview (PrintPreviewDialog dialog)
		{
			PrintDocument doc = dialog.Document;
			PrintPageEventHandler printFunction = new PrintPageEventHandler (this.PrintPage);

			try
			{
				// add a handler and show the preview dialog
				doc.PrintPage += printFunction;
				
				try
				{
					dialog.ShowDialog (TopLevelControl);
				}
				catch (InvalidPrinterException)
				{
					MessageBox.Show (StrUtils.Localized ("Before you can print, you need to install a printer.\nTo do this, click Start, point to Settings, click Printers, and then double-click Add Printer."),
						"Life Balance", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
			finally
			{
				doc.PrintPage -= printFunction;		// remove it if something goes awry!
			}
		}

		public void Print (PrintDocument printDocument)
		{
			LBForm.ResetPrintTime ();
			PrintPageEventHandler printFunction = new PrintPageEventHandler (PrintPage);

			try
			{
				// add a handler and print
				printDocument.PrintPage += printFunction;
				printDocument.Print ();
			}
			finally
			{
				printDocument.PrintPage -= printFunction;		// remove it if something goes awry!
			}
		}

		public PageSettings Settings
		{
			get
			{
				return mPageSettings;
			}

			set
			{
				mPageSettings = value;
			}
		}

		#endregion
	}
}
