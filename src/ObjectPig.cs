/*
 * Drives a piggy-bank character whose Spine animation moves between idle, fidget and reaction
 * states while it counts coins against a target. SetTotalCoin must run before InCoins because it
 * is what finds the counter text. Update only plays fidgets while the pig is idle. ChangeAni
 * records the state in NowAni and treats win and the looping lose as final. Win and Lost set
 * IsStop; after that, coins are still counted but start no animation.
 */
using LitJson;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

internal class ObjectPig : EffectWidget {

    public JsonData Json_LineData;
    public RectTransform ObjIcon;
    SkeletonAnimation animation;

    const string ani_idle = "idle";

    /// <summary>
    /// Played once after 5 idle seconds.
    /// </summary>
    const string ani_Free1 = "Slightly01";
    const float ToFree1Time = 5;
    float nowIdleTime = 0;

    /// <summary>
    /// Looping fidget that starts after 10 seconds without DoOp. DoOp turns it into the one-shot
    /// ani_Free2_2.
    /// </summary>
    const string ani_Free2_1 = "Slightly02";
    const float ToFree2Time = 10;
    float nowNoOpTime = 0;
    const string ani_Free2_2 = "Slightly03";

    const string ani_incoin = "incoins";
    const string ani_lost = "lose";
    const string ani_lostLoop = "lose2";
    const string ani_win = "win";

    string NowAni = ani_idle;


    bool IsStop;
    Text coinNum;
    int getCoin;
    int totalCoin;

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
        transform.Find("ObjIcon/coins/destroy").gameObject.AddComponent<PigDestroyCoin>().pig = this;
        animation = transform.Find("ObjIcon/piggy").GetComponent<SkeletonAnimation>();
    }

    public void SetTotalCoin(int coin)
    {
        // The target is 60% of the given coins, truncated: 25 gives 15.
        totalCoin = (int)(coin * 0.6f);
        coinNum = transform.Find("ObjIcon/coinNum").GetComponent<Text>();
        coinNum.text = "0/" + totalCoin;
    }

    public void InitData()
    {
        string[] p_position = Json_LineData["pos"].ToString().Split('|');
        float lineRotate = float.Parse(Json_LineData["rotate"].ToString());

        ObjIcon.anchoredPosition = new Vector2(float.Parse(p_position[0]), float.Parse(p_position[1]));
        ObjIcon.localEulerAngles = new Vector3(0, 0, lineRotate);
    }


    public void OpenRigidbody()
    {
        ObjIcon.gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
    }

    private void Update()
    {
        // The timers only advance while idle, so they pause during any other animation. After the
        // first 5-second fidget, nowNoOpTime holds about 5. About 5 seconds later both limits tend
        // to be crossed in the same frame, and the second call then replaces Slightly01 with
        // Slightly02.
        if (NowAni == ani_idle)
        {
            nowIdleTime += Time.deltaTime;
            if (nowIdleTime >= ToFree1Time)
            {
                nowIdleTime = 0;
                ChangeAni(ani_Free1, false);
            }

            nowNoOpTime += Time.deltaTime;
            if (nowNoOpTime >= ToFree2Time)
            {
                nowNoOpTime = 0;
                ChangeAni(ani_Free2_1, true);
            }
        }
    }

    void ResetAllFreeTime()
    {
        nowIdleTime = 0;
        nowNoOpTime = 0;
    }

    void ChangeAni(string ani, bool IsLoop = true, string EndAni = "", bool EndAniIsLoop = true)
    {

        // Repeats are ignored, and once win or lose2 is playing nothing can replace it.
        if (NowAni == ani || NowAni == ani_win || NowAni == ani_lostLoop)
        {
            return;
        }

        NowAni = ani;
        if (!IsLoop)
        {
            // With an end animation, only EndAni is passed to Spine; ani stays in NowAni only
            // until the recursive call overwrites it. Lost uses this to go straight to the looping
            // lose2.
            if (EndAni != string.Empty)
            {
                ChangeAni(EndAni, EndAniIsLoop);
                return;
            }
            else
            {
                // One-shots return to idle when they finish. The guards above block this return if
                // win or lose2 has taken over in the meantime.
                animation.AnimationState.SetAnimation(0, NowAni, IsLoop).Complete += entry1 => 
                {
                    ChangeAni(ani_idle);
                };
            }
        }
        else
        {
            animation.AnimationState.SetAnimation(0, NowAni, IsLoop);
        }
    }

    public void DoOp()
    {
        // Any player action restarts the 10-second count.
        nowNoOpTime = 0;
        if (NowAni == ani_Free2_1)
        {
            ChangeAni(ani_Free2_2, false);
        }
    }

    public void InCoins()
    {
        // Counted and shown even after IsStop, so the display keeps updating after a win or loss.
        getCoin += 1;
        coinNum.text = getCoin + "/" + totalCoin;
        Common.PlaySoundEffect("SFX:coinin");
        if (IsStop)
        {
            return;
        }
        ResetAllFreeTime();
        ChangeAni(ani_incoin, false);
    }

    public void Lost()
    {
        ChangeAni(ani_lost, false, ani_lostLoop);
        IsStop = true;
    }

    public void Win()
    {
        transform.Find("ObjIcon/huoxing2").gameObject.SetActive(true);
        Common.PlaySoundEffect("SFX:fullcoin");
        ChangeAni(ani_win);
        IsStop = true;
    }
}
