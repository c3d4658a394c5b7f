// Stand-in for Unity's Standard Assets cross-platform input: three enemy actions import the
// namespace and call nothing in it, so it only has to exist.
namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
    }
}
