/*
 * An Action subclass with one static native error-handler pointer, which starts null and is shared
 * by every instance.
 */
using System;

namespace RenreVo 
{
    public class InsertExchangeFileAction : Action
    {
        private static unsafe WinExchangeFileErrorHandler *sErrorHandler = null;
    }
}
