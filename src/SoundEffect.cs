/*
 * Plays the assigned AudioSource, then a coroutine checks after each physics step and destroys
 * this GameObject once playback has stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SoundEffect : MonoBehaviour
{
    public AudioSource thisAudioSource;

    public void StartPlay()
    {
        thisAudioSource.Play();
        StartCoroutine(CheckIsPlaying());
    }

    private IEnumerator CheckIsPlaying()
    {
        while (true)
        {
            // Polling ends with the object, since destroying it also stops its coroutines.
            yield return new WaitForFixedUpdate();
            if (!thisAudioSource.isPlaying)
            {
                Destroy(gameObject);
            }
        }
    }
}
