// Stands in for Unity's UnityEngine.MonoBehaviour: the base of scripts; the engine sends it the messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) and runs its coroutines.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [System.NonSerialized]
        internal bool awoken;
        [System.NonSerialized]
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            PlayerLoop.StopCoroutines(this, routine, null);
        }

        public void StopCoroutine(Coroutine routine)
        {
            PlayerLoop.StopCoroutines(this, null, routine);
        }

        public void StopAllCoroutines()
        {
            PlayerLoop.StopAllCoroutines(this);
        }
    }
}
