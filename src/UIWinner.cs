/*
 * End-of-fight overlay that listens for game events and decides win or lose for the local player.
 * It shows the matching banner, tint and sound, and on a win it counts up the prize. Its back
 * button ends the fight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MyCore;
using MyCardCore;

public class UIWinner : UiBase
{
    class Data
    {
        public const string WinImg = "Win";
        public const string LoseImg = "Lose";
        public const string Info = "Info";
        public const string BtnBack = "BtnBack";
        public const string MoneyValue = "MoneyValue";
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, ExecuteLoser);

        GetChild(Data.BtnBack).MyButton.OnClick.AddListener(() => { UnitySingleton<FightManager>.Instance.End(); });
        // The back button's alpha tween runs from 0 to 1 and back, looping forever.
        GetChild(Data.BtnBack).SetDoAlpha(0f, 1f);
        GetChild(Data.BtnBack).TweenerAlpha.SetLoops(-1, DG.Tweening.LoopType.Yoyo);

        UIGaussianBlurLayer.Add(RawImage);
    }

    protected override void OnShow()
    {
        base.OnShow();

        // Each show starts with both banners and the panel itself hidden until a result event
        // arrives.
        GetChild(Data.WinImg).SetActive(false);
        GetChild(Data.LoseImg).SetActive(false);
        SetActive(false);
    }

    void ExecuteLoser(EventData data)
    {
        // Only the first result while a fight is playing is handled, because m_IsPlay is cleared
        // below before anything is shown.
        if (!UnitySingleton<FightManager>.Instance.m_IsPlay)
            return;
        string info;
        bool isWin;
        // FullWin is a win when reported for My; OverLose and DeathLose are wins when reported for
        // Enemy. Other events are ignored.
        switch (data.m_GameEvent)
        {
            case E_GameEvent.FullWin:
                info = data.m_Player == E_Player.My ? "君临天下" : "大势已去";
                isWin = data.m_Player == E_Player.My;
                break;
            case E_GameEvent.OverLose:
                info = data.m_Player == E_Player.My ? "天下大乱" : "乱世英雄";
                isWin = data.m_Player == E_Player.Enemy;
                break;
            case E_GameEvent.DeathLose:
                info = data.m_Player == E_Player.My ? "死而后已" : "克敌制胜";
                isWin = data.m_Player == E_Player.Enemy;
                break;
            default:
                return;
        }
        UnitySingleton<FightManager>.Instance.m_IsPlay = false;
        UIGaussianBlurLayer.Refresh();

        SetActive(true);
        if (isWin) {
            Singleton<PlayerModel>.Instance.WinCount++;
            RawImage.color = new Color(0.7f, 0.7f, 0.7f, 0.8f);
            StartCoroutine(ShowMoney(UnitySingleton<FightManager>.Instance.m_Prize));
            UnitySingleton<FightManager>.Instance.Win();
            GetChild(Data.WinImg).SetActive(true);
            GetChild(Data.WinImg).ChangeText(Data.Info, info);
            UnitySingleton<AudioManager>.Instance.Play(E_Audio.Win);
        } else {
            RawImage.color = new Color(1f, 0.6f, 0.6f, 0.8f);
            GetChild(Data.LoseImg).SetActive(true);
            GetChild(Data.LoseImg).ChangeText(Data.Info, info);
            UnitySingleton<AudioManager>.Instance.Play(E_Audio.Lose);
        }
    }

    /// <summary>
    /// Counts the label up in about 120 frames. For example, 600 goes up in steps of 5. Below 120
    /// the step is 1, so 50 takes 50 frames. The last step is clamped to value, and 0 leaves "0".
    /// </summary>
    IEnumerator ShowMoney(int value)
    {
        int now = 0;
        int speed = value / 120;
        if (speed < 1)
            speed = 1;
        ChangeText(Data.MoneyValue, "0");
        while (now < value)
        {
            yield return null;
            now += speed;
            if (now > value)
                now = value;
            ChangeText(Data.MoneyValue, now.ToString());
        }
    }
}
