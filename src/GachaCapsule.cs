/*
 * Plays the capsule's reveal when it lands. Any 2D collision starts ShowResult, which fades in the
 * back light and opens the result panel. It then resets the capsule to its start position and
 * hides its parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaCapsule : MonoBehaviour
{
    public SpriteRenderer backLightSprRen;
    Vector3 iniPosi = new Vector3(0, 6.5f, 0);
    public GameObject gachaResultPanelObj;

    private void OnCollisionEnter2D(Collision2D collision) 
    {
        StartCoroutine(ShowResult());
    }

    IEnumerator ShowResult()
    {
        backLightSprRen.gameObject.SetActive(true);

        Color newColor = backLightSprRen.color;
        
        // Alpha rises by 0.04 per fixed step, so after 25 steps it reaches 25 × 0.04 = 1.0, which
        // is fully opaque.
        for (int i = 1; i <= 25; i++)
        {
            newColor.a = i * 0.04f;
            backLightSprRen.color = newColor;
            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(0.2f);

        backLightSprRen.gameObject.SetActive(false);
        gachaResultPanelObj.SetActive(true);

        // Restores the start height for the next drop. Deactivating the parent also makes this
        // object inactive, so nothing in this coroutine may follow.
        transform.localPosition = iniPosi;
        transform.parent.gameObject.SetActive(false);
    }
}
