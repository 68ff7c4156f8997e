/*
 * Program-wide preferences that belong to the user rather than to a document: how many times the
 * program has been started, and the licence code last typed into the registration dialog. Both are
 * kept in one small text file, "LBApplicationPrefs.txt" in the "LifeBalance" folder of the user's
 * application-data folder (~/.config/LifeBalance on Linux), one "Key=Value" line each. The file is
 * read on first use and written again after each change. LicenseIsValid never says yes: the files
 * hold no rule that makes a licence code valid, so a stored code is kept but never accepted, and the
 * trial checks in LBForm.CheckLicense stay in force. CountLaunch must be called once at each start
 * of the program; nothing else raises LaunchCount.
 */
using System;
using System.IO;
using System.Text;

namespace Life_Balance
{
	public class LBApplicationPrefs
	{
		private const string kFolderName = "LifeBalance";
		private const string kFileName = "LBApplicationPrefs.txt";
		private const string kLaunchCountKey = "LaunchCount";
		private const string kLicenseCodeKey = "LicenseCode";

		/// <summary>
		/// Every read and write of the values below goes through this lock.
		/// </summary>
		private static readonly object sLock = new object();
		private static bool sLoaded = false;
		private static int sLaunchCount = 0;
		private static string sLicenseCode = "";

		private LBApplicationPrefs()
		{
		}

		/// <summary>
		/// Always false. No rule in the files says which licence codes are valid, so none is.
		/// </summary>
		public static bool LicenseIsValid()
		{
			return false;
		}

		/// <summary>
		/// The number of program starts counted so far by CountLaunch, 0 before the first one.
		/// </summary>
		public static int LaunchCount
		{
			get
			{
				lock (sLock)
				{
					Load();
					return sLaunchCount;
				}
			}
		}

		/// <summary>
		/// Counts one start of the program and writes the new count to the preferences file.
		/// </summary>
		public static void CountLaunch()
		{
			lock (sLock)
			{
				Load();
				sLaunchCount++;
				Save();
			}
		}

		/// <summary>
		/// Keeps the licence code the user typed, exactly as typed apart from surrounding blanks and
		/// line breaks. Storing it does not make the licence valid.
		/// </summary>
		public static void StoreLicenseCode(string code)
		{
			lock (sLock)
			{
				Load();
				sLicenseCode = (code == null) ? "" : code.Replace("\r", "").Replace("\n", "").Trim();
				Save();
			}
		}

		private static string PrefsPathName
		{
			get
			{
				// On Mono under Linux ApplicationData is $XDG_CONFIG_HOME, or ~/.config when that
				// is unset.
				string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), kFolderName);
				return Path.Combine(folder, kFileName);
			}
		}

		/// <summary>
		/// Reads the file once per run. A missing or unreadable file, or a line that does not
		/// parse, leaves the value at its default, so a first start counts from 0.
		/// </summary>
		private static void Load()
		{
			if (sLoaded)
				return;
			sLoaded = true;

			string[] lines;
			try
			{
				if (!File.Exists(PrefsPathName))
					return;
				lines = File.ReadAllLines(PrefsPathName, Encoding.UTF8);
			}
			catch (IOException)
			{
				return;
			}
			catch (UnauthorizedAccessException)
			{
				return;
			}

			foreach (string line in lines)
			{
				int equals = line.IndexOf('=');
				if (equals <= 0)
					continue;
				string key = line.Substring(0, equals).Trim();
				string value = line.Substring(equals + 1);
				if (key == kLaunchCountKey)
				{
					int count;
					if (Int32.TryParse(value.Trim(), out count) && count >= 0)
						sLaunchCount = count;
				}
				else if (key == kLicenseCodeKey)
				{
					sLicenseCode = value.Trim();
				}
			}
		}

		/// <summary>
		/// Writes both values to a temporary file beside the preferences file and then moves it
		/// into place, so an interrupted write never leaves a half-written file. A folder or file
		/// that cannot be written keeps the values for this run only, because a preferences file
		/// must not stop the program.
		/// </summary>
		private static void Save()
		{
			string pathName = PrefsPathName;
			string tempPathName = pathName + ".tmp";
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(pathName));
				File.WriteAllText(tempPathName,
					kLaunchCountKey + "=" + sLaunchCount + "\n" + kLicenseCodeKey + "=" + sLicenseCode + "\n",
					new UTF8Encoding(false));
				if (File.Exists(pathName))
					File.Replace(tempPathName, pathName, null);
				else
					File.Move(tempPathName, pathName);
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
		}
	}
}
