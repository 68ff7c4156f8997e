/*
 * An empty subclass of ModifyAppointmentAction that adds no members of its own.
 */
namespace RenreVo 
{
    public class SetAppointmentIsSpecificTimeAction : ModifyAppointmentAction
    {
    }
}
