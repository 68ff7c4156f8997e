/*
 * Bullet styles, numbered explicitly from 0 to 2.
 */
namespace RenreVo {
public enum BulletType {

	Round		= 0,
	Expanded	= 1,
	Collapsed	= 2
}
}
