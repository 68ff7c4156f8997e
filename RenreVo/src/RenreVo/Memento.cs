/*
 * Abstract base for mementos. The constructor allocates 12 native bytes, builds a proxy tied to
 * this object and frees those bytes if construction throws. Unwrap exposes the proxy as the native
 * memento type, and subclasses supply Restore.
 */
namespace RenreVo
{
	using RenreVo;
	using System.Runtime.CompilerServices;
	/// <summary>
	///      Base class for all Mementos, which hold an implementation-defined
	///      description of the result of an action.
	/// </summary>
	public unsafe abstract partial class Memento
	{
		private Memento.ProxyMemento* mMemento;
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
					// Runs only when NewProxyMemento threw, so the raw storage is never leaked and
					// never freed twice.
					Module.delete(((void*)(proxy)));
				}
			}
			mMemento = proxyMemento;
		}
		internal global::Action.Memento* Unwrap()
		{
			return ((global::Action.Memento*)(mMemento));
		}
		public abstract void Restore() ;
	}
}
