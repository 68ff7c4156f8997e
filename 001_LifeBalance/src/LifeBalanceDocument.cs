/*
 * Represents one open plan document and ties the data context to its window. It tracks unsaved
 * changes through action serial numbers and keeps a shared list of open documents, which the
 * constructors add to and Close removes from. Changes to section existence, moved sections and
 * purges all lead to RemapToplevelColors, and the static colour helpers take each wish's colour
 * from the hue of its level-1 ancestor. Saving finishes the pending action and runs a repairing
 * sanity check before the data is written.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using RenreVo;

namespace Life_Balance
{
	public class LifeBalanceDocument : DesktopContext
	{
		private const	uint kLBWindowSlotCode = 0x43585549;	// 'CXUI'

		public static List<LifeBalanceDocument> OpenDocuments
		{
			get
			{
				return sOpenDocuments;
			}
		}

		public string Filename
		{
			get
			{
				return mFilename;
			}
			set
			{
				mFilename = value;
			}
		}

		public LBForm TopLevel
		{
			get
			{
				return mTopLevel;
			}
		}

		private string	mFilename;
		private LBForm	mTopLevel;

		private List<LBPieChart> mPieCharts = new List<LBPieChart>();
		/// <summary>
		/// Holds the action serial number from the last save or from opening; IsModified reports
		/// unsaved changes whenever the queue's current number differs from it.
		/// </summary>
		private int mLastSaveSerialNumber;

		public LifeBalanceDocument(LBForm topLevel)
		{
			InitDoc(topLevel);
		}

		public LifeBalanceDocument(LBForm topLevel, string filename)
		{
			mFilename = filename;
			InitDoc(topLevel);
		}

		public bool IsModified()
		{
			return (mLastSaveSerialNumber != ActionQueue.CurrentSerialNumber);
		}

		/// <summary>
		/// Both constructors share this setup. It registers the document in the open list and takes
		/// the current serial number, so a new or just-loaded document starts unmodified.
		/// </summary>
		private void InitDoc(LBForm topLevel)
		{
			sOpenDocuments.Add(this);

			mTopLevel = topLevel;

			mLastSaveSerialNumber = ActionQueue.CurrentSerialNumber;

			OnChangingWishSectionExistence += new ChangingWishSectionExistenceHandler(ChangingWishSectionExistence);
			OnChangedWishSectionExistence += new ChangedWishSectionExistenceHandler(ChangedWishSectionExistence);
			OnPurgedWishes += new PurgedWishesHandler(PurgedWishes);
			OnMovedWishSection += new MovedWishSectionHandler(MovedWishSection);
		}

		private void ChangingWishSectionExistence(RenreVo.Wish sectionHead, RecordExistence oldExistence, RecordExistence newExistence)
		{
			// The user is about to remove this section, so discard the current selection (if any)
			// if it is in that section.
			if (oldExistence == RecordExistence.Exists && SelectedWish != null && SelectedWish.IsInSection(sectionHead))
			{
				// The user may have been editing the attributes.  We therefore tell it that the
				// deselection process is about to occur in case it wants to finish it.
				Deselect();
			}

			// Colours are remapped when a section is coming into existence, or when a level-1
			// section is going away; removing a deeper section leaves the top-level set unchanged.
			// The same test runs again after the change.
			if (newExistence == RecordExistence.Exists || (oldExistence == RecordExistence.Exists && sectionHead.Level == 1))
			{
				RemapToplevelColors();
			}
		}

		private void ChangedWishSectionExistence(RenreVo.Wish sectionHead, RecordExistence oldExistence, RecordExistence newExistence)
		{
			if (newExistence == RecordExistence.Exists || (oldExistence == RecordExistence.Exists && sectionHead.Level == 1))
			{
				RemapToplevelColors();
			}
		}

		private void MovedWishSection(RenreVo.Wish sectionHead)
		{
			RemapToplevelColors();
		}

		private void PurgedWishes()
		{
			RemapToplevelColors();
		}

		public void RegisterPieChart(LBPieChart pieChart)
		{
			mPieCharts.Add(pieChart);
		}

		public void UnregisterPieChart(LBPieChart pieChart)
		{
			mPieCharts.Remove(pieChart);
		}

		public int CountDocuments()
		{
			return sOpenDocuments.Count;
		}

		public LifeBalanceDocument GetNthDocument(int index)
		{
			return sOpenDocuments[index];
		}

		public void Close()
		{
			ActionQueue.CommitAllActions();
			sOpenDocuments.Remove(this);
		}

		public static Color GetWishColor(RenreVo.Wish wish)
		{
			if (wish == null)
			{
				return Color.Black;
			}

			Wish ancestor = wish.Ancestor(1);

			// Hue is stored on a 0..65535 scale and is converted to degrees here, so a Hue of
			// 16384 gives 90 degrees.
			float hue = ((float)ancestor.Hue) / 65536.0f * 360.0f;
			
			float saturation = 0.6f;
			float value = 0.8f;

			int r, g, b;

			HSVToRGB(hue, saturation, value, out r, out g, out b);

			return Color.FromArgb(r, g, b);
		}

		public static Color GetWishBulletColor(RenreVo.Wish wish)
		{
			if (wish == null)
			{
				return Color.Black;
			}

			Wish ancestor = wish.Ancestor(1);

			float hue = ((float)ancestor.Hue) / 65536.0f * 360.0f;

			float saturation = 0.6f;
			float value = 0.7f;

			int r, g, b;

			HSVToRGB(hue, saturation, value, out r, out g, out b);

			return Color.FromArgb(r, g, b);
		}

		public static Color GetSelectedWishColor(RenreVo.Wish wish)
		{
			Wish ancestor = wish.Ancestor(1);

			float hue = ((float)ancestor.Hue) / 65536.0f * 360.0f;

			float saturation = 0.9f;
			float value = 0.4f;

			int r, g, b;

			HSVToRGB(hue, saturation, value, out r, out g, out b);

			return Color.FromArgb(r, g, b);
		}

		/// <summary>
		/// Worked example with the wish-colour inputs h 0, s 0.6 and v 0.8: upper is 0.8+0.6-0.48 =
		/// 0.92 and lower is 1.6-0.92 = 0.68. Red then takes 0.92, and green and blue take 0.68,
		/// which gives RGB 235, 173, 173.
		/// </summary>
		private static void HSVToRGB(float h, float s, float v, out int r, out int g, out int b)
		{
			float	lower, upper, R, G, B;

			if (v <= 0.5)
			{
				upper = (v * (1f + s));
			}
			else
			{
				upper = (v + s) - (v * s);
			}

			lower = (2f * v - upper);

			if (s == 0)
			{
				R = v;
				G = v;
				B = v;
			}
			else
			{
				R = getRGBValue(lower, upper, h + (120f));
				G = getRGBValue(lower, upper, h);
				B = getRGBValue(lower, upper, h - (120f));
			}

			r = (int)Math.Round(R * 255);
			g = (int)Math.Round(G * 255);
			b = (int)Math.Round(B * 255);
		}

		/// <summary>
		/// Returns one channel. A single wrap brings the hue into range. The value then ramps from
		/// n1 up to n2 between 0 and 60 degrees, holds at n2 up to 180, ramps back down by 240 and
		/// stays at n1 beyond that.
		/// </summary>
		private static float getRGBValue(float n1, float n2, float hue)
		{
			if (hue > 360)
			{
				hue -= 360;
			}
			else if (hue < 0)
			{
				hue += 360;
			}

			if (hue < 60.0)
			{
				return n1 + (n2 - n1) * hue / 60.0f;
			}

			if (hue < 180.0)
			{
				return n2;
			}

			if (hue < 240.0)
			{
				return n1 + (n2 - n1) * (240.0f - hue) / 60.0f;
			}

			return n1;
		}

		protected override void ReadSlot(DataInputStream stream, uint code, uint length)
		{
			if (code == StorageCode.ContextUserInterface)
			{
				mTopLevel.Read(stream);
			}
			else
			{
				base.ReadSlot(stream, code, length);
			}
		}

		/// <summary>
		/// The base slots are written first, and the window's state is appended under
		/// ContextUserInterface, the same code that ReadSlot routes back to the window on load.
		/// </summary>
		protected override void WriteSlots(DataOutputStream stream)
		{
			base.WriteSlots(stream);

			mTopLevel.WriteObject(stream, StorageCode.ContextUserInterface);
		}

		public override void SaveAs(string filename)
		{
			PreSaveChecks();

			base.SaveAs(filename);
			// Recording the serial number once the file is written is what marks the document as
			// saved for IsModified; a save that fails leaves it modified.
			mLastSaveSerialNumber = ActionQueue.CurrentSerialNumber;
		}

		public void SaveAsNewContext(string filename)
		{
			// A new context ID is generated, and the save then goes through SaveAs, which runs the
			// pre-save checks again.
			GenerateNewContextID();
			PreSaveChecks();

			SaveAs(filename);
		}

		private void PreSaveChecks()
		{
			// The pending action is finished and the main window is focused before SanityCheck
			// runs. The check repairs any problems it finds, and the user is told only afterwards.
			ActionQueue.FinishPendingAction();

			mTopLevel.Focus();

			WinSanityChecker checker = new WinSanityChecker();

			SanityCheck(checker);

			if (checker.FoundProblems)
			{
				MessageBox.Show(mTopLevel, StrUtils.Localized("Your data was not self-consistent.  Your data has been repaired prior to saving.", ""));
			}
		}

		// Make the associated window visible and give it the focus.
		public void Reveal()
		{
			// If minimized, need to restore it first.
			if (TopLevel.WindowState == FormWindowState.Minimized)
			{
				TopLevel.WindowState = System.Windows.Forms.FormWindowState.Normal;
			}

			TopLevel.Show();
			TopLevel.Activate();
			TopLevel.BringToFront();
		}

		private static List<LifeBalanceDocument>	sOpenDocuments = new List<LifeBalanceDocument>();
	}

    public class	ObjectWriter
    {
	    private SlotWriter      mSlotWriter;
	    private DataOutputStream  mStream;
	
	    public ObjectWriter(DataOutputStream stream, uint code)
	    {
		    mSlotWriter = new RenreVo.SlotWriter(stream, code);
		    mStream = stream;
	    }
	    
	    public void Close()
	    {
            BinaryWriter    writer = new BinaryWriter(mStream);
            writer.Write((UInt32)0);
            writer.Close();
		    mSlotWriter.Close();
	    }
    }
}
