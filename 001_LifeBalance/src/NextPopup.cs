/*
 * Drop-down that lists a wish's occurrences around its next due one, so picking an entry moves
 * that next occurrence. Setting Wish fills the list from Context's NextOccurrence and
 * PrevOccurrence calls, so Context must be set before Wish. Each entry is an LBDateTime that
 * formats itself for display. Choosing an entry records a new last-done date through
 * Context.Perform as a SetWishLastDoneAction, and the mResetting flag stops the list's own rebuild
 * from doing the same.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using RenreVo;

namespace Life_Balance
{
	public class NextPopup : ComboBox
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Up to this many occurrences are listed before the current one and after it, so the list
		/// never holds more than 11 entries.
		/// </summary>
		const int kNumItemsAroundCurrent = 5;
		Context mContext = null;
		Wish mWish = null;
		/// <summary>
		/// True only while ResetItems selects the current entry, so OnSelectedIndexChanged ignores
		/// that programmatic change.
		/// </summary>
		bool mResetting = false;

		public Context Context
		{
			set	{ mContext = value; }
		}

		public Wish Wish
		{
			get { return mWish; }
			set
			{
				// A non-null wish rebuilds the list at once; a null wish leaves the old entries in
				// place.
				mWish = value;
				if (mWish != null)
					ResetItems();
			}
		}

		protected DateTime CurrentDate
		{
			get
			{
				// When the control is disabled its only item is the "Not in Calendar" string, so
				// the cast to LBDateTime is only attempted while it is enabled.
				return Enabled && mWish != null ? ((LBDateTime) SelectedItem).DateTime : DateTime.MinValue;
			}
		}

		public NextPopup()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			MaxDropDownItems = kNumItemsAroundCurrent * 2 + 1;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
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

		#region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion

		/// <summary>
		/// Display wrapper for one occurrence, where IsSpecific decides whether the time of day is
		/// shown after the date.
		/// </summary>
		public class LBDateTime
		{
			const string kFormatBase = "ddd, d MMM yyyy ";
			DateTime mDateTime;
			bool mIsSpecific;

			public LBDateTime(DateTime dateTime, bool isSpecific)
			{
				mDateTime = dateTime;
				mIsSpecific = isSpecific;
			}
			public LBDateTime(DateTime dateTime)
			{
				mDateTime = dateTime;
				mIsSpecific = false;
			}
			public LBDateTime()
			{
				mDateTime = DateTime.MinValue;
				mIsSpecific = false;
			}

			public override string ToString()
			{
                if(Utils.IsNever(mDateTime))
                {
                    return StrUtils.Localized("None pending", "None pending string for Next occurence popup");
                }
                else if (mIsSpecific)
                {
                    // A timed occurrence appends the current culture's long time pattern to the
                    // fixed date format.
                    return mDateTime.ToString(kFormatBase + DateTimeFormatInfo.CurrentInfo.LongTimePattern);
                }
                else
                {
                    return mDateTime.ToString(kFormatBase);
                }
			}

			public DateTime DateTime
			{
				get	{ return mDateTime; }
				// Setting DateTime marks the value as timed; setting Date drops the time of day
				// and marks it as untimed.
				set	{ mDateTime = value; mIsSpecific = true; }
			}
			public DateTime Date
			{
				get	{ return mDateTime.Date; }
				set	{ mDateTime = value; mDateTime = mDateTime.Date; mIsSpecific = false; }
			}
			public bool IsSpecific
			{
				get	{ return mIsSpecific; }
				set	{ mIsSpecific = value; }
			}
		}

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if(!mResetting)
            {
				Appointment app = null;
                // The new last-done date is the occurrence before the chosen one, so the chosen
                // date becomes the first occurrence after last-done, which is the entry ResetItems
                // selects as current. The returned appointment in app is not used.
                mContext.Perform(StrUtils.Localized("Change Next Occurrence", "Change Next Occurrence action"),
                                 new SetWishLastDoneAction(mWish, mContext.PrevOccurrence(mWish, CurrentDate, ref app)));
            }
        }

		void ResetItems()
		{
			DateTime done = mWish.WishLastDone;
			DateTime occur;
			Appointment spPretend = null;

			Items.Clear();

			// add the right ones
			int i = 0;
            // The forward pass starts at the first occurrence after the last-done date, which is
            // the current one. It adds that occurrence and up to five later ones (i runs from 0 to
            // 5), and it stops early at a never value.
            occur = mContext.NextOccurrence(mWish, done, ref spPretend);
            while (i <= kNumItemsAroundCurrent &&
                   !Utils.IsNever(occur))
            {
                Items.Add(new LBDateTime(occur, spPretend.IsSpecificTime));
                i++;
                occur = mContext.NextOccurrence(mWish, occur, ref spPretend);
            }

		    // The backward pass counts back from the current occurrence, or from DateTime.MinValue
		    // when no forward entries were found.
		    done = Items.Count > 0 ?
                ((LBDateTime)Items[0]).DateTime :
                DateTime.MinValue;

            // leftOver ends as the number of earlier slots left unfilled; for example, finding 2
            // earlier occurrences leaves 3.
            int leftOver = kNumItemsAroundCurrent;
            occur = mContext.PrevOccurrence(mWish, done, ref spPretend);
            while (leftOver > 0 &&
                   !Utils.IsNever(occur))
            {
                Items.Insert(0, new LBDateTime(occur, spPretend.IsSpecificTime));
                leftOver--;
                occur = mContext.PrevOccurrence(mWish, occur, ref spPretend);
            }

			int itemWidth = 0;
			Graphics graphics = CreateGraphics();
			if (Items.Count == 0)
			{
				Items.Add(StrUtils.Localized("Not in Calendar", ""));
				Enabled = false;
				itemWidth = (int) graphics.MeasureString(Items[0].ToString(), Font).Width;
			}
			else
			{
				// A short forward run means the occurrences ran out, so a default LBDateTime is
				// appended as a final entry. With 2 earlier and 3 forward entries, 5 is below 11 -
				// 3 and the entry is added; with 6 forward entries, 8 is not below 8 and nothing
				// is added.
				if (Items.Count < kNumItemsAroundCurrent * 2 + 1 - leftOver)
					Items.Add(new LBDateTime());
				Enabled = true;
				foreach (LBDateTime occurrence in Items)
				{
					SizeF sizef = graphics.MeasureString(occurrence.ToString(), Font);
					itemWidth = (int) Math.Max(itemWidth, sizef.Width);
				}
			}

			graphics.Dispose();
			// The width fits the widest entry plus 20 pixels; the height is kept.
			Size = new Size(itemWidth + 20, ClientSize.Height);
			mResetting = true;
			// The current occurrence sits just after the earlier ones, at index 5 - leftOver; with
			// two earlier entries that is index 2.
			SelectedIndex = kNumItemsAroundCurrent - leftOver;
			mResetting = false;
		}
	}
}
