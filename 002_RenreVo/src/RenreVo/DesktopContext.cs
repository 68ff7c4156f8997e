/*
 * The document of the desktop program: a context with its own native desktop context, read from
 * and saved to a document file, with the desktop's own settings (credit half-life, purge horizon,
 * creation time for the trial) and the slots of its user interface, which a subclass reads and
 * writes through ReadSlot and WriteSlots.
 */
using System;

namespace RenreVo
{
    public partial class DesktopContext : Context
    {
        /// <summary>A new, empty document.</summary>
        public unsafe DesktopContext() : base(NativeMethods.desktop_context_construct())
        {
        }

        /// <summary>Reads one slot of the document that the engine does not hold itself.</summary>
        protected virtual void ReadSlot(DataInputStream stream, uint code, uint length)
        {
        }

        /// <summary>Writes the slots of the document that the engine does not hold itself.</summary>
        protected virtual void WriteSlots(DataOutputStream stream)
        {
        }

        /// <summary>Saves the document to filename.</summary>
        public virtual unsafe void SaveAs(string filename)
        {
            NativeMethods.desktop_context_save(mContext, this, filename);
        }

        /// <summary>The time the document was created; its trial counts from it.</summary>
        public unsafe DateTime CreationTime
        {
            get
            {
                return ContextData.Of(mContext).mCreationTime;
            }
        }

        /// <summary>The remaining trial time at the last reminder, kept in the document.</summary>
        public unsafe TimeSpan LastTrialWarning
        {
            get
            {
                return ContextData.Of(mContext).mLastTrialWarning;
            }
            set
            {
                ContextData.Of(mContext).mLastTrialWarning = value;
            }
        }

        /// <summary>The time after which a task's credit for being done falls to half.</summary>
        public unsafe TimeSpan CreditHalfLife
        {
            get
            {
                return ContextData.Of(mContext).mCreditHalfLife;
            }
            set
            {
                ContextData.Of(mContext).mCreditHalfLife = value;
                ContextData.Of(mContext).BroadcastWish(c => c.broadcast_OnChangedDesiredCredits());
            }
        }

        internal void CallReadSlot(DataInputStream stream, uint code, uint length)
        {
            ReadSlot(stream, code, length);
        }

        internal void CallWriteSlots(DataOutputStream stream)
        {
            WriteSlots(stream);
        }
    }
}
