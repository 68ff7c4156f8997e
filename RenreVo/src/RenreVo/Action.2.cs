namespace RenreVo
{
	using RenreVo;
	using System.Runtime.CompilerServices;
	/// <summary>
	///      Base class for all forms of Action. An Action is something the user does
	///      that can be undone.
	/// </summary>
	public unsafe partial class Action
	{
		private global::Action* mAction;
		private Action.ProxyAction* mProxyAction;
		private bool mDeleteProxyAction;
		private protected Action(global::Action* action)
		{
			mAction = action;
			mProxyAction = null;
			mDeleteProxyAction = false;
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
		///      Sets memento as the canonical memento that will be archived by 
		///      lower layers.
		/// </summary>
		/// <param cref="memento">The memento to attach to this action.</param>
		public unsafe void AttachMemento(RenreVo.Memento memento)
		{
			Module.ActionAttachMemento(Unwrap(), memento.Unwrap());
		}
		internal global::Action* Unwrap()
		{
			global::Action* unwrapped;
			if ((mProxyAction == null))
			{
				unwrapped = mAction;
			}
			else
			{
				unwrapped = ((global::Action*)(mProxyAction));
			}
			return unwrapped;
		}
		internal void DetachProxy()
		{
			mProxyAction = null;
		}
		internal void DisownProxy()
		{
			mDeleteProxyAction = false;
		}
		public void __dtor()
		{
			System.GC.SuppressFinalize(this);
			Finalize();
		}
	}
}
