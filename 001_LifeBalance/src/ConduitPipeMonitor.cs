/*
 * Runs a background thread that reads messages from a named pipe and tells every open LBForm to
 * begin or end a hot sync. The first character picks the command and the rest is a path. Each
 * form's handler is invoked on that form's own UI thread. The sender is answered "Y" for a known
 * command and "N" otherwise. The program's start creates it; the conduit (in stubs/, the stand-in
 * for HotSync Manager's conduit) is the client.
 */
using System.Collections;
using System.Threading;
using System.Windows.Forms;

using RenreVo;

namespace Life_Balance
{
	/// <summary>
	/// Summary description for ConduitPipeMonitor.
	/// </summary>
	public class ConduitPipeMonitor
	{
		private NamedPipe pipe;

		private Thread monitorThread;
		private bool keepGoing = true;

		public ConduitPipeMonitor()
		{
			// When named pipes are unsupported, no pipe or thread is created, and Stop sends
			// nothing.
			if (NamedPipe.NamedPipesSupported())
			{
				this.pipe = new NamedPipe();
				this.monitorThread = new Thread(new ThreadStart(this.Run));
				this.monitorThread.Name = "ConduitPipeMonitor";
				// Nothing calls Stop when the last window closes, so the thread must not keep the
				// program running after it.
				this.monitorThread.IsBackground = true;
				this.monitorThread.Start();
			}
		}

		private delegate bool BeginHotSyncDelegate(string path);
		private delegate void EndHotSyncDelegate(string path);

		private void Run()
		{
			while (this.keepGoing)
			{
				string request = this.pipe.ReadMessage();
				if (request != null)
				{
					// The path is the text after the command character, so "(C:\data" gives
					// "C:\data".
					string path = request.Substring(1);

					if (request[0] == '(')
					{
						// Start hot sync
						ArrayList lbForms = LBForm.AllLBForms;		// "snapshot" of the forms
						// The form list stays locked while each form is invoked, and Invoke waits
						// for each form's UI thread in turn.
						lock(lbForms)
						{
							foreach (LBForm lbForm in lbForms)
								lbForm.Invoke(
									new BeginHotSyncDelegate(lbForm.BeginHotSync),
									new object[] {path});
						}

						pipe.WriteResponse("Y");
					}
					else if (request[0] == ')')
					{
						// End hot sync
						ArrayList lbForms = LBForm.AllLBForms;		// "snapshot" of the forms
						lock (lbForms)
						{
							foreach (LBForm lbForm in lbForms)
								lbForm.Invoke(
									new EndHotSyncDelegate(lbForm.EndHotSync),
									new object[] {path});
						}

						pipe.WriteResponse("Y");
					}
					else if (request[0] == 'Q')
					{
						// Quit
						this.keepGoing = false;
						pipe.WriteResponse("Y");
					}
					else
						pipe.WriteResponse("N");
				}
			}
		}

		public void Stop()
		{
			// Run only checks the flag after a message arrives, so a "Q" is sent through the pipe
			// to give the loop one last message.
			this.keepGoing = false;
			if (NamedPipe.NamedPipesSupported())
				NamedPipe.SendSelfMessage("Q");
		}
	}
}
