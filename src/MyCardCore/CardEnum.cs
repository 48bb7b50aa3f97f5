/*
 * Defines the enums the card rules are built on: card zones, damage kinds, fighter tags and
 * values, game events, message targets, players, player actions and values, power ids, and power
 * targets.
 */
namespace MyCardCore
{
    /// <summary>
    /// 卡牌所在位置。
    /// </summary>
    public enum E_CardPos
    {
        /// <summary>
        /// Index 0 of a zone's list is its top, and draws and damage take from the front of Group.
        /// </summary>
        Group,Hand,Field,Death
    }

    public enum E_Damage
    {
        /// <summary>
        /// In PowerPlayerBase, Atk damage triggers a BackAtk counterstrike; BackAtk and Extra
        /// damage do not.
        /// </summary>
        Null,Atk,BackAtk,Extra,
    }
    /// <summary>
    /// 斗士状态
    /// </summary>
    public enum E_FighterStatus
    {
        Call,CallVirtual, Active, Defender
    }
    /// <summary>
    /// 斗士数值
    /// </summary>
    public enum E_FighterValue
    {
        Null,
        Level,
        Atk,
        Life,
        Alive,
    }
    public enum E_GameEffect
    { 
        Null,
        MeleeAttack,
    }
    public enum E_GameEvent
    {
        Null, Ready, ReadyOk,ActAgain, ActEnd,
        WillChangePos, CardPosChange, TagAdd, TagRemore,FighterMove,JudgeDeath,HideFighter,
        FullWin,OverLose,DeathLose,PowerTrigger,
    }
    public enum E_MsgPos
    {
        Null, PlayerTips, Public, Actor, Target
    }
    public enum E_Player
    {
        /// <summary>
        /// Null marks no player. In move requests it keeps the current owner, and it is the initial
        /// value of PowerSystemBase.m_QuickReady.
        /// </summary>
        Null, My, Enemy
    }
    public enum E_PlayerAct
    {
        Null,ReadyOk, EndAct, Attack, UsePower, DrawCard, Call, CallVirtual,
        Throw, GoGroup, Defender, UnDefender, QuitField,Move, Unlock,
    }
    public enum E_PlayerValue
    {
        Null, Level, FieldLevelSum, DrawNum, LoseCount, Atk, HandNum, GroupNum,
    }

    public enum E_Power
    {
        /// <summary>
        /// The values are explicit, so each power keeps its number even if the members are
        /// reordered.
        /// </summary>
        Null,SystemBase = 1,PlayerBase = 2,
        EnemyFieldToGroup = 3,EnemyHandToField = 4,EnemyFieldToDeath = 5,MyDeathToField = 6,
        GetEnemyHand = 7, MyDeathToEnemyGroup = 8, RemoreEnemyActive = 9, ReduceEnemyAlive = 10,
        CopyDamage = 11,ProbabilityControl = 12, RandomEvent = 13, FieldSole= 14, SkyHeroes= 15,
        FighterBase = 16,
    }
    /// <summary>
    /// 能力目标
    /// </summary>
    public enum E_PowerTarget
    {
        Null, None, My, MyFighter,MyExceptActor,MyFighterExceptActor,
        Enemy, EnemyFighter, Player, Fighter,AllExceptActor,All,
    }
}
