/*
 * Feeds the pie chart with the desired credits of each top-level section of the plan, the share of
 * effort the user wants each part of life to get. Once a document is assigned, every change of the
 * desired credits (such as Reset Desired Pie Slices) recomputes the slices and hands them to the
 * base chart. It sits beside ActualPieChart on the Balance tab, with the same slice order and colours.
 */
using System;
using System.Collections;
using System.ComponentModel;
using RenreVo;

namespace Life_Balance
{
	public class DesiredPieChart : LBPieChart
	{
		private System.ComponentModel.Container components;

		public DesiredPieChart()
		{
			InitializeComponent();
		}

		public override LifeBalanceDocument Document
		{
			set
			{
				base.Document = value;

				if (mDocument != null)
				{
					mDocument.OnChangedDesiredCredits += new ChangedDesiredCreditsHandler(ChangedDesiredCredits);
				}
			}
		}

		private void ChangedDesiredCredits()
		{
			RecomputeAngles();
		}

		public override void RecomputeAngles()
		{
			ArrayList arr = new ArrayList();

			// Sections are walked in document order, as in ActualPieChart, so slice i of both
			// charts stands for the same top-level task.
			for (RenreVo.Wish child = mDocument.FirstExistingWish; child != null; child = child.NextExistingSection)
			{
				arr.Add(child.DesiredCredits);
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
