/*
 * Flies reward pieces (sprites, UI images or pooled copies of a GameObject) from a start point to
 * a target and plays an end effect on the target. A persistent singleton owns two pools: a fixed
 * array of inactive objects that carry both a SpriteRenderer and an Image, and per-source lists of
 * instantiated copies keyed by the source's instance ID. Start must run before any pooled request,
 * because it builds the array and preloads the copies. Each reward method chains three strategy
 * objects, a start animation, then a move animation whose completion deactivates the piece, then
 * an end animation on the target that receives the caller's callback. A deactivated array slot is
 * free for reuse, and the classes after the manager are the strategies plus a small result holder.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using DG.Tweening;
using Simple_Utility_Template;

/// <summary>
/// Singleton holding both pools; Awake marks it DontDestroyOnLoad, so the pools and their
/// bookkeeping survive scene loads.
/// </summary>
public class BundleRewardMovement : Singleton_Template<BundleRewardMovement>
{
    /// <summary>
    /// Read only while objects are created, so changing it later does not affect objects already
    /// pooled.
    /// </summary>
    [SerializeField]
    public bool hidePoolInHierarchy;

    // ================================= Pool ===============================
    private GameObject[] m_imageSpritePool;
    /// <summary>
    /// Size of the image/sprite array. With zero, the getters' scan loops never run and every
    /// request returns null.
    /// </summary>
    [SerializeField]
    private int numberOfImagePool = 100;
    /// <summary>
    /// Parallel to objectsToPreloadTimes: Start reads the count at the same index, so that array
    /// needs at least as many entries as this one.
    /// </summary>
    public GameObject[] objectsToPreload = new GameObject[0];
    public int[] objectsToPreloadTimes = new int[0];
    /// <summary>
    /// Keyed by the source object's GetInstanceID; each list holds the inactive copies in creation
    /// order.
    /// </summary>
    private Dictionary<int, List<GameObject>> instantiatedObjects = new Dictionary<int, List<GameObject>>();
    /// <summary>
    /// Per source, the index in its list that GetNextObject hands out next.
    /// </summary>
    private Dictionary<int, int> poolCursors = new Dictionary<int, int>();

    // Current Pool
    private int currentImageSpritePoolCursor = 0;
    /// <summary>
    /// False while Start is filling the pools; AllObjectsLoaded exposes it.
    /// </summary>
    private bool allObjectsLoaded;

    // Create list of object to load
    private void addObjectToPool(GameObject sourceObject, int number)
    {
        //Use the prefab instance id as an identifier
        int sourceID = sourceObject.GetInstanceID();
        //If the current object i sreally the prefab then register the pool
        if (!instantiatedObjects.ContainsKey(sourceID))
        {
            // The list and its cursor are registered together; preloading the same source again
            // appends more copies and keeps the current cursor.
            instantiatedObjects.Add(sourceID, new List<GameObject>());
            poolCursors.Add(sourceID, 0);
        }
        GameObject obj;
        //Initialize and add the rwguested particle objects
        for (int i = 0; i < number; i++)
        {
            // Each copy starts inactive and stays so until GetNextObject activates it.
            obj = Instantiate(sourceObject);
            obj.SetActive(false);
            instantiatedObjects[sourceID].Add(obj);
            if (hidePoolInHierarchy)
                obj.hideFlags = HideFlags.HideInHierarchy;
        }
    }
    // Remove pool in game
    private void removeObjectsFromPool(GameObject sourceObject)
    {
        // Same key as addObjectToPool, so the exact source object used to preload must be passed
        // in.
        int sourceID = sourceObject.GetInstanceID();
        //If there is no object in the pool, do nothing with this reference
        if (!instantiatedObjects.ContainsKey(sourceID))
        {
            Debug.LogWarning("[CFX_SpawnSystem.removeObjectsFromPool()] There aren't any preloaded object for: " + sourceObject.name + " (ID:" + sourceID + ")");
            return;
        }
        //Destroy all the items added to the scene
        for (int i = instantiatedObjects[sourceID].Count - 1; i >= 0; i--)
        {
            // Walking from the end keeps RemoveAt from shifting entries not yet visited.
            GameObject obj = instantiatedObjects[sourceID][i];
            instantiatedObjects[sourceID].RemoveAt(i);
            Destroy(obj);
        }
        //Remove both the pool and the pointer
        instantiatedObjects.Remove(sourceID);
        // With the cursor gone, a later GetNextObject for this source logs an error and returns
        // null.
        poolCursors.Remove(sourceID);
    }

    /// <summary>
    /// Every slot carries both renderer kinds; the two getters enable one and disable the other, so
    /// any slot can serve a UI piece or a world piece.
    /// </summary>
    private void AddImageAndSpriteToPool()
    {
        m_imageSpritePool = new GameObject[numberOfImagePool];

        GameObject obj;
        for (int i = 0; i < numberOfImagePool; i++)
        {
            obj = new GameObject("ImageSpriteObject");

            var spriteRenderer = obj.AddComponent<SpriteRenderer>();
            spriteRenderer.sortingLayerName = "UI";
            spriteRenderer.sortingOrder = 100;
            // Image requires a RectTransform, so adding it turns the object's Transform into one;
            // ResetObject relies on that.
            var image = obj.AddComponent<Image>();

            obj.SetActive(false); // you don't need any components or renderers to be active
            m_imageSpritePool[i] = obj;

            if (hidePoolInHierarchy)
            {
                obj.hideFlags = HideFlags.HideInHierarchy;

            }

            // Works because the object has no parent here; UI pieces are later reparented under
            // the manager to keep this protection.
            DontDestroyOnLoad(obj);
        }
    }

    private Image GetReadyImageObject(bool setToVisible = true)
    {
        int poolSize = m_imageSpritePool.Length;
        int cursorStart = currentImageSpritePoolCursor;
        // The scan starts at the cursor and wraps round to the slots before it, so null comes back
        // only when every slot is busy. Callers then skip that reward item.
        for (int n = 0; n < poolSize; n++)
        {
            // Example: with 100 slots, cursor 98 and slots 98 and 99 active, n=2 gives i=0 and the
            // cursor becomes 1.
            int i = (cursorStart + n) % poolSize;
            if (!m_imageSpritePool[i].gameObject.activeSelf)
            {
                var spriteRenderer = m_imageSpritePool[i].GetComponent<SpriteRenderer>();
                spriteRenderer.enabled = false;
                Image image = m_imageSpritePool[i].GetComponent<Image>();
                image.enabled = true;
                // Unparents the slot and clears scale, rotation and alpha left over from its
                // previous animation.
                ResetObject(image.gameObject);
                // A slot returned with setToVisible false stays inactive, so the next scan still
                // counts it as free.
                image.gameObject.SetActive(setToVisible);
                currentImageSpritePoolCursor = i + 1;
                if (currentImageSpritePoolCursor == poolSize)
                    currentImageSpritePoolCursor = 0;
                return image;
            }
        }

        return null;
    }

    /// <summary>
    /// Same scan as GetReadyImageObject with the renderer roles swapped; both share one cursor over
    /// the same array.
    /// </summary>
    private SpriteRenderer GetReadySpriteObject(bool setToVisible = true)
    {
        int poolSize = m_imageSpritePool.Length;
        int cursorStart = currentImageSpritePoolCursor;
        for (int n = 0; n < poolSize; n++)
        {
            int i = (cursorStart + n) % poolSize;
            if (!m_imageSpritePool[i].gameObject.activeSelf)
            {
                var image = m_imageSpritePool[i].GetComponent<Image>();
                image.enabled = false;
                SpriteRenderer spriteRenderer = m_imageSpritePool[i].GetComponent<SpriteRenderer>();
                spriteRenderer.enabled = true;
                ResetObject(spriteRenderer.gameObject);
                spriteRenderer.gameObject.SetActive(setToVisible);
                currentImageSpritePoolCursor = i + 1;
                if (currentImageSpritePoolCursor == poolSize)
                    currentImageSpritePoolCursor = 0;
                return spriteRenderer;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the next object on the list, activating it and incrementing the cursor
    /// </summary>
    /// <param name="sourceObj">A reference to the GameObject instance (not a prefab) to get</param>
    /// <param name="activateObject">Do you want to activate the object when you get it? Default is true</param>
    /// <returns>The instance of the requested GameObject, with the same position and rotation as the source</returns>
    public static GameObject GetNextObject(GameObject sourceObj, bool activateObject = true)
    {
        // Unlike the array getters, this hands out copies round-robin without checking whether
        // they are still active, so after Count requests the first copy is reused.
        int sourceID = sourceObj.GetInstanceID();

        //If the ID isn't registered, then it wasn't preloaded
        if (!Instance.poolCursors.ContainsKey(sourceID))
        {
            Debug.LogError("[BundleRewardMovement.GetNextPoolObject()] Object hasn't been preloaded: " + sourceObj.name + " (ID:" + sourceID + ")");
            return null;
        }
        //Get the current cursor and increment the cursor for the next use
        int cursor = Instance.poolCursors[sourceID];
        // Example: three copies and cursor 2 return index 2 and wrap the cursor to 0. With zero
        // copies the cursor resets to 0 and the index lookup throws.
        Instance.poolCursors[sourceID]++;
        //Go back to 0 if we reached the end of the list
        if (Instance.poolCursors[sourceID] >= Instance.instantiatedObjects[sourceID].Count)
            Instance.poolCursors[sourceID] = 0;
        //Obtains the pointed object
        GameObject obj = Instance.instantiatedObjects[sourceID][cursor];
        //Return it active if requested
        if (activateObject)
            obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Preloads a gameObject, to be used by the GetNextObject function. Particle systems work better with this
    /// </summary>
    /// <param name="sourceObj">A reference to the GameObject instance (not a prefab) to get</param>
    /// <param name="poolSize">How big should the pool be? When in doubt use the default value (1), then test and optimize from there</param>
    public static void PreloadObject(GameObject sourceObj, int poolSize = 1)
    {
        Instance.addObjectToPool(sourceObj, poolSize);
    }

    /// <summary>
    /// Unloads an object from the pool, destroying the preloaded instances
    /// </summary>
    /// <param name="sourceObj">A reference to the (instace) GameObject to destroy</param>
    public static void UnloadObjects(GameObject sourceObj)
    {
        Instance.removeObjectsFromPool(sourceObj);
    }

    /// <summary>
    /// False from the start of Start until both pools are built.
    /// </summary>
    public static bool AllObjectsLoaded
    {
        get { return Instance.allObjectsLoaded; }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

    }

    // Use this for initialization
    void Start()
    {
        // m_imageSpritePool is null until the next line runs, so the array getters throw if called
        // before Start.
        allObjectsLoaded = false;
        AddImageAndSpriteToPool();

        for (int i = 0; i < objectsToPreload.Length; i++)
        {
            // The count comes from the parallel array at the same index.
            PreloadObject(objectsToPreload[i], objectsToPreloadTimes[i]);
        }

        allObjectsLoaded = true;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Puts a piece back to a neutral state: no parent, unit scale, zero rotation, full alpha.
    /// Position is left alone because every start animation sets it.
    /// </summary>
    private void ResetObject(GameObject obj)
    {
        obj.transform.SetParent(null);
        obj.transform.localScale = Vector3.one;
        // A zero-length LeanTween alpha tween sets opacity at once on the object's renderer.
        LeanTween.alpha(obj, 1f, 0f);
        RectTransform rec = obj.GetComponent<RectTransform>();
        if (rec != null)
            LeanTween.alpha(rec, 1f, 0f);

        obj.transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// UI variant: pieces come from the image pool, are parented to the given canvas and sized 50
    /// by 50, then chain start, move and end animations. The end animation is skipped when endAnim
    /// is null, and cb runs once for each piece that finishes.
    /// </summary>
    public void DoUIAnimRewardMovement(Sprite sprite, Vector2 startAnchorPosition, Canvas canvasAnim, int amoutReward, RectTransform target, float startDuration, float moveDuration, float endDuration, IAnimTween startAnim, IAnimMovingTween moveAnim, IAnimEndMovingTween endAnim, Action callBack)
    {
        Action cb = callBack;
        for (int i = 0; i < amoutReward; i++)
        {
            Image imageInPool = GetReadyImageObject();
            if (imageInPool != null)
            {
                imageInPool.sprite = sprite;

                // worldPositionStays is true, keeping the unparented world position; the start
                // animation then sets the anchored position.
                imageInPool.transform.SetParent(canvasAnim.transform, true);
                imageInPool.rectTransform.sizeDelta = new Vector2(50, 50);

                // imageInPool is declared inside the loop, so each closure keeps its own piece.
                startAnim.DoUIAnim(startAnchorPosition, imageInPool.GetComponent<RectTransform>(), startDuration, () =>
                {
                    moveAnim.DoUIMoveAnim(imageInPool.GetComponent<RectTransform>(), target, moveDuration, () =>
                    {
                        imageInPool.gameObject.SetActive(false);
                        // Back under this kept object, so a later scene change does not destroy it
                        // with the canvas.
                        imageInPool.transform.SetParent(transform, false);
                        if (endAnim != null)
                        {
                            // Passing true asks the end animation to call cb at once instead of
                            // waiting for its tween.
                            endAnim.DoAnim(target, endDuration, true, cb);
                        }
                    });
                });
            }


        }
    }

    /// <summary>
    /// Pooled-GameObject variant: the source must have been preloaded, otherwise GetNextObject logs
    /// an error and that piece is skipped. endAnim is called without a null check here.
    /// </summary>
    public void DoAnimRewardMovement(GameObject gameObject, Vector3 startAnimPosition, int amoutReward, GameObject target, float startDuration, float moveDuration, float endDuration, IAnimTween startAnim, IAnimMovingTween moveAnim, IAnimEndMovingTween endAnim, Action callBack)
    {
        Action cb = callBack;
        for (int i = 0; i < amoutReward; i++)
        {
            GameObject gameObjectInPool = GetNextObject(gameObject);
            if (gameObjectInPool != null)
            {
                // GetNextObject does not reset its copies, so it is done here before animating.
                ResetObject(gameObjectInPool);
                startAnim.DoAnim(startAnimPosition, gameObjectInPool, startDuration, () =>
                {
                    moveAnim.DoMoveAnim(gameObjectInPool, target.transform, moveDuration, () =>
                    {
                        gameObjectInPool.SetActive(false);
                        endAnim.DoAnim(target.transform, endDuration, true, cb);
                    });
                });
            }
        }
    }

    /// <summary>
    /// Animates the caller's own objects instead of pooled ones, one per array entry, and
    /// deactivates each on arrival; null entries are skipped.
    /// </summary>
    public void DoAnimRewardMovement(GameObject[] gameObjects, Vector3 startAnimPosition, GameObject target, float startDuration, float moveDuration, float endDuration, IAnimTween startAnim, IAnimMovingTween moveAnim, IAnimEndMovingTween endAnim, Action callBack)
    {
        Action cb = callBack;
        for (int i = 0; i < gameObjects.Length; i++)
        {
            GameObject gameObjectInPool = gameObjects[i];
            if (gameObjectInPool != null)
            {
                ResetObject(gameObjectInPool);
                startAnim.DoAnim(startAnimPosition, gameObjectInPool, startDuration, () =>
                {
                    moveAnim.DoMoveAnim(gameObjectInPool, target.transform, moveDuration, () =>
                    {
                        gameObjectInPool.SetActive(false);
                        endAnim.DoAnim(target.transform, endDuration, true, cb);
                    });
                });
            }
        }
    }

    // World animation reward
    public void DoAnimRewardMovement(Sprite sprite, Vector3 startAnimPosition, int amoutReward, GameObject target, float startDuration, float moveDuration, float endDuration, IAnimTween startAnim, IAnimMovingTween moveAnim, IAnimEndMovingTween endAnim, Action callBack)
    {
        Action cb = callBack;
        for (int i = 0; i < amoutReward; i++)
        {
            // World-space variant: the piece stays unparented, and cb runs once per piece through
            // the end animation.
            SpriteRenderer spriteInPool = GetReadySpriteObject();
            if (spriteInPool != null)
            {
                spriteInPool.sprite = sprite;

                startAnim.DoAnim(startAnimPosition, spriteInPool.gameObject, startDuration, () =>
                {
                    moveAnim.DoMoveAnim(spriteInPool.gameObject, target.transform, moveDuration, () =>
                    {
                        spriteInPool.gameObject.SetActive(false);
                        endAnim.DoAnim(target.transform, endDuration, true, cb);
                    });
                });
            }
        }
    }
}

/// <summary>
/// End effect on the target: scales it up by scaleFactor on each axis and back, as a LeanTween
/// sequence given bounceCount as its loop count. Example: initScale one, scaleFactor 0.2, time 1,
/// bounceCount 2 gives 0.5-second steps between 1.2 and 1.
/// </summary>
public class ZoomBounceAnim : IAnimEndMovingTween
{
    private int bounceCount = 1;
    private Vector3 initScale = Vector3.one;
    private float scaleFactor = 0.2f;

    /// <summary>
    /// Private, so every instance is built with explicit scale settings.
    /// </summary>
    private ZoomBounceAnim() { }
    public ZoomBounceAnim(Vector3 initScale, int bounceCount, float scaleFactor)
    {
        this.bounceCount = bounceCount;
        this.initScale = initScale;
        this.scaleFactor = scaleFactor;
    }

    /// <summary>
    /// Captures the target's current scale as the rest scale to return to.
    /// </summary>
    public ZoomBounceAnim(Transform target, int bounceCount, float scaleFactor)
    {
        initScale = target.localScale;
        this.bounceCount = bounceCount;
        this.scaleFactor = scaleFactor;
    }

    public void DoAnim(Transform targetObject, float time, bool isDoEndCallBackInstantly = false, Action callBack = null)
    {
        LTSeq seq = LeanTween.sequence();

        // Each step lasts time / bounceCount.
        seq.append(LeanTween.scale(targetObject.gameObject, initScale + new Vector3(scaleFactor, scaleFactor, scaleFactor), time / bounceCount).setEaseInBounce());
        seq.append(LeanTween.scale(targetObject.gameObject, initScale, time / bounceCount).setEaseInBounce());

        seq.tween.setLoopCount(bounceCount);
        Action cb = callBack;
        // With the flag set, the callback fires before any scaling; otherwise it waits for the
        // sequence to complete.
        if (isDoEndCallBackInstantly && cb != null)
            cb();
        seq.tween.setOnComplete(() =>
        {
            if (!isDoEndCallBackInstantly && cb != null)
                cb();
            // Forces the rest scale at the end whatever state the tweens stopped in.
            targetObject.localScale = initScale;
        });
    }


}

/// <summary>
/// Move strategy: world pieces travel in a straight DOTween move and fade their SpriteRenderer; UI
/// pieces follow a spline while fading.
/// </summary>
public class MoveLinearAndFade : IAnimMovingTween
{
    private float m_curveOffset = 1;
    private float m_fadeOffsetTime = 0.5f;
    private float m_moveTime = 1;

    private MoveLinearAndFade() { }
    public MoveLinearAndFade(float curveOffset, float fadeOffsetTime)
    {
        m_curveOffset = curveOffset;
        m_fadeOffsetTime = fadeOffsetTime;
    }

    public void DoMoveAnim(GameObject gameObject, Transform targetObject, float moveTime, Action callBack = null)
    {
        var spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

        if (spriteRenderer != null)
        {
            // The fade outlasts the move by m_fadeOffsetTime. Example: moveTime 1 and offset 0.5
            // give a 1.5-second fade, but the piece is deactivated when the 1-second move ends.
            spriteRenderer.DOFade(0, moveTime + m_fadeOffsetTime).SetEase(Ease.InOutBounce);
        }

        // The move's completion, not the fade, drives the callback in the world case.
        gameObject.transform.DOMove(targetObject.position, moveTime)
                .OnComplete(() =>
                {
                    callBack();
                });
    }

    public void DoUIMoveAnim(RectTransform movingUIObject, RectTransform targetUIObject, float moveTime, Action callBack = null)
    {
        // In the UI case the fade's completion drives the callback, so it fires m_fadeOffsetTime
        // after the spline move of moveTime.
        LeanTween.alpha(movingUIObject, 0, moveTime + m_fadeOffsetTime).setEaseInOutBounce().setOnComplete(callBack);
        // The spline move is passed no completion callback.
        UtilityHandler.MoveDOTweanSpline(movingUIObject.gameObject, targetUIObject.transform, m_curveOffset, UtilityHandler.Direction_Define.BOTTOM, moveTime, Ease.Linear, null);
    }

    public void DoUIMoveAnim(RectTransform movingUIObject, Vector2 targetAnchorPosition, float moveTime, Action callBack = null)
    {
    }

    public void DoMoveAnim(GameObject img, Vector3 targetPosition, float moveTime, Action callBack = null)
    {
    }
}

/// <summary>
/// Like MoveLinearAndFade, but world pieces also follow a spline and the fade's completion drives
/// the callback.
/// </summary>
public class MoveSplineAndFade : IAnimMovingTween
{
    private float m_curveOffset = 1;
    private float m_fadeOffsetTime = 0.5f;
    private float m_moveTime = 1;

    private MoveSplineAndFade() { }
    public MoveSplineAndFade(float curveOffset, float fadeOffsetTime)
    {
        m_curveOffset = curveOffset;
        m_fadeOffsetTime = fadeOffsetTime;
    }

    public void DoMoveAnim(GameObject gameObject, Transform targetObject, float moveTime, Action callBack = null)
    {
        var spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

        if (spriteRenderer != null)
        {
            // The callback is only reached through this fade, so a piece without a SpriteRenderer
            // never reports completion.
            spriteRenderer.DOFade(0, moveTime + m_fadeOffsetTime).SetEase(Ease.InOutBounce).OnComplete(() =>
            {
                callBack();
            });
        }

        // The spline duration is a fixed 1 second here, independent of moveTime.
        UtilityHandler.MoveDOTweanSpline(gameObject, targetObject, m_curveOffset, UtilityHandler.Direction_Define.BOTTOM, 1, Ease.Linear, null);
    }

    public void DoUIMoveAnim(RectTransform movingUIObject, RectTransform targetUIObject, float moveTime, Action callBack = null)
    {
        // The fade here lasts moveTime + 0.1, not moveTime + m_fadeOffsetTime.
        LeanTween.alpha(movingUIObject, 0, moveTime + 0.1f).setEaseInOutBounce().setOnComplete(callBack);
        UtilityHandler.MoveDOTweanSpline(movingUIObject.gameObject, targetUIObject.transform, m_curveOffset, UtilityHandler.Direction_Define.BOTTOM, moveTime, Ease.Linear, null);
    }

    public void DoUIMoveAnim(RectTransform movingUIObject, Vector2 targetAnchorPosition, float moveTime, Action callBack = null)
    {
    }

    public void DoMoveAnim(GameObject img, Vector3 targetPosition, float moveTime, Action callBack = null)
    {
    }
}

/// <summary>
/// Start strategy for world pieces: drops a piece at the start position, then makes it hop sideways
/// in a random direction and bounce to rest with shrinking hops before calling back.
/// </summary>
public class BounceAnim : IAnimTween
{
    public BounceAnim() { }
    public void DoAnim(Vector3 worldAnimPos, GameObject gameObject, float time, Action callBack = null)
    {
        gameObject.transform.position = worldAnimPos;

        Vector3 bounceWorldAnimPos = worldAnimPos;

        float bounceDistance = UnityEngine.Random.Range(0.01f, 1);
        // The int overload excludes 100, so values 1 to 99; 49 of them give +1 and 50 give -1.
        int direction = UnityEngine.Random.Range(1, 100) < 50 ? 1 : -1;
        bounceWorldAnimPos.x = bounceWorldAnimPos.x + bounceDistance * direction;
        bounceWorldAnimPos.y = bounceWorldAnimPos.y + UnityEngine.Random.Range(-0.2f, 0.2f);
        // The int overload excludes the maximum, so this is always 3.
        int randomBounce = UnityEngine.Random.Range(3, 4);
        // Both bounds are ints, so this yields 2 or 3, then converted to float.
        float randomHeight = UnityEngine.Random.Range(2, 4);
        float duration = UnityEngine.Random.Range(0.2f, 0.8f);
        // Int overload: whole degrees from 0 to 89.
        float angle = UnityEngine.Random.Range(0, 90);

        // The spin runs alongside the first hop for the same duration.
        LeanTween.rotateZ(gameObject, angle, duration);

        // Only after the first hop ends do the shrinking bounces start, using the same direction.
        UtilityHandler.MoveDOTweenSpline(gameObject, bounceWorldAnimPos, randomHeight, UtilityHandler.Direction_Define.LEFT, duration, Ease.Linear, () =>
        {
            RecuirceBounce(gameObject, randomBounce, bounceDistance, randomHeight, duration, direction, callBack);
        });
    }

    public void DoAnim(Vector3 worldAnimPos, Vector3 targetAnimPosition, float time, Action callBack = null)
    {
    }

    public void DoUIAnim(Vector2 anchorPosition, RectTransform uiObject, float time, Action callBack = null)
    {
    }

    public void DoUIAnim(Vector2 anchorPosition, Vector2 targetAnchorPosition, float time, Action callBack = null)
    {
    }

    /// <summary>
    /// Each bounce halves distance, quarters height and halves duration. Starting from 0.8, 2 and
    /// 0.4, three bounces give 0.4/0.5/0.2, 0.2/0.125/0.1 and 0.1/0.03125/0.05. bouncesLeft must not start
    /// below zero, or the zero check is never reached.
    /// </summary>
    private void RecuirceBounce(GameObject gameObject, int bouncesLeft, float bounceDistance, float height, float duration, int direction, Action doneBouceCallback)
    {
        // Reaching zero ends the chain and reports completion once.
        if (bouncesLeft == 0)
        {
            if (doneBouceCallback != null)
            {
                doneBouceCallback();
            }
            return;
        }
        bounceDistance = bounceDistance * 0.5f;
        height = height * 0.25f;
        duration = duration * 0.5f;
        // Each hop starts from where the previous one landed and moves only along x; the spline
        // height gives the arc.
        Vector3 bounceWorldAnimPos = gameObject.transform.position;
        bounceWorldAnimPos.x = bounceWorldAnimPos.x + bounceDistance * direction;

        UtilityHandler.MoveDOTweenSpline(gameObject, bounceWorldAnimPos, height, UtilityHandler.Direction_Define.LEFT, duration, Ease.Linear, () =>
        {
            RecuirceBounce(gameObject, bouncesLeft - 1, bounceDistance, height, duration, direction, doneBouceCallback);
        });
    }
}

public class CircleScaleUpAnim : IAnimTween
{
    public CircleScaleUpAnim()
    {
    }

    public void DoAnim(Vector3 worldAnimPos, GameObject gameObject, float time, Action callBack = null)
    {
    }

    public void DoAnim(Vector3 worldAnimPos, Vector3 targetAnimPosition, float time, Action callBack = null)
    {
    }

    public void DoUIAnim(Vector2 anchorPosition, RectTransform uiObject, float time, Action callBack = null)
    {
    }

    public void DoUIAnim(Vector2 anchorPosition, Vector2 targetAnchorPosition, float time, Action callBack = null)
    {
    }
}

/// <summary>
/// Start strategy that pops pieces in: each stays hidden for a random 0 to 0.4 seconds, then grows
/// from zero scale to one with a bouncing ease while drifting to a random point near the start.
/// </summary>
public class RandomScaleUpAnim : IAnimTween
{
    private float m_moveScaleRadius;

    private RandomScaleUpAnim() { }

    public RandomScaleUpAnim(float scaleRadius)
    {
        // Side length of the square of random offsets around the start point.
        m_moveScaleRadius = scaleRadius;
    }

    public void DoUIAnim(Vector2 anchorPos, RectTransform uiObject, float time, Action callBack = null)
    {
        uiObject.gameObject.SetActive(false);
        // The random delay staggers pieces that start in the same frame.
        LeanTween.delayedCall(UnityEngine.Random.Range(0f, 0.4f), () =>
        {
            uiObject.gameObject.SetActive(true);
            uiObject.transform.localScale = Vector3.zero;
            InitCanvasAnimPositionWithMoving(anchorPos, uiObject, m_moveScaleRadius, time);
            LeanTween.scale(uiObject, Vector3.one, time).setEase(LeanTweenType.easeInOutBounce).setOnComplete(callBack);
        });
    }

    public void DoAnim(Vector3 worldAnimPos, GameObject image, float time, Action callBack = null)
    {
        image.gameObject.SetActive(false);
        LeanTween.delayedCall(UnityEngine.Random.Range(0f, 0.4f), () =>
        {
            image.gameObject.SetActive(true);
            // worldAnimPos is converted to Vector2 for this call, so its z is dropped and the
            // piece is placed at z 0.
            InitWorldAnimPositionWithMoving(worldAnimPos, image, m_moveScaleRadius, time);
            LeanTween.scale(image, Vector3.one, time).setEase(LeanTweenType.easeInOutBounce).setOnComplete(callBack);
        });
    }

    private void InitCanvasAnimPositionWithMoving(Vector2 anchorPosition, RectTransform uiObject, float radius, float movingDuration)
    {
        // Halving gives offsets in [-r/2, r/2]. Example: radius 100 allows up to 50 units on each
        // axis.
        float equalRadius = radius * 0.5f;

        float randomX = UnityEngine.Random.Range(-equalRadius, equalRadius);
        float randomY = UnityEngine.Random.Range(-equalRadius, equalRadius);

        // The Vector3 is converted back to Vector2, dropping z.
        Vector2 randomPosition = new Vector3(anchorPosition.x + randomX, anchorPosition.y + randomY);

        uiObject.transform.localScale = Vector3.zero;
        // Starts the drift from the anchored start position in the parent's coordinates.
        uiObject.anchoredPosition = anchorPosition;

        LeanTween.move(uiObject, randomPosition, movingDuration).setEaseInOutQuad();
    }

    private void InitWorldAnimPositionWithMoving(Vector2 orginAnimPos, GameObject gameObject, float radius, float movingDuration)
    {
        float equalRadius = radius * 0.5f;

        float randomX = UnityEngine.Random.Range(-equalRadius, equalRadius);
        float randomY = UnityEngine.Random.Range(-equalRadius, equalRadius);

        // The drift target, like the start, has z 0.
        Vector2 randomPosition = new Vector3(orginAnimPos.x + randomX, orginAnimPos.y + randomY);
        gameObject.transform.localScale = Vector3.zero;
        gameObject.transform.position = orginAnimPos;

        LeanTween.move(gameObject, randomPosition, movingDuration).setEaseInOutQuad();
    }

    public void DoUIAnim(Vector2 anchorPosition, Vector2 targetAnchorPosition, float time, Action callBack = null)
    {
    }

    public void DoAnim(Vector3 worldAnimPos, Vector3 targetAnimPosition, float time, Action callBack = null)
    {
    }
}

/// <summary>
/// Plain holder for a round's collected counts and a flag saying whether any were recorded.
/// </summary>
public class GameReultData
{
    public bool HaveData = false;
    public int BrainCollected = 0;
    public int GoldCollected = 0;


    public GameReultData()
    {
        // Reset holds the defaults, so the constructor and later reuse share one place.
        Reset();
    }

    public void Reset()
    {
        HaveData = false;
        BrainCollected = 0;
        GoldCollected = 0;
    }
}
