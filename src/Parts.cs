/*
 * Drives one SpriteRenderer layer of the character figure. SetThisChangeParts applies a
 * ChangeParts entry's sprite, local offset and sorting offset, in that order. Colors pass down to
 * every child, and each child must carry a Parts component. Sorting orders come from a fixed base
 * for each PARTS value, except Body, which stacks on its parent's current order.
 */
using UnityEngine;

public class Parts : MonoBehaviour
{
    public PARTS sort;
    ChangeParts thisChangeParts;
    SpriteRenderer spriteRen;

    private void Awake()
    {
        spriteRen = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// The sprite is read from SourceManager's cache, so it must already be loaded under the
    /// ChangeParts file name. SetColor and the getters below also need this call to have run first.
    /// </summary>
    public void SetThisChangeParts(ChangeParts value)
    {
        thisChangeParts = value;
        SetSprite(SourceManager.ins.GetSourceSprite(thisChangeParts.GetTargetFileName()));
        SetRelativePosition(thisChangeParts.GetRelativePosi());
        SetSortingOrder(value.GetSortingOrderCompensation());
    }
    public void SetSprite(Sprite value)
    {
        spriteRen.sprite = value;
    }
    /// <summary>
    /// Only colorable parts are tinted, but the call always recurses into children, so a
    /// non-colorable parent still passes the color on.
    /// </summary>
    public void SetColor(Color32 value)
    {
        if(GetIsAbleColoring())
        {
            spriteRen.color = value;
        }
        if(transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).GetComponent<Parts>().SetColor(value);
            }
        }
    }
    /// <summary>
    /// Non-Body parts add value to their base from the table; for example, a Top with value 2 gets
    /// 180 + 2 = 182. A Body part's parent must be a Parts: with the parent at 182 and value 1, the
    /// Body gets 183.
    /// </summary>
    public void SetSortingOrder(int value)
    {
        if(sort != PARTS.Body)
        {
            spriteRen.sortingOrder = GetStandardSortingLayer() + value;
        }
        else
        {
            spriteRen.sortingOrder = transform.parent.GetComponent<Parts>().GetSortingOrder() + value;
        }
    }
    /// <summary>
    /// Sets the order directly, with no per-sort base added.
    /// </summary>
    public void ModifySortingOrder(int value)
    {
        spriteRen.sortingOrder = value;
    }
    public void SetRelativePosition(Vector3 value)
    {
        transform.localPosition = value;
    }
    /// <summary>
    /// Only alpha changes, so a tint set by SetColor survives hiding and showing.
    /// </summary>
    public void SetVisible(bool onoff)
    {
        if (onoff)
        {
            Color temp = spriteRen.color;
            temp.a = 1;
            spriteRen.color = temp;
        }
        else
        {
            Color temp = spriteRen.color;
            temp.a = 0;
            spriteRen.color = temp;
        }
    }
    public bool GetIsAbleColoring()
    {
        return thisChangeParts.GetIsAbleColoring();
    }
    public bool GetIsChangable()
    {
        return thisChangeParts.GetIsChangable();
    }
    public PARTS GetSort()
    {
        return sort;
    }
    public string GetFileName()
    {
        return thisChangeParts.GetTargetFileName();
    }
    /// <summary>
    /// Higher values draw in front. BackgroundEffect (-40), Wing (-20) and HairBack (-1) sit behind
    /// Body at 0, and FaceEffect at 1 sits just in front. Above that come the face (30–90), legs
    /// (110–160), torso (170–210) and neck (220–240), then HairSuperFront 250, HairDeco 260 and Hat
    /// 280. Unlisted sorts get 0.
    /// </summary>
    public int GetStandardSortingLayer()
    {
        int temp = 0;
        switch (sort)
        {
            case PARTS.BackgroundEffect:
                temp = -40;
                break;
            case PARTS.Wing:
                temp = -20;
                break;
            case PARTS.Body:
                temp = 0;
                break;
            case PARTS.HairBack:
                temp = -1;
                break;
            case PARTS.HairFront:
                temp = 20;
                break;
            case PARTS.HairDeco:
                temp = 260;
                break;
            case PARTS.Hat:
                temp = 280;
                break;
            case PARTS.HairSuperFront:
                temp = 250;
                break;
            case PARTS.FaceEffect:
                temp = 1;
                break;
            case PARTS.Eye:
                temp = 30;
                break;
            case PARTS.EyeBrow:
                temp = 33;
                break;
            case PARTS.EyeDeco:
                temp = 40;
                break;
            case PARTS.Mouth:
                temp = 50;
                break;
            case PARTS.FaceDeco:
                temp = 90;
                break;
            case PARTS.NeckDeco:
                temp = 220;
                break;
            case PARTS.Scarf:
                temp = 240;
                break;
            case PARTS.TopInner:
                temp = 170;
                break;
            case PARTS.Top:
                temp = 180;
                break;
            case PARTS.Vest:
                temp = 200;
                break;
            case PARTS.Outer:
                temp = 210;
                break;
            case PARTS.Socks:
                temp = 110;
                break;
            case PARTS.ShoesLow:
                temp = 120;
                break;
            case PARTS.PantsTight:
                temp = 130;
                break;
            case PARTS.ShoesHigh:
                temp = 140;
                break;
            case PARTS.PantsWide:
                temp = 150;
                break;
            case PARTS.Skirt:
                temp = 160;
                break;
            default:
                temp = 0;
                break;
        }
        return temp;
    }
    public int GetSortingOrder()
    {
        return spriteRen.sortingOrder;
    }
    /// <summary>
    /// Returns the order of the last child if there is one, otherwise this part's own order; that
    /// last child must carry a Parts.
    /// </summary>
    public int GetLastSoringOrder()
    {
        if(transform.childCount < 1)
        {
            return GetSortingOrder();
        }
        else
        {
            return transform.GetChild(transform.childCount - 1).GetComponent<Parts>().GetSortingOrder();
        }
    }
}
