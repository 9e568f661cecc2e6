/*
 * Owns a persistent screen-space canvas and every open window. The constructor builds one
 * full-screen node per UILayer, CreateWindow loads a prefab through LoadWindow's per-name cache,
 * instantiates it under a layer node and registers it by name, and the ShowWindow overloads reuse
 * a registered window or create one before calling Show. Windows are keyed everywhere by name, and
 * CreateWindow renames each instance to its key. Init must run before PreLoadWindow, because it
 * builds the scene-type lists that PreLoadWindow walks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace ClientCore

{
    public class UIManager : TSingleton<UIManager>
    {
        public const float ReferenceScreenWidth = 1920;
        public const float ReferenceScreenHeight = 1080;

        private EventSystem _eventSystem;
        private GameObject _globalUI;
        private CanvasScaler _canvasScaler;
        public Transform m_lRootTrans;

        /// <summary>
        /// Preload rows grouped by scene type, filled only by Init; a row listing several scene
        /// types appears in each of their lists.
        /// </summary>
        Dictionary<int, List<TableRowUIConfig>> configs = new Dictionary<int, List<TableRowUIConfig>>();
    
        /// <summary>
        /// Live windows by name, added only by CreateWindow when addToList is true and removed only
        /// by DestroyWindow.
        /// </summary>
        Dictionary<string, BaseWindow> m_Windows = new Dictionary<string, BaseWindow>();
        /// <summary>
        /// Filled by LoadWindow; DestroyWindow drops the entry, so creating that window again loads
        /// the prefab again.
        /// </summary>
        Dictionary<string, GameObject> m_WindowPrefabs = new Dictionary<string, GameObject>();
        Dictionary<UILayer, Transform> layerMap = new Dictionary<UILayer, Transform>(new UILayerCompare());

        public static UIManager instance
        {
            get
            {
                return TSingleton<UIManager>.Singleton;
            }
        }

        private UIManager()
        {
            CreateUIRoot();
        }

        private void CreateUIRoot()
        {

            // DontDestroyOnLoad keeps the canvas, its layer nodes and every window under them
            // across scene loads.
            _globalUI = new GameObject("[GlobalUI_Root]");
            GameObject.DontDestroyOnLoad(_globalUI);


            var canvasGo = new GameObject("GlobalCanavs");
            canvasGo.transform.SetParent(_globalUI.transform, false);
            canvasGo.layer = LayerMask.NameToLayer("UI");
            var canvas = canvasGo.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = Camera.main;
            canvas.planeDistance = 11;
            canvas.sortingOrder = 20;

            _canvasScaler = canvasGo.AddComponent<CanvasScaler>();
            _canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            _canvasScaler.referenceResolution = new Vector2(ReferenceScreenWidth, ReferenceScreenHeight);

            var graphicRaycaster = canvasGo.AddComponent<GraphicRaycaster>();
            // Enum.GetValues yields values in ascending numeric order, so higher UILayer values
            // become later siblings and draw over lower ones. Each node stretches over the whole
            // canvas through full anchors and a zero sizeDelta.
            foreach (UILayer layer in Enum.GetValues(typeof(UILayer)))
            {
                GameObject nodeGo = new GameObject(layer.ToString());
                nodeGo.transform.SetParent(canvas.transform, false);
                RectTransform rectTransform = nodeGo.AddComponent<RectTransform>();
                nodeGo.layer = LayerMask.NameToLayer("UI");
                rectTransform.anchorMin = Vector2.zero;
                rectTransform.anchorMax = Vector2.one;
                rectTransform.sizeDelta = Vector2.zero;

                layerMap.Add(layer, nodeGo.transform);
            }

        }
        /// <summary>
        /// Picks the axis the scaler follows from the aspect ratio: 1920x1080 gives 1.78, above
        /// 1.5, so height is matched (1); 1024x768 gives 1.33, below 1.4, so width is matched (0);
        /// ratios from 1.4 to 1.5 blend at 0.5.
        /// </summary>
        void CalculatematchRatio()
        {
            float ratio = (float)Screen.width / Screen.height;
            if (ratio > 1.5)
            {
                _canvasScaler.matchWidthOrHeight = 1;
            }
            else if (ratio < 1.4)
            {
                _canvasScaler.matchWidthOrHeight = 0;

            }
            else
            {
                _canvasScaler.matchWidthOrHeight = 0.5f;
            }
        }
        /// <summary>
        /// Returns null, registering nothing, when instantiation gives null or the object has no
        /// BaseWindow. Dictionary.Add throws on a name already present, so callers check m_Windows
        /// first.
        /// </summary>
        BaseWindow CreateWindow(string path, string windowName, UILayer layer = UILayer.Popup, bool addToList = true)
        {

            Transform parentTrans = null;
            layerMap.TryGetValue(layer, out parentTrans);
            if (parentTrans == null)
            {
                Debug.LogError("对应层级的transform不存在:" + layer);
            }
            GameObject prefab = LoadWindow(path, windowName);

            prefab = TSingleton<RPrefab>.Singleton.Instantiate(prefab, parentTrans);
            if (prefab == null)
            {
                return null;
            }
            BaseWindow baseWindow = prefab.GetComponent<BaseWindow>();
            if (baseWindow == null)
            {
                return null;
            }
            prefab.name = windowName;
            // The new window starts hidden; a ShowWindow call is what shows it.
            baseWindow.Create();
            baseWindow.Hide();
            if (addToList)
            {
                m_Windows.Add(windowName, baseWindow);
            }
            var uiObj = baseWindow.gameObject;
            // Instantiated children go last under the layer node; this moves the new one a place
            // earlier, just under the child that was last before it.
            uiObj.transform.SetSiblingIndex(uiObj.transform.GetSiblingIndex() - 1);
            return baseWindow;
        }

        public void HideWindow(string windowName)
        {
            if (m_Windows.ContainsKey(windowName))
            {
                m_Windows[windowName].Hide();
            }
            else
            {
                Debug.LogError("window is not exsit!");
            }
        }

        /// <summary>
        /// Unknown names are ignored. With unload true, Resources.UnloadUnusedAssets is started to
        /// free assets nothing references any more.
        /// </summary>
        public void DestroyWindow(string windowName, bool unload = false)
        {
            if (m_Windows.ContainsKey(windowName))
            {

                GameObject go = m_Windows[windowName].gameObject;
                GameObject.Destroy(go);
                m_Windows.Remove(windowName);
                m_WindowPrefabs.Remove(windowName);
                if (unload)
                {
                    Resources.UnloadUnusedAssets();
                }
            }

        }

        /// <summary>
        /// 销毁所有界面
        /// </summary>
        public void DestroyWindows()
        {
            // Values are copied first because DestroyWindow removes entries, and changing a
            // Dictionary while enumerating it throws. Each window is found again by its GameObject
            // name, which CreateWindow set to its key.
            List<BaseWindow> baseWindows = new List<BaseWindow>();
            var it = m_Windows.GetEnumerator();
            while (it.MoveNext())
            {
                baseWindows.Add(it.Current.Value);
            }
            for (int i = 0; i < baseWindows.Count; ++i)
            {
                DestroyWindow(baseWindows[i].gameObject.name);
            }
            if (UICameraEffect.Singleton != null)
            {
                UICameraEffect.Singleton.Clear();
            }
        }

        public BaseWindow GetWindow(string windowName)
        {
            if (!m_Windows.ContainsKey(windowName))
            {
                return null;
            }

            return m_Windows[windowName];
        }

        /// <summary>
        /// Returns null when the name is unknown, when bIncludeHide is false and the window is
        /// inactive in the hierarchy, or when the window is not a T.
        /// </summary>
        public T GetWindow<T>(string windowName, bool bIncludeHide = true) where T : BaseWindow
        {
            if (!m_Windows.ContainsKey(windowName))
            {
                return null;
            }
            if (!bIncludeHide && !m_Windows[windowName].gameObject.activeInHierarchy)
            {
                return null;
            }
            return m_Windows[windowName] as T;
        }

        public bool GetWindowActive(string windowName)
        {
            if (!m_Windows.ContainsKey(windowName))
            {
                return false;
            }
            return m_Windows[windowName].gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Entries whose GameObject was destroyed compare equal to null under Unity's overloaded
        /// ==, so they are skipped.
        /// </summary>
        public void HideWindows()
        {
            foreach (BaseWindow window in m_Windows.Values)
            {
                if (window != null && window.gameObject.activeInHierarchy)
                {
                    window.Hide();
                }
            }
        }
        /// <summary>
        /// Adds every UIConfig row with m_IsPreLoad equal to 1 to the list of each scene type it
        /// names. Nothing is cleared first, so a second call adds each row again.
        /// </summary>
        public void Init()
        {
            int count = TSingleton<TableDB>.Singleton.UIConfigTable.RowCount();
            for(int i=0;i<count;i++)
            {
                TableRowUIConfig config = TSingleton<TableDB>.Singleton.UIConfigTable.GetRowByIndex(i);
                if(config.m_IsPreLoad== 1)
                {
                    for(int j=0;j<config.m_SceneType.Length;j++)
                    {
                        if(!configs.ContainsKey(config.m_SceneType[j]))
                        {
                            configs[config.m_SceneType[j]] = new List<TableRowUIConfig>() ;
                        }
                        configs[config.m_SceneType[j]].Add(config);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the cached prefab unless the entry is missing or null, which includes a destroyed
        /// Unity object; then it loads through RPrefab. An existing key is overwritten in place,
        /// since Add would throw on it.
        /// </summary>
        GameObject LoadWindow(string path, string windowName)
        {
            GameObject result = null;
            if (m_WindowPrefabs.ContainsKey(windowName))
            {
                result = m_WindowPrefabs[windowName];
            }
            if (result == null)
            {
                result = TSingleton<RPrefab>.Singleton.Load(path, windowName);
                if (m_WindowPrefabs.ContainsKey(windowName))
                {
                    m_WindowPrefabs[windowName] = result;
                    return result;
                }
                m_WindowPrefabs.Add(windowName, result);

            }
            return result;
        }
        /// <summary>
        /// A call with a single bool after the name binds to the overload below and is read as
        /// includeHide, not as data.
        /// </summary>
        public void OnDataChange(string windowName, params object[] os)
        {
            OnDataChange(windowName, false, os);
        }
        /// <summary>
        /// Passes os on only when the window is registered, active unless includeHide is true, and
        /// implements DataDirtyInterface; every other case returns silently.
        /// </summary>
        public void OnDataChange(string windowName, bool includeHide, params object[] os)
        {
            if (!m_Windows.ContainsKey(windowName))
            {
                return;
            }

            BaseWindow window = m_Windows[windowName];
            if (!includeHide)
            {
                if (!window.gameObject.activeInHierarchy)
                {
                    return;
                }
            }


            if (window is DataDirtyInterface)
            {
                ((DataDirtyInterface)window).OnDataChange(os);
            }
        }
        /// <summary>
        /// 预加载界面
        /// </summary>
        /// <param name="sceneType"></param>
        /// <param name="onLoadEnd"></param>
        public void PreLoadWindow(int sceneType,Action onLoadEnd)
        {
            // Windows already registered are skipped. Rows with m_LoadedDisplay equal to 1 are
            // shown, with sound unless Common.isStringNoSound returns true; the rest are created
            // and left hidden. An empty m_Path falls back to Prefabs/UI. All work is synchronous,
            // so onLoadEnd runs before this returns, even when the scene type has no rows.
            if (configs.ContainsKey(sceneType))
            {
                List<TableRowUIConfig>  list=  configs[sceneType];
                for(int i=0;i< list.Count;i++)
                {
                    TableRowUIConfig config = list[i];
                    if (!m_Windows.ContainsKey(config.m_Name))
                    {
                        string path = string.IsNullOrEmpty(config.m_Path) ? "Prefabs/UI" : config.m_Path;
                        if (config.m_LoadedDisplay == 1)
                        {
                            if (!Common.isStringNoSound(config.m_Name))
                            {
                                SoundManager.instance.PlayAudio(33, 0);
                            }
                            ShowWindow(path, config.m_Name, null, true, null, (UILayer)config.layer, null);
                        }
                        else
                        {
                            BaseWindow baseWindow=  CreateWindow(path, list[i].m_Name, (UILayer)config.layer);
                            if (baseWindow != null)
                            {
                                baseWindow.Hide() ;
                            }
                        }
                    }
                }
            }
            onLoadEnd?.Invoke();

        }


        /// <summary>
        /// The only ShowWindow overload that plays sound, skipped when Common.isStringNoSound
        /// returns true for the name; it hides no source window.
        /// </summary>
        public BaseWindow ShowWindow(string windowName, object[] param = null, UILayer layer = UILayer.Popup, Action<BaseWindow> onCreated = null)
        {
            if (!Common.isStringNoSound(windowName))
            {
                SoundManager.instance.PlayAudio(33, 0);
            }
            return ShowWindow(null, windowName, null, true, param, layer, onCreated);
        }

        public BaseWindow ShowWindow(string windowName, BaseWindow from, object[] param, UILayer layer)
        {
            return ShowWindow(null, windowName, from, true, param, layer, null);
        }
        public BaseWindow ShowWindow(string windowName, BaseWindow from, bool needHideFrom, object[] param, UILayer layer)
        {
            return ShowWindow(null, windowName, from, needHideFrom, param, layer, null);
        }

        /// <summary>
        /// For a registered window, layer and onCreated are ignored. onCreated fires only on
        /// creation and gets the result even when it is null. With from given, it is hidden first
        /// when needHideFrom is true, and the shown window then takes the sibling index right after
        /// from's, applied within its own parent.
        /// </summary>
        public BaseWindow ShowWindow(string path, string windowName, BaseWindow from, bool needHideFrom, object[] param, UILayer layer, Action<BaseWindow> onCreated)
        {
            BaseWindow bw = null;
            if (!m_Windows.ContainsKey(windowName))
            {
                if (string.IsNullOrEmpty(path))
                {
                    path = "Prefabs/UI";
                }
                bw = CreateWindow(path, windowName, layer);
                if (onCreated != null)
                {
                    onCreated(bw);
                }
            }
            else
            {
                bw = m_Windows[windowName];
            }

            if (bw != null)
            {
                if (needHideFrom && from != null)
                {
                    from.Hide();
                }
                bw.Show(param);

                if (from != null)
                {
                    int index = from.transform.GetSiblingIndex();
                    bw.transform.SetSiblingIndex(index + 1);
                }
            }
           
            return bw;
        }
    }
}
