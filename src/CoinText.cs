/*
 * Keeps a Text showing the player's coin total by polling DataManager every half second, so the
 * value stays current without any change notification.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class CoinText : MonoBehaviour {
    Text thisText;

    private void Awake() {
        // Cached in Awake so the Text exists before Start launches the polling loop.
        thisText = GetComponent<Text>();
    }

    private void Start() {
        StartCoroutine(CheckingCoin());
    }

    IEnumerator CheckingCoin() {
        // Runs until the object is disabled or destroyed, so changes appear within about 0.5
        // seconds.
        while (true) {
            thisText.text = DataManager.ins.GetCoin().ToString();
            yield return new WaitForSeconds(0.5f);
        }
    }
}
