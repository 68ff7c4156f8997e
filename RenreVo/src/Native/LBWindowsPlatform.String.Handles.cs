/*
 * Fills and reads a handle slot: Assign stores a new GCHandle to a managed object in the slot, and
 * Target returns the object the slot refers to, or null for an empty slot. ReleaseHandle in the
 * other part frees it again.
 */
namespace LBWindowsPlatform {
    internal partial struct String {
        public static unsafe void Assign(String* slot, object target) {
            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(target);
            *(int*)slot = (int)System.Runtime.InteropServices.GCHandle.ToIntPtr(handle).ToPointer();
        }

        public static unsafe object Target(String* slot) {
            if (*(int*)slot == 0) {
                return null;
            }
            return System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(*(int*)slot)).Target;
        }
    }
}
