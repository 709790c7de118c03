/*
 * Keeps a Text showing the player's Bronze gacha coin count, read from DataManager every half
 * second while the object is active. Awake caches the Text so it exists before Start launches the
 * loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaCoinText : MonoBehaviour
{
    Text thisText;

    private void Awake()
    {
        thisText = GetComponent<Text>();
    }

    void Start()
    {
        StartCoroutine(CheckingCoin());
    }

    IEnumerator CheckingCoin()
    {
        while(true)
        {
            thisText.text = DataManager.ins.GetGahcaCoinNumber(GACHACOINRATING.Bronze).ToString();
            yield return new WaitForSeconds(0.5f);
        }
    }
}
