/*
 * Connects Firebase Cloud Messaging to the game. Start subscribes two handlers. A new registration
 * token is forwarded to DataManager in a coroutine. Incoming message data is scanned for two keys:
 * a "url" value is opened with Application.OpenURL, and a "present" value is handed to
 * PromoManager once the Home scene is active. Other keys and empty values are ignored.
 */
using Firebase.Messaging;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FCM_Manager : MonoBehaviour
{
    public void Start()
    {
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        Debug.Log("Received Registration Token: " + token.Token);
        StartCoroutine(DataManager.ins.SetPushToken(token.Token));
    }
    
    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        Debug.Log("Received a new message from: " + e.Message.From);
        
        if (e.Message.Data.Count > 0)
        {
            foreach (KeyValuePair<string, string> iter in e.Message.Data)
            {
                if (iter.Key.Equals("url"))
                {
                    if (!string.IsNullOrEmpty(iter.Value))
                    {
                        Application.OpenURL(iter.Value);
                    }
                }
                else if (iter.Key.Equals("present"))
                {
                    if (!string.IsNullOrEmpty(iter.Value))
                    {
                        StartCoroutine(GetPushPromo(iter.Value));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Polls every 0.1 seconds until GameController reports the Home scene, then passes the value
    /// on. Each "present" entry gets its own waiting coroutine.
    /// </summary>
    IEnumerator GetPushPromo(string value)
    {
        while (true)
        {
            if (GameController.ins.GetActiveScene() == "Home")
            {
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }
        PromoManager.ins.GetTargetPromo(value);
    }
}
