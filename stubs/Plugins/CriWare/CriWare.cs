// Stands in for CRIWARE's CriWare class: the manager object the CRI components live on.
using UnityEngine;

public static class CriWare
{
    private static GameObject manager;

    public static GameObject managerObject
    {
        get
        {
            if (manager == null)
            {
                manager = new GameObject("CRIWARE");
            }
            return manager;
        }
    }
}
