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

        /// <summary>The time the document was created, on this computer's clock; its trial counts from it.</summary>
        public unsafe DateTime CreationTime
        {
            get
            {
                return ContextData.Of(mContext).mCreationTime.ToLocalTime();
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

        /// <summary>Reads the document file filename into this empty document.</summary>
        public unsafe void Read(string filename)
        {
            NativeMethods.desktop_context_read(mContext, this, filename);
        }

        /// <summary>Saves a copy of the document to filename, through a temporary file, without renaming the document.</summary>
        public unsafe void SaveFileSafely(string filename)
        {
            NativeMethods.desktop_context_save_safely(mContext, this, filename);
        }

        /// <summary>A new autosave file name for an untitled document.</summary>
        public unsafe string GenerateAutoSaveFilename()
        {
            return NativeMethods.desktop_context_autosave_filename(null);
        }

        /// <summary>A new autosave file name for the document saved as documentPath.</summary>
        public unsafe string GenerateAutoSaveFilename(string documentPath)
        {
            return NativeMethods.desktop_context_autosave_filename(documentPath);
        }

        /// <summary>Writes an exchange file: the whole document, or only the selected task's section unless whole is set.</summary>
        public unsafe void WriteExchangeDocument(string filename, bool whole)
        {
            NativeMethods.desktop_context_write_exchange(mContext, filename, whole);
        }

        /// <summary>How the program names another context the document was synchronised with.</summary>
        public unsafe string GetRemoteDescription(ulong contextID)
        {
            return NativeMethods.desktop_context_remote_description(mContext, contextID);
        }

        /// <summary>The wish an appointment is for.</summary>
        public Wish FindWish(Appointment appointment)
        {
            return appointment.Wish;
        }

        /// <summary>The index-th existing top-level wish, or null.</summary>
        public unsafe Wish FindExistingToplevelWishByIndex(int index)
        {
            System.Collections.Generic.List<IntPtr> toplevel = ContextData.Of(mContext).ToplevelWishes();
            return index >= 0 && index < toplevel.Count ? Wish.Wrap((WishRecord*)toplevel[index]) : null;
        }

        /// <summary>The first existing top-level wish, or null.</summary>
        public unsafe Wish FirstExistingWish
        {
            get
            {
                return FindExistingToplevelWishByIndex(0);
            }
        }

        /// <summary>Spreads the hues of the top-level wishes evenly round the colour wheel, in outline order.</summary>
        public unsafe void RemapToplevelColors()
        {
            ContextData data = ContextData.Of(mContext);
            System.Collections.Generic.List<IntPtr> toplevel = data.ToplevelWishes();
            for (int i = 0; i < toplevel.Count; i++)
            {
                WishRecord* w = (WishRecord*)toplevel[i];
                int hue = (int)(65536L * i / toplevel.Count);
                if (w->Wish.mHue != hue)
                {
                    w->Wish.mHue = hue;
                    data.ChangedWish(w, ContextData.WishChange.Hue);
                }
            }
        }

        /// <summary>
        /// Fills an empty document with a small sample plan: a few top-level tasks with subtasks,
        /// and a place some of them are done at.
        /// </summary>
        public unsafe void CreateInitialData()
        {
            NativeMethods.desktop_context_create_initial_data(mContext);
        }
    }
}
