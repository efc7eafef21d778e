namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the phases of the gacha animation.</para>
    /// </summary>
    public enum GachaAnimationPhase
    {
        PhaseStar = 1,
        PhaseFinder = 2,
        PhaseVoice = 3,
        PhaseTouch = 4,
        PhaseResult = 5,
    }
}
