/*
 * Declares shared enums for UI screens, layers, messages, audio and mixer channels, and pop-up
 * buttons and display modes. It also declares a layout struct for fighter slots and a factory
 * delegate; none of these hold logic.
 */
using UnityEngine;
namespace MyCore
{
    public enum E_FitterType
    {
        Null,
        Width,
        Height,
        Full,
    }

    /// <summary>
    /// 通讯
    /// </summary>
    public enum E_Message
    {
        GameEvent,GameEventProcess,GameEventFinish, PlayerEvent,FightReset, 
        ClickFighter, LongDownFighter, ExitFighter, EnterFighter, UpFighter, 
        EnableHaveControl,FighterPosChange,SelectTarget,CloseSelectTarget,CloseFighterControll,ClickAttack,
        FighterInfoAdd,FighterInfoRemore,GameMessagePause,GameMessageNext,SetMyMsg,SetPublicMsg,LevelData,
    }

    public enum E_Mixer
    {
        Music, Effect,
    }
    public enum E_Audio
    {
        Main, Fight, Win, Lose, LevelSelect, Shop, CardGroup, End,
    }
    /// <summary>
    /// UI枚举
    /// </summary>
    public enum E_UiId
    {
        /// <summary>
        /// Null is value 0, the default of any E_UiId field.
        /// </summary>
        Null , UIMain ,UIInfo ,  UIMenu , UICardGame , UIWinner ,
        UiSelectTarget,UIShop, UICardGroup, UILevelSelect,UiFighterControl,
        UiFighterStatus,UiSupport,
    }
    /// <summary>
    /// 界面显示层级
    /// </summary>
    public enum E_UiLayer
    {
        /// <summary>
        /// Layers are listed from Lowest to Highest, so their integer values rise in that order.
        /// </summary>
        Lowest, Main, CardGame, MsgPopText, Menu, Highest,
    }
    /// <summary>
    /// 斗士槽坐标信息。
    /// </summary>
    public struct FighterLayoutInfo
    {
        /// <summary>
        /// This is a value type, so each copy is independent, and editing a copied
        /// FighterLayoutInfo leaves the original unchanged.
        /// </summary>
        public Vector3 centrePos;
        public Vector3 scale;
        public Vector3 infoOffset;
        public Vector3 infoScale;
        public float fighterSpace;
        public float tagHeight;
    }

    /// <summary>
    /// A delegate for a method that takes no arguments and returns a T, so object creation can be
    /// passed around as a value.
    /// </summary>
    public delegate T InstantiateObject<T>();
}

/// <summary>
/// 按钮信息，包括三种类型，确定和取消都会结束当前弹窗。
/// </summary>
public enum E_MsgPopBtnType
{
    Ok, Cancel, Double
}
/// <summary>
/// 显示模式
/// </summary>
public enum E_MsgShowMode
{
    Null, Shade, Scale,RightToLeft,
}
