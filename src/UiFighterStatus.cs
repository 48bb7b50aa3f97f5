/*
 * Keeps a floating status panel over each fighter in screen space, driven only by EventDispatcher
 * messages. FighterInfoAdd takes a pooled panel for a CardEntity. GameEvent messages add or remove
 * status tags on that panel and append short-lived text lines to it. FighterInfoRemore and
 * FightReset return panels and their tags to the pools. Each panel has an ItemEntity, keyed by the
 * panel itself, that holds its tags, message lines and pending clear timer. Positions are
 * recomputed from fighter world positions on FighterPosChange, and one frame after this rect
 * changes size.
 */
using MyCardCore;
using MyCore;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static MyCore.GameDefine;

public class UiFighterStatus : UiBase
{

    /// <summary>
    /// One panel per card. GroupAdd returns early for a card that already has an entry.
    /// </summary>
    Dictionary<CardEntity, UguiExtend> m_DicGroup = new Dictionary<CardEntity, UguiExtend>();
    GameObject m_GroupPrefab;
    ObjectPool<UguiExtend> m_PoolGroup;

    GameObject m_TagPrefab;
    ObjectPool<UguiExtend> m_PoolTag;

    /// <summary>
    /// Keyed by panel rather than by card, so tag and message state stays with the pooled object
    /// across reuse.
    /// </summary>
    Dictionary<UguiExtend, ItemEntity> m_DicItemEntity = new Dictionary<UguiExtend, ItemEntity>();

    class Data
    {
        public const string FighterTagGroup = "FighterTagGroup";
        public const string PowerMsg = "PowerMsg";
        public class Prefab
        {
            public const string FighterStatus = "UguiPrefab/FighterStatus";
            public const string FighterTag = "UguiPrefab/FighterTag";
        }
    }
    private void OnRectTransformDimensionsChange()
    {
        // Repositions one frame later through NextRefresh rather than inside the size-change
        // callback itself.
        StartCoroutine(NextRefresh());
    }
    IEnumerator NextRefresh()
    {
        yield return null;
        FighterPosChange();
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        CoreTool.Load(out m_GroupPrefab, Data.Prefab.FighterStatus);
        CoreTool.Load(out m_TagPrefab, Data.Prefab.FighterTag);

        m_PoolGroup = new UguiPool<UguiExtend>(m_GroupPrefab, transform);
        // Gives each panel passed to InitAction its ItemEntity. Later lookups in m_DicItemEntity
        // index panels from m_PoolGroup directly.
        m_PoolGroup.InitAction = (ex) =>
        {
            m_DicItemEntity[ex] = new ItemEntity(ex);
        };

        m_PoolTag = new UguiPool<UguiExtend>(m_TagPrefab, transform);

        EventDispatcher.AddListener<CardEntity>(E_Message.FighterInfoAdd, GroupAdd);
        // TagAdd, TagRemore and ShowMsg all receive every GameEvent. Each one filters by its own
        // fields.
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, TagAdd);
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, TagRemore);

        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, ShowMsg);

        EventDispatcher.AddListener<CardEntity>(E_Message.FighterInfoRemore, GroupRemore);

        EventDispatcher.AddListener(E_Message.FighterPosChange, FighterPosChange);

        EventDispatcher.AddListener(E_Message.FightReset, FightReset);
    }

    void ShowMsg(EventData data)
    {
        List<CardEntity> list = null;

        string str;
        switch (data.m_MsgPos)
        {
            case E_MsgPos.Actor:
                list = data.Actor;
                break;
            case E_MsgPos.Target:
                list = data.Target;
                break;
            default:
                break;
        }

        // Events whose m_MsgPos is neither Actor nor Target show no text.
        if (list == null)
        {
            return;
        }

        str = data.m_Text;
        // A false m_BoolValue wraps the text in italic and strike-through rich-text tags.
        if (!data.m_BoolValue)
        {
            str = $"<i><s>{str}</s></i>";
        }

        foreach (var item in list)
        {
            m_DicGroup.TryGetValue(item, out UguiExtend group);
            if (group != null)
            {
                m_DicItemEntity[group].MsgAdd(str);
            }
        }
    }

    void FightReset()
    {
        // Walks a copy of the keys because GroupRemore removes entries from m_DicGroup during the
        // loop.
        foreach (var item in new List<CardEntity>(m_DicGroup.Keys))
        {
            GroupRemore(item);
        }
    }

    void FighterPosChange()
    {
        foreach (var item in m_DicGroup)
        {
            // A group whose fighter is already gone is skipped; the groups after it still move.
            var fighter = UnitySingleton<FightManager>.Instance.GetFighter(item.Key);
            if (fighter == null)
            {
                continue;
            }
            SetUiPos(fighter, item.Value);
        }
    }

    void GroupRemore(CardEntity card)
    {
        m_DicGroup.TryGetValue(card, out UguiExtend ex);
        if (ex == null)
        {
            return;
        }
        // The tags go back to their pool before Reset clears the dictionary that holds them.
        m_PoolTag.Store(m_DicItemEntity[ex].m_DicTag.Values);
        m_DicItemEntity[ex].Reset();
        m_PoolGroup.Store(ex);
        m_DicGroup.Remove(card);
    }

    void GroupAdd(CardEntity card)
    {
        if (m_DicGroup.ContainsKey(card))
        {
            return;
        }
        Fighter fighter = UnitySingleton<FightManager>.Instance.GetFighter(card);
        if (!fighter)
        {
            return;
        }

        UguiExtend ex = m_PoolGroup.New();
        m_DicGroup[card] = ex;
        // Clears message text left over from the panel's earlier use.
        ex.ChangeText(Data.PowerMsg, string.Empty);
        SetUiPos(fighter, ex);
    }

    void SetUiPos(Fighter fighter, UguiExtend ex)
    {
        var pos = fighter.transform.position;
        // Keeps the fighter's x and z but uses its player's tagHeight for y, so one player's
        // panels share a height. WorldToScreenPoint then gives screen pixels for the UI transform.
        pos.y = GetFighterLayoutInfo(fighter.CardEntity.m_Player).tagHeight;
        Vector2 vector = Camera.main.WorldToScreenPoint(pos);
        ex.transform.position = vector;
    }

    void TagRemore(EventData data)
    {
        if (data.m_GameEvent != E_GameEvent.TagRemore)
        {
            return;
        }
        // Only the first Actor is used, so the event must carry at least one actor.
        CardEntity card = data.Actor[0];
        var tag = data.m_Status;
        m_DicGroup.TryGetValue(card, out UguiExtend ex);
        if (ex == null)
        {
            return;
        }
        m_DicItemEntity[ex].m_DicTag.TryGetValue(tag, out UguiExtend tagEx);
        if (tagEx == null)
        {
            return;
        }

        m_PoolTag.Store(tagEx);
        m_DicItemEntity[ex].m_DicTag.Remove(tag);
    }

    void TagAdd(EventData data)
    {
        if (data.m_GameEvent != E_GameEvent.TagAdd)
        {
            return;
        }
        CardEntity card = data.Actor[0];
        var tag = data.m_Status;
        m_DicGroup.TryGetValue(card, out UguiExtend ex);
        if (ex == null)
        {
            return;
        }

        // A status with no title gets no tag, and one already shown on this fighter no second tag.
        string str = Singleton<CardDataModel>.Instance.GetTagTitel(tag);
        if (string.IsNullOrEmpty(str) || m_DicItemEntity[ex].m_DicTag.ContainsKey(tag))
        {
            return;
        }

        UguiExtend tagEx = m_PoolTag.New();
        tagEx.ChangeText(str);
        // Puts the tag under the panel's FighterTagGroup child, which holds that fighter's tag
        // list.
        tagEx.transform.SetParent(ex.GetChild(Data.FighterTagGroup).transform);

        m_DicItemEntity[ex].m_DicTag.Add(tag, tagEx);
    }

    /// <summary>
    /// Per-panel state: one tag object per fighter status, the stacked message lines, and the timer
    /// that clears them.
    /// </summary>
    class ItemEntity
    {
        UguiExtend m_ItemEx;
        public Coroutine m_CloseMsgCoroutine;
        public Dictionary<E_FighterStatus, UguiExtend> m_DicTag = new Dictionary<E_FighterStatus, UguiExtend>();
        public List<string> m_ListMsg = new List<string>();

        public ItemEntity(UguiExtend ex)
        {
            m_ItemEx = ex;
        }

        public void Reset()
        {
            m_DicTag.Clear();
            if (m_CloseMsgCoroutine != null)
            {
                UnitySingleton<TimeManager>.Instance.StopCoroutine(m_CloseMsgCoroutine);
                m_CloseMsgCoroutine = null;
            }
            ClearMsg();
        }

        public void MsgAdd(string msg)
        {
            // A new message cancels the pending clear, so lines keep stacking while messages
            // arrive less than a second apart. For example, messages at 0 s and 0.5 s both stay
            // until 1.5 s.
            if (m_CloseMsgCoroutine != null)
            {
                UnitySingleton<TimeManager>.Instance.StopCoroutine(m_CloseMsgCoroutine);
                m_CloseMsgCoroutine = null;
            }
            m_ListMsg.Add(msg);
            string str = string.Join("\n", m_ListMsg);
            m_ItemEx.ChangeText(Data.PowerMsg, str);

            // Pauses the game's message flow and resumes it with GameMessageNext 0.3 seconds
            // later, pacing successive messages.
            EventDispatcher.TriggerEvent(E_Message.GameMessagePause);
            UnitySingleton<TimeManager>.Instance.StartTimer(0.3f, () => { EventDispatcher.TriggerEvent(E_Message.GameMessageNext); });

            m_CloseMsgCoroutine = UnitySingleton<TimeManager>.Instance.StartTimer(1, ClearMsg);

        }

        void ClearMsg()
        {
            // The handle is nulled because ClearMsg is also the timer's own callback, after which
            // the stored coroutine is finished.
            m_CloseMsgCoroutine = null;
            m_ListMsg.Clear();
            m_ItemEx.ChangeText(Data.PowerMsg, string.Empty);
        }
    }
}
