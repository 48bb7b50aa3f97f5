/*
 * A shop entry that builds its own card display when it wakes. It fills that display from a card
 * id, together with the owned count and the price, and it handles buying.
 */
using UnityEngine;

using MyCore;
using MyCardCore;

public class UguiGoodsItem : UguiExtend
{
    int m_id;
    int m_money;

    UguiCard card;
    protected override void OnAwake()
    {
        base.OnAwake();
        var cardPrefab = CoreTool.Load<GameObject>("UguiPrefab/Card");
        card = Instantiate(cardPrefab, transform).AddComponent<UguiCard>();
        card.transform.localPosition = GameDefine.GoodsItem.CardPos;
        card.GetChild("PowerBg").SetActive(false);
        GetChild("BtnBuy").MyButton.OnClick.AddListener(ClickBuy);
    }

    public void Set(int id, int money)
    {
        // Any exception, such as a failed card lookup, hides the item; id and price are stored
        // last, so a failed call keeps the previous values.
        try {
            SetActive(true);
            card.Set(Singleton<CardDataModel>.Instance.FindCard(id));
            ChangeText("Have",Singleton<HoldCardModel>.Instance.GetNum(id).ToString());
            ChangeText("Money", money.ToString());
            m_id    = id;
            m_money = money;
        } catch {
            SetActive(false);
        }
    }
    void ClickBuy()
    {
        // Buying needs at least the price: a price of 100 with 150 money leaves 50 and adds one
        // owned card, and then the owned count text is refreshed.
        if (m_money <= Singleton<PlayerModel>.Instance.Money) {
            Singleton<PlayerModel>.Instance.Money -= m_money;
            Singleton<HoldCardModel>.Instance.Add(m_id, 1);
            ChangeText("Have", Singleton<HoldCardModel>.Instance.GetNum(m_id).ToString());
        }
    }
}
