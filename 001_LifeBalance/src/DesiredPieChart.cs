/*
 * Feeds the pie chart with the desired credits of each top-level section of the plan, the share of
 * effort the user wants each part of life to get. Once a document is assigned, every change of the
 * desired credits (such as Reset Desired Pie Slices) recomputes the slices and hands them to the
 * base chart. It sits beside ActualPieChart on the Balance tab, with the same slice order and colours.
 * Dragging from a slice moves the slice's far edge to the mouse, the other slices keeping their
 * proportions (drawn over the chart while the mouse moves); letting go performs "Change Desired Pie
 * Slices" with the new shares as the sections' desired credits, keeping their total.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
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
				if (mDocument != null)
				{
					mDocument.OnChangedDesiredCredits -= new ChangedDesiredCreditsHandler(ChangedDesiredCredits);
				}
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

		/// <summary>The slice being dragged, or -1; its start angle, the point pressed and the end angle reached.</summary>
		private int mDragSlice = -1;
		private int mDragStart;
		private int mDragEnd;
		private Point mDragFrom;
		private bool mDragging;

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			mDragSlice = (e.Button == MouseButtons.Left) ? SliceAt(e.X, e.Y) : -1;
			mDragging = false;
			if (mDragSlice >= 0)
			{
				mDragStart = (int) mAngles[mDragSlice];
				mDragFrom = new Point(e.X, e.Y);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// A press that has not left the spot it started from is a click, not a drag.
			if (mDragSlice < 0 || (!mDragging && IsNearby(mDragFrom, new Point(e.X, e.Y))))
				return;
			mDragging = true;
			mDragEnd = AngleOf(e.X, e.Y);
			if (mDragEnd < mDragStart)
				mDragEnd += 360;
			DrawSuperimposedSlice(mDragSlice, mDragStart, mDragEnd);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			int slice = mDragSlice;
			mDragSlice = -1;
			if (slice < 0 || !mDragging || mDocument == null)
				return;
			mDragging = false;
			ReviseAngles(slice, mDragStart, mDragEnd, new ArrayList(mAngles));
			NormalizeAngles();

			// The new shares keep the total of the desired credits, so only the proportions change.
			double total = 0;
			for (RenreVo.Wish child = mDocument.FirstExistingWish; child != null; child = child.NextExistingSection)
				total += child.DesiredCredits;
			double[] credits = new double[mAngles.Count - 1];
			for (int i = 0; i < credits.Length; i++)
				credits[i] = total * ((int) mAngles[i + 1] - (int) mAngles[i]) / 360.0;
			mDocument.Perform(StrUtils.Localized("Change Desired Pie Slices", ""), new SetDesiredCreditsAction(mDocument, credits));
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
