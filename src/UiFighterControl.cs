/*
 * Runs the popup of action buttons for the player's fighters during a fight, plus a long-press
 * card preview. Dispatcher messages drive it. A fighter click opens the popup above that fighter,
 * with buttons chosen from the card's status tags, and each button sends a player action or starts
 * target selection before closing the popup. m_IsAction, set from ActAgain game events, and
 * m_Pause, which counts game events between their process and finish messages, decide whether the
 * popup may open; FightReset clears both. Long-press, enter, exit and release messages show,
 * switch and fade out a semi-transparent view of the fighter's card.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;
using MyCardCore;
using MyCore;

public class UiFighterControl : UiBase {
    /// <summary>
    /// Child object names used with GetChild, plus the popup's scale tween time in seconds.
    /// </summary>
    private class Data {
        public const float tweenTime = 0.2f;

        public const string Close = "Close";
        public const string FighterControllor = "FighterControl";

        public const string BtnDefend = "BtnDefend";
        public const string BtnUnDefend = "BtnUnDefend";
        public const string BtnUnlock = "BtnUnlock";
        public const string BtnOk = "BtnOk";
        public const string BtnLeft = "BtnLeft";
        public const string BtnRight = "BtnRight";

        public const string Power = "PowerGroup";
        public const string Attack = "BtnAtk";
        public const string Die = "BtnDie";
    }

    #region 变量

    private UguiExtend m_FighetControl;
    private Fighter m_Fighter;
    private CardEntity m_Card;
    /// <summary>
    /// True when the latest ActAgain event was for E_Player.My.
    /// </summary>
    private bool m_IsAction;
    private List<UguiExtend> m_ListPowerBtn = new List<UguiExtend>();
    /// <summary>
    /// Number of game events in progress; while it is above zero the popup does not open.
    /// </summary>
    private int m_Pause;
    /// <summary>
    /// True from a shown long-press preview until release, so entering another fighter switches the
    /// preview to that fighter.
    /// </summary>
    private bool m_IsShowCard;
    private UguiCard m_ShowCard;

    #endregion

    protected override void OnAwake()
    {
        base.OnAwake();
        m_FighetControl = GetChild(Data.FighterControllor);

        // The preview sits 200 units above this panel's origin and starts hidden.
        m_ShowCard = Instantiate(CoreTool.Load<GameObject>("UguiPrefab/Card"), transform).AddComponent<UguiCard>();
        m_ShowCard.NormalAlpha = 0.9f;
        m_ShowCard.SetActive(false, true);
        m_ShowCard.transform.localPosition = new Vector2(0, 200);

        GetChild(Data.BtnDefend).MyButton.OnClick.AddListener(ClickBtnDefend);
        GetChild(Data.BtnUnDefend).MyButton.OnClick.AddListener(ClickBtnUnDefend);
        GetChild(Data.Die).MyButton.OnClick.AddListener(ClickBtnDie);
        GetChild(Data.BtnUnlock).MyButton.OnClick.AddListener(ClickUnlock);
        GetChild(Data.BtnLeft).MyButton.OnClick.AddListener(() => ClickMove(-1));
        GetChild(Data.BtnRight).MyButton.OnClick.AddListener(() => ClickMove(1));

        // The scale tween from zero to 1 is built once and left paused; opening plays it forward
        // and closing plays it backwards.
        m_FighetControl.transform.localScale = Vector3.zero;
        m_FighetControl.SetDoScale(1, Data.tweenTime);
        m_FighetControl.TweenerScale.Pause();
        m_FighetControl.TweenerScale.SetEase(Ease.OutQuart);

        GetChild(Data.Close).MyButton.OnClick.AddListener(CloseControl);

        // Starts closed, with no action allowed until an ActAgain event for My arrives.
        FightReset();

        EventDispatcher.AddListener(E_Message.FightReset, FightReset);
        EventDispatcher.AddListener(E_Message.CloseFighterControll, CloseControl);
        EventDispatcher.AddListener<Fighter>(E_Message.ClickFighter, ClickFighter);
        EventDispatcher.AddListener<Fighter>(E_Message.LongDownFighter, LongDownFighter);
        EventDispatcher.AddListener<Fighter>(E_Message.ExitFighter, ExitFighter);
        EventDispatcher.AddListener<Fighter>(E_Message.EnterFighter, EnterFighter);
        EventDispatcher.AddListener<Fighter>(E_Message.UpFighter, UpFighter);
        QuickMsg.AddGameEvent(OnAction);
        EventDispatcher.AddListener(E_Message.GameEventProcess, () => m_Pause++);
        EventDispatcher.AddListener(E_Message.GameEventFinish, () => m_Pause--);

        var count = 0;
        // One power button for each child of PowerGroup; count++ gives each button its index into
        // ListUsePower.
        foreach (Transform item in GetChild(Data.Power).transform)
        {
            var uguiEx = GameTool.AddComponent<UguiExtend>(item);
            m_ListPowerBtn.Add(uguiEx);
            uguiEx.MyButton.OnClick.AddListener(PowerClick(count++));
            uguiEx.gameObject.SetActive(false);
        }
    }

    private void UpFighter(Fighter obj)
    {
        HideShowCard();
        m_IsShowCard = false;
    }

    private void EnterFighter(Fighter fighter)
    {
        if (m_IsShowCard)
            LongDownFighter(fighter);
    }

    private void ExitFighter(Fighter fighter)
    {
        HideShowCard();
    }

    private void HideShowCard()
    {
        // Sets NormalAlpha to the group's current alpha before tweening it to 0 over 0.3 s.
        m_ShowCard.NormalAlpha = m_ShowCard.CanvasGroup.alpha;
        m_ShowCard.SetDoAlpha(0, 0.3f);
    }

    private void LongDownFighter(Fighter fighter)
    {
        // Shows no preview for a card without data, or for a hidden card that belongs to another
        // player.
        if (fighter.CardEntity.m_Data == null || (fighter.CardEntity.IsHideview
            && fighter.CardEntity.m_Player != E_Player.My))
            return;
        m_IsShowCard = true;
        m_ShowCard.Set(fighter.CardEntity);
        m_ShowCard.SetActive(true, true);
        // Lets pointer events pass through the preview.
        m_ShowCard.CanvasGroup.blocksRaycasts = false;
        m_ShowCard.NormalAlpha = 0;
        m_ShowCard.SetDoAlpha(1, 0.3f);
    }

    private void OnAction(EventData data)
    {
        if (data.m_GameEvent != E_GameEvent.ActAgain)
            return;
        m_IsAction = data.m_Player == E_Player.My;
    }



    #region 方法

    /// <summary>
    /// 点击卡片0处理
    /// </summary>
    /// <param name="fighter"></param>
    private void ClickFighter(Fighter fighter)
    {
        // m_Fighter is recorded before the guards below, so a second click on the same fighter
        // closes the popup even when it never opened.
        if (m_Fighter == fighter)
        {
            CloseControl();
            return;
        }
        m_Fighter = fighter;
        if (fighter.Player == E_Player.Enemy || !m_IsAction || m_Pause > 0)
            return;
        m_Card = m_Fighter.CardEntity;
        // Places the popup at the screen point 0.88 world units above the fighter.
        m_FighetControl.transform.position = Camera.main.WorldToScreenPoint(fighter.transform.position + new Vector3(0, 0.88f, 0));
        m_FighetControl.TweenerScale.PlayForward();
        GetChild("Close").SetActive(true, true);
        GetChild(Data.FighterControllor).SetActive(true, true);

        // Hides every action button first; the tag checks below only turn buttons on.
        GetChild(Data.BtnDefend).SetActive(false, true);
        GetChild(Data.BtnUnDefend).SetActive(false, true);
        GetChild(Data.Die).SetActive(false, true);
        GetChild(Data.BtnOk).SetActive(false, true);
        GetChild(Data.BtnLeft).SetActive(false, true);
        GetChild(Data.BtnRight).SetActive(false, true);
        GetChild(Data.BtnUnlock).SetActive(false, true);
        foreach (var item in m_ListPowerBtn)
        {
            item.gameObject.SetActive(false);
        }


        if (fighter.CardEntity.TagHave(E_FighterStatus.Active) || fighter.CardEntity.TagHave(E_FighterStatus.Call))
        {
            GetChild(Data.BtnLeft).SetActive(true, true);
            GetChild(Data.BtnRight).SetActive(true, true);
        }

        // A CallVirtual card gets only Unlock, plus the move buttons if it is also Active or Call.
        if (fighter.CardEntity.TagHave(E_FighterStatus.CallVirtual))
        {
            GetChild(Data.BtnUnlock).SetActive(true, true);
            return;
        }

        if (fighter.CardEntity.TagHave(E_FighterStatus.Active))
        {
            // An Active card starts attack target selection as soon as the popup opens, and shows
            // one power button per entry in ListUsePower.
            AttackSelect();
            GetChild(Data.Die).SetActive(true, true);
            var allPower = fighter.CardEntity.m_Data.ListUsePower;
            for (int i = 0; i < allPower.Count; i++)
            {
                m_ListPowerBtn[i].gameObject.SetActive(true);
                m_ListPowerBtn[i].ChangeText(allPower[i]);
            }
            if (!fighter.CardEntity.TagHave(E_FighterStatus.Defender))
                GetChild(Data.BtnDefend).SetActive(true, true);
        }

        // A Defender card can stop defending or quit the field; Defend is not offered to it.
        if (fighter.CardEntity.TagHave(E_FighterStatus.Defender))
        {
            GetChild(Data.BtnUnDefend).SetActive(true, true);
            GetChild(Data.Die).SetActive(true, true);
        }
    }

    /// <summary>
    /// 关闭控制器
    /// </summary>
    private void CloseControl()
    {
        m_FighetControl.TweenerScale.PlayBackwards();
        m_Fighter = null;
        GetChild("Close").SetActive(false, true);
        // Raises CloseSelectTarget every time the popup closes, including after each action
        // button.
        EventDispatcher.TriggerEvent(E_Message.CloseSelectTarget);
    }

    private void FightReset()
    {
        CloseControl();
        GetChild(Data.FighterControllor).SetActive(false, true);
        m_IsAction = false;
        // Resets the counter, so process and finish messages from before the reset are not carried
        // over.
        m_Pause = 0;
    }

    private void AttackSelect()
    {
        var tempData = new EventData
        {
            m_PlayerAct = E_PlayerAct.Attack,
            m_Player = E_Player.My,
            m_Text = "进攻"
        };
        tempData.Actor.Add(m_Card);
        EventDispatcher.TriggerEvent(E_Message.SelectTarget, tempData, false);
    }

    private IEnumerable PowerClick(int n)
    {
        // Builds a UsePower event that names the power at index n, closes the popup, then starts
        // target selection.
        var tempData = new EventData
        {
            m_PlayerAct = E_PlayerAct.UsePower,
            m_Player = E_Player.My,
            m_Text = m_Card.m_Data.ListUsePower[n]
        };
        tempData.Actor.Add(m_Card);
        CloseControl();
        EventDispatcher.TriggerEvent(E_Message.SelectTarget, tempData, true);
        yield break;
    }

    private void ClickBtnDefend()
    {
        // Action buttons send their act for m_Card, the card of the fighter the popup was last
        // opened for.
        FighterAct(E_PlayerAct.Defender);
        CloseControl();
    }

    private void ClickBtnUnDefend()
    {
        FighterAct(E_PlayerAct.UnDefender);
        CloseControl();
    }

    private void ClickBtnDie()
    {
        FighterAct(E_PlayerAct.QuitField);
        CloseControl();
    }

    private void ClickUnlock()
    {
        FighterAct(E_PlayerAct.Unlock);
        CloseControl();
    }

    /// <summary>
    /// One place left or right on screen; the field list holds the newest card first while the row
    /// shows it last, so left is the next index. PowerFighterBase ignores a place off the field.
    /// </summary>
    private void ClickMove(int offset)
    {
        var data = new EventData { m_PlayerAct = E_PlayerAct.Move, m_Player = E_Player.My };
        // For example, with the card at field index 2, left (offset -1) sends 3 and right sends 1.
        data.m_IntValue = m_Card.PlayerEntity.m_DicCard[E_CardPos.Field].IndexOf(m_Card) - offset;
        data.Actor.Add(m_Card);
        QuickMsg.TriggerPlayerEvent(data);
        CloseControl();
    }

    private void FighterAct(E_PlayerAct act)
    {
        QuickMsg.TriggerPlayerEvent(E_Player.My, act, m_Card);
    }

    #endregion
}
