/*
 * Links a managed storable implementation to native storage through a native proxy, which is built
 * in 36 raw native bytes and given both this wrapper and the supplied IStorableObject. Read, Write
 * and WriteObject each cast that proxy to the native storable type and forward the unwrapped
 * stream, so all three depend on the proxy made by the constructor.
 */
namespace RenreVo 
{
    public partial class StorableObject 
    {
	    public unsafe StorableObject (IStorableObject iStorable ) 
	    {
            StorableObjectProxy* memory = (StorableObjectProxy*)NativeMethods.operator_new(36u);
            StorableObjectProxy* proxy = null;
            bool constructed = false;
            try
            {
                if (memory != null)
                {
                    proxy = NativeMethods.storable_object_proxy_construct( memory, this, iStorable );
                }
                // Reached only if the native constructor returns, so if it throws the finally
                // block frees the raw memory and the exception leaves the constructor.
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    NativeMethods.operator_delete(memory);
                }
            }
            // Stays null when the native allocation returned null, because construction is then
            // skipped.
            mStorableProxy = proxy;
	    }

        public unsafe void Read(DataInputStream stream) {
            NativeMethods.storable_object_read((global::StorableObject*)this.mStorableProxy, 
                                               stream.Unwrap());
        }

        public unsafe void Write(DataOutputStream stream) {
            NativeMethods.storable_object_write((global::StorableObject*)this.mStorableProxy, 
                                                stream.Unwrap());
        }

        /// <summary>
        /// Passes the caller's code unchanged to the native write alongside the stream.
        /// </summary>
        public unsafe void WriteObject(DataOutputStream stream, uint code) {
            NativeMethods.storable_object_write_object((global::StorableObject*)this.mStorableProxy, 
                                                       stream.Unwrap(), code);
        }
    
        private unsafe StorableObjectProxy* mStorableProxy;
    } 
}
