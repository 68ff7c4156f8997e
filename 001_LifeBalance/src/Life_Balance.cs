/*
 * Ties a Life Balance document to its main window, keeps every open document in one static list,
 * and works out wish colors from the hue of each wish's level-one ancestor. The constructors
 * register the document and hook wish-section events, so top-level colors are remapped when
 * sections appear, vanish, move or are purged. Saving records the action-queue serial number that
 * IsModified compares against and runs consistency checks. It then writes the window state as an
 * extra slot after the base slots, and reading routes that slot back to the window.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using RenreVo;

namespace Life_Balance
{
	/// <summary>
	/// Encapsulates all windows-specific document functionality.
	/// </summary>
	public class LifeBalanceDocument: DesktopContext
	{
		private const	uint kLBWindowSlotCode = 0x43585549;	// 'CXUI'

		/// <summary>
		/// Shared by all instances; entries are added in InitDoc and removed only by Close.
		/// </summary>
		private static	ArrayList sOpenDocuments = new ArrayList();
		
		public ArrayList OpenDocuments
		{
			get
			{
				return sOpenDocuments;
			}
		}

		private string mFilename;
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
		
		private LBForm mTopLevel;
		public LBForm TopLevel
		{
			get
			{
				return mTopLevel;
			}
		}
		
		/// <summary>
		/// Action-queue serial number at creation or at the last SaveAs; IsModified reports true
		/// whenever the queue's current number differs from it.
		/// </summary>
		private int		mLastSaveSerialNumber;

		private ArrayList	mPieCharts = new ArrayList();
		
		public LifeBalanceDocument(LBForm topLevel)
		{
			InitDoc(topLevel);
		}

		public LifeBalanceDocument(LBForm topLevel, String filename)
		{
			mFilename = filename;
			InitDoc(topLevel);
		}
		
		public bool IsModified()
		{
			return (mLastSaveSerialNumber != ActionQueue.CurrentSerialNumber);
		}
		
		private	void InitDoc(LBForm topLevel)
		{
			sOpenDocuments.Add(this);
			mTopLevel = topLevel;
			mLastSaveSerialNumber = ActionQueue.CurrentSerialNumber;
			
			OnChangingWishSectionExistence += new ChangingWishSectionExistenceHandler(ChangingWishSectionExistence);
			OnChangedWishSectionExistence += new ChangedWishSectionExistenceHandler(ChangedWishSectionExistence);
			OnPurgedWishes += new PurgedWishesHandler(PurgedWishes);
			OnMovedWishSection += new MovedWishSectionHandler(MovedWishSection);
		}
		
		private	void ChangingWishSectionExistence(Wish sectionHead, RecordExistence oldExistence, RecordExistence newExistence)
		{
			// A selection inside a section that is leaving normal existence is dropped before the
			// change takes effect.
			if (oldExistence == RecordExistence.kRecordNormal
			&&	SelectedWish != null
			&&	SelectedWish.IsInSection(sectionHead))
			{
				Deselect();
			}

			// Colors are remapped when a section becomes normal, or when a level-one section stops
			// being normal, because colors come from level-one ancestors; the same test runs again
			// after the change.
			if (newExistence == RecordExistence.kRecordNormal
			||	(oldExistence == RecordExistence.kRecordNormal
				&& sectionHead.Level == 1)
			)
			{
				RemapToplevelColors();
			}
		}

		private	void ChangedWishSectionExistence(Wish sectionHead, RecordExistence oldExistence, RecordExistence newExistence)
		{
			if (newExistence == RecordExistence.kRecordNormal
			||	(oldExistence == RecordExistence.kRecordNormal
				&& sectionHead.Level == 1)
			)
			{
				RemapToplevelColors();
			}
		}
		
		private	void MovedWishSection(Wish sectionHead)
		{
			RemapToplevelColors();
		}
		
		private	void PurgedWishes()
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
			return (LifeBalanceDocument)sOpenDocuments[index];
		}
		
		public void Close()
		{
			sOpenDocuments.Remove(this);
		}

		public static Color GetWishColor(Wish wish)
		{
			if (wish == null)
			{
				return Color.Black;
			}
			
			Wish	majorWish = wish.Ancestor(1);

			// Hue is stored on a 0–65536 scale and converted to degrees, so 16384 becomes 90.
			float 	h = ((float)majorWish.Hue)/65536.0f * 360.0f;
			float	s = 0.6f;
			float	v = 0.8f;
		
			int 	r, g, b;
		
			HSVToRGB(h, s, v, out r, out g, out b);
			
			return Color.FromArgb(r, g, b);
		}

		public static Color GetSelectedWishColor(Wish wish)
		{
			Wish majorWish = wish.Ancestor(1);

			float h = ((float)majorWish.Hue)/65536.0f * 360.0f;
			float s = 0.9f;
			float v = 0.4f;
		
			int r, g, b;
		
			HSVToRGB(h, s, v, out r, out g, out b);
			
			return Color.FromArgb(r, g, b);
		}

		private	static	void	HSVToRGB(float h, float s, float v, out int r, out int g, out int b)
		{
			float fr, fg, fb;
		
			float c, m;
		
			// c and m are the upper and lower channel bounds; with h=0, s=0.6 and v=0.8 this gives
			// c=0.92, m=0.68 and the color (235, 173, 173).
			if (v <= 0.5)
			{
				c = v*(1+s);
			}
			else
			{
				c = v + s - v*s;
			}
		
			m = 2.0f*v - c;
		
			if (s == 0)
			{
				fr = fg = fb = v;
			}
			else
			{
				// Red and blue are sampled 120 degrees on either side of h, green at h itself.
				fr = getRGBValue(m, c, h+120);
				fg = getRGBValue(m, c, h);
				fb = getRGBValue(m, c, h-120);
			}
		
			r = (int)Math.Round(fr*255);
			g = (int)Math.Round(fg*255);
			b = (int)Math.Round(fb*255);
		}
	
		private	static	float	getRGBValue(float n1, float n2, float hue)
		{
			// Only one turn is wrapped, which covers h from 0 to 360 shifted by plus or minus 120.
			if (hue > 360)
				hue = hue - 360;
			else if (hue < 0)
				hue = hue + 360;
		
			if (hue < 60)
				return n1 + (n2-n1)*hue/60;
			else if (hue < 180)
				return n2;
			else if (hue < 240)
				return n1 + (n2-n1)*(240-hue)/60;
			else 
				return n1;
		}
	
		protected override void ReadSlot(DataInputStream stream, uint code, uint length)
		{
			// Only the window slot is handled here; every other code goes to the base reader.
			switch (code)
			{
				case kLBWindowSlotCode:
					mTopLevel.Read(stream);
					break;
					
				default:
					base.ReadSlot(stream, code, length);
					break;
			}
		}
	
		protected override void WriteSlots(DataOutputStream stream)
		{
			base.WriteSlots(stream);
			// The window is written after the base slots under its own code so that ReadSlot can
			// route it back to the window.
			mTopLevel.WriteObject(stream, kLBWindowSlotCode);
		}
	
		public override void SaveAs(string filename)
		{
			// Recording the current serial number makes IsModified return false straight after
			// this save.
			mLastSaveSerialNumber = ActionQueue.CurrentSerialNumber;
			PreSaveChecks();
		
			base.SaveAs(filename);
		}
	
		public void SaveAsNewContext(string filename)
		{
			// A fresh context ID is generated before saving, so the file is written as a new
			// context.
			GenerateNewContextID();
			PreSaveChecks();
			
			SaveAs(filename);
		}
		
		private void PreSaveChecks()
		{
			// Pending edits are committed and focus moved to the window before the consistency
			// check; if repairs are made, the user is told, but saving still goes ahead.
			ActionQueue.FinishPendingAction();
			mTopLevel.Focus();
			
			WinSanityChecker	checker = new WinSanityChecker();
			SanityCheck(checker);
			if (checker.FoundProblems)
			{
				MessageBox.Show(mTopLevel,
				StrUtils.Localized("Your data was not self-consistent.  Your data has been repaired prior to saving.", ""));
			}
		}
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
            // A zero 32-bit value is written to the stream before the slot writer is closed.
            BinaryWriter    writer = new BinaryWriter(mStream);
            writer.Write((UInt32)0);
            writer.Close();
		    mSlotWriter.Close();
	    }
    }
}
