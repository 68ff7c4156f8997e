/*
 * Finds text, ignoring case, in the outline (the tasks' names and notes, in outline order), then
 * in the notes of the places and of the events, and selects the task, place or event where it is,
 * with the found text marked so that the views show it (Edit > Find). Find starts from the top;
 * Find Again (again) goes on after the text found last, or after the selected object when the
 * selection has moved since, and comes round to the top at the end. When the text is nowhere,
 * FindAction.NotFound is thrown and nothing changes. Undo selects again what was selected before.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace RenreVo
{
    public unsafe class FindAction : Action
    {
        /// <summary>Thrown by Do when the text is in no field searched.</summary>
        public class NotFound : Exception
        {
            public NotFound(string text) : base(string.Format("\"{0}\" was not found.", text))
            {
            }
        }

        public FindAction(Context context, string text, bool again)
        {
            mContext = context;
            mText = text;
            mAgain = again;
        }

        public override void Do()
        {
            ContextData data = WishEdits.Data(mContext);
            List<ContextData.FindField> fields = data.FindFields();
            if (mField < 0)
            {
                FindNext(data, fields);
            }
            mSelection = new PlaceEdits.Selection(data);
            mOldRecord = data.mFoundRecord;
            mOldField = data.mFoundField;
            mOldStart = data.mFoundStart;
            ContextData.FindField found = fields[mField];
            data.mFoundRecord = found.mRecord;
            data.mFoundField = found.mField;
            data.mFoundStart = mStart;
            data.SelectFound(found, mStart, mText.Length);
        }

        public override void Undo()
        {
            ContextData data = WishEdits.Data(mContext);
            data.mFoundRecord = mOldRecord;
            data.mFoundField = mOldField;
            data.mFoundStart = mOldStart;
            mSelection.Restore(data);
        }

        /// <summary>
        /// Sets mField and mStart to the first place of the text after where the search starts,
        /// coming round to the top; throws NotFound when there is none.
        /// </summary>
        private void FindNext(ContextData data, List<ContextData.FindField> fields)
        {
            int fromField = 0;
            int fromStart = 0;
            if (mAgain)
            {
                IntPtr selected = data.SelectedRecord();
                for (int i = 0; i < fields.Count; i++)
                {
                    if (fields[i].mRecord != selected)
                    {
                        continue;
                    }
                    if (selected == data.mFoundRecord && fields[i].mField == data.mFoundField)
                    {
                        fromField = i;
                        fromStart = data.mFoundStart + 1;
                        break;
                    }
                    if (selected != data.mFoundRecord)
                    {
                        fromField = i + 1;
                        fromStart = 0;
                    }
                }
            }
            CompareInfo compare = CultureInfo.CurrentCulture.CompareInfo;
            for (int n = 0; n <= fields.Count; n++)
            {
                int i = (fromField + n) % Math.Max(1, fields.Count);
                if (i >= fields.Count)
                {
                    break;
                }
                string text = fields[i].mText;
                int start = n == 0 ? Math.Min(fromStart, text.Length) : 0;
                int found = mText.Length == 0 ? -1 : compare.IndexOf(text, mText, start, CompareOptions.IgnoreCase);
                if (found >= 0)
                {
                    mField = i;
                    mStart = found;
                    return;
                }
            }
            throw new NotFound(mText);
        }

        private readonly Context mContext;
        private readonly string mText;
        private readonly bool mAgain;
        private int mField = -1;
        private int mStart;
        private PlaceEdits.Selection mSelection;
        private IntPtr mOldRecord;
        private LifeBalancePrefs.FieldType mOldField;
        private int mOldStart;
    }
}
