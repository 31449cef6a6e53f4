using UnityEngine;
using System.Collections.Generic;

namespace AnimationOrTween
{
    public enum Trigger
    {
        OnClick,
        OnHover,
        OnPress,
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse,
        Start,
    }
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
    }

    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
}

public class UIAnimationController : MonoBehaviour 
{
    public AnimationCurve pageTransitionCurve;
    private Collider anchorCollider;
    private GameObject targetCenter;
    private int finishedTweens;
    private int tweenObjectsLimit;

    private List<TweenTransform> turnOffObjects;

    /// <summary>
    /// Setting master anchor collider for defining end of all animations
    /// </summary>
	void Start ()
    {
        // Requires scene objects named Anchor (with a collider) and TargetCenter.
        GameObject master = GameObject.Find("Anchor");
        targetCenter = GameObject.Find("TargetCenter");
        anchorCollider = master.collider;
        turnOffObjects = new List<TweenTransform>();
    }
	void Update ()
    {
	
	}

    /// <summary>
    /// Target - page game object to switch on
    /// from - tween from data
    /// to - tween to data
    /// </summary>
    public void SwitchMenu(GameObject target, Transform from, Transform to, float delay)
    {
        if (target == null)
            return;

        //turn on collider to avoid touching anything during animation 
        anchorCollider.enabled = true;
        target.SetActive(true);
        // Old launchers are removed only when no transition is in progress, so running tweens are
        // not cut short.
        if (tweenObjectsLimit == 0) //done turning off all tweens on this anchor
        {
            RemoveTweenLaunchers();
        }

        //create tween controller to animate menus
        UIButtonTween tw = gameObject.AddComponent<UIButtonTween>();
        tw.playDirection = AnimationOrTween.Direction.Forward;
        tw.tweenTarget = target;
        tw.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
        tw.includeChildren = true;
        tw.eventReceiver = this.gameObject;
        // Each launcher and each transform tween reports finishing through this callback.
        tw.callWhenFinished = "MarkTweenAsFinished";
        tw.inheritEventReceiver = false;
        tw.delay = delay;
        tw.enabled = true;

        TweenTransform ttrans = target.GetComponent<TweenTransform>();
        if (ttrans == null)
        {
            ttrans = target.AddComponent<TweenTransform>();
            ttrans.animationCurve = pageTransitionCurve;
            ttrans.from = from;
            ttrans.to = to;
            ttrans.eventReceiver = this.gameObject;
            ttrans.callWhenFinished = "MarkTweenAsFinished";
            // Outside the menu scene the tween ignores time scale, so it also plays when time is
            // paused.
            ttrans.ignoreTimeScale = !Application.loadedLevelName.Contains("Menu");
        }
        ttrans.enabled = true;
        // An existing tween gets its endpoints updated only when new non-null ones are passed.
        if (from != null && from != ttrans.from)
            ttrans.from = from;
        if (to != ttrans.to && to != null)
            ttrans.to = to;

        turnOffObjects.Add(ttrans);
        // Counts transform tweens expected to finish before input is released.
        tweenObjectsLimit++;
    }

    /// <summary>
    /// find Tween transition component between go and target object
    /// </summary>
    public UIButtonTween GetTweenLauncher(GameObject go, GameObject target)
    {
        UIButtonTween[] tweens = go.GetComponents<UIButtonTween>();
        foreach (UIButtonTween tween in tweens)
        { 
            if(tween.tweenTarget == target)
            {
                return tween;
            }            
        }
        return null;
    }

    //remove transition elements from animation controller
    public void RemoveTweenLaunchers()
    {
        Component[] tweens = GetComponents<UIButtonTween>();
        foreach (Component tw in tweens)
        {
            Destroy(tw);
        }
    }
    /// <summary>
    /// Callback after each slider animation ended
    /// </summary>
    public void MarkTweenAsFinished()
    {
        finishedTweens++;
        // Once the finished count equals the started count, input is released and helpers are
        // cleared.
        if(finishedTweens == tweenObjectsLimit)
        { // Everything ended and all tween objects called finish animation event
            finishedTweens = tweenObjectsLimit = 0;
            anchorCollider.enabled = false; //hide animation anchor
            DestroyTweeners();
        }
    }

    //handle launchers to switch between pages to see which ones are not moving between middle and removed position
    //for optimisations - not using renderers for offscreen objects
    void DestroyTweeners()
    {
        Component[] tweens = GetComponents<UIButtonTween>();
        foreach (UIButtonTween tw in tweens)
        {
            // Pages farther than one unit from the centre have moved off-screen and are
            // deactivated.
            bool fromSecondHalf = Vector3.Distance(tw.tweenTarget.transform.position, targetCenter.transform.position) > 1;
            //Near center objects are not used in animation or not moving
            if (fromSecondHalf)
            {
                //dont use GOs from opposite side animations - yet keep them for fast access 
                tw.tweenTarget.SetActive(false);
            }
        }

        // Transform tweens are destroyed so the next transition can add fresh ones with new
        // endpoints.
        foreach(TweenTransform tw in turnOffObjects)
        {
            Destroy(tw);
        }
        turnOffObjects.Clear();
    }
}
