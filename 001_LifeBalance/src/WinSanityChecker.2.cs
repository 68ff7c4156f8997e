/*
 * Sanity checker that answers every repair request with success, while setting a flag that
 * FoundProblems exposes once any problem is reported.
 */
using System;
using RenreVo;

namespace Life_Balance
{
	/// <summary>
	/// WinSanityChecker records whether any problems were found.
	/// </summary>
	public class WinSanityChecker : SanityChecker
	{
    public WinSanityChecker()
    {
    }

    bool mFoundProblems = false;

    public bool FoundProblems { get { return mFoundProblems; } }

    public override bool RepairProblem (String message)
    {
      // Nothing resets this flag, so a reused instance keeps reporting earlier problems.
      mFoundProblems = true;
      return true;                                                                    
    }
	}
}
