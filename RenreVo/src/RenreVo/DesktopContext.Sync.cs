/*
 * Synchronizing the document with the copy a handheld holds (see Native/Sync.Native.cs for the
 * rule). The HotSync conduit calls it: the conduit stand-in in stubs/ here.
 */
namespace RenreVo
{
    public partial class DesktopContext
    {
        /// <summary>
        /// Merges handheld, the document as the handheld holds it, into this document, by record
        /// identifiers and modification stamps against lastSynced, the document as both held it
        /// after their last sync. A record changed on both sides keeps this document's data and
        /// gets the handheld's as an annotation from the context remoteContextID, which the user
        /// knows as remoteDescription.
        /// </summary>
        public unsafe void Synchronize(DesktopContext handheld, DesktopContext lastSynced, ulong remoteContextID, string remoteDescription)
        {
            NativeMethods.desktop_context_synchronize(mContext, handheld.mContext, lastSynced.mContext, remoteContextID, remoteDescription);
        }
    }
}
