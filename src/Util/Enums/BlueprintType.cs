/*
 * Three blueprint kinds, with default underlying values 0, 1 and 2.
 */
namespace Grad.Util.Enums
{
    public enum BlueprintType
    {
        Direction,
        Area,
        Pattern,
    }
}
