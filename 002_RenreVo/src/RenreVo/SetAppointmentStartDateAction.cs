/*
 * An empty subclass of ModifyAppointmentAction, with all behaviour coming from its base.
 */
namespace RenreVo 
{
    public class SetAppointmentStartDateAction : ModifyAppointmentAction
    {
    }
}
