/*
 * Named card abilities built on Power. The UsePower ones act when their ability is used and switch
 * on a name taken from data.m_Text or m_NowPowerName. An unknown name makes them return without
 * any effect. The AlwaysPower ones see every event and filter for themselves. Each ability reports
 * its outcome to the view through SendEventOnlyView, with m_BoolValue carrying success, and then
 * applies the effect through SendChangePos or by changing tags and stats directly.
 */
using System.Collections.Generic;
using MyCore;

namespace MyCardCore {

    #region 角色属
    /// <summary> 手牌反制类。 </summary>
    class PowerGetEnemyHand : Power {
        protected override void UsePower(EventData data) {
            base.UsePower(data);
            CheatMoney(data);
        }
        /// <summary>
        /// The name sets the success threshold compared against RandomValue(0,100): 25, 50, 75, or
        /// a guaranteed success. An unknown name returns before Active is spent. A known name
        /// spends Active even when it fails. On success, a random card from the opponent's hand
        /// moves to this player's hand. If that hand is empty, nothing moves.
        /// </summary>
        private void CheatMoney(EventData data) {
            string name = data.m_Text;
            bool success = false;
            switch(name) {
            default:
                return;
            case "日常骗氪":
                success = RandomValue(0, 100)<25;
                break;
            case "节日骗氪":
                success = RandomValue(0, 100)<50;
                break;
            case "春节骗氪":
                success = RandomValue(0, 100)<75;
                break;
            case "暗改骗氪":
                success = true;
                break;
            }
            m_Card.TagRemore(E_FighterStatus.Active);
            EventData newData = new EventData() { m_MsgPos=E_MsgPos.Actor, m_Text=name, m_BoolValue=success };
            newData.Actor.Add(m_Card);
            SendEventOnlyView(newData);

            if(!success)
                return;
            List<CardEntity> cards = m_System.m_DicPlayerEntity[m_System.GetInversePlayer(m_Player)].m_DicCard[E_CardPos.Hand];
            if(cards.Count==0)
                return;
            // The int overload of UnityEngine.Random.Range excludes its maximum, so the index runs
            // from 0 to Count-1.
            SendChangePos(cards[UnityEngine.Random.Range(0, cards.Count)], E_CardPos.Hand, m_Player);
        }
    }
    #endregion

    #region 反制类
    /// <summary> 场地反制类。 </summary>
    class PowerEnemyFieldToGroup : Power {
        protected override void UsePower(EventData data) {
            base.UsePower(data);
            LostConnection(data);
        }
        private void LostConnection(EventData data) {
            string name = data.m_Text;
            bool success = false;
            PlayerEntity enemy = m_System.m_DicPlayerEntity[m_System.GetInversePlayer(m_Player)];
            List<CardEntity> list = new List<CardEntity>(); // 反制的名单列表
            // The first four names act on Target[0] with rising chances, and the fourth always
            // succeeds. A CallVirtual target always fails. The last name lists every non-virtual
            // card on the enemy field. It succeeds only when enemy FieldLevelSum exceeds enemy
            // Level: 7 against 5 succeeds, 5 against 5 fails.
            switch(name) {
            default:
                return;
            case "延迟":
                list.Add(data.Target[0]);
                success = !data.Target[0].TagHave(E_FighterStatus.CallVirtual) && RandomValue(0, 100)<25;
                break;
            case "爆满":
                list.Add(data.Target[0]);
                success = !data.Target[0].TagHave(E_FighterStatus.CallVirtual) && RandomValue(0, 100)<50;
                break;
            case "掉线":
                list.Add(data.Target[0]);
                success = !data.Target[0].TagHave(E_FighterStatus.CallVirtual) && RandomValue(0, 100)<75;
                break;
            case "闪退":
                list.Add(data.Target[0]);
                success = !data.Target[0].TagHave(E_FighterStatus.CallVirtual);
                break;
            case "封号":
                foreach(CardEntity item in enemy.m_DicCard[E_CardPos.Field]) {
                    if(!item.TagHave(E_FighterStatus.CallVirtual))
                        list.Add(item);
                }
                success = enemy.FieldLevelSum>enemy.Level;
                break;
            }
            m_Card.TagRemore(E_FighterStatus.Active);
            EventData newData = new EventData() { m_MsgPos=E_MsgPos.Target, m_Text=name, m_BoolValue=success };
            newData.Actor.Add(m_Card);
            newData.Target.AddRange(list);
            SendEventOnlyView(newData);

            if(!success)
                return;
            // On success, every listed card is sent back to Group together.
            SendChangePos(list, E_CardPos.Group, E_Player.Null);
        }
    }

    /// <summary> 手牌反制类。 </summary>
    class PowerEnemyHandToField : Power {
        protected override void UsePower(EventData data) {
            base.UsePower(data);
            Appointment(data);
        }
        private void Appointment(EventData data) {
            string name = data.m_Text;
            bool sucess = true;
            // The one known name always succeeds. Here the view is told before Active is spent,
            // and then a random enemy hand card is put onto the field.
            switch(name) {
            default:
                return;
            case "预约":
            break;
            }
            EventData newData = new EventData() { m_MsgPos=E_MsgPos.Actor, m_Text=name, m_BoolValue=sucess };
            newData.Actor.Add(m_Card);
            SendEventOnlyView(newData);

            m_Card.TagRemore(E_FighterStatus.Active);
            E_Player enemyPlayer = m_System.GetInversePlayer(m_Card.m_Player);
            List<CardEntity> cards = m_System.m_DicPlayerEntity[enemyPlayer].m_DicCard[E_CardPos.Hand];
            if(cards.Count==0)
                return;
            SendChangePos(cards[UnityEngine.Random.Range(0, cards.Count)], E_CardPos.Field, E_Player.Null);

        }
    }

    /// <summary> 墓地反制类。 </summary>
    class PowerMyDeathToEnemyGroup : Power {
        protected override void UsePower(EventData data) {
            base.UsePower(data);
            TrashyAward(data);
        }
        private void TrashyAward(EventData data) {
            // The name here comes from m_NowPowerName, not data.m_Text.
            string name = m_NowPowerName;
            bool sucess = true;
            switch(name) {
            default:
                return;
            case "蚊子腿":
                break;
            }
            EventData newData = new EventData() { m_MsgPos=E_MsgPos.Actor, m_Text=name, m_BoolValue=sucess };
            newData.Actor.Add(m_Card);
            SendEventOnlyView(newData);

            m_Card.TagRemore(E_FighterStatus.Active);
            List<CardEntity> cards = m_PlayerEntity.m_DicCard[E_CardPos.Death];
            if(cards.Count==0)
                return;
            // The first card of this player's Death list goes into the opponent's Group.
            SendChangePos(cards[0], E_CardPos.Group, GetInversePlayer(m_Player));
        }
    }
    #endregion

    #region 召唤类
    /// <summary> 墓地召唤类。 </summary>
    class PowerMyDeathToField : Power {
        protected override void UsePower(EventData data) {
            base.UsePower(data);
            DeathCall(data);
        }
        private void DeathCall(EventData data) {
            string name = m_NowPowerName;
            bool sucess = true;
            switch(name) {
            default:
                return;
            case "炒冷饭":
                break;
            }
            EventData newData = new EventData() { m_MsgPos=E_MsgPos.Actor, m_Text=name, m_BoolValue=sucess };
            newData.Actor.Add(m_Card);
            SendEventOnlyView(newData);

            m_Card.TagRemore(E_FighterStatus.Active);
            // With an empty graveyard, Active is already spent and the card stays where it is.
            List<CardEntity> cards = m_PlayerEntity.m_DicCard[E_CardPos.Death];
            if(cards.Count==0)
                return;
            // m_Level is zeroed before this card is sent to Death in exchange for a random card
            // from its own graveyard.
            m_Card.m_Level = 0;
            SendChangePos(cards[UnityEngine.Random.Range(0, cards.Count)], E_CardPos.Field, E_Player.Null);
            SendChangePos(m_Card, E_CardPos.Death, E_Player.Null);
        }
    }
    #endregion

    #region 消灭类
    /// <summary> 场上消灭类。 </summary>
    class PowerEnemyFieldToDeath : Power {
        protected override void UsePower(EventData data) {
            base.UsePower(data);
            EnemyFieldToDeath(data);
        }
        private void EnemyFieldToDeath(EventData data) {
            string name = m_NowPowerName;
            bool success = false;
            switch(name) {
            default:
                return;
            case "劝退":
                // Success needs a non-virtual target and a level at least double the target's. For
                // example, level 6 against 3 succeeds and 5 against 3 fails. A failure is still
                // reported, and Active is still spent.
                if(!data.Target[0].TagHave(E_FighterStatus.CallVirtual))
                    success = m_Card.Level>=data.Target[0].Level*2;
                break;
            }
            EventData newData = new EventData() { m_MsgPos=E_MsgPos.Target, m_Text=name, m_BoolValue=success };
            newData.Actor.Add(m_Card);
            newData.Target.Add(data.Target[0]);
            SendEventOnlyView(newData);

            m_Card.TagRemore(E_FighterStatus.Active);
            if(!success)
                return;
            SendChangePos(data.Target[0], E_CardPos.Death, E_Player.Null);
        }
    }
    #endregion

    #region 法术类
    /// <summary> 移除敌方行动法术。 </summary>
    class PowerRemoreEnemyActive : Power {
        protected override void AlwaysPower(EventData data) {
            base.AlwaysPower(data);
            OnEnemyTakeActive(data);
        }

        private void OnEnemyTakeActive(EventData data) {
            // Reacts when a card owned by the opponent gains Active and still holds it. Virtual
            // cards are skipped without any report.
            if(!data.JudgeStatusAdd(E_FighterStatus.Active, m_System.GetInversePlayer(m_Player)))
                return;
            string name = m_NowPowerName;
            bool success = false, known = true;
            if(data.Actor[0].TagHave(E_FighterStatus.CallVirtual))
                return;
            switch(name) {
            case "罚企":
                success = RandomValue(0, 100)<25;
                break;
            case "制裁":
                // Aborts without a report if another card on that field has a strictly higher
                // level. An equal level does not block it.
                foreach(CardEntity item in data.Actor[0].PlayerEntity.m_DicCard[E_CardPos.Field]) {
                    if(item!=data.Actor[0] && item.Level>data.Actor[0].Level) {
                        return;
                    }
                }
                success = true;
                break;
            case "乱制裁":
                success = RandomValue(0, 100)<50;
                break;
            case "敏感制裁":
                success = RandomValue(0, 100)<75;
                break;
            default:
                known = false;
                break;
            }
            if(!known)
                return;
            EventData newData = new EventData() { m_MsgPos=E_MsgPos.Target, m_Text=name, m_BoolValue=success };
            newData.Actor.Add(m_Card);
            newData.Target.Add(data.Actor[0]);
            SendEventOnlyView(newData);

            // On success, the Active tag just granted is removed again, so that card loses its
            // action.
            if(success) {
                data.Actor[0].TagRemore(E_FighterStatus.Active);
            }
        }
    }

    class PowerCopyDamage : Power {
        protected override void AlwaysPower(EventData data) {
            base.AlwaysPower(data);
            MyAtkLostOnTakeAtk(data);
        }

        private void MyAtkLostOnTakeAtk(EventData data) {
            // Acts only when this card takes Atk damage from an attacker whose Atk is at least its
            // own.
            if(!data.JudgeDamage(m_Card) || data.m_Damage!=E_Damage.Atk)
                return;
            if(data.Actor[0].Atk<m_Card.Atk)
                return;
            string name = m_NowPowerName;
            bool success = false;
            switch(name) {
            case "参考":
                success = RandomValue(0, 100)<25;
                break;
            case "模仿":
                success = RandomValue(0, 100)<50;
                break;
            case "抄袭":
                success = RandomValue(0, 100)<75;
                break;
            case "代理":
                success = true;
                break;
            default:
                return;
            }
            EventData newData = new EventData() { m_MsgPos=E_MsgPos.Actor, m_Text=name, m_BoolValue=success };
            newData.Actor.Add(m_Card);
            newData.Target.Add(data.Actor[0]);
            SendEventOnlyView(newData);
            // On success, the incoming damage is fixed into this card's m_AtkDamage.
            // PowerFighterBase.TakeDamage reads m_AtkDamage for the back attack.
            if(success) {
                m_Card.m_AtkDamage.m_IsFixed = true;
                m_Card.m_AtkDamage.m_FixedValue = data.m_IntValue;
            }
        }
    }

    /// <summary> 敌方活着的计数减少。 </summary>
    class PowerReduceEnemyAlive : Power {
        protected override void UsePower(EventData data) {
            base.UsePower(data);
            BoomLiver(data);
        }
        private void BoomLiver(EventData data) {
            // Runs only when data.m_Text passes ContainsOneOf for this ability's name.
            if(!data.m_Text.ContainsOneOf("爆肝"))
                return;
            bool success = true;
            if(data.Target[0].TagHave(E_FighterStatus.CallVirtual))
                success = false;
            string name = data.m_Text;
            EventData newData = new EventData() { m_MsgPos=E_MsgPos.Target, m_Text=name, m_BoolValue=success };
            newData.Actor.Add(m_Card);
            newData.Target.Add(data.Target[0]);
            SendEventOnlyView(newData);

            m_Card.TagRemore(E_FighterStatus.Active);
            // On success, Alive is set to exactly 1, whatever its current value.
            if(success)
                data.Target[0].Alive = 1;
        }
    }

    /// <summary> 封号子行动法术。 </summary>
    class PowerProbabilityControl : Power {

        public override void OnGoField() {
            base.OnGoField();
            m_System.m_ProbabilityControl.m_ListEnemyNoProbability.Add(m_Card);
        }
        public override void OnQuitField() {
            base.OnQuitField();
            // List.Remove takes out only the first matching entry.
            m_System.m_ProbabilityControl.m_ListEnemyNoProbability.Remove(m_Card);
        }
    }

    /// <summary> 随机事件，小游戏类。 </summary>
    class PowerRandomEvent : Power {
        protected override void AlwaysPower(EventData data) {
            base.AlwaysPower(data);
            MiniGame(data);
        }
        private void MiniGame(EventData data) {
            if(!m_NowPowerName.ContainsOneOf("小游戏"))
                return;
            // Fires only on this card's own back attack, that is, BackAtk damage whose actor is
            // this card.
            if(data.m_Damage!=E_Damage.BackAtk || data.Actor[0]!=m_Card)
                return;
            string name = m_NowPowerName;
            string useName = null;
            PlayerEntity enemy = m_System.m_DicPlayerEntity[GetInversePlayer(m_Player)];
            // Range(0,4) yields 0 to 3, one value for each case below.
            int result = UnityEngine.Random.Range(0, 4);
            switch(result) {
            case 0:
                m_Card.Alive += 1;
                useName = "<b>"+m_Card.m_Data.Name+ "</b>恢复1点生命";
            break;
            case 1:
                m_PlayerEntity.DrawNum += 1;
                useName = "反击方获得1次机遇";
            break;
            case 2:
                m_PlayerEntity.DrawNum += 1;
                enemy.DrawNum += 1;
                useName = "双方获得1次机遇、无变化";
            break;
            case 3:
                useName = "无变化";
            break;
            }
            // Two messages are sent: the power name shown on the actor, and the outcome text shown
            // publicly.
            EventData newData = new EventData() { m_MsgPos=E_MsgPos.Actor, m_Text=name, m_BoolValue=true };
            newData.Actor.Add(m_Card);
            SendEventOnlyView(newData);
            newData = new EventData() { m_MsgPos=E_MsgPos.Public, m_Text=useName, m_BoolValue=true };
            SendEventOnlyView(newData);

        }
    }
    #endregion
}
