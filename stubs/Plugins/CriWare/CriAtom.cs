// Stands in for CRI ADX2's CriAtom component: the cue sheets loaded by name and the DSP bus setting.
using System.Collections.Generic;

public class CriAtom : UnityEngine.MonoBehaviour
{
    private static readonly Dictionary<string, CriAtomCueSheet> cueSheets = new Dictionary<string, CriAtomCueSheet>();
    private static string attachedDspBusSetting;

    public bool dontDestroyOnLoad;
    public string dspBusSetting;

    public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile)
    {
        CriAtomCueSheet sheet = new CriAtomCueSheet(name, new CriAtomExAcb(acbFile, awbFile));
        cueSheets[name] = sheet;
        return sheet;
    }

    public static void RemoveCueSheet(string name)
    {
        cueSheets.Remove(name);
    }

    public static CriAtomExAcb GetAcb(string cueSheetName)
    {
        CriAtomCueSheet sheet;
        return cueSheets.TryGetValue(cueSheetName, out sheet) ? sheet.acb : null;
    }

    public static void AttachDspBusSetting(string settingName)
    {
        attachedDspBusSetting = settingName;
    }

    public static void DetachDspBusSetting()
    {
        attachedDspBusSetting = null;
    }
}
