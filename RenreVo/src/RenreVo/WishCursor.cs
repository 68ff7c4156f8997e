namespace RenreVo
{
	using RenreVo;
	using Raltenex;
	using System.Collections;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System;
	/// <summary>
	///              Wrapper class to give unified access to subclasses of C++ 
	///              WishCursor. 
	/// </summary>
	public abstract unsafe partial class WishCursor : RenreVo.IWishCursor, System.Collections.IEnumerator
	{
		private CursorChangedHandler mCursorChangedHandlers;
		private protected global::WishCursor* mWishCursor;
		private bool m_BeforeFirst;
		private WishCursor.WishCursorMonitorProxy* mWishMonitor;
		unsafe private protected WishCursor(global::WishCursor* cursor)
		{
			mWishCursor = cursor;
			m_BeforeFirst = true;
			mWishMonitor = null;
			mCursorChangedHandlers = null;
			WishCursor.WishCursorMonitorProxy* proxy;
			WishCursor.WishCursorMonitorProxy* monitor;
			bool constructed;
			proxy = ((WishCursor.WishCursorMonitorProxy*)(Module.@new(((uint)36))));
			constructed = false;
			try
			{
				if ((proxy != null))
				{
					monitor = Module.NewCursorMonitorProxy(proxy, this);
				}
				else
				{
					monitor = null;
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
			mWishMonitor = monitor;
		}
		public virtual ushort Index
		{
			get
			{
				return (Module.CursorPosition(mWishCursor));
			}
		}
		/// <summary>
		///      Returns an enumerator over the wishes referred to by the cursor. In the
		///      Enumerator interface, Current() returns the wish at the
		///      current index and MoveNext() advances the index by one and checks for the 
		///      end of the queue.
		/// 
		///      The first MoveNext() call returns the first wish. GetEnumerator() resets
		///      the queue to the beginning.
		/// </summary>
		/// <returns>This cursor, reset to the beginning of its wishes.</returns>
		public System.Collections.IEnumerator GetEnumerator()
		{
			Reset();
			return this;
		}
		[return:  MarshalAs (UnmanagedType.U1) ]
			public virtual bool MoveNext()
		{
			if ((m_BeforeFirst))
			{
				m_BeforeFirst = false;
				return (((object)(CurrentWish)) != null);
			}
			return (((object)(Next())) != null);
		}
		/// <summary>
		///      Returns the wish at the current cursor location, or null if the cursor does not
		///      point to a wish.
		/// </summary>
		/// <returns>The current wish.</returns>
		public virtual object Current
		{
			get
			{
				return CurrentWish;
			}
		}
		/// <summary>
		///      Resets the cursor to point to the first wish in the queue.
		/// </summary>
		public virtual void Reset()
		{
			GotoFirst();
			m_BeforeFirst = true;
		}
		/// <summary>
		///      Translates this WishCursor, and all subclasses of it, into the matching
		///      C++ class. Called by a wrapper when it passes a IWishCursor to the C++ 
		///      code.
		/// 
		///      The C++ class will not be subject to the garbage collector, so it is
		///      important that this point to an existing C++ class for the life of this
		///      object.
		/// </summary>
		/// <returns>The unwrapped C++ WishCursor that corresponds to this object.</returns>
		internal global::WishCursor* Unwrap()
		{
			return (mWishCursor);
		}
		/// <summary>
		///      Tells the WishCursor to tell every OnCursorChanged() handler that its queue has 
		///      changed contents.
		/// </summary>
		internal void broadcast_OnCursorChanged()
		{
			raise_OnCursorChanged();
		}
		/// <summary>
		///      Event triggered whenever the WishCursor's queue is changed by
		///      adding, deleting, or moving wishes.
		/// 
		///      The Wish Queue will sometimes cause OnCursorChanged() events to be called
		///      even when the there has been no net change to the queue.
		/// </summary>
		public event CursorChangedHandler OnCursorChanged
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
				add
			{
				mCursorChangedHandlers = (((CursorChangedHandler)(System.Delegate.Combine(mCursorChangedHandlers, value))));
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
				remove
			{
				mCursorChangedHandlers = (((CursorChangedHandler)(System.Delegate.Remove(mCursorChangedHandlers, value))));
			}
		}
		[MethodImplAttribute(MethodImplOptions.Synchronized)]
			protected void raise_OnCursorChanged()
		{
			if ((((object)(mCursorChangedHandlers)) != null))
			{
				mCursorChangedHandlers();
			}
		}
		public void __dtor()
		{
			global::System.GC.SuppressFinalize(this);
			Finalize();
		}
	}
}
