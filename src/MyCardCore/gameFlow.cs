/*
 * Carries the parameters of one game event, and the Judge predicates let each power decide whether
 * that event concerns it. GameMessager queues events bound for the view and hands them out in
 * order through EventDispatcher. Pause and Next messages from the view can hold the queue.
 * ProbabilityControl keeps a list of cards that PowerProbabilityControl adds and removes as they
 * enter and leave the field.
 */
using System.Collections.Generic;
using MyCore;

namespace MyCardCore {
    #region GameEventData类
    /// <summary> 事件类，携带参数内容。 </summary>
    public class EventData { // 判断的方式请添加直接的判断函数，可以省略很多判断事件过程
        public E_GameEvent m_GameEvent;
        public E_PlayerAct m_PlayerAct;
        public E_PlayerValue m_PlayerValueChange;
        public E_FighterValue m_FighterValueChange;
        public E_Damage m_Damage;
        public E_GameEffect m_EffectType;
        public E_MsgPos m_MsgPos;
        public E_Player m_Player;
        public E_CardPos m_Pos;
        public E_FighterStatus m_Status;
        public bool m_BoolValue;
        public int m_IntValue;
        public float m_FloatValue;
        public string m_Text;
        /// <summary>
        /// These lists are created only when first read through Actor or Target.
        /// </summary>
        private List<CardEntity> m_Actor; // 攻击方
        private List<CardEntity> m_Target; // 被攻击方
        #region 函数操作
        /// <summary> 事件发起者列表。 </summary>
        public List<CardEntity> Actor { get { return m_Actor==null? m_Actor=new List<CardEntity>():m_Actor; } }
        /// <summary> 事件目标列表。 </summary>
        public List<CardEntity> Target { get { return m_Target==null? m_Target=new List<CardEntity>():m_Target; } }
        #endregion
        #region 判断事件
        /// <summary> 判断游戏事件。 </summary>
        public bool JudgeGameEvent(E_GameEvent gameEvent, E_Player player) {
            // Passing E_Player.Null as player matches an event from any player.
            // JudgePlayerValueChange, JudgeFighterValueChange, JudgeStatusChange, JudgeStatusAdd
            // and JudgePosChange handle it the same way.
            return m_GameEvent==gameEvent && (m_Player==player || player==E_Player.Null);
        }
        /// <summary> 判断玩家属性变化事件。 </summary>
        public bool JudgePlayerValueChange(E_PlayerValue type, E_Player player) {
            return m_PlayerValueChange==type && (m_Player==player || player==E_Player.Null);
        }
        /// <summary> 判断战士属性变化事件。 </summary>
        public bool JudgeFighterValueChange(E_FighterValue type, E_Player player) {
            return m_FighterValueChange==type && (m_Player==player || player==E_Player.Null);
        }
        /// <summary> 判断战士状态改变事件。 </summary>
        public bool JudgeStatusChange(E_FighterStatus type, E_Player player) {
            // Matches both TagAdd and TagRemore for the given status.
            if(m_GameEvent==E_GameEvent.TagAdd || m_GameEvent==E_GameEvent.TagRemore)
                if(m_Status==type)
                    return m_Player==player || player==E_Player.Null;
            return false;
        }
        /// <summary> 判断战士状态添加事件。 </summary>
        public bool JudgeStatusAdd(E_FighterStatus type, E_Player player) {
            // E_Player.Null is the wildcard, as in the other judges; it also requires the actor
            // to still hold the status when the event is judged.
            if(m_GameEvent==E_GameEvent.TagAdd && m_Status==type)
                if(m_Player==player || player==E_Player.Null)
                    return Actor[0].TagHave(type);
            return false;
        }
        /// <summary> 判断卡位切换事件。 </summary>
        public bool JudgePosChange(E_CardPos pos, E_Player player = E_Player.Null) {
            return m_GameEvent==E_GameEvent.CardPosChange && m_Pos==pos && (m_Player==player || player==E_Player.Null);
        }
        /// <summary> 判断卡位添加事件。 </summary>
        public bool JudgeCardAdd(E_CardPos pos, CardEntity card=null) {
            // An addition and a removal share the CardPosChange event. They are told apart by
            // whether Target, the cards now at that position, contains the first actor.
            // JudgeCardRemore below is the negation.
            return m_GameEvent==E_GameEvent.CardPosChange && m_Pos==pos && m_Target.Contains(m_Actor[0]) && (card==null || m_Actor.Contains(card));
        }
        /// <summary> 判断卡位移除事件。 </summary>
        public bool JudgeCardRemore(E_CardPos pos, CardEntity card=null) {
            return m_GameEvent==E_GameEvent.CardPosChange && m_Pos==pos && !m_Target.Contains(m_Actor[0]) && (card==null || m_Actor.Contains(card));
        }
        /// <summary> 判断玩家行为事件。 </summary>
        public bool JudgePlayerAct(E_PlayerAct act, E_Player player) {
            // This check has no wildcard, so E_Player.Null matches only events whose m_Player is
            // also Null.
            return m_PlayerAct==act && player==m_Player;
        }
        /// <summary> 判断角色使用法术事件。 </summary>
        public bool JudgeUsePower(CardEntity card) {
            // The actor must also still be Active.
            return m_PlayerAct==E_PlayerAct.UsePower && Actor[0]==card && Actor[0].TagHave(E_FighterStatus.Active);
        }
        /// <summary> 判断角色战士行为事件。 </summary>
        public bool JudgeFighterAct(E_PlayerAct act, CardEntity card) {
            return m_PlayerAct==act && Actor[0]==card;
        }
        /// <summary> 判断角色伤害事件。 </summary>
        public bool JudgeDamage(CardEntity target) {
            // Any damage kind other than Null counts. This overload checks only that the first
            // target is the given card.
            return m_Damage!=E_Damage.Null && target==Target[0];
        }
        /// <summary> 判断玩家伤害事件。 </summary>
        public bool JudgeDamage(E_Player target) {
            // The first target must be a player entity owned by target.
            return m_Damage!=E_Damage.Null && Target[0].m_IsPlayer && Target[0].m_Player==target;
        }
        #endregion
    }
    #endregion

    #region GameMessager消息系统
    /// <summary> 游戏消息，将待处理事件放入消息系统，放入时判断是否在出消息，懒加载事件的执行。 </summary>
    public class GameMessager {
        public GameSystem m_System;
        /// <summary>
        /// Counts pause messages that have not yet been answered. While it is above zero, Next
        /// dispatches nothing.
        /// </summary>
        private int m_PauseCount;
        /// <summary>
        /// Set once GameEventProcess has been announced and cleared again when GameEventFinish is
        /// raised, so each batch raises exactly one of each.
        /// </summary>
        private bool m_IsProcess;
        private List<EventData> m_ListEventData = new List<EventData>();
        public GameMessager() {
            EventDispatcher.AddListener(E_Message.GameMessagePause, ()=> {
                m_PauseCount += 1;
            });
            // Each pause is matched by one next. The finish fires only when no pause is left and
            // the queue is empty. If events are still queued, this listener does not drain them;
            // Next must be called again.
            EventDispatcher.AddListener(E_Message.GameMessageNext, ()=> {
                m_PauseCount -= 1;
                if(m_PauseCount==0 && m_ListEventData.Count==0) {
                    m_IsProcess = false;
                    EventDispatcher.TriggerEvent(E_Message.GameEventFinish);
                }
            });
            EventDispatcher.AddListener<EventData>(E_Message.PlayerEvent, SendPlayerEvent);
        }

        private void SendPlayerEvent(EventData data) {
            m_System.SendEvent(data);
        }
        public void SendEventToView(EventData data) {
            // Only queues the event; nothing reaches the view until Next.
            m_ListEventData.Add(data);
        }
        public void Clear() {
            m_ListEventData.Clear();
            m_PauseCount = 0;
            m_IsProcess = false;
        }
        /// <summary>
        /// Drains the queue first in, first out. Each event is removed only after its listeners
        /// have run. If a listener pauses, the loop stops with the remaining events kept. For
        /// example, with 3 queued events and a pause raised during the second, one event is left
        /// and m_IsProcess stays true.
        /// </summary>
        public void Next() {
            if(m_ListEventData.Count==0 || m_PauseCount>0)
                return;
            if(!m_IsProcess) {
                m_IsProcess = true;
                EventDispatcher.TriggerEvent(E_Message.GameEventProcess);
            }
            do {
                EventDispatcher.TriggerEvent(E_Message.GameEvent, m_ListEventData[0]);
                m_ListEventData.RemoveAt(0);
                if(m_PauseCount>0)
                    return;
            } while(m_ListEventData.Count>0);
            m_IsProcess = false;
            EventDispatcher.TriggerEvent(E_Message.GameEventFinish);
        }
    }
    #endregion

    #region ProbabilityControl概率干涉系统
    /// <summary>
    /// A card is listed here only while it is on the field, because it is added in OnGoField and
    /// removed in OnQuitField.
    /// </summary>
    public class ProbabilityControl { // 概率控制系统，存放当前场上不允许干涉的怪物列表
        public List<CardEntity> m_ListEnemyNoProbability = new List<CardEntity>();

        public void Clear() {
            m_ListEnemyNoProbability.Clear();
        }
    }
    #endregion
}
