using UnityEngine;
using UnityEngine.UI;

// 가로, 세로 스크롤 뷰에서 자동으로 콘텐츠 박스의 크기를 조절해주는 스크립트
public class ScrollViewContentsBox : MonoBehaviour
{
    // 각 스크롤의 방향과 가로, 세로 방향일 경우 1줄에 배치되어있는 혹은 목표로 하는 양 값
    public bool vertical;
    public bool horizontal;
    public int cellNumberOnOneLine;

    // 본인 자신의 컴포넌트들과 이전 Rect값, grid는 그냥 grid
    RectTransform rect;
    Vector2 rectSizeDelta;
    GridLayoutGroup grid;

    // 처음 생성시 컴포넌트들 로드
    private void Awake()
    {
        // Requires RectTransform and GridLayoutGroup on this object; without them the method does
        // nothing.
        rect = GetComponent<RectTransform>();
        // The size as set in the editor, so the axis that is not recalculated keeps its original
        // value.
        rectSizeDelta = rect.sizeDelta;
        grid = GetComponent<GridLayoutGroup>();
    }

    // 이후 생성 , 활성시마다 정리
    private void OnEnable()
    {
        // Counts children only at enable time; call DoArrayChildrenObjects again after adding or
        // removing items.
        DoArrayChildrenObjects();
    }

    // 가로, 세로 방향에 정렬된 오브젝트들 정돈
    public void DoArrayChildrenObjects()
    {
        if (rect != null && grid != null)
        {
            // 1줄당 개수가 0으로 입력된 경우 1로 처리
            if (cellNumberOnOneLine == 0)
            {
                cellNumberOnOneLine = 1;
            }

            // 세로 방향일 경우
            if (vertical)
            {
                // 위, 아래 마진
                float marginVer = grid.padding.top + grid.padding.bottom;

                // 위 아래 간격
                float cellHei = grid.cellSize.y;
                float spaceHei = grid.spacing.y;

                // 필요한 줄 개수를 계산해준다
                float rowNumber = transform.childCount / cellNumberOnOneLine;
                // Only a partly filled last line adds a row; with one cell per line the count is exact.
                if (transform.childCount % cellNumberOnOneLine != 0)
                {
                    rowNumber += 1;
                }
                
                // Five items of height 100 with spacing 10 and padding 20: 20 + 110 × 5 + 5 = 575.
                rectSizeDelta.y = marginVer + (cellHei + spaceHei) * rowNumber + 5; // 계산 후 목표치 확인
                rect.sizeDelta = rectSizeDelta; // 이후 Rect 필드에 덮어씌운다
            }

            // 가로 방향일 경우
            if (horizontal)
            {
                // 좌, 우 마진
                float marginWid = grid.padding.left + grid.padding.right;

                // 양 옆 간격
                float cellWid = grid.cellSize.x;
                float spaceWid = grid.spacing.x;

                // 필요한 줄 개수를 계산해준다
                float rowNumber = transform.childCount / cellNumberOnOneLine;
                if (transform.childCount % cellNumberOnOneLine != 0)
                {
                    rowNumber += 1;
                }

                // Trailing spacing after the last cell plus 5 units of slack are included.
                rectSizeDelta.x = marginWid + (cellWid + spaceWid) * rowNumber + 5;

                rect.sizeDelta = rectSizeDelta;
            }
        }
    }
}
