/*
 * Runs a sync server on its own thread, and subclasses supply the documents it serves through
 * NewDocument and AllDocuments; Stop shuts it down.
 */
namespace RenreVo.IPhone
{
    public abstract class iPhoneSyncServer
    {
        private unsafe http.server.server* mServer;

        private System.Threading.Thread mThread;

        private string mRunningPortNumber;

        public abstract void NewDocument(string sqlPath);

        public abstract DocumentEnumerator AllDocuments();

        public unsafe iPhoneSyncServer()
        {
            mServer = null;
            mThread = null;
            mRunningPortNumber = null;
            return;
        }

        /// <summary>
        /// Serves the documents on 127.0.0.1 at portNumber until Stop, on a thread of its own that
        /// does not keep the program running.
        /// </summary>
        public unsafe void Start(string portNumber)
        {
            mServer = NativeMethods.iphone_server_start(portNumber, this);
            mRunningPortNumber = portNumber;
            mThread = new System.Threading.Thread(Run);
            mThread.Name = "iPhone sync";
            mThread.IsBackground = true;
            mThread.Start();
        }

        private unsafe void Run()
        {
            NativeMethods.iphone_server_run(mServer);
        }

        public unsafe void Stop()
        {
            // Stop acts only while a thread is set, and it clears the thread afterwards, so a
            // second call does nothing.
            if (mThread != null)
            {
                var server = mServer;
                if (server != null)
                {
                    Module1.HttpServerStop(server);
                }
                // Join waits for the thread to exit before the fields are cleared.
                mThread.Join();
                mThread = null;
                mRunningPortNumber = null;
            }
            return;
        }
    }
}
