// Stands in for Unity's UnityEngine.KeyCode (the keys the code asks about).
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Semicolon = 59,
        A = 97,
        D = 100,
        F = 102,
        J = 106,
        K = 107,
        L = 108,
        S = 115
    }
}
