/*
 * Keeps a pooled stat panel (level, attack, alive, life and an optional power title) for each
 * fighter on the field, keyed by card entity. Panels are created on FighterInfoAdd or on the first
 * value-change event for a card, removed on FighterInfoRemore, and re-placed on FighterPosChange
 * at the fighter's position plus that side's offset. Hide events swap a panel's numbers for
 * question marks and back. FightReset does nothing here, so panels leave only through the remove
 * message.
 */
using MyCardCore;
using MyCore;
using System.Collections.Generic;
using UnityEngine;

public class WorldFighterInfo : UguiExtend
{
    private class Data
    {
        /// <summary>
        /// Alive and Life must match the E_FighterValue names, because values are written under the
        /// enum name and read back under these keys.
        /// </summary>
        public const string PowerTitelText = "PowerTitelText";
        public const string Atk = "Atk";
        public const string Level = "Level";
        public const string Life = "Life";
        public const string Alive = "Alive";
    }
    private GameObject m_infoGo;
    private ObjectPool<UguiExtend> m_infoPool;
    private Dictionary<CardEntity, UguiExtend> m_dicInfos;

    protected override void OnAwake()
    {
        base.OnAwake();
        m_dicInfos = new Dictionary<CardEntity, UguiExtend>();
        // The store delegate hides a panel and the reset delegate shows it again.
        m_infoPool = new ObjectPool<UguiExtend>(10, OrderInstantiate, null, delegate (UguiExtend ex) { ex.SetActive(false); }, delegate (UguiExtend ex) { ex.SetActive(true); });
        m_infoGo = CoreTool.Load<GameObject>("UguiPrefab/World/FighterInfo");
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, ExecuteFighterInfoShow);
        EventDispatcher.AddListener(E_Message.FightReset, FightReset);
        EventDispatcher.AddListener<CardEntity>(E_Message.FighterInfoAdd, FighterInfoAdd);
        EventDispatcher.AddListener<CardEntity>(E_Message.FighterInfoRemore, ExecuteFighterInfoRemore);
        EventDispatcher.AddListener(E_Message.FighterPosChange, FighterPosChange);
        QuickMsg.AddGameEvent(HideView);
    }
    private void HideView(EventData data)
    {
        // Each panel whose card is named in a hide event shows question marks when m_BoolValue is
        // true and the card's data otherwise.
        foreach (var card in m_dicInfos.Keys)
        {
            if (data.m_GameEvent == E_GameEvent.HideFighter && data.Actor.Contains(card))
            {
                if (data.m_BoolValue)
                {
                    CardInfoHide(m_dicInfos[card]);
                }
                else
                {
                    CardInfoDefault(m_dicInfos[card], card);
                }
            }
        }
    }
    /// <summary>
    /// Skips a card with no fighter; the later panels still move.
    /// </summary>
    private void FighterPosChange()
    {
        foreach (var item in m_dicInfos)
        {
            var fighter = FightManager.Instance.GetFighter(item.Key);
            if (fighter == null)
            {
                continue;
            }
            SetUiPosScale(fighter, item.Value);
        }
    }
    private void FighterInfoAdd(CardEntity card)
    {
        UiAdd(card, out _);
    }
    private void FightReset()
    {
    }
    private void ExecuteFighterInfoShow(EventData data)
    {
        // Events that change no fighter value are ignored.
        if (data.m_FighterValueChange == E_FighterValue.Null) return;
        UguiExtend ex;
        // Creates the actor's panel on demand; if the actor has no fighter the value is dropped.
        if (!UiAdd(data.Actor[0], out ex))
        {
            return;
        }
        // Writes the new number under the value's enum name, such as Atk.
        ex.ChangeText(data.m_FighterValueChange.ToString(), data.m_IntValue.ToString());
        switch (data.m_FighterValueChange)
        {
            case E_FighterValue.Alive:
            case E_FighterValue.Life:
                // The bar is alive over life, read back from the panel's texts: 3 alive of 5 life
                // gives 0.6, tweened over 0.2 s.
                var cur = (float)GameTool.ToInt(ex.GetText(Data.Alive)) / GameTool.ToInt(ex.GetText(Data.Life));
                ex.SetDoSlider(cur, 0.2f);
                break;
            default:
                break;
        }
    }
    private bool UiAdd(CardEntity card, out UguiExtend ex)
    {
        ex = null;
        if (m_dicInfos.ContainsKey(card))
        {
            ex = m_dicInfos[card];
            return true;
        }
        // A new panel needs a fighter to anchor to; without one nothing is created.
        var fighter = FightManager.Instance.GetFighter(card);
        if (fighter == null)
        {
            return false;
        }
        ex = m_infoPool.New();
        m_dicInfos[card] = ex;
        SetUiPosScale(fighter, ex);

        // A hidden card gets question marks and a full bar instead of its data.
        if (card.IsHideview)
        {
            CardInfoHide(ex);
            return true;
        }

        CardInfoDefault(ex, card);

        return true;
    }
    private void CardInfoHide(UguiExtend ex)
    {
        ex.ChangeText(E_FighterValue.Level.ToString(), "?");
        ex.ChangeText(E_FighterValue.Atk.ToString(), "?");
        ex.ChangeText(E_FighterValue.Alive.ToString(), "?"); ;
        ex.ChangeText(E_FighterValue.Life.ToString(), "?");
        ex.Slider.value = 1;
    }
    private void CardInfoDefault(UguiExtend ex, CardEntity card)
    {
        ex.ChangeText(E_FighterValue.Level.ToString(), card.m_Data.Level.ToString());
        ex.ChangeText(E_FighterValue.Atk.ToString(), card.m_Data.Atk.ToString());
        ex.ChangeText(E_FighterValue.Alive.ToString(), card.m_Data.Alive.ToString()); ;
        ex.ChangeText(E_FighterValue.Life.ToString(), card.m_Data.Life.ToString());
        // Bar fill is alive over life, so 2 of 8 gives 0.25.
        ex.Slider.value = (float)card.m_Data.Alive / card.m_Data.Life;

        // The title child stays hidden unless the card has a power title.
        if (!string.IsNullOrEmpty(card.m_Data.PowerTitel))
        {
            var titel= ex.GetChild(Data.PowerTitelText);
            titel.gameObject.SetActive(true);
            titel.ChangeText(card.m_Data.PowerTitel);
        }
    }
    private void ExecuteFighterInfoRemore(CardEntity card)
    {
        if (m_dicInfos.ContainsKey(card))
        {
            var ex = m_dicInfos[card];
            // Hides the title before storing, so a reused panel starts without one.
            ex.GetChild(Data.PowerTitelText).gameObject.SetActive(false);
            m_infoPool.Store(ex);
            m_dicInfos.Remove(card);
        }
    }
    private UguiExtend OrderInstantiate()
    {
        // New panels are children of this object and start with the title hidden.
        var temp = Instantiate(m_infoGo, transform).AddComponent<UguiExtend>();
        temp.GetChild(Data.PowerTitelText).gameObject.SetActive(false);
        return temp;
    }
    private void SetUiPosScale(Fighter fighter, UguiExtend ex)
    {
        var card = fighter.CardEntity;
        Vector3 scale;
        Vector3 offset = fighter.transform.position;
        if (card.m_Player == E_Player.My)
        {
            offset += GameDefine.MyFighterLayoutInfo.infoOffset;
            scale = GameDefine.MyFighterLayoutInfo.infoScale;
        }
        else
        {
            offset += GameDefine.EnemyFighterLayoutInfo.infoOffset;
            scale = GameDefine.EnemyFighterLayoutInfo.infoScale;
        }
        // Setting y to 0 and rotating 90 degrees about x lays the panel flat at ground height.
        offset.y = 0;
        ex.transform.localScale = scale;
        ex.transform.position = offset;
        ex.transform.eulerAngles = new Vector3(90, 0, 0);
    }
}
