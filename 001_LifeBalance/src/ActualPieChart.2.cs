using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using RenreVo;


namespace Life_Balance
{
	public class ActualPieChart : LBPieChart
	{
		private System.ComponentModel.Container components = null;

		public ActualPieChart()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		
		
		public override LifeBalanceDocument Document
		{
			set
			{
				base.Document = value;
				if (mDocument != null)
					mDocument.OnChangedWishCredits += new ChangedWishCreditsHandler(ChangedWishCredits);
			}
		}
		
		
		private void ChangedWishCredits(Wish wish)
		{
			RecomputeAngles();
		}
		
		
		public override void RecomputeAngles()
		{
			ArrayList totals = new ArrayList();		// sums of wishes
			DateTime now = DateTime.Now;	// to avoid different values from bulk recomputation
			for (Wish toplevel = mDocument.FirstExistingWish; toplevel != null; toplevel = toplevel.NextExistingSection)
				totals.Add(toplevel.TotalActualCredits(now));
			SetCredits(totals);
		}
		

		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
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
		}
		#endregion
		
	}
}
