/*
 * The native side of the iPhone sync: the sync server's HTTP server, and a document as an SQLite
 * file.
 *
 * The server listens on 127.0.0.1 at the port it is started with and answers on its own thread,
 * one request at a time; a document is named by its context identifier (decimal):
 *   GET  /     the open documents, one a line: the identifier, a tab, the name
 *   GET  /ID   the document as an SQLite file
 *   POST /ID   an SQLite file of the document, merged into it; the answer is the merged document
 *              as an SQLite file. A file for a document that is not open opens as a new document,
 *              with an empty answer.
 * A document that is not open answers 404 to GET; a request that fails answers 500 and the error.
 *
 * The SQLite file holds the document's tasks in outline order in the table
 *   Tasks (ID INTEGER, Level INTEGER, Name TEXT, Notes TEXT, Done INTEGER)
 * (level 1 = top level; Done 1 for a task marked done). The order and levels of the file only place
 * a task it adds; the document keeps its own outline.
 * Writing it also keeps the document as sent, as a document file named after the context
 * identifier in the iPhone folder beside the user's preferences. A file sent back is merged
 * against that copy: its tasks laid over the copy make the iPhone's version of the document (a
 * task whose name, notes or Done differ changed, one of an identifier the copy lacks, or of none, was
 * added, one the file lacks was deleted), and the engine's sync merges that version into the
 * document (see Sync.Native.cs). The iPhone is the other context there, known by the complement
 * of the document's identifier.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Microsoft.Data.Sqlite;

namespace http.server
{
    internal partial struct server
    {
        /// <summary>The HttpListener, and the iPhoneSyncServer whose documents it serves.</summary>
        internal LBWindowsPlatform.String mListener;
        internal LBWindowsPlatform.String mHandler;
    }
}

internal static unsafe partial class Module1
{
    /// <summary>Stops the server: its listener closes, and the run on the server's thread ends.</summary>
    internal static void HttpServerStop(http.server.server* server)
    {
        ((HttpListener)LBWindowsPlatform.String.Target(&server->mListener)).Close();
    }
}

internal static unsafe partial class NativeMethods
{
    // ------------------------------------------------------------------ the server

    /// <summary>A new server of handler's documents, listening on 127.0.0.1 at port.</summary>
    internal static http.server.server* iphone_server_start(string port, RenreVo.IPhone.iPhoneSyncServer handler)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        http.server.server* server = (http.server.server*)NativeHeap.New((uint)sizeof(http.server.server));
        LBWindowsPlatform.String.Assign(&server->mListener, listener);
        LBWindowsPlatform.String.Assign(&server->mHandler, handler);
        return server;
    }

    /// <summary>Answers requests until the server is stopped, then frees it.</summary>
    internal static void iphone_server_run(http.server.server* server)
    {
        HttpListener listener = (HttpListener)LBWindowsPlatform.String.Target(&server->mListener);
        RenreVo.IPhone.iPhoneSyncServer handler = (RenreVo.IPhone.iPhoneSyncServer)LBWindowsPlatform.String.Target(&server->mHandler);
        while (true)
        {
            HttpListenerContext request;
            try
            {
                request = listener.GetContext();
            }
            catch (Exception error) when (error is HttpListenerException || error is ObjectDisposedException || error is InvalidOperationException)
            {
                // The listener was closed.
                break;
            }
            Answer(handler, request);
        }
        LBWindowsPlatform.String.ReleaseHandle(&server->mListener);
        LBWindowsPlatform.String.ReleaseHandle(&server->mHandler);
        NativeHeap.Delete(server);
    }

    /// <summary>Answers one request (see the top of the file), through a temporary file for the SQLite file.</summary>
    private static void Answer(RenreVo.IPhone.iPhoneSyncServer handler, HttpListenerContext request)
    {
        HttpListenerResponse response = request.Response;
        string id = request.Request.Url.AbsolutePath.Trim('/');
        string sqlPath = Path.GetTempFileName();
        try
        {
            StringBuilder list = new StringBuilder();
            RenreVo.IPhone.Document document = null;
            for (RenreVo.IPhone.DocumentEnumerator each = handler.AllDocuments(); each.IsValid(); each.Next())
            {
                RenreVo.IPhone.Document open = each.GetDocument();
                list.Append(open.GetContextID()).Append('\t').Append(open.GetName()).Append('\n');
                if (open.GetContextID().ToString() == id)
                {
                    document = open;
                }
            }
            byte[] answer = new byte[0];
            if (id == "")
            {
                answer = Encoding.UTF8.GetBytes(list.ToString());
            }
            else if (request.Request.HttpMethod == "POST")
            {
                using (FileStream file = File.Create(sqlPath))
                {
                    request.Request.InputStream.CopyTo(file);
                }
                if (document == null)
                {
                    handler.NewDocument(sqlPath);
                }
                else
                {
                    document.SyncWith(sqlPath);
                    document.SaveTo(sqlPath);
                    answer = File.ReadAllBytes(sqlPath);
                }
            }
            else if (document == null)
            {
                response.StatusCode = 404;
            }
            else
            {
                document.SaveTo(sqlPath);
                answer = File.ReadAllBytes(sqlPath);
            }
            response.OutputStream.Write(answer, 0, answer.Length);
        }
        catch (Exception error)
        {
            response.StatusCode = 500;
            // The reason, not the wrapper a call on the window's thread puts around it.
            byte[] message = Encoding.UTF8.GetBytes(error.GetBaseException().Message);
            response.OutputStream.Write(message, 0, message.Length);
        }
        finally
        {
            File.Delete(sqlPath);
            response.Close();
        }
    }

    // ------------------------------------------------------------------ the SQLite file

    /// <summary>
    /// A connection to the SQLite file sqlPath. Connections are not pooled: a pooled one would keep
    /// the file open after it is replaced.
    /// </summary>
    private static SqliteConnection OpenSQLite(string sqlPath)
    {
        SqliteConnection connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = sqlPath, Pooling = false }.ToString());
        connection.Open();
        return connection;
    }

    /// <summary>The document file that keeps the document context as it was last sent to the iPhone.</summary>
    private static string SentCopy(Context* context)
    {
        return Path.Combine(Path.Combine(Path.GetDirectoryName(RenreVo.LBUserPreferences.PathName), "iPhone"), context->mContextID.ToString("X16") + ".lbd");
    }

    /// <summary>Writes the tasks the document keeps to a new SQLite file sqlPath, and keeps the document as sent.</summary>
    internal static void desktop_context_save_sqlite(Context* context, string sqlPath)
    {
        File.Delete(sqlPath);
        using (SqliteConnection connection = OpenSQLite(sqlPath))
        using (SqliteTransaction transaction = connection.BeginTransaction())
        using (SqliteCommand command = connection.CreateCommand())
        {
            command.Transaction = transaction;
            command.CommandText = "CREATE TABLE Tasks (ID INTEGER, Level INTEGER, Name TEXT, Notes TEXT, Done INTEGER)";
            command.ExecuteNonQuery();
            command.CommandText = "INSERT INTO Tasks (ID, Level, Name, Notes, Done) VALUES ($id, $level, $name, $notes, $done)";
            foreach (IntPtr p in ContextData.Of(context).mWishes)
            {
                WishRecord* wish = (WishRecord*)p;
                if (DocumentFile.IsKept(wish->mExistence))
                {
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("$id", (long)wish->mID);
                    command.Parameters.AddWithValue("$level", wish->Wish.mLevel);
                    command.Parameters.AddWithValue("$name", WishRecord.Name(wish));
                    command.Parameters.AddWithValue("$notes", WishRecord.Notes(wish));
                    command.Parameters.AddWithValue("$done", wish->Wish.mWishIsDone);
                    command.ExecuteNonQuery();
                }
            }
            transaction.Commit();
        }
        string sent = SentCopy(context);
        Directory.CreateDirectory(Path.GetDirectoryName(sent));
        desktop_context_save(context, null, sent);
    }

    /// <summary>
    /// Merges the SQLite file sqlPath into the document, against the document as last sent (none:
    /// an empty one).
    /// </summary>
    internal static void desktop_context_sync_sqlite(Context* context, string sqlPath)
    {
        Context* synced = desktop_context_construct();
        Context* iphone = desktop_context_construct();
        string sent = SentCopy(context);
        if (File.Exists(sent))
        {
            desktop_context_read(synced, null, sent);
            desktop_context_read(iphone, null, sent);
        }
        LayTasks(iphone, sqlPath);
        desktop_context_synchronize(context, iphone, synced, ~context->mContextID, "iPhone");
    }

    /// <summary>
    /// Lays the tasks of the SQLite file over the context's wishes: they take the file's order,
    /// levels (for placing the tasks the merge adds), names, notes and done state; one whose name
    /// or notes change gets a new modification stamp, one whose done state changes is marked done or
    /// not done now, as its check box would, one of an identifier the context lacks (or of none) is
    /// added, and one the file lacks is deleted.
    /// </summary>
    private static void LayTasks(Context* context, string sqlPath)
    {
        ContextData data = ContextData.Of(context);
        Dictionary<ulong, IntPtr> left = new Dictionary<ulong, IntPtr>();
        foreach (IntPtr p in data.mWishes)
        {
            left[((WishRecord*)p)->mID] = p;
        }
        List<IntPtr> wishes = new List<IntPtr>();
        using (SqliteConnection connection = OpenSQLite(sqlPath))
        using (SqliteCommand command = connection.CreateCommand())
        {
            command.CommandText = "SELECT ID, Level, Name, Notes, Done FROM Tasks ORDER BY rowid";
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    ulong id = reader.IsDBNull(0) ? data.NewID() : (ulong)reader.GetInt64(0);
                    string name = reader.GetString(2), notes = reader.IsDBNull(3) ? "" : reader.GetString(3);
                    bool done = !reader.IsDBNull(4) && reader.GetBoolean(4);
                    IntPtr p;
                    WishRecord* wish;
                    if (left.TryGetValue(id, out p))
                    {
                        wish = (WishRecord*)p;
                        left.Remove(id);
                    }
                    else
                    {
                        wish = WishRecord.New(context, name, 1);
                        wish->mID = id;
                        data.UsedID(id);
                    }
                    if (WishRecord.Name(wish) != name || WishRecord.Notes(wish) != notes)
                    {
                        WishRecord.SetName(wish, name);
                        WishRecord.SetNotes(wish, notes);
                        wish->mModificationStamp = data.NewModificationStamp();
                    }
                    if (wish->Wish.mWishIsDone != done)
                    {
                        data.SetDone(wish, done, DateTime.Now);
                    }
                    wish->Wish.mLevel = reader.GetInt32(1);
                    wishes.Add((IntPtr)wish);
                }
            }
        }
        foreach (IntPtr p in left.Values)
        {
            ((WishRecord*)p)->mExistence = (int)RenreVo.RecordExistence.Deleted;
            wishes.Add(p);
        }
        data.mWishes.Clear();
        data.mWishes.AddRange(wishes);
    }
}
