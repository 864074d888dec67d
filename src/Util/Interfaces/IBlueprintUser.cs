/*
 * A contract for objects with a settable Blueprint and a read-only EditorName string.
 */
using Grad.Models.ScriptableObjects;

namespace Grad.Util.Interfaces
{
    public interface IBlueprintUser
    {
        Blueprint Blueprint { get; set; }
        string EditorName { get; }
    }
}
