/*
 * Destroys its own GameObject destroyingTime seconds after Start, with the wait running in a
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameHamBarGar
{
    public class SoonDestroyPopup : MonoBehaviour
    {
        public float destroyingTime;

        void Start()
        {
            StartCoroutine(SoonDestroyThis());
        }

        IEnumerator SoonDestroyThis()
        {
            yield return new WaitForSeconds(destroyingTime);
            Destroy(gameObject);
        }
    }
}
