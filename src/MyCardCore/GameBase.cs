/*
 * Base of game objects such as cards and powers: each owns a map of powers keyed by E_Power and a
 * link to the game system. Events go out through AllSendEvent, to the view first and then to the
 * system, and come in through SendEvent, which fans them out to the owned powers. TakePower
 * creates a power on the first request for a key and returns that same instance afterwards.
 */
using MyCore;
using System.Collections.Generic;
using System;
using System.Reflection;
namespace MyCardCore
{

    /// <summary>
    /// 遵循约定，PowerArea用于空间,power用于时间因此传递能力时都是Power
    /// </summary>
    public abstract class GameBase
    {
        public Dictionary<E_Power, Power> m_DicPower = new Dictionary<E_Power, Power>();
        public GameSystem m_System;
        public E_Player m_Player;

        /// <summary>
        /// Forwards to every power, over a copy because a handler may reset the card's powers; an
        /// exception thrown by one power is logged and the remaining ones still get the event.
        /// </summary>
        public virtual void SendEvent(EventData data)
        {
            foreach (Power power in new List<Power>(m_DicPower.Values))
            {
                try
                {
                    power.SendEvent(data);
                }
                catch (Exception e)
                {
                    CoreTool.LogError(e);
                }
            }

        }
        public virtual void AllSendEvent(EventData data)
        {
            // The view receives the event before m_System.SendEvent is called.
            SendEventOnlyView(data);
            m_System.SendEvent(data);
        }
        protected void SendEventOnlyView(EventData data)
        {
            m_System.m_Messager.SendEventToView(data);
        }
        public void SendNormalEvent(E_GameEvent gameEvent, E_Player player)
        {
            EventData data = new EventData()
            {
                m_GameEvent = gameEvent,
                m_Player = player
            };
            AllSendEvent(data);
        }
        public void SendDamage(CardEntity actor, CardEntity target, E_Damage type, int value, E_GameEffect effect = E_GameEffect.Null)
        {
            // Damage events set no m_GameEvent or m_Player; the actor and the target are the
            // single entries of their lists.
            EventData eventData = new EventData()
            {
                m_Damage = type,
                m_IntValue = value,
                m_EffectType = effect
            };
            eventData.Actor.Add(actor);
            eventData.Target.Add(target);

            AllSendEvent(eventData);
        }
        protected void SendChangePos(CardEntity card, E_CardPos pos, E_Player playerChange = E_Player.Null)
        {
            List<CardEntity> changeList = new List<CardEntity>();
            changeList.Add(card);
            SendChangePos(changeList, pos, playerChange);
        }
        protected void SendChangePos(List<CardEntity> card, E_CardPos pos, E_Player playerChange = E_Player.Null)
        {
            // An empty list sends nothing.
            if (card.Count == 0)
            {
                return;
            }
            EventData eventData = new EventData()
            {
                m_GameEvent = E_GameEvent.WillChangePos,
                m_Player = playerChange,
                m_Pos = pos
            };
            eventData.Actor.AddRange(card);
            AllSendEvent(eventData);
        }
        public Power TakePower(E_Power power)
        {
            if (power == E_Power.Null)
            {
                return null;
            }
            if (m_DicPower.ContainsKey(power))
            {
                return m_DicPower[power];
            }
            // The class is found by name in this namespace, so E_Power.FighterBase maps to
            // MyCardCore.PowerFighterBase; if that yields no Power, nothing is registered and null
            // is returned.
            Power pow = GameTool.CreateInstance(MethodBase.GetCurrentMethod().DeclaringType.Namespace + ".Power" + power.ToString()) as Power;
            if (pow != null)
            {
                // The power is registered before Init, so it is already in the map while it
                // initialises; Init then writes the same key again.
                m_DicPower.Add(power, pow);
                pow.Init(this, power);
            }
            return pow;
        }
        public T TakePower<T>(E_Power power)where T:Power,new()
        {
            if (power == E_Power.Null)
            {
                return null;
            }
            if (m_DicPower.ContainsKey(power))
            {
                // If the stored power is of another type, the cast gives null rather than a second
                // instance.
                return m_DicPower[power] as T;
            }
            T pow = new T();
            m_DicPower.Add(power,pow);
            pow.Init(this, power);
            return pow;
        }
        public E_Player GetInversePlayer(E_Player player)
        {
            switch (player)
            {
                case E_Player.My:
                    return E_Player.Enemy;
                case E_Player.Enemy:
                    return E_Player.My;
            }
            // Any player other than My or Enemy, including Null, maps to Null.
            return E_Player.Null;
        }
    }
}
