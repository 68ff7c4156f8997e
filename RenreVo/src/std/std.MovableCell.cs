/*
 * Gives managed code a handle on a 28-byte native cell whose copying and destruction happen
 * elsewhere. CopyCell passes the target and source pointers to Module1.CopyMovableCell, and
 * ReleaseCell passes the cell to Module1.DestroyMovableCell. The struct declares no managed
 * fields, so all of its state lives in those native bytes.
 */
namespace std {
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 28), Microsoft.VisualC.MiscellaneousBits(64), System.Runtime.CompilerServices.UnsafeValueType, System.Runtime.CompilerServices.NativeCppClass, Microsoft.VisualC.DebugInfoInPDB]
    internal struct MovableCell {
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void CopyCell(MovableCell* target, MovableCell* source) {
            Module1.CopyMovableCell(target, source);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void ReleaseCell(MovableCell* cell) {
            Module1.DestroyMovableCell(cell);
        }
    }
}
