// Stands in for CRI ADX2's CriAtomExAcb: a loaded cue sheet. Its data is blank, so no cue has AISAC controls, and a
// cue has info (its length) only where the host's CueLength gives one.
public class CriAtomExAcb
{
    // The host's side: a cue's length in milliseconds by its name, as the sheet's data would give it; null: none.
    public static System.Func<string, long?> CueLength;

    internal CriAtomExAcb(string acbPath, string awbPath)
    {
    }

    public CriAtomEx.AisacControlInfo[] GetUsableAisacControlList(string cueName)
    {
        return new CriAtomEx.AisacControlInfo[0];
    }

    public bool GetCueInfo(string cueName, out CriAtomEx.CueInfo info)
    {
        long? length = CueLength == null ? null : CueLength(cueName);
        info = new CriAtomEx.CueInfo { length = length ?? 0L };
        return length.HasValue;
    }
}
