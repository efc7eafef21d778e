namespace Jackpot
{
    /// <summary>
    ///     値と名前を持つ列挙値の基底クラス (フラグの組み合わせなど、enum で書けないもの用)
    /// </summary>
    public abstract class Enumeration
    {
        protected Enumeration(int value, string name)
        {
            this.Value = value;
            this.Name = name;
        }

        public int Value { get; private set; }

        public string Name { get; private set; }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
