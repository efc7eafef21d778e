namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the kind of a skill note.</para>
    /// </summary>
    public enum LiveSkillNoteType
    {
        Common = 1,
        ScoreUp = 2,
        Recovery = 3,
    }
}
