// Stands in for CRI ADX2's CriAtomCueSheet: a cue sheet registered in CriAtom by name.
public class CriAtomCueSheet
{
    internal CriAtomCueSheet(string name, CriAtomExAcb acb)
    {
        this.name = name;
        this.acb = acb;
    }

    internal readonly string name;
    internal readonly CriAtomExAcb acb;
}
