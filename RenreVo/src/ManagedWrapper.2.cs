/*
 * Exposes static entry points that start native runtime initialization and an empty unit-test
 * hook.
 */
using RenreVo;

public partial class ManagedWrapper {
    static public void minitialize() { __crt_dll_initialize(); }
    static public void RunUnitTests() {
    }
}
