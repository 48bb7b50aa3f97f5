/*
 * Lists every card in CardDataModel as a row that shows its stats and a "count/held" label. Count
 * is how many copies the current group holds, and held comes from HoldCardModel. Rows are built
 * once at awake and keyed by card id. OnShow writes the held part, and ShowGroup picks a group and
 * rewrites the count part of every row. The Add and Sub buttons change the group's count, keeping
 * it between zero and the held number, and every count update raises OnValueChange with the group
 * index.
 */
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

using MyCardCore;
using MyCore;

public class GroupList : UguiExtend
{

    private Dictionary<int, UguiExtend> m_DicInfo;
    /// <summary>
    /// One builder per card id holds the row's "count/held" text, so the count part can be replaced
    /// without rewriting the held part.
    /// </summary>
    private Dictionary<int, StringBuilder> m_HaveStrB;
    private GameObject m_InfoPrefab;
    private Transform m_InfoRoot;
    private int m_GroupIndex;
    private int m_SelectId;
    private MyEvent<int> m_OnValueChange;
    public MyEvent<int> OnValueChange { get => m_OnValueChange; }

    protected override void OnAwake()
    {
        base.OnAwake();
        m_OnValueChange = new MyEvent<int>();
        m_DicInfo = new Dictionary<int, UguiExtend>();
        m_HaveStrB = new Dictionary<int, StringBuilder>();
        m_InfoPrefab = CoreTool.Load<GameObject>("UguiPrefab/GroupInfoItem");
        m_InfoRoot = GameTool.GetChild(transform, "GroupInfoItem/Viewport/Content");

        foreach (var id in Singleton<CardDataModel>.Instance.AllId)
        {
            var data = Singleton<CardDataModel>.Instance.FindCard(id);
            var info = UnityEngine.Object.Instantiate(m_InfoPrefab, m_InfoRoot).AddComponent<UguiExtend>();
            m_DicInfo.Add(id, info);
            info.ChangeText("Level", data.Level.ToString());
            info.ChangeText("Name", data.Name);
            info.ChangeText("Atk", data.Atk.ToString());
            info.ChangeText("Life", $"{data.Alive}/{data.Life}");
            info.ChangeText("Power", data.PowerTitel);
            info.GetChild("Have/Select").NormalAlpha = 0;
            info.GetChild("Have/Select").MyButton.OnClick.AddListener(ClickSelect);
            info.GetChild("Have/Sub").MyButton.OnClick.AddListener(ClickSub);
            info.GetChild("Have/Add").MyButton.OnClick.AddListener(ClickAdd);
            m_HaveStrB.Add(id, new StringBuilder());
        }
    }

    public void OnShow()
    {
        foreach (var item in m_DicInfo)
        {
            var strB = m_HaveStrB[item.Key];
            // Empties the builder and writes "0/held"; HaveUiChange later replaces the 0.
            strB.Remove(0, strB.Length);
            strB.Append(0);
            strB.Append("/");
            strB.Append(Singleton<HoldCardModel>.Instance.GetNum(item.Key));
            item.Value.ChangeText("Have/ValueBg/Value", strB.ToString());
        }
    }

    public void ShowGroup(int index)
    {
        m_GroupIndex = index;
        foreach (var id in m_DicInfo.Keys)
        {
            HaveUiChange(id);
        }
    }

    private void ClickSelect(PointerEventData data)
    {
        var id = FindId("Have/Select", data.pointerPress);
        SelectItem(id);
    }

    private void SelectItem(int id)
    {
        // On the first selection m_SelectId is still 0 and may not be a key; the exception is
        // caught so the new row still gets highlighted.
        try
        {
            m_DicInfo[m_SelectId].GetChild("Have/Select").NormalAlpha = 0;
        }
        catch { }
        m_SelectId = id;
        m_DicInfo[m_SelectId].GetChild("Have/Select").NormalAlpha = 1;
        ChangeText("PowerTextView/Viewport/PowerText", Singleton<CardDataModel>.Instance.FindCard(id).PowerDetails);
    }

    private void HaveUiChange(int id)
    {
        // Refreshes the model on every call, so ShowGroup refreshes it once per card id.
        Singleton<CardGroupModel>.Instance.Refresh();
        var currentGroup = Singleton<CardGroupModel>.Instance.AllGroups[m_GroupIndex];
        var strB = m_HaveStrB[id];
        // Needs the "/" that OnShow writes: on a builder without it, IndexOf gives -1 and Remove
        // throws. For example, "0/3" with a group count of 2 becomes "/3", then "2/3".
        var i = strB.ToString().IndexOf("/");
        strB.Remove(0, i);
        strB.Insert(0, currentGroup.GetCardNum(id));
        m_DicInfo[id].ChangeText("Have/ValueBg/Value", strB.ToString());
        OnValueChange.Invoke(m_GroupIndex);
    }

    private void ClickSub(PointerEventData data)
    {
        var id = FindId("Have/Sub", data.pointerPress);
        var num = Singleton<CardGroupModel>.Instance.AllGroups[m_GroupIndex].GetCardNum(id);
        num--;
        // Stops at zero: one copy becomes 0, and zero copies does nothing.
        if (num < 0)
            return;
        Singleton<CardGroupModel>.Instance.CardChange(m_GroupIndex, id, num);
        HaveUiChange(id);
    }

    private void ClickAdd(PointerEventData data)
    {
        var id = FindId("Have/Add", data.pointerPress);
        var num = Singleton<CardGroupModel>.Instance.AllGroups[m_GroupIndex].GetCardNum(id);
        num++;
        // Caps the count at the held number: with 3 held and 3 in the group, Add does nothing.
        if (num > Singleton<HoldCardModel>.Instance.GetNum(id))
            return;
        Singleton<CardGroupModel>.Instance.CardChange(m_GroupIndex, id, num);
        HaveUiChange(id);
    }
    private int FindId(string key, GameObject go)
    {
        // Returns 0 when no row's child at key is the pressed object.
        var id = 0;
        foreach (var item in m_DicInfo)
        {
            if (item.Value.GetChild(key).gameObject == go)
            {
                id = item.Key;
                break;
            }
        }
        return id;
    }
}
