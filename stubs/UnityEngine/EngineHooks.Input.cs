// Stand-in engine frame hooks for input, contacts, pointer events and UI mesh rebuilds (plain engine stand-in, not Unity's code).
namespace UnityEngine
{
    internal static partial class EngineHooks
    {
        static partial void OnInputBeginFrame() => Input.BeginFrame();

        static partial void OnPhysicsContacts() => Physics.UpdateContacts();

        static partial void OnPointerEvents() => UnityEngine.PointerEvents.Update();

        static partial void OnGraphicsRebuild() => UI.Graphic.RebuildDirty();

        static partial void OnResetInput()
        {
            Input.Reset();
            UnityEngine.PointerEvents.Reset();
            Physics.ResetContacts();
            UI.Graphic.ResetDirty();
        }
    }
}
