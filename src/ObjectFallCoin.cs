/*
 * Runs a coin dispenser. It shows a three-digit coin count on slot reels, and when started it tips
 * a rocker and releases coins one at a time, then runs a countdown. Start reads position, rotation
 * and CoinCount, reports the count through Callback, and sets the reels without animation. After
 * StartEffect's rocker tween ends, three bottom colliders are hidden. StartCreateCoin then spawns
 * a coin, lowers the count and reschedules itself every CoinGapTime until the count reaches zero.
 * Update then counts whole seconds down from 5 and passes 3, 2, 1 and 0 to LevelUI.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class ObjectFallCoin : EffectWidget
{
    public JsonData Json_LineData;

    public RectTransform ObjIcon;
    /// <summary>
    /// The seconds between coins. It is also the reel step time and, multiplied by the count, the
    /// length of the coin stack's slide.
    /// </summary>
    const float CoinGapTime = 0.1f;
    int CoinCount;
    Slots slots1;
    Slots slots2;
    Slots slots3;
    Transform coins;
    Transform coinsend;
    /// <summary>
    /// For example, 25 coins give 2.5 s, the time needed to release them all at one per 0.1 s.
    /// </summary>
    float coinMoveTime;
    bool IsStartCountDown;
    float StartCountDownTime;
    float StartCountDownLastTime;

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();
        InitUI();
    }

    protected override void SuperOnStart()
    {
        base.SuperOnStart();

        InitData();
    }

    void InitUI()
    {
        ObjIcon = WJUtils.FindComponent<RectTransform>(gameObject, "ObjIcon");
    }

    /// <summary>
    /// Called once from InitData with the starting coin count, so it must be assigned before Start
    /// to receive it.
    /// </summary>
    public ED_Void_I Callback;

    public void InitData()
    {
        string[] _PosList = Json_LineData["pos"].ToString().Split('|');
        float _rotation = float.Parse(Json_LineData["rotate"].ToString());
        CoinCount = int.Parse(Json_LineData["CoinCount"].ToString());

        // The count is reported before the reels and layout are set up.
        if (Callback != null) Callback(CoinCount);

        slots1 = transform.Find("ObjIcon/number1").GetComponent<Slots>();
        slots1.gapTime = CoinGapTime;

        slots2 = transform.Find("ObjIcon/number2").GetComponent<Slots>();
        slots2.gapTime = CoinGapTime;

        slots3 = transform.Find("ObjIcon/number3").GetComponent<Slots>();
        slots3.gapTime = CoinGapTime;
        ShowCoinNumber(false);

        ObjIcon.anchoredPosition = new Vector2(float.Parse(_PosList[0]), float.Parse(_PosList[1]));
        ObjIcon.transform.localEulerAngles = new Vector3(0f, 0f, _rotation);

        coins = transform.Find("ObjIcon/mask/coins");
        coinsend = transform.Find("ObjIcon/mask/coinsend");
        coinMoveTime = CoinCount * CoinGapTime;
    }

    public void StartEffect()
    {
        Common.PlaySoundEffect("SFX:rocker");
        Transform rocket = transform.Find("ObjIcon/rocker");
        Transform rocketend = transform.Find("ObjIcon/rockerend");
        // The rocker turns in 1 s and the stack slide waits the same 1 s, so the slide starts when
        // StartEffectFinish begins spawning coins.
        rocket.DORotate(rocketend.rotation.eulerAngles, 1.0f).onComplete += StartEffectFinish;
        coins.DOLocalMoveY(coinsend.localPosition.y, coinMoveTime).SetDelay(1.0f);
    }

    private void StartCreateCoin()
    {
        // Reached after the last coin, or at once if the JSON count was 0; it starts a 5-step
        // countdown in Update.
        if(CoinCount == 0)
        {
            StartCountDownLastTime = 5.0f;
            IsStartCountDown = true;
            return;
        }


        ObjectCoin _ObjectCoin = ObjectCoin.Create(this, ObjIcon);
        CoinCount--;
        ShowCoinNumber(true);
        // Invoke uses the method name as a string, so renaming StartCreateCoin stops the chain
        // without a compile error.
        Invoke("StartCreateCoin", CoinGapTime);
    }

    void ShowCoinNumber(bool PlayEffect)
    {
        // The count is split into three digits, e.g. 123 gives 1, 2, 3 and 7 gives 0, 0, 7.
        int n1 = (CoinCount <= 99) ? 0 : CoinCount / 100;
        int n2 = (CoinCount <= 9) ? 0 : (CoinCount % 100 / 10);
        int n3 = CoinCount % 10;
        // Each coin passes true and the setup in InitData passes false, so only changes during
        // release go through MoveTo.
        if (PlayEffect)
        {
            slots1.MoveTo(n1);
            slots2.MoveTo(n2);
            slots3.MoveTo(n3);
        }
        else
        {
            slots1.GoTo(n1);
            slots2.GoTo(n2);
            slots3.GoTo(n3);
        }
    }

    private void StartEffectFinish()
    {
        // The colliders are deactivated before the first coin is created.
        transform.Find("ObjIcon/bottom/collider1").gameObject.SetActive(false);
        transform.Find("ObjIcon/bottom/collider2").gameObject.SetActive(false);
        transform.Find("ObjIcon/bottom/collider3").gameObject.SetActive(false);
        StartCreateCoin();
    }

    void Update()
    {
        if (!IsStartCountDown) return;

        // Frame time adds up, and each full second is subtracted rather than reset, so the
        // leftover fraction carries into the next second.
        StartCountDownTime += Time.deltaTime;

        if(StartCountDownTime >= 1.0f)
        {
            StartCountDownTime -= 1.0f;
            StartCountDownLastTime -= 1.0f;
            // The value steps 4, 3, 2, 1, 0, and only 3 and below are shown, so 4 is skipped.
            if (StartCountDownLastTime <= 3 && LevelUI.Inst != null)
            {
                LevelUI.Inst.CutDown((int)StartCountDownLastTime);
            }
            // The countdown ends once it has shown 0.
            IsStartCountDown = StartCountDownLastTime > 0;
        }
    }
}
