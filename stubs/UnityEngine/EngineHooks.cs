// Stand-in for the engine's internal per-frame systems: hook points the other stand-in parts fill in (own code, not Unity's).
namespace UnityEngine
{
    internal static partial class EngineHooks
    {
        static partial void OnInputBeginFrame();
        static partial void OnPhysicsContacts();
        static partial void OnPointerEvents();
        static partial void OnTweensUpdate();
        static partial void OnGraphicsRebuild();
        static partial void OnResetInput();
        static partial void OnResetTweens();

        internal static void InputBeginFrame() => OnInputBeginFrame();
        internal static void PhysicsContacts() => OnPhysicsContacts();
        internal static void PointerEvents() => OnPointerEvents();
        internal static void TweensUpdate() => OnTweensUpdate();
        internal static void GraphicsRebuild() => OnGraphicsRebuild();
        internal static void ResetInput() => OnResetInput();
        internal static void ResetTweens() => OnResetTweens();
    }
}
