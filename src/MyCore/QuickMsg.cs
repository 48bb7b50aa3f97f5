/*
 * Static shortcuts over EventDispatcher. One method registers a listener for GameEvent, and the
 * rest build an EventData and trigger PlayerEvent with it.
 */
using System.Collections.Generic;
using MyCardCore;

namespace MyCore
{
    //用来不同滴哦用信息的帮助类
    static class QuickMsg
    {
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
            EventData data = new EventData() { m_PlayerAct = act, m_Player = player };
            // If no cards are passed, params gives an empty array and nothing is added to Actor.
            data.Actor.AddRange(card);
            EventDispatcher.TriggerEvent(E_Message.PlayerEvent, data);
        }

        public static void TriggerPlayerEvent(E_Player player, E_PlayerAct act, IEnumerable<CardEntity> card)
        {
            EventData data = new EventData() { m_PlayerAct = act, m_Player = player };
            data.Actor.AddRange(card);
            EventDispatcher.TriggerEvent(E_Message.PlayerEvent, data);
        }

        public static void TriggerPlayerEvent(E_PlayerAct act, CardEntity actor, CardEntity target = null)
        {
            // The player is read from the actor, so actor must not be null; target is added only
            // when one is given.
            EventData data = new EventData() { m_PlayerAct = act, m_Player = actor.m_Player};
            data.Actor.Add(actor);
            if (target != null) {
                data.Target.Add(target);
            }
            EventDispatcher.TriggerEvent(E_Message.PlayerEvent, data);
        }

    }


}
