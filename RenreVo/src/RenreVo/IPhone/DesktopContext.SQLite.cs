/*
 * The document as the SQLite file the iPhone sync exchanges (see Native/IPhone.Native.cs for the
 * file and the merge): written for the iPhone, and merged back when the iPhone sends it.
 */
namespace RenreVo
{
    public partial class DesktopContext
    {
        /// <summary>Writes the document's tasks to the SQLite file sqlPath, and keeps the document as sent.</summary>
        public unsafe void SaveAsSQLite(string sqlPath)
        {
            NativeMethods.desktop_context_save_sqlite(mContext, sqlPath);
        }

        /// <summary>
        /// Merges the SQLite file sqlPath, as the iPhone changed it, into the document: against the
        /// document as last sent, a task changed only on the iPhone takes the iPhone's name and notes,
        /// one changed on both sides keeps the document's and gets the iPhone's as an annotation, one
        /// the iPhone added is added, and one it deleted is deleted unless the document changed it.
        /// </summary>
        public unsafe void SyncWithSQLite(string sqlPath)
        {
            NativeMethods.desktop_context_sync_sqlite(mContext, sqlPath);
        }
    }
}
