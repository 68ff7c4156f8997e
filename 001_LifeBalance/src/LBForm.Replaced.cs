/*
 * Pieces of LBForm that stand twice in the built set, kept here out of the build: the opener of
 * LBForm.Document.cs (LBForm.Printing.cs holds the one the window uses) and the two click delegates of LBForm.cs
 * (LBForm.Printing.cs holds the (object, EventArgs) forms the handlers use).
 */
namespace Life_Balance
{
	public partial class LBForm
	{
		public delegate void NoteIconClickedHandler(object sender, NoteIconEventArgs e);
		public delegate void DueDateClickedHandler(object sender, DueDateEventArgs e);

		/// <summary>
		/// Opens a path half a second later through a TimerHelper, so the open runs after the file
		/// dialog's handler has returned. The helper's Owner points back at the opener.
		/// </summary>
		private class LBFormOpener
		{
			public LBFormOpener(string pathname) {
				mPathname = pathname;
				TimerHelper helper = new TimerHelper();
				helper.Owner = this;
				helper.Expired = new ExpiredDelegate(OpenDocument);
				helper.SetAlarm(0.5);
			}

			void OpenDocument() {
				LifeBalanceApplication.Shared.OpenDocument(mPathname);
			}

			string mPathname;
		}

	}
}
