/*
 * Plays one side of a card fight by itself. It keeps its own copy of both sides' card zones from
 * game events, and after each finished event it picks at most one action and raises it as a player
 * event. The constructor subscribes to FightReset, GameEventFinish and the game-event stream. An
 * ActAgain event for this player turns acting on; GameEventFinish then calls Act half a second
 * later. Act tries fighter actions before player actions, each in a fixed priority order, and
 * sends EndAct when nothing applies or the per-turn cap is reached. Ready events schedule an
 * opening discard and a ReadyOk after a random delay.
 */
using System;
using System.Collections.Generic;
using MyCardCore;
using MyCore;
using UnityEngine;

public class GameAi
{
    /// <summary>
    /// True only between an ActAgain event for this player and the end of that turn; Act does
    /// nothing while it is false.
    /// </summary>
    private bool m_IsAct = false;
    /// <summary>
    /// Number of Act attempts since the last ActAgain, compared against m_ActMaxCount.
    /// </summary>
    private int m_ActCounter = 0;
    /// <summary>
    /// Name of the decision step being tried, so the timeout log and popup can show where the AI
    /// stopped.
    /// </summary>
    private string m_ActInfo;
    /// <summary>
    /// Watchdog armed by Act before each decision and cancelled when the next Act starts.
    /// </summary>
    Coroutine m_TimeOverCoroutine;
    /// <summary>
    /// Timers scheduled by Ready; the handles are kept so FightReset can cancel them.
    /// </summary>
    Coroutine m_ReadyCoroutine;
    Coroutine m_ReadyOkCoroutine;
    /// <summary>
    /// Cancels every pending timer and empties each zone list but keeps the dictionary keys, so
    /// zone lookups keep working in the next fight.
    /// </summary>
    void FightReset()
    {
        m_IsAct = false;
        if(m_TimeOverCoroutine!=null)
        {
            TimeManager.Instance.StopCoroutine(m_TimeOverCoroutine);
            m_TimeOverCoroutine=null;
        }
        if (m_ReadyCoroutine != null)
        {
            TimeManager.Instance.StopCoroutine(m_ReadyCoroutine);
            m_ReadyCoroutine=null;
        }
        if (m_ReadyOkCoroutine != null)
        {
            TimeManager.Instance.StopCoroutine(m_ReadyOkCoroutine);
            m_ReadyOkCoroutine=null;
        }

        foreach (List<CardEntity> list in m_MyDicCard.Values)
        {
            list.Clear();
        }
        foreach (List<CardEntity> list in m_EnemyDicCard.Values)
        {
            list.Clear();
        }

    }
    /// <summary>
    /// Fires when 10 seconds pass after a decision without another Act. It logs, shows a popup with
    /// the app version and the last step name, and ends the turn with EndAct so the fight does not
    /// stall.
    /// </summary>
    void TimeOver()
    {
        CoreTool.LogWarning("逻辑超时"+m_ActInfo);
        MsgPopOnlyText.Set("猪猪异常，请截图汇报作者"+Application.version + m_ActInfo, Vector2.zero);
        m_TimeOverCoroutine=null;
        m_IsAct = false;
        QuickMsg.TriggerPlayerEvent(m_Player, E_PlayerAct.EndAct);
    }

    /// <summary>
    /// Read from FightManager on every access, so the values always match the fight state at that
    /// moment.
    /// </summary>
    Dictionary<E_PlayerValue, int> MyInfoValue { get { return FightManager.Instance.m_DicInfoValue[m_Player].m_DicValue; } }
    Dictionary<E_PlayerValue, int> EnemyInfoValue { get { return FightManager.Instance.m_DicInfoValue[m_InvertPlayer].m_DicValue; } }


    #region Init
    /// <summary>
    /// Creates all four zones for both sides up front, so indexing by Group, Hand, Field or Death
    /// works before any CardPosChange event arrives.
    /// </summary>
    public GameAi()
    {
        m_MyDicCard.Add(E_CardPos.Group, new List<CardEntity>());
        m_MyDicCard.Add(E_CardPos.Hand, new List<CardEntity>());
        m_MyDicCard.Add(E_CardPos.Field, new List<CardEntity>());
        m_MyDicCard.Add(E_CardPos.Death, new List<CardEntity>());

        m_EnemyDicCard.Add(E_CardPos.Group, new List<CardEntity>());
        m_EnemyDicCard.Add(E_CardPos.Hand, new List<CardEntity>());
        m_EnemyDicCard.Add(E_CardPos.Field, new List<CardEntity>());
        m_EnemyDicCard.Add(E_CardPos.Death, new List<CardEntity>());

        EventDispatcher.AddListener(E_Message.FightReset, FightReset);
        EventDispatcher.AddListener(E_Message.GameEventFinish, GameEventFinish);
        QuickMsg.AddGameEvent(ExecuteEvent);
    }

    /// <summary>
    /// Runs after any game event finishes. The 0.5 s delay lets each AI action's event play out
    /// before the next decision.
    /// </summary>
    void GameEventFinish()
    {
        TimeManager.Instance.StartTimer(0.5f, Act);
    }
    #endregion
    void Act()
    {
        // Reaching Act means the previous action completed, so the watchdog from that attempt is
        // no longer needed.
        if (m_TimeOverCoroutine != null)
        {
            TimeManager.Instance.StopCoroutine(m_TimeOverCoroutine);
            m_TimeOverCoroutine=null;
        }
        // Leaves without sending EndAct when this side is not acting or the fight is not running.
        if (!m_IsAct || !FightManager.Instance.m_IsPlay)
        {
            return;
        }

        m_ActCounter++;

        // With a cap of 7, the first seven calls in a turn may act and the eighth falls through to
        // EndAct, even if more actions are possible.
        if (m_ActCounter <= m_ActMaxCount)
        {
            // Armed before choosing. If the chosen action never leads to another GameEventFinish
            // within 10 s, TimeOver ends the turn.
            m_TimeOverCoroutine = TimeManager.Instance.StartTimer(10, TimeOver);
            if (FighterAct())
            {
                return;
            }

            if (PlayerAct())
            {
                return;
            }
        }


        // Reached when no step acted or the cap was hit; the watchdog is stopped so TimeOver
        // cannot send a second EndAct.
        if (m_TimeOverCoroutine != null)
        {
            TimeManager.Instance.StopCoroutine(m_TimeOverCoroutine);
            m_TimeOverCoroutine=null;
        }
        m_IsAct = false;
        QuickMsg.TriggerPlayerEvent(m_Player, E_PlayerAct.EndAct);
    }

    #region 玩家行为
    /// <summary>
    /// Tries each player step in order, recording its name first; the first step that raises an
    /// event ends this decision.
    /// </summary>
    bool PlayerAct()
    {
        m_ActInfo = "CallVirtual";
        if (CallVirtual())
        {
            return true;
        }

        m_ActInfo = "Call";
        if (Call())
        {
            return true;
        }

        m_ActInfo = "Draw";
        if (Draw())
        {
            return true;
        }

        m_ActInfo = "Throw";
        if (Throw())
        {
            return true;
        }

        m_ActInfo = "GoGroup";
        if (GoGroup())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Summons from hand while the field has fewer than 5 cards. The first Level-0 hand card is
    /// always summoned at once.
    /// </summary>
    bool Call()
    {
        if (m_MyDicCard[E_CardPos.Field].Count >= 5)
        {
            return false;
        }

        List<CardEntity> lisHand = m_MyDicCard[E_CardPos.Hand];
        foreach (var card in lisHand)
        {
            if (card.Level == 0)
            {
                QuickMsg.TriggerPlayerEvent(m_Player, E_PlayerAct.Call, card);
                return true;
            }
        }

        // Otherwise it sorts hand cards by sum = FieldLevelSum + card level. A sum equal to
        // LoseCount gives loseCard. A sum of at most Level makes the card a candidate for the
        // highest-level maxCard. A sum above Level and at most LoseCount makes it a candidate for
        // the lowest-level minCard.
        if (MyInfoValue[E_PlayerValue.FieldLevelSum] < MyInfoValue[E_PlayerValue.Level] && lisHand.Count > 0)
        {
            int diff = 0;
            CardEntity maxCard = null;
            CardEntity minCard = null;
            CardEntity loseCard = null;
            foreach (var card in lisHand)
            {
                int sum = MyInfoValue[E_PlayerValue.FieldLevelSum] + card.Level;
                if (sum == MyInfoValue[E_PlayerValue.LoseCount])
                {
                    loseCard = card;
                }
                if (sum <= MyInfoValue[E_PlayerValue.Level])
                {
                    if (maxCard == null || maxCard.Level < card.Level)
                    {
                        maxCard = card;
                    }
                }
                else if (sum > MyInfoValue[E_PlayerValue.Level] && sum <= MyInfoValue[E_PlayerValue.LoseCount])
                {
                    // diff is updated only when minCard changes, so it always belongs to the
                    // currently chosen lowest card.
                    if (minCard == null || minCard.Level > card.Level)
                    {
                        diff = sum - MyInfoValue[E_PlayerValue.Level];
                        minCard = card;
                    }
                }
            }

            // Random.Range(2,6) yields 2 to 5. A diff of 1 or 2 is never dropped; diff 3 is
            // dropped 1 time in 4, diff 4 half the time, diff 5 three times in 4, and 6 or more
            // always.
            if (UnityEngine.Random.Range(2, 6) < diff)
            {
                minCard = null;
            }
            // Priority is loseCard, then minCard, then maxCard. Example: FieldLevelSum 3, Level 6,
            // LoseCount 9 and hand levels 2, 4, 6 give sums 5, 7, 9. The level-6 card matches
            // LoseCount and is summoned, ahead of minCard (level 4) and maxCard (level 2).
            if (loseCard != null)
            {
                QuickMsg.TriggerPlayerEvent(m_Player, E_PlayerAct.Call, loseCard);
                return true;
            }
            else if (minCard != null)
            {
                QuickMsg.TriggerPlayerEvent(m_Player, E_PlayerAct.Call, minCard);
                return true;
            }
            else if (maxCard != null)
            {
                QuickMsg.TriggerPlayerEvent(m_Player, E_PlayerAct.Call, maxCard);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Needs field space and DrawNum above 0.
    /// </summary>
    bool CallVirtual()
    {
        if (m_MyDicCard[E_CardPos.Field].Count >= 5)
        {
            return false;
        }

        if (MyInfoValue[E_PlayerValue.DrawNum] > 0)
        {
            // Keeps at most one own field card tagged CallVirtual at a time.
            foreach (var act in m_MyDicCard[E_CardPos.Field])
            {
                if(act.TagHave(E_FighterStatus.CallVirtual))
                {
                    return false;
                }
            }

            CardEntity minCard = null;
            CardEntity minHandCard = null;

            CardEntity maxCard = null;
            foreach (var handCard in m_MyDicCard[E_CardPos.Hand])
            {
                if (handCard.m_Data.Level + MyInfoValue[E_PlayerValue.FieldLevelSum] < MyInfoValue[E_PlayerValue.LoseCount])
                {
                    if (maxCard == null || maxCard.Atk < handCard.Atk)
                    {
                        maxCard = handCard;
                    }
                }
            }

            if (minHandCard != null)
            {
                QuickMsg.TriggerPlayerEvent(E_PlayerAct.CallVirtual, minHandCard);
                return true;
            }
            else if (minCard != null)
            {
                if (minCard.Atk > EnemyInfoValue[E_PlayerValue.Atk] || MyInfoValue[E_PlayerValue.GroupNum] == 0)
                {
                    QuickMsg.TriggerPlayerEvent(E_PlayerAct.CallVirtual, minCard);
                    return true;
                }
            }
            // Raises a CallVirtual for this player with no card, as long as the group still has
            // cards.
            if (MyInfoValue[E_PlayerValue.GroupNum] > 0)
            {
                QuickMsg.TriggerPlayerEvent(m_Player, E_PlayerAct.CallVirtual);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Draws only with draws left, a non-empty group and at most 3 cards in hand.
    /// </summary>
    bool Draw()
    {
        if (MyInfoValue[E_PlayerValue.DrawNum] > 0 && MyInfoValue[E_PlayerValue.GroupNum] > 0 && MyInfoValue[E_PlayerValue.HandNum] <= 3)
        {
            QuickMsg.TriggerPlayerEvent(m_Player, E_PlayerAct.DrawCard);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Needs a hand of 5 or more and at least 5 levels of room between Level and LoseCount. It
    /// discards the lowest-level hand card, and the earliest one wins ties.
    /// </summary>
    bool Throw()
    {
        if (MyInfoValue[E_PlayerValue.HandNum] >= 5 && MyInfoValue[E_PlayerValue.Level] + 5 <= MyInfoValue[E_PlayerValue.LoseCount])
        {
            CardEntity minCard = null;
            foreach (var handCard in m_MyDicCard[E_CardPos.Hand])
            {
                if (minCard == null || minCard.Level > handCard.Level)
                {
                    minCard = handCard;
                }
            }
            QuickMsg.TriggerPlayerEvent(E_PlayerAct.Throw, minCard);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Always declines, so PlayerAct's last step never acts.
    /// </summary>
    bool GoGroup()
    {
        return false;
    }
    #endregion
    #region 随从行为
    /// <summary>
    /// Fighter steps run in this order: favourable attack, power, plain attack, leave the field,
    /// then defend.
    /// </summary>
    bool FighterAct()
    {
        m_ActInfo = "GoodAttack";
        if (GoodAttack())
        {
            return true;
        }

        m_ActInfo = "UsePower";
        if (UsePower())
        {
            return true;
        }

        m_ActInfo = "Attack";
        if (Attack())
        {
            return true;
        }

        m_ActInfo = "QuitField";
        if (QuitField())
        {
            return true;
        }

        m_ActInfo = "Defend";
        if (Defend())
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Scans own field fighters that have powers and are Active or Defender. For the first one, it
    /// picks a random power name and looks up the power's target kind.
    /// </summary>
    bool UsePower()
    {
        foreach (var fighter in m_MyDicCard[E_CardPos.Field])
        {
            if (fighter.m_Data.ListUsePower.Count > 0)
            {
                if (fighter.TagHave(E_FighterStatus.Active) || fighter.TagHave(E_FighterStatus.Defender))
                {
                    string text = fighter.m_Data.ListUsePower[UnityEngine.Random.Range(0, fighter.m_Data.ListUsePower.Count)];
                    var powerData = Singleton<CardDataModel>.Instance.GetPowerData(text);
                    var target = powerData.target;
                    CardEntity targetCard = null;

                    bool act = false;
                    switch (target)
                    {
                        // Only the None and EnemyFighter target kinds can lead to action. For the
                        // other kinds act stays false and the loop moves on to the next fighter.
                        case E_PowerTarget.None:
                            act = true;
                            break;
                        case E_PowerTarget.EnemyFighter:
                            List<CardEntity> enemys = new List<CardEntity>();
                            // Targets exclude enemy fighters tagged CallVirtual; one of the rest
                            // is picked at random.
                            foreach(var d in m_EnemyDicCard[E_CardPos.Field])
                            {
                                if(!d.TagHave(E_FighterStatus.CallVirtual))
                                {
                                    enemys.Add(d);
                                }
                            }
                            if(enemys.Count>0)
                            {
                                targetCard = enemys[UnityEngine.Random.Range(0,enemys.Count)];
                                act=true;
                            }
                            break;
                        case E_PowerTarget.Player:
                            break;
                        case E_PowerTarget.Fighter:
                            break;
                        case E_PowerTarget.AllExceptActor:
                            break;
                        case E_PowerTarget.All:
                            break;
                    }


                    // FighterUnlock runs only when act is true, so its UnDefender or Unlock events
                    // are raised just before a power is actually used.
                    if (act && FighterUnlock(fighter))
                    {
                        EventData data = new EventData() { m_PlayerAct = E_PlayerAct.UsePower, m_Text = text };
                        data.Actor.Add(fighter);
                        if (targetCard != null)
                        {
                            data.Target.Add(targetCard);
                        }
                        QuickMsg.TriggerPlayerEvent(data);
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Looks for attacks the fighter both wins and survives. It collects ready fighters (Active or
    /// Defender) and tracks the highest-Atk one.
    /// </summary>
    bool GoodAttack()
    {
        if (m_MyDicCard[E_CardPos.Field].Count == 0)
        {
            return false;
        }

        CardEntity maxCard = null;
        Dictionary<CardEntity, List<CardEntity>> dic = new Dictionary<CardEntity, List<CardEntity>>();
        foreach (var act in m_MyDicCard[E_CardPos.Field])
        {
            if (act.TagHave(E_FighterStatus.Active) || act.TagHave(E_FighterStatus.Defender))
            {
                if (maxCard == null || maxCard.Atk < act.Atk)
                {
                    maxCard = act;
                }
                dic.Add(act, new List<CardEntity>());
                foreach (var enemy in m_EnemyDicCard[E_CardPos.Field])
                {
                    // An enemy qualifies if it is not CallVirtual, our Atk is at least its Alive,
                    // and our Alive is greater than its Atk. Example: Atk 5 and Alive 4 beats an
                    // enemy with Atk 3 and Alive 5, but not one with Atk 4.
                    if (!enemy.TagHave(E_FighterStatus.CallVirtual) && act.Atk >= enemy.Alive && act.Alive > enemy.Atk)
                    {
                        dic[act].Add(enemy);
                    }
                }
                if (dic[act].Count == 0)
                {
                    dic.Remove(act);
                }
            }
        }
        if (maxCard == null)
        {
            return false;
        }

        // Damage to the enemy player is the strongest ready fighter's Atk minus the enemy player's
        // Atk. For example, 7 - 3 = 4. It is considered only when positive and the enemy still has
        // cards in group or hand.
        int damage = maxCard.Atk - EnemyInfoValue[E_PlayerValue.Atk];
        int enemyCardCount = m_EnemyDicCard[E_CardPos.Group].Count + m_EnemyDicCard[E_CardPos.Hand].Count;

        if (damage > 0 && enemyCardCount > 0)
        {
            // The player is attacked when any of these holds: the damage pushes the enemy's Level
            // past LoseCount and the enemy has at least that many cards left; the fighter's Alive
            // exceeds the enemy player's Atk; or we have more field cards and our own Level + 1
            // does not exceed LoseCount.
            bool attackPlayer = (damage + EnemyInfoValue[E_PlayerValue.Level] > EnemyInfoValue[E_PlayerValue.LoseCount] && !(enemyCardCount < damage)) ||
                         maxCard.Alive > EnemyInfoValue[E_PlayerValue.Atk] ||
                         (m_MyDicCard[E_CardPos.Field].Count > m_EnemyDicCard[E_CardPos.Field].Count && !(MyInfoValue[E_PlayerValue.Level] + 1 > MyInfoValue[E_PlayerValue.LoseCount]));
            if (attackPlayer)
            {
                if (FighterUnlock(maxCard))
                {
                    // A CardEntity built from the opposing player is passed as the target to stand
                    // for the player rather than a fighter.
                    QuickMsg.TriggerPlayerEvent(E_PlayerAct.Attack, maxCard, new CardEntity(m_InvertPlayer));
                    return true;
                }
            }
        }
        // Otherwise a random fighter with favourable matchups attacks a random enemy from its
        // list.
        if (dic.Count > 0)
        {
            CardEntity fighter = new List<CardEntity>(dic.Keys)[UnityEngine.Random.Range(0, dic.Count)];
            List<CardEntity> list = dic[fighter];
            if (FighterUnlock(fighter))
            {
                QuickMsg.TriggerPlayerEvent(E_PlayerAct.Attack, fighter, list[UnityEngine.Random.Range(0, list.Count)]);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Like GoodAttack, but a fighter only needs to kill the enemy, not survive it. It also tracks
    /// the lowest-Alive ready fighter and collects enemy CallVirtual fighters separately.
    /// </summary>
    bool Attack()
    {
        if (m_MyDicCard[E_CardPos.Field].Count == 0)
        {
            return false;
        }

        CardEntity maxCard = null;
        CardEntity minCard = null;
        Dictionary<CardEntity, List<CardEntity>> dic = new Dictionary<CardEntity, List<CardEntity>>();
        List<CardEntity> virtList = new List<CardEntity>();
        foreach (var enemy_act in m_EnemyDicCard[E_CardPos.Field])
        {
            if (enemy_act.TagHave(E_FighterStatus.CallVirtual))
            {
                virtList.Add(enemy_act);
            }
        }

        foreach (var act in m_MyDicCard[E_CardPos.Field])
        {
            if (act.TagHave(E_FighterStatus.Active) || act.TagHave(E_FighterStatus.Defender))
            {
                if (maxCard == null || maxCard.Atk < act.Atk)
                {
                    maxCard = act;
                }

                if (minCard == null || minCard.Alive > act.Alive)
                {
                    minCard = act;
                }

                dic.Add(act, new List<CardEntity>());
                foreach (var enemy in m_EnemyDicCard[E_CardPos.Field])
                {
                    if (!enemy.TagHave(E_FighterStatus.CallVirtual) && act.Atk >= enemy.Alive)
                    {
                        dic[act].Add(enemy);
                    }
                }
                if (dic[act].Count == 0)
                {
                    dic.Remove(act);
                }
            }
        }
        if (maxCard == null)
        {
            return false;
        }


        if (dic.Count > 0)
        {
            // With no enemy CallVirtual fighters, a killing attack is always tried; otherwise
            // GameTool.GetRandomResult(33) decides whether to try it.
            if (virtList.Count == 0 || GameTool.GetRandomResult(33))
            {
                CardEntity fighter = new List<CardEntity>(dic.Keys)[UnityEngine.Random.Range(0, dic.Count)];
                List<CardEntity> list = dic[fighter];
                if (FighterUnlock(fighter))
                {
                    QuickMsg.TriggerPlayerEvent(E_PlayerAct.Attack, fighter, list[UnityEngine.Random.Range(0, list.Count)]);
                    return true;
                }
            }
        }

        if (virtList.Count > 0)
        {
            // Random.Range(0,2) returns 0 or 1, so the highest-Atk and lowest-Alive fighters are
            // each chosen about half the time to hit a random CallVirtual enemy.
            bool isAtk = UnityEngine.Random.Range(0, 2) == 0;
            CardEntity act = isAtk ? maxCard : minCard;

            if (FighterUnlock(act))
            {
                QuickMsg.TriggerPlayerEvent(E_PlayerAct.Attack, act, virtList[UnityEngine.Random.Range(0, virtList.Count)]);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Puts the first Active fighter that is not CallVirtual into defence.
    /// </summary>
    bool Defend()
    {
        foreach (var act in m_MyDicCard[E_CardPos.Field])
        {
            if (act.TagHave(E_FighterStatus.Active) && !act.TagHave(E_FighterStatus.CallVirtual))
            {
                QuickMsg.TriggerPlayerEvent(E_PlayerAct.Defender, act);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Removes a weak fighter only when there are at least 5 levels of room and hand plus field
    /// hold more than 5 cards.
    /// </summary>
    bool QuitField()
    {

        if (MyInfoValue[E_PlayerValue.Level] + 5 > MyInfoValue[E_PlayerValue.LoseCount])
        {
            return false;
        }

        if (m_MyDicCard[E_CardPos.Hand].Count + m_MyDicCard[E_CardPos.Field].Count <= 5)
        {
            return false;
        }

        CardEntity handMin = null;
        foreach (var card in m_MyDicCard[E_CardPos.Hand])
        {
            if (handMin == null || handMin.Level > card.Level)
            {
                handMin = card;
            }
        }
        if (handMin == null)
        {
            return false;
        }

        CardEntity minCard = null;
        foreach (var card in m_MyDicCard[E_CardPos.Field])
        {
            if (card.TagHave(E_FighterStatus.Defender) || card.TagHave(E_FighterStatus.Active))
            {
                if (minCard == null || minCard.m_Data.Level > card.m_Data.Level)
                {
                    minCard = card;
                }
            }
        }

        // The fighter must have a base level strictly below the lowest hand card's level. Example:
        // field levels 1 and 3 with a lowest hand level of 2 sends the level-1 fighter off.
        if (minCard != null && minCard.m_Data.Level < handMin.Level && FighterUnlock(minCard))
        {
            QuickMsg.TriggerPlayerEvent(E_PlayerAct.QuitField, minCard);
            return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Gets a fighter ready to act before the caller raises its action. A Defender first gets
    /// UnDefender. A CallVirtual fighter gets Unlock only if FieldLevelSum plus its level stays
    /// within LoseCount; otherwise the method returns false and the caller skips that action.
    /// </summary>
    bool FighterUnlock(CardEntity act)
    {
        if (act.TagHave(E_FighterStatus.Defender))
        {
            QuickMsg.TriggerPlayerEvent(m_Player, E_PlayerAct.UnDefender, act);
        }

        if (act.TagHave(E_FighterStatus.CallVirtual))
        {
            if (MyInfoValue[E_PlayerValue.FieldLevelSum] + act.m_Data.Level <= MyInfoValue[E_PlayerValue.LoseCount])
            {
                QuickMsg.TriggerPlayerEvent(E_PlayerAct.Unlock, act);
            }
            else
            {
                return false;
            }
        }

        return true;
    }
    #region Event变化
    /// <summary>
    /// Ready and zone updates run first, then an ActAgain for this player turns acting on and
    /// resets the counter. Act itself runs later, from GameEventFinish.
    /// </summary>
    void ExecuteEvent(EventData data)
    {
        Ready(data);
        PosChange(data);
        if (data.JudgeGameEvent(E_GameEvent.ActAgain, m_Player))
        {
            m_IsAct = true;
            m_ActCounter = 0;
        }
    }
    void PosChange(EventData data)
    {
        // Replaces the whole list for the given zone on the side named by the event with the
        // event's Target list.
        if (data.m_GameEvent == E_GameEvent.CardPosChange)
        {
            if (data.m_Player == m_Player)
            {
                m_MyDicCard[data.m_Pos] = data.Target;
            }
            else
            {
                m_EnemyDicCard[data.m_Pos] = data.Target;
            }
        }
    }

    void Ready(EventData data)
    {
        if ( data.m_GameEvent!= E_GameEvent.Ready)
        {
            return;
        }

        // Picks a random delay from 1 to 5 seconds. ReadySelect runs at half of it and ReadyOk at
        // the full delay, so 3.0 gives 1.5 s and 3.0 s.
        float time= UnityEngine.Random.Range(1.0f, 5.0f);
        this.m_ReadyCoroutine = TimeManager.Instance.StartTimer(time/2, ReadySelect);
        this.m_ReadyOkCoroutine = TimeManager.Instance.StartTimer(time, ReadyOk);
    }

    void ReadyOk()
    {
        this.m_ReadyOkCoroutine=null;
        QuickMsg.TriggerPlayerEvent(m_Player, E_PlayerAct.ReadyOk);
    }

    /// <summary>
    /// Acts only while own Level is 0 and expects at least one card in hand. If the hand has no
    /// Level-0 card, it discards the lowest-level card, with the earliest one winning ties.
    /// </summary>
    void ReadySelect()
    {
        this.m_ReadyCoroutine = null;
        if (MyInfoValue[E_PlayerValue.Level] > 0)
        {
            return;
        }

        List<CardEntity> list = m_MyDicCard[E_CardPos.Hand];
        int counter = 0;
        CardEntity minCard = list[0];
        foreach (var item in list)
        {
            if (item.Level == 0)
            {
                counter++;
            }
            else if(item.Level<minCard.Level)
            {
                minCard= item;
            }
        }
        if(counter==0)
        {
            QuickMsg.TriggerPlayerEvent(m_Player, E_PlayerAct.Throw,minCard);
        }
    }
    #endregion
    #region 属性
    /// <summary>
    /// Defaults to the Enemy side. The Player setter keeps m_InvertPlayer opposite to m_Player, and
    /// both choose which FightManager values MyInfoValue and EnemyInfoValue read.
    /// </summary>
    E_Player m_Player = E_Player.Enemy;
    E_Player m_InvertPlayer = E_Player.My;  //对方角色
    public E_Player Player
    {
        get
        {
            return m_Player;
        }
        set
        {
            // The opposite side is worked out from the new value; any value other than Enemy makes
            // the opponent Enemy.
            m_InvertPlayer = value == E_Player.Enemy ? E_Player.My : E_Player.Enemy;
            m_Player = value;
        }
    }

    /// <summary>
    /// Per-side zone lists, created by the constructor, replaced by PosChange and emptied by
    /// FightReset.
    /// </summary>
    Dictionary<E_CardPos, List<CardEntity>> m_MyDicCard = new Dictionary<E_CardPos, List<CardEntity>>();
    Dictionary<E_CardPos, List<CardEntity>> m_EnemyDicCard = new Dictionary<E_CardPos, List<CardEntity>>();

    /// <summary>
    /// Act attempts allowed per ActAgain before Act forces EndAct.
    /// </summary>
    int m_ActMaxCount = 7;
    int m_ActTimeOver = 8;

    #endregion
}
