/*
 * Edits the days of the week a weekly event repeats on: seven toggle buttons, Sunday to Saturday,
 * each named by the current culture's short day name and standing for one bit of the engine's
 * Appointment.DaysOfWeek flags (Sunday is 1, Saturday 64). Clicking a button, or pressing Space on
 * it, toggles its day and raises DaysOfWeekChanged; setting DaysOfWeek by code raises nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using RenreVo;

namespace Life_Balance.Controls
{
	/// <summary>
	/// User control to pick a set of days of the week.
	/// </summary>
	public class DayOfWeekPicker : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Signature of <see cref="DaysOfWeekChanged"/>; e is always EventArgs.Empty.
		/// </summary>
		public delegate void ChangedDaysOfWeekHandler(object sender, EventArgs e);

		/// <summary>
		/// Raised when the user turns a day on or off, never when DaysOfWeek is set by code.
		/// </summary>
		public event ChangedDaysOfWeekHandler DaysOfWeekChanged;

		/// <summary>
		/// Create a <see cref="DayOfWeekPicker"/> with no day chosen.
		/// </summary>
		public DayOfWeekPicker()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Button i is day i, Sunday first, the order of the engine's bits and of
			// System.DayOfWeek.
			mDayButtons = new CheckBox[7];
			string[] names = DateTimeFormatInfo.CurrentInfo.AbbreviatedDayNames;

			SuspendLayout();
			for (int day = 0; day < 7; day++)
			{
				CheckBox button = new CheckBox();
				button.Appearance = Appearance.Button;
				button.TextAlign = ContentAlignment.MiddleCenter;
				button.Text = names[day];
				button.Name = "day" + day + "Button";
				button.TabIndex = day;
				button.Tag = (Appointment.DaysOfWeek) (1 << day);
				button.CheckedChanged += new EventHandler(dayButton_CheckedChanged);
				button.UseVisualStyleBackColor = false;

				mDayButtons[day] = button;
				Controls.Add(button);
			}
			ResumeLayout(false);
			PerformLayout();
		}

		#region Cleanup
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// DayOfWeekPicker
			// 
			this.Name = "DayOfWeekPicker";
			this.Size = new System.Drawing.Size(280, 24);
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Get or set the days chosen, one flag per day. Setting raises no event.
		/// </summary>
		public Appointment.DaysOfWeek DaysOfWeek
		{
			get
			{
				Appointment.DaysOfWeek days = Appointment.DaysOfWeek.None;
				foreach (CheckBox button in mDayButtons)
				{
					if (button.Checked)
						days |= (Appointment.DaysOfWeek) button.Tag;
				}
				return days;
			}
			set
			{
				mSetting = true;
				foreach (CheckBox button in mDayButtons)
				{
					button.Checked = (value & (Appointment.DaysOfWeek) button.Tag) != 0;
					ShowState(button);
				}
				mSetting = false;
			}
		}
		#endregion

		#region Event Handlers
		private void dayButton_CheckedChanged(object sender, EventArgs e)
		{
			ShowState((CheckBox) sender);
			if (mSetting)
				return;

			if (DaysOfWeekChanged != null)
				DaysOfWeekChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// A chosen day is drawn in the selection colours as well as pressed, since some themes
		/// draw a pressed toggle button much like a raised one.
		/// </summary>
		private static void ShowState(CheckBox button)
		{
			button.BackColor = button.Checked ? SystemColors.Highlight : SystemColors.Control;
			button.ForeColor = button.Checked ? SystemColors.HighlightText : SystemColors.ControlText;
		}
		#endregion

		#region Layout
		/// <summary>
		/// The seven buttons share the width equally and take the full height; the last one takes
		/// what rounding leaves.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);

			if (mDayButtons == null)
				return;

			int width = ClientSize.Width;
			int height = ClientSize.Height;
			for (int day = 0; day < 7; day++)
			{
				int left = day * width / 7;
				int right = (day + 1) * width / 7;
				mDayButtons[day].SetBounds(left, 0, right - left, height);
			}
		}
		#endregion

		#region Member Data
		/// <summary>
		/// Indexed by day, 0 for Sunday to 6 for Saturday; each Tag holds the day's flag.
		/// </summary>
		private CheckBox[] mDayButtons;
		/// <summary>
		/// True while DaysOfWeek is being set, so the buttons' change handler stays quiet.
		/// </summary>
		private bool mSetting = false;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion
	}
}
