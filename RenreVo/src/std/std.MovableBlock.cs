/*
 * Gives managed code a handle on a 28-byte native object whose copying and destruction happen
 * elsewhere. CopyBlock passes the target and source pointers to Module1.CopyMovableBlock, and
 * ReleaseBlock passes the block to Module1.DestroyMovableBlock. The struct declares no managed
 * fields, so all of its state lives in those native bytes.
 */
namespace std {
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 28), Microsoft.VisualC.MiscellaneousBits(64), System.Runtime.CompilerServices.NativeCppClass, Microsoft.VisualC.DebugInfoInPDB, System.Runtime.CompilerServices.UnsafeValueType]
    internal struct MovableBlock {
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void CopyBlock(MovableBlock* target, MovableBlock* source) {
            Module1.CopyMovableBlock(target, source);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void ReleaseBlock(MovableBlock* block) {
            Module1.DestroyMovableBlock(block);
        }
    }
}
