// Stand-in for Unity's KeyCode: the keys that the scripts read.
namespace UnityEngine
{
    public enum KeyCode
    {
        Space,
        LeftShift,
        Alpha1,
        Alpha2,
        A,
        C,
        E,
        G,
        I,
        R,
        S,
        W,
        X
    }
}
