/*
 * The native side of the undo queue. A native action is a proxy for a managed RenreVo.Action; the
 * queue keeps the actions done and undone, each under the name it was performed with, and numbers
 * every state of the document: Perform gives the new state a fresh serial number, Undo and Redo
 * return to the number the state had, so a document undone back to where it was saved reads as
 * unmodified. The last action performed stays pending until the next one is performed or the
 * queue finishes it; finishing hands it the action that follows so that, for example, a run of
 * typing can be replaced by the edit it stands for. Each change of the serial number is reported
 * to the queue's monitors.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// A native action. mKind tells a proxy for a managed action; mMemento holds the memento attached
/// by AttachMemento.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct Action
{
    internal const int kProxy = 1;

    internal int mKind;
    internal LBWindowsPlatform.String mMemento;

    /// <summary>A native memento; mKind tells a proxy for a managed RenreVo.Memento.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct Memento
    {
        internal int mKind;
    }
}

/// <summary>A native action filter; mKind tells a proxy for a managed RenreVo.ActionFilter.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ActionFilter
{
    internal int mKind;
}

/// <summary>
/// The native queue: its entries live in a managed State reached through mState; the maximum
/// size and the action on top of the done list are kept at the offsets the wrapper reads.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 108)]
internal unsafe struct ActionQueue
{
    [FieldOffset(0)] internal LBWindowsPlatform.String mState;
    [FieldOffset(92)] internal int mMaximumQueueSize;
    [FieldOffset(96)] internal Action* mCurrentAction;

    /// <summary>One performed action and the serial numbers before and after it.</summary>
    internal struct Entry
    {
        internal IntPtr mAction;
        internal string mName;
        internal uint mSerialBefore;
        internal uint mSerialAfter;
    }

    internal sealed class State
    {
        internal readonly List<Entry> mDone = new List<Entry>();
        internal readonly List<Entry> mUndone = new List<Entry>();
        internal readonly List<IntPtr> mMonitors = new List<IntPtr>();
        internal IntPtr mPending;
        internal IntPtr mFinishing;
        internal uint mSerialNumber;
        internal uint mLastSerialNumber;
    }
}

namespace RenreVo
{
    public partial class Action
    {
        /// <summary>Native stand-in for a managed action: the handle at +8 refers to it.</summary>
        [StructLayout(LayoutKind.Sequential, Size = 12)]
        internal struct ProxyAction
        {
            internal global::Action mAction;
            internal LBWindowsPlatform.String mTarget;
        }
    }

    public partial class ActionFilter
    {
        /// <summary>Native stand-in for a managed filter: the handle at +4 refers to it.</summary>
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        internal struct ProxyFilter
        {
            internal global::ActionFilter mFilter;
            internal LBWindowsPlatform.String mTarget;
        }
    }

    public abstract partial class Memento
    {
        /// <summary>Native stand-in for a managed memento: the handle at +8 refers to it.</summary>
        [StructLayout(LayoutKind.Sequential, Size = 12)]
        internal struct ProxyMemento
        {
            internal global::Action.Memento mMemento;
            internal int mReserved;
            internal LBWindowsPlatform.String mTarget;
        }
    }
}

internal static unsafe partial class Module
{
    /// <summary>Builds the proxy for a managed action in memory from @new.</summary>
    internal static RenreVo.Action.ProxyAction* NewProxyAction(RenreVo.Action.ProxyAction* proxy, RenreVo.Action target)
    {
        proxy->mAction.mKind = global::Action.kProxy;
        LBWindowsPlatform.String.Assign(&proxy->mTarget, target);
        return proxy;
    }

    /// <summary>Builds the proxy for a managed filter in memory from @new.</summary>
    internal static RenreVo.ActionFilter.ProxyFilter* NewProxyFilter(RenreVo.ActionFilter.ProxyFilter* proxy, RenreVo.ActionFilter target)
    {
        proxy->mFilter.mKind = global::Action.kProxy;
        LBWindowsPlatform.String.Assign(&proxy->mTarget, target);
        return proxy;
    }

    /// <summary>Builds the proxy for a managed memento in memory from @new.</summary>
    internal static RenreVo.Memento.ProxyMemento* NewProxyMemento(RenreVo.Memento.ProxyMemento* proxy, RenreVo.Memento target)
    {
        proxy->mMemento.mKind = global::Action.kProxy;
        LBWindowsPlatform.String.Assign(&proxy->mTarget, target);
        return proxy;
    }
}

internal static unsafe partial class Module1
{
    /// <summary>The managed action a proxy stands for, or null for another native action.</summary>
    internal static RenreVo.Action ProxyActionTarget(global::Action* action)
    {
        if (action->mKind != global::Action.kProxy)
        {
            return null;
        }
        return (RenreVo.Action)LBWindowsPlatform.String.Target(&((RenreVo.Action.ProxyAction*)action)->mTarget);
    }

    /// <summary>Asks a filter whether it takes action.</summary>
    internal static bool FilterRemoveAction(global::ActionFilter* filter, global::Action* action)
    {
        if (filter == null)
        {
            return true;
        }
        if (filter->mKind != global::Action.kProxy)
        {
            return false;
        }
        RenreVo.ActionFilter managed = (RenreVo.ActionFilter)LBWindowsPlatform.String.Target(&((RenreVo.ActionFilter.ProxyFilter*)filter)->mTarget);
        return managed.RemoveAction(RenreVo.Action.Wrap(action));
    }

    /// <summary>Attaches memento to action as the memento lower layers archive.</summary>
    internal static void ActionAttachMemento(global::Action* action, global::Action.Memento* memento)
    {
        if (*(int*)&action->mMemento != 0)
        {
            LBWindowsPlatform.String.ReleaseHandle(&action->mMemento);
        }
        if (memento != null && memento->mKind == global::Action.kProxy)
        {
            LBWindowsPlatform.String.CloneHandle(&action->mMemento, &((RenreVo.Memento.ProxyMemento*)memento)->mTarget);
        }
    }

    private static global::ActionQueue.State QueueState(global::ActionQueue* queue)
    {
        return (global::ActionQueue.State)LBWindowsPlatform.String.Target(&queue->mState);
    }

    /// <summary>Sets up an empty queue in memory from @new that keeps at most maxQueueSize actions.</summary>
    internal static global::ActionQueue* ActionQueueConstruct(global::ActionQueue* queue, int maxQueueSize)
    {
        LBWindowsPlatform.String.Assign(&queue->mState, new global::ActionQueue.State());
        queue->mMaximumQueueSize = maxQueueSize;
        queue->mCurrentAction = null;
        return queue;
    }

    /// <summary>Registers a monitor that hears of each change of the serial number.</summary>
    internal static void ActionQueueAddMonitor(global::ActionQueue* queue, IntPtr monitor)
    {
        QueueState(queue).mMonitors.Add(monitor);
    }

    /// <summary>Sets the queue size, committing the oldest actions that no longer fit.</summary>
    internal static void ActionQueueSetMaximumSize(global::ActionQueue* queue, int maxQueueSize)
    {
        queue->mMaximumQueueSize = maxQueueSize;
        TrimQueue(queue, QueueState(queue));
    }

    private static void TrimQueue(global::ActionQueue* queue, global::ActionQueue.State state)
    {
        while (queue->mMaximumQueueSize > 0 && state.mDone.Count > queue->mMaximumQueueSize)
        {
            global::ActionQueue.Entry oldest = state.mDone[0];
            state.mDone.RemoveAt(0);
            RenreVo.Action.Wrap((global::Action*)oldest.mAction).Commit();
        }
    }

    private static void SetSerialNumber(global::ActionQueue* queue, global::ActionQueue.State state, uint serial)
    {
        state.mSerialNumber = serial;
        queue->mCurrentAction = state.mDone.Count == 0 ? null : (global::Action*)state.mDone[state.mDone.Count - 1].mAction;
        foreach (IntPtr monitor in state.mMonitors.ToArray())
        {
            global::Context.ActionQueueMonitorRepeater.ChangedSerialNumber((global::Context.ActionQueueMonitorRepeater*)monitor);
        }
    }

    private static void DropUndone(global::ActionQueue.State state)
    {
        foreach (global::ActionQueue.Entry entry in state.mUndone)
        {
            RenreVo.Action.Wrap((global::Action*)entry.mAction).Rollback();
        }
        state.mUndone.Clear();
    }

    /// <summary>Does action, pushes it under name and makes it the pending action.</summary>
    internal static void ActionQueuePerform(global::ActionQueue* queue, string name, global::Action* action)
    {
        global::ActionQueue.State state = QueueState(queue);
        FinishPending(queue, state, action);
        PushAction(queue, state, name, action, state.mSerialNumber);
        state.mPending = (IntPtr)action;
    }

    private static void PushAction(global::ActionQueue* queue, global::ActionQueue.State state, string name, global::Action* action, uint serialBefore)
    {
        RenreVo.Action.Wrap(action).Do();
        DropUndone(state);
        global::ActionQueue.Entry entry;
        entry.mAction = (IntPtr)action;
        entry.mName = name;
        entry.mSerialBefore = serialBefore;
        entry.mSerialAfter = ++state.mLastSerialNumber;
        state.mDone.Add(entry);
        TrimQueue(queue, state);
        SetSerialNumber(queue, state, entry.mSerialAfter);
    }

    private static void FinishPending(global::ActionQueue* queue, global::ActionQueue.State state, global::Action* newAction)
    {
        IntPtr pending = state.mPending;
        if (pending == IntPtr.Zero)
        {
            return;
        }
        state.mPending = IntPtr.Zero;
        state.mFinishing = pending;
        try
        {
            RenreVo.Action.Wrap((global::Action*)pending).Finish(new RenreVo.ActionQueue(queue), RenreVo.Action.Wrap(newAction));
        }
        finally
        {
            state.mFinishing = IntPtr.Zero;
        }
    }

    /// <summary>
    /// Takes the pending action (or the one being finished) off the queue when filter takes it,
    /// and returns the serial number the queue had before it; otherwise returns the current one.
    /// </summary>
    private static uint TakePending(global::ActionQueue.State state, global::ActionFilter* filter)
    {
        IntPtr pending = state.mPending != IntPtr.Zero ? state.mPending : state.mFinishing;
        int top = state.mDone.Count - 1;
        if (pending == IntPtr.Zero || top < 0 || state.mDone[top].mAction != pending
            || !FilterRemoveAction(filter, (global::Action*)pending))
        {
            return state.mSerialNumber;
        }
        uint serialBefore = state.mDone[top].mSerialBefore;
        state.mDone.RemoveAt(top);
        if (state.mPending == pending)
        {
            state.mPending = IntPtr.Zero;
        }
        else
        {
            state.mFinishing = IntPtr.Zero;
        }
        return serialBefore;
    }

    /// <summary>Performs action in place of the pending action that filter takes (null takes any).</summary>
    internal static void ActionQueueReplacePending(global::ActionQueue* queue, string name, global::Action* action, global::ActionFilter* filter)
    {
        global::ActionQueue.State state = QueueState(queue);
        uint serialBefore = TakePending(state, filter);
        PushAction(queue, state, name, action, serialBefore);
    }

    /// <summary>Drops the pending action when filter takes it; the queue returns to the state before it.</summary>
    internal static void ActionQueueRemovePending(global::ActionQueue* queue, global::ActionFilter* filter)
    {
        global::ActionQueue.State state = QueueState(queue);
        uint serial = TakePending(state, filter);
        if (serial != state.mSerialNumber)
        {
            SetSerialNumber(queue, state, serial);
        }
    }

    /// <summary>Drops the pending action, whatever it is.</summary>
    internal static void ActionQueueRemovePending(global::ActionQueue* queue)
    {
        ActionQueueRemovePending(queue, null);
    }

    /// <summary>Finishes the pending action, with no action following it.</summary>
    internal static void ActionQueueFinishPending(global::ActionQueue* queue, int unused)
    {
        FinishPending(queue, QueueState(queue), null);
    }

    /// <summary>The pending action, or null.</summary>
    internal static global::Action* ActionQueuePendingAction(global::ActionQueue* queue)
    {
        return (global::Action*)QueueState(queue).mPending;
    }

    /// <summary>The serial number of the current state.</summary>
    internal static uint ActionQueueSerialNumber(global::ActionQueue* queue)
    {
        return QueueState(queue).mSerialNumber;
    }

    /// <summary>Undoes the last action done; with none, nothing happens.</summary>
    internal static void ActionQueueUndo(global::ActionQueue* queue)
    {
        global::ActionQueue.State state = QueueState(queue);
        FinishPending(queue, state, null);
        if (state.mDone.Count == 0)
        {
            return;
        }
        global::ActionQueue.Entry entry = state.mDone[state.mDone.Count - 1];
        state.mDone.RemoveAt(state.mDone.Count - 1);
        RenreVo.Action.Wrap((global::Action*)entry.mAction).Undo();
        state.mUndone.Add(entry);
        SetSerialNumber(queue, state, entry.mSerialBefore);
    }

    /// <summary>Redoes the last action undone; with none, nothing happens.</summary>
    internal static void ActionQueueRedo(global::ActionQueue* queue)
    {
        global::ActionQueue.State state = QueueState(queue);
        FinishPending(queue, state, null);
        if (state.mUndone.Count == 0)
        {
            return;
        }
        global::ActionQueue.Entry entry = state.mUndone[state.mUndone.Count - 1];
        state.mUndone.RemoveAt(state.mUndone.Count - 1);
        RenreVo.Action.Wrap((global::Action*)entry.mAction).Redo();
        state.mDone.Add(entry);
        SetSerialNumber(queue, state, entry.mSerialAfter);
    }

    /// <summary>Commits the actions done and rolls back the ones undone, emptying the queue.</summary>
    internal static void ActionQueueCommitAll(global::ActionQueue* queue)
    {
        global::ActionQueue.State state = QueueState(queue);
        FinishPending(queue, state, null);
        foreach (global::ActionQueue.Entry entry in state.mDone)
        {
            RenreVo.Action.Wrap((global::Action*)entry.mAction).Commit();
        }
        state.mDone.Clear();
        DropUndone(state);
        queue->mCurrentAction = null;
    }

    /// <summary>
    /// After a change that cannot be undone: empties the queue and gives the document a new
    /// serial number, since it changed.
    /// </summary>
    internal static void ActionQueueCantUndo(global::ActionQueue* queue)
    {
        ActionQueueCommitAll(queue);
        global::ActionQueue.State state = QueueState(queue);
        SetSerialNumber(queue, state, ++state.mLastSerialNumber);
    }

    /// <summary>An action that has no undo was done: the same as ActionQueueCantUndo.</summary>
    internal static void ActionQueueUnimplemented(global::ActionQueue* queue)
    {
        ActionQueueCantUndo(queue);
    }

    /// <summary>The name of the action Undo would reverse, or null.</summary>
    internal static string ActionQueueUndoName(global::ActionQueue* queue)
    {
        global::ActionQueue.State state = QueueState(queue);
        return state.mDone.Count == 0 ? null : state.mDone[state.mDone.Count - 1].mName;
    }

    /// <summary>The name of the action Redo would do again, or null.</summary>
    internal static string ActionQueueRedoName(global::ActionQueue* queue)
    {
        global::ActionQueue.State state = QueueState(queue);
        return state.mUndone.Count == 0 ? null : state.mUndone[state.mUndone.Count - 1].mName;
    }
}
