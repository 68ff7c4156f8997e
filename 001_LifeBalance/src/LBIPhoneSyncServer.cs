/*
 * The program's iPhone sync server. It serves the open documents; each window writes its
 * document's SQLite file and merges one sent back on the window's own thread, and a file for a
 * document that is not open opens in a new window. LifeBalanceApplication starts it when the
 * iPhone sync settings turn sync on, and stops it when the program ends.
 */
using System;
using System.IO;
using RenreVo;
using RenreVo.IPhone;

namespace Life_Balance
{
	public class LBIPhoneSyncServer : iPhoneSyncServer
	{
		/// <summary>Opens the document of the SQLite file in a new window, untitled and with unsaved changes.</summary>
		public override void NewDocument (string sqlPath)
		{
			DesktopContext document = new DesktopContext ();
			document.SyncWithSQLite (sqlPath);
			string path = Path.Combine (Path.GetTempPath (), Guid.NewGuid ().ToString ("N") + ".lbd");
			document.SaveAs (path);
			new LBForm.LBFormOpener (path, null, true);
		}

		public override DocumentEnumerator AllDocuments ()
		{
			return new OpenDocuments (LifeBalanceDocument.OpenDocuments.ToArray ());
		}

		/// <summary>Walks the documents that were open when it was made.</summary>
		class OpenDocuments : DocumentEnumerator
		{
			private LifeBalanceDocument [] mDocuments;
			private int mIndex;

			public OpenDocuments (LifeBalanceDocument [] documents)
			{
				mDocuments = documents;
			}

			public bool IsValid ()
			{
				return mIndex < mDocuments.Length;
			}

			public Document GetDocument ()
			{
				return new OpenDocument (mDocuments [mIndex]);
			}

			public void Next ()
			{
				mIndex++;
			}
		}

		/// <summary>An open document, named after its file.</summary>
		class OpenDocument : Document
		{
			private LifeBalanceDocument mDocument;

			public OpenDocument (LifeBalanceDocument document)
			{
				mDocument = document;
			}

			public ulong GetContextID ()
			{
				return mDocument.ContextID;
			}

			public string GetName ()
			{
				if (mDocument.Filename == null)
					return StrUtils.Localized ("Untitled", "untitled document label");
				return Path.GetFileNameWithoutExtension (mDocument.Filename);
			}

			public void SyncWith (string sqlPath)
			{
				OnWindow (new SyncWithSQLiteDelegate (mDocument.TopLevel.SyncWithSQLite), sqlPath);
			}

			public void SaveTo (string sqlPath)
			{
				OnWindow (new SyncWithSQLiteDelegate (mDocument.TopLevel.SaveAsSQLite), sqlPath);
			}

			/// <summary>Calls call on the window's thread, the start's, and waits for it.</summary>
			private void OnWindow (SyncWithSQLiteDelegate call, string sqlPath)
			{
				mDocument.TopLevel.Invoke (call, sqlPath);
			}
		}
	}
}
