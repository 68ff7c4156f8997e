/*
 * Draws a round, clickable chart whose slices come from a list of cumulative angles, and adds a
 * small dialog that asks which repeats of an event a change should apply to. The chart keeps
 * mAngles as slice boundaries in degrees, measured clockwise from 12 o'clock, so slice i runs from
 * mAngles[i] to mAngles[i+1]. SetCredits fills that list from values, painting and hit testing
 * read it, and subclasses supply the slice colours. A mouse press goes through SliceAt to the
 * overridable UserSelectedSlice, which by default calls SelectSlice and repaints. The dialog needs
 * UpdateDialogState before it is shown, and ModFlag is read after it closes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using RenreVo;

namespace Life_Balance
{
	/// <summary>
	/// Basis for some pie charts; abstracts the notion of user-selected pie slices
	/// </summary>
	public abstract class PieChart : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Index of the highlighted slice, or -1 for none; DrawPlainSlices resets it to -1 when it
		/// no longer names a slice.
		/// </summary>
		protected int mSelectedSlice;
		protected System.Windows.Forms.ToolTip sliceTip;
		protected abstract Color GetSliceColor(int slice);
		protected abstract Color GetSelectedSliceColor(int slice);

		private const int kMargin = 2;
		private const int kPenThickness = 2;

		/// <summary>
		/// Holds boxed int boundaries, first 0 and last 360 after SetCredits or NormalizeAngles; N
		/// slices need N+1 entries.
		/// </summary>
		protected ArrayList mAngles = new ArrayList();
		
		private int			mPrevSlice = -1;
		private Pen			mThickBlack;
		private int			mPrevHeight, mPrevWidth;

		public PieChart()
		{
			InitializeComponent();

			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);

			// These starting boundaries 0, 45, 135, 270, 360 give four slices of 45, 90, 135 and
			// 90 degrees until SetCredits replaces them.
			mAngles.Add(0);
			mAngles.Add(45);
			mAngles.Add(135);
			mAngles.Add(270);
			mAngles.Add(360);
			mSelectedSlice = -1;
			
			// A clone is taken because the shared Pens.Black cannot have its Width changed.
			mThickBlack = (Pen) Pens.Black.Clone();
			mThickBlack.Width = 2.0F; // sync with kPenThickness
			
			mPrevHeight = Height;
			mPrevWidth = Width;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
				if ( mThickBlack != null )
				{
					mThickBlack.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.sliceTip = new System.Windows.Forms.ToolTip( this.components );
			// 
			// PieChart
			// 
			this.Name = "PieChart";
		}

		/// <summary>
		/// Handle a paint request: draw each slice
		/// </summary>
		/// <param name="e">Event args of paint request</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			DrawPlainSlices(e.Graphics);
		}
	
		private void DrawPlainSlices(Graphics graf)
		{
			int width = (Width - (kMargin * 2));
			int height = (Height - (kMargin * 2));

			graf.SmoothingMode = SmoothingMode.HighQuality;
			int iterations = mAngles.Count - 1;
			for (int i = 0; i < iterations; i++) {
				// GDI+ measures angles from 3 o'clock, so subtracting 90 moves the chart's 0 to 12
				// o'clock; both run clockwise.
				int startDeg = (int) mAngles[i] - 90;
				int sweepDeg = (int) mAngles[i+1] - (int) mAngles[i];
				// Zero-width slices, from zero values or equal rounded boundaries, are skipped
				// rather than drawn.
				if (sweepDeg > 0) {
					Color color = (i == mSelectedSlice) ? GetSelectedSliceColor(i) : GetSliceColor(i);
					using (SolidBrush brush = new SolidBrush(color)) {
						graf.FillPie(brush, kMargin, kMargin, width, height, startDeg, sweepDeg);
					}
				}
			}
			if (mSelectedSlice != -1) {
				// After SetCredits shrinks the list, an old selection may point past the last
				// slice; it is dropped here instead of outlined.
				if (mSelectedSlice + 1 >= mAngles.Count) {
					mSelectedSlice = -1;
				} else {
					int startDeg = (int) mAngles[mSelectedSlice] - 90;
					int sweepDeg = (int) mAngles[mSelectedSlice + 1] - (int) mAngles[mSelectedSlice];
					if (sweepDeg > 0) {
						// The outline rectangle is inset by the pen thickness so the thick stroke
						// stays inside the filled area.
						graf.DrawPie(mThickBlack, kMargin + kPenThickness, kMargin + kPenThickness, width - kPenThickness, height - kPenThickness, startDeg, sweepDeg);
					}
				}
			}
		}

		/// <summary>
		/// Handle a mouse-down event: if the down was in a slice, notify
		/// of the new selection.
		/// </summary>
		/// <param name="e">The mouse event</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			UserSelectedSlice(SliceAt(e.X, e.Y));
		}

		/// <summary>
		/// Let the mouse selection be overridden for users of this...
		/// </summary>
		/// <param name="slice"></param>
		protected virtual void UserSelectedSlice(int slice)
		{
			// A slice of -1, from a press outside the circle, clears the selection.
			SelectSlice(slice);
		}

		/// <summary>
		/// Select the given slice, redrawing if necesssary
		/// </summary>
		/// <param name="slice">The preferred slice</param>
		public void SelectSlice(int slice)
		{
			// Repaints only on a real change, so repeated presses on the same slice cause no
			// redraw.
			if (slice != mSelectedSlice) {
				mSelectedSlice = slice;
				Invalidate();
			}
		}

		/// <summary>
		/// Show a tooltip based on the mouse location, if it's on a slice.
		/// </summary>
		/// <param name="e">The mouse event that re-asks for a new tooltip</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			int slice = SliceAt(e.X, e.Y);
			mPrevSlice = slice;
			if (slice >= 0) {
				// SliceAt only returns an index that has a following boundary, so slice + 1 is in
				// range here.
				int diff = (int) mAngles[slice + 1] - (int) mAngles[slice];
				// Example: a 90-degree slice shows "25%", and a 1-degree slice rounds 0.28 to
				// "0%".
				int pctg = (int) Math.Round(diff * 100.0 / 360.0);
				sliceTip.SetToolTip(this, pctg + "%");
			} else
				sliceTip.RemoveAll();
		}

		protected override void OnResize(EventArgs e)
		{
			// Keeps the control square so SliceAt and AngleOf can use Width / 2 as the centre on
			// both axes. The side that just changed wins: from 100x100, dragging to 80x100 shrinks
			// the height to 80, while 100x120 grows the width to 120. Setting Width or Height
			// raises another resize, which finds the sides equal and changes nothing.
			if (Width < Height) {
				if (Width < mPrevWidth) {
					Height = Width;
				} else {
					Width = Height;
				}
			} else if (Height < Width) {
				if (Height < mPrevHeight) {
					Width = Height;
				} else {
					Height = Width;
				}
			}
			// Stored so the next resize can tell which side moved.
			mPrevHeight = Height;
			mPrevWidth = Width;
		}
  
		/// <summary>
		/// Compute the slice the given point refers to.
		/// </summary>
		/// <param name="x">The x-coordinate of the point</param>
		/// <param name="y">The y-coordinate of the point</param>
		/// <returns>The slice index (0-based) or -1 for none</returns>
		protected int SliceAt(int x, int y)
		{
			// The circle is taken as centred at (radius, radius) with that radius, without
			// subtracting kMargin.
			long radius = Width / 2;
			long dx = x - radius;
			long dy = y - radius;
			if (dx * dx + dy * dy > radius * radius)
				return -1;

			int angle = AngleOf(x, y);
			// 360 lies at the end of the last slice, so it is tested as the degree just before it.
			if (angle >= 360)
				angle = 359;
			// Boundaries rise, so the first one greater than the angle ends the slice; an angle
			// equal to a boundary falls into the following slice.
			for (int i = 1, iterations = mAngles.Count; i < iterations; i++) {
				if (angle < (int) mAngles[i])
					return i - 1;
			}
			return -1;
		}

		
		/// <summary>
		/// Reorient the angles of this pie chart so slice <code>slice</code> will
		/// have the indicated angles. The others will adjust in proportion.
		/// </summary>
		/// <param name="slice">The slice to shift</param>
		/// <param name="startAngle">The slice starting angle (0 = 12-o'clock)</param>
		/// <param name="endAngle">The slice ending angle</param>
		protected void DrawSuperimposedSlice(int slice, int startAngle, int endAngle)
		{
			// ReviseAngles reads from this copy and writes into mAngles; Update paints at once
			// with the revised angles, and then the copy is put back so the stored angles stay as
			// they were.
			ArrayList oldAngles = new ArrayList(mAngles);
			ReviseAngles(slice, startAngle, endAngle, oldAngles);
			Invalidate();
			Update();
			mAngles = oldAngles;
		}

		/// <summary>
		/// Reorient the angles of this pie chart so slice <code>slice</code> will
		/// have the indicated angles. The others will adjust in proportion.
		/// This modifies the given array.
		/// This method doesn't handle the wrap correctly, so it must be followed
		/// by a call to Normalize()
		/// </summary>
		/// <param name="slice">The slice to shift</param>
		/// <param name="startAngle">The slice starting angle (0 = 12-o'clock)</param>
		/// <param name="endAngle">The slice ending angle</param>
		/// <param name="oldAngles">The current angles; the new angles are placed here</param>
		protected void ReviseAngles(int slice, int startAngle, int endAngle, ArrayList oldAngles)
		{
			// old width of slice to reposition
			int oldWidth = 360 - ((int) oldAngles[slice + 1] - (int) oldAngles[slice]);
			// new width of slice
			int newWidth = 360 - (endAngle - startAngle);
			// oldWidth and newWidth are the degrees left to the other slices before and after the
			// change; when the slice filled the whole circle there is nothing to scale, so mAngles
			// is left alone.
			if (oldWidth <= 0)
				return; // can't help
			int iterations = oldAngles.Count - 1;
			mAngles[slice] = startAngle;
			mAngles[slice + 1] = endAngle;
			if (slice == iterations - 1)
				mAngles[0] = endAngle - 360;
			int oldDeg = 0;
			// Walks the other slices in order after the moved one, wrapping past the end, and sets
			// each end to endAngle plus its scaled running total. Example: boundaries 0, 90, 180,
			// 360 with slice 0 set to 0..180 give oldWidth 270 and newWidth 180; slice 1 ends at
			// 180 + 90*180/270 = 240 and slice 2 at 180 + 270*180/270 = 360, so 0, 180, 240, 360
			// keeps the 1:2 ratio of the others.
			for (int i = 1; i < iterations; i++) {
				int index = (slice + i) % iterations;
				oldDeg += (int) oldAngles[index + 1] - (int) oldAngles[index];
				// Integer division truncates, so a boundary can fall up to a degree short of the
				// exact proportion.
				int newEnd = endAngle + (oldDeg * newWidth) / oldWidth;
				// A slice before the moved one has wrapped past 360 and is pulled back by a full
				// turn.
				if (index < slice)
					newEnd -= 360;
				mAngles[index + 1] = newEnd;
				// mAngles[0] is kept 360 below the final boundary so the first and last entries
				// describe the same point on the circle.
				if (index == iterations - 1)
					mAngles[0] = (int) mAngles[iterations] - 360;
			}
		}

		/// <summary>
		/// Normalize the slice angles <code>oldAngles</code>.
		/// Operates on the mAngles array, not a parameter.
		/// The array must first be adjusted in ReviseAngles(), which must not work on a normalized array.
		/// </summary>
		protected void NormalizeAngles()
		{
			// Going from last to first leaves mAngles[0] unchanged until it is subtracted from
			// itself at the end; in forward order it would become 0 first and nothing else would
			// shift.
			for (int i = mAngles.Count - 1; i >= 0; i--)
				mAngles[i] = ((int) mAngles[i]) - ((int) mAngles[0]);
		}

		protected static bool IsNearby(System.Drawing.Point a, System.Drawing.Point b)
		{
			int dx = a.X - b.X;
			int dy = a.Y - b.Y;
			// True when the points lie within 4 pixels of each other, a squared distance of at
			// most 16.
			return dx * dx + dy * dy <= 16;
		}
		
		/// <summary>
		/// Compute the angle of the given point.
		/// </summary>
		/// <param name="x">The point's x-coordinate</param>
		/// <param name="y">The point's y-coordinate</param>
		/// <returns>The angle of the point, in degrees. 0 is at 12-o'clock, increasing clockwise and with a range of (0..360]</returns>
		protected int AngleOf(int x, int y)
		{
			long radius = Width / 2;
			long dx = x - radius;
			long dy = y - radius;
			
			// Screen y grows downward, so Atan2 gives 0 at 3 o'clock and positive values
			// clockwise. Traced: a point right of centre returns 360 - 270 = 90, straight down
			// gives 90 + 90 = 180, left gives 180 + 90 = 270, and straight up reaches the last
			// case as 270 + 90 = 360, which gives the (0..360] range.
			double radians = Math.Atan2(dy, dx);
			if (radians > 0)
				return (int) Math.Round(180.0 / Math.PI * radians) + 90;
			if (radians > -(Math.PI / 2))
				return (int) Math.Round(180.0 / Math.PI * (radians + 2 * Math.PI)) - 270;
			return (int) Math.Round(180.0 / Math.PI * (radians + 2 * Math.PI)) + 90;
		}

		/// <summary>
		/// Set the values of this chart
		/// </summary>
		/// <param name="credits">ArrayList of Double values of this chart</param>
		public void SetCredits(ArrayList credits)
		{
			mAngles.Clear();
			mAngles.Add(0);
			double total = 0.0;
			// Each element is unboxed as double, so the list must hold boxed Double values; a
			// boxed int would throw InvalidCastException.
			foreach (double d in credits)
				total += d;
			// With no values or a zero total, only the 0 boundary remains and nothing is drawn.
			if (total > 0) {
				int full = 360;
				double tally = 0;
				// Rounding the running total rather than each slice keeps the last boundary at
				// exactly 360. Example: values 1, 1, 1 give 120, 240, 360, and values 1 and 2 give
				// 120 and 360.
				foreach (double d in credits) {
					tally += full * (d / total);
					mAngles.Add((int) (tally + .5));
				}
			}
			Invalidate();
		}
	}

	/// <summary>
	/// The dialog to use to modify an appointment. Provides a set of simple radio buttons
	/// </summary>
	public class AppointmentModDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label message;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.RadioButton allRadio;
		private System.Windows.Forms.RadioButton exceptionRadio;
		private System.Windows.Forms.RadioButton splitRadio;

		private System.ComponentModel.Container components = null;

		public AppointmentModDialog() 
		{
			InitializeComponent();
		}

		/// <summary>
		/// Set the contents of the dialog
		/// </summary>
		/// <param name="appt">The appointment to modify</param>
		/// <param name="when">The time that was changed</param>
		public void UpdateDialogState(Appointment appt, DateTime when)
		{
			// Fills the prompt and the single-date label for the given date, then resets the
			// choice to all occurrences.
			message.Text = string.Format(
				StrUtils.Localized("Which occurrences of the event “{0}” do you want to change?", ""),
				appt.Wish.Name
				);
			exceptionRadio.Text = string.Format(StrUtils.Localized("Just {0}", ""), when.ToLongDateString());
			allRadio.Checked = true;
			// The split choice is hidden when there is no later or no earlier repeat around when,
			// as IsNever reports a DateTime.MinValue result.
			if ((Utils.IsNever(appt.NextOccurrence(when))) || Utils.IsNever(appt.PrevOccurrence(when))) {
				splitRadio.Hide();
			} else {
				splitRadio.Show();
			}
		}

		public AppointmentModification ModFlag
		{
			get
			{
				// The last branch returns Split whenever neither of the first two buttons is
				// checked.
				if (allRadio.Checked) {
					return AppointmentModification.AllOccurrences;
				} else if (exceptionRadio.Checked) {
					return AppointmentModification.SingleException;
				} else {
					return AppointmentModification.Split;
				}
			}
		}
    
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
        
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.message = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.allRadio = new System.Windows.Forms.RadioButton();
			this.exceptionRadio = new System.Windows.Forms.RadioButton();
			this.splitRadio = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// message
			// 
			this.message.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.message.Location = new System.Drawing.Point(8, 8);
			this.message.Name = "message";
			this.message.Size = new System.Drawing.Size(222, 48);
			this.message.TabIndex = 1;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(61, 146);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(48, 23);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(125, 146);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(48, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			// 
			// allRadio
			// 
			this.allRadio.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.allRadio.Checked = true;
			this.allRadio.Location = new System.Drawing.Point(8, 64);
			this.allRadio.Name = "allRadio";
			this.allRadio.TabIndex = 4;
			this.allRadio.TabStop = true;
			this.allRadio.Text = "All Occurrences";
			// 
			// exceptionRadio
			// 
			this.exceptionRadio.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.exceptionRadio.Location = new System.Drawing.Point(8, 88);
			this.exceptionRadio.Name = "exceptionRadio";
			this.exceptionRadio.Size = new System.Drawing.Size(224, 24);
			this.exceptionRadio.TabIndex = 5;
			// 
			// splitRadio
			// 
			this.splitRadio.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.splitRadio.Location = new System.Drawing.Point(8, 112);
			this.splitRadio.Name = "splitRadio";
			this.splitRadio.Size = new System.Drawing.Size(184, 24);
			this.splitRadio.TabIndex = 6;
			this.splitRadio.Text = "This and all future occurrences";
			// 
			// AppointmentModDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(234, 175);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.splitRadio,
																		  this.exceptionRadio,
																		  this.allRadio,
																		  this.cancelButton,
																		  this.okButton,
																		  this.message});
			this.Font = new System.Drawing.Font("Tahoma", 8F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AppointmentModDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Modify Event";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
