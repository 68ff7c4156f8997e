using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;


namespace Life_Balance
{
	public abstract class PieChart : System.Windows.Forms.UserControl
	{
		private const int kMargin = 2;
		private const int kPenThickness = 2;

		protected int mSelectedSlice;
		protected System.Windows.Forms.ToolTip sliceTip;
		protected ArrayList mAngles = new ArrayList();
		private System.ComponentModel.IContainer components;
		private int mPrevSlice = -1;

		private Pen mThickBlack;
		private int mPrevHeight, mPrevWidth;

		protected abstract Color GetSliceColor(int slice);
		protected abstract Color GetSelectedSliceColor(int slice);

		public PieChart()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);

			mAngles.Add(0);
			mAngles.Add(45);
			mAngles.Add(135);
			mAngles.Add(270);
			mAngles.Add(360);
			mSelectedSlice = -1;
			mThickBlack = (Pen) Pens.Black.Clone();
			mThickBlack.Width = kPenThickness;
			mPrevHeight = this.Height;
			mPrevWidth = this.Width;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.sliceTip = new System.Windows.Forms.ToolTip(this.components);
			// 
			// PieChart
			// 
			this.Name = "PieChart";
		}
		#endregion


		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			DrawPlainSlices(e.Graphics);
		}


		private void DrawPlainSlices(Graphics graf)
		{
			int width = this.Width - 2 * kMargin;
			int height = this.Height - 2 * kMargin;
			graf.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

			for (int count = mAngles.Count - 1, i = 0; i < count; i++)
			{
				int startAngle = ((int) mAngles[i]) - 90;
				int extent = ((int) mAngles[i+1]) - ((int) mAngles[i]);
				if (extent > 0)
				{
					Color color;
					if (i == mSelectedSlice)
						color = GetSelectedSliceColor(i);
					else
						color = GetSliceColor(i);
					using (SolidBrush brush = new SolidBrush(color))
						graf.FillPie(brush,
								kMargin, kMargin, width, height, startAngle, extent);
				}
			}

			if (mSelectedSlice != -1)
			{
				if (mSelectedSlice + 1 >= mAngles.Count)
				{
					// We've probably removed a wish section, so the slice count may be too small.
					mSelectedSlice = -1;
					return;
				}

				int startAngle = ((int) mAngles[mSelectedSlice]) - 90;
				int extent = ((int) mAngles[mSelectedSlice+1]) - ((int) mAngles[mSelectedSlice]);

				// The desktop version adjusts the start angle when undoing, but the pocketpc version doesn't
				// understand this.  We avoid the exception in that case by checking for a nonnegative extent.
				if (extent > 0)
				{
					graf.DrawPie(mThickBlack, kMargin + kPenThickness, kMargin + kPenThickness,
							width - kPenThickness, height - kPenThickness, startAngle, extent);
				}
			}
		}


		protected override void OnMouseDown(MouseEventArgs e)
		{
			UserSelectedSlice(SliceAt(e.X, e.Y));
		}


		protected override void OnMouseMove(MouseEventArgs e)
		{
			int curSlice = SliceAt(e.X, e.Y);
			mPrevSlice = curSlice;
			if (curSlice >= 0)
			{
				int percent = (int) Math.Round(100.0 * ((int) mAngles[curSlice+1] - (int) mAngles[curSlice]) / 360.0);
				sliceTip.SetToolTip(this, "" + percent + "%");
			}
			else
				sliceTip.RemoveAll();
		}


		protected override void OnResize(EventArgs e)
		{
			// make the chart square
			if (Width < Height)
			{
				if (Width < mPrevWidth)
					Height = Width;
				else
					Width = Height;
			}
			else if (Height < Width)
			{
				if (Height < mPrevHeight)
					Width = Height;
				else
					Height = Width;
			}

			mPrevHeight = Height;
			mPrevWidth = Width;
		}


		protected int SliceAt(int x, int y)
		{
			// assume that this control has square bounds
			long radius = Width / 2;

			long xoffset = x - radius;
			long yoffset = y - radius;
			
			// Verify that the point is within the circle
			// In C#, 'long' is a 64-bit type. We use it to avoid overflow.
			if ((xoffset * xoffset + yoffset * yoffset) > (radius * radius))
				return -1;
			
			int angle = AngleOf(x, y);
			// find the slice containing this angle using a linear search
			for (int count = mAngles.Count, i = 1; i < count; i++)
			{
				if (angle < ((int) mAngles[i]))
					return i-1;
			}
			return -1;
		}


		protected int AngleOf(int x, int y)
		{
			// Assume that this control has square bounds
			long radius = Width / 2;
			long xoffset = x - radius;
			long yoffset = y - radius;
			
			// Atan2 is defined as Atan2(y,x), which is weird because the natural order would be Atan2(x,y)
			// But Atan2 uses a coordinate system looking like this:
			//
			//     +y
			//      |
			//      |
			// -x -- -- +x
			//      |
			//      |
			//     -y
			//
			// But our coordinate system looks like this:
			//
			//     -y
			//      |
			//      |
			// -x -- -- +x
			//      |
			//      |
			//     +y
			//
			double radAngle = Math.Atan2(yoffset, xoffset);
			
			if (radAngle > 0)
				return (int) Math.Round(180.0 / Math.PI * radAngle) + 90;
			else if (radAngle > -Math.PI/2)
				return (int) Math.Round(180.0 / Math.PI * (radAngle + 2 * Math.PI)) - 270;
			else
				return (int) Math.Round(180.0 / Math.PI * (radAngle + 2 * Math.PI)) + 90;
		}


		protected void DrawSuperimposedSlice(int slice, int startAngle, int endAngle)
		{
			ArrayList workAngles = new ArrayList(mAngles);
			ReviseAngles(slice, startAngle, endAngle, workAngles);
			Invalidate();
			Update();			// force display of everything up to the current time
			mAngles = workAngles;
		}


		/// <summary>
		/// This routine computes a new mAngles array based on the user having moved one
		/// wish to a different position.  The new array already has the move applied.
		/// </summary>
		/// <param name="slice">the slice that contains the dragged wish</param>
		/// <param name="startAngle">the new start angle for the wish being dragged</param>
		/// <param name="endAngle">the new end angle for the wish being dragged</param>
		/// <param name="oldAngles">the angle array before the move</param>
		protected void ReviseAngles(int slice, int startAngle, int endAngle, ArrayList oldAngles)
		{
			int oldFreeAngle = 360 - ((int) oldAngles[slice+1] - (int) oldAngles[slice]);
			int newFreeAngle = 360 - (endAngle - startAngle);

			if (oldFreeAngle <= 0)
			{
				// Wish covers the entire circle -- you can't drag anything.
				return;
			}

			int numSlices = oldAngles.Count - 1;

			mAngles[slice] = startAngle;
			mAngles[slice+1] = endAngle;
			if (slice == numSlices - 1)
				mAngles[0] = endAngle - 360;

			int offset = 0;
			for (int i = 1; i < numSlices; i++)
			{
				int curSlice = (slice + i) % numSlices;
				offset += ((int) oldAngles[curSlice+1] - (int) oldAngles[curSlice]);
				int angle = endAngle + offset * newFreeAngle / oldFreeAngle;
				if (curSlice < slice)
					angle -= 360;
				mAngles[curSlice+1] = angle;
				if (curSlice == numSlices - 1)
					mAngles[0] = ((int) mAngles[numSlices]) - 360;
			}
		}


		protected void NormalizeAngles()
		{
			// get all angles >= 0
			for (int i = mAngles.Count - 1; i >= 0; i--)
				mAngles[i] = ((int) mAngles[i]) - ((int) mAngles[0]);
		}


		protected static bool IsNearby(Point a, Point b)
		{
			int xdiff = a.X - b.X;
			int ydiff = a.Y - b.Y;
			const int NEARBY_DIST = 4;
			return xdiff * xdiff + ydiff * ydiff <= NEARBY_DIST * NEARBY_DIST;
		}


		public void SelectSlice(int slice)
		{
			if (slice != mSelectedSlice)
			{
				mSelectedSlice = slice;
				Invalidate();
			}
		}


		protected virtual void UserSelectedSlice(int slice)
		{
			SelectSlice(slice);
		}


		public void SetCredits(ArrayList credits)
		{
			mAngles.Clear();
			mAngles.Add(0);
			
			// the sum of all wish credits is the full width of the pie
			double sum = 0.0;
			foreach (double credit in credits)
				sum += credit;
			
			if (sum > 0)
			{
				int width = 360;  // degrees
				// Compute the angle offsets for each wish
				double angle = 0;
				foreach (double credit in credits)
				{
					angle += (width * (credit / sum));
					// add .5 to do proper rounding when converting to int (cast truncates)
					mAngles.Add((int)(angle + 0.5));
				}
			}
			Invalidate();
		}
	}
}
