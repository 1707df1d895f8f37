/*
 * Each tile adds itself to a static list in Awake, and ClearAll empties that list. The static
 * calls must run in order: ReadyTween, then StartTween, then GetReady polled until it returns
 * true. Each tween flag is set in ReadyTween and cleared by its tween's completion callback.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace WELROZO
{
    /// <summary>
    /// Base of every tile of a level. Live tiles register themselves so a session can play their
    /// entry tween: ReadyTween moves them to their entry start, StartTween brings them back to
    /// their place, GetReady is true once every entry tween has ended.
    /// </summary>
    public class LevelTiles : MonoBehaviour
    {
        public enum MoveTween
        {
            None,
            FromBottom,
            FromTop
        }

        private static readonly List<LevelTiles> tiles = new List<LevelTiles>();
        private const float TweenHeight = 20f;

        [HideInInspector]
        public Transform mTrans;
        [HideInInspector]
        public GameObject mGo;

        public bool isStartPos;
        public MoveTween initalTileMoveTween = MoveTween.FromBottom;

        private bool isTweening;
        private float restY;

        protected virtual void Awake()
        {
            mTrans = transform;
            mGo = gameObject;
            tiles.Add(this);
        }

        protected virtual void Start()
        {
        }

        public virtual void Initialize()
        {
        }

        public virtual void InspectorUpdate()
        {
        }

        public static void ClearAll()
        {
            tiles.Clear();
        }

        public static void ReadyTween()
        {
            tiles.RemoveAll(x => !x);
            foreach (LevelTiles t in tiles)
            {
                // Tiles with no tween, or inactive ones, get no flag, so GetReady never waits on
                // them.
                if (t.initalTileMoveTween == MoveTween.None || !t.mGo.activeInHierarchy)
                    continue;
                Vector3 p = t.mTrans.localPosition;
                t.restY = p.y;
                // A tile resting at local y 0 starts at -20 with FromBottom, or at +20 with
                // FromTop.
                p.y += t.initalTileMoveTween == MoveTween.FromTop ? TweenHeight : -TweenHeight;
                t.mTrans.localPosition = p;
                t.isTweening = true;
            }
        }

        public static void StartTween()
        {
            foreach (LevelTiles t in tiles)
            {
                // Destroyed tiles are skipped because this loop does not prune the list.
                if (!t || !t.isTweening)
                    continue;
                LevelTiles tile = t;
                // Each tile takes a random 0.5–1.2 s, so tiles land at different times, and its
                // callback clears only its own flag.
                t.mTrans.DOLocalMoveY(t.restY, Random.Range(0.5f, 1.2f))
                    .SetEase(Ease.InOutQuart)
                    .OnComplete(() => tile.isTweening = false);
            }
        }

        public static bool GetReady()
        {
            foreach (LevelTiles t in tiles)
            {
                // Destroyed tiles are ignored, so one destroyed mid-tween cannot hold GetReady
                // false forever.
                if (t && t.isTweening)
                    return false;
            }
            return true;
        }
    }
}
