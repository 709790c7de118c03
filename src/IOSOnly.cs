/*
 * Removes its own GameObject as soon as Start runs.
 */
using UnityEngine;

public class IOSOnly : MonoBehaviour {

    void Start() {
        Destroy(gameObject);
    }
}
