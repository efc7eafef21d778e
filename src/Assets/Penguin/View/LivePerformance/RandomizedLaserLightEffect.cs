/*
 * Generates laser motion procedurally. The effect owns one RandomizedEmitter per emitter slot and
 * answers ILaserLightAnimation queries from the lasers' current state. Play passes each emitter
 * its own separate parameter and stores the mirroring flags. Update must run every frame while
 * playing to advance the lasers. With motion or colour mirroring on, right-half emitters answer
 * with data from their left-half partner, with angles reflected. The centre emitter of an odd
 * count is handled specially.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
  public class RandomizedLaserLightEffect : ILaserLightAnimation
  {
    public RandomizedLaserLightEffect(int emitterCount, int laserCount, float zeroAngle, bool increaseClockwise)
    {
      emitters = new RandomizedEmitter[emitterCount];
      for( int i = 0; i < emitterCount; ++i)
      {
        // The upper half is mirrored. With 5 emitters, 5>>1 is 2, so indices 2, 3 and 4 are
        // mirrored; with 4, indices 2 and 3 are.
        bool mirror = i >= emitterCount >> 1;
        var avalanche = new RandomizedEmitter(laserCount, mirror, zeroAngle);
        emitters[i] = avalanche;
      }

      this.increaseClockwise = increaseClockwise;
    }

    public void Update()
    {
      if( !isPlaying )
      {
        return ;
      }

      for( int i = 0; i < emitters.Length; ++i )
      {
        var emitter = emitters[i];
        emitter.UpdateAllLasers();
      }
    }

    public void Play(LaserLightRandomParameter param)
    {
      for( int i = 0; i < emitters.Length; ++i )
      {
        var emitter = emitters[i];
        // SeparateParameters is indexed per emitter, so it needs at least emitters.Length entries.
        var separateParam = param.SeparateParameters[i];
        emitter.Play(param, separateParam);
      }
      isPlaying = true;
      // The mirror flags stay as set by the last Play and drive every later query.
      perfectMirror = param.PerfectMirror;
      motionMirror = param.MotionMirror;
      colorMirror = param.ColorMirror;
    }

    public void Stop()
    {
      // Only the flag is cleared. Update stops advancing the lasers, and rotation and colour fall
      // back to their defaults.
      isPlaying = false;
    }

    public void Pause()
    {
      for( int i = 0; i < emitters.Length; ++i )
      {
        var emitter = emitters[i];
        emitter.Pause();
      }
    }

    public void Resume()
    {
      for( int i = 0; i < emitters.Length; ++i )
      {
        var emitter = emitters[i];
        emitter.Resume();
      }
    }

    public bool IsPlaying(int emitterIndex)
    {
      int referenceIndex = emitterIndex;
      if( motionMirror )
      {
        // Under motion mirroring the centre emitter never plays.
        if( IsCenter(emitterIndex) )
        {
          return false;
        }
        referenceIndex = GetMirroringReferenceIndex(emitterIndex);
      }

      return emitters[referenceIndex].IsPlaying();
    }

    public int GetEmitterCount()
    {
      return emitters.Length;
    }

    public int GetLaserCount(int emitterIndex)
    {
      int referenceIndex = emitterIndex;
      if( motionMirror )
      {
        // Under motion mirroring the centre emitter reports zero lasers.
        if( IsCenter(emitterIndex) ) 
        {
          return 0;
        }
        referenceIndex = GetMirroringReferenceIndex(emitterIndex);
      }

      var emitter = emitters[referenceIndex];
      return emitter.Lasers.Length;
    }

    public Quaternion GetLaserRotation(int emitterIndex, int laserIndex)
    {
      if( !isPlaying ) 
      {
        return Quaternion.identity;
      }

      int referenceIndex = emitterIndex;
      if( motionMirror )
      {
        if( IsCenter(emitterIndex) )
        {
          // Under motion mirroring the centre emitter points at a fixed 90 degrees about Z.
          return Quaternion.AngleAxis(90.0f, Vector3.forward);
        }
        referenceIndex = GetMirroringReferenceIndex(emitterIndex);
      }

      var emitter = emitters[referenceIndex];
      var laser = emitter.Lasers[laserIndex];
      float degree = laser.GetRandomizedCurrentAngle();
      // Only a borrowed angle is reflected. With 4 emitters, index 3 borrows from 0 and is
      // mirrored, while index 0 uses its own angle unchanged.
      if( referenceIndex != emitterIndex )
      {
        degree = laser.MirrorAngle(degree);
      }
      // The sign flips so that positive angles turn clockwise.
      if( increaseClockwise )
      {
        degree = -degree;
      }
      Quaternion rotation = Quaternion.AngleAxis(degree, Vector3.forward);
      return rotation;
    }

    public Color GetLaserColor(int emitterIndex, int laserIndex)
    {
      if( !isPlaying )
      {
        return EffectUtil.ClearWhite;
      }

      int referenceIndex = emitterIndex;
      // Colour mirroring works independently of motion mirroring. The centre emitter gets
      // ClearWhite.
      if( colorMirror )
      {
        if( IsCenter(emitterIndex) )
        {
          return EffectUtil.ClearWhite;
        }
        referenceIndex = GetMirroringReferenceIndex(emitterIndex);
      }

      var emitter = emitters[referenceIndex];
      var laser = emitter.Lasers[laserIndex];
      return laser.GetCurrentColor();
    }

    private int GetMirroringReferenceIndex(int emitterIndex)
    {
      // Picks the lower of the index and its partner. With 5 emitters, index 3 gives partner 1 and
      // result 1, and index 1 gives partner 3 and result 1.
      int mirrorIndex = GetEmitterCount() - emitterIndex - 1;
      int mirrorReferenceIndex = Mathf.Min(emitterIndex, mirrorIndex);
      return mirrorReferenceIndex;
    }

    private bool IsCenter(int emitterIndex)
    {
      // True only for odd counts. With 5 emitters it is true at index 2; with an even count it is
      // never true.
      return ( 2*emitterIndex+1 == GetEmitterCount() );
    }

    private RandomizedEmitter[] emitters;
    private bool increaseClockwise;
    private bool isPlaying;
    private bool perfectMirror;
    private bool motionMirror;
    private bool colorMirror;
  }
}
