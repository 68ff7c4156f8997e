/*
 * Existence states of a record; IsAnnotation (4) is listed ahead of values 1 to 3.
 */
using RenreVo;

namespace RenreVo {
public enum RecordExistence {
	Exists				= 0,
	IsAnnotation		= 4,
	
	Deleted				= 1,
	Archived			= 2,
	DoesNotExist		= 3
}
}
