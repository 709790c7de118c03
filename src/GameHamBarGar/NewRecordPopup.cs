using UnityEngine;
using UnityEngine.UI;

namespace GameHamBarGar
{
    public class NewRecordPopup : MonoBehaviour
    {
        public Text recordText;

        // Start is called before the first frame update
        void Start()
        {
            // Shows the score as it stands when the popup is created, with thousands separators.
            recordText.text = PlayManager.ins.GetScore().ToString("N0");
        }
    }
}
