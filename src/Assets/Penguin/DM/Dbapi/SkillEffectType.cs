namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the effects of a card skill.</para>
    /// </summary>
    public enum SkillEffectType
    {
        PoorToGreat = 1,
        PoorToPerfect = 2,
        Attribute1Bonus = 3,
        Attribute2Bonus = 4,
        Attribute3Bonus = 5,
        Ability1Bonus = 6,
        Ability2Bonus = 7,
        Ability3Bonus = 8,
        Attribute1Ability1Bonus = 9,
        Attribute1Ability2Bonus = 10,
        Attribute1Ability3Bonus = 11,
        Attribute2Ability1Bonus = 12,
        Attribute2Ability2Bonus = 13,
        Attribute2Ability3Bonus = 14,
        Attribute3Ability1Bonus = 15,
        Attribute3Ability2Bonus = 16,
        Attribute3Ability3Bonus = 17,
    }
}
