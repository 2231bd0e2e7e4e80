/*
 * Shows one full-screen view at a time, built from prefabs under Resources "Prefabs/" and kept in
 * a static cache keyed by prefab name. A request first plays the current view's title-button
 * animation when it has one, and switches once AnimEndCall runs. Switching hides the previous
 * view, then creates or reactivates the requested one and stamps its time. A coroutine then trims
 * the cache by age and count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneManagerBehaviour : BaseMonoBehaviour
{
    /// <summary>
    /// Seconds since a view was last shown after which cleanUpView drops it from the cache.
    /// </summary>
    public const float CleanTime = 300f;

    /// <summary>
    /// Number of views, besides the current one, that cleanUpView keeps; Awake sets it to 1.
    /// </summary>
    [HideInInspector]
    public int MaxCacheCount;

    /// <summary>
    /// The view now on screen, shared by every instance because it is static.
    /// </summary>
    public static GameObject last_show_obj;

    private static Dictionary<string, CacheObject> _cacheObj_Dics = new Dictionary<string, CacheObject>();

    public static Dictionary<string, CacheObject> CacheObj_Dics
    {
        get
        {
            return _cacheObj_Dics;
        }
    }

    private string prefabsName;

    private bool isNeedCall;

    /// <summary>
    /// Cache key that cleanUpView never destroys; the shown code only sets it to empty.
    /// </summary>
    private string NotCloseName = string.Empty;

    public void toSceneOnClick(GameObject go)
    {
        toSceneView(go.name);
    }

    void Awake()
    {
        MaxCacheCount = 1;
        // The shared dialog root and its gray background, which showDialog and closeDlgDialog use.
        dialog = transform.Find("dialog").gameObject;
        gray = transform.Find("gray").gameObject;
        gray.SetActive(false);
    }

    /// <summary>
    /// Looks up the animation on the current view and assigns AnimEndCall to its mCall on every
    /// read, so each read re-wires the callback.
    /// </summary>
    private TitleBtnMoveAnim titleBtnMoveAnim
    {
        get
        {
            TitleBtnMoveAnim tb_anim = null;
            if (last_show_obj != null)
            {
                tb_anim = last_show_obj.GetComponentInChildren<TitleBtnMoveAnim>();
                if (tb_anim != null)
                {
                    tb_anim.mCall = AnimEndCall;
                }
            }
            return tb_anim;
        }
    }

    /// <summary>
    /// isNeedCall makes this act only for a switch started by toSceneView, and only once per
    /// request.
    /// </summary>
    void AnimEndCall()
    {
        if (!isNeedCall)
        {
            return;
        }
        isNeedCall = false;
        toSceneViewAfterAnim(prefabsName);
    }

    public void toSceneView(string prefabsName)
    {
        // Stored so AnimEndCall, which takes no argument, knows which view to open.
        this.prefabsName = prefabsName;
        if (titleBtnMoveAnim != null)
        {
            isNeedCall = true;
            titleBtnMoveAnim.playAnim();
        }
        else
        {
            toSceneViewAfterAnim(prefabsName);
        }
    }

    private void toSceneViewAfterAnim(string prefabsName)
    {
        TabControllerBehaviour.setTitleAndLightOnTab(prefabsName);

        if (last_show_obj != null)
        {
            last_show_obj.SetActive(false);
        }

        // On a cache miss the prefab is instantiated under Public_UI and named after its key. On a
        // hit the stored object is reused and its time refreshed.
        if (!CacheObj_Dics.ContainsKey(prefabsName))
        {
            last_show_obj = NGUITools.AddChild(Public_UI, Resources.Load<GameObject>("Prefabs/" + prefabsName));
            last_show_obj.name = prefabsName;
            CacheObj_Dics.Add(prefabsName, new CacheObject(Time.realtimeSinceStartup, last_show_obj));
        }
        else
        {
            last_show_obj = CacheObj_Dics[prefabsName].cache_Obj;
            CacheObj_Dics[prefabsName].creatTime = Time.realtimeSinceStartup;
            last_show_obj.SetActive(true);
        }
        // titleBtnMoveAnim is read again here, so it now finds the animation on the newly shown
        // view.
        if (titleBtnMoveAnim != null)
        {
            titleBtnMoveAnim.playAnim();
        }
        StartCoroutine(cleanUpView(prefabsName));
    }

    private IEnumerator cleanUpView(string prefabsName)
    {
        // Waits one frame before trimming, so the new view is active first.
        yield return 0;
        Dictionary<string, CacheObject>.KeyCollection keys = CacheObj_Dics.Keys;
        List<string> list = new List<string>();
        List<string> del_list = new List<string>();
        foreach (string key in keys)
        {
            if (key.Equals(prefabsName))
            {
                continue;
            }
            list.Add(key);
        }
        // Sorts the other views oldest first, so the loop below removes the least recently shown.
        // Example: MaxCacheCount 1, A at 10 s, B at 50 s: A is dropped, and B is kept unless 300 s
        // have passed since 50 s.
        list.Sort(delegate (string key1, string key2) {
            if (CacheObj_Dics[key1].creatTime > CacheObj_Dics[key2].creatTime)
            {
                return 1;
            }
            if (CacheObj_Dics[key1].creatTime < CacheObj_Dics[key2].creatTime)
            {
                return -1;
            }
            return 0;
        });

        while (list.Count > MaxCacheCount)
        {
            del_list.Add(list[0]);
            list.RemoveAt(0);
        }
        float delta_time = 0f;
        foreach (string key in list)
        {
            delta_time = Time.realtimeSinceStartup - CacheObj_Dics[key].creatTime;
            if (!key.Equals(prefabsName) && (Time.realtimeSinceStartup - CacheObj_Dics[key].creatTime) >= CleanTime)
            {
                del_list.Add(key);
            }
        }
        foreach (string key in del_list)
        {
            if (key.Equals(NotCloseName))
            {
                continue;
            }
            // Destroys the object and removes its entry. Assets are unloaded and a collection is
            // forced once per removed key.
            CacheObject co = CacheObj_Dics[key];
            Destroy(co.cache_Obj);
            co.cache_Obj = null;
            CacheObj_Dics[key] = null;
            CacheObj_Dics.Remove(key);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
    }

    public void CleanObj(GameObject obj, float delay_time = 0f)
    {
        StartCoroutine(CleanObjbyIEnumerator(obj, delay_time));
    }

    /// <summary>
    /// WaitForSeconds counts scaled time. A null or already destroyed object is skipped.
    /// </summary>
    private IEnumerator CleanObjbyIEnumerator(GameObject obj, float delay_time)
    {
        yield return new WaitForSeconds(delay_time);
        if (obj != null)
        {
            Destroy(obj);
            obj = null;
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
    }

    private IEnumerator _RelaseUnloadUnusedAssets()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        yield break;
    }

    public void RelaseUnloadUnusedAssets()
    {
        StartCoroutine(_RelaseUnloadUnusedAssets());
    }

    /// <summary>
    /// Clears only the static references. The cached objects are not destroyed here.
    /// </summary>
    void OnDestroy()
    {
        _cacheObj_Dics.Clear();
        last_show_obj = null;
    }
}

public class CacheObject
{
    /// <summary>
    /// Time the view was created or last reshown, on the realtimeSinceStartup clock.
    /// </summary>
    public float creatTime;
    public GameObject cache_Obj;

    public CacheObject()
    {
    }

    public CacheObject(float creatTime, GameObject cache_Obj)
    {
        this.creatTime = creatTime;
        this.cache_Obj = cache_Obj;
    }
}
