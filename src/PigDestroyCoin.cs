using UnityEngine;

/// <summary>
/// The pig's coin slot: a coin that enters it is removed and counted by the pig.
/// </summary>
class PigDestroyCoin : MonoBehaviour
{
    public ObjectPig pig;

    void OnTriggerEnter2D(Collider2D other)
    {
        ObjectCoin coin = other.GetComponentInParent<ObjectCoin>();
        if (coin != null)
        {
            Destroy(coin.gameObject);
            pig.InCoins();
        }
    }
}
