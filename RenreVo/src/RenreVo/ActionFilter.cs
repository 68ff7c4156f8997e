namespace RenreVo
{
	using RenreVo;
	using System.Runtime.CompilerServices;
	public unsafe partial class ActionFilter
	{
		private global::ActionFilter* mFilter;
		private ActionFilter.ProxyFilter* mProxyFilter;
		private protected ActionFilter(global::ActionFilter* filter)
		{
			mFilter = filter;
			mProxyFilter = null;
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
		///      Returns the filter subclass that is used when the C++ API accesses
		///        this object.
		/// </summary>
		/// <returns>The C++ API filter that corresponds to this object.</returns>
		internal global::ActionFilter* Unwrap()
		{
			if ((mProxyFilter == null))
			{
				return (mFilter);
			}
			return (((global::ActionFilter*)(mProxyFilter)));
		}
		public void __dtor()
		{
			System.GC.SuppressFinalize(this);
			Finalize();
		}
	}
}
