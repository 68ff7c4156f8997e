/*
 * An Action subclass with one static native error-handler pointer, which starts null and is shared
 * by every instance.
 */
using System;

namespace RenreVo 
{
    public class InsertExchangeFileAction : Action
    {
        public InsertExchangeFileAction(Context context, string filename)
        {
            throw new NotImplementedException("InsertExchangeFileAction");
        }

        private static unsafe WinExchangeFileErrorHandler *sErrorHandler = null;
    }
}
