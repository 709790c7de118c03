/*
 * Relays a parameterless event: OnTaskEvent invokes every OnTask subscriber and throws when there
 * are none.
 */
using UnityEngine;

public class EventManager : MonoBehaviour
{
    public static EventManager ins;

    public delegate void TaskEvent();
    public event TaskEvent OnTask;
    private void Awake()
    {
        ins = this;
    }
    public void OnTaskEvent()
    {
        OnTask();
    }
}
