/*
 * What the outline's actions share: taking the selected task's section out of existence (Delete
 * Task deletes it, Delete in a list archives it) and bringing it back, and moving a section to a
 * place and level and back. Each keeps what it needs to put things back exactly as they were.
 */
using System;

namespace RenreVo
{
    internal static unsafe class WishEdits
    {
        internal static ContextData Data(Context context)
        {
            return ContextData.Of(context.Unwrap());
        }

        internal static ContextData Data(WishRecord* record)
        {
            return ContextData.Of(record->mContext);
        }

        /// <summary>
        /// Takes the selected task's section out of existence as existence (deleted or archived)
        /// and selects the task that takes its place: its next sibling, else its previous one,
        /// else its parent. Undo brings the section back and selects it again.
        /// </summary>
        internal sealed class SectionRemoval
        {
            private readonly Context mContext;
            private readonly WishRecord* mWish;
            private readonly RecordExistence mExistence;
            private RecordExistence mOldExistence;
            private PlaceEdits.Selection mSelection;

            internal SectionRemoval(Context context, RecordExistence existence)
            {
                mContext = context;
                mWish = (WishRecord*)Data(context).mSelectedWish;
                mExistence = existence;
            }

            internal void Do()
            {
                if (mWish == null)
                {
                    return;
                }
                ContextData data = Data(mContext);
                mSelection = new PlaceEdits.Selection(data);
                mOldExistence = (RecordExistence)mWish->mExistence;
                WishRecord* next = data.NextSibling(mWish);
                if (next == null)
                {
                    next = data.PreviousSibling(mWish);
                }
                if (next == null)
                {
                    next = data.Parent(mWish);
                }
                data.SetSectionExistence(mWish, mExistence);
                if (next != null)
                {
                    data.SelectWish(next);
                }
                else
                {
                    data.Deselect();
                }
            }

            internal void Undo()
            {
                if (mWish == null)
                {
                    return;
                }
                ContextData data = Data(mContext);
                data.SetSectionExistence(mWish, mOldExistence);
                mSelection.Restore(data);
            }
        }

        /// <summary>A section moved to an index (of the list without it) and level; Undo puts it back.</summary>
        internal sealed class SectionMove
        {
            private readonly WishRecord* mWish;
            private int mOldIndex;
            private int mOldLevel;
            private int mIndex;
            private int mLevel;

            internal SectionMove(Wish wish)
            {
                mWish = wish.Unwrap();
            }

            internal WishRecord* Record
            {
                get { return mWish; }
            }

            /// <summary>Moves the section to index at level.</summary>
            internal void Do(int index, int level)
            {
                ContextData data = Data(mWish);
                mOldIndex = data.IndexOf(mWish);
                mOldLevel = mWish->Wish.mLevel;
                mIndex = index;
                mLevel = level;
                data.MoveSection(mWish, mIndex, mLevel);
            }

            internal void Undo()
            {
                Data(mWish).MoveSection(mWish, mOldIndex, mOldLevel);
            }

            internal void Redo()
            {
                Data(mWish).MoveSection(mWish, mIndex, mLevel);
            }
        }
    }
}
