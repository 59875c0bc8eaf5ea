// Stand-in for the Unity engine (UnityEngine.dll): the UnityEngine.U2D namespace, imported by src/ but with nothing used from it. Not Unity's code.
namespace UnityEngine.U2D
{
    internal static class Placeholder { }
}
