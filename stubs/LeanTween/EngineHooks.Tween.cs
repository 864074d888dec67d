// Stand-in for LeanTween's per-frame driver: the engine stand-in's tween hooks (own code, not the vendor's).
namespace UnityEngine
{
    internal static partial class EngineHooks
    {
        static partial void OnTweensUpdate() => global::LeanTween.Step(Time.deltaTime);

        static partial void OnResetTweens() => global::LeanTween.cancelAll();
    }
}
