using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One rolling digit of a counter, shown by the Text on the same object. MoveTo rolls through the
/// digits in between within gapTime; GoTo shows the digit at once.
/// </summary>
public class Slots : MonoBehaviour
{
    public float gapTime;
    private float mValue;

    public void MoveTo(int digit)
    {
        Text text = GetComponent<Text>();
        DOTween.Kill(text);
        DOTween.To(() => { return mValue; }, (a) =>
        {
            mValue = a;
            text.text = Mathf.RoundToInt(a).ToString();
        }, digit, gapTime).SetEase(Ease.Linear).SetId(text);
    }

    public void GoTo(int digit)
    {
        Text text = GetComponent<Text>();
        DOTween.Kill(text);
        mValue = digit;
        text.text = digit.ToString();
    }
}
