/*
 * Looks up translated text first in an optional CustomResources.dll in the program's startup
 * folder, then in the program's own string resources. If neither has the text, it returns the
 * English text it was given. It also gives weekday names in the current culture for the engine's
 * repeat-day values.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using RenreVo;

namespace Life_Balance {
	/// <summary>
	/// A class to hold useful string functions
	/// </summary>
	public class StrUtils {
		public StrUtils() {
		}

		private static ResourceManager sResources;
		private static ResourceManager sCustomResources;

		/// <summary>
		/// Get a localized (translated) version of the string.
		/// </summary>
		/// <param name="english">The english version of the string</param>
		/// <returns>The translated version</returns>
		public static string Localized(string english, string comment) {
			string translated = null;
			
			// Each resource manager is created on first use; a failure is swallowed and leaves the
			// field null, so creation is tried again on the next call.
			if (null == sCustomResources) {
				try {
					sCustomResources = new ResourceManager("CustomResources.strings", Assembly.LoadFile(Application.StartupPath + @"\CustomResources.dll"));
				} catch {
					;
				}
			}
			
			if (null == sResources) {
				try {
					sResources = new ResourceManager("Life_Balance.strings", Assembly.GetEntryAssembly());
				} catch {
					;
				}
			}
			
			// Custom strings take priority over the built-in ones, and a key found in neither
			// returns the English text unchanged.
			if (null != sCustomResources) {
				translated = sCustomResources.GetString(english);
			}
			
			if ((null == translated) && (null != sResources)) {
				translated = sResources.GetString(english);
			}
			
			if (null == translated) {
				return english;
			} else {
				return translated;
			}
		}

		/// <summary>
		/// Get a localized (translated) version of the string, with no comment for translators.
		/// </summary>
		public static string Localized(string english) {
			return Localized(english, "");
		}

		/// <summary>
		/// Convert a days-of-the-week code to a string. Localized.
		/// </summary>
		/// <param name="dayOfWeek">one of Appointment.Sunday, Appointment.Monday, ...</param>
		/// <returns>The string association with <code>DaysOfWeek</code></returns>
		public static string LocalizedRepeatDayOfWeek(Appointment.DaysOfWeek dayOfWeek) {
			DayOfWeek dayIconName;
			// Maps the engine's day value to System.DayOfWeek so the current culture supplies the
			// name; any other value gives an empty string.
			switch(dayOfWeek) {
				case Appointment.DaysOfWeek.Sunday:
					dayIconName = DayOfWeek.Sunday;
					break;
				case Appointment.DaysOfWeek.Monday:
					dayIconName = DayOfWeek.Monday;
					break;
				case Appointment.DaysOfWeek.Tuesday:
					dayIconName = DayOfWeek.Tuesday;
					break;
				case Appointment.DaysOfWeek.Wednesday:
					dayIconName = DayOfWeek.Wednesday;
					break;
				case Appointment.DaysOfWeek.Thursday:
					dayIconName = DayOfWeek.Thursday;
					break;
				case Appointment.DaysOfWeek.Friday:
					dayIconName = DayOfWeek.Friday;
					break;
				case Appointment.DaysOfWeek.Saturday:
					dayIconName = DayOfWeek.Saturday;
					break;
				default:
					return "";
			}
			return DateTimeFormatInfo.CurrentInfo.GetDayName(dayIconName);
		}
	}
}
