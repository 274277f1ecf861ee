/*
 * Spawns one falling coin for ObjectFallCoin and launches it down the dispenser's axis with a
 * random sideways nudge; Create stores the direction transform that Start reads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

class ObjectCoin : EffectWidget
{
    public Transform fallcoinTran;
    public static ObjectCoin Create(ObjectFallCoin fallcoin, Transform tran)
    {
        GameObject _Obj = Common.InstantiateDump("UI/Prefab/Object/Object_Coin", fallcoin.transform.parent.gameObject);
        // As the first sibling, the coin is drawn behind the dispenser.
        _Obj.transform.SetAsFirstSibling();

        _Obj.transform.Find("icon").localPosition = fallcoin.ObjIcon.localPosition + tran.up * -100.0f;
        ObjectCoin _ObjectCoin = _Obj.AddComponent<ObjectCoin>();
        _ObjectCoin.fallcoinTran = tran;

        return _ObjectCoin;
    }

    void Start()
    {
        RectTransform Icon = WJUtils.FindComponent<RectTransform>(gameObject, "icon");
        // The velocity is 10 along -up plus 0.5 along right or -right; Random.Range(0, 10) < 5
        // picks each side for 5 of the 10 values.
        Icon.GetComponent<Rigidbody2D>().velocity = fallcoinTran.up * -10.0f + fallcoinTran.right * 0.5f * (UnityEngine.Random.Range(0, 10) < 5 ? -1 : 1);
    }
}
