/*
 * Drives the on-screen fight by mapping each card entity on the field to a pooled Fighter view,
 * with one FighterLayout row per player, and reacting to game events that call, move or remove
 * those views. GameStart resets the field, shows the fight UI, turns both decks into shuffled card
 * lists, hands them to GameSystem and starts a coroutine that advances its message queue once per
 * frame until End clears m_IsPlay. FightReset runs on Awake, GameStart and End; it stops that
 * coroutine and clears the map. The two player fighters are added to the map by WorldPlayer
 * through DicFighter, and GetFighter reaches them through m_DicPlayer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyCore;
using MyCardCore;
using static UICardGame;

public class FightManager : UnitySingleton<FightManager>
{
    /// <summary>
    /// Maps each card entity that has a view to its Fighter. FightReset clears it, player fighters
    /// included.
    /// </summary>
    Dictionary<CardEntity, Fighter> m_DicFighter = new Dictionary<CardEntity, Fighter>();
    public Dictionary<CardEntity, Fighter> DicFighter { get => m_DicFighter; set => m_DicFighter = value; }

    /// <summary>
    /// Filled by WorldPlayer with one player card entity per side; GetFighter routes player cards
    /// through it.
    /// </summary>
    public Dictionary<E_Player, CardEntity> m_DicPlayer = new Dictionary<E_Player, CardEntity>();
    /// <summary>
    /// True while a fight runs; the message coroutine loops only while it stays set.
    /// </summary>
    public bool m_IsPlay;

    private GameObject m_FighterPrefab;
    private ObjectPool<Fighter> m_FighterPool;
    private Dictionary<E_Player, FighterLayout> m_DicFighterLayout;
    public Dictionary<E_Player, InfoValue> m_DicInfoValue;
    private GameSystem m_GameMode;
    private GameAi m_GameAi;
    Coroutine m_MsgCoroutine;
    private Dictionary<E_Player, PlayerInitData> m_DicInitData;
    /// <summary>
    /// Reward for the current level, set by GameStart and added to the player's money by Win.
    /// </summary>
    public int m_Prize = 0;
    private void Awake()
    {
        m_GameMode = new GameSystem();
        m_GameAi = new GameAi();
        m_DicInitData = new Dictionary<E_Player, PlayerInitData>();
        m_DicInitData[E_Player.Enemy] = new PlayerInitData();
        m_DicInitData[E_Player.My] = new PlayerInitData();
        // The world canvas is created here and the info, player and effect components are attached
        // to it, so each of them is set up while this manager wakes.
        var worldCanvas= Instantiate (CoreTool.Load<GameObject>("WorldCanvas"));
        GameTool.AddComponent<WorldFighterInfo>(worldCanvas.transform.Find("FighterInfo"));
        worldCanvas.AddComponent<WorldPlayer>();
        worldCanvas.AddComponent<WorldFightEffect>();
        // FighterInstance builds new fighters from m_FighterPrefab and FighterReset reactivates
        // one; both are handed to the pool.
        m_FighterPool = new ObjectPool<Fighter>(10, FighterInstance,null, FighterStore, FighterReset);
        var fighterLayout = worldCanvas.transform.Find("Fighter");
        m_DicFighterLayout = new Dictionary<E_Player, FighterLayout>();
        // Each side gets its own layout object under the canvas's Fighter node, configured from
        // that side's layout info.
        m_DicFighterLayout[E_Player.Enemy] = new GameObject().AddComponent<FighterLayout>();
        m_DicFighterLayout[E_Player.Enemy].transform.parent = fighterLayout;
        m_DicFighterLayout[E_Player.Enemy].Init(GameDefine.EnemyFighterLayoutInfo);
        m_DicFighterLayout[E_Player.My] = new GameObject().AddComponent<FighterLayout>();
        m_DicFighterLayout[E_Player.My].transform.parent = fighterLayout;
        m_DicFighterLayout[E_Player.My].Init(GameDefine.MyFighterLayoutInfo);
        // Three handlers share the GameEvent message, and each filters for the events it handles.
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, FighterCall);
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, FighterDie);
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, FighterMove);
        EventDispatcher.AddListener(E_Message.FightReset, FightReset);
        m_FighterPrefab = CoreTool.Load<GameObject>("UguiPrefab/World/Fighter");
        // Fires after the listener above is registered, so the first reset also runs here.
        EventDispatcher.TriggerEvent(E_Message.FightReset);
    }
    private void FightReset()
    {
        // Stopping the coroutine first keeps GameSystem from advancing while the field is cleared.
        if (m_MsgCoroutine != null)
        {
            StopCoroutine(m_MsgCoroutine);
            m_MsgCoroutine = null;
        }
        foreach (var item in m_DicFighter.Values)
        {
            // Player fighters are scene objects from WorldPlayer, not pool items, so they are not
            // stored; they still leave the map through Clear and return with the next level data.
            if (!item.IsPlayer)
            {
                m_FighterPool.Store(item);
                item.Die();
            }
        }
        m_DicFighter.Clear();
    }
    private void FighterReset(Fighter fighter)
    {
        fighter.gameObject.SetActive(true);
    }
    private void FighterStore(Fighter fighter)
    {

    }
    private Fighter FighterInstance()
    {
        return Instantiate(m_FighterPrefab).AddComponent<Fighter>();
    }
    private void FighterDie(EventData data)
    {
        // JudgeCardRemore with E_CardPos.Field decides whether the event concerns cards leaving
        // the field; otherwise nothing happens.
        if (!data.JudgeCardRemore(E_CardPos.Field, null)) { return; }
        foreach (var item in data.Actor)
        {
            // The indexer throws if an actor has no fighter, so every removed card must have been
            // called onto the field first.
            var fighter = m_DicFighter[item];
            m_FighterPool.Store(fighter);
            // The fighter leaves the layout before Die animates it, so the row closes the gap
            // while it sinks.
            m_DicFighterLayout[item.m_Player].Remore(fighter);
            m_DicFighter.Remove(item);
            fighter.Die();
        }
    }
    /// <summary>
    /// Target holds the field's new order, newest first; the row shows the newest last.
    /// </summary>
    private void FighterMove(EventData data)
    {
        if (data.m_GameEvent != E_GameEvent.FighterMove) { return; }
        var list = new List<Fighter>();
        foreach (var item in data.Target)
        {
            // Inserting at index 0 reverses Target: cards A, B, C reach the row as C, B, A.
            list.Insert(0, m_DicFighter[item]);
        }
        m_DicFighterLayout[data.m_Player].Move(list);
    }
    private void FighterCall(EventData data)
    {
        if (!data.JudgeCardAdd(E_CardPos.Field, null)) { return; }
        foreach (var item in data.Actor)
        {
            // The fighter is parented to its side's layout at unit scale before Add positions it,
            // and gets its card before Call, because Call reads that card's info and hide state.
            var fighter = m_FighterPool.New();
            fighter.transform.SetParent(m_DicFighterLayout[item.m_Player].transform);
            fighter.transform.localScale = Vector3.one;
            m_DicFighterLayout[item.m_Player].Add(fighter);
            m_DicFighter[item] = fighter;
            fighter.CardEntity = item;
            fighter.Call();
            fighter.Image.sprite = Singleton<CardIconModel>.Instance.Find(item.m_Data.IconPath);
        }
    }

    IEnumerator CardMessageCoroutine()
    {
        while (m_IsPlay)
        {
            m_GameMode.m_Messager.Next();
            yield return null;
        }
    }

    /// <summary>
    /// A player-flagged card resolves to its side's entity in m_DicPlayer, whose fighter is in the
    /// map only after level data has been applied; any other card gives null when it has no
    /// fighter.
    /// </summary>
    public Fighter GetFighter(CardEntity card)
    {
        if (card.m_IsPlayer)
        {
            return m_DicFighter[m_DicPlayer[card.m_Player]];
        }
        Fighter fighter = null;
        m_DicFighter.TryGetValue(card, out fighter);
        return fighter;
    }
    public void GameStart(Dictionary<int, int> myGroup, LevelData levelData)
    {
        // Resets first so fighters from an earlier fight are gone before the new state is built.
        EventDispatcher.TriggerEvent(E_Message.FightReset);
        m_IsPlay = true;
        m_Prize = levelData.prize;
        AudioManager.Instance.Play(E_Audio.Fight);
        UiManager.Instance.ShowUi(E_UiId.UiFighterStatus);
        UiManager.Instance.ShowUi(E_UiId.UICardGame);
        UiManager.Instance.ShowUi(E_UiId.UiFighterControl);
        UiManager.Instance.ShowUi(E_UiId.UiSelectTarget);
        UiManager.Instance.HideUi(E_UiId.UiSelectTarget);
        UiManager.Instance.ShowUi(E_UiId.UIWinner);
        // Broadcasting the level data lets WorldPlayer show both player fighters and put them into
        // DicFighter before card events look them up.
        EventDispatcher.TriggerEvent(E_Message.LevelData, levelData);
        Dictionary<E_Power, string> powerData = new Dictionary<E_Power, string>();
        Dictionary<E_Power, string> aiPowerData = new Dictionary<E_Power, string>();
        // Both decks are expanded and shuffled, and both sides get the level's loseNum and an
        // empty power map.
        List<CardData> myCard = GroupConvert(myGroup);
        List<CardData> enemyCard = GroupConvert(levelData.group);
        GameTool.RandomList(myCard);
        GameTool.RandomList(enemyCard);
        m_DicInitData[E_Player.My].Init(myCard, powerData, levelData.loseNum);
        m_DicInitData[E_Player.Enemy].Init(enemyCard, aiPowerData, levelData.loseNum);
        m_GameMode.GameStart(m_DicInitData);
        // Starts last, once GameSystem has its init data.
        m_MsgCoroutine = StartCoroutine(CardMessageCoroutine());
    }
    public void End()
    {
        // Clearing m_IsPlay ends the message loop; the reset then empties the field before the
        // CardGame layer is swapped for the main menu.
        m_IsPlay = false;
        EventDispatcher.TriggerEvent(E_Message.FightReset);
        MsgPopManager.Instance.ClearMsgText();
        UiManager.Instance.HideLayerUi(E_UiLayer.CardGame);
        UiManager.Instance.ShowUi(E_UiId.UIMain);
    }
    public void Win()
    {
        Singleton<PlayerModel>.Instance.Money += m_Prize;
    }
    /// <summary>
    /// Expands id-to-count pairs into a flat list: {7: 2, 9: 1} gives two copies of card 7's data
    /// and one of card 9's. Ids FindCard cannot resolve are dropped, and a count of zero or less
    /// adds nothing.
    /// </summary>
    private List<CardData> GroupConvert(Dictionary<int, int> group)
    {
        List<CardData> myCard = new List<CardData>();
        foreach (var item in group)
        {
            var cardData = Singleton<CardDataModel>.Instance.FindCard(item.Key);
            if (cardData != null)
            {
                for (int i = 0; i < item.Value; i++)
                {
                    myCard.Add(cardData);
                }
            }
        }
        return myCard;
    }
}
