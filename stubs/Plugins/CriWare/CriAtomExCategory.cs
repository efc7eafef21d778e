// Stands in for CRI ADX2's CriAtomExCategory: AISAC values set per category (kept, nothing is heard).
using System.Collections.Generic;

public static class CriAtomExCategory
{
    private static readonly Dictionary<string, float> aisac = new Dictionary<string, float>();

    public static void SetAisac(string categoryName, string controlName, float value)
    {
        aisac[categoryName + "/" + controlName] = value;
    }
}
