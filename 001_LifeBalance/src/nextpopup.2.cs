//	nextpopup.cs

using System;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using RenreVo;

namespace Life_Balance
{
	/// <summary>
	/// ComboBox where you can choose the next due date for a taks.
	/// WishView uses this as a child control.
	/// </summary>
	public class NextPopup : System.Windows.Forms.ComboBox
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private const int kNumItemsAroundCurrent = 5;

		private RenreVo.Context mContext;
		private RenreVo.Wish mWish;
		private bool mResetting = false;

		public RenreVo.Context Context
		{
			set
			{
				mContext = value;
			}
		}

		/// <summary>
		/// You must set this, even if to null.
		/// </summary>
		public RenreVo.Wish Wish
		{
			get
			{
				return mWish;
			}
			set
			{
				mWish = value;
				if(mWish != null)
					ResetItems();
			}
		}

		protected System.DateTime CurrentDate
		{
			get
			{
				if((mWish != null) && (Enabled))
				{
					return ((LBDateTime)SelectedItem).DateTime;
				}
				else
				{
					// if looking for this date, we must not be using it
					// so the return value won't be looked at...
					return DateTime.MinValue;
				}
			}
		}


		/// <summary>
		/// Container item for display
		/// </summary>
		public class LBDateTime
		{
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
				else if(mIsSpecific)
				{
					return mDateTime.ToString(kFormatBase +
						DateTimeFormatInfo.CurrentInfo.LongTimePattern);
				}
				else
				{
					return mDateTime.ToString(kFormatBase);
				}
			}

			public DateTime DateTime
			{
				get
				{
					return mDateTime;
				}
				set
				{
					mDateTime = value;
					mIsSpecific = true;
				}
			}

			public DateTime Date
			{
				get
				{
					return mDateTime.Date;
				}
				set
				{
					mDateTime = value;
					mDateTime = mDateTime.Date;
					mIsSpecific = false;
				}
			}

			public bool IsSpecific
			{
				get
				{
					return mIsSpecific;
				}
				set
				{
					mIsSpecific = value;
				}
			}

			private const string kFormatBase = "ddd, d MMM yyyy ";
			private DateTime mDateTime;
			private bool mIsSpecific;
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
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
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

		private void ResetItems()
		{
			DateTime orig = mWish.WishLastDone;
			DateTime dt;
			Appointment appt = null;

			Items.Clear();

			// after current date
			int post = 0;
			dt = mContext.NextOccurrence(mWish, orig, ref appt);
			while((post <= kNumItemsAroundCurrent) && (!Utils.IsNever(dt)))
			{
				Items.Add(new LBDateTime(dt, appt.IsSpecificTime));
				++post;
				dt = mContext.NextOccurrence(mWish, dt, ref appt);
			}
			if(Items.Count != 0)
			{
				orig = ((LBDateTime)Items[0]).DateTime;
			}
			else
			{
				// if no following appt, look for no past ones either
				orig = DateTime.MinValue;
			}

			
			// before current date
			int pre = kNumItemsAroundCurrent;
			dt = mContext.PrevOccurrence(mWish, orig, ref appt);
			while((pre > 0) && (!Utils.IsNever(dt)))
			{
				Items.Insert(0, new LBDateTime(dt, appt.IsSpecificTime));
				--pre;
				dt = mContext.PrevOccurrence(mWish, dt, ref appt);
			}

			// resize to contain new items and display size
			int width = 0;
			Graphics g = CreateGraphics();
			if(Items.Count == 0)
			{
				// not in calendar
				Items.Add(StrUtils.Localized("Not in Calendar", ""));
				Enabled = false;
				width = (int)g.MeasureString(Items[0].ToString(), Font).Width;
			}
			else
			{
				if(Items.Count < kNumItemsAroundCurrent * 2 + 1 - pre)
				{
					// not in calendar
					Items.Add(new LBDateTime());
				}				

				Enabled = true;
				foreach(LBDateTime ldt in Items)
				{
					SizeF sizeF = g.MeasureString(ldt.ToString(), Font);
					width = (int)Math.Max(width, sizeF.Width);
				}
			}
			g.Dispose();
			Size = new Size(width + 20, ClientSize.Height);

			mResetting = true;
			SelectedIndex = kNumItemsAroundCurrent - pre;
			mResetting = false;
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			if(!mResetting)
			{
				Appointment dummy = null;

				mContext.Perform(StrUtils.Localized("Change Next Occurrence", "Change Next Occurrence action"),
					new SetWishLastDoneAction(mWish, mContext.PrevOccurrence(mWish, CurrentDate, ref dummy)));
			}
		}
	}
}
