/*
 * Records that some problem was reported and always reports it as handled, so checking goes on and
 * the caller reads FoundProblems afterwards.
 */
using RenreVo;

namespace Life_Balance
{
	/// <summary>
	/// Custom sanity checker that lets exceptions slide if the user wants
	/// </summary>
	public class WinSanityChecker : SanityChecker
	{
		private bool mFoundProblems;

		public WinSanityChecker()
		{
		}

		override public bool RepairProblem(string message)
		{
			mFoundProblems = true;  // first set this
			return true;  // we handled it
		}

		public bool FoundProblems
		{
			get { return mFoundProblems; }
		}
	}
}
