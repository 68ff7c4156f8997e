/*
 * The user's preferences kept between sessions: the documents open when the program last ended,
 * each with the autosave file that holds its unsaved changes. They live in a small text file in
 * the user's configuration folder, one document a line, its path and its autosave path separated
 * by a tab.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RenreVo
{
    /// <summary>One open document: its file (empty while untitled) and its autosave file (empty when none).</summary>
    public class OpenDocumentInfo
    {
        public string DocumentPathName
        {
            get { return mDocumentPathName; }
            set { mDocumentPathName = value; }
        }

        public string AutoSavePathName
        {
            get { return mAutoSavePathName; }
            set { mAutoSavePathName = value; }
        }

        private string mDocumentPathName = "";
        private string mAutoSavePathName = "";
    }

    public class LBUserPreferences
    {
        /// <summary>Reads the documents open at the end of the last session.</summary>
        public LBUserPreferences()
        {
            List<OpenDocumentInfo> previous = new List<OpenDocumentInfo>();
            if (File.Exists(PathName))
            {
                foreach (string line in File.ReadAllLines(PathName))
                {
                    string[] fields = line.Split('\t');
                    OpenDocumentInfo info = new OpenDocumentInfo();
                    info.DocumentPathName = fields[0];
                    info.AutoSavePathName = fields.Length > 1 ? fields[1] : "";
                    previous.Add(info);
                }
            }
            mPreviousOpenDocuments = previous.ToArray();
        }

        /// <summary>The file the preferences are kept in.</summary>
        public static string PathName
        {
            get
            {
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LifeBalance"), "open-documents");
            }
        }

        /// <summary>The documents that were open when the last session ended.</summary>
        public OpenDocumentInfo[] PreviousOpenDocuments
        {
            get { return mPreviousOpenDocuments; }
        }

        /// <summary>A new record for a document opened in this session.</summary>
        public OpenDocumentInfo AllocateOpenDocumentInfo()
        {
            OpenDocumentInfo info = new OpenDocumentInfo();
            lock (mOpenDocuments)
            {
                mOpenDocuments.Add(info);
            }
            return info;
        }

        /// <summary>Forgets the record of a document closed for good.</summary>
        public void FreeOpenDocumentInfo(OpenDocumentInfo info)
        {
            lock (mOpenDocuments)
            {
                mOpenDocuments.Remove(info);
            }
        }

        /// <summary>Writes the records of this session's documents.</summary>
        public void Save()
        {
            List<string> lines = new List<string>();
            lock (mOpenDocuments)
            {
                foreach (OpenDocumentInfo info in mOpenDocuments)
                {
                    lines.Add(info.DocumentPathName + "\t" + info.AutoSavePathName);
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(PathName));
            File.WriteAllLines(PathName, lines.ToArray());
        }

        private readonly OpenDocumentInfo[] mPreviousOpenDocuments;
        private readonly List<OpenDocumentInfo> mOpenDocuments = new List<OpenDocumentInfo>();
    }
}
