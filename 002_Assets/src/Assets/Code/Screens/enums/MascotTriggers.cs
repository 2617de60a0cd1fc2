/*
 * Names five mascot triggers, written in lower case unlike the other enums.
 */
namespace Assets.Code.Screens.enums
{
    public enum MascotTriggers
    {
        talk,
        jump,
        scale,
        eyes,
        sad
    }
}
