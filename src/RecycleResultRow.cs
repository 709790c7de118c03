/*
 * Fills one row of the recycle result with a piece icon and a label for the rating, followed by
 * the amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecycleResultRow : MonoBehaviour {
    public Image pieceImg;
    public Text pieceResultNumText;
    public Sprite[] pieceSprs;

    public void SetPieceResultRow(GACHACOINRATING ratingValue, int numValue) {
        // The rating's enum value picks the sprite, so pieceSprs needs one entry per rating in
        // enum order.
        pieceImg.sprite = pieceSprs[(int)ratingValue];
        string str = string.Empty;
        switch (ratingValue) {
            case GACHACOINRATING.Bronze:
                str = "일반 조각 X";
                break;
            case GACHACOINRATING.Silver:
                str = "실버 코인 조각 X";
                break;
            case GACHACOINRATING.Gold:
                str = "골드 코인 조각 X";
                break;
            case GACHACOINRATING.Prism:
                str = "프리즘 코인 조각 X";
                break;
            default:
                str = "브론즈 코인 조각 X";
                break;
        }
        // Example: Bronze with 7 gives "일반 조각 X7".
        str += numValue;

        pieceResultNumText.text = str;
    }
}
