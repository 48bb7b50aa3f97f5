/*
 * Plays world-space animations for game events, handling only the melee attack type. The attacker
 * tweens to the target and back, the target is knocked along z just before the hit, and the game's
 * message queue stays paused for the full 1.5 s.
 */
using UnityEngine;
using MyCore;
using MyCardCore;
using DG.Tweening;

public class WorldFightEffect : MonoBehaviour
{
    void Start()
    {
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, PlayCardEffect);
    }
    private float actorMoveTime = 1.5f;
    private float targetMoveTime = 0.3f;
    private float moveDis = 100;
    private void PlayCardEffect(EventData effect)
    {
        switch (effect.m_EffectType)
        {
            case E_GameEffect.MeleeAttack:
                MeleeAttackEffect(effect);
                break;
            default:
                break;
        }
    }
    private void MeleeAttackEffect(EventData effect)
    {
        // Uses only the first actor and first target. If either has no fighter, both names are
        // logged and the effect is skipped without pausing the queue.
        var actor = UnitySingleton<FightManager>.Instance.GetFighter(effect.Actor[0]);
        var target = UnitySingleton<FightManager>.Instance.GetFighter(effect.Target[0]);
        try
        {
            if (actor == null)
            {
                CoreTool.LogError("普通攻击场景行动者为空：" + effect.Actor[0].m_Data.Name);
                CoreTool.Log("普通攻击场景目标：" + effect.Target[0].m_Data.Name);
                return;
            }
            if (target == null)
            {
                CoreTool.LogError("普通攻击场景目标为空：" + effect.Target[0].m_Data.Name);
                CoreTool.Log("普通攻击场景行动者：" + effect.Actor[0].m_Data.Name);
                return;
            }
        }
        catch (System.Exception e)
        {
            CoreTool.Log(e);
            return;
        }
        EventDispatcher.TriggerEvent(E_Message.GameMessagePause);
        // Half of actorMoveTime out and, through the yoyo loop, half back: 0.75 s each way.
        actor.SetDoMove(target.transform.position, actorMoveTime / 2);
        actor.TweenerMove.SetLoops(2, LoopType.Yoyo);
        // Fires at 0.675 s (0.75 × 0.9), just before the attacker reaches the target.
        UnitySingleton<TimeManager>.Instance.StartTimer(actorMoveTime / 2 * 0.9f,
            delegate ()
            {
                var dis = moveDis;
                // The push is 100 units along local z, negated for the My side so the two sides
                // move in opposite directions.
                if (target.Player == E_Player.My)
                    dis *= -1;
                target.SetDoLocalMove(target.transform.localPosition + new Vector3(0, 0, dis), targetMoveTime);
                target.TweenerLocalMove.SetLoops(2, LoopType.Yoyo);
            });

        UnitySingleton<TimeManager>.Instance.StartTimer(actorMoveTime,
            delegate ()
            {
                // Resumes the queue at 1.5 s, when the attacker is back.
                EventDispatcher.TriggerEvent(E_Message.GameMessageNext);
            });
    }
}
