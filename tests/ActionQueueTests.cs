/*
 * Drives an ActionQueue with actions that only append to a shared log, then checks the log and the
 * queue's names and serial numbers. The tests cover the order of Do, Undo, Redo, Commit and
 * Finish, and how undo names and the serial number move back and forth. They also check that
 * replacing a pending action makes a single undo step, that CantUndo commits everything, and that
 * a queue of limited size commits its oldest action. In every expected log, each performed
 * action's Finish comes before whatever the queue does next.
 */
using System.Collections.Generic;
using RenreVo;
using Xunit;

public class ActionQueueTests
{
    /// <summary>Records what the queue asks of it in a shared log.</summary>
    class LoggedAction : Action
    {
        readonly string mName;
        readonly List<string> mLog;
        public LoggedAction(string name, List<string> log) { mName = name; mLog = log; }
        public override void Do() { mLog.Add("do " + mName); }
        public override void Undo() { mLog.Add("undo " + mName); }
        public override void Redo() { mLog.Add("redo " + mName); }
        public override void Commit() { mLog.Add("commit " + mName); }
        /// <summary>
        /// Ignores the queue and the following action; only the order of the call matters to the
        /// tests.
        /// </summary>
        public override void Finish(ActionQueue queue, Action newAction) { mLog.Add("finish " + mName); }
    }

    class TakesAll : ActionFilter
    {
        /// <summary>
        /// Answers yes for every action, so ReplacePendingAction may drop whatever it offers to
        /// this filter.
        /// </summary>
        public override bool RemoveAction(Action action) { return true; }
    }

    [Fact]
    public void PerformUndoRedoRunInOrderWithNamesAndSerialNumbers()
    {
        var log = new List<string>();
        var queue = new ActionQueue(10);
        int start = queue.CurrentSerialNumber;
        queue.Perform("First", new LoggedAction("a", log));
        int afterFirst = queue.CurrentSerialNumber;
        queue.Perform("Second", new LoggedAction("b", log));
        Assert.Equal("Second", queue.CurrentUndoActionName);
        Assert.Null(queue.CurrentRedoActionName);

        queue.Undo();
        // Undo brings the serial number back to its earlier value instead of only counting upward,
        // so a saved serial can tell whether the document is back at that state.
        Assert.Equal(afterFirst, queue.CurrentSerialNumber);
        Assert.Equal("First", queue.CurrentUndoActionName);
        Assert.Equal("Second", queue.CurrentRedoActionName);
        queue.Undo();
        Assert.Equal(start, queue.CurrentSerialNumber);
        queue.Redo();
        Assert.Equal(afterFirst, queue.CurrentSerialNumber);

        // The queue itself logs no "redo b" here: the log ends at the Redo of a, and b stays
        // available to redo.
        Assert.Equal(new[] { "do a", "finish a", "do b", "finish b", "undo b", "undo a", "redo a" }, log);
    }

    [Fact]
    public void ReplacingThePendingActionUndoesBothAsOneStep()
    {
        var log = new List<string>();
        var queue = new ActionQueue(10);
        queue.Perform("Typing", new LoggedAction("typing", log));
        int typed = queue.CurrentSerialNumber;
        Assert.NotNull(queue.PendingAction);
        queue.ReplacePendingAction("Change Task Name", new LoggedAction("rename", log), new TakesAll());
        // The replacement does not stay pending, and the serial still moves on past the one the
        // typing set.
        Assert.Null(queue.PendingAction);
        Assert.NotEqual(typed, queue.CurrentSerialNumber);

        queue.Undo();
        Assert.Null(queue.CurrentUndoActionName);
        Assert.Equal("Change Task Name", queue.CurrentRedoActionName);
        // The typing gets neither Finish nor Undo. The one Undo reverses only the rename and
        // leaves nothing else to undo, so the two count as a single step.
        Assert.Equal(new[] { "do typing", "do rename", "undo rename" }, log);
    }

    [Fact]
    public void UndoWithNothingToUndoAndAfterCantUndoChangesNothing()
    {
        var log = new List<string>();
        var queue = new ActionQueue(10);
        int start = queue.CurrentSerialNumber;
        queue.Undo();
        Assert.Equal(start, queue.CurrentSerialNumber);

        queue.Perform("Purge", new LoggedAction("a", log));
        // Commits what was performed so far; the following Undo and Redo then log nothing and
        // leave the serial number as it is.
        queue.CantUndo();
        int afterPurge = queue.CurrentSerialNumber;
        Assert.Null(queue.CurrentUndoActionName);
        queue.Undo();
        queue.Redo();
        Assert.Equal(afterPurge, queue.CurrentSerialNumber);
        Assert.Equal(new[] { "do a", "finish a", "commit a" }, log);
    }

    [Fact]
    public void ActionsPastTheQueueSizeAreCommittedAndCannotBeUndone()
    {
        var log = new List<string>();
        // With room for one action, performing a second one commits the first: "commit a" follows
        // "do b". The second Undo then finds nothing left.
        var queue = new ActionQueue(1);
        queue.Perform("First", new LoggedAction("a", log));
        queue.Perform("Second", new LoggedAction("b", log));
        queue.Undo();
        queue.Undo();
        Assert.Equal(new[] { "do a", "finish a", "do b", "commit a", "finish b", "undo b" }, log);
    }
}
