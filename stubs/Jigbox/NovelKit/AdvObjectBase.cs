// Stands in for Jigbox.NovelKit.AdvObjectBase: an object on the scenario's stage (character, background,
// picture, effect), with its id and type; shown, hidden and given its resource by the object commands.
using UnityEngine;

namespace Jigbox.NovelKit
{
    public abstract class AdvObjectBase : MonoBehaviour
    {
        public enum ObjectType
        {
            Character,
            Live2D,
            Sprite,
            Bg,
            Cg,
            Emotional,
            Effect,
            Other,
        }

        protected Transform localTransform;

        public int Id { get; protected set; }

        public ObjectType Type { get; protected set; }

        public abstract Material Material { get; set; }

        public virtual void Init(int id, ObjectType type, AdvObjectSetting.ObjectSetting setting)
        {
            this.Id = id;
            this.Type = type;
            this.localTransform = this.transform;
        }

        public virtual void Show()
        {
            this.gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            this.gameObject.SetActive(false);
        }

        public abstract void LoadResource(IAdvResourceLoader loader, string resourcePath);
    }
}
