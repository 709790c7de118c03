/*
 * Destroys its own GameObject half a second after Start, with the wait running in a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameHellStore
{
    public class MissionEndPopup : MonoBehaviour
    {
        void Start()
        {
            StartCoroutine(CheckDestroy());
        }

        IEnumerator CheckDestroy()
        {
            yield return new WaitForSeconds(0.5f);
            Destroy(gameObject);
        }
    }
}
