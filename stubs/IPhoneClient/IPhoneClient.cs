/*
 * STAND-IN for the iPhone app, which is not rebuilt here: it syncs with the running program's
 * iPhone sync server on 127.0.0.1 at the port of the program's iPhone sync settings (what the
 * server answers: RenreVo/src/Native/IPhone.Native.cs).
 *
 *     mono IPhoneClient.exe <port> list                 the open documents: identifier, tab, name
 *     mono IPhoneClient.exe <port> fetch <id> <file>    writes the document <id> as an SQLite file
 *     mono IPhoneClient.exe <port> send <id> <file>     sends the file back to be merged into the
 *                                                      document; the merged document comes back
 *                                                      into the file
 * In between, the file is changed as the app would change it, e.g. with sqlite3:
 *     sqlite3 <file> "UPDATE Tasks SET Name = 'Call Mum' WHERE ID = 9"
 * Exit code: 0 done, 1 the server refused (the reason it gives is printed) or could not be
 * reached, 2 wrong arguments.
 */
using System;
using System.IO;
using System.Net;

public static class IPhoneClient
{
    public static int Main(string[] args)
    {
        if (!(args.Length == 2 && args[1] == "list" || args.Length == 4 && (args[1] == "fetch" || args[1] == "send")))
        {
            Console.Error.WriteLine("usage: IPhoneClient.exe <port> list | fetch <id> <file> | send <id> <file>");
            return 2;
        }
        string server = "http://127.0.0.1:" + args[0] + "/";
        using (WebClient web = new WebClient())
        {
            try
            {
                if (args[1] == "list")
                {
                    Console.Write(web.DownloadString(server));
                }
                else if (args[1] == "fetch")
                {
                    File.WriteAllBytes(args[3], web.DownloadData(server + args[2]));
                }
                else
                {
                    byte[] merged = web.UploadData(server + args[2], File.ReadAllBytes(args[3]));
                    // A document the program did not have opens there as a new one; nothing comes back.
                    if (merged.Length > 0)
                    {
                        File.WriteAllBytes(args[3], merged);
                    }
                }
            }
            catch (WebException error)
            {
                Console.Error.WriteLine(error.Message);
                if (error.Response != null)
                {
                    Console.Error.WriteLine(new StreamReader(error.Response.GetResponseStream()).ReadToEnd());
                }
                return 1;
            }
        }
        return 0;
    }
}
