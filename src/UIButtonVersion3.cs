/*
 * Plays a press animation when the Button is clicked. The target is either the first child or this
 * transform; it moves to its local origin and back while scaling to 1.2 and back.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIButtonVersion3 : MonoBehaviour 
{
    public bool childBase = true;
    protected bool isCanAnimate = true;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    protected void OnClick()
    {
        if (isCanAnimate)
        {
            // Blocks new animations until the move tween completes, one second later, after both
            // yoyo loops.
            isCanAnimate = false;
            Transform currTransform;
            if (childBase)
            {
                currTransform = transform.GetChild(0);
            } else
            {
                currTransform = transform;
            }
            // SetUpdate(true) runs the tweens on unscaled time, so they still play while the game
            // is paused.
            currTransform
                .DOLocalMove(Vector3.zero, 0.5f)
                .SetLoops(2, LoopType.Yoyo)
                .SetUpdate(true)
                .OnComplete(() => { isCanAnimate = true; });
            currTransform
                .DOScale(1.2f, 0.5f)
                .SetLoops(2, LoopType.Yoyo)
                .SetUpdate(true);
        }
    }

    private void tv()
    {
        isCanAnimate = true;
    }
}
