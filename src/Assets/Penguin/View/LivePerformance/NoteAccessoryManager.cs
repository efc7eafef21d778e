using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Loader;
using Penguin.Pooling;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// スキルノーツ(スコアアップ・回復)に付けるアイコンを、出現時に付けて消えるときに外すクラスです
    /// </summary>
    public class NoteAccessoryManager
    {
        private static readonly string AccessoryPathFormat = "Default/Prefabs/2DGUI/LivePerformance/NoteAccessory/{0}";

        private BindableList<NoteCapturer> noteCapturers;
        private Player player;
        private Dictionary<LiveSkillNoteType, Pool> pools = new Dictionary<LiveSkillNoteType, Pool>();
        private Dictionary<Note, GameObject> attached = new Dictionary<Note, GameObject>();

        public NoteAccessoryManager(BindableList<NoteCapturer> noteCapturers, Player player)
        {
            this.noteCapturers = noteCapturers;
            this.player = player;
        }

        public IAsyncOperation LoadAssetsAsync()
        {
            var types = player.NoteCommands.Select(c => c.SkillNoteType)
                .Where(t => t != LiveSkillNoteType.Common).Distinct().ToArray();
            var paths = types.Select(t => string.Format(AccessoryPathFormat, t)).ToArray();
            return AssetLoader.LoadAllAsync<GameObject>(paths, prefabs => {
                player.AddLoadCallback(() => {
                    for (int i = 0; i < prefabs.Length; i++) {
                        pools[types[i]] = SingletonMonoBehaviour<GameObjectPool>.Instance.CreatePool(prefabs[i],
                            LiveLogicDM.GetOnScreenSkillIconCount(types[i]),
                            go => go.SetActive(false), go => go.SetActive(true), go => go.SetActive(false));
                    }
                });
            });
        }

        public void AttachNoteAccessory(Note note)
        {
            Pool pool;
            if (!pools.TryGetValue(note.SkillNoteType, out pool))
                return;
            var accessory = pool.Spawn(note.transform);
            attached[note] = accessory;
        }

        public void DetachNoteAccessory(Note note)
        {
            GameObject accessory;
            if (!attached.TryGetValue(note, out accessory))
                return;
            attached.Remove(note);
            pools[note.SkillNoteType].Unspawn(accessory);
        }
    }
}
