/*
 * Starts a stage through PlayManager.StartStage whenever this object is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameHamBarGar
{
    public class StageStarting : MonoBehaviour
    {
        private void OnDisable()
        {
            PlayManager.ins.StartStage();
        }
    }
}
