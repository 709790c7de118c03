/*
 * Plays the sound effect chosen in the inspector whenever this UI element is clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSound : MonoBehaviour, IPointerClickHandler
{
    public SE sort;

    public void OnPointerClick(PointerEventData eventData)
    {
        SoundManager.ins.PlaySoundEffect(sort);
    }
}
