/*
 * Namespaces the main window's files import from libraries of the handheld side; nothing of
 * them is used by the built files, so they only need to exist.
 */
namespace Palms { }
namespace Raltenex.Utility { }
