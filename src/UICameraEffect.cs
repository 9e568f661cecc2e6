/*
 * Drives an effect camera, added at runtime to the object tagged highLightCamera, that renders
 * chosen groups of UI objects. Show records a group in list, moves its objects to layer 15 under
 * the object tagged highLightCanvas and turns the camera on; Hide removes the group, restores
 * layer 5, reparents its objects to WindowRoot.current and, once no group remains, turns the
 * camera off, by default at the end of the frame. Only the newest group stays on layer 15. Only
 * Init creates list, so it must run before Hide.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICameraEffect : MonoBehaviour
{
    /// <summary>
    /// Reads the static instance: true only when it exists, is active and enabled, and tracks at
    /// least one group.
    /// </summary>
    public bool IsBlurEnable()
    {
        if(hlObject==null || list==null)
        {
            return false;
        }
        return hlObject.isActiveAndEnabled && list.Count > 0;
    }
    /// <summary>
    /// One group of objects shown together; Reset returns them to layer 5, Unity's built-in UI
    /// layer.
    /// </summary>
    public class UIEffectObject
    {
        public GameObject[] GObjects
        {
            get { return gObjects; }
        }

        private GameObject[] gObjects;
        
        /// <summary>
        /// Needs equal lengths and each pair equal by object.Equals, two nulls counting as a match:
        /// [a, null] matches [a, null] but not [a, b].
        /// </summary>
        public bool Equal(params GameObject[] gos)
        {
            if (gos.Length != gObjects.Length)
            {
                return false;
            }
            for (int i = 0; i < gos.Length; i++)
            {
                if (gos[i] != null || gObjects[i] != null)
                {
                    if (!object.Equals(gos[i], gObjects[i]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Keeps the array it is given, so later Equal and Reset calls see that same array; null
        /// entries are skipped.
        /// </summary>
        public UIEffectObject Init(int targetLayer, params GameObject[] gos)
        {
            gObjects = gos;
            for (int i = 0; i < gos.Length; i++)
            {
                if (gos[i] != null)
                {
                    SetLayer(gos[i], targetLayer);
                }
            }
            return this;
        }


        public void Reset()
        {
            for (int i = 0; i < gObjects.Length; i++)
            {
                if (gObjects[i] != null)
                {
                    SetLayer(gObjects[i], 5);
                }
            }
        }
        public static void SetLayer(int targetLayer, params GameObject[] gos)
        {
            for (int i = 0; i < gos.Length; i++)
            {
                if (gos[i] != null)
                {
                    SetLayer(gos[i], targetLayer);
                }
            }
        }

        /// <summary>
        /// With includeChild, the default every caller here uses, it walks the object and all its
        /// children, inactive ones included, changing only those now on layer 5 or 15, so children
        /// on other layers keep theirs. Without it only the root changes, whatever its layer.
        /// </summary>
        private static void SetLayer(GameObject go, int layer,bool includeChild=true)
        {
            if (includeChild)
            {
                Transform[] transArray = go.GetComponentsInChildren<Transform>(true);
                foreach (Transform trans in transArray)
                {
                    if(trans.gameObject.layer==5 || trans.gameObject.layer==15)
                        trans.gameObject.layer = layer;
                }
            }
            else
            {
                go.layer = layer;
            }
        }
    }

    /// <summary>
    /// Groups in show order; Hide re-raises the last one.
    /// </summary>
    private List<UIEffectObject> list;

    public static bool IsCreate
    {
        get
        {
            return hlObject != null;
        }
    }

    /// <summary>
    /// A change of enabled fires OnEnable or OnDisable, so turning on queues a PreBlurOnce and
    /// turning off removes them and resets every group.
    /// </summary>
    private void ActiveBlur(bool bActive)
    {
        hlCamera.enabled = bActive;
        enabled = bActive;
    }

    /// <summary>
    /// Acts only while enabled: resets and forgets every group, turns the camera back on and
    /// cancels a pending end-of-frame hide.
    /// </summary>
    public void Clear()
    {
        if(list!=null && enabled)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Reset();
            }
            list.Clear();
            ActiveBlur(true);
            ShowEffect(true);
            nextFrameHideBlur = false;
        }
    }

    public bool IsClear()
    {
        if (list == null)
        {
            return true;
        }
        return list.Count == 0;
    }
    public Camera hlCamera;
    private static UICameraEffect hlObject;

    public Camera MainCamera
    {
        get
        {
            if (mainCamera == null)
            {
                mainCamera = Camera.main;
            }
            return mainCamera;
        }

        set
        {
            mainCamera = value;
        }
    }

    /// <summary>
    /// Set while SyncHide waits; a Show in that wait clears it and the hide is dropped.
    /// </summary>
    private bool nextFrameHideBlur;

    /// <summary>
    /// A deferred hide starts only while enabled; an immediate one disables the camera and
    /// deactivates its GameObject at once.
    /// </summary>
    private void DelayHide(bool immediate = false)
    {
        if (!immediate)
        {
            if (enabled)
            {
                StartCoroutine(SyncHide());
            }
        }
        else
        {
            ActiveBlur(false);
            ShowEffect(false);
        }
    }
    /// <summary>
    /// After the frame ends it disables the camera and this behaviour but leaves the camera's
    /// GameObject active.
    /// </summary>
    System.Collections.IEnumerator SyncHide()
    {
        nextFrameHideBlur = true;
        yield return new WaitForEndOfFrame();
        if (nextFrameHideBlur)
        {
            ActiveBlur(false);
            ShowEffect(true);
            nextFrameHideBlur = false;
        }
    }
    /// <summary>
    /// Without showBlur, objects only return to layer 5 while other groups remain, else the effect
    /// hides. With it, the matching group is reset and removed, the newest remaining group is
    /// raised to layer 15 again, an empty list hides the effect, and the objects move under
    /// WindowRoot.current even if no group matched.
    /// </summary>
    public void Hide(bool showBlur, bool immediate, params GameObject[] gameObjects)
    {
        if (!showBlur)
        {
            if (list.Count > 0)
            {
                UIEffectObject.SetLayer(5, gameObjects);
            }
            else
            {
                DelayHide(immediate);
            }
            return;
        }
        UIEffectObject effectOb = CheckEffectObject(gameObjects);
        if (effectOb != null)
        {
            effectOb.Reset();
            list.Remove(effectOb);
            if (list.Count <= 0)
            {
                DelayHide(immediate);
            }
        }
        if (list.Count > 0)
        {
            UIEffectObject ob = list[list.Count - 1];
            ob.Init(15, ob.GObjects);
        }
        if (list.Count == 0)
        {
            DelayHide(immediate);
        }
        foreach(GameObject go in gameObjects)
            if (go != null)
                go.transform.SetParent(WindowRoot.current.transform);
    }

    private UIEffectObject GetEffectObject()
    {
        UIEffectObject hlo = new UIEffectObject();
        list.Add(hlo);
        return hlo;
    }

    private UIEffectObject CheckEffectObject(params GameObject[] gos)
    {
        for (int i = 0, imax = list.Count; i < imax; i++)
        {
            if (list[i].Equal(gos))
            {
                return list[i];
            }
        }
        return null;
    }
    bool tweenBlur;
    /// <summary>
    /// Without showBlur the objects take layer 15 if any group exists, else layer 5, and nothing is
    /// recorded. With it every group is first lowered to layer 5, so only the new or re-shown group
    /// sits on layer 15.
    /// </summary>
    public void Show(bool showBlur, bool immediate, params GameObject[] gameObjects)
    {
        if (!isStart)
        {
            Init();
        }
        if (!showBlur)
        {
            int layer = list.Count > 0 ? 15 : 5;
            UIEffectObject.SetLayer(layer, gameObjects);
            return;
        }
        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Reset();
            }
        }
        UIEffectObject effectOb = CheckEffectObject(gameObjects);
        if (effectOb == null)
        {
            GetEffectObject().Init(15, gameObjects);
        }
        else
        {
            effectOb.Init(15, gameObjects);
        }
        if (showBlur)
        {
            foreach (GameObject go in gameObjects)
                if (go != null)
                    go.transform.SetParent(UICameraEffect.parent.transform);
            // A Show in the same frame as a deferred hide cancels that hide and leaves the camera
            // as it is.
            if (nextFrameHideBlur)
            {
                nextFrameHideBlur = false;
            }
            else
            {
                
                // The tween applies only to non-immediate shows. It is read when OnShowBlur adds
                // the next PreBlurOnce.
                tweenBlur = !immediate;
                ActiveBlur(true);
                ShowEffect(true);
            }
        }
    }

    private void ShowEffect(bool enable)
    {
        if (hlCamera != null)
            hlCamera.gameObject.SetActive(enable);
    }
    bool isStart;
    /// <summary>
    /// Runs once: takes the Camera from the singleton's GameObject and puts its depth 10 above the
    /// main camera's so it renders later, and keeps parent across scene loads.
    /// </summary>
    public void Init()
    {
        if (!isStart)
        {
            isStart = true;
            list = new List<UIEffectObject>();
            hlCamera = hlObject.gameObject.GetComponent<Camera>();
            hlCamera.depth = MainCamera.depth + 10;
            hlCamera.transform.localScale = Vector3.one;
            DontDestroyOnLoad(parent);
            ActiveBlur(true);
            ShowEffect(true);
        }
    }

    /// <summary>
    /// On first access adds this component to the object tagged highLightCamera, returning null if
    /// none exists; parent is looked up by its own tag whenever it is null.
    /// </summary>
    public static UICameraEffect Singleton
    {
        get
        {
            if (hlObject == null)
            {
                GameObject go = GameObject.FindWithTag("highLightCamera");
                if (go != null)
                {
                    hlObject = go.AddComponent<UICameraEffect>();
                    hlObject.name = hlObject.GetType().Name;
                }
            }
            if (parent == null)
            {
                parent = GameObject.FindWithTag("highLightCanvas");
            }
            return hlObject;
        }
    }

    /// <summary>
    /// Clearing the static makes the next Singleton access search for the tagged object again.
    /// </summary>
    private void OnDestroy()
    {
        hlObject = null;
    }

    public static GameObject parent;

    private bool waitLoadEndBlur;

    /// <summary>
    /// The groups stay in list; only their layers go back to 5.
    /// </summary>
    void OnDisable()
    {
        if(hlCamera!=null)
        {
            PreBlurOnce[] pbos = hlCamera.gameObject.GetComponents<PreBlurOnce>();
            for (int i = 0; i < pbos.Length;i++)
            {
                Destroy(pbos[i]);
            }
        }
        for (int i = 0; list != null && i < list.Count; i++)
        {
            list[i].Reset();
        }
    }

    /// <summary>
    /// While WLoader.current is set the PreBlurOnce is deferred; Update adds it once that loader is
    /// gone.
    /// </summary>
    void OnEnable()
    {
        if (WLoader.current != null)
        {
            waitLoadEndBlur = true;
        }
        else
        {
            OnShowBlur();
        }
    }

    void Update()
    {
        if (waitLoadEndBlur && WLoader.current == null)
        {
            waitLoadEndBlur = false;
            OnShowBlur();
        }
    }

    /// <summary>
    /// Adds a fresh PreBlurOnce on each enable, so several can pile up until OnDisable removes
    /// them.
    /// </summary>
    private void OnShowBlur()
    {
        if (hlCamera != null)
        {
            PreBlurOnce pbo = hlCamera.gameObject.AddComponent<PreBlurOnce>();
            pbo.TweenBlur = tweenBlur;
        }
    }

    private Camera mainCamera;
}
