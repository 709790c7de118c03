/*
 * Title screen for the part-time minigames. It stops background music on start and returns to the
 * home scene on Escape or on a call. It loads the play scene chosen by the sort field only while
 * PartTimeManager reports a remaining count, and otherwise shows the notice popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameHellStore
{
    public class TitleManager : MonoBehaviour
    {
        public PARTTIME sort;

        public GameObject partTimeNoticePopup;

        private void Start()
        {
            SoundManager.ins.StopBGM();
        }

        public void LoadPlayScene()
        {
            if (PartTimeManager.ins.GetCount(sort) > 0)
            {
                if (sort == PARTTIME.HellStore)
                    SceneManager.LoadScene("HellStore_Play");

                else if (sort == PARTTIME.HamBarGar)
                    SceneManager.LoadScene("HamBarGar_Play");
            }
            else
                partTimeNoticePopup.SetActive(true);
        }
        public void LoadHomeScene()
        {
            SceneManager.LoadScene("Home");
        }
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                LoadHomeScene();
                return;
            }
        }
    }
}
