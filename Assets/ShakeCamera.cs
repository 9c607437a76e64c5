/*
 * Shakes a camera briefly each time it is enabled: OnEnable starts an endless coroutine by name
 * and has GameController stop it by that same name 0.2 seconds later.
 */
using System.Collections;
using UnityEngine;

public class ShakeCamera : MonoBehaviour
{
    #region Properties

    public Transform Cam;
    public float ShakeAmount;
    public float ShkeHardness;

    #endregion

    #region Methods

    void OnEnable()
    {
        StartCoroutine("ShakeScreen");

        Assets.Scripts.Controllers.GameController.Instance.DoAfterGivenTime(0.2f, () =>
        {
            StopCoroutine("ShakeScreen");
        });
    }

    public IEnumerator ShakeScreen()
    {
        while (true)
        {
            // With a hardness of 3, the camera alternates each fixed update between x and y
            // offsets from 1 to 3 and from -3 to -1, always at z -10.
            Cam.localPosition = new Vector3(Random.Range(1, ShkeHardness), Random.Range(1, ShkeHardness), -10);
            yield return new WaitForFixedUpdate();

            Cam.localPosition = new Vector3(Random.Range(-ShkeHardness, -1), Random.Range(-ShkeHardness, -1), -10);
            yield return new WaitForFixedUpdate();
        }
    }
    #endregion
}
