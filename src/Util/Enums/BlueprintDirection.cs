/*
 * Four blueprint directions, whose underlying values run 0 to 3 in listed order.
 */
namespace Grad.Util.Enums
{
    public enum BlueprintDirection
    {
        Right,
        Up,
        Left,
        Down
    }
}
