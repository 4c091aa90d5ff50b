// Stands in for DOTween Pro's DOTweenAnimation component: one tween set up in fields (the host sets them
// as the Inspector would), made when the component wakes, played at once or later by id.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType { Move, LocalMove, Scale, Fade, Color }

        public AnimationType animationType;
        public string id = "";
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool autoPlay = true;
        public bool autoKill = true;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Color endValueColor = Color.white;

        private bool created;

        private void Awake()
        {
            if (!created) CreateTween();
        }

        // Plays the tweens of this object's DOTweenAnimations that carry the id.
        public void DOPlayById(string id)
        {
            foreach (var a in GetComponents<DOTweenAnimation>())
            {
                if (!a.created) a.CreateTween();
            }
            DOTween.Each(t => ReferenceEquals(t.target, gameObject) && Equals(t.id, id), t => t.playing = true);
        }

        private void CreateTween()
        {
            created = true;
            Tween tween;
            switch (animationType)
            {
                case AnimationType.Move: tween = transform.DOMove(endValueV3, duration); break;
                case AnimationType.LocalMove: tween = transform.DOLocalMove(endValueV3, duration); break;
                case AnimationType.Scale: tween = transform.DOScale(endValueV3, duration); break;
                case AnimationType.Fade: tween = GetComponent<Graphic>().DOFade(endValueFloat, duration); break;
                default: tween = GetComponent<Graphic>().DOColor(endValueColor, duration); break;
            }
            tween.SetEase(easeType).SetDelay(delay).SetLoops(loops, loopType);
            tween.target = gameObject;
            tween.id = id;
            tween.autoKill = autoKill;
            tween.playing = autoPlay;
        }
    }
}
