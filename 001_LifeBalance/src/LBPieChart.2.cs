using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RenreVo;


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
			if (mDocument != null)
				mDocument.UnregisterPieChart(this);
		}
		

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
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
				if (mDocument != null)
					mDocument.UnregisterPieChart(this);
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
		

		private void MovedWishSection(Wish sectionHead)
		{
			// This won't be called if the change was to the wish credits.
			RecomputeAngles();
		}


		private void ChangedWishHue(Wish wish)
		{
			Invalidate();
		}


		private void ChangedWishSectionExistence(Wish sectionHead, RecordExistence oldExistence,
										RecordExistence newExistence)
		{
			if (newExistence == RecordExistence.Eliminated || oldExistence == RecordExistence.Eliminated)
			{
				if (sectionHead.Level == 1)
					RecomputeAngles();
			}
		}


		/// <summary>This routine is overridden by the real pie charts.</summary>
		public virtual void RecomputeAngles()
		{
		}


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
			// allow -1, used to delete the previously selected show
			if (mDocument == null || slice < 0)
				return null;
			else
				return mDocument.FindExistingToplevelWishByIndex(slice);
		}
	}
}
