/*
 * Owns the pause flag that PlayManager's timer and FinishStage read. It creates popups by cloning
 * entries of popupObjs, indexed by POPUPSORT value, as children of this object. Escape pauses once
 * and shows the quitting popup, while PauseWithoutPopup only sets the flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameHamBarGar
{
    public class UI_Popup : MonoBehaviour
    {
        public static UI_Popup ins;
        public GameObject[] popupObjs;
        bool isPaused;

        private void Awake()
        {
            ins = this;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                DoPauseGame();
            }
        }

        public void DoPauseGame()
        {
            // While already paused, Escape here does nothing, so repeated presses never stack
            // quitting popups.
            if (!isPaused)
            {
                PauseGame();
            }
        }

        public void PauseGame()
        {
            ShowPopup(POPUPSORT.QUTTINGPOPUP);
            isPaused = true;
        }

        public void PauseWithoutPopup()
        {
            isPaused = true;
        }

        public void UnPauseGame()
        {
            isPaused = false;
        }

        public bool GetIsPaused()
        {
            return isPaused;
        }

        public void ShowPopup(POPUPSORT sort)
        {
            Instantiate(popupObjs[(int)sort], transform);
        }

        public void ShowPopup(POPUPSORT sort, string content)
        {
            GameObject go = Instantiate(popupObjs[(int)sort], transform);
            // The text goes to the first Text found on the clone or its children.
            go.GetComponentInChildren<Text>().text = content;
        }

        public void DestroyLastPopup()
        {
            // Removes the most recently added child, which is usually the newest popup.
            Destroy(transform.GetChild(transform.childCount - 1).gameObject);
        }
    }
}
