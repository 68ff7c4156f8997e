/*
 * Inserts an exchange file into a document as one undoable action. The constructor reads the whole
 * file into new records, so a file that is not an exchange file throws there and the document is
 * left as it was; Do adds the tasks at the end of the outline with their places and events, Undo
 * takes them out of existence again and Redo brings them back. The one static native
 * error-handler pointer starts null and is shared by every instance.
 */
using System;

namespace RenreVo 
{
    public class InsertExchangeFileAction : Action
    {
        public unsafe InsertExchangeFileAction(Context context, string filename)
        {
            mContext = context;
            mContent = ExchangeFile.Read(context.Unwrap(), filename);
        }

        public override unsafe void Do()
        {
            ExchangeFile.SetExistence(mContext.Unwrap(), mContent, true);
        }

        public override unsafe void Undo()
        {
            ExchangeFile.SetExistence(mContext.Unwrap(), mContent, false);
        }

        private readonly Context mContext;
        private readonly ExchangeFile.Content mContent;

        private static unsafe WinExchangeFileErrorHandler *sErrorHandler = null;
    }
}
