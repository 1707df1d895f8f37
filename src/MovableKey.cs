/*
 * A pushable key that records whether it landed on a tile carrying a key holder, and reflects that
 * in its mark material and minimap icon colour. A static list of every started key and a static
 * last-moved key are shared by all instances. They drive two features: a hint that flies free keys
 * onto empty holders, and a one-step undo that returns the last pushed key to its previous ground.
 * Assigning the last-moved key toggles the session's undo button, and any change of the session
 * move count clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WELROZO;
using System.Linq;
using DG.Tweening;
    public class MovableKey : MovableObjectBase
    {
        [HideInInspector]
        public static List<MovableKey> lMovableKey = new List<MovableKey>();
        public bool isOnKeyHolder;
    
        [SerializeField] MeshRenderer markRender;
        Transform markRenderTrans;
        [SerializeField] MyMinimapItem mapItem;
        Color mapActiveColor = new Color(0.76048f, 0.88984f, 0.3136f);
        static MovableKey _lastMoveKey = null;
        
        public static MovableKey lastMoveKey
        {
            get => _lastMoveKey;
            // Every assignment, null included, updates the undo button, so the button is
            // interactable exactly while a key is stored.
            set
            {
                _lastMoveKey = value;
                if (_lastMoveKey!=null)
                {
                    SessionManager.main.SetInteractableBackStepMovableKeyBtn(true);
                }
                else
                {
                    SessionManager.main.SetInteractableBackStepMovableKeyBtn(false);
                }
            }
        } 
    
    
        /// <summary>
        /// The mark renderer falls back to a child named "SI_WineGlassIcon"; one must exist either
        /// way, since markRender.transform is read at the end. A minimap item is added if missing
        /// and starts gray.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            if (markRender == null)
            {
                var t = transform.Find("SI_WineGlassIcon");
                if (t)
                {
                    markRender = t.GetComponent<MeshRenderer>();
                }
            }
    
            if (!mapItem)
            {
                mapItem = GetComponent<MyMinimapItem>();
                if (!mapItem)
                {
                    mapItem = gameObject.AddComponent<MyMinimapItem>();
                }
            }
    
            mapItem.mIconType = MinimapIconType.MovableKey;
            mapItem.minfo.Color = Color.gray;
            
            List<Renderer> renderers = new List<Renderer>();
            var layer = LayerMask.NameToLayer("ExceptMapCam");
            // Every renderer under this key is moved to the layer named "ExceptMapCam".
            MyUtils.FindComponentInChildAllRecursively( mTrans ,ref renderers );
            for (int i = 0; i < renderers.Count; i++)
            {
                renderers[i].gameObject.layer = layer;
            }
    
            markRenderTrans = markRender.transform;
        }
        protected override void Start()
        {
            base.Start();
            lMovableKey.Add(this);
            // Any change of the move count clears the undo target, so undo is only offered until
            // the move count next changes.
            SessionManager.main.OnChangeMoveCount += OnPlayerMove;
        }
        void OnPlayerMove(float m)
        {
            lastMoveKey = null;
        }
        private void OnDestroy()
        {
            SessionManager.main.OnChangeMoveCount -= OnPlayerMove;
            lMovableKey.Remove(this);
            // The Unity bool test also treats an already destroyed stored key as absent.
            if (lastMoveKey && lastMoveKey == this)
            {
                lastMoveKey = null;
            }
        }
    
        void SetEmptyParent()
        {
            // Assumes the key is parented to a ground tile; freeing its occupancy lets that tile
            // be targeted again.
            GroundCollider gc = mTrans.parent.GetComponent<GroundCollider>();
            if (gc)
            {
                gc.SetOccupied(null);
            }
        }
        
        public static void UseKeyHint(Action onFinish)
        {
            // If fewer free keys exist than empty holders, nothing moves and onFinish never runs.
            if (MyKeyHolder.GetDeActiveKeyHolder <=0)
                return;
            
            var freeKeys = lMovableKey.Where(x => x.isOnKeyHolder == false).ToList();
            var emptyHolders = MyKeyHolder.lMyKeyHolder.Where(x => x.isActivate == false && x.gc.occupied == false).ToList();
            if (freeKeys.Count < emptyHolders.Count)
                return;
    
            // Keys and holders are paired by list order, and onFinish runs once per moved key, so
            // it runs emptyHolders.Count times.
            for (int i = 0; i < emptyHolders.Count; i++)
            {
                freeKeys[i].UseKeyHint(onFinish, emptyHolders[i].gc);
            }
        }
    
        public void UseKeyHint(Action onFinish, GroundCollider gc)
        {
            StartCoroutine(IUseKeyHint(onFinish, gc));
        }
    
        IEnumerator IUseKeyHint(Action onFinish, GroundCollider gc)
        {
            // The collider stays off for the whole flight so the key cannot be hit mid-air. The
            // key rises 3 units locally over 2 seconds, then moves to the target tile's position
            // raised by its groundHeight.
            boxCollider.enabled = false;
            SetEmptyParent();
            mTrans.DOLocalMoveY(3f, 2f);
            yield return new WaitForSeconds(2f);
            yield return StartCoroutine(SmoothMovement(mTrans.position, gc.mTrans.position+(Vector3.up*gc.groundHeight),
                true));
            yield return new WaitForSeconds(0.2f);
            // onFinish runs 0.2 seconds after arrival, once the collider is back on.
            boxCollider.enabled = true;
            onFinish();
        }
        /// <summary>
        /// Landing on a Ground-tagged tile whose level tile has a MyKeyHolder marks the key placed.
        /// Any other Ground-tagged tile with a level tile marks it free.
        /// </summary>
        protected override void OnGround(Transform ground)
        {
            if (ground.CompareTag("Ground"))
            {
                GroundCollider gc = ground.GetComponent<GroundCollider>();
                if (gc && gc.levelTile)
                {
                    MyKeyHolder keyHolder = gc.levelTile.GetComponent<MyKeyHolder>();
                    if (keyHolder)
                    {
                        AudioAssistant.Shot("Keymatch");
                        isOnKeyHolder = true;
                        
                        
                        markRender.material = MyGameAssistant.main.movableKeyMatOn;
                        //미니맵 아이콘 Color변경
                        if (mapItem.mItem)
                        {
                            mapItem.mItem.SetIconColor(mapActiveColor);
                        }
                        
                        MySpawnPool.main.GetMyItem(MyPoolItem.KeyMatchEffect, markRenderTrans.position);
                    }
                    else
                    {
                        isOnKeyHolder = false;
                        markRender.material = MyGameAssistant.main.movableKeyMatOff;
                        //미니맵 아이콘 Color변경
                        if (mapItem.mItem)
                        {
                            mapItem.mItem.SetIconColor(UnityEngine.Color.gray);
                        }
                    }
                }
                // A pushed key's landing on a Ground-tagged object makes it the undo target; the
                // landing at load (no previous tile yet) and the undo's own landing do not.
                if (previousGround && !isUndoMove)
                    lastMoveKey = this;
            }
            // Reset on every landing, whatever the tag, so the flag only covers the single move
            // started by MovePreviousGround.
            isUndoMove = false;
        }
    
        bool isUndoMove;
        public void MovePreviousGround()
        {
            // Set before moving so the coming landing in OnGround does not register this key as
            // the undo target again.
            isUndoMove = true;
            StartCoroutine(SmoothMovement(mTrans.position, previousGround.mTrans.position+(Vector3.up*previousGround.groundHeight), true));
        }
    
        /// <summary>
        /// Returns false when there is no stored key, no previous ground, or that ground is
        /// occupied. Otherwise it starts the return move and clears the target, which also disables
        /// the undo button, so a second call returns false.
        /// </summary>
        public static bool SetPreviousGround()
        {
            if (lastMoveKey == null || !lastMoveKey.previousGround || lastMoveKey.previousGround.occupied)
            {
                return false;
            }
            else
            {
                lastMoveKey.MovePreviousGround();
                lastMoveKey = null;
                return true;
            }
        }
    }
