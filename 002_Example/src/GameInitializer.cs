/*
 * Keeps one persistent initializer that instantiates the configured prefabs and lets other code
 * find components on those instances. The first Start claims the static instance, and later copies
 * destroy themselves. Instances without their own DontDestroyOnLoad are parented under a new
 * persistent GameManager object.
 */
using UnityEngine;

public class GameInitializer : MonoBehaviour
{
    private static GameInitializer instance;
    public GameObject[] includedPrefabs;

    /// <summary>
    /// Returns the first match in array order, or null. It depends on the static instance, so it is
    /// only usable after the first Start has run.
    /// </summary>
    public static T FindComponent<T>() where T : class
    {
        foreach (GameObject g in instance.includedPrefabs)
        {
            if (g != null)
            {
                T c = g.GetComponentInChildren<T>();
                if (c != null)
                    return c;
            }
        }
        return null;
    }

    void Start()
    {
        if (instance != null)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        instance = this;
        GameObject.DontDestroyOnLoad(gameObject);

        GameObject GameManager = new GameObject("GameManager");
        GameManager.AddComponent<DontDestroyOnLoad>();

        for (int i = 0; i < includedPrefabs.Length; i++)
        {
            GameObject pref = includedPrefabs[i];
            if (pref == null) continue;
            var inst = GameObject.Instantiate(pref);
            // Swapping each prefab for its instance makes FindComponent search the live objects,
            // not the assets.
            includedPrefabs[i] = inst;
            if (inst.GetComponent<DontDestroyOnLoad>() == null)
                inst.transform.parent = GameManager.transform;
        }

        NetworkView nv = FindComponent<NetworkView>();
        if (nv != null)
        {
            NetworkView instNV = instance.GetComponent<NetworkView>();
            if (instNV != null)
            {
                // The first NetworkView found among the instances takes this object's view id, and
                // this object's own NetworkView is then removed.
                nv.viewID = instNV.viewID;
                GameObject.Destroy(instNV);
            }
        }
    }
}
