// Stands in for Jigbox.Components.BulletControllerBase: a row of page-indicator bullets, one selected; a destroyed
// bullet leaves the row.
using System.Collections.Generic;
using UnityEngine;

namespace Jigbox.Components
{
    public class BulletControllerBase : MonoBehaviour
    {
        private readonly List<BulletBase> bullets = new List<BulletBase>();

        public void AddBullet(GameObject bullet)
        {
            bullet.transform.SetParent(this.transform, false);
            BulletBase component = bullet.GetComponent<BulletBase>();
            if (component == null)
            {
                Debug.LogError(bullet.name + " has no bullet");
                return;
            }
            component.Initialize();
            this.bullets.RemoveAll(b => b == null);
            this.bullets.Add(component);
            if (this.bullets.Count == 1)
            {
                component.OnSelect();
            }
        }

        public void ChangeBulletAt(int index)
        {
            this.bullets.RemoveAll(b => b == null);
            for (int i = 0; i < this.bullets.Count; i++)
            {
                if (i == index)
                {
                    this.bullets[i].OnSelect();
                }
                else
                {
                    this.bullets[i].OnDeselect();
                }
            }
        }
    }
}
