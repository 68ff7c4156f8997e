/*
 * Feeds the pie chart with the actual credits earned in each top-level section of the plan. Once a
 * document is assigned, every credit change on it recomputes the totals as of the current moment
 * and hands them to the base chart.
 */
using System;
using System.Collections;
using System.ComponentModel;
using RenreVo;

namespace Life_Balance
{
	public class ActualPieChart : LBPieChart
	{
		private System.ComponentModel.Container components;

		public ActualPieChart()
		{
			InitializeComponent();
		}

		public override LifeBalanceDocument Document
		{
			set
			{
				if (mDocument != null)
				{
					mDocument.OnChangedWishCredits -= new ChangedWishCreditsHandler(ChangedWishCredits);
				}
				base.Document = value;

				if (mDocument != null)
				{
					mDocument.OnChangedWishCredits += new ChangedWishCreditsHandler(ChangedWishCredits);
				}
			}
		}

		private void ChangedWishCredits(RenreVo.Wish wish)
		{
			RecomputeAngles();
		}

		public override void RecomputeAngles()
		{
			ArrayList arr = new ArrayList();
			DateTime now = DateTime.Now;
			
			// Sections are walked in document order, so the slice order follows the section order.
			for (RenreVo.Wish child = mDocument.FirstExistingWish; child != null; child = child.NextExistingSection)
			{
				arr.Add(child.TotalActualCredits(now));
			}
			
			SetCredits(arr);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	}
}
