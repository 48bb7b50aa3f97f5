/*
 * Base of card abilities: a power attaches to a card, a player or another power, inherits its
 * system and owner, and receives events from its parent's SendEvent. For each event it first
 * passes the event to its own nested powers, then runs ExecuteEvent, then AlwaysPower once per
 * passive name, and finally UsePower when the event selects this card.
 */
using MyCore;
using System.Collections.Generic;

namespace MyCardCore
{

    public abstract class Power:GameBase
    {
        public PlayerEntity m_PlayerEntity;
        public CardEntity m_Card;
        public List<string> m_ListPowerName = new List<string>();
        protected string m_NowPowerName;
        public virtual void Init(GameBase parent, E_Power pow)
        {
            m_System = parent.m_System;
            m_Player = parent.m_Player;
            // Registering here lets a power attach itself even when it was not created through
            // TakePower.
            parent.m_DicPower[pow] = this;

            if (parent is CardEntity)
            {
                m_PlayerEntity = (parent as CardEntity).PlayerEntity;
                m_Card = parent as CardEntity;
                foreach (string item in m_Card.m_Data.ListAllPower)
                {
                    CardDataModel.PowerData data = CardDataModel.Instance.GetPowerData(item);
                    // Only names whose data key is this power and which have no target are
                    // collected; these names drive AlwaysPower.
                    if (data.key == pow && data.target == E_PowerTarget.Null)
                    {
                        m_ListPowerName.Add(data.name);
                    }
                }
            }
            else if (parent is PlayerEntity)
            {
                m_PlayerEntity = parent as PlayerEntity;
            }
            else if (parent is Power)
            {
                m_Card = (parent as Power).m_Card;
                m_PlayerEntity = (parent as Power).m_PlayerEntity;
            }
        }
        public override void SendEvent(EventData data)
        {
            base.SendEvent(data);
            ExecuteEvent(data);
            // A virtual card still runs ExecuteEvent but never reaches AlwaysPower or UsePower.
            if (m_Card != null && m_Card.m_IsVirtual)
            {
                return;
            }
            foreach (string item in m_ListPowerName)
            {
                m_NowPowerName = item;
                AlwaysPower(data);
            }
            if (data.JudgeUsePower(m_Card))
            {
                // m_NowPowerName tells the override which named ability fired: here it is the
                // event text, and in the loop above it is each passive name in turn.
                m_NowPowerName = data.m_Text;
                UsePower(data);
            }
        }
        protected int RandomValue(int min = 0, int max = 100)
        {
            var ProbabilityControl = m_System.m_ProbabilityControl;
            // If any listed entry belongs to the other side, the view is told and 100 is returned
            // regardless of min and max.
            foreach (var item in ProbabilityControl.m_ListEnemyNoProbability)
            {
                if(item.m_Player!=m_Player)
                {
                    EventData eventData = new EventData()
                    {
                        m_MsgPos = E_MsgPos.Target,
                        m_Text = "感染非气",
                        m_BoolValue = true
                    };
                    eventData.Actor.Add(item);
                    eventData.Target.Add(m_Card);
                    SendEventOnlyView(eventData);
                    return 100;
                }

            }
            // The integer overload excludes max, so the defaults give 0 to 99 and the forced 100
            // lies above every normal roll.
            return UnityEngine.Random.Range(min, max);
        }
        /// <summary>
        /// 在基类调用时实际是派生类
        /// </summary>
        protected virtual void ExecuteEvent(EventData data)
        {

        }
        protected virtual void UsePower(EventData data)
        {

        }
        protected virtual void AlwaysPower(EventData data)
        {

        }

        public virtual void OnGoField()
        {
            foreach (Power item in m_DicPower.Values)
            {
                item.OnGoField();
            }
        }
        public virtual void OnQuitField()
        {
            foreach (Power item in m_DicPower.Values)
            {
                item.OnQuitField();
            }
        }
    }
}
