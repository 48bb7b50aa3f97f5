/*
 * Drives the in-match card game screen by listening for dispatched game events and turning them
 * into per-player counters, labels, sliders and short +/- popups, and by switching which action
 * buttons are visible. Button clicks and card drops go back out as player actions through
 * QuickMsg, usually carrying the CardBar selection, which is cancelled right after. The per-player
 * InfoValue map is the same instance FightManager holds. A pause counter, fed by process and
 * finish messages, hides the action panel while events run during the local turn. FightReset
 * restores flags and panels once at wake and again on every reset message.
 */
using System.Collections.Generic;
using DG.Tweening;
using MyCore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MyCardCore;

public class UICardGame : UiBase
{
    /// <summary>
    /// Info panel for each side, filled in OnAwake from the My and Enemy children; only these two
    /// keys are added.
    /// </summary>
    Dictionary<E_Player, UguiExtend> m_DicInfo = new Dictionary<E_Player, UguiExtend>();
    /// <summary>
    /// Latest values and per-frame change totals for each side; FightManager is given a reference
    /// to this same dictionary instance.
    /// </summary>
    Dictionary<E_Player, InfoValue> m_DicInfoValue = new Dictionary<E_Player, InfoValue>();
    /// <summary>
    /// True while the local player has the turn; set by StartAction and cleared by FightReset, and
    /// JudgePauseCount only touches the action panel while it is set.
    /// </summary>
    bool m_IsMyAction = false;
    /// <summary>
    /// Whether the draw controls are open; ClickGet toggles them from this flag.
    /// </summary>
    bool m_IsGet = false;
    CardBar m_CardBar;
    /// <summary>
    /// Child object names looked up with GetChild; Info holds names found inside each player's
    /// panel.
    /// </summary>
    class Data
    {
        public const string Menu = "BtnMenu";
        public const string NormalControll = "NormalControll";
        public const string TouchBottom = "Bottom";
        public const string BtnCall = "BtnCall";
        public const string BtnCallEx = "BtnCallEx";
        public const string BtnCallVirtual = "BtnCallVirtual";
        public const string Throw = "BtnThrow";
        public const string Over = "BtnOver";
        public const string BtnGet = "BtnGet";
        public const string BtnGetCancel = "BtnGetCancel";
        public const string BtnSelectCancel = "BtnSelectCancel";
        public const string BtnGoPool = "BtnGoPool";
        public const string BtnReady = "BtnReady";
        public const string UiCardBar = "UiCardBar";
        public const string ActControll = "ActControll";
        public const string PublicMsg = "PublicMsg";
        public const string MyInfo = "My";
        public const string EnemyInfo = "Enemy";

        public struct Info
        {
            public const string Name = "Name";
            public const string Level = "Level";
            public const string FieldLevelSum = "FieldLevelSum";
            public const string SliderLevel = "SliderLevel";
            public const string SliderFieldLevelSum = "SliderFieldLevelSum";
            public const string PoolNum = "PoolNum";
            public const string DrawNum = "DrawNum";
            public const string HaveNum = "HaveNum";
            public const string LoseCount = "LoseCount";
            public const string StrengthNum = "StrengthNum";
            public const string Msg = "Msg";
        }
    }

    /// <summary>
    /// Per-side numbers plus one floating text per E_PlayerValue that shows the net change as +n or
    /// -n and then fades it out.
    /// </summary>
    public class InfoValue
    {
        const float ShowTime = 1.2f;
        /// <summary>
        /// Net change gathered since the last frame; OnUpdata zeroes it every frame, so a popup
        /// only sums changes made within one frame.
        /// </summary>
        public Dictionary<E_PlayerValue, int> m_DicOffsetValue = new Dictionary<E_PlayerValue, int>();
        public Dictionary<E_PlayerValue, int> m_DicValue = new Dictionary<E_PlayerValue, int>();
        Dictionary<E_PlayerValue, MsgPopOnlyText> m_DicMsg = new Dictionary<E_PlayerValue, MsgPopOnlyText>();
        /// <summary>
        /// Builds one popup per enum value, anchored to the parent of the matching label with a
        /// (60, 0) offset; values with no case stay on the Info child.
        /// </summary>
        public InfoValue(UguiExtend infoEx, E_Player player)
        {
            Transform baseTran = infoEx.transform.Find("Info");
            foreach (E_PlayerValue key in System.Enum.GetValues(typeof(E_PlayerValue)))
            {
                m_DicOffsetValue[key] = 0;
                m_DicValue[key] = 0;
                Transform tran = baseTran;
                Vector3 addPos = new Vector2(60, 0);
                switch (key)
                {
                    case E_PlayerValue.Level:
                        tran = infoEx.GetChild(Data.Info.Level).transform.parent;
                        break;
                    case E_PlayerValue.FieldLevelSum:
                        tran = infoEx.GetChild(Data.Info.FieldLevelSum).transform.parent;
                        break;
                    case E_PlayerValue.DrawNum:
                        tran = infoEx.GetChild(Data.Info.DrawNum).transform.parent;
                        break;
                    case E_PlayerValue.LoseCount:
                        tran = infoEx.GetChild(Data.Info.LoseCount).transform.parent;
                        break;
                    case E_PlayerValue.Atk:
                        tran = infoEx.GetChild(Data.Info.StrengthNum).transform.parent;
                        break;
                    // For the enemy the hand count popup sits next to HaveNum; for the local side
                    // it stays on Info and its offset becomes (60000, 0).
                    case E_PlayerValue.HandNum:
                        if (player == E_Player.Enemy)
                            tran = infoEx.GetChild(Data.Info.HaveNum).transform.parent;
                        else
                            addPos *= 1000;
                        break;
                    case E_PlayerValue.GroupNum:
                        tran = infoEx.GetChild(Data.Info.PoolNum).transform.parent;
                        break;
                }
                MsgPopOnlyText value = MsgPopOnlyText.Set(string.Empty, tran, addPos);
                value.TextMPU.fontSize = 36;
                m_DicMsg[key] = value;
            }
        }
        /// <summary>
        /// Takes the new absolute value, not a delta. Example: stored 3 and a call with 5 gives
        /// change 2 and offset 2, shown as yellow +2; a second call with 4 in the same frame gives
        /// change -1 and offset 1, shown as +1.
        /// </summary>
        public void ChangeValue(E_PlayerValue type, int value)
        {
            int change = value - m_DicValue[type];
            m_DicValue[type] = value;

            m_DicOffsetValue[type] += change;
            int offset = m_DicOffsetValue[type];

            // Changes that cancel out within a frame clear the popup rather than show +0.
            if (offset == 0)
            {
                m_DicMsg[type].ChangeText(string.Empty);
                return;
            }
            if (offset > 0)
            {
                m_DicMsg[type].TextMPU.color = Color.yellow;
            }
            else
            {
                m_DicMsg[type].TextMPU.color = Color.cyan;
            }
            // The sign is added by hand because Mathf.Abs drops it; negative totals appear as cyan
            // -n.
            m_DicMsg[type].ChangeText((offset > 0 ? "+" : "-") + Mathf.Abs(offset));
            // Fades the popup to zero alpha over ShowTime seconds with an InCirc ease, so it stays
            // mostly visible early and drops off near the end.
            m_DicMsg[type].SetDoAlpha(0, ShowTime);
            m_DicMsg[type].TweenerAlpha.SetEase(Ease.InCirc);
        }
        /// <summary>
        /// Zeroes numbers and offsets only; popups and labels keep whatever text they show.
        /// </summary>
        public void Reset()
        {
            foreach (E_PlayerValue key in System.Enum.GetValues(typeof(E_PlayerValue)))
            {
                m_DicValue[key] = 0;
                m_DicOffsetValue[key] = 0;
            }
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        // Card selection bar whose Target is sent with throw, pool and call actions.
        m_CardBar = base.transform.AddComponent<CardBar>("UiCardBar");

        // The draw area pulses between alpha 0.1 and 0.7 in endless yoyo loops; the tween starts
        // paused and EnableBottom restarts or pauses it.
        GetChild(Data.TouchBottom).NormalAlpha = 0.1f;
        GetChild(Data.TouchBottom).SetDoAlpha(0.7f, 0.7f);
        GetChild(Data.TouchBottom).TweenerAlpha.SetLoops(-1, LoopType.Yoyo);
        GetChild(Data.TouchBottom).TweenerAlpha.Pause();
        GetChild(Data.TouchBottom).MyButton.OnClick.AddListener(TouchBottomClick);

        m_DicInfo[E_Player.My] = GetChild(Data.MyInfo);
        m_DicInfo[E_Player.Enemy] = GetChild(Data.EnemyInfo);

        //信息显示.

        UnitySingleton<FightManager>.Instance.m_DicInfoValue = m_DicInfoValue;

        // FightManager was handed this dictionary just before these entries existed; being the
        // same instance, it sees both sides once they are added.
        m_DicInfoValue.Add(E_Player.My, new InfoValue(m_DicInfo[E_Player.My], E_Player.My));
        m_DicInfoValue.Add(E_Player.Enemy, new InfoValue(m_DicInfo[E_Player.Enemy], E_Player.Enemy));

        GetChild(Data.BtnReady).MyButton.OnClick.AddListener(ClickReady);
        GetChild(Data.Over).MyButton.OnClick.AddListener(OverClick);
        GetChild(Data.BtnGet).MyButton.OnClick.AddListener(ClickGet);
        // Cancel buttons close their panels; the select cancel also clears the card selection.
        GetChild(Data.BtnGetCancel).MyButton.OnClick.AddListener(() => EnableGetControl(false));
        GetChild(Data.BtnSelectCancel).MyButton.OnClick.AddListener(() =>
        {
            EnableHaveControl(false);
            m_CardBar.SelectCancel();
        });

        // These action buttons fire on click and also when a card is dropped on them.
        GetChild(Data.Throw).MyButton.OnClick.AddListener(ThrowClick);
        GetChild(Data.Throw).MyButton.OnDrop.AddListener(ThrowClick);
        GetChild(Data.BtnGoPool).MyButton.OnClick.AddListener(ClickGoPool);
        GetChild(Data.BtnGoPool).MyButton.OnDrop.AddListener(ClickGoPool);
        GetChild(Data.BtnCall).MyButton.OnClick.AddListener(ClickCall);
        GetChild(Data.BtnCall).MyButton.OnDrop.AddListener(ClickCall);
        GetChild(Data.BtnCallEx).MyButton.OnClick.AddListener(ClickCallEx);

        GetChild(Data.BtnCallVirtual).MyButton.OnClick.AddListener(ClickCallVirtual);
        GetChild(Data.BtnCallVirtual).MyButton.OnDrop.AddListener(ClickCallVirtual);

        GetChild(Data.Menu).MyButton.OnClick.AddListener(MenuClick);

        // Several handlers share GameEvent; each checks its own field and returns early on events
        // it does not handle.
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, PlayerValueChange);
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, StartAction);
        // Reset once now so panels start hidden and counters at zero, then again on each
        // FightReset message.
        FightReset();
        EventDispatcher.AddListener(E_Message.FightReset, FightReset);

        EventDispatcher.AddListener<LevelData>(E_Message.LevelData, ExecuteLevelData);

        EventDispatcher.AddListener<bool>(E_Message.EnableHaveControl, EnableHaveControl);

        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, OnReady);
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, OnReadyOk);

        EventDispatcher.AddListener<float, string>(E_Message.SetMyMsg, SetMyMsg);
        EventDispatcher.AddListener<float, string>(E_Message.SetPublicMsg, SetPublicMsg);

        // Process and finish messages move the counter up and down, so it holds the number of game
        // events still running.
        EventDispatcher.AddListener(E_Message.GameEventFinish, () =>
        {
            m_PauseCount--;
            JudgePauseCount();
        });
        EventDispatcher.AddListener(E_Message.GameEventProcess, () =>
        {
            m_PauseCount++;
            JudgePauseCount();
        });

        QuickMsg.AddGameEvent(PowerTrigger);
        QuickMsg.AddGameEvent(PlayerMsgTrigger);
    }
    Coroutine m_MyMsgCoroutine;
    Coroutine m_PublicMsgCoroutine;
    /// <summary>
    /// Count of game events in progress; above zero it hides the action panel during the local
    /// turn.
    /// </summary>
    int m_PauseCount;
    /// <summary>
    /// Does nothing on the enemy turn, so the panel stays as StartAction left it.
    /// </summary>
    void JudgePauseCount()
    {
        if (m_IsMyAction)
        {
            if (m_PauseCount > 0)
                this.GetChild(Data.ActControll).SetActive(false);
            else
                this.GetChild(Data.ActControll).SetActive(true);
        }
    }
    void PlayerMsgTrigger(EventData data)
    {
        // Only tips aimed at the local player are shown, for two seconds.
        if (data.m_MsgPos != E_MsgPos.PlayerTips || data.m_Player != E_Player.My)
            return;
        SetMyMsg(2, data.m_Text);
    }
    void PowerTrigger(EventData data)
    {
        if (data.m_MsgPos != E_MsgPos.Public)
            return;
        var value = data.m_Text;
        // A positive int value with a false bool is shown struck through and italic using
        // TextMeshPro rich text tags.
        if (data.m_IntValue > 0 && !data.m_BoolValue)
            value = "<s><i>" + value + "</i></s>";
        // Short 0.3 second hold; SetPublicMsg batches messages that arrive close together.
        SetPublicMsg(0.3f, value);
    }
    /// <summary>
    /// Ready phase shows the ready button, hides normal controls and writes fixed prompts into both
    /// panels.
    /// </summary>
    void OnReady(EventData data)
    {
        if (data.m_GameEvent != E_GameEvent.Ready)
            return;
        this.GetChild(Data.BtnReady).SetActive(true);
        this.GetChild(Data.NormalControll).SetActive(false);

        m_DicInfo[E_Player.My].ChangeText(Data.Info.Msg, "请决定初始手牌并按下准备完毕");
        m_DicInfo[E_Player.Enemy].ChangeText(Data.Info.Msg, "空想中。。。");
    }

    void OnReadyOk(EventData data)
    {
        if (data.m_GameEvent != E_GameEvent.ReadyOk)
            return;

        var player = data.m_Player;
        m_DicInfo[player].ChangeText(Data.Info.Msg, "准备完毕");

        // Only local readiness hides the ready button and action panel and brings back normal
        // controls; enemy readiness only updates its label.
        if (player != E_Player.My)
            return;
        this.GetChild(Data.BtnReady).SetActive(false);
        this.GetChild(Data.ActControll).SetActive(false);
        this.GetChild(Data.NormalControll).SetActive(true);
    }
    /// <summary>
    /// ActAgain gives the turn to data.m_Player and switches panels and messages to match.
    /// </summary>
    void StartAction(EventData data)
    {
        if (data.m_GameEvent != E_GameEvent.ActAgain)
            return;
        var player = data.m_Player;
        switch (player)
        {
            case E_Player.My:
                this.GetChild(Data.ActControll).SetActive(true);
                SetMyMsg(3, "开始行动");
                m_DicInfo[E_Player.Enemy].ChangeText(Data.Info.Msg, "");
                break;
            case E_Player.Enemy:
                this.GetChild(Data.ActControll).SetActive(false);
                // Time 0 with no message clears the local text at once without starting a timer.
                SetMyMsg(0);
                m_DicInfo[E_Player.Enemy].ChangeText(Data.Info.Msg, "空想中。。。");
                break;
        }

        // The end-turn button is shown only on the local turn, and draw button visibility is
        // checked again for it.
        m_IsMyAction = player == E_Player.My;
        this.GetChild(Data.Over).SetActive(m_IsMyAction);
        JudgeShowBtnGet();
    }

    void ExecuteLevelData(LevelData levelData)
    {
        m_DicInfo[E_Player.Enemy].ChangeText(Data.Info.Name, levelData.name);
    }

    /// <summary>
    /// Closes hand, draw and bottom panels but shows the action panel; per-side values go to zero
    /// while labels keep their text.
    /// </summary>
    void FightReset()
    {
        m_PauseCount = 0;
        m_IsMyAction = false;
        m_IsGet = false;
        ChangeText(Data.PublicMsg, string.Empty);

        this.GetChild(Data.ActControll).SetActive(true);
        EnableHaveControl(false);
        EnableGetControl(false);
        EnableBottom(false);
        foreach (var item in m_DicInfoValue.Values)
        {
            item.Reset();
        }
    }
    /// <summary>
    /// BtnGet needs both DrawNum and GroupNum above zero; e.g. DrawNum 1 with GroupNum 0 hides
    /// BtnGet but leaves BtnCallVirtual visible. This can override the BtnCallVirtual state set by
    /// EnableHaveControl.
    /// </summary>
    void JudgeShowBtnGet()
    {
        bool show = GetValue(E_Player.My, E_PlayerValue.DrawNum) > 0 && GetValue(E_Player.My, E_PlayerValue.GroupNum) > 0;

        this.GetChild(Data.BtnGet).SetActive(show);

        show = GetValue(E_Player.My, E_PlayerValue.DrawNum) > 0;
        GetChild(Data.BtnCallVirtual).gameObject.SetActive(show);
    }
    /// <summary>
    /// A missing player or value key, or any other exception, yields 0 instead of throwing.
    /// </summary>
    int GetValue(E_Player player, E_PlayerValue valuetype)
    {
        try
        {
            return m_DicInfoValue[player].m_DicValue[valuetype];
        }
        catch
        {
            return 0;
        }
    }
    void PlayerValueChange(EventData data)
    {
        // Events with no value type are checked for card moves: a change into the group or hand
        // becomes GroupNum or HandNum with the Target count as the new value. The event data
        // object itself is rewritten, so anything reading it later sees these fields.
        if (data.m_PlayerValueChange == E_PlayerValue.Null)
        {
            if (data.JudgePosChange(E_CardPos.Group, E_Player.Null))
            {
                data.m_PlayerValueChange = E_PlayerValue.GroupNum;
                data.m_IntValue = data.Target.Count;
            }
            else if (data.JudgePosChange(E_CardPos.Hand, E_Player.Null))
            {
                data.m_PlayerValueChange = E_PlayerValue.HandNum;
                data.m_IntValue = data.Target.Count;
            }
            else
            {
                return;
            }
        }

        var type = data.m_PlayerValueChange;
        var player = data.m_Player;
        var value = data.m_IntValue;

        // Popup first, then label and sliders, then button visibility.
        m_DicInfoValue[player].ChangeValue(type, value);

        switch (type)
        {
            case E_PlayerValue.Level:
                m_DicInfo[player].ChangeText(Data.Info.Level, value.ToString());
                ChangeSliderLevel(player);
                break;
            case E_PlayerValue.FieldLevelSum:
                m_DicInfo[player].ChangeText(Data.Info.FieldLevelSum, value.ToString());
                ChangeSliderFieldLevel(player);
                break;
            case E_PlayerValue.DrawNum:
                m_DicInfo[player].ChangeText(Data.Info.DrawNum, value.ToString());
                break;
            case E_PlayerValue.LoseCount:
                m_DicInfo[player].ChangeText(Data.Info.LoseCount, value.ToString());

                // LoseCount is the denominator of both sliders, so both are redrawn.
                ChangeSliderLevel(player);
                ChangeSliderFieldLevel(player);
                break;
            case E_PlayerValue.Atk:
                m_DicInfo[player].ChangeText(Data.Info.StrengthNum, value.ToString());
                break;
            case E_PlayerValue.HandNum:
                m_DicInfo[player].ChangeText(Data.Info.HaveNum, value.ToString());
                break;
            case E_PlayerValue.GroupNum:
                m_DicInfo[player].ChangeText(Data.Info.PoolNum, value.ToString());
                break;
        }
        JudgeShowBtnGet();
    }
    /// <summary>
    /// Slider fill is Level divided by LoseCount; e.g. Level 6 with LoseCount 20 gives 0.3.
    /// </summary>
    void ChangeSliderLevel(E_Player player)
    {
        var value = (float)GetValue(player, E_PlayerValue.Level) / GetValue(player, E_PlayerValue.LoseCount);
        m_DicInfo[player].GetChild(Data.Info.SliderLevel).SetDoSlider(value);
    }
    void ChangeSliderFieldLevel(E_Player player)
    {
        var value = (float)GetValue(player, E_PlayerValue.FieldLevelSum) / GetValue(player, E_PlayerValue.LoseCount);
        m_DicInfo[player].GetChild(Data.Info.SliderFieldLevelSum).SetDoSlider(value);
    }

    void ClickReady()
    {
        QuickMsg.TriggerPlayerEvent(E_Player.My, E_PlayerAct.ReadyOk);
    }
    void MenuClick()
    {
        UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIMenu);
    }
    void OverClick()
    {
        QuickMsg.TriggerPlayerEvent(E_Player.My, E_PlayerAct.EndAct);
    }
    /// <summary>
    /// Sends the selected cards, then clears the selection; GoPool, Call and CallVirtual below
    /// follow the same order.
    /// </summary>
    void ThrowClick()
    {
        QuickMsg.TriggerPlayerEvent(E_Player.My, E_PlayerAct.Throw, m_CardBar.Target);
        m_CardBar.SelectCancel();
    }
    void ClickGoPool()
    {
        QuickMsg.TriggerPlayerEvent(E_Player.My, E_PlayerAct.GoGroup, m_CardBar.Target);
        m_CardBar.SelectCancel();
    }
    void ClickCall()
    {
        QuickMsg.TriggerPlayerEvent(E_Player.My, E_PlayerAct.Call, m_CardBar.Target);
        m_CardBar.SelectCancel();
    }
    /// <summary>
    /// Opens the draw controls if closed and closes them if open.
    /// </summary>
    void ClickGet()
    {
        EnableGetControl(!m_IsGet);
    }
    /// <summary>
    /// Tapping the pulsing bottom area draws a card and closes the draw controls.
    /// </summary>
    void TouchBottomClick()
    {
        QuickMsg.TriggerPlayerEvent(E_Player.My, E_PlayerAct.DrawCard);
        EnableGetControl(false);
    }
    /// <summary>
    /// Sends CallVirtual with no target and closes the draw controls.
    /// </summary>
    void ClickCallEx()
    {
        QuickMsg.TriggerPlayerEvent(E_Player.My, E_PlayerAct.CallVirtual);
        EnableGetControl(false);
    }
    void ClickCallVirtual()
    {
        QuickMsg.TriggerPlayerEvent(E_Player.My, E_PlayerAct.CallVirtual, m_CardBar.Target);
        m_CardBar.SelectCancel();
    }

    /// <summary>
    /// Shows or hides the buttons that act on a selected card; JudgeShowBtnGet may later change
    /// BtnCallVirtual again.
    /// </summary>
    void EnableHaveControl(bool show)
    {
        GetChild(Data.BtnGoPool).SetActive(show);
        GetChild(Data.Throw).SetActive(show);
        GetChild(Data.BtnCall).SetActive(show);
        GetChild(Data.BtnCallVirtual).SetActive(show);
        GetChild(Data.BtnSelectCancel).SetActive(show);
    }

    void EnableBottom(bool show)
    {
        GetChild(Data.TouchBottom).SetActive(show);
        if (show)
            GetChild(Data.TouchBottom).TweenerAlpha.Restart(true);
        else
            GetChild(Data.TouchBottom).TweenerAlpha.Pause();
    }

    /// <summary>
    /// m_IsGet must follow this state for ClickGet's toggle to work.
    /// </summary>
    void EnableGetControl(bool show)
    {
        m_IsGet = show;
        EnableBottom(show);
        GetChild(Data.BtnCallEx).SetActive(show);
        GetChild(Data.BtnGetCancel).SetActive(show);
    }

    /// <summary>
    /// Stopping the previous timer first keeps an older timer from clearing a newer message; a time
    /// of 0 or less leaves the text until the next call.
    /// </summary>
    void SetMyMsg(float time, string msg = null)
    {
        if (m_MyMsgCoroutine != null)
        {
            UnitySingleton<TimeManager>.Instance.StopCoroutine(m_MyMsgCoroutine);
            m_MyMsgCoroutine = null;
        }
        m_DicInfo[E_Player.My].ChangeText(Data.Info.Msg, msg);
        if (time > 0)
        {
            m_MyMsgCoroutine = UnitySingleton<TimeManager>.Instance.StartTimer(time, () =>
            {
                m_DicInfo[E_Player.My].ChangeText(Data.Info.Msg, string.Empty);
            });
        }
    }

    void SetPublicMsg(float time, string msg = null)
    {
        if (m_PublicMsgCoroutine != null)
        {
            UnitySingleton<TimeManager>.Instance.StopCoroutine(m_PublicMsgCoroutine);
            m_PublicMsgCoroutine = null;
        }
        // A positive time queues the message beside others shown in the last second, pauses game
        // messages, and resumes them after time seconds. That resume timer is not stored, so a
        // later call does not cancel it.
        if (time > 0)
        {
            m_ListPublicMsg.Add(msg);
            ShowPublicMsg();

            EventDispatcher.TriggerEvent(E_Message.GameMessagePause);
            UnitySingleton<TimeManager>.Instance.StartTimer(time, () =>
            {
                EventDispatcher.TriggerEvent(E_Message.GameMessageNext);
            });

            // Each call restarts the one-second clear timer, so the line grows while messages keep
            // coming; with 0.3 s, A at 0 s and B at 0.5 s show "A  B" until 1.5 s.
            m_PublicMsgCoroutine = UnitySingleton<TimeManager>.Instance.StartTimer(1, RemorePublicMsg);
        }
        else
        {
            // A zero time drops queued messages and replaces the line directly.
            m_ListPublicMsg.Clear();
            ChangeText(Data.PublicMsg, msg);
        }
    }
    /// <summary>
    /// Runs when the clear timer fires: empties the queue and blanks the line.
    /// </summary>
    void RemorePublicMsg()
    {
        m_PublicMsgCoroutine = null;
        m_ListPublicMsg.Clear();
        ShowPublicMsg();
    }

    List<string> m_ListPublicMsg = new List<string>();
    /// <summary>
    /// Joins queued messages with two spaces into the single public line.
    /// </summary>
    void ShowPublicMsg()
    {
        var msg = string.Join("  ", m_ListPublicMsg);
        ChangeText(Data.PublicMsg, msg);
    }

    protected override void OnUpdata()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape opens the menu unless IsHideUiOnUpdate returns true for it.
            if (!UnitySingleton<UiManager>.Instance.IsHideUiOnUpdate(E_UiId.UIMenu))
                UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIMenu);
        }
        // Clearing offsets every frame makes the next ChangeValue popup count only changes since
        // this frame.
        foreach (var item in m_DicInfoValue.Values)
        {
            foreach (E_PlayerValue key in System.Enum.GetValues(typeof(E_PlayerValue)))
            {
                item.m_DicOffsetValue[key] = 0;
            }
        }
    }
}
