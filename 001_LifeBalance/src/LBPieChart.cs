/*
 * Base pie chart tied to a LifeBalanceDocument, whose slices stand for top-level wishes by index.
 * Setting Document registers the chart, subscribes to section move, hue and existence events, and
 * recomputes the angles. RecomputeAngles is empty here, so the slice angles come from an override.
 * Slice colours and the selected-slice colour are looked up from the wish at the slice's index.
 */
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using RenreVo;
using static ConduitMonitor;

namespace Life_Balance
{
	public class LBPieChart : PieChart
	{
		protected LifeBalanceDocument mDocument;
		private System.ComponentModel.Container components = null;

		public LBPieChart()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		~LBPieChart()
		{
			// The finalizer unregisters the chart from its document if one was set.
			if (mDocument != null)
				mDocument.UnregisterPieChart(this);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (mDocument != null)
					Document = null;
				if (components != null)
				{
					components.Dispose();
				}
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
		}
		#endregion

		public virtual LifeBalanceDocument Document
		{
			set
			{
				// Unregisters from the previous document before taking the new one; a null value
				// only unregisters.
				if (mDocument != null)
				{
					mDocument.UnregisterPieChart(this);
					mDocument.OnMovedWishSection -= new MovedWishSectionHandler(MovedWishSection);
					mDocument.OnChangedWishHue -= new ChangedWishHueHandler(ChangedWishHue);
					mDocument.OnChangedWishSectionExistence -= new ChangedWishSectionExistenceHandler(ChangedWishSectionExistence);
				}

				mDocument = value;
				if (mDocument != null)
				{
					mDocument.RegisterPieChart(this);
					mDocument.OnMovedWishSection += new MovedWishSectionHandler(MovedWishSection);
					mDocument.OnChangedWishHue += new ChangedWishHueHandler(ChangedWishHue);
					mDocument.OnChangedWishSectionExistence += new ChangedWishSectionExistenceHandler(ChangedWishSectionExistence);
					RecomputeAngles();
				}
			}
		}

		void MovedWishSection(Wish sectionHead)
		{
			RecomputeAngles();
		}

		void ChangedWishHue(Wish wish)
		{
			// A hue change alters only colours, not angles, so a repaint is enough.
			Invalidate();
		}

		void ChangedWishSectionExistence(Wish sectionHead, RecordExistence oldExistence, RecordExistence newExistence)
		{
			// Angles are recomputed only when the section existed before or after the change and
			// is top-level (Level 1).
			if (newExistence == RecordExistence.Yes || oldExistence == RecordExistence.Yes)
				if (sectionHead.Level == 1)
					RecomputeAngles();
		}

		public virtual void RecomputeAngles()
		{}

		protected override Color GetSliceColor(int i)
		{
			return LifeBalanceDocument.GetWishColor(GetWishForSlice(i));
		}

		protected override Color GetSelectedSliceColor(int i)
		{
			return LifeBalanceDocument.GetSelectedWishColor(GetWishForSlice(i));
		}

		protected override void UserSelectedSlice(int slice)
		{
			((LBForm) TopLevelControl).SelectSlice(slice);
		}

		protected Wish GetWishForSlice(int slice)
		{
			// Returns null when there is no document or the slice index is negative.
			if (mDocument == null || slice < 0)
				return null;
			return mDocument.FindExistingToplevelWishByIndex(slice);
		}
	}
}
