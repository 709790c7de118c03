/*
 * Draws a color-type clothing item as a bottle. The bottle sprite is picked by indexing
 * bottleSprites with the item's sort as an integer, and the liquid image is tinted with the item's
 * color.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorItemImageMaker : MonoBehaviour
{
    public Sprite[] bottleSprites;
    public Image bottleImage;
    public Image liquidImage;
    
    public void SetThisColorImage(int IDValue)
    {
        Clothing clothing = SourceManager.ins.GetClothing(IDValue);

        bottleImage.sprite = bottleSprites[(int)clothing.GetSort()];
        
        liquidImage.color = clothing.GetColor();
    }
}
