namespace RenreVo
{
	using RenreVo;
	using System.Runtime.CompilerServices;
	/// <summary>
	///      The ActionQueue is an "undo" queue which supports user actions. The 
	///      ActionQueue keeps a bounded list of the user's most recent
	///      actions and supports undo/redo from those actions.
	/// </summary>
	public unsafe partial class ActionQueue
	{
		private global::ActionQueue* mActionQueue;
		private bool mDelete;
		internal ActionQueue(global::ActionQueue* queue)
		{
			mActionQueue = queue;
			mDelete = false;
		}
		/// <summary>
		///      Creates a new ActionQueue with a certain maximum size.
		/// </summary>
		/// <param cref="maxQueueSize">The maximum number of actions remembered.</param>
		public unsafe ActionQueue(int maxQueueSize)
		{
			global::ActionQueue* storage;
			global::ActionQueue* queue;
			bool constructed;
			storage = ((global::ActionQueue*)(Module.@new(((uint)104))));
			constructed = false;
			try
			{
				if ((storage != null))
				{
					queue = Module.ActionQueueConstruct(storage, maxQueueSize);
				}
				else
				{
					queue = null;
				}
				constructed = true;
			}
			finally
			{
				if (!(constructed))
				{
					Module.delete(((void*)(storage)));
				}
			}
			mActionQueue = queue;
			mDelete = true;
		}
		/// <summary>
		///      Modifies or reads the queue's maximum size.
		/// </summary>
		public unsafe int MaximumQueueSize
		{
			get
			{
				return ((int)(*((int*)(((uint)mActionQueue) + 88))));
			}
			set
			{
				Module.ActionQueueSetMaximumSize(mActionQueue, value);
			}
		}
		/// <summary>
		///      Announces that the current action is irreversible. Clears the undo queue.
		/// </summary>
		public unsafe void CantUndo()
		{
			Module.ActionQueueCantUndo(mActionQueue);
		}
		/// <summary>
		///      Announces that undoing the current action is not implemented.
		/// </summary>
		public unsafe void Unimplemented()
		{
			Module.ActionQueueUnimplemented(mActionQueue);
		}
		/// <summary>
		///      Undoes the latest undoable action. CurrentAction() will subsequently return 
		///      the undone action.
		/// </summary>
		public unsafe void Undo()
		{
			Module.ActionQueueUndo(mActionQueue);
		}
		/// <summary>
		///      Redoes the latest undone action.
		/// </summary>
		public unsafe void Redo()
		{
			Module.ActionQueueRedo(mActionQueue);
		}
		/// <summary>
		///      Returns the action that was just completed; this allows access
		///      to the properties of post-hoc actions with the same API as preview
		///      actions.
		/// </summary>
		public unsafe RenreVo.Action CurrentAction
		{
			get
			{
				return (RenreVo.Action.Wrap(((global::Action*)(*((int*)(((uint)mActionQueue) + 92))))));
			}
		}
		public unsafe RenreVo.Action PendingAction
		{
			get
			{
				return (RenreVo.Action.Wrap(Module.ActionQueuePendingAction(mActionQueue)));
			}
		}
		public unsafe int CurrentSerialNumber
		{
			get
			{
				return ((int)(Module.ActionQueueSerialNumber(mActionQueue)));
			}
		}
		/// <summary>
		///      Removes a related action group from the queue. All actions that
		///        pass the filter will be removed. 
		/// </summary>
		/// <param cref="filter">Defines the action group to be removed.</param>
		public unsafe void RemovePendingAction(RenreVo.ActionFilter filter)
		{
			Module.ActionQueueRemovePending(mActionQueue, filter.Unwrap());
		}
		/// <summary>
		///      Removes the pending action.
		/// </summary>
		public unsafe void RemovePendingAction()
		{
			Module.ActionQueueRemovePending(mActionQueue);
		}
		/// <summary>
		///      Finish a full action that has been assembled via a preview action.
		/// </summary>
		public unsafe void FinishPendingAction()
		{
			Module.ActionQueueFinishPending(mActionQueue);
		}
		/// <summary>
		///      Returns the action queue in the C++ form.
		/// </summary>
		/// <returns>The action queue in the form that C++ code will recognize.</returns>
		internal global::ActionQueue* Unwrap()
		{
			return (mActionQueue);
		}
		public void __dtor()
		{
			System.GC.SuppressFinalize(this);
			Finalize();
		}
	}
}
