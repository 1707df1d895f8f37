// Stand-in for TextFx's TextFxUGUI: a UI Text (SetText sets it) whose AnimationManager plays its text animation. Nothing
// is animated; PlayAnimation runs the finish callback once the delay and `animationDuration` (scene
// data, seconds) have passed, through a coroutine on this component.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TextFx
{
    public class TextFxUGUI : Text
    {
        public float animationDuration = 1f;
        [NonSerialized] private TextFxAnimationManager mAnimationManager;

        public void SetText(string newText) { text = newText; }
        public GameObject GameObject { get { return gameObject; } }
        public TextFxAnimationManager AnimationManager { get { return mAnimationManager ?? (mAnimationManager = new TextFxAnimationManager(this)); } }
    }

    public class TextFxAnimationManager
    {
        readonly TextFxUGUI owner;
        Coroutine running;

        public TextFxAnimationManager(TextFxUGUI owner) { this.owner = owner; }

        public void PlayAnimation(Action onFinish = null) { PlayAnimation(0f, 0, onFinish); }

        public void PlayAnimation(float delay, int animationIndex = 0, Action onFinish = null)
        {
            if (running != null) owner.StopCoroutine(running);
            running = owner.StartCoroutine(Run(delay + owner.animationDuration, onFinish));
        }

        IEnumerator Run(float seconds, Action onFinish)
        {
            yield return new WaitForSeconds(seconds);
            running = null;
            if (onFinish != null) onFinish();
        }
    }
}
