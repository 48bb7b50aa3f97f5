/*
 * Implements the game's base rules as two Power subclasses. PowerPlayerBase reacts to events about
 * its own player (damage, turn start, drawing, discarding, summoning) and keeps that player's
 * derived values up to date. PowerSystemBase runs the match: the ready handshake, turn order,
 * moving cards between zones, and the death and win checks. Both receive each event through
 * ExecuteEvent and pass it to a fixed series of handlers, each of which returns early unless the
 * event matches. Card moves are requested with SendChangePos, and PowerSystemBase.WillChangePos
 * handles WillChangePos events by editing the zone lists and broadcasting CardPosChange.
 */
using System.Collections.Generic;
using UnityEngine;
using MyCore;
namespace MyCardCore
{
    /// <summary>
    /// 玩家行为的基础能力。
    /// </summary>
    public class PowerPlayerBase : Power
    {
        /// <summary>
        /// 进入第二回合（抽卡结束）
        /// </summary>
        public bool m_ReadyEnd = false;
        /// <summary>
        /// 产卡奖励
        /// </summary>
        public int m_DrawCard = 4;
        /// <summary>
        /// Each incoming event goes to all nine handlers in this order, and only those whose test
        /// matches do anything. m_ReadyEnd is set in Act and is never cleared in this class; until
        /// it is set, Throw grants no extra draws.
        /// </summary>
        protected override void ExecuteEvent(EventData data)
        {
            TakeDamage(data);
            ValueInfo(data);
            Ready(data);
            Act(data);
            DrawCard(data);
            Throw(data);
            GoGroup(data);
            Call(data);
            CallVirtual(data);
        }
        /// <summary>
        /// Handles damage aimed at this player. The player's Atk absorbs part of it, and whatever
        /// exceeds Atk is paid by moving cards to Death, first from the top of Group and then from
        /// Hand.
        /// </summary>
        private void TakeDamage(EventData data)
        {
            if (data.JudgeDamage(m_Player))
            {
                // Example: 7 damage against Atk 2 leaves 5 to pay.
                int takeDamage = data.m_IntValue - m_PlayerEntity.Atk;
                switch (data.m_Damage)
                {
                    // A normal attack is answered by striking the first actor back with the
                    // player's full Atk as BackAtk. This happens even when the attack is fully
                    // absorbed, because the early return comes after this switch.
                    case E_Damage.Atk:
                        SendDamage(new CardEntity(m_Player), data.Actor[0], E_Damage.BackAtk, m_PlayerEntity.Atk, E_GameEffect.Null);
                        break;
                    // BackAtk and Extra damage draw no counterstrike.
                    case E_Damage.BackAtk:
                        break;
                    case E_Damage.Extra:
                        break;
                }
                if (takeDamage <= 0) return;
               List<CardEntity> groupCards = m_PlayerEntity.m_DicCard[E_CardPos.Group];
               List<CardEntity> handCards = m_PlayerEntity.m_DicCard[E_CardPos.Hand];
               // Continuing the example with 3 Group cards and 1 Hand card: extraDamage is 2 and
               // takeDamage is clamped to 3, then extraDamage is clamped to 1. So 3 Group cards
               // and 1 Hand card go to Death, and any damage beyond both piles is dropped.
               int extraDamage = takeDamage - groupCards.Count;
               if (takeDamage > groupCards.Count) takeDamage = groupCards.Count;
               if (extraDamage > handCards.Count) extraDamage = handCards.Count;
                SendChangePos(groupCards.GetRange(0, takeDamage), E_CardPos.Death, E_Player.Null);
                // extraDamage is zero or negative when Group alone covers the damage, hence the
                // guard.
                if (extraDamage > 0)
                SendChangePos(handCards.GetRange(0, extraDamage), E_CardPos.Death, E_Player.Null);
            }
        }
        /// <summary>
        /// Recomputes this player's derived values whenever one of their inputs is reported as
        /// changed.
        /// </summary>
        private void ValueInfo(EventData data)
        {
            if (data.JudgePosChange(E_CardPos.Field, m_Player) || data.JudgePlayerValueChange(E_PlayerValue.Level, m_Player)
                || data.JudgePlayerValueChange(E_PlayerValue.FieldLevelSum,m_Player) || data.JudgeStatusChange(E_FighterStatus.Defender,m_Player))
            {
                List<CardEntity> cards = m_PlayerEntity.m_DicCard[E_CardPos.Field];
                int fighterAtk = 0;
                foreach (var card in cards)
                {
                    if (card.TagHave(E_FighterStatus.Defender) && card.Atk > fighterAtk)
                        fighterAtk = card.Atk;
                }
                // Atk = Level/10 + FieldLevelSum/10 (integer division) + number of field cards +
                // the highest Atk among Defender cards, or 0 if there are none. Example: Level 25,
                // FieldLevelSum 13, three field cards and a best Defender Atk of 4 give 2 + 1 + 3
                // + 4 = 10.
                m_PlayerEntity.Atk = m_PlayerEntity.Level / 10 + m_PlayerEntity.FieldLevelSum / 10 + cards.Count + fighterAtk;
            }
            if (data.JudgePosChange(E_CardPos.Field, m_Player) || data.JudgeFighterValueChange(E_FighterValue.Level,m_Player))
            {
                List<CardEntity> cards = m_PlayerEntity.m_DicCard[E_CardPos.Field];
                int levelSum = 0;
                foreach (var card in cards)
                {
                    levelSum += card.Level;
                }
                // FieldLevelSum is the plain sum of field card levels; virtual summons add 0
                // because CallVirtual zeroes their level.
                m_PlayerEntity.FieldLevelSum = levelSum;
            }
            if (data.JudgePosChange(E_CardPos.Death, m_Player))
            {
                // The player's Level is simply the size of the Death pile, so every card lost
                // raises it.
                m_PlayerEntity.Level = m_PlayerEntity.m_DicCard[E_CardPos.Death].Count;
            }
        }
        /// <summary>
        /// On the Ready event, deals the opening hand: up to m_DrawCard (4) cards from the top of
        /// Group, or all of them if Group is smaller.
        /// </summary>
        private void Ready(EventData data)
        {
            if (data.m_GameEvent == E_GameEvent.Ready)
            {
                int drawNum = m_DrawCard;
                List<CardEntity> cards = m_PlayerEntity.m_DicCard[E_CardPos.Group];
                if (drawNum > cards.Count) drawNum = cards.Count;
                List<CardEntity> drawCards = m_PlayerEntity.m_DicCard[E_CardPos.Group].GetRange(0, drawNum);
                SendChangePos(drawCards, E_CardPos.Hand, E_Player.Null);
            }
        }
        private void Act(EventData data)
        {
            // This check uses E_Player.Null rather than m_Player, and it is what sets m_ReadyEnd.
            if (data.JudgeGameEvent(E_GameEvent.ActAgain, E_Player.Null))
            {
                m_ReadyEnd = true;
            }
            if (data.JudgeGameEvent(E_GameEvent.ActAgain, m_Player))
            {
                // Field cards lose the Call tag given on summoning, and each card not marked
                // Defender gets Active.
                foreach (var card in m_PlayerEntity.m_DicCard[E_CardPos.Field])
                {
                    if (card.TagHave(E_FighterStatus.Call)) card.TagRemore(E_FighterStatus.Call) ;
                    if (!card.TagHave(E_FighterStatus.Defender) && !card.TagHave(E_FighterStatus.Active))
                        card.TagAdd(E_FighterStatus.Active);
                }
                // The turn then draws the top Group card into Hand.
                List<CardEntity> cards = m_PlayerEntity.m_DicCard[E_CardPos.Group];
                if (cards.Count > 0)
                    SendChangePos(cards[0], E_CardPos.Hand, E_Player.Null);
                // If field levels exceed the player's Level, the difference is paid by sending
                // that many Group cards to Death, capped at the Group size. Example: FieldLevelSum
                // 8 and Level 5 burn 3 cards.
                int extraDamage = m_PlayerEntity.FieldLevelSum - m_PlayerEntity.Level;
                if (extraDamage > 0)
                {
                    if (extraDamage > cards.Count) extraDamage = cards.Count;
                    SendChangePos(cards.GetRange(0, extraDamage), E_CardPos.Death, E_Player.Null);
                }
            }
        }
        /// <summary>
        /// A manual draw spends one DrawNum; with no draws left or an empty Group, the request is
        /// ignored.
        /// </summary>
        private void DrawCard(EventData data)
        {
            if (data.JudgePlayerAct(E_PlayerAct.DrawCard, m_Player))
            {
                List<CardEntity> cards = m_PlayerEntity.m_DicCard[E_CardPos.Group];
                if (m_PlayerEntity.DrawNum < 1 || cards.Count == 0) return;
                SendChangePos(cards[0], E_CardPos.Hand, E_Player.Null);
                m_PlayerEntity.DrawNum -= 1;
            }
        }
        private void Throw(EventData data)
        {
            if (data.JudgePlayerAct(E_PlayerAct.Throw, m_Player))
            {
                // Only requested cards actually in this player's Hand are kept; the others are
                // ignored.
                List<CardEntity> cards = new List<CardEntity>();
                foreach (var card in data.Actor)
                {
                    if (m_PlayerEntity.m_DicCard[E_CardPos.Hand].Contains(card))
                        cards.Add(card);
                }
                // Once m_ReadyEnd is set, each discarded card earns one extra draw, so throwing 2
                // cards adds 2 to DrawNum. Before that, discards earn nothing.
                if (m_ReadyEnd)
                    m_PlayerEntity.DrawNum += cards.Count;
                SendChangePos(cards, E_CardPos.Death, E_Player.Null);
            }
        }
        /// <summary>
        /// Returns the requested Hand cards to Group; cards not in Hand are skipped.
        /// </summary>
        private void GoGroup(EventData data)
        {
            if (data.JudgePlayerAct(E_PlayerAct.GoGroup , m_Player))
            {
                List<CardEntity> cards = new List<CardEntity>();
                foreach (var card in data.Actor)
                {
                    if (m_PlayerEntity.m_DicCard[E_CardPos.Hand].Contains(card))
                        cards.Add(card);
                }
                SendChangePos(cards, E_CardPos.Group, E_Player.Null);
            }
        }
        private void Call(EventData data)
        {
            if (data.JudgePlayerAct(E_PlayerAct.Call, m_Player))
            {
                // Records that at least one card was refused under the level rule, so the tip is
                // shown once after the loop rather than once per card.
                bool isNoDeath = false;
                foreach (var card in data.Actor)
                {
                    // The field cap of 5 is checked before each card. When it is hit, the tip is
                    // shown and the loop stops, leaving any cards already summoned in place.
                    if (m_PlayerEntity.m_DicCard[E_CardPos.Field].Count >= 5)
                    {
                        EventData tips = new EventData()
                        {
                            m_MsgPos = E_MsgPos.PlayerTips,
                            m_Player = m_Player,
                            m_Text = "场上已达到上限，无法召唤",
                        };
                        SendEventOnlyView(tips);
                        return;
                    }
                    if (m_PlayerEntity.m_DicCard[E_CardPos.Hand].Contains(card))
                    {
                        // A card with Level above 0 may be summoned only while FieldLevelSum is
                        // below the player's Level; with Level 6 and FieldLevelSum 6, it is
                        // refused. Level 0 cards are never refused by this rule.
                        if (card.Level > 0 && m_PlayerEntity.FieldLevelSum >= m_PlayerEntity.Level)
                            isNoDeath = true;
                        else
                        {
                            SendChangePos(card, E_CardPos.Field, E_Player.Null);
                            card.TagAdd(E_FighterStatus.Call);
                        }
                    }
                }
                if (isNoDeath)
                {
                    EventData tips = new EventData()
                    {
                        m_MsgPos = E_MsgPos.PlayerTips,
                        m_Player = m_Player,
                        m_Text = "需要支配力大于总强度，请舍弃一些斗牌",
                    };
                    SendEventOnlyView(tips);
                }
            }
        }
        /// <summary>
        /// A virtual summon passes three refusals in order: a full field of 5, an existing
        /// CallVirtual card on this player's field, then a missing card.
        /// </summary>
        private void CallVirtual(EventData data)
        {
            if (data.JudgePlayerAct(E_PlayerAct.CallVirtual, m_Player))
            {
                ///场上已达到最大上限，无法召唤。
                if (m_PlayerEntity.m_DicCard[E_CardPos.Field].Count >= 5)
                {
                    EventData tips = new EventData()
                    {
                        m_MsgPos = E_MsgPos.PlayerTips,
                        m_Player = m_Player,
                        m_Text = "场上斗士已达到上限，无法虚空召唤",
                    };
                    SendEventOnlyView(tips);
                    return;
                }
                //场上已有拥有虚空的斗士时，无法虚空召唤
                foreach (var card in m_PlayerEntity.m_DicCard[E_CardPos.Field])
                {
                    if (card.TagHave(E_FighterStatus.CallVirtual))
                    {
                        EventData tips = new EventData()
                        {
                            m_MsgPos = E_MsgPos.PlayerTips,
                            m_Player = m_Player,
                            m_Text = "你已拥有“虚空”的斗士，无法虚空召唤",
                        };
                        SendEventOnlyView(tips);
                        return;
                    }
                }
                //虚空召唤非手牌时，调到牌组的最上面然后在虚空召唤。
                if (data.Actor.Count == 0)
                {
                    List<CardEntity> cards = m_PlayerEntity.m_DicCard[E_CardPos.Group];
                    if (cards.Count == 0) return;
                    CardEntity card = cards[0];
                    CallVirtual(card);
                    return;
                }
                // Otherwise only the first actor is used, and it must be in Hand.
                if (!m_PlayerEntity.m_DicCard[E_CardPos.Hand].Contains(data.Actor[0]))
                    return;
                CallVirtual(data.Actor[0]);
                // Any further actors are ignored, and the same tip as for an existing virtual
                // fighter is shown.
                if (data.Actor.Count > 1)
                {
                    EventData tips = new EventData()
                    {
                        m_MsgPos = E_MsgPos.PlayerTips,
                        m_Player = m_Player,
                        m_Text = "你已拥有“虚空”的斗士，无法虚空召唤",
                    };
                    SendEventOnlyView(tips);
                }
            }
        }
        /// <summary>
        /// Performs the summon, which costs one DrawNum and silently does nothing without one. The
        /// level is zeroed through m_Level before the move and through Level after it. The card
        /// gets both Call and CallVirtual, and CallVirtual is the tag that blocks a second virtual
        /// summon.
        /// </summary>
        private void CallVirtual(CardEntity card) 
        {
            if (m_PlayerEntity.DrawNum < 1) return;
            m_PlayerEntity.DrawNum -= 1;
            card.m_Level = 0;
            card.m_IsVirtual = true;
            SendChangePos(card, E_CardPos.Field, E_Player.Null);
            card.Level = 0;
            card.TagAdd(E_FighterStatus.Call);
            card.TagAdd(E_FighterStatus.CallVirtual);
        }
    }

    /// <summary>
    /// 系统的基础能力。
    /// </summary>
    public class PowerSystemBase : Power
    {
        /// <summary>
        /// Holds the player who sent ReadyOk first. It starts as E_Player.Null, the enum's default,
        /// which ReadyOk uses to recognise the first arrival.
        /// </summary>
        private E_Player m_QuickReady;
        /// <summary>
        /// Holds the player whose turn it is; only an EndAct from this player is accepted.
        /// </summary>
        private E_Player m_Act;
        protected override void ExecuteEvent(EventData data)
        {
            WillChangePos(data);
            ReadyOk(data);
            ActEnd(data);
            JudgeDeath(data);
            JudgeWinOrLose(data);
        }
        /// <summary>
        /// Checks the loss and win conditions and reports each result with SendEventOnlyView.
        /// </summary>
        private void JudgeWinOrLose(EventData data)
        {
            // WillChangePos sends two CardPosChange events per move, and only the destination one
            // has the moved cards in Target. So this block runs once per move, after the cards
            // have landed.
            if (data.m_GameEvent == E_GameEvent.CardPosChange && data.Target.Contains(data.Actor[0]))
            {
                foreach (var player in m_System.m_DicPlayerEntity.Values)
                {
                    // A player with Field, Hand and Group all empty loses (DeathLose). Every
                    // player is checked, not just the one named in the event.
                    if (player.m_DicCard[E_CardPos.Field].Count == 0 && player.m_DicCard[E_CardPos.Hand].Count == 0 &&
                        player.m_DicCard[E_CardPos.Group].Count == 0)
                    {
                        SendEventOnlyView(new EventData() { m_GameEvent = E_GameEvent.DeathLose, m_Player = player.m_Player });
                    }
                }
            }
            if (data.JudgePlayerValueChange(E_PlayerValue.Level , E_Player.Null) || data.JudgePlayerValueChange(E_PlayerValue.LoseCount, E_Player.Null))
            {
                PlayerEntity player =  m_System.m_DicPlayerEntity[data.m_Player];
                // A Level above LoseCount, meaning more cards in Death than allowed, is also a
                // DeathLose.
                if (player.Level > player.LoseCount)
                {
                    SendEventOnlyView(new EventData() { m_GameEvent = E_GameEvent.DeathLose, m_Player = player.m_Player });
                }
            }
            if (data.JudgeGameEvent(E_GameEvent.ActAgain,E_Player.Null))
            {
                PlayerEntity player = m_System.m_DicPlayerEntity[data.m_Player];
                PlayerEntity player2 = m_System.m_DicPlayerEntity[m_System.GetInversePlayer(data.m_Player)];
                // On ActAgain, the player whose FieldLevelSum exactly equals LoseCount wins
                // outright (FullWin), provided the opponent's FieldLevelSum is below the
                // opponent's own LoseCount.
                if (player.FieldLevelSum == player.LoseCount && player2.FieldLevelSum < player2.LoseCount)
                {
                    SendEventOnlyView(new EventData() { m_GameEvent = E_GameEvent.FullWin, m_Player = player.m_Player });
                }
            }
            if (data.JudgePlayerValueChange(E_PlayerValue.FieldLevelSum,E_Player.Null) || data.JudgePlayerValueChange(E_PlayerValue.LoseCount, E_Player.Null))
            {
                PlayerEntity player = m_System.m_DicPlayerEntity[data.m_Player];
                // A FieldLevelSum above LoseCount is an OverLose; reaching it exactly is the win
                // condition above.
                if (player.FieldLevelSum > player.LoseCount)
                {
                    SendEventOnlyView(new EventData() { m_GameEvent = E_GameEvent.OverLose, m_Player = player.m_Player });
                }
            }
        }
        /// <summary>
        /// On a JudgeDeath event, every field card of every player with Alive at 0 or below is sent
        /// to Death. A move is requested for each player even when that player's list is empty.
        /// </summary>
        private void JudgeDeath(EventData data)
        {
            if (!data.JudgeGameEvent(E_GameEvent.JudgeDeath,E_Player.Null))  return;
            foreach (var value in m_System.m_DicPlayerEntity.Values)
            {
                List<CardEntity> deads = new List<CardEntity>();
                foreach (var card in value.m_DicCard[E_CardPos.Field])
                {
                    if (card.Alive <= 0)
                        deads.Add(card);
                }
                SendChangePos(deads, E_CardPos.Death, E_Player.Null);
            }
        }
        /// <summary>
        /// Carries out a move. Actor holds the cards, m_Pos the destination, and m_Player the new
        /// owner, or E_Player.Null to keep the current owners.
        /// </summary>
        private void WillChangePos(EventData data)
        {
            if (data.m_GameEvent != E_GameEvent.WillChangePos) return;
            CardEntity card = data.Actor[0];
            // The source list comes from the first actor's owner and zone and is used for all
            // actors, so all actors are expected to share them.
            List<CardEntity> cardList = card.PlayerEntity.m_DicCard[card.m_Pos];
            foreach (var item in data.Actor)
            {
                cardList.Remove(item);
                // Cards leaving the field run their exit hook and have their data reset.
                if (card.m_Pos == E_CardPos.Field)
                {
                    item.OnQuitField();
                    item.DataReset();
                }
            }
            // The first CardPosChange carries the old zone in m_Pos and the source list, after
            // removal, in Target.
            EventData eventData = new EventData() { m_GameEvent = E_GameEvent.CardPosChange, m_Player = card.m_Player, m_Pos = card.m_Pos };

            eventData.Actor.AddRange(data.Actor);
            eventData.Target.AddRange(cardList);
            AllSendEvent(eventData);

            foreach (var item in data.Actor)
            {
                // Ownership changes only when a new owner is given and it differs; the card's
                // powers are then reset.
                if (item.m_Player != data.m_Player && data.m_Player != E_Player.Null)
                {
                    item.m_Player = data.m_Player;
                    item.PowerReset();
                }
                item.m_Pos = data.m_Pos;
                cardList = item.PlayerEntity.m_DicCard[item.m_Pos];
                // Inserting at index 0 puts each card on top, so the last actor ends up topmost:
                // moving [A, B] onto [C] gives [B, A, C]. Index 0 of Group is the card drawn next.
                cardList.Insert(0, item);
                // card is Actor[0], whose m_Pos was already set to the destination on the first
                // pass, so this tests whether the destination is Field.
                if (card.m_Pos == E_CardPos.Field)
                {
                    item.OnGoField();
                }
            }
            // The second CardPosChange carries the new zone in m_Pos and the destination list, now
            // containing the moved cards, in Target. card.m_Player is already the new owner at
            // this point.
            eventData = new EventData() { m_GameEvent = E_GameEvent.CardPosChange, m_Player = card.m_Player, m_Pos = data.m_Pos };

            eventData.Actor.AddRange(data.Actor);
            eventData.Target.AddRange(cardList);
            AllSendEvent(eventData);
        }
        /// <summary>
        /// Runs a two-step handshake. The first ReadyOk is recorded and echoed. A ReadyOk from the
        /// other player is echoed, shuffles both Groups and starts the first turn. A repeat from
        /// the first player does nothing.
        /// </summary>
        private void ReadyOk(EventData data)
        {
            if (data.m_PlayerAct != E_PlayerAct.ReadyOk || data.m_Player == E_Player.Null) return;
            if (m_QuickReady == E_Player.Null)
            {
                m_QuickReady = data.m_Player;
                SendNormalEvent(E_GameEvent.ReadyOk, data.m_Player);
            }
            else if (m_QuickReady != E_Player.Null && m_QuickReady != data.m_Player)
            {
                SendNormalEvent(E_GameEvent.ReadyOk, data.m_Player);
                MyCore.GameTool.RandomList(m_System.m_DicPlayerEntity[m_QuickReady].m_DicCard[E_CardPos.Group]);
                MyCore.GameTool.RandomList(m_System.m_DicPlayerEntity[data.m_Player].m_DicCard[E_CardPos.Group]);
                List<CardEntity> card1 = m_System.m_DicPlayerEntity[m_QuickReady].m_DicCard[E_CardPos.Hand];
                List<CardEntity> card2 = m_System.m_DicPlayerEntity[data.m_Player].m_DicCard[E_CardPos.Hand];
                // The player with fewer Hand cards goes first, and a tie favours the player who
                // readied first; hands of 3 and 4 let the 3-card player start.
                if (card1.Count <= card2.Count)
                {
                    m_Act = m_QuickReady;
                    SendNormalEvent(E_GameEvent.ActAgain, m_QuickReady);
                }
                else 
                {
                    m_Act = data.m_Player;
                    SendNormalEvent(E_GameEvent.ActAgain, data.m_Player);
                }
            }
        }
        /// <summary>
        /// Only the current player can end the turn. ActEnd is sent for them, then m_Act passes to
        /// the opponent and ActAgain starts the opponent's turn.
        /// </summary>
        private void ActEnd(EventData data)
        {
            if (data.JudgePlayerAct(E_PlayerAct.EndAct, m_Act))
            {
                SendNormalEvent(E_GameEvent.ActEnd, m_Act);
                m_Act = GetInversePlayer(m_Act);
                SendNormalEvent(E_GameEvent.ActAgain, m_Act);
            }
        }
    }
}
