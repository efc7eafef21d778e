/*
 * One owned card as a user model element: its own Id, the master card id it points to, a lock
 * flag, level and skill progress, grade, acquisition time and the current card image step.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class UserCard : BaseUserModelElement
    {
        public UserCard()
        {
        }

        public int Id { get; set; }
        public int CardMasterId { get; set; }
        public bool IsLock { get; set; }
        public int Level { get; set; }
        public int Exp { get; set; }
        public int SkillLevel { get; set; }
        public int SkillExp { get; set; }
        public int Grade { get; set; }
        public long AcquiredAt { get; set; }
        public CardImageStep CurrentCardImageStep { get; set; }
    }
}
