/*
 * Root of a match. The GameSystem owns the message queue, the probability list and one
 * PlayerEntity per player. GameStart resets all of these, builds the players and broadcasts Ready.
 * Events fan out from the system to each player, then to that player's field cards, then to each
 * object's own powers. Each PlayerEntity holds its card zones, and its stat properties broadcast a
 * value-change event on every assignment.
 */
using System.Collections.Generic;
using MyCore;
namespace MyCardCore {

    #region GameSystem系统管理
    /// <summary> 游戏系统，定义游戏运行的事件及流程。 </summary>
    public class GameSystem : GameBase {
        public GameMessager m_Messager = new GameMessager();
        public ProbabilityControl m_ProbabilityControl = new ProbabilityControl();
        public Dictionary<E_Player, PlayerEntity> m_DicPlayerEntity = new Dictionary<E_Player, PlayerEntity>();

        #region GameStart
        public GameSystem() {
            // The system is its own m_System, so helpers inherited from GameBase work for it
            // exactly as they do for players and cards.
            m_System = this;
            m_Messager.m_System = this;
        }
        /// <summary>
        /// Everything is cleared before rebuilding, so a second call starts a fresh match. Each
        /// player is stored in m_DicPlayerEntity before Init runs, so it is already registered
        /// while Init broadcasts its starting stats. Ready is sent only after every player exists.
        /// </summary>
        public void GameStart(Dictionary<E_Player, PlayerInitData> dicInitData) {
            m_Messager.Clear();
            m_DicPlayerEntity.Clear();
            m_DicPower.Clear();
            m_ProbabilityControl.Clear();

            // System法术
            TakePower<PowerSystemBase>(E_Power.SystemBase);

            foreach(var item in dicInitData) { // 为每位玩家创建对象
                PlayerEntity player = new PlayerEntity(this);
                m_DicPlayerEntity[item.Key] = player;
                player.Init(item.Value, item.Key);
            }
            AllSendEvent(new EventData() { m_GameEvent=E_GameEvent.Ready });
        }
        #endregion
        #region GameEvent
        /// <summary>
        /// Players receive the event before the system's own powers do.
        /// </summary>
        public override void SendEvent(EventData data) {
            foreach(var item in m_DicPlayerEntity.Values) {
                item.SendEvent(data);
            }
            base.SendEvent(data);
        }
        #endregion
    }
    #endregion

    #region PlayerInitData初始化数据类
    /// <summary> 玩家数据，初始化时传入，包含卡组、角色法术及基本信息。 </summary>
    public class PlayerInitData {
        public int LoseCount;
        public Dictionary<E_Power, string> DicPower;
        public List<CardData> ListCardData;
        /// <summary>
        /// Stores the given references; the card list and power table are not copied.
        /// </summary>
        public void Init(List<CardData> cards, Dictionary<E_Power, string> dicPower, int loseCount) {
            ListCardData = cards;
            DicPower = dicPower;
            LoseCount = loseCount;
        }
    }
    #endregion

    #region PlayerEntity玩家信息管理
    /// <summary> 玩家类。 </summary>
    public class PlayerEntity : GameBase {

        /// <summary>
        /// The threshold that JudegLose compares Level and FieldLevelSum against.
        /// </summary>
        private int m_LoseCount;

        public Dictionary<E_CardPos, List<CardEntity>> m_DicCard;

        private int m_Level;
        private int m_FieldLevelSum;
        private int m_DrawNum;
        private int m_Atk;
        /// <summary>
        /// m_DicCard stays null until Init, so Init must run before any event reaches this player.
        /// </summary>
        public PlayerEntity(GameSystem sys) {
            m_System = sys;
        }
        /// <summary> 初始化角色。 </summary>
        public void Init(PlayerInitData init, E_Player player) {
            m_Player = player;
            m_DicCard = new Dictionary<E_CardPos, List<CardEntity>>();

            // The deck zone keeps the order of ListCardData. Death, Field and Hand start empty.
            List<CardEntity> cards = new List<CardEntity>();
            foreach(var item in init.ListCardData) {
                cards.Add(item.CreateEntity(this));
            }
            m_DicCard[E_CardPos.Group] = cards;
            m_DicCard[E_CardPos.Death] = new List<CardEntity>();
            m_DicCard[E_CardPos.Field] = new List<CardEntity>();
            m_DicCard[E_CardPos.Hand] = new List<CardEntity>();

            // The starting values go through the property setters, so each one broadcasts a
            // value-change event during GameStart, before Ready.
            LoseCount = init.LoseCount;
            Level = 0;
            FieldLevelSum = 0;
            Atk = 0;
            DrawNum = 0;
            TakePower<PowerPlayerBase>(E_Power.PlayerBase);
        }

        public override void SendEvent(EventData data) {
            // Iterates over a copy because handlers such as Move and QuitField change the field
            // list. Changing a List<T> while enumerating it throws InvalidOperationException.
            foreach(CardEntity card in new List<CardEntity>(m_DicCard[E_CardPos.Field])){
                card.SendEvent(data);
            }
            base.SendEvent(data);
        }

        /// <summary> 检查是否失败。 </summary>
        public bool JudegLose() {
            // The comparison is strict. With LoseCount 10, a Level of 10 is still safe and 11
            // loses.
            if(Level>m_LoseCount || FieldLevelSum>m_LoseCount)
                return true;
            // A player with no cards in deck, hand or field also loses. The Death zone is not
            // counted.
            if(m_DicCard[E_CardPos.Group].Count==0 && m_DicCard[E_CardPos.Hand].Count==0 && m_DicCard[E_CardPos.Field].Count==0)
                return true;
            return false;
        }

        private void SendValueChange(E_PlayerValue type, int value) {
            // Value-change events leave m_GameEvent at its default, so only
            // JudgePlayerValueChange-style checks match them.
            EventData data = new EventData() { m_Player=m_Player, m_PlayerValueChange=type, m_IntValue=value };
            AllSendEvent(data);
        }

        #region 属性
        /// <summary> 等级的属性。 </summary>
        public int Level {
            get {
                return m_Level;
            } set {
                // Broadcasts even when the value is unchanged.
                m_Level = value;
                SendValueChange(E_PlayerValue.Level, value);
            }
        }
        /// <summary> 抽卡次数的属性。 </summary>
        public int DrawNum {
            get {
                return m_DrawNum;
            }
            set {
                m_DrawNum = value;
                SendValueChange(E_PlayerValue.DrawNum, value);
            }
        }
        /// <summary> 场上等级的属性。 </summary>
        public int FieldLevelSum {
            get {
                return m_FieldLevelSum;
            }
            set {
                m_FieldLevelSum = value;
                SendValueChange(E_PlayerValue.FieldLevelSum, value);
            }
        }
        /// <summary> 失败等级的属性。 </summary>
        public int LoseCount {
            get {
                return m_LoseCount;
            }
            set {
                m_LoseCount = value;
                SendValueChange(E_PlayerValue.LoseCount, value);
            }
        }
        /// <summary> 战力的属性。 </summary>
        public int Atk {
            get {
                return m_Atk;
            }
            set {
                m_Atk = value;
                SendValueChange(E_PlayerValue.Atk, value);
            }
        }
        #endregion
    }
    #endregion
}
