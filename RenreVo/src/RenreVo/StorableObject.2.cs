/*
 * Bridges managed objects to the native storage layer. StorableObject allocates a native proxy
 * that receives both itself and an IStorableObject. Read, Write and WriteObject route through that
 * proxy as a native StorableObject, passing the stream's native pointer. PriorityList allocates
 * and initializes a native list bound to the context's native pointer, and exposes it through
 * Unwrap.
 */
using RenreVo;
using System;
using System.Runtime.InteropServices;
namespace RenreVo {
    public partial class StorableObject {
	unsafe private StorableObjectProxy* mStorableProxy;

	unsafe public StorableObject(IStorableObject iStorable) { 
	    // The stored pointer is the one returned by Initialize, not the raw allocation.
	    StorableObjectProxy* proxy = (StorableObjectProxy*)Marshal.AllocHGlobal(sizeof(StorableObjectProxy));
	    StorableObjectProxy* constructedProxy = null;
	    bool constructed = false;
	    try {
		if (proxy != null)
		    constructedProxy = proxy->Initialize(this, iStorable);
		constructed = true;
	    } finally {
		if (!constructed)
		    Marshal.FreeHGlobal((IntPtr)proxy);
	    }
	    mStorableProxy = constructedProxy;
	}

	unsafe public void Read(DataInputStream stream) { ((global::StorableObject*)mStorableProxy)->read(stream.Unwrap()); }
	unsafe public void Write(DataOutputStream stream) { ((global::StorableObject*)mStorableProxy)->write(stream.Unwrap()); }
	/// <summary>
	/// The code value is forwarded unchanged to native writeObject.
	/// </summary>
	unsafe public void WriteObject(DataOutputStream stream, uint code) { ((global::StorableObject*)mStorableProxy)->writeObject(stream.Unwrap(), code); }
    }

    public partial class PriorityList : IStorableObject { 
	unsafe private global::PriorityList *mPriorityList;
	private Context mContext;

	unsafe public PriorityList(Context context) { 
	    mContext = context;  
	    // The same allocate, initialize and free-on-throw sequence is used as in StorableObject.
	    // Here the context must be non-null because its native pointer is passed.
	    global::PriorityList* list = (global::PriorityList*)Marshal.AllocHGlobal(sizeof(global::PriorityList));
	    global::PriorityList* constructedList = null;
	    bool constructed = false;
	    try {
		if (list != null)
		    constructedList = list->Initialize(context.Unwrap());
		constructed = true;
	    } finally {
		if (!constructed)
		    Marshal.FreeHGlobal((IntPtr)list);
	    }
	    mPriorityList = constructedList;
	}

	unsafe internal global:: PriorityList *Unwrap() { return mPriorityList; }

    }

}
