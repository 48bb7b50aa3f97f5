/*
 * A card's fighter power. It checks every event it is given and acts only on events that concern
 * this card: revealing a virtual summon, attacking and striking back, switching between Active and
 * Defender, leaving the field and reordering the field. The card's status tags record whether it
 * may still act, and each action consumes or swaps them. The owner's field list in
 * m_PlayerEntity.m_DicCard holds the field order, and Move rewrites it.
 */
using System.Collections.Generic;

namespace MyCardCore {
    #region PowerMission任务法术类
    /// <summary> 角色基础法术。 </summary>
    public class PowerFighterBase : Power {
        public override void Init(GameBase parent, E_Power pow) {
            base.Init(parent, pow);
        }
        #region 执行法术事件
        /// <summary>
        /// Every handler runs for every event, and each one returns at once unless the event
        /// matches its own act or damage check. Unlock runs first, so a card revealed by that event
        /// is real before the later handlers look at it.
        /// </summary>
        protected override void ExecuteEvent(EventData data) {
            Unlock(data);
            Atk(data);
            TakeDamage(data);
            Defend(data);
            UnDefend(data);
            QuitField(data);
            Move(data);
        }

        private void Unlock(EventData data) {
            if(!data.JudgeFighterAct(E_PlayerAct.Unlock, m_Card))
                return;
            Unlock();
        }
        /// <summary>
        /// Does nothing unless the card carries CallVirtual. It restores the level from m_Data and
        /// calls OnGoField. It then broadcasts a CardPosChange whose Target holds every card at the
        /// card's current position. Because Target contains the actor, JudgeCardAdd reads this as
        /// an arrival.
        /// </summary>
        private void Unlock() {
            if(!m_Card.TagHave(E_FighterStatus.CallVirtual)) {
                return;
            }
            m_Card.TagRemore(E_FighterStatus.CallVirtual);
            m_Card.m_IsVirtual = false;
            m_Card.UpdateViewStatus();
            m_Card.Level = m_Card.m_Data.Level;
            m_Card.OnGoField();
            EventData newData = new EventData() { m_GameEvent=E_GameEvent.CardPosChange, m_Player=m_Card.m_Player, m_Pos=m_Card.m_Pos };
            newData.Actor.Add(m_Card);
            newData.Target.AddRange(m_PlayerEntity.m_DicCard[m_Card.m_Pos]);
            m_System.SendEvent(newData);
        }

        private void Atk(EventData data) {
            if(!data.JudgeFighterAct(E_PlayerAct.Attack, m_Card))
                return;
            // The attack needs the attacker to be Active and the defender to be either a field
            // card or a player entity. The attack uses up Active, deals m_AtkDamage.Value as Atk
            // damage, and then sends JudgeDeath to all players.
            CardEntity atk = data.Actor[0], def = data.Target[0];
            if(atk.TagHave(E_FighterStatus.Active)) {
                if(def.m_Pos==E_CardPos.Field || def.m_IsPlayer) {
                    atk.TagRemore(E_FighterStatus.Active);
                    SendDamage(atk, def, E_Damage.Atk, atk.m_AtkDamage.Value, E_GameEffect.MeleeAttack);
                    SendNormalEvent(E_GameEvent.JudgeDeath, E_Player.Null);
                }
            }
        }

        private void TakeDamage(EventData data) {
            if(!data.JudgeDamage(m_Card))
                return;
            // Damage to a virtual card only reveals it and costs no Alive.
            if(m_Card.TagHave(E_FighterStatus.CallVirtual)) {
                Unlock();
                return;
            }
            // Alive is clamped at zero. For example, Alive 3 with 5 damage gives -2, which is
            // stored as 0.
            m_Card.Alive -= data.m_IntValue;
            if(m_Card.Alive<0)
                m_Card.Alive = 0;
            switch(data.m_Damage) {
            // Only an Atk hit strikes back, and the strike back is sent as BackAtk. BackAtk and
            // Extra never answer, so two cards cannot keep retaliating forever.
            case E_Damage.Atk:
                CardEntity atk = data.Actor[0];
                SendDamage(m_Card, atk, E_Damage.BackAtk, m_Card.m_AtkDamage.Value, E_GameEffect.Null);
                break;
            case E_Damage.BackAtk:
                break;
            case E_Damage.Extra:
                break;
            }
            // The back attack reads m_AtkDamage.Value before Reset is called.
            m_Card.m_AtkDamage.Reset();
        }
        private void Defend(EventData data) {
            if(!data.JudgeFighterAct(E_PlayerAct.Defender, m_Card))
                return;
            // Taking Defender costs the card's Active tag. UnDefend below swaps the two tags back.
            CardEntity defend = data.Actor[0];
            if(defend.TagHave(E_FighterStatus.Active)) {
                defend.TagRemore(E_FighterStatus.Active);
                defend.TagAdd(E_FighterStatus.Defender);
            }
        }

        private void UnDefend(EventData data) {
            if(!data.JudgeFighterAct(E_PlayerAct.UnDefender, m_Card))
                return;
            CardEntity unDefend = data.Actor[0];
            if(unDefend.TagHave(E_FighterStatus.Defender)) {
                unDefend.TagRemore(E_FighterStatus.Defender);
                unDefend.TagAdd(E_FighterStatus.Active);
            }
        }

        private void QuitField(EventData data) {
            if(!data.JudgeFighterAct(E_PlayerAct.QuitField, m_Card))
                return;
            CardEntity card = data.Actor[0];
            // Only a card that is Active or Defender can leave. It goes to Death, and its owner
            // gains one draw. The DrawNum setter broadcasts that change.
            if(card.TagHave(E_FighterStatus.Active) || card.TagHave(E_FighterStatus.Defender)) {
                SendChangePos(card, E_CardPos.Death, E_Player.Null);
                m_PlayerEntity.DrawNum += 1;
            }
        }

        private void Move(EventData data) {
            if(!data.JudgeFighterAct(E_PlayerAct.Move, m_Card))
                return;
            List<CardEntity> list = m_PlayerEntity.m_DicCard[E_CardPos.Field];
            // The index must lie between 0 and Count-1 of the current field. With 3 cards, index 3
            // is rejected because 3-1<3.
            if(data.m_IntValue<0 || list.Count-1<data.m_IntValue)
                return;
            CardEntity card = data.Actor[0];
            // An Active card spends its Active tag to move. A card tagged Call moves for free.
            if(card.TagHave(E_FighterStatus.Active) || card.TagHave(E_FighterStatus.Call)) { // 行动与召唤时使用
                if(card.TagHave(E_FighterStatus.Active))
                    card.TagRemore(E_FighterStatus.Active);
                // Insert runs on the list after the card has been removed. With 3 cards, moving
                // index 0 to index 2 leaves 2 cards, and the card is then inserted at the end.
                list.Remove(card);
                list.Insert(data.m_IntValue, card);
                EventData newData = new EventData() { m_GameEvent=E_GameEvent.FighterMove, m_Player=m_Player };
                newData.m_IntValue = data.m_IntValue;
                newData.Actor.Add(card);
                // Target carries the whole new field order, so every receiver can redraw the
                // field.
                newData.Target.AddRange(list);
                AllSendEvent(newData);
            }
        }
        #endregion
    }
    #endregion
}
