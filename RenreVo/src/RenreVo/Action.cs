/*
 * Wraps native action-queue objects for managed callers. ActionQueue either adopts an existing
 * native queue or allocates and owns a new one, and it forwards undo, redo, commit and
 * pending-action calls to Module1. Action, ActionFilter and Memento each hold a native pointer.
 * Action and ActionFilter prefer a proxy pointer when one is set, so Unwrap hands the engine
 * whichever object is live.
 */
namespace RenreVo
{
    public partial class ActionFilter
    {
        private unsafe global::ActionFilter* mFilter;

        private unsafe ProxyFilter* mProxyFilter;

        private protected unsafe ActionFilter(global::ActionFilter* filter)
        {
            mFilter = filter;
            mProxyFilter = null;
            return;
        }

        public unsafe ActionFilter()
        {
            mFilter = null;
            mProxyFilter = null;
            ActionFilter.ProxyFilter* proxy;
            ActionFilter.ProxyFilter* proxyFilter;
            bool constructed;
            proxy = ((ActionFilter.ProxyFilter*)(Module.@new(((uint)8))));
            constructed = false;
            try
            {
                if ((proxy != null))
                {
                    proxyFilter = Module.NewProxyFilter(proxy, this);
                }
                else
                {
                    proxyFilter = null;
                }
                constructed = true;
            }
            finally
            {
                if (!(constructed))
                {
                    Module.delete(((void*)(proxy)));
                }
            }
            mProxyFilter = proxyFilter;
        }

        /// <summary>
        /// Asked for each pending action the queue would remove or replace; true takes the action.
        /// </summary>
        public virtual bool RemoveAction(Action action)
        {
            return false;
        }

        /// <summary>
        /// Returns the proxy when one is present, otherwise the filter passed in at construction.
        /// </summary>
        internal unsafe global::ActionFilter* Unwrap()
        {
            var proxy = mProxyFilter;
            if (proxy == null)
            {
                return mFilter;
            }
            return (global::ActionFilter*)proxy;
        }
    }

    public partial class ActionQueue
    {
        private unsafe global::ActionQueue* mActionQueue;

        /// <summary>
        /// True only when this wrapper allocated the native queue itself; the internal constructor
        /// adopts a queue it does not own.
        /// </summary>
        private bool mDelete;

        internal unsafe ActionQueue(global::ActionQueue* queue)
        {
            mActionQueue = queue;
            mDelete = false;
            return;
        }

        public unsafe ActionQueue(int maxQueueSize)
        {
            // Native memory is allocated first. If the Module1.ActionQueueConstruct call throws, constructed stays
            // false and the finally block frees that memory. On success the pointer is kept, and
            // mDelete marks it as owned.
            var memory = (global::ActionQueue*)Module1.@new(108u);
            bool constructed = false;
            global::ActionQueue* queue;
            try
            {
                if (memory != null)
                {
                    queue = Module1.ActionQueueConstruct(memory, maxQueueSize);
                }
                else
                {
                    queue = null;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Module1.delete((void*)memory);
                }
            }
            mActionQueue = queue;
            mDelete = true;
            return;
        }

        unsafe ~ActionQueue()
        {
            if (mDelete && mActionQueue != null)
            {
                Module1.delete((void*)mActionQueue);
                mActionQueue = null;
            }
        }

        public unsafe int MaximumQueueSize
        {
            get
            {
                // Read straight from the native queue, while the setter goes through Module1.ActionQueueSetMaximumSize.
                return *(int*)((nint)mActionQueue + 92);
            }
            set
            {
                Module1.ActionQueueSetMaximumSize(mActionQueue, value);
            }
        }

        public unsafe void CommitAllActions()
        {
            Module1.ActionQueueCommitAll(mActionQueue);
            return;
        }

        public unsafe void CantUndo()
        {
            Module1.ActionQueueCantUndo(mActionQueue);
            return;
        }

        public unsafe void Unimplemented()
        {
            Module1.ActionQueueUnimplemented(mActionQueue);
            return;
        }

        public unsafe void Undo()
        {
            Module1.ActionQueueUndo(mActionQueue);
            return;
        }

        public unsafe void Redo()
        {
            Module1.ActionQueueRedo(mActionQueue);
            return;
        }

        public unsafe Action CurrentAction
        {
            get
            {
                // CurrentAction reads a stored value directly, whereas PendingAction below asks
                // Module1.ActionQueuePendingAction; both go through Action.Wrap.
                return Action.Wrap(*(global::Action**)((nint)mActionQueue + 96));
            }
        }

        public unsafe Action PendingAction
        {
            get
            {
                return Action.Wrap(Module1.ActionQueuePendingAction(mActionQueue));
            }
        }

        public unsafe int CurrentSerialNumber
        {
            get
            {
                return (int)Module1.ActionQueueSerialNumber(mActionQueue);
            }
        }

        /// <summary>
        /// The filter is passed through its Unwrap, so a proxy filter is used when one is attached.
        /// </summary>
        public unsafe void RemovePendingAction(ActionFilter filter)
        {
            Module1.ActionQueueRemovePending(mActionQueue, filter.Unwrap());
            return;
        }

        public unsafe void RemovePendingAction()
        {
            Module1.ActionQueueRemovePending(mActionQueue);
            return;
        }

        public unsafe void FinishPendingAction()
        {
            Module1.ActionQueueFinishPending(mActionQueue, 0);
            return;
        }

        /// <summary>
        /// Finishes the pending action, does action and puts it on the queue under name, so that
        /// Undo reverses it; it then stays pending until the next action or a finish.
        /// </summary>
        public unsafe void Perform(string name, Action action)
        {
            Module1.ActionQueuePerform(mActionQueue, name, action.Unwrap());
        }

        /// <summary>
        /// Takes the pending action off the queue and performs action in its place, so that the
        /// two undo as one step.
        /// </summary>
        public unsafe void ReplacePendingAction(string name, Action action)
        {
            Module1.ActionQueueReplacePending(mActionQueue, name, action.Unwrap(), null);
        }

        /// <summary>
        /// As above, when filter takes the pending action; otherwise action is simply performed.
        /// </summary>
        public unsafe void ReplacePendingAction(string name, Action action, ActionFilter filter)
        {
            Module1.ActionQueueReplacePending(mActionQueue, name, action.Unwrap(), filter.Unwrap());
        }

        /// <summary>
        /// The name of the action Undo would reverse, or null when there is none.
        /// </summary>
        public unsafe string CurrentUndoActionName
        {
            get
            {
                return Module1.ActionQueueUndoName(mActionQueue);
            }
        }

        /// <summary>
        /// The name of the action Redo would do again, or null when there is none.
        /// </summary>
        public unsafe string CurrentRedoActionName
        {
            get
            {
                return Module1.ActionQueueRedoName(mActionQueue);
            }
        }

        internal unsafe global::ActionQueue* Unwrap()
        {
            return mActionQueue;
        }
    }

    public abstract partial class Memento
    {
        private unsafe ProxyMemento* mMemento;

        public unsafe Memento()
        {
            mMemento = null;
            Memento.ProxyMemento* proxy;
            Memento.ProxyMemento* proxyMemento;
            bool constructed;
            proxy = ((Memento.ProxyMemento*)(Module.@new(((uint)12))));
            constructed = false;
            try
            {
                if ((proxy != null))
                {
                    proxyMemento = Module.NewProxyMemento(proxy, this);
                }
                else
                {
                    proxyMemento = null;
                }
                constructed = true;
            }
            finally
            {
                if (!(constructed))
                {
                    Module.delete(((void*)(proxy)));
                }
            }
            mMemento = proxyMemento;
        }

        public abstract void Restore();

        /// <summary>
        /// Hands the engine this object's proxy viewed as a native memento; Restore is left for
        /// subclasses.
        /// </summary>
        internal unsafe global::Action.Memento* Unwrap()
        {
            return (global::Action.Memento*)mMemento;
        }
    }

    public partial class Action
    {
        private unsafe global::Action* mAction;

        private unsafe ProxyAction* mProxyAction;

        private bool mDeleteProxyAction;

        private protected unsafe Action(global::Action* action)
        {
            mAction = action;
            mProxyAction = null;
            mDeleteProxyAction = false;
            return;
        }

        public unsafe Action()
        {
            mAction = null;
            mProxyAction = null;
            mDeleteProxyAction = true;
            Action.ProxyAction* proxy;
            Action.ProxyAction* proxyAction;
            bool constructed;
            proxy = ((Action.ProxyAction*)(Module.@new(((uint)12))));
            constructed = false;
            try
            {
                if ((proxy != null))
                {
                    proxyAction = Module.NewProxyAction(proxy, this);
                }
                else
                {
                    proxyAction = null;
                }
                constructed = true;
            }
            finally
            {
                if (!(constructed))
                {
                    Module.delete(((void*)(proxy)));
                }
            }
            mProxyAction = proxyAction;
        }

        /// <summary>
        /// Called once when the queue performs the action.
        /// </summary>
        public virtual void Do()
        {
        }

        /// <summary>
        /// Reverses Do.
        /// </summary>
        public virtual void Undo()
        {
        }

        /// <summary>
        /// Does the action again after Undo; by default the same as Do.
        /// </summary>
        public virtual void Redo()
        {
            Do();
        }

        /// <summary>
        /// Called when the action leaves the queue done, so it can never be undone any more.
        /// </summary>
        public virtual void Commit()
        {
        }

        /// <summary>
        /// Called when the action leaves the queue undone, so it can never be redone any more.
        /// </summary>
        public virtual void Rollback()
        {
        }

        /// <summary>
        /// Called when the action stops being the pending one, with the action that is about to be
        /// performed after it, or null when the queue is only finishing.
        /// </summary>
        public virtual void Finish(ActionQueue queue, Action newAction)
        {
        }

        /// <summary>
        /// The managed action behind a native one: the action itself for a proxy, else a new
        /// wrapper; null stays null.
        /// </summary>
        internal static unsafe Action Wrap(global::Action* action)
        {
            if (action == null)
            {
                return null;
            }
            Action managed = Module1.ProxyActionTarget(action);
            return managed ?? new Action(action);
        }

        /// <summary>
        /// Attaches to the same native target that Unwrap would return: the proxy if set, else the
        /// wrapped action.
        /// </summary>
        public unsafe void AttachMemento(Memento memento)
        {
            var proxy = mProxyAction;
            global::Action* target;
            if (proxy == null)
            {
                target = mAction;
            }
            else
            {
                target = (global::Action*)proxy;
            }
            Module1.ActionAttachMemento(target, memento.Unwrap());
            return;
        }

        internal unsafe global::Action* Unwrap()
        {
            var proxy = mProxyAction;
            global::Action* target;
            if (proxy == null)
            {
                target = mAction;
            }
            else
            {
                target = (global::Action*)proxy;
            }
            return target;
        }

        /// <summary>
        /// Clearing the proxy makes Unwrap and AttachMemento fall back to the original action
        /// pointer.
        /// </summary>
        internal unsafe void DetachProxy()
        {
            mProxyAction = null;
            return;
        }

        /// <summary>
        /// Keeps the proxy pointer but clears the flag, so this wrapper no longer counts as owner
        /// of the proxy.
        /// </summary>
        internal void DisownProxy()
        {
            mDeleteProxyAction = false;
            return;
        }
    }
}
