/*
 * Plays the card image unlock animation. A "before" image, a blurred "after" image and an extra
 * card texture are put on mesh renderers, and an Animator trigger starts the sequence. Setup must
 * run before Play, since it sets the textures, the voice cue and both idol transforms. After Play,
 * Update counts elapsed time and plays the unlock voice once, after VoicePlayTimeSec has passed.
 * Awake logs an error for each required renderer left unset and fetches the Animator that Play
 * uses.
 */
using UnityEngine;
using Penguin.View.Common;

namespace Penguin.View.Card
{
    public class CardImageUnlockEffect : MonoBehaviour
    {
        [SerializeField]
        private MeshRenderer beforeIdol;

        [SerializeField]
        private MeshRenderer beforeStill;

        [SerializeField]
        private MeshRenderer afterIdol;

        [SerializeField]
        private MeshRenderer afterStill;

        [SerializeField]
        private Transform beforeIdolTransform;

        [SerializeField]
        private Transform afterIdolTransform;

        private Material beforeMaterial;

        private Material afterMaterial;

        [SerializeField]
        private MeshRenderer anotherShotCard;

        private Animator animator;

        private TextureBlur idolBlur;

        private TextureBlur stillBlur;

        private const float VoicePlayTimeSec = 4f;

        private float passedTimeSec;

        private bool isPlaying;

        private DM.SoundCueInfo unlockVoice;

        private bool voicePlayed;

        public void Setup(
            Texture2D beforeTexture,
            Texture2D afterTexture,
            Texture anotherTexture,
            DM.SoundCueInfo unlockVoice,
            float beforeOffsetX,
            float beforeOffsetY,
            float beforeRotationDegree,
            float beforeScale,
            float afterOffsetX,
            float afterOffsetY,
            float afterRotationDegree,
            float afterScale)
        {
            // sharedMaterial is written, so every renderer sharing this material shows the same
            // texture.
            beforeIdol.sharedMaterial.SetTexture("_MainTex", beforeTexture);
            anotherShotCard.sharedMaterial.SetTexture("_MainTex", anotherTexture);

            // Both after renderers need a TextureBlur on the same object, and each is given the
            // same after texture.
            idolBlur = afterIdol.gameObject.GetComponent<TextureBlur>();
            idolBlur.SetTexture(afterTexture);
            idolBlur.Initialize();

            stillBlur = afterStill.gameObject.GetComponent<TextureBlur>();
            stillBlur.SetTexture(afterTexture);
            stillBlur.Initialize();

            this.unlockVoice = unlockVoice;

            SetupTransform(beforeOffsetX, beforeOffsetY, beforeRotationDegree, beforeScale, beforeIdolTransform);
            SetupTransform(afterOffsetX, afterOffsetY, afterRotationDegree, afterScale, afterIdolTransform);
        }

        public void Play(string triggerName)
        {
            animator.SetTrigger(triggerName);
            // Starts the timer in Update; passedTimeSec and voicePlayed are never reset here, so
            // the voice plays at most once per instance.
            isPlaying = true;
        }

        public void Update()
        {
            if (!isPlaying)
            {
                return;
            }

            // UpdateVoice runs before this frame's time is added, so the voice starts on the frame
            // after elapsed time first exceeds 4 seconds.
            UpdateVoice();
            passedTimeSec += Time.deltaTime;
        }

        private void Awake()
        {
            if (beforeIdol == null)
            {
                PeLogger.Error("CardImageUlockEffect: SerializeField is not set.");
            }

            if (afterIdol == null)
            {
                PeLogger.Error("CardImageUlockEffect: SerializeField is not set.");
            }

            if (anotherShotCard == null)
            {
                PeLogger.Error("CardImageUlockEffect: SerializeField is not set.");
            }

            animator = gameObject.GetComponent<Animator>();
        }

        private void UpdateVoice()
        {
            if (voicePlayed)
            {
                return;
            }

            if (passedTimeSec > VoicePlayTimeSec)
            {
                SingletonMonoBehaviour<Sound>.Instance.Play(unlockVoice);
                voicePlayed = true;
            }
        }

        private void SetupTransform(
            float offsetX,
            float offsetY,
            float rotationDegree,
            float scale,
            Transform transform)
        {
            var rotation = Quaternion.AngleAxis(rotationDegree, Vector3.forward);
            // Only x and y are scaled; z stays 1 for the flat image.
            transform.localScale = new Vector3(scale, scale, 1);
            // Rotation is set in world space, while scale and position are set locally.
            transform.rotation = rotation;

            // The offset is scaled and then rotated so it follows the image: offset (10, 0), scale
            // 2 and 90 degrees give a local position of about (0, 20, 0).
            var offset = new Vector3(offsetX, offsetY, 0f);
            offset.x *= scale;
            offset.y *= scale;
            offset.z *= scale;
            offset = rotation * offset;

            transform.localPosition = offset;
        }
    }
}
