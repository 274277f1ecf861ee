using UnityEngine;

/// <summary>
/// Tags a collider with what it is in the level and hands its 2D collision and trigger messages on
/// to its ED_ events, with itself as the second argument.
/// </summary>
public class ColliderMessage : MonoBehaviour
{
    public enum ColliderType
    {
        PlayerBall,
        Line,
        GravitySolid,
        DiePitfall,
        DieBorder,
        DestroyBorder,
        Rocket,
        AirFan,
        Conveyor,
        TipsLine,
        MountPoint,
        Antigravity,
    }

    public ColliderType mColliderType;

    public ED_2Param<Collision2D, ColliderMessage> ED_CollisionEnter2D;
    public ED_2Param<Collision2D, ColliderMessage> ED_CollisionStay2D;
    /// <summary>
    /// A collision begins with an object that has a tag.
    /// </summary>
    public ED_2Param<Collision2D, ColliderMessage> ED_CollisionTag;
    public ED_2Param<Collider2D, ColliderMessage> ED_TriggerEnter2D;
    public ED_2Param<Collider2D, ColliderMessage> ED_TriggerStay2D;
    public ED_2Param<Collider2D, ColliderMessage> ED_TriggerExit2D;

    void OnCollisionEnter2D(Collision2D other)
    {
        if (ED_CollisionEnter2D != null)
        {
            ED_CollisionEnter2D(other, this);
        }
        if (ED_CollisionTag != null && other.gameObject.tag != "Untagged")
        {
            ED_CollisionTag(other, this);
        }
    }

    void OnCollisionStay2D(Collision2D other)
    {
        if (ED_CollisionStay2D != null)
        {
            ED_CollisionStay2D(other, this);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (ED_TriggerEnter2D != null)
        {
            ED_TriggerEnter2D(other, this);
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (ED_TriggerStay2D != null)
        {
            ED_TriggerStay2D(other, this);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (ED_TriggerExit2D != null)
        {
            ED_TriggerExit2D(other, this);
        }
    }
}
