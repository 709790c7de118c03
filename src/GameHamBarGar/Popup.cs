/*
 * Destroys its own GameObject whenever it is disabled, so hiding it removes it.
 */
using UnityEngine;

namespace GameHamBarGar
{
    public class Popup : MonoBehaviour
    {
        private void OnDisable()
        {
            Destroy(gameObject);
        }
    }
}
