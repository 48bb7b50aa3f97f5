/*
 * Shows the local player's hand as pooled card widgets in a horizontal layout, with m_DicCard
 * mapping each widget to its card entity. Game events add widgets for cards entering the hand and
 * remove those leaving it. Clicks toggle selection. A drag moves either the whole selection or the
 * grabbed card into m_SelectBar, which follows the pointer and empties back into the bar on
 * release. m_Target mirrors the chosen entities, and each change reports through EnableHaveControl
 * whether any card is selected.
 */
using MyCore;
using MyCardCore;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CardBar : UguiExtend {
    GameObject m_cardPrefeb;
    private ObjectPool<UguiCard> m_uguiCardPool;
    Dictionary<UguiCard, CardEntity> m_DicCard;
    List<UguiCard> m_SelectCard;
    UguiExtend m_SelectBar;
    UguiExtend m_CardBar;
    List<CardEntity> m_Target;
    /// <summary>
    /// Sibling index saved on press, so the card drawn on top while held can return to its slot on
    /// release.
    /// </summary>
    int m_TempIndex;
    /// <summary>
    /// False only between beginning a drag on an unselected card and ending it; while false,
    /// SelectCancel keeps the selection.
    /// </summary>
    bool m_IsUseSelect = true;
    public List<CardEntity> Target { get { return m_Target; } }

    #region 事件声明区域
    /// <summary>
    /// The iterator-style handlers run their bodies only when the button and drag components
    /// enumerate the returned sequences. Both CardBeginDrag overloads are attached: one moves the
    /// cards, and the other places the bar under the pointer.
    /// </summary>
    private void CardAddListener(UguiCard ex)
    {
        ex.MyButton.OnDown.AddListener(CardDown(ex));
        ex.MyButton.OnUp.AddListener(CardUp(ex));
        ex.MyButton.OnClick.AddListener(CardClick(ex));
        ex.MyDrag.EnableDefaultMove = false;
        ex.MyDrag.OnBeginDrag.AddListener(CardBeginDrag(ex));
        ex.MyDrag.OnBeginDrag.AddListener(CardBeginDrag);
        ex.MyDrag.OnDrag.AddListener(CardOnDrag);
        ex.MyDrag.OnEndDrag.AddListener(CardEndDrag);
    }

    /// <summary>
    /// Pool reuse hook: it shows the widget, parks it one bar-width to the right and rebinds
    /// listeners so none pile up from earlier uses.
    /// </summary>
    private void CardReset(UguiExtend ex)
    {
        ex.SetActive(true);
        ex.transform.position = transform.position + Vector3.right * RectTrans.rect.width;
        ex.MyButton.RemoveAllListeners();
        ex.MyDrag.RemoveAllListeners();
        CardAddListener(ex as UguiCard);
    }
    #endregion

    #region MonoBehavior方法
    protected override void OnAwake()
    {
        base.OnAwake();

        // Stored widgets are hidden; fresh ones come from CardInit, and reused ones pass through
        // CardReset.
        m_uguiCardPool = new ObjectPool<UguiCard>(10, CardInit, null, (ex) =>
        {
            ex.SetActive(false);
        }, CardReset);

        m_cardPrefeb = CoreTool.Load<GameObject>("UguiPrefab/Card");
        m_DicCard = new Dictionary<UguiCard, CardEntity>();
        m_SelectCard = new List<UguiCard>();
        m_Target = new List<CardEntity>();
        m_CardBar = GetChild("CardBar");
        m_CardBar.MyHorLayout.SetLayout(m_cardPrefeb, GameDefine.Panel.CardBar.CardGapOffset, GameDefine.Panel.CardBar.AdaptiveGapForce, GameDefine.Panel.CardBar.AdaptiveWidthForce, GameDefine.Panel.CardBar.AdaptiveHeightForce);
        m_CardBar.MyHorLayout.SetDoTween(GameDefine.Panel.CardBar.MoveTime);
        m_SelectBar = GetChild("SelectBar");
        m_SelectBar.MyHorLayout.SetDoTween(GameDefine.Panel.CardBar.MoveTime);
        m_SelectBar.SetActive(false, false);

        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, ExecuteCardAdd);
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, ExecuteCardRemore);
        EventDispatcher.AddListener(E_Message.FightReset, FightReset);

    }
    void Update()
    {
    }
    #endregion

    #region 游戏方法
    /// <summary>
    /// Every live widget goes back to the pool before the map is cleared, since its keys are the
    /// only record of them.
    /// </summary>
    void FightReset()
    {
        m_uguiCardPool.Store(m_DicCard.Keys);
        m_DicCard.Clear();
        m_CardBar.MyHorLayout.Clear();
        m_SelectCard.Clear();
        m_Target.Clear();
    }
    UguiCard CardInit()
    {
        UguiCard ex = GameObject.Instantiate(m_cardPrefeb, transform).AddComponent<UguiCard>();
        ex.transform.position = transform.position + Vector3.right * RectTrans.rect.width;
        CardAddListener(ex);
        return ex;
    }
    IEnumerable CardDown(UguiCard card)
    {
        m_TempIndex = card.transform.GetSiblingIndex();
        card.transform.SetAsLastSibling();
        yield break;
    }
    IEnumerable CardUp(UguiCard card)
    {
        card.transform.SetSiblingIndex(m_TempIndex);
        yield break;
    }


    IEnumerable CardClick(UguiCard card)
    {
        ExecuteCardSelect(card);
        yield break;
    }
    void CardBeginDrag(PointerEventData data)
    {
        m_SelectBar.transform.position = data.position - data.delta;
    }
    /// <summary>
    /// A card already in the selection drags the whole selection; any other card drags alone and
    /// becomes the only target for the drag.
    /// </summary>
    IEnumerable CardBeginDrag(UguiCard card)
    {
        if (m_SelectCard.Contains(card))
        {
            m_IsUseSelect = true;
            m_SelectBar.MyHorLayout.Add(m_SelectCard);
            m_CardBar.MyHorLayout.Remore(m_SelectCard);
        }
        else
        {
            m_IsUseSelect = false;
            m_SelectBar.MyHorLayout.Add(card);
            m_CardBar.MyHorLayout.Remore(card);
            m_Target.Clear();
            m_Target.Add(m_DicCard[card]);
            EventDispatcher.TriggerEvent(E_Message.EnableHaveControl, true);
        }
        yield break;
    }
    void CardOnDrag(PointerEventData data)
    {
        m_SelectBar.transform.Translate(data.delta);
    }

    /// <summary>
    /// Every dragged widget returns to the bar, and m_Target is rebuilt from the selection, so a
    /// single-card drag leaves the earlier selection as the target.
    /// </summary>
    void CardEndDrag()
    {
        m_CardBar.MyHorLayout.Add(m_SelectBar.MyHorLayout.Items);
        m_SelectBar.MyHorLayout.Clear();
        m_Target.Clear();
        m_Target = m_SelectCard.Select(x => m_DicCard[x]).ToList();
        m_IsUseSelect = true;
        JudgeUseControll();
    }


    public void SelectCancel()
    {
        if (m_IsUseSelect)
        {
            foreach (var item in m_SelectCard)
            {
                item.Select = false;
            }
            m_SelectCard.Clear();
            m_Target.Clear();
        }
        JudgeUseControll();
    }

    /// <summary>
    /// Toggles the card in the selection and keeps m_Target in step; for example, clicking a
    /// selected card removes its entity from both lists.
    /// </summary>
    void ExecuteCardSelect(UguiCard card)
    {
        if (m_SelectCard.Contains(card))
        {
            m_SelectCard.Remove(card);
            m_Target.Remove(m_DicCard[card]);
            card.Select = false;
        }
        else
        {
            m_SelectCard.Add(card);
            m_Target.Add(m_DicCard[card]);
            card.Select = true;
        }
        JudgeUseControll();
    }

    void JudgeUseControll()
    {
        EventDispatcher.TriggerEvent(E_Message.EnableHaveControl, m_SelectCard.Count > 0);
    }

    /// <summary>
    /// Each entity going to the hand gets a pooled widget mapped to it, filled from its data and
    /// appended to the bar.
    /// </summary>
    private void ExecuteCardAdd(EventData data)
    {
        if (!data.JudgeCardAdd(E_CardPos.Hand))
            return;
        foreach (var cardEntity in data.Actor)
        {
            if (cardEntity.m_Player != E_Player.My)
                return;
            UguiCard card = m_uguiCardPool.New();
            m_DicCard[card] = cardEntity;
            card.Set(cardEntity.m_Data);
            m_CardBar.MyHorLayout.Add(card);
        }
    }

    private void ExecuteCardRemore(EventData data)
    {
        if (!data.JudgeCardRemore(E_CardPos.Hand))
            return;
        foreach (var cardEntity in data.Actor)
        {
            if (data.m_Player != E_Player.My)
                return;
            // Single throws unless exactly one widget maps to the entity, so a removed card must
            // have been added here.
            var target = m_DicCard.Single(x => x.Value == cardEntity);
            // The widget leaves the map, both layouts and the selection before its listeners are
            // cleared and it returns to the pool.
            m_DicCard.Remove(target.Key);
            m_CardBar.MyHorLayout.Remore(target.Key);
            m_SelectBar.MyHorLayout.Remore(target.Key);
            m_SelectCard.Remove(target.Key);
            m_Target.Remove(cardEntity);
            target.Key.MyButton.RemoveAllListeners();
            target.Key.MyDrag.RemoveAllListeners();
            m_uguiCardPool.Store(target.Key);
            JudgeUseControll();
        }
    }
    #endregion
}
