/*
 * Holds the game's shared settings: fighter layout for each side, Resources and save-file paths,
 * UI prefab paths, the names of children that UI scripts look up, and the table that describes how
 * to set up each panel. Most members are const or static readonly and have no logic.
 * GetFighterLayoutInfo picks a layout by side, and UiInitInfo turns its constructor arguments into
 * a list of layers to hide.
 */
using System;
using System.Collections.Generic;
using MyCardCore;
using UnityEngine;


namespace MyCore
{
    public class GameDefine
    {
        //所有的常量

        //战场角色位置
        public const float FighterPosHeight = 0;

        //角色站位信息
        public static readonly FighterLayoutInfo MyFighterLayoutInfo = new FighterLayoutInfo()
        {
            scale        = Vector3.one,
            centrePos    = new Vector3(0, 0, -4),
            infoOffset   = new Vector3(0, 0, -0.1f),
            infoScale    = Vector3.one,
            fighterSpace = 1.5f,
            tagHeight    = 1.8f
        };
        /// <summary>
        /// Compared with the player's side, enemies stand at z 2 instead of -4, are scaled 1.2
        /// times, stand 2 apart instead of 1.5 and have their tag at 2.1 instead of 1.8.
        /// </summary>
        public static readonly FighterLayoutInfo EnemyFighterLayoutInfo = new FighterLayoutInfo()
        {
            scale        = new Vector3(1.2f, 1.2f, 1.2f),
            centrePos    = new Vector3(0, 0, 2),
            infoOffset   = new Vector3(0, 0, -0.1f),
            infoScale    = new Vector3(1.2f, 1.5f, 1.2f),
            fighterSpace = 2f,
            tagHeight    = 2.1f
        };

        /// <summary>
        /// Returns the shared static layouts for My and Enemy; any other value gets the default
        /// value of FighterLayoutInfo.
        /// </summary>
        public static FighterLayoutInfo GetFighterLayoutInfo(E_Player player)
        {
            switch (player) {
                case E_Player.My:
                    return MyFighterLayoutInfo;
                case E_Player.Enemy:
                    return EnemyFighterLayoutInfo;
                default:
                    return default(FighterLayoutInfo);
            }
        }

        //数据常量，Ui和Model中常用的数据文件路径
        public struct Model
        {
            /// <summary>
            /// Relative prefix for files read through Resources, so CardData resolves to
            /// Data/CardData.
            /// </summary>
            public const string FixedDataPath = "Data/";

            //AssetBundle Res
            //读取角色图标AssetBundle路径
            public const string CardIcons = "CardIcons";

            //Resources Loads
            //固定数据，由代码创建的文件
            public const           string CardData = FixedDataPath + "CardData";
            public const           string PowerText = FixedDataPath + "PowerText";
            public const           string TagTitel = FixedDataPath + "TagTitel";
            public const           string CardShop = FixedDataPath + "CardShop";
            public const           string TestLevel = FixedDataPath + "TestLevel";
            public const           string AudioData = FixedDataPath + "AudioData";
            
            //运行时默认保存文件，由游戏自动创建的
            public const           string DefaultHoldCard = FixedDataPath + "HoldCard";
            /// <summary>
            /// HoldCard, CardGroup and PlayerData each have a bundled default here and a save-file
            /// path below under SavePath, and both end in the same name.
            /// </summary>
            public const           string DefaultCardGroup = FixedDataPath + "CardGroup";
            public const           string DefaultPlayerData = FixedDataPath + "PlayerData";                     
            
            //存储数据路径
            public static readonly string SavePath = Application.persistentDataPath + "/Save/";
            /// <summary>
            /// These are static readonly rather than const because Application.persistentDataPath
            /// is known only at run time; HoldCard, for example, becomes the persistent data folder
            /// followed by /Save/HoldCard.
            /// </summary>
            public static readonly string HoldCard = SavePath + "HoldCard";
            public static readonly string CardGroup = SavePath + "CardGroup";
            public static readonly string PlayerData = SavePath + "PlayerData";
        }



        //UiPrefab
        public struct GoodsItem
        {
            /// <summary>
            /// UguiGoodsItem looks up these child names using the same literal strings.
            /// </summary>
            public const string Money   = "Money";
            public const string BtnBuy  = "BtnBuy";
            public const string HoldNum = "Have";

            /// <summary>
            /// UguiGoodsItem puts its card child at this local position, 30 units up.
            /// </summary>
            public static readonly Vector3 CardPos = new Vector3(0, 30, 0);
        }
        public class WorldUiPrefab
        {
            public const string Fighter       ="UguiPrefab/World/Fighter";
            public const string WorldFighterInfo ="UguiPrefab/World/FighterInfo";
        }

        public class OtherUiPrefab
        {
            /// <summary>
            /// MsgOnlyText, MsgDoubleBtnFullWidth and FullText are the same paths that the message
            /// pop-up classes load, and CardPath is the path UguiGoodsItem loads.
            /// </summary>
            public const string GoodsItemPath ="UguiPrefab/GoodsItem";

            public const string CardPath        ="UguiPrefab/Card";
            public const string GroupItem       ="UguiPrefab/GroupItem";
            public const string GroupInfoItem   ="UguiPrefab/GroupInfoItem";
            public const string LevelItem       ="UguiPrefab/LevelItem";
            public const string SelectTarget    ="UguiPrefab/SelectTarget";
            public const string MsgOnlyText ="UguiPrefab/MsgPop/MsgOnlyText";
            public const string MsgDoubleBtnFixedWidth ="UguiPrefab/MsgPop/MsgFixedWidth";
            public const string MsgDoubleBtnFullWidth  ="UguiPrefab/MsgPop/MsgFullWidthScroll";
            public const string FullText = "UguiPrefab/MsgPop/FullText";
        }

        public class OtherUi
        {
            public class PopMsg
            {
                /// <summary>
                /// These are the same child names as the private Data class in MsgPopFullWidth.
                /// </summary>
                public const string BtnOk           = "BtnOk";
                public const string BtnCancel       = "BtnCancel";
                public const string Title           = "Title";
                public const string Text            = "MsgText";

                public const string ViewContent = "Content";
                public const string Window      = "Window";
                public const string ScrollView  = "Scroll View";

            }
        }


        //AllUiInitInfo
        public static readonly Dictionary<E_UiId, UiInitInfo> DicUiInitInfo = new Dictionary<E_UiId, UiInitInfo>()
        {
            { E_UiId.UIMain,                 new UiInitInfo(E_UiLayer.Main,      "Panel/UIMain",             typeof(UIMain),            E_UiLayer.CardGame) },
            { E_UiId.UIShop,                 new UiInitInfo(E_UiLayer.Main,      "Panel/UIShop",             typeof(UIShop)) },            
            { E_UiId.UILevelSelect,          new UiInitInfo(E_UiLayer.Main,      "Panel/UILevelSelect",      typeof(UILevelSelect)) },
            { E_UiId.UICardGroup,            new UiInitInfo(E_UiLayer.Main,      "Panel/UICardGroup",        typeof(UICardGroup)) },
            { E_UiId.UiSupport,              new UiInitInfo(E_UiLayer.Main,      "Panel/UiSupport",          typeof(UiSupport)) },
            { E_UiId.UiFighterStatus,        new UiInitInfo(E_UiLayer.CardGame,  "Panel/UiEmptyNoImg",       typeof(UiFighterStatus)){hideSelfLayer = false} },
            { E_UiId.UiFighterControl,       new UiInitInfo(E_UiLayer.CardGame,  "Panel/UiFighterControl",   typeof(UiFighterControl)){hideSelfLayer = false} },
            { E_UiId.UICardGame,             new UiInitInfo(E_UiLayer.CardGame,  "Panel/UICardGame",         typeof(UICardGame),        E_UiLayer.Main){hideSelfLayer = false} },
            { E_UiId.UIWinner,               new UiInitInfo(E_UiLayer.CardGame,  "Panel/UIWinner",           typeof(UIWinner)){hideSelfLayer = false} },            
            { E_UiId.UiSelectTarget,         new UiInitInfo(E_UiLayer.CardGame,  "Panel/UiEmptyMayRay",      typeof(UiSelectTarget)){hideSelfLayer = false} },
            { E_UiId.UIMenu,                 new UiInitInfo(E_UiLayer.Menu,      "Panel/UIMenu",             typeof(UIMenu))},
            { E_UiId.UIInfo,                 new UiInitInfo(E_UiLayer.Highest,   "Panel/UIInfo",             typeof(UIInfo)) }, 

        };
        /// <summary>
        /// Describes one panel in the DicUiInitInfo table: the layer it goes on, its prefab path,
        /// its script type and the layers listed to hide when it shows. For example, UIMain sits on
        /// Main and lists CardGame, while UICardGame sits on CardGame and lists Main. The prefab
        /// path need not match the script name: UiFighterStatus loads Panel/UiEmptyNoImg.
        /// </summary>
        public class UiInitInfo
        {
            public string            prefabPath;
            public Type              script;
            public E_UiLayer         layer;
            public List<E_UiLayer>   layerHideOnShow;
            /// <summary>
            /// True unless an entry turns it off; every CardGame-layer entry in the table sets it
            /// to false.
            /// </summary>
            public bool              hideSelfLayer = true;

            /// <summary>
            /// The parameters come in the order layer, path, script, which differs from the field
            /// order. The params array is copied into a new list, so an entry given no layers gets
            /// an empty list rather than null.
            /// </summary>
            public UiInitInfo(E_UiLayer layer, string prefabPath, Type script, params E_UiLayer[] layerHideOnShow)
            {
                this.layer                      = layer;
                this.script                     = script;
                this.prefabPath                 = prefabPath;
                this.layerHideOnShow            = new List<E_UiLayer>(layerHideOnShow);
            }
        }       


        //UiComponentName

        public struct Card
        {
            /// <summary>
            /// UguiCard passes these names to ChangeText and DicImage, and PowerBg is the child
            /// that UguiGoodsItem hides.
            /// </summary>
            public const string Select     = "Select";
            public const string Icon       = "Icon";
            public const string Name       = "Name";
            public const string Level      = "Level";
            public const string Atk        = "Atk";
            public const string Life       = "Life";
            public const string Alive      = "Alive";
            public const string Power      = "Power";
            public const string PowerBg    = "PowerBg";
            public const string PowerTitle = "PowerTitle";
            public const string SliderLife = "SliderLife";
        }

        public struct GroupInfoItem
        {
            /// <summary>
            /// Names that contain a slash point to children nested under Have.
            /// </summary>
            public const string Select = "Have/Select";
            public const string Name   = "Name";
            public const string Level  = "Level";
            public const string Atk    = "Atk";
            public const string Life   = "Life";
            public const string Power  = "Power";
            public const string Have   = "Have/ValueBg/Value";
            public const string Sub    = "Have/Sub";
            public const string Add    = "Have/Add";
        }
        public struct GroupItem
        {
            public const string Select  = "Select";
            public const string Name    = "Name";
            public const string PoolNum = "PoolNum";
        }
        public struct LevelItem
        {
            public const string Select = "Select";
            public const string Name   = "Name";
            public const string Icon   = "Icon";
        }
        public struct Panel
        {
            public struct CardBar
            {
                //卡牌的增减实例化到该物体
                public const float CardGapOffset    = 10;
                public const float MoveTime         = .5f;
                public const float AdaptiveGapForce = 1.1f; //间距特别小的时候
                public const float AdaptiveHeightForce = 1.1f; //间距特别小的时候
                public const float AdaptiveWidthForce  = .5f; //大小改变且卡牌为偶数
                /// <summary>
                /// SelectBar and Bar are child names; the other CardBar members are numbers for
                /// spacing, sizing and move timing.
                /// </summary>
                public const string SelectBar       ="SelectBar";
                public const string Bar ="CardBar";
            }

            public struct CardGroup
            {
                /// <summary>
                /// Each path runs through a scroll view's Viewport down to its Content or text
                /// object.
                /// </summary>
                public const string GroupsRoot = "MyGroupView/Viewport/Content";
                public const string InfoRoot   = "GroupInfoItem/Viewport/Content";
                public const string PowerText  = "PowerTextView/Viewport/PowerText";

                public const string InputName = "InputName";
                public const string BtnRemore = "BtnRemore";
                public const string BtnCreate = "BtnCreate";
                public const string BtnRename = "BtnRename";
                public const string BtnBack = "BtnBack";               
            }
            public struct Shop
            {
                public const string BtnBack = "BtnBack";
                public const string Content = "Content";
                public const string BtnLeft = "BtnLeft";
                public const string BtnRight = "BtnRight";
                public const string PageNum  = "PageNum";
                public const string Money = "Money";
            }
        }
        public struct Prefab
        {
            public const string WorldCanvasPath = "WorldCanvas";
            public const string canvasPath      = "Canvas";
            public const string LayerPath      = "Layer";
        }
    }
}
