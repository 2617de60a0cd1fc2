// Stand-in for DOTween's visual animation components (DOTweenAnimation, DOTweenPath and their base): the
// tween is made from the inspector fields on Awake and driven by the DO* calls.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core {
  public abstract class ABSAnimationComponent : MonoBehaviour {
    public float delay;
    public float duration = 1;
    public Ease easeType = Ease.OutQuad;
    public int loops = 1;
    public LoopType loopType;
    public bool autoPlay = true;
    public Tween tween;
  }
}

namespace DG.Tweening {
  public enum DOTweenAnimationType { None, Move, LocalMove, Rotate, Scale }

  public class DOTweenAnimation : ABSAnimationComponent {
    public DOTweenAnimationType animationType;
    public Vector3 endValueV3;

    void Awake() {
      switch (animationType) {
        case DOTweenAnimationType.Move:
          // This tween gets no target, so DOKill on the transform does not stop it, unlike
          // DOTween's DOMove, whose tween targets the transform.
          tween = new TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions>(() => transform.position,
            v => transform.position = v, duration, (s, o, t) => Vector3.LerpUnclamped(s, endValueV3, t));
          break;
        case DOTweenAnimationType.LocalMove:
          tween = transform.DOLocalMove(endValueV3, duration);
          break;
        case DOTweenAnimationType.Rotate:
          tween = transform.DORotate(endValueV3, duration);
          break;
        case DOTweenAnimationType.Scale:
          tween = transform.DOScale(endValueV3, duration);
          break;
        default: return;
      }
      // A finished tween is always kept so the DO* calls can replay it; DOTween's component
      // instead follows its own autoKill setting, true by default.
      tween.autoKill = false;
      tween.SetEase(easeType).SetLoops(loops, loopType).SetDelay(delay);
      if (!autoPlay) tween.Pause();
    }

    public void DOPlay() => tween?.Play();
    public void DOPlayBackwards() => tween?.playBackwards();
    public void DOPause() => tween?.Pause();
    public void DORewind() => tween?.rewind();

    // fromHere: the tween starts again from the values the target has now.
    public void DORestart(bool fromHere = false) {
      if (tween == null) return;
      if (fromHere) tween.started = false;
      else tween.rewind();
      tween.position = 0;
      tween.delayLeft = tween.delay;
      tween.Play();
    }

    public void DOGoto(float time, bool andPlay = false) {
      if (tween == null) return;
      tween.goTo(time);
      tween.playing = andPlay;
    }
  }

  public class DOTweenPath : ABSAnimationComponent {
    public List<Vector3> wps = new List<Vector3>();
  }
}
