/*
 * Adapts lasers authored in the scene hierarchy to ILaserLightAnimation. Each emitter object's
 * direct children are its lasers, and an animator moves and colours them. The constructor caches,
 * per emitter index, each child's transform and a SpriteRenderer found under it, so per-laser
 * queries avoid walking the hierarchy. Play and Stop toggle the animator and a playing flag that
 * GetLaserColor checks. Rotation and colour are read back from the animated objects.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Penguin.View.LivePerformance
{
  public class ProperLaserLightEffect : ILaserLightAnimation
  {
    public ProperLaserLightEffect(AnimatorController animator, GameObject[] emitters)
    {
      properAnimator = animator;
      this.emitters = emitters;

      // The caches are built once, keyed by emitter array index, with laser order matching child
      // order.
      for (int i = 0; i < emitters.Length; ++i)
      {
        var laserList = new List<Transform>();
        var laserSpriteList = new List<SpriteRenderer>();
        var emitter = emitters[i];
        int childCount = emitter.transform.childCount;
        for (int j = 0; j < childCount; ++j)
        {
          var child = emitter.transform.GetChild(j);
          // GetComponentInChildren also checks the child itself and yields null when no sprite
          // exists.
          var childSprite = child.GetComponentInChildren<SpriteRenderer>();
          laserList.Add(child);
          laserSpriteList.Add(childSprite);
        }
        emitterIndexToLasers[i] = laserList.ToArray();
        emitterIndexToLaserSprites[i] = laserSpriteList.ToArray();
      }
    }

    public void Play(string triggerName)
    {
      // Play re-enables the animator because Stop disables it.
      properAnimator.enabled = true;
      properAnimator.SetTrigger(triggerName);
      isPlaying = true;
    }

    public void Stop()
    {
      properAnimator.enabled = false;
      isPlaying = false;
    }

    public void Pause()
    {
      properAnimator.Pause();
    }

    public void Resume()
    {
      properAnimator.Resume();
    }

    public bool IsPlaying(int emitterIndex)
    {
      // 有効なアニメーションはすべて Play させる
      return true;		
    }

    public int GetEmitterCount()
    {
      return emitters.Length;
    }

    public int GetLaserCount(int emitterIndex)
    {
      var emitter = emitters[emitterIndex];
      // Counts the live children rather than the cached array.
      return emitter.transform.childCount;
    }

    public Quaternion GetLaserRotation(int emitterIndex, int laserIndex)
    {
      var laser = emitterIndexToLasers[emitterIndex][laserIndex];
      return laser.rotation;
    }

    public Color GetLaserColor(int emitterIndex, int laserIndex)
    {
      // Checks run in order. Not playing, an inactive emitter or an inactive laser each give
      // ClearWhite. A disabled sprite gives Color.clear. Otherwise the animated sprite colour is
      // returned.
      if (!isPlaying)
      {
        return EffectUtil.ClearWhite;
      }

      var emitter = emitters[emitterIndex];
      if (!emitter.activeInHierarchy)
      {
        return EffectUtil.ClearWhite;
      }

      var laser = emitterIndexToLasers[emitterIndex][laserIndex];
      if (!laser.gameObject.activeInHierarchy)
      {
        return EffectUtil.ClearWhite;
      }

      var laserSprite = emitterIndexToLaserSprites[emitterIndex][laserIndex];
      if (!laserSprite.enabled)
      {
        return Color.clear;
      }

      return laserSprite.color;
    }

    public Vector3 GetEmitterPosition(int emitterIndex)
    {
      return emitters[emitterIndex].transform.position;
    }

    public GameObject GetOriginToCloneLaser(int emitterIndex)
    {
      // Uses the first child as the template for cloning, so each emitter needs at least one
      // child.
      return emitters[emitterIndex].transform.GetChild(0).gameObject;
    }

    public void HideOriginSprites()
    {
      for (int i = 0; i < emitters.Length; ++i)
      {
        // Without includeInactive, only sprites on active objects are found. After this call,
        // active cached sprites are disabled, so GetLaserColor returns Color.clear for them.
        var sprites = emitters[i].GetComponentsInChildren<SpriteRenderer>();
        for (int j = 0; j < sprites.Length; ++j)
        {
          sprites[j].enabled = false;
          sprites[j].gameObject.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        }
      }
    }

    private GameObject[] emitters;

    private Dictionary<int, Transform[]> emitterIndexToLasers = new Dictionary<int, Transform[]>();
    private Dictionary<int, SpriteRenderer[]> emitterIndexToLaserSprites = new Dictionary<int, SpriteRenderer[]>();
    private bool isPlaying;

    private AnimatorController properAnimator;

  }
}
