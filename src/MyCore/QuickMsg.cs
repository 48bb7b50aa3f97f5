using System.Collections.Generic;
using MyCardCore;

namespace MyCore
{
    //用来不同滴哦用信息的帮助类
    static class QuickMsg
    {
        /// <summary>
        /// Subscribes to game events, not player events.
        /// </summary>
        public static void AddGameEvent(System.Action<EventData> act)
        {
            EventDispatcher.AddListener(E_Message.GameEvent, act);
        }

        public static void TriggerPlayerEvent(EventData data)
        {
            EventDispatcher.TriggerEvent(E_Message.PlayerEvent, data);
        }

        public static void TriggerPlayerEvent(E_Player player, E_PlayerAct act, params CardEntity[] card)
        {
            // Each call builds a new event so listeners never share actor lists.
            EventData real = new EventData() { m_PlayerAct = act, m_Player = player };
            // With no cards given the actor list stays empty.
            real.Actor.AddRange(card);
            EventDispatcher.TriggerEvent(E_Message.PlayerEvent, real);
        }

        public static void TriggerPlayerEvent(E_Player player, E_PlayerAct act, IEnumerable<CardEntity> card)
        {
            EventData real = new EventData() { m_PlayerAct = act, m_Player = player };
            real.Actor.AddRange(card);
            EventDispatcher.TriggerEvent(E_Message.PlayerEvent, real);
        }

        public static void TriggerPlayerEvent(E_PlayerAct act, CardEntity actor, CardEntity target = null)
        {
            // The player is taken from the actor card, so actor must not be null.
            EventData real = new EventData() { m_PlayerAct = act, m_Player = actor.m_Player};
            real.Actor.Add(actor);
            // A null target leaves the target list empty.
            if (target != null) {
                real.Target.Add(target);
            }
            EventDispatcher.TriggerEvent(E_Message.PlayerEvent, real);
        }

    }


}
