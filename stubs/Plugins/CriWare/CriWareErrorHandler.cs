// Stands in for CRIWARE's CriWareErrorHandler component.
public class CriWareErrorHandler : UnityEngine.MonoBehaviour
{
    public bool dontDestroyOnLoad;
}
