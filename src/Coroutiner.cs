/*
 * Runs a coroutine for code that has no MonoBehaviour. Each call spawns a host object, kept across
 * scene loads, that starts the work and destroys itself when the work ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Coroutiner
{
    public static Coroutine StartCoroutine(IEnumerator iterationResult)
    {
        GameObject go = new GameObject("Coroutiner");
        var instance = go.AddComponent(typeof(CoroutinerInstance)) as CoroutinerInstance;
        return instance.ProcessWork(iterationResult);
    }
}

public class CoroutinerInstance : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

    public Coroutine ProcessWork(IEnumerator iterationResult)
    {
        return StartCoroutine(DestroyWhenComplete(iterationResult));
    }


    public IEnumerator DestroyWhenComplete(IEnumerator iterationResult)
    {
        // Yielding the nested coroutine waits for it to finish before the host is destroyed.
        yield return StartCoroutine(iterationResult);

        Destroy(this.gameObject);
    }

}
