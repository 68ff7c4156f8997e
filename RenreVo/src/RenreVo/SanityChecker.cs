/*
 * Managed side of the repair checker: Stage records the current stage name for CurrentStage, and
 * RepairProblem decides each reported problem.
 */
namespace RenreVo
{
    public partial class SanityChecker
    {
        private unsafe SanityCheckerProxy* mChecker;

        private string mCurrentStage;

        public virtual void Stage(string stage)
        {
            mCurrentStage = stage;
            return;
        }

        public virtual bool RepairProblem(string message)
        {
            // By default every repair is accepted; subclasses can override this to decline.
            return true;
        }

        public string CurrentStage
        {
            get
            {
                return mCurrentStage;
            }
        }

        internal unsafe global::SanityChecker* Unwrap()
        {
            return (global::SanityChecker*)mChecker;
        }
    }
}
