using System;
using RenreVo;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Drawing.Printing;

namespace Life_Balance
{
	/// <summary>
	/// Summary description for WeekView.
	/// </summary>
	public class WeekView : System.Windows.Forms.UserControl, IDragFeedback, IPrintable
	{
		// constructor
		public WeekView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// initialize the 7 AppointmentLists
			for( int i = 0; i < 7; ++i )
			{
				mApptLists[i] = new AppointmentList();
				mApptLists[i].BackColor = Color.White;
				mApptLists[i].LeftMargin = 6;
				mApptLists[i].ColorBarWidth = 6;
			}

			// set the start of the week and time range for each day
			StartOfWeek = DateTime.Now;

			// add the AppointmentList controls to our Controls collection
			Controls.AddRange( mApptLists );
			
			// initialize the print pen if necessary
			if( mPrintPen == null )
				mPrintPen = new Pen( Color.Black, 0.5f );
		}

        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.AllowDrop = true;
            this.Name = "WeekView";
        }
        #endregion

		// This pen is used for painting the grid between the cells 
		// in WeekView
		private static Pen mGrayPen = Pens.Gray;

		// instance data
		private DateTime			mStartTime;
		private AppointmentList[]	mApptLists		= new AppointmentList[7];
		private LifeBalanceDocument	mDocument;

		// These variables are used for drawing a dragged object in the right place.
		Point mDragPoint;						// where mouse is dragging from 
		Point mDragOffset;						// where on the item the user grabbed it

		// Print-related variables
		private static Pen          mPrintPen = null;        
		private PageSettings        mPageSettings = null;    // page settings for the print job


		// property implementation
		public DateTime StartOfWeek
		{
			get 
			{ 
				return mStartTime;
			}
			set
			{
				mStartTime = value.Date;

				// now subtract to get to the start of the week
				mStartTime -= new TimeSpan( ( ((int)value.DayOfWeek + 6) % 7 ), 0, 0, 0 );

				// set the time range for all of our AppointmentLists
				for( int i = 0; i < 7; ++i )
					mApptLists[i].SetTimeRange( mStartTime.AddDays( i ),
						mStartTime.AddDays( i + 1 ) );

				Invalidate();
			}

		}

		public LifeBalanceDocument Document
		{
			get
			{
				return mDocument;
			}
			set
			{
				mDocument = value;
				// Set the document for all of our lists if there's a document.
				if (mDocument != null)
				{
					for( int i = 0; i < 7; ++i )
						mApptLists[i].Document = mDocument;
				}
			}
		}

		// overrides

		protected override void OnPaint( PaintEventArgs e )
		{
			// clear the background.  We fill the rectangle with white because
			// we are making the WeekView border the color of the main LBForm 
			// background so that it is easy to see when the mouse is in a
			// widget.  We draw the border around all edit widgets, not around
			// the whole window to avoid a screen update problem if one resizes
			// the window.  If we didn't do this, then resizing could leave
			// black lines around.
			e.Graphics.FillRectangle( Brushes.White, 0, 0, Bounds.Width,
				Bounds.Height );

			// lay in each of our cells
			for( int i = 0; i < 7; ++i )
			{
				// get the current date
				DateTime date = StartOfWeek.AddDays( i );
	
				// get the rect for this cell
				Rectangle rect = GetCellRect( i );

				// if this date is today then highlight the whole color spot
				// for it
				if( date == DateTime.Today )
				{
					e.Graphics.FillRectangle( Brushes.LightCyan, 
						rect.X, rect.Y, rect.Width, Font.Height+1 );
				}

				// draw the frame
				e.Graphics.DrawRectangle( mGrayPen, rect );

				// draw the cell label
				e.Graphics.DrawString( date.ToString( "d ddd" ), Font, 
					Brushes.Black, rect.X+2, rect.Y+2 );
			}
			base.OnPaint( e );

			Image img = ((LBForm)TopLevelControl).WishOutline.DragImage;
			if( mDragPoint != Point.Empty && img != null )
				// draw the dragged image in
				e.Graphics.DrawImage( img, mDragPoint );

		}

		// Returns a rect in window coordinates for the cell with the given
		// day offset
		private Rectangle GetCellRect( int dayOffset )
		{
			return GetCellRect( dayOffset, Bounds.Width, Bounds.Height );
		}

		// Returns a rect in the given bounds for the cell with the given 
		// dayOffset
		private Rectangle GetCellRect( int dayOffset, int width, int height )
		{
			Rectangle rect = new Rectangle(0, 0, 0, 0);
			if( dayOffset < 3 )
			{			
				// mon - wed (left side)
				rect.X = width * dayOffset / 3;
				rect.Y = 0;
				rect.Width = width / 3;
				rect.Height = height / 2;
			}
			else if( dayOffset < 5 )
			{
				// thurs and fri
				rect.X = width * (dayOffset - 3) / 3;
				rect.Y = height / 2;
				rect.Width = width / 3;
				rect.Height = height / 2 - 1;
			}
			else if( dayOffset < 6 )
			{
				// sat
				rect.X = width * 2 / 3;
				rect.Y = height / 2;
				rect.Width = width / 3;
				rect.Height = height / 4;
			}
			else
			{
				// sunday
				rect.X = width * 2 / 3;
				rect.Y = height * 3 / 4;
				rect.Width = width / 3;
				rect.Height = height / 4;
			}

			return rect;
		}

		protected override void OnLayout( LayoutEventArgs levent )
		{
			DoLayout();
		}

		private void DoLayout()
		{
			DoLayout(Bounds,false);
		}

		private void DoLayout(Rectangle bounds, bool isPrinting)
		{
			for( int i = 0; i < 7; ++i )
			{
				Rectangle rect = GetCellRect( i, bounds.Width, bounds.Height );

				if (isPrinting)
					rect.Offset(bounds.X, bounds.Y);

				// adjust the rectangle so that the list controls show below
				// the date text.
				rect.Y += 2 + Font.Height;
				rect.Height -= ( 4 + Font.Height );
				rect.X += 1;
				rect.Width -= 2;
				mApptLists[i].Bounds = rect;
			}
		}

		protected override void OnDragEnter( DragEventArgs drgevent )
		{
			// Get the offset to where the mouse was
			mDragOffset = ((LBForm)TopLevelControl).WishOutline.DragOffset;

			// tell our lists that the drag is done
			foreach( AppointmentList list in Controls )
				list.DragDone();
		}

		protected override void OnDragOver( DragEventArgs drgevent )
		{
			// get the location where the mouse is pointing to 
			Point dragPoint = PointToClient( 
				new Point( drgevent.X - mDragOffset.X, drgevent.Y - mDragOffset.Y ) );

			// If it differs from the last drag point then update
			if( dragPoint != mDragPoint )
			{
				mDragPoint = dragPoint;

				// update and repaint
				Invalidate();
				Update();

				// give feedback to the drag target
				GiveDragFeedback( drgevent, null );
			}
		}

		protected override void OnDragLeave( EventArgs e )
		{
			// we are no longer being dragged over, so tell the target lists
			// that the drag is done.
			DragDone();
			foreach( AppointmentList list in Controls )
				list.DragDone();
		}

		private void DragDone()
		{
			mDragPoint = Point.Empty;

			// repaint
			Invalidate();
			Update();
		}

		public void GiveDragFeedback( DragEventArgs drgevent, AppointmentList target )
		{
			if( drgevent != null )
			{
				// Pretend we just got a new dragenter event from the drag
				// source.  this should keep things flowing just fine
				OnDragEnter( drgevent );

				// We've not moved really, but we want to pretend that we got
				// a dragover event too.
				OnDragOver( drgevent );

				// if the target can handle it, then tell it that there´s a dragging
				// object right above it.
				foreach( AppointmentList list in Controls )
				{
					if( list != target )
						list.GiveDragFeeback( drgevent );
				}
			}
			else
			{
				// tell ourselves that the drag is clear
				DragDone();

				// tell our children too
				foreach( AppointmentList list in Controls )
					list.DragDone();
			}
		}

		protected override void OnInvalidated( InvalidateEventArgs e )
		{

			foreach( Control ctrl in Controls )
				ctrl.Invalidate();
			base.OnInvalidated( e );
		}

		protected override void OnDoubleClick( EventArgs e )
		{
			// Figure out which cell was clicked, and if it was one of our AppointmentLists
			// then open up a day view.

			// get the mouse coordinates
			Point mouse = PointToClient( Control.MousePosition );

			// go through all of our cells to see if the mouse is in one of
			// them.
			for( int i = 0; i < 7; ++i )
			{
				// get the cell rectangle
				Rectangle cell = GetCellRect( i );
				
				// if the mouse is in this cell then open a day view and get out
				if( cell.Contains( mouse ) )
				{
					((LBForm)TopLevelControl).ShowDayViewForDate( StartOfWeek.AddDays( i ) );
					return;
				}
			}
		}

		//-------------------------------------------------------------------
		// printing

		private void PrintPage( object sender, PrintPageEventArgs e )
		{
			// we need to split the margin bounds up into 3 parts: the title portion on the
			// top, the weekview print area in the middle, and the footer portion on the
			// bottom.  The height of each part doesn't matter much.

			// header
			string header = mStartTime.ToString( "ddd, MMM d, yyyy" ) + " - " + mStartTime.AddDays( 6 ).ToString( "ddd, MMM d, yyyy" );
            using (Font HeaderFont = new Font(Font, FontStyle.Bold))
			e.Graphics.DrawString( header, HeaderFont, Brushes.Black, e.MarginBounds.X, e.MarginBounds.Y );

			// create a rectangle for the printable area.
			Rectangle printBounds = e.MarginBounds;

			// offset the rectangle by the text height and gap
			printBounds.Y += Font.Height + 8;

			// shrink the rectangle by the text height of the footer and the gap between
			printBounds.Height -= ( 50 + Font.Height );

			// lay in each of our cells
			for( int i = 0; i < 7; ++i )
			{
				// get the current date
				DateTime date = StartOfWeek.AddDays( i );
	
				// get the rect for this cell
				Rectangle rect = GetCellRect( i, printBounds.Width, printBounds.Height );

				// move this rectangle so that it is relative to the printable area that we are
				// able to print in.
				rect.Offset( printBounds.X, printBounds.Y );

				// if this date is today then highlight the whole color spot
				// for it
				if( date == DateTime.Today )
				{
					e.Graphics.FillRectangle( Brushes.LightCyan, 
						rect.X, rect.Y, rect.Width, Font.Height+1 );
				}

				// draw the frame
				e.Graphics.DrawRectangle( mPrintPen, rect );

				// draw the cell label
				e.Graphics.DrawString( date.ToString( "d ddd" ), Font, 
					Brushes.Black, rect.X+2, rect.Y+2 );

			}

			// now we lay out our AppointmentLists to match our printable heights.
			SuspendLayout();
			DoLayout(printBounds,true);

			// now tell each appointment list to draw itself
			foreach( AppointmentList list in mApptLists )
				list.DoPaint(e.Graphics, true);

			// restore the layout
			DoLayout();
			ResumeLayout();

			// footer
			LBForm.PrintFooter( e, Path.GetFileName( mDocument.Filename ), 1, Font );
		}
		

		public void PrintPreview( PrintPreviewDialog dialog )
		{
			PrintDocument prnt = dialog.Document;

			PrintPageEventHandler handler = new PrintPageEventHandler( PrintPage );

			// temporarily hook in the print handler
			prnt.PrintPage += handler;

			try
			{
				dialog.ShowDialog( TopLevelControl );
			}
			catch(InvalidPrinterException)
			{
				MessageBox.Show( 
					StrUtils.Localized( "Before you can print, you need to install a printer.\nTo do this, click Start, point to Settings, click Printers, and then double-click Add Printer.", "" ), "Life Balance", MessageBoxButtons.OK, MessageBoxIcon.Warning );
			}
			finally
			{
				// unhook the print handler
				prnt.PrintPage -= handler;
			}
		}

		public void Print(PrintDocument printDocument)
		{
			PrintPageEventHandler handler = new PrintPageEventHandler( PrintPage );

			// temporarily hook in the print handler
			printDocument.PrintPage += handler;

			try
			{
				printDocument.Print();
			}
			finally 
			{

				// unhook the print handler
				printDocument.PrintPage -= handler;
			}

		}

		public PageSettings Settings
		{
			get
			{
				// return our valid page settings
				return mPageSettings;
			}

			set
			{
				mPageSettings = value;
			}
		}

	}
}
