/*
 * Controls pausing through Time.timeScale, scene changes, and 2D gravity for particular scenes.
 * GainLoadCount moves from Init to Home on its second call made while Init is active.
 * GravityControl, registered in Awake, runs on every scene load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    public static GameController ins;

    /// <summary>
    /// Tracks Time.timeScale only as far as PauseGame and UnPauseGame set it.
    /// </summary>
    private bool isPaused; //  게임 일지정지
    private int loadCount;

    private void Awake()
    {
        ins = this;
        SceneManager.sceneLoaded += GravityControl;
    }


    // 게임 일지정지
    public void PauseGame()
    {
        Time.timeScale = 0f;
        isPaused = true;
    }
    public void UnPauseGame()
    {
        Time.timeScale = 1f;
        isPaused = false;
    }
    public bool GetIsPaused()
    {
        return isPaused;
    }

    // 로드 횟수 증가시켜서 로딩씬 이동시킴
    public void GainLoadCount()
    {
        if (SceneManager.GetActiveScene().name == "Init")
        {
            loadCount += 1;
            // Two loads are required; DataManager.LoadData supplies one of them.
            if (loadCount >= 2)
            {
                LoadHomeScene();
            }
        }
    }
    public void LoadHomeScene()
    {
        if (SceneManager.GetActiveScene().name == "Init" && loadCount >= 2)
        {
            SceneManager.LoadScene("Home");
        }
    }

    // 타겟 씬으로 이동
    public void LoadTargetScene(string value)
    {
        SceneManager.LoadScene(value);
    }

    public string GetActiveScene()
    {
        return SceneManager.GetActiveScene().name;
    }

    // 행바가르에 g=9.81대신 g=-24 부여
    // 가챠에 g=9.81
    private void GravityControl(Scene scene, LoadSceneMode mode)
    {
        // Other scenes keep whatever gravity was set last.
        if(scene.name=="HamBarGar_Play")
        {
            Vector2 gravity = Physics2D.gravity;
            Transform rootTrans = GameObject.FindGameObjectWithTag("Root").transform;
            // Scales by the Root object's y scale: at a scale of 0.5, gravity becomes -12.
            gravity.y = -24f * rootTrans.localScale.y;
            Physics2D.gravity = gravity;
        }
        else if(scene.name=="Gacha")
        {
            Vector2 gravity = Physics2D.gravity;
            gravity.y = -9.81f;
            Physics2D.gravity = gravity;
        }
    }
}
