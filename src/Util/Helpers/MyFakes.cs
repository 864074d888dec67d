/*
 * A compile-time constant flag set to true, so branches testing it fold away.
 */
namespace Grad.Util.Helpers
{
    public static class MyFakes
    {
        public const bool GAME_STATE_MESSAGES = true;
    }
}
