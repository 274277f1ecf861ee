/*
 * Draws a bar by resizing FillRect each frame to a fraction of BackGroud's width.
 */
using UnityEngine;

public class UGUISlider : MonoBehaviour
{
    public RectTransform FillRect;
    public RectTransform BackGroud;
    public float Value = 1;
    public float MaxValue = 1;
    void Update()
    {
        float NewValue=0;
        if (Value > MaxValue)
        {
            NewValue = MaxValue;
        }
        else
        {
            NewValue = Value;
        }
        // Value 0.5 on a 200×20 background gives 100×20; MaxValue only caps Value and does not
        // divide it.
        FillRect.sizeDelta = new Vector2(NewValue * BackGroud.sizeDelta.x, BackGroud.sizeDelta.y);
    }

}
