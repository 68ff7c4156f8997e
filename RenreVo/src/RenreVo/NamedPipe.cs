/*
 * Holds a raw native pipe handle as an untyped pointer in mPipe.
 */
using std;
using CppBase;

using static Raltenex.Diagnostics.DebugViewer.Debug;

namespace RenreVo
{
	public partial class NamedPipe
	{
		unsafe private void * mPipe;
	}
}
