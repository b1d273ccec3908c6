/*
 * Keeps template SkeletonAnimation objects found under this object and hands out reusable copies
 * of them by name. Templates are indexed lazily by their path below this transform, with the parts
 * joined by '_'. New reuses an inactive pooled copy of the same name or instantiates one,
 * parenting it under the caller or the unused holder. Update returns in-use copies to the holder
 * once they, or their parent, become inactive, and destroyed copies are dropped from the pool
 * before each scan.
 */
using UnityEngine;
using Spine.Unity;
using System.Collections.Generic;
using Simple_Utility_Template;

public class SpineAvatarPool : MonoBehaviour
{
    Dictionary<string, SkeletonAnimation> m_samples;
    /// <summary>
    /// Built on first access. A SkeletonAnimation on object Hero under child Chars of this
    /// transform is stored as "Chars_Hero"; a repeated path makes Dictionary.Add throw.
    /// </summary>
    public Dictionary<string, SkeletonAnimation> samples
    {
        get
        {
            if (m_samples == null)
            {
                m_samples = new Dictionary<string, SkeletonAnimation>();
                var totalSpine = gameObject.GetComponentsInChildren<SkeletonAnimation>(true);
                foreach (var item in totalSpine)
                {
                    var nameStr = item.gameObject.name;
                    var parentTransf = item.transform.parent;
                    // The walk assumes every found object sits below this transform; direct
                    // children get no prefix.
                    while (parentTransf != transform)
                    {
                        nameStr = parentTransf.name + "_" + nameStr;
                        parentTransf = parentTransf.parent;
                    }

                    m_samples.Add(nameStr, item);
                }
            }
            return m_samples;
        }
    }

    [SerializeField]
    Transform m_unsedHolder;
    List<SpineInfo> m_pools = new List<SpineInfo>();

    static SpineAvatarPool s_instance = null;

    /// <summary>
    /// Created through UIHelper on first access and kept across scene loads.
    /// </summary>
    public static SpineAvatarPool Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = UIHelper.Instance.New<SpineAvatarPool>(null);
                DontDestroyOnLoad(s_instance.gameObject);
            }

            return s_instance;
        }
    }

    class SpineInfo
    {
        /// <summary>
        /// Set by New and cleared by Update; New treats a copy as free when it is inactive, not by
        /// reading this flag.
        /// </summary>
        public bool bInUsed;
        public SkeletonAnimation skeletonAnimation;
        public string spawnName;
        public SpineInfo(SkeletonAnimation _skeletonAnimation, string _spawnName)
        {
            skeletonAnimation = _skeletonAnimation;
            spawnName = _spawnName;
            bInUsed = false;
        }

        public GameObject gameObject
        {
            get
            {
                if (skeletonAnimation == null)
                    return null;
                return skeletonAnimation.gameObject;
            }
        }

    }



    // Use this for initialization
    void Start()
    {
    }


    /// <summary>
    /// Hides the direct children, which hold the templates, and forces the samples index to be
    /// built now.
    /// </summary>
    public void Init()
    {
        foreach (Transform item in transform)
        {
            item.gameObject.SetActive(false);
        }

        Dictionary<string, SkeletonAnimation> prepareSample = samples;
    }

    /// <summary>
    /// Leaves bInUsed set, and the next Update clears it because the copy is now inactive.
    /// </summary>
    public void ClearAll()
    {
        m_pools.RemoveAll(item => item.gameObject == null);
        foreach (var item in m_pools)
        {
            item.gameObject.SetActive(false);
            item.skeletonAnimation.transform.SetParent(m_unsedHolder, false);
        }
    }

    public SkeletonAnimation New(string spineName, Transform parent = null)
    {
        if (!samples.ContainsKey(spineName))
        {
            LoggerUtils.LogErrorFormat("Dont have spine {0}", spineName);
            return null;
        }

        var sample = samples[spineName];
        if (sample == null)
        {
            return null;
        }

        m_pools.RemoveAll(item => item.gameObject == null);
        int iSearchIndex = -1;
        for (int i = 0; i < m_pools.Count; i++)
        {
            // A copy is reused only when it is inactive and was spawned under the same name.
            if (!m_pools[i].gameObject.activeSelf && m_pools[i].spawnName == spineName)
            {
                iSearchIndex = i;
                break;
            }
        }


        SkeletonAnimation spinObject = null;
        if (iSearchIndex != -1)
        {
            spinObject = m_pools[iSearchIndex].skeletonAnimation;
            spinObject.transform.SetParent(parent != null ? parent : m_unsedHolder, false);
        }
        else
        {
            spinObject = Instantiate(sample, parent != null ? parent : m_unsedHolder);
            iSearchIndex = m_pools.Count;
            m_pools.Add(new SpineInfo(spinObject, spineName));
        }

        // Resets the scale, since a reused copy may have been rescaled while in use.
        spinObject.transform.localScale = Vector3.one;
        spinObject.gameObject.SetActive(true);
        m_pools[iSearchIndex].bInUsed = true;
        return spinObject;
    }

    void Update()
    {
        m_pools.RemoveAll(item => item.gameObject == null);
        foreach (var item in m_pools)
        {
            bool bIsEnable = item.gameObject.activeSelf;
            // Only the immediate parent's activeSelf is checked, so hiding a grandparent does not
            // release the copy.
            if (bIsEnable && item.skeletonAnimation.transform.parent != null)
            {
                bIsEnable = item.skeletonAnimation.transform.parent.gameObject.activeSelf;
            }

            if (item.bInUsed && !bIsEnable)
            {
                item.skeletonAnimation.transform.SetParent(m_unsedHolder, false);
                item.gameObject.SetActive(false);
                item.bInUsed = false;
            }
        }

    }


}
