/*
 * Contract for objects that are read slot by slot and written back.
 */
namespace RenreVo {
public interface IStorableObject {
	bool ReadSlot( DataInputStream stream, uint code, uint length);
	void WriteSlots( DataOutputStream stream);
}
}
