/*
 * Counts fixed-update ticks once OnStartGame has been called, and converts between seconds and
 * tick counts using Constants.FixedDeltaTime.
 */
using UnityEngine;
using Utils;

namespace Match3
{
  public class FrameManager
  {
    public int FrameCount { get; private set; }

    private bool _gameIsOn;

    public FrameManager()
    {
      _gameIsOn = false;
    }

    public void OnStartGame()
    {
      _gameIsOn = true;
    }

    public void FixedUpdate()
    {
      if (_gameIsOn)
      {
        FrameCount++;
      }
    }

    /// <summary>
    /// Rounds up, so a duration that is not a whole number of ticks still lasts at least that long.
    /// For example, a 0.05 s duration with a 0.02 s step gives 2.5, which becomes 3 frames.
    /// </summary>
    public static int TimeToFrames(float duration)
    {
      return Mathf.CeilToInt(duration / Constants.FixedDeltaTime);
    }

    public static float FramesToTime(int frames)
    {
      return frames * Constants.FixedDeltaTime;
    }
  }
}
