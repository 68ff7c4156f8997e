/*
 * A wish cursor subclass that adds no members beyond its base.
 */
using System.Runtime.CompilerServices;
using RenreVo;

namespace RenreVo {
	using WishPriorityCursor_t = global::WishPriorityCursor;

	public class WishPriorityCursor : WishCursor {}
}
