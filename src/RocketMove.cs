using UnityEngine;

/// <summary>
/// An armed rocket. Once a drawn line touches it, it flies off along its up direction at Speed
/// (canvas units per second) and carries the line's body with it.
/// </summary>
public class RocketMove : MonoBehaviour
{
    public float Speed = 600;
    private Rigidbody2D mLine;
    private bool mIsFly;

    public void SetTriggerLine(Rigidbody2D line)
    {
        mLine = line;
        mIsFly = true;
    }

    void Update()
    {
        if (!mIsFly)
        {
            return;
        }
        Vector3 from = transform.position;
        RectTransform rect = GetComponent<RectTransform>();
        rect.anchoredPosition += (Vector2)(rect.localRotation * Vector3.up) * Speed * Time.deltaTime;
        if (mLine != null)
        {
            mLine.transform.position += transform.position - from;
        }
    }
}
