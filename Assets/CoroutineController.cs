/*
 * Provides one shared MonoBehaviour, created on first use and kept across scene loads, on which
 * any code, including classes that are not components, can start and stop coroutines.
 */
using System.Collections;
using UnityEngine;

public class CoroutineController : MonoBehaviour
{
    #region SINGLETON

    private static CoroutineController _instance;
    public static CoroutineController Instance
    {
        get
        {
            // Unity's overloaded == also reports a destroyed component as null, so a new host
            // object is created in that case too.
            if (_instance == null)
            {
                GameObject go = new GameObject("_CoroutineController");
                _instance = go.AddComponent<CoroutineController>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }
    #endregion

    #region Coroutines

    public Coroutine StartChildCoroutine(IEnumerator coroutineMethod)
    {
        return StartCoroutine(coroutineMethod);
    }

    public void StopChildCoroutine(Coroutine coroutine)
    {
        if (coroutine == null)
            return;

        StopCoroutine(coroutine);
    }
    #endregion
}
