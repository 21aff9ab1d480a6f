// Stand-in for GoKit, the tween library: a small real tween of a Transform's localScale, run on the
// engine's frames by a Go component that the first tween adds to the scene.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum EaseType { Linear, EaseOutElastic }

public class TweenConfig {
  internal Vector3 endScale;
  internal bool relative;
  internal EaseType easeType;

  public TweenConfig scale (Vector3 endValue, bool isRelative) {
    endScale = endValue;
    relative = isRelative;
    return this;
  }

  public TweenConfig setEaseType (EaseType easeType) {
    this.easeType = easeType;
    return this;
  }
}

public class GoTween {
  internal Transform target;
  internal Vector3 from, to;
  internal float duration, elapsed;
  internal EaseType easeType;
}

public class Go : MonoBehaviour {
  static Go instance;
  List<GoTween> tweens = new List<GoTween>();

  /// <summary>
  /// This stub can tween only localScale, the one property its TweenConfig offers; GoKit's Go.to
  /// tweens whichever properties a config lists.
  /// </summary>
  public static GoTween to (Transform target, float duration, TweenConfig config) {
    if (!instance) {
      instance = new GameObject("GoKit").AddComponent<Go>();
    }
    GoTween tween = new GoTween { target = target, from = target.localScale, duration = duration, easeType = config.easeType };
    tween.to = config.relative ? target.localScale + config.endScale : config.endScale;
    instance.tweens.Add(tween);
    return tween;
  }

  void Update () {
    foreach (GoTween t in tweens.ToArray()) {
      t.elapsed = Math.Min(t.elapsed + Time.deltaTime, t.duration);
      double p = t.elapsed / t.duration;
      if (t.easeType == EaseType.EaseOutElastic && p < 1) {
        p = Math.Pow(2, -10 * p) * Math.Sin((p * 10 - 0.75) * 2 * Math.PI / 3) + 1;
      }
      t.target.localScale = t.from + (t.to - t.from) * (float)p;
      if (t.elapsed >= t.duration) {
        tweens.Remove(t);
      }
    }
  }
}
