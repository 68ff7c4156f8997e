/*
 * Shared helpers for the desktop views. They shorten the culture's long time pattern, format
 * compact times, accept text dropped into rich text boxes, reverse byte order for 16, 32 and
 * 64-bit values, write and read print settings in a fixed field order, and show exception details
 * in a message box. The time patterns are read from the current culture once, when the class is
 * first used, so later culture changes are not seen. The signed and range-checking byte helpers
 * all build on the unsigned swaps.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using RenreVo;

namespace Life_Balance {
	/// <summary>
	/// A class to hold useful functions
	/// </summary>
	public class Utils {
		/// <summary>
		/// Removing ":ss" turns a pattern such as "h:mm:ss tt" into "h:mm tt".
		/// </summary>
		private static string sShortTimePattern 
			= DateTimeFormatInfo.CurrentInfo.LongTimePattern.Replace(":ss", null);
		/// <summary>
		/// Removing ":mm:ss" leaves only the hour part, such as "h tt", or "H" for a pattern like
		/// "H:mm:ss".
		/// </summary>
		private static string sHoursPickerPattern 
			= DateTimeFormatInfo.CurrentInfo.LongTimePattern.Replace(":mm:ss", null);
		/// <summary>
		/// Twelve-hour display is assumed when the pattern contains an AM/PM designator ("tt").
		/// </summary>
		private static bool sUseAMPM 
			= (-1 != DateTimeFormatInfo.CurrentInfo.LongTimePattern.IndexOf("tt"));
		
		/// <summary>
		/// In these patterns "t" is the first letter of the AM/PM designator, and "%" makes the
		/// one-letter "H" a custom format rather than a standard one.
		/// </summary>
		private static string sTime24NoMin = "%H";
		private static string sTime12NoMin = "ht";
		private static string sTime24 = "H:mm";
		private static string sTime12 = "h:mmt";
		
		public Utils() {}

		/// <summary>
		/// Get the short-form (i.e., without :ss) version of .NET's LongTimePattern
		/// </summary>
		public static string ShortTimePattern {
			get { return sShortTimePattern; }
		}

		/// <summary>
		/// Get the HoursPicker-supported version of ShortTimePattern
		/// </summary>
		public static string HoursPickerPattern {
			get {
				// .NET reads a one-character format string as a standard format, so a lone "H"
				// becomes "%H" to mean the hour; because the result is stored, the prefix is added
				// only once.
				if (sHoursPickerPattern.Length < 2) {
					sHoursPickerPattern = "%" + sHoursPickerPattern;
				}
				return sHoursPickerPattern;
			}
		}

		/// <summary>
		/// Evaluate a DateTime to see if it is DateTime.MinValue, which stands for "never".
		/// </summary>
		/// <param name="dateTime">The DateTime to evalute</param>
		/// <returns>True if dateTime is DateTime.MinValue</returns>
		public static bool IsNever (DateTime dateTime) {
			return dateTime == DateTime.MinValue;
		}

		/// <summary>
		/// Helper to specify the drag-in cursor and verify contents are correct.
		/// Handle this from a RichTextField's like-named method
		/// </summary>
		/// <param name="e">The event for the drag_enter</param>
		public static void DragEnter(DragEventArgs e) {
			// Only text is accepted; anything else shows the no-drop cursor.
			if (e.Data.GetDataPresent(DataFormats.Text)) {
				e.Effect = DragDropEffects.Copy;
			} else {
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Helper to receive the drag_drop event to add text to a field
		/// </summary>
		/// <param name="e">The event for the drag_drop</param>
		/// <param name="box">The box to which the text should be added</param>
		/// <param name="context">The context to parent any generated actions</param>
		public static void DragDrop(DragEventArgs e, RichTextBox box, Context context) {
			if (e.Data.GetDataPresent(DataFormats.Text)) {
				// The action is built from the box before the dropped text replaces the current
				// selection, and is then registered with the context under the localized name
				// "Drop".
				TypingAction action = new TypingAction(box);
				box.SelectedText = e.Data.GetData(DataFormats.Text).ToString();
				context.Perform(StrUtils.Localized("Drop", ""), action);
			}
		}
		
		/// <summary>
		/// Byte-swap the input. Designed mostly for sync, which wants Big-Endian.
		/// </summary>
		/// <param name="data">The data to swap</param>
		/// <returns>x86-Big-Endian-to-Little-Endian-swapped date.</returns>
		public static short SwapBytes(short data) {
			// Casting to unsigned and back keeps the same bits, so signed values swap exactly like
			// unsigned ones.
			return (short)SwapBytes((ushort)data);
		}

		/// <summary>
		/// Byte-swap the input. Designed mostly for sync, which wants Big-Endian.
		/// </summary>
		/// <param name="data">The data to swap</param>
		/// <returns>x86-Big-Endian-to-Little-Endian-swapped date.</returns>
		public static ushort SwapBytes(ushort data) {
			// Shifting the widened value left moves the low byte up, and the cast drops everything
			// above 16 bits: 0x1234 becomes 0x3412.
			return (ushort)((((uint)data) << 8) | (((uint)data) >> 8));
		}
		
		/// <summary>
		/// Byte-swap the input. Designed mostly for sync, which wants Big-Endian.
		/// </summary>
		/// <param name="data">The data to swap</param>
		/// <returns>x86-Big-Endian-to-Little-Endian-swapped date.</returns>
		public static int SwapBytes(int data) {
			return (int)SwapBytes((uint)data);
		}

		/// <summary>
		/// Byte-swap the input. Designed mostly for sync, which wants Big-Endian.
		/// </summary>
		/// <param name="data">The data to swap</param>
		/// <returns>x86-Big-Endian-to-Little-Endian-swapped date.</returns>
		public static uint SwapBytes(uint data) {
			// Each byte moves to its mirrored position, and the masks remove bytes shifted into
			// the wrong place: 0x12345678 becomes 0x78563412.
			return 
				(data << 24) | 
				((data << 8) & 0x00FF0000) | 
				((data >> 8) & 0x0000FF00) |
				(data >> 24);
		}
		
		/// <summary>
		/// Byte-swap the input. Designed mostly for sync, which wants Big-Endian.
		/// </summary>
		/// <param name="data">The data to swap</param>
		/// <returns>x86-Big-Endian-to-Little-Endian-swapped date.</returns>
		public static ulong SwapBytes(ulong data) {
			// The same mirroring across eight bytes: 0x0102030405060708 becomes
			// 0x0807060504030201.
			return (data << 56) |
				((data << 40) & 0x00FF000000000000) |
				((data << 24) & 0x0000FF0000000000) |
				((data <<  8) & 0x000000FF00000000) |
				((data >>  8) & 0x00000000FF000000) |
				((data >> 24) & 0x0000000000FF0000) |
				((data >> 40) & 0x000000000000FF00) |
				(data >> 56);
		}
		
		/// <summary>
		/// Check a data value against range, assuming machine is Little-Endian (needs swapping for Big-Endian)
		/// </summary>
		/// <param name="data">The value to try</param>
		/// <param name="range">The value to fall within, if not swapped</param>
		/// <returns>True if <code>data</code> falls within range, swapped or not</returns>
		public static bool TrySwap16IfNeeded(ref ushort data, ushort range) {
			// A value above range is taken to be in the other byte order and swapped. Example with
			// range 100: 0x0500 (1280) swaps to 5, so the method returns true with data set to 5.
			// When the swapped value is still too large, it returns false and data is left
			// swapped.
			if (data > range) {
				data = SwapBytes(data);
				if (data > range) {
					return false;
				}
			}
			return true;
		}		

		/// <summary>
		/// Check a data value against range, assuming machine is Little-Endian (needs swapping for Big-Endian)
		/// </summary>
		/// <param name="data">The value to try</param>
		/// <param name="range">The value to fall within, if not swapped</param>
		/// <returns>True if <code>data</code> falls within range, swapped or not</returns>
		public static bool TrySwap32IfNeeded(ref uint data, uint range) {
			// Same check as the 16-bit version, for four-byte values.
			if (data > range) {
				data = SwapBytes(data);
				if (data > range) {
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Convert the date to "minimal-size" strings, e.g., "8a" instead of "8:00am"
		/// </summary>
		/// <param name="time">The time to convert</param>
		/// <returns>A concise date string</returns>
		public static string VeryShortTimeString(DateTime time) {
			string pattern;
			// On the hour the minutes are left out: 8:00 PM shows as "8p" and 20:00 as "20", while
			// 8:30 PM shows as "8:30p"; ToLower makes the designator letter lower case.
			if (time.Minute == 0) {
				pattern = sUseAMPM ? sTime12NoMin : sTime24NoMin;
			} else {
				pattern = sUseAMPM ? sTime12 : sTime24;
			}
			return time.ToString(pattern).ToLower();
		}
		
		/// <summary>
		/// Write a PageSettings object out to a slot.
		/// </summary>
		/// <param name="stream">Stream to which to write the object</param>
		/// <param name="code">ID to use</param>
		/// <param name="settings">Object ro write</param>
		public static void WriteDataObject (DataOutputStream stream, uint code, System.Drawing.Printing.PageSettings settings) {
			// A null settings writes nothing, not even a slot.
			if (null == settings) {
				return;
			}
			
			// the object
			SlotWriter slot = new SlotWriter(stream, code);
			
			// input order must match output order below
			stream.WriteData(settings.Color);
			stream.WriteData(settings.Landscape);
			// Margins are written left, right, top, bottom, the same order as the Margins
			// constructor arguments in ReadDataObject.
			System.Drawing.Printing.Margins margins = settings.Margins;
			stream.WriteData(margins.Left);
			stream.WriteData(margins.Right);
			stream.WriteData(margins.Top);
			stream.WriteData(margins.Bottom);
			
			slot.Close();
		}
				
		/// <summary>
		/// Read a PageSettings object back in from a stream.
		/// </summary>
		/// <param name="stream">Stream from which to read the object</param>
		/// <param name="settings">Object to set</param>
		/// <returns> the input settings</returns>
		public static System.Drawing.Printing.PageSettings ReadDataObject (DataInputStream stream, System.Drawing.Printing.PageSettings settings)
		{
			// Fields are read in the order WriteDataObject writes them; settings must be non-null
			// and is changed in place and returned.
			settings.Color = stream.ReadBoolean();
			settings.Landscape = stream.ReadBoolean();
			System.Drawing.Printing.Margins margins = 
				new System.Drawing.Printing.Margins(
				stream.ReadInt32(),
				stream.ReadInt32(),
				stream.ReadInt32(),
				stream.ReadInt32());
			settings.Margins = margins;
			return settings;
		}
		
		public static void ExceptionMessageBox (string format, Exception e) {
			// The format receives the message as {0}, the stack trace as {1} and the failing
			// method as {2}.
			MessageBox.Show(
				String.Format(format, e.Message, e.StackTrace, e.TargetSite),
				"Exception Caught",
				MessageBoxButtons.OK,
				MessageBoxIcon.Exclamation);
		}
	}
}
