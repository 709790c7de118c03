using UnityEngine;
using UnityEngine.SceneManagement;

// 모든 것들에서 모두 이 부모에 속해야 함
public class RootManager : MonoBehaviour
{
    // 스크린 확장의 성질을 이용할지 말지를 결정하는 변수, 게임 성질에 따라 true or false 값을 넣어준다
    // True -> 최대 스케일 > 1, False -> 최대 스케일 = 1
    public bool isForcedExpand;

    // 기준이 되는 화면 속성. 해상도
    public int screenWidth;
    public int screenHeight;

    // 최초 한 번만 실행
    private void Awake()
    {
        // 화면이 자동으로 꺼지지 않도록 설정
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Runs once in Awake, so a later rotation or resolution change is not picked up and the
        // scale keeps its first value.
        SetScreen();
    }

    private void SetScreen()
    {
        // 디바이스의 해상도를 읽어옴
        float width = Screen.width;
        float height = Screen.height;

        // 디바이스의 높이를 슬라이스 높이로 나눈다(이 슬라이스의 높이는 100픽셀)
        Camera.main.orthographicSize = height / 200f;

        // 현재 디바이스의 높이와 기준으로 삼은 높이의 비율 확인
        float fby = height / screenHeight;

        // 비율만큼 현재 디바이스로 확대하거나 축소함
        transform.localScale = new Vector2(fby, fby);

        // 위 공식으로 높이는 항상 기준 높이와 맞춘 상태로 출력됨, 문제는 가로 = 높이 × 1.4~1.6이므로 가로가 더 늘어날 경우가 있는데, 이것을 보정하기위해 다음 공식을 입력함
        if (width < height * screenWidth / screenHeight)
        {
            // 현재 길이의 스케일이 보정되고 난 다음의 카메라 높이를 구함(보정되는 작업의 역순)
            float camSize = Camera.main.orthographicSize * screenWidth / screenHeight;

            // 위 값에 곱해서 1이 되는 수
            float scale = width / (camSize * 200f);

            transform.localScale = new Vector2(fby * scale, fby * scale);
        }

        // 화면 확장의 성질을 처리하는 루틴, 스케일이 1보다 큰 상황에서 이 성질을 확인하는 부분
        if (!isForcedExpand)
        {
            // Only the x axis is checked; x and y are always set equal above.
            if (transform.localScale.x > 1)
            {
                transform.localScale = new Vector2(1, 1);
            }
        }
    }
}
