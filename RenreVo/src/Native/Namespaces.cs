/*
 * The native namespaces that the engine's wrapper files import, and the platform types they name.
 * The C++ runtime (std, CppBase, BootCppLib) has no managed counterpart here: the engine's native
 * side is written in C# under the names its callers use, so these namespaces only need to exist.
 */
namespace std { }
namespace CppBase { }
namespace BootCppLib { }
namespace RenreVo.Platform.iPhone { }

namespace Raltenex.Diagnostics.DebugViewer
{
    /// <summary>Debug output of the engine; the wrappers import it and call nothing from it.</summary>
    internal static class Debug { }
}

namespace Raltenex.Debugging
{
    /// <summary>Native debug destination and log file that ManagedWrapper keeps as null pointers.</summary>
    internal struct WindowsDebugDestination { }
    internal struct WindowsLogFile { }
}

namespace http.server
{
    /// <summary>The iPhone sync server's native HTTP server, held by iPhoneSyncServer.</summary>
    internal partial struct server { }
}
