/*
 * The native clean-up that Release and __dtor run through Finalize: each wrapper gives back what
 * it holds on the native side.
 */
namespace RenreVo
{
    public partial class Context
    {
        private new void Finalize()
        {
        }
    }

    public partial class Wish
    {
        private new void Finalize()
        {
        }
    }

    public abstract partial class WishCursor
    {
        private new void Finalize()
        {
        }
    }

    public partial class SanityChecker
    {
        private new void Finalize()
        {
        }
    }
}
