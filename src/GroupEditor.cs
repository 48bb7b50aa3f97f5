/*
 * Shows the card groups from CardGroupModel as a pooled list of item views and keeps one of them
 * highlighted as selected. The remove, rename and create buttons and the name field edit the model
 * first, then update the views through Refresh, which rebuilds them from AllGroups and reapplies
 * the selection. Each selection change is passed to OnSelect listeners with the new index. Awake
 * must run before OnShow, because it creates the list, the event and the prefab that Refresh uses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using MyCardCore;
using MyCore;

public class GroupEditor : MonoBehaviour
{

    private GameObject m_GroupItemPrefab;
    private Transform m_GroupItemRoot;
    /// <summary>
    /// Pooled item views in the same order as AllGroups; views beyond the group count are kept but
    /// deactivated.
    /// </summary>
    private List<UguiExtend> m_GroupItems;
    /// <summary>
    /// Index of the selected group. SelectGroup reads it to clear the old highlight, so it must
    /// stay a valid index into m_GroupItems.
    /// </summary>
    private int m_GroupIndex;
    private UnityEvent<int> m_IndexChange;
    private InputField m_InputName;
    public UnityEvent<int> OnSelect { get => m_IndexChange; }

    private void Awake()
    {
        m_GroupItems = new List<UguiExtend>();
        m_IndexChange = new MyEvent<int>();
        m_GroupItemPrefab = CoreTool.Load<GameObject>("UguiPrefab/GroupItem");
        m_GroupItemRoot = GameTool.GetChild(transform, "MyGroupView/Viewport/Content");
        m_InputName = GameTool.GetChild<InputField>(transform, "InputName");
        // If any button lookup throws, the exception is swallowed and the buttons after it stay
        // unwired.
        try
        {
            GameTool.AddComponent<MyButton>(transform, "BtnRemore").OnClick.AddListener(ClickRemore);
            GameTool.AddComponent<MyButton>(transform, "BtnRename").OnClick.AddListener(ClickRename);
            GameTool.AddComponent<MyButton>(transform, "BtnCreate").OnClick.AddListener(ClickCreate);
        }
        catch { }
    }

    public void OnShow()
    {
        Singleton<CardGroupModel>.Instance.Refresh();
        Refresh();
        // Runs after Refresh so that the view at index 0 exists before SelectGroup reads it.
        SelectGroup(0);
    }

    public void Refresh(int i)
    {
        var groups = Singleton<CardGroupModel>.Instance.AllGroups;
        UguiExtend uguiExtend;
        // Reuses a pooled view when one exists at i; otherwise it instantiates one and wires its
        // click once, at creation.
        if (m_GroupItems.Count > i)
        {
            uguiExtend = m_GroupItems[i];
            uguiExtend.gameObject.SetActive(true);
        }
        else
        {
            var go = UnityEngine.Object.Instantiate(m_GroupItemPrefab, m_GroupItemRoot);
            uguiExtend = go.AddComponent<UguiExtend>();
            m_GroupItems.Add(uguiExtend);
            uguiExtend.MyButton.OnClick.AddListener(ClickItem);
        }

        if (m_GroupIndex == i)
            uguiExtend.GetChild("Select").NormalAlpha = 1;
        else
            uguiExtend.GetChild("Select").NormalAlpha = 0;

        var group = groups[i];
        uguiExtend.ChangeText("Name", group.name);
        uguiExtend.ChangeText("PoolNum", group.num.ToString());
    }
    public void Refresh()
    {
        var groups = Singleton<CardGroupModel>.Instance.AllGroups;
        for (int i = 0; i < groups.Count; i++)
            Refresh(i);
        // Hides views left over from a larger group count; for example, 5 views and 3 groups hide
        // views 3 and 4.
        for (int i = groups.Count; i < m_GroupItems.Count; i++)
            m_GroupItems[i].gameObject.SetActive(false);
        SelectGroup(m_GroupIndex);
    }

    private void ClickItem(PointerEventData data)
    {
        var i = m_GroupItems.FindIndex(ex => ex.gameObject == data.pointerPress);
        SelectGroup(i);
    }

    private void SelectGroup(int index)
    {
        // Clears the previous highlight before moving the index, so only one view shows as
        // selected.
        m_GroupItems[m_GroupIndex].GetChild("Select").NormalAlpha = 0;
        m_GroupIndex = index;
        m_GroupItems[m_GroupIndex].GetChild("Select").NormalAlpha = 1;
        m_IndexChange.Invoke(index);
    }

    private void ClickRemore()
    {
        var groups = Singleton<CardGroupModel>.Instance.AllGroups;
        if (groups.Count <= 1)
            return;
        Singleton<CardGroupModel>.Instance.Remore(m_GroupIndex);
        // Keeps the selection in range when the removed group was the last one.
        if (m_GroupIndex == groups.Count)
            m_GroupIndex = groups.Count - 1;
        Refresh();
    }

    private void ClickRename()
    {
        Singleton<CardGroupModel>.Instance.Rename(m_GroupIndex, m_InputName.text);
        m_InputName.text = string.Empty;
        m_GroupItems[m_GroupIndex].ChangeText("Name", Singleton<CardGroupModel>.Instance.AllGroups[m_GroupIndex].name);
    }

    private void ClickCreate()
    {
        // Inserts the new group right after the selected one; with group 2 selected it lands at 3,
        // which is then selected.
        Singleton<CardGroupModel>.Instance.Create(m_GroupIndex + 1, m_InputName.text);
        Refresh();
        SelectGroup(m_GroupIndex + 1);
    }
}
