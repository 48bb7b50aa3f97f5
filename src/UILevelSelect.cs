/*
 * Builds the level select screen from two components added to the same object, GroupEditor and
 * LevelSelect. Their OnSelect events write the group and level indices that Play hands to
 * FightManager.GameStart. LevelSelect creates one row per entry of TestLevelModel.All, in that
 * order, so a row's list index is also its level index. Selecting a row highlights it through
 * NormalAlpha, fills the info texts and icon from that level, and raises OnSelect. Every show
 * re-applies the stored selection, so the highlighted row and UILevelSelect's index agree again.
 */
using DG.Tweening;
using MyCore;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static LevelSelect;

public class UILevelSelect : UiBase
{
    class Data
    {
        public const string BtnBack = "BtnBack";
        public const string BtnPlay = "BtnPlay";
    }

    GroupEditor m_GroupSelect;
    LevelSelect m_LevelSelect;

    int m_LevelIndex;
    int m_GroupIndex;

    protected override void OnAwake()
    {
        base.OnAwake();

        LayerHideOnShow.Add(Layer);

        m_GroupSelect = gameObject.AddComponent<GroupEditor>();
        m_LevelSelect = gameObject.AddComponent<LevelSelect>();

        GetChild(Data.BtnBack).MyButton.OnClick.AddListener(() => UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIMain));

        // Each index changes only through these listeners and starts at 0. The level index is
        // rewritten on every show, because LevelSelect.OnShow re-selects its row and raises
        // OnSelect.
        m_GroupSelect.OnSelect.AddListener((x) => m_GroupIndex = x);
        m_LevelSelect.OnSelect.AddListener((x) => m_LevelIndex = x);

        GetChild(Data.BtnPlay).MyButton.OnClick.AddListener(Play);
    }

    protected override void OnShow()
    {
        base.OnShow();

        UnitySingleton<AudioManager>.Instance.Play(E_Audio.LevelSelect);

        // LevelSelect.OnShow raises OnSelect here, so m_LevelIndex is set before Play can be
        // pressed.
        m_LevelSelect.OnShow();
        m_GroupSelect.OnShow();

        // A WinCount of 0 means no win is recorded yet, so this tutorial offer comes back on each
        // show until the first win.
        if (Singleton<PlayerModel>.Instance.WinCount == 0)
        {
            MsgPopFixedWidth.Set(E_MsgPopBtnType.Double, "要看新手教程吗？\n（可以在设置→新手教程中随时查看，胜利后不再提示）",
                () => MsgPopFullWidth.Set(E_MsgPopBtnType.Ok, "新手教程", CoreTool.Load<TextAsset>("Txt/新手教程").text));
        }

    }
    public void Play()
    {
        // Both stored indices index the model lists directly, so they must be in range of
        // AllGroups and All.
        UnitySingleton<FightManager>.Instance.GameStart(Singleton<CardGroupModel>.Instance.AllGroups[m_GroupIndex].group, Singleton<TestLevelModel>.Instance.All[m_LevelIndex]);
    }

    protected override void OnUpdata()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIMain);
        }
    }
}

public class LevelSelect : UguiExtend
{
    class Data
    {
        public const string LevelRoot = "LevelView/Viewport/Content";
        public const string EnemyPoolNum = "EnemyPoolNum";
        public const string LoseNum = "LoseNum";
        public const string Prize = "Prize";
        public const string EnemyTips = "LevelInfo/Scroll View/Viewport/EnemyTips";
        public const string EnemyTipsView = "LevelInfo/Scroll View";
        public const string Icon = "Icon";
    }

    MyEvent<int> m_OnSelect;
    public MyEvent<int> OnSelect { get => m_OnSelect; }

    List<UguiExtend> m_LevelItem;
    Transform m_LevelRoot;

    protected override void OnAwake()
    {
        base.OnAwake();
        m_OnSelect = new MyEvent<int>();

        m_LevelItem = new List<UguiExtend>();

        var prefab = CoreTool.Load<GameObject>("UguiPrefab/LevelItem");
        m_LevelRoot = transform.Find(Data.LevelRoot);
        foreach (var level in Singleton<TestLevelModel>.Instance.All)
        {
            var item = Instantiate<GameObject>(prefab, m_LevelRoot).AddComponent<UguiExtend>();
            
            m_LevelItem.Add(item);
            item.ChangeText("Name", level.name);
            item.GetChild("Select").NormalAlpha = 0;
            item.GetChild("Select").MyButton.OnClick.AddListener(ClickSelect);

        }
    }

    void ClickSelect(PointerEventData data)
    {
        // Finds the clicked row by comparing each row's Select child with the object the pointer
        // pressed. FindIndex returns -1 when no row matches.
        var index = m_LevelItem.FindIndex((x)=> { return x.GetChild("Select").gameObject == data.pointerPress; });
        SelectLevel(index);
        // A verticalNormalizedPosition of 1 is the top of the scroll view, so a newly selected
        // level's tips start at their first line.
        GetChild(Data.EnemyTipsView).ScrollRect.verticalNormalizedPosition = 1;
    }
    /// <summary>
    /// Index of the highlighted row. It starts at 0, so the first show selects the first level.
    /// </summary>
    int m_Index;
    void SelectLevel(int index)
    {
        try
        {
            // Removes the old highlight before m_Index moves. Any exception here is caught and
            // ignored, so the new selection is still applied.
            m_LevelItem[m_Index].GetChild("Select").NormalAlpha = 0;
        }
        catch
        {

        }
       
        m_Index = index;
        m_LevelItem[m_Index].GetChild("Select").NormalAlpha = 1f;

        ChangeInfoUi(index);
        OnSelect.Invoke(index);

        // The level's icon field is used as a resource path for the sprite.
        ChangeImage(Data.Icon, CoreTool.Load<Sprite>(Singleton<TestLevelModel>.Instance.All[m_Index].icon));
    }

    void ChangeInfoUi(int index)
    {
        var data = Singleton<TestLevelModel>.Instance.All[index];

        ChangeText(Data.EnemyTips, data.tips);
        ChangeText(Data.LoseNum, data.loseNum.ToString());
        ChangeText(Data.Prize, data.prize.ToString());
        ChangeText(Data.EnemyPoolNum, data.groupSum.ToString());
    }

    public void OnShow()
    {
        SelectLevel(m_Index);
    }
}
