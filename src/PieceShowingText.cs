/*
 * Shows one gacha coin count for the chosen rating: either loose pieces or whole coins, depending
 * on isPiece.
 */
using UnityEngine;
using UnityEngine.UI;

public class PieceShowingText : MonoBehaviour {
    public bool isPiece;
    public GACHACOINRATING sort;
    public Text thisText;

    /// <summary>
    /// It refreshes only when enabled; while it stays active, other code must call UpdatePieceText.
    /// </summary>
    private void OnEnable() {
        UpdatePieceText();
    }

    public void UpdatePieceText() {
        // True shows the piece count; false shows the number of whole coins.
        if (isPiece) {
            thisText.text = DataManager.ins.GetGachaCoinPieceNumber(sort).ToString();
        }
        else {
            thisText.text = DataManager.ins.GetGahcaCoinNumber(sort).ToString();
        }        
    }
}
