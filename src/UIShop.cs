/*
 * Shop screen that pages through ShopModel's item ids four at a time on a fixed set of four goods
 * widgets, and shows the player's money whenever it changes.
 */
using MyCardCore;
using MyCore;
using System.Collections.Generic;
using UnityEngine;

public class UIShop : UiBase
{
    List<UguiGoodsItem> m_GoodsItems;
    int m_pageIndex = 1;
    int m_aPageNum = 4;
    int m_money;

    protected override void OnShow()
    {
        base.OnShow();
        UnitySingleton<AudioManager>.Instance.Play(E_Audio.Shop);
    }
    protected override void OnAwake()
    {
        base.OnAwake();
        LayerHideOnShow.Add(Layer);

        m_GoodsItems = new List<UguiGoodsItem>();
        GameObject go = CoreTool.Load<GameObject>("UguiPrefab/GoodsItem");
        Transform trans = GameTool.GetChild(transform, "Content");
        for (int i = 0; i < m_aPageNum; i++) {
            UguiGoodsItem item = GameObject.Instantiate(go, trans).AddComponent<UguiGoodsItem>();
            m_GoodsItems.Add(item);
        }
        PageChange();

        GameTool.AddComponent<UguiExtend>(transform, "BtnLeft").MyButton.OnClick.AddListener(PageUP);
        GameTool.AddComponent<UguiExtend>(transform, "BtnRight").MyButton.OnClick.AddListener(PageDwon);

        GetChild("BtnBack").MyButton.OnClick.AddListener(() => { UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIMain); });
        
    }

    void PageDwon()
    {
        // Moves forward only while the id count divided by 4 exceeds the current page; for
        // example, 5 ids give 1.25, so page 1 can advance but page 2 cannot.
        if ((float)Singleton<ShopModel>.Instance.m_ListId.Count / m_aPageNum> m_pageIndex)
        {
            m_pageIndex++;
            PageChange();
        }
    }
    void PageUP()
    {
        if (m_pageIndex > 1)
        {
            m_pageIndex--;
            PageChange();
        }

    }
    void PageChange()
    {
        // The shown total rounds (count + 1) / 4 by adding 0.5 and truncating: 5 ids give 1.5 +
        // 0.5 = 2 pages, and 4 ids give 1.75, shown as 1.
        ChangeText("PageNum", m_pageIndex.ToString() + "/" + ((int)((float)(Singleton<ShopModel>.Instance.m_ListId.Count + 1) / m_aPageNum + 0.5f)).ToString());
        for (int i = 0; i < m_aPageNum; i++) {
            // An index past the end of the id list throws, and the catch hides that slot; a short
            // last page is handled this way.
            try {
                int dataId = Singleton<ShopModel>.Instance.m_ListId[(m_pageIndex - 1) * m_aPageNum + i];
                m_GoodsItems[i].Set(dataId, Singleton<ShopModel>.Instance.GetMoney(dataId));
            }
            catch {
                m_GoodsItems[i].SetActive(false);
            }
        }
    }

    protected override void OnUpdata()
    {
        // m_money starts at 0, so the label is first written once the player's money differs from
        // 0.
        if (Singleton<PlayerModel>.Instance.Money != m_money)
        {
            m_money = Singleton<PlayerModel>.Instance.Money;
            ChangeText("Money", m_money.ToString() );
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIMain);
        }
    }

}
