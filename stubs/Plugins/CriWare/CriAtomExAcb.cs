// Stands in for CRI ADX2's CriAtomExAcb: a loaded cue sheet. Its data is blank, so no cue has info or AISAC controls.
public class CriAtomExAcb
{
    internal CriAtomExAcb(string acbPath, string awbPath)
    {
    }

    public CriAtomEx.AisacControlInfo[] GetUsableAisacControlList(string cueName)
    {
        return new CriAtomEx.AisacControlInfo[0];
    }

    public bool GetCueInfo(string cueName, out CriAtomEx.CueInfo info)
    {
        info = new CriAtomEx.CueInfo();
        return false;
    }
}
