using UnityEngine;

public class Popup : MonoBehaviour
{
    public POPUP sort; // 팝업 종류 {PopupManager가 찾고 닫을 때 사용}
}
