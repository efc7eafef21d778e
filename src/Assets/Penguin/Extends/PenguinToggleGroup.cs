/*
 * Finds a toggle in the group by exact, case-sensitive name and returns the index of the first
 * match.
 */
using Jigbox.Components;

namespace Penguin.Extends
{
    /// <summary>
    ///  トグルグループ
    /// </summary>
    public sealed class PenguinToggleGroup : ToggleGroup
    {
        /// <summary>
        /// トグルの名前から検索したindex
        /// </summary>
        public int FindToggleIndexByName(string name)
        {
            for (int i = 0; i < this.toggles.Count; i++)
            {
                if (this.toggles[i].name == name)
                {
                    return i;
                }
            }

            // Reached when no toggle matches, including when the group is empty.
            return -1;
        }
    }
}
