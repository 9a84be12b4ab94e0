/*
 * Names a screen's transition states: appearing, shown, leaving and hidden.
 */
namespace AvatarHop
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden
    }
}
