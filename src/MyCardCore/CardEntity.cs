/*
 * Represents one card in play: it copies its stats from CardData, keeps its own powers in
 * m_DicPower, and answers to field entry and exit by forwarding them to those powers. The stat
 * setters and tag methods announce each change as an event sent both to the view and to the game
 * system. DataReset writes the backing fields directly and rebuilds the powers.
 */
using System;
using System.Collections.Generic;
namespace MyCardCore
{
    public class CardEntity : GameBase
    {
        /// <summary>
        /// 卡牌的基础数据
        /// </summary>
        public CardData m_Data;

        public AtkDamage m_AtkDamage;
        private int m_Atk;
        private int m_Life;
        private int m_Alive;
        public int m_Level;
        public E_CardPos m_Pos;
        public List<E_FighterStatus> m_Status = new List<E_FighterStatus>();
        public bool m_IsPlayer;
        private bool m_IsHideView = false;
        /// <summary>
        /// 表示这个数据并未在传递中，只用于临时判断
        /// </summary>
        public bool m_IsVirtual = false;

        /// <summary>
        /// 为用于判断对方对象使用
        /// </summary>
        /// <param name="cardFrom"></param>
        public CardEntity(E_Player cardFrom)
        {
            // This form has no data, system or powers; only m_Player and m_IsPlayer are set.
            m_Player = cardFrom;
            m_IsPlayer = true;
        }
        public CardEntity(PlayerEntity player, CardData cardData)
        {
            // m_AtkDamage, m_Data and m_System are set before DataReset, because DataReset reads
            // m_Data and builds powers whose Init copies m_System and refers back to this card.
            m_AtkDamage = new AtkDamage(this);
            m_Data = cardData;
            m_Pos = E_CardPos.Group;
            m_Player = player.m_Player;
            m_System = player.m_System;
            DataReset();
        }
        public int Atk
        {
            get
            {
                return m_Atk;
            }
            // Each assignment raises an event, even when the value is unchanged, and the other
            // stat setters behave the same way.
            set
            {
                m_Atk = value;
                SendValueChange(E_FighterValue.Atk,value);
            }
        }
        public int Life
        {
            get
            {
                return m_Life;
            }
            set
            {
                m_Life = value;
                SendValueChange(E_FighterValue.Life, value);
            }
        }
        public int Alive
        {
            get
            {
                return m_Alive;
            }
            set
            {
                m_Alive = value;
                SendValueChange(E_FighterValue.Alive, value);
            }
        }
        public int Level
        {
            get
            {
                return m_Level;
            }
            set
            {
                m_Level = value;
                SendValueChange(E_FighterValue.Level, value);
            }
        }
        public PlayerEntity PlayerEntity
        {
            // Looks the owner up in the system on each access, so it throws if m_Player has no
            // entry.
            get { return m_System.m_DicPlayerEntity[m_Player]; }
        }
        public bool IsHideview
        {
            get { return m_IsVirtual; }
        }
        public void DataReset()
        {
            // Writes the fields rather than the properties, so a reset raises no value-change
            // events.
            m_Atk = m_Data.Atk;
            m_Life = m_Data.Life;
            m_Alive = m_Data.Alive;
            m_Level = m_Data.Level;
            m_IsHideView = false;
            m_IsVirtual = false;
            PowerReset();
        }
        public void PowerReset()
        {
            // Clearing first means the powers are rebuilt from scratch, and a key listed twice in
            // the data gets one instance.
            m_DicPower.Clear();
            foreach (string item in m_Data.ListAllPower)
            {
                E_Power powerKey = CardDataModel.Instance.GetPowerData(item).key;
                if (!m_DicPower.ContainsKey(powerKey))
                {
                    m_DicPower[powerKey] = TakePower(powerKey);
                }
            }
            // FighterBase is added to every card built through this method, whatever its data
            // lists.
            TakePower<PowerFighterBase>(E_Power.FighterBase);
        }
        public void TagAdd(E_FighterStatus tag)
        {
            // Duplicates are allowed, and TagRemore removes a single occurrence per call, so a tag
            // added twice needs two removals.
            m_Status.Add(tag);
            EventData eventData = new EventData()
            {
                m_GameEvent = E_GameEvent.TagAdd,
                m_Status = tag,
                m_Player = m_Player
            };
            eventData.Actor.Add(this);
            AllSendEvent(eventData);
        }
        public void TagRemore(E_FighterStatus tag)
        {
            m_Status.Remove(tag);
            EventData eventData = new EventData()
            {
                m_GameEvent = E_GameEvent.TagRemore,
                m_Status = tag,
                m_Player = m_Player
            };
            eventData.Actor.Add(this);
            AllSendEvent(eventData);
        }
        public bool TagHave(E_FighterStatus tag)
        {
            return m_Status.Contains(tag);
        }
        public void OnGoField()
        {
            // Virtual cards get no go-field callbacks, though OnQuitField still reaches their
            // powers.
            if (m_IsVirtual)
            {
                return;
            }
            foreach (Power item in m_DicPower.Values)
            {
                item.OnGoField();
            }
        }
        public void OnQuitField()
        {
            foreach (Power item in m_DicPower.Values)
            {
                item.OnQuitField();
            }
        }
        public void UpdateViewStatus()
        {
            EventData eventData = new EventData() {
                m_GameEvent= E_GameEvent.HideFighter,
                m_Player = m_Player,
                m_BoolValue = m_IsHideView
            };
            eventData.Actor.Add(this);
            // Only the view is told; the game system does not receive this event.
            SendEventOnlyView(eventData);
        }
        private void SendValueChange(E_FighterValue type,int value)
        {
            // The event carries m_FighterValueChange and the new value, with no m_GameEvent set.
            EventData eventData = new EventData()
            {
                m_Player = m_Player,
                m_FighterValueChange=type,
                m_IntValue=value
            };
            eventData.Actor.Add(this);
            AllSendEvent(eventData);
        }
    }
}
