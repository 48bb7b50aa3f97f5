/*
 * Overlay that asks the player to pick a target for a pending action. SelectTarget stores the
 * EventData and puts a pooled button over each fighter that matches the power's target rule,
 * mapped to that fighter's card entity. Clicking a button adds that entity to the stored event's
 * targets and sends the event. The overlay's own button or the CloseSelectTarget message hides it.
 */
using MyCore;
using MyCardCore;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UiSelectTarget : UiBase
{
    private UguiPool<UguiExtend> m_PoolTargetBtn;
    private Dictionary<UguiExtend, CardEntity> m_DicTarget = new Dictionary<UguiExtend, CardEntity>();
    EventData m_EventData;

    protected override void OnAwake()
    {
        base.OnAwake();

        m_PoolTargetBtn = new UguiPool<UguiExtend>(CoreTool.Load<GameObject>("UguiPrefab/SelectTarget"), this);

        m_PoolTargetBtn.InitAction += (ex) => {
            // The click handler is an iterator, so its body runs only when the button component
            // enumerates it.
            ex.MyButton.OnClick.AddListener(ClickTarget(ex));
        };

        EventDispatcher.AddListener<EventData, bool>(E_Message.SelectTarget, SelectTarget);
        EventDispatcher.AddListener(E_Message.CloseSelectTarget, Close);
        MyButton.OnClick.AddListener(Close);
    }

    void Close()
    {
        SetActive(false);
        EventDispatcher.TriggerEvent(E_Message.SetPublicMsg, 0f, string.Empty);
    }

    IEnumerable ClickTarget(UguiExtend ex)
    {
        // The panel hides first; the chosen entity is then appended to the stored event before the
        // event is sent and the fighter controls are closed.
        Close();
        m_EventData.Target.Add(m_DicTarget[ex]);
        QuickMsg.TriggerPlayerEvent(m_EventData);
        EventDispatcher.TriggerEvent(E_Message.CloseFighterControll);
        yield break;
    }
    
    void SelectTarget(EventData data, bool bg)
    {
        m_EventData = data;
        // Targets default to Enemy. Only UsePower looks up its rule, and a power with no target is
        // sent at once without showing the panel.
        E_PowerTarget pt = E_PowerTarget.Enemy;
        if (m_EventData.m_PlayerAct == E_PlayerAct.UsePower) {
                pt = Singleton<CardDataModel>.Instance.GetPowerData(data.m_Text).target;
                if (pt == E_PowerTarget.None) {
                QuickMsg.TriggerPlayerEvent(m_EventData);
                return;
            }
        }
        EventDispatcher.TriggerEvent(E_Message.SetPublicMsg, 0f, "点击<b>" + data.m_Text + "</b>目标");
        if (bg)
            Image.raycastTarget = true;
        else
            Image.raycastTarget = false;
        // Buttons from the previous selection return to the pool before new ones are made.
        Clear();

        SetActive(true);
        List<Fighter> fighters = new List<Fighter>(UnitySingleton<FightManager>.Instance.DicFighter.Values);
        switch (pt) {
            case E_PowerTarget.Enemy:
                foreach (var item in fighters) {
                    if (item.CardEntity.m_Player == E_Player.Enemy) {
                        UguiExtend ex = m_PoolTargetBtn.New();
                        // Each button sits at the screen point one world unit above its fighter.
                        ex.transform.position = Camera.main.WorldToScreenPoint(Vector3.up + item.transform.position);
                        m_DicTarget[ex] = item.CardEntity;
                    }
                }
                break;
            case E_PowerTarget.EnemyFighter:
                foreach (var item in fighters) {
                    if (item.CardEntity.m_Player == E_Player.Enemy && !item.IsPlayer) {
                        UguiExtend ex = m_PoolTargetBtn.New();
                        ex.transform.position = Camera.main.WorldToScreenPoint(Vector3.up + item.transform.position);
                        m_DicTarget[ex] = item.CardEntity;
                    }
                }
                break;
            default:
                CoreTool.LogWarning("未实现的选择方式");
                SetActive(false);
                break;
        }
        // With no matching fighter, or with an unsupported rule, the panel closes, the prompt is
        // cleared and a failure message is shown.
        if (m_DicTarget.Count == 0)
        {
            SetActive(false);
            EventDispatcher.TriggerEvent(E_Message.SetPublicMsg, 0f, string.Empty);
            EventDispatcher.TriggerEvent(E_Message.SetMyMsg, 2f, "操作失败，缺少目标");
        }
    }
    void Clear()
    {
        m_PoolTargetBtn.Store(m_DicTarget.Keys);
        m_DicTarget.Clear();
    }
}
