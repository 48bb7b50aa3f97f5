/*
 * Tests the rules engine inside the test process. Start builds a PlayerInitData per side from card
 * ids, makes a new GameSystem and calls GameStart. Tests then send player acts or WillChangePos
 * events through SendEvent and read both PlayerEntity card lists and tags directly. View messages
 * reach the shared s_View list through one EventDispatcher listener added in the static
 * constructor. View pumps the messager and drains that list, so each look returns what came since
 * the last one. Give places fighters without playing turns.
 */
using System.Collections.Generic;
using System.Linq;
using MyCardCore;
using MyCore;
using Xunit;

/// <summary>
/// The rules engine as FightManager joins it: PlayerInitData for two players, GameStart, then the
/// players' acts sent into the system as GameMessager hands them on.
/// </summary>
public class RulesTests
{
    /// <summary>
    /// Static, because the one listener is added once and must reach whichever test is running.
    /// xUnit runs the tests of one class one at a time, and Start empties the list, so tests do not
    /// see each other's messages.
    /// </summary>
    static readonly List<EventData> s_View = new List<EventData>();
    GameSystem m_System;

    /// <summary>
    /// Runs once for the class: card data is loaded before any FindCard, and the listener is added
    /// a single time.
    /// </summary>
    static RulesTests()
    {
        Singleton<CardDataModel>.Instance.Init();
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, d => s_View.Add(d));
    }

    /// <summary>
    /// Valid only after Start has set m_System.
    /// </summary>
    PlayerEntity My => m_System.m_DicPlayerEntity[E_Player.My];
    PlayerEntity Enemy => m_System.m_DicPlayerEntity[E_Player.Enemy];

    /// <summary>
    /// Each id is looked up on its own, so repeated ids give repeated cards in the same order. That
    /// order is the deck order GameStart deals from.
    /// </summary>
    static List<CardData> Cards(params int[] ids) => ids.Select(i => Singleton<CardDataModel>.Instance.FindCard(i)).ToList();

    /// <summary>
    /// Both sides get the same lose count, 10 unless given, and no powers.
    /// </summary>
    void Start(int[] my, int[] enemy, int loseNum = 10)
    {
        var init = new Dictionary<E_Player, PlayerInitData>();
        init[E_Player.My] = new PlayerInitData();
        init[E_Player.Enemy] = new PlayerInitData();
        init[E_Player.My].Init(Cards(my), new Dictionary<E_Power, string>(), loseNum);
        init[E_Player.Enemy].Init(Cards(enemy), new Dictionary<E_Power, string>(), loseNum);
        m_System = new GameSystem();
        m_System.GameStart(init);
        // Delivers and discards what GameStart queued, so a test's first View holds only messages
        // from its own acts.
        View();
        s_View.Clear();
    }

    /// <summary>What the view has been sent since the last look.</summary>
    List<EventData> View()
    {
        // Next is called before the copy, so messages queued by the acts since the last look have
        // reached s_View.
        m_System.m_Messager.Next();
        // The list is copied before being cleared, so the returned list keeps its content after
        // later acts.
        var list = new List<EventData>(s_View);
        s_View.Clear();
        return list;
    }

    /// <summary>
    /// Both the text and m_BoolValue must match. Passing false looks for a refusal or a failed
    /// power, as with Said(view, "日常骗氪", false).
    /// </summary>
    static bool Said(List<EventData> view, string text, bool success = true) => view.Any(d => d.m_Text == text && d.m_BoolValue == success);

    void Send(E_PlayerAct act, E_Player player, IEnumerable<CardEntity> actors = null, CardEntity target = null, string text = null)
    {
        // The acting side comes from the player argument, not from the actors, so a card can be
        // sent as another side's act.
        var data = new EventData { m_PlayerAct = act, m_Player = player, m_Text = text };
        if (actors != null) data.Actor.AddRange(actors);
        if (target != null) data.Target.Add(target);
        m_System.SendEvent(data);
    }

    /// <summary>
    /// The side is taken from the card's m_Player, so sending an enemy card makes it an enemy act.
    /// </summary>
    void Send(E_PlayerAct act, CardEntity actor, CardEntity target = null, string text = null) =>
        Send(act, actor.m_Player, new[] { actor }, target, text);

    /// <summary>
    /// A game event, not a player act, with no m_Player set. Tests use it to place cards the rules
    /// then move, as in Give or drawing deck cards into a hand.
    /// </summary>
    void Move(CardEntity card, E_CardPos pos) =>
        m_System.SendEvent(new EventData { m_GameEvent = E_GameEvent.WillChangePos, m_Pos = pos, Actor = { card } });

    /// <summary>A new card of that id for the player, moved by the rules from the deck top to pos.</summary>
    CardEntity Give(PlayerEntity player, int id, E_CardPos pos, bool active = false)
    {
        // CreateEntity ties the new card to that player. Inserting at index 0 puts it on the deck
        // top, where the Move starts from.
        var card = Singleton<CardDataModel>.Instance.FindCard(id).CreateEntity(player);
        player.m_DicCard[E_CardPos.Group].Insert(0, card);
        if (pos != E_CardPos.Group) Move(card, pos);
        // Active is added after the move, so the move itself does not clear it.
        if (active) card.TagAdd(E_FighterStatus.Active);
        return card;
    }

    /// <summary>
    /// The order matters: on a tie in hand size the first side to ready starts (see
    /// TurnOrderAndTheTurnStart).
    /// </summary>
    void ReadyBoth(E_Player first)
    {
        Send(E_PlayerAct.ReadyOk, first);
        Send(E_PlayerAct.ReadyOk, first == E_Player.My ? E_Player.Enemy : E_Player.My);
    }

    /// <summary>
    /// Six id-1 cards: four are dealt to the hand, two stay in the deck.
    /// </summary>
    static readonly int[] Six = { 1, 1, 1, 1, 1, 1 };

    [Fact]
    public void GameStartDealsEachOpeningHand()
    {
        // Ten cards deal four to the hand, leaving six in the deck.
        Start(new[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }, new[] { 16, 16, 16 });
        Assert.Equal(4, My.m_DicCard[E_CardPos.Hand].Count);
        Assert.Equal(6, My.m_DicCard[E_CardPos.Group].Count);
        // A deck smaller than the opening hand is dealt whole.
        Assert.Equal(3, Enemy.m_DicCard[E_CardPos.Hand].Count);
        Assert.Empty(Enemy.m_DicCard[E_CardPos.Group]);
        Assert.All(My.m_DicCard[E_CardPos.Hand], c => Assert.Equal(E_CardPos.Hand, c.m_Pos));
    }

    [Fact]
    public void DamageComesOffTheDeckThenTheHandAndIsCountered()
    {
        Start(Six, new[] { 1, 1, 1, 1, 1 });
        // Active is given because an attack needs it.
        var attacker = Give(My, 16, E_CardPos.Field, true);
        // 2 damage to a player of Atk 0 with one deck card: the deck card, then one hand card.
        Send(E_PlayerAct.Attack, attacker, new CardEntity(E_Player.Enemy));
        Assert.Empty(Enemy.m_DicCard[E_CardPos.Group]);
        Assert.Equal(3, Enemy.m_DicCard[E_CardPos.Hand].Count);
        Assert.Equal(2, Enemy.Level);
        Assert.False(attacker.TagHave(E_FighterStatus.Active));
        // The attacker keeps its 1 life, so no counter comes when a player is attacked.
        Assert.Equal(1, attacker.Alive);

        // Between fighters the target counters: 2 against life 2, 1 back against life 1; both fall.
        var second = Give(My, 16, E_CardPos.Field, true);
        var defender = Give(Enemy, 1, E_CardPos.Field);
        Send(E_PlayerAct.Attack, second, defender);
        Assert.Contains(second, My.m_DicCard[E_CardPos.Death]);
        Assert.Contains(defender, Enemy.m_DicCard[E_CardPos.Death]);

        // The player's Atk (one fighter on its field now: 1) is taken off the damage.
        var third = Give(My, 16, E_CardPos.Field, true);
        Give(Enemy, 1, E_CardPos.Field);
        int hand = Enemy.m_DicCard[E_CardPos.Hand].Count;
        Send(E_PlayerAct.Attack, third, new CardEntity(E_Player.Enemy));
        Assert.Equal(hand - 1, Enemy.m_DicCard[E_CardPos.Hand].Count);
        // An attack needs Active: spent, it does nothing.
        Send(E_PlayerAct.Attack, third, new CardEntity(E_Player.Enemy));
        Assert.Equal(hand - 1, Enemy.m_DicCard[E_CardPos.Hand].Count);
    }

    [Fact]
    public void LoseAndWinConditions()
    {
        // More dead cards than the lose count.
        Start(Six, Six, 3);
        Send(E_PlayerAct.Throw, E_Player.My, My.m_DicCard[E_CardPos.Hand].ToList());
        Assert.Contains(View(), d => d.m_GameEvent == E_GameEvent.DeathLose && d.m_Player == E_Player.My);

        // Field level above the lose count.
        Start(new[] { 15, 1, 1, 1, 1 }, Six, 3);
        Send(E_PlayerAct.Throw, My.m_DicCard[E_CardPos.Hand].First(c => c.m_Data.Id == 1));
        Send(E_PlayerAct.Call, My.m_DicCard[E_CardPos.Hand].First(c => c.m_Data.Id == 15));
        Assert.Contains(View(), d => d.m_GameEvent == E_GameEvent.OverLose && d.m_Player == E_Player.My);

        // Field level equal to the lose count when the turn starts, the other side below it.
        Start(new[] { 15, 1, 1, 1, 1, 1, 1, 1 }, Six, 5);
        Send(E_PlayerAct.Throw, My.m_DicCard[E_CardPos.Hand].First(c => c.m_Data.Id == 1));
        Send(E_PlayerAct.Call, My.m_DicCard[E_CardPos.Hand].First(c => c.m_Data.Id == 15));
        var view = View();
        Assert.DoesNotContain(view, d => d.m_GameEvent == E_GameEvent.FullWin);
        ReadyBoth(E_Player.Enemy);
        Assert.Contains(View(), d => d.m_GameEvent == E_GameEvent.FullWin && d.m_Player == E_Player.My);

        // No card left in deck, hand or field.
        Start(Six, new[] { 1, 1, 1, 1 });
        Send(E_PlayerAct.Throw, E_Player.Enemy, Enemy.m_DicCard[E_CardPos.Hand].ToList());
        Assert.Contains(View(), d => d.m_GameEvent == E_GameEvent.DeathLose && d.m_Player == E_Player.Enemy);
    }

    [Fact]
    public void CallNeedsLevelAboveFieldLevelAndRoomOnAFieldOfFive()
    {
        // Hand [2, 1, 1, 1], deck [1, 1, 1, 1]. Card 2 is the level-1 card, and the three 1s come.
        Start(new[] { 2, 1, 1, 1, 1, 1, 1, 1 }, Six);
        // Level 0: the level-1 card stays in hand, level-0 cards always come.
        Send(E_PlayerAct.Call, E_Player.My, My.m_DicCard[E_CardPos.Hand].ToList());
        Assert.Equal(3, My.m_DicCard[E_CardPos.Field].Count);
        Assert.Equal(2, My.m_DicCard[E_CardPos.Hand].Single().m_Data.Id);
        Assert.True(Said(View(), "需要支配力大于总强度，请舍弃一些斗牌", false));
        Assert.All(My.m_DicCard[E_CardPos.Field], c => Assert.True(c.TagHave(E_FighterStatus.Call)));

        // Three deck cards are moved into the hand, making four 1s with card 2. The field holds 3,
        // so only two of the four fit, leaving card 2 and one card 1 in the hand.
        foreach (var card in My.m_DicCard[E_CardPos.Group].Take(3).ToList()) Move(card, E_CardPos.Hand);
        Send(E_PlayerAct.Call, E_Player.My, My.m_DicCard[E_CardPos.Hand].Where(c => c.m_Data.Id == 1).ToList());
        Assert.Equal(5, My.m_DicCard[E_CardPos.Field].Count);
        Assert.Equal(2, My.m_DicCard[E_CardPos.Hand].Count);
        Assert.True(Said(View(), "场上已达到上限，无法召唤", false));
    }

    [Fact]
    public void VirtualCallUnlockAndTheFirstHitOnAVirtualFighter()
    {
        // Hand [1, 1, 1, 1], deck [15, 6]. A virtual call takes the deck top face down.
        Start(new[] { 1, 1, 1, 1, 15, 6 }, new[] { 16, 16, 16, 16, 16 });
        // No draw credit: nothing.
        Send(E_PlayerAct.CallVirtual, E_Player.My);
        Assert.Empty(My.m_DicCard[E_CardPos.Field]);

        // Two draw credits: one for each of the two virtual calls below.
        My.DrawNum = 2;
        Send(E_PlayerAct.CallVirtual, E_Player.My);
        var virtualCard = My.m_DicCard[E_CardPos.Field].Single();
        Assert.Equal(15, virtualCard.m_Data.Id);
        Assert.True(virtualCard.IsHideview);
        Assert.Equal(0, virtualCard.Level);
        Assert.Equal(0, My.FieldLevelSum);
        Assert.True(virtualCard.TagHave(E_FighterStatus.CallVirtual) && virtualCard.TagHave(E_FighterStatus.Call));
        Assert.Equal(1, My.DrawNum);

        // One virtual fighter a field.
        Send(E_PlayerAct.CallVirtual, E_Player.My, new[] { My.m_DicCard[E_CardPos.Hand][0] });
        Assert.Single(My.m_DicCard[E_CardPos.Field]);
        Assert.Equal(1, My.DrawNum);
        Assert.True(Said(View(), "你已拥有“虚空”的斗士，无法虚空召唤", false));

        // The first hit only reveals it: no life lost, no counter.
        var attacker = Give(Enemy, 16, E_CardPos.Field, true);
        // The enemy's card 16 has Atk 2 and 1 life. Its 1 life is unchanged after the hit, so
        // nothing struck back.
        Send(E_PlayerAct.Attack, attacker, virtualCard);
        Assert.False(virtualCard.IsHideview);
        Assert.False(virtualCard.TagHave(E_FighterStatus.CallVirtual));
        Assert.Equal(5, virtualCard.Level);
        Assert.Equal(5, virtualCard.Alive);
        Assert.Equal(1, attacker.Alive);
        // The revealed card now counts its level 5 in the field level.
        Assert.Equal(5, My.FieldLevelSum);

        // Unlock by the player's own act.
        Send(E_PlayerAct.CallVirtual, E_Player.My);
        var second = My.m_DicCard[E_CardPos.Field].Single(c => c.m_Data.Id == 6);
        Send(E_PlayerAct.Unlock, second);
        Assert.False(second.IsHideview);
        Assert.Equal(2, second.Level);
        Assert.Equal(7, My.FieldLevelSum);
    }

    [Fact]
    public void LeavingTheFieldAndThrowingAfterTheFirstTurnGiveDrawCredit()
    {
        // My hand [16, 1, 1, 1] against the enemy's four cards.
        Start(new[] { 16, 1, 1, 1, 1, 1, 1, 1 }, new[] { 1, 1, 1, 1, 1, 1, 1, 1, 1 });
        // Before the first turn a throw gives no credit.
        Send(E_PlayerAct.Throw, My.m_DicCard[E_CardPos.Hand][0]);
        Assert.Equal(0, My.DrawNum);
        ReadyBoth(E_Player.My);
        Send(E_PlayerAct.Throw, My.m_DicCard[E_CardPos.Hand][0]);
        Assert.Equal(1, My.DrawNum);

        // A fighter tagged Call cannot leave and stays on the field. An Active one goes to the
        // dead pile and gives the second credit.
        var called = Give(My, 1, E_CardPos.Field);
        called.TagAdd(E_FighterStatus.Call);
        Send(E_PlayerAct.QuitField, called);
        Assert.Contains(called, My.m_DicCard[E_CardPos.Field]);
        var active = Give(My, 1, E_CardPos.Field, true);
        Send(E_PlayerAct.QuitField, active);
        Assert.Contains(active, My.m_DicCard[E_CardPos.Death]);
        Assert.Equal(2, My.DrawNum);

        // A draw spends a credit.
        int hand = My.m_DicCard[E_CardPos.Hand].Count;
        Send(E_PlayerAct.DrawCard, E_Player.My);
        Assert.Equal(hand + 1, My.m_DicCard[E_CardPos.Hand].Count);
        Assert.Equal(1, My.DrawNum);
    }

    [Fact]
    public void TurnOrderAndTheTurnStart()
    {
        // The side with fewer cards in hand starts, though it readied second.
        Start(Six, Six);
        Send(E_PlayerAct.Throw, My.m_DicCard[E_CardPos.Hand][0]);
        ReadyBoth(E_Player.Enemy);
        Assert.Contains(View(), d => d.m_GameEvent == E_GameEvent.ActAgain && d.m_Player == E_Player.My);

        // On a tie the first ready starts.
        Start(Six, new[] { 1, 1, 1, 1, 1, 1, 1, 1, 1 });
        var called = Give(Enemy, 1, E_CardPos.Field);
        called.TagAdd(E_FighterStatus.Call);
        // Card 3 has level 2; with level-0 card 1 it makes the field level 2.
        Give(Enemy, 3, E_CardPos.Field);
        ReadyBoth(E_Player.My);
        Assert.Contains(View(), d => d.m_GameEvent == E_GameEvent.ActAgain && d.m_Player == E_Player.My);

        // Only the side acting can end the turn.
        Send(E_PlayerAct.EndAct, E_Player.Enemy);
        Assert.DoesNotContain(View(), d => d.m_GameEvent == E_GameEvent.ActAgain);
        // Counts taken before the enemy's turn start, to measure what it draws and pays.
        int hand = Enemy.m_DicCard[E_CardPos.Hand].Count, deck = Enemy.m_DicCard[E_CardPos.Group].Count;
        Send(E_PlayerAct.EndAct, E_Player.My);
        var view = View();
        Assert.Contains(view, d => d.m_GameEvent == E_GameEvent.ActEnd && d.m_Player == E_Player.My);
        Assert.Contains(view, d => d.m_GameEvent == E_GameEvent.ActAgain && d.m_Player == E_Player.Enemy);
        // The turn start: Call ends, fighters act, one card is drawn, and field level 2 above
        // level 0 costs two deck cards.
        Assert.False(called.TagHave(E_FighterStatus.Call));
        Assert.True(called.TagHave(E_FighterStatus.Active));
        Assert.Equal(hand + 1, Enemy.m_DicCard[E_CardPos.Hand].Count);
        // Three deck cards: one drawn, and two for the field level of 2 above level 0.
        Assert.Equal(deck - 3, Enemy.m_DicCard[E_CardPos.Group].Count);
        Assert.Equal(2, Enemy.Level);
    }

    [Fact]
    public void TakingAnEnemyHandCardAndItsProbabilityJammed()
    {
        Start(Six, Six);
        // Card 5's power. The enemy goes from hand 4 to 3, and My from 4 to 5; the taken card
        // becomes My's.
        var caster = Give(My, 5, E_CardPos.Field, true);
        Send(E_PlayerAct.UsePower, caster, null, "暗改骗氪");
        Assert.Equal(3, Enemy.m_DicCard[E_CardPos.Hand].Count);
        Assert.Equal(5, My.m_DicCard[E_CardPos.Hand].Count);
        Assert.All(My.m_DicCard[E_CardPos.Hand], c => Assert.Equal(E_Player.My, c.m_Player));
        Assert.False(caster.TagHave(E_FighterStatus.Active));
        Assert.True(Said(View(), "暗改骗氪"));

        // An enemy 感染非气 on the field makes every roll fail.
        Give(Enemy, 11, E_CardPos.Field);
        var roller = Give(My, 2, E_CardPos.Field, true);
        Send(E_PlayerAct.UsePower, roller, null, "日常骗氪");
        Assert.Equal(3, Enemy.m_DicCard[E_CardPos.Hand].Count);
        Assert.False(roller.TagHave(E_FighterStatus.Active));
        var view = View();
        Assert.True(Said(view, "感染非气"));
        Assert.True(Said(view, "日常骗氪", false));
    }

    [Fact]
    public void SendingEnemyFightersBackToTheDeck()
    {
        Start(Six, Six);
        // Card 7's 闪退 puts the target on top of the enemy deck (index 0).
        var caster = Give(My, 7, E_CardPos.Field, true);
        var target = Give(Enemy, 1, E_CardPos.Field);
        Send(E_PlayerAct.UsePower, caster, target, "闪退");
        Assert.Equal(E_CardPos.Group, target.m_Pos);
        Assert.Equal(target, Enemy.m_DicCard[E_CardPos.Group][0]);

        // A virtual fighter resists.
        caster.TagAdd(E_FighterStatus.Active);
        Enemy.DrawNum = 1;
        Send(E_PlayerAct.CallVirtual, E_Player.Enemy);
        var hidden = Enemy.m_DicCard[E_CardPos.Field].Single();
        Send(E_PlayerAct.UsePower, caster, hidden, "闪退");
        Assert.Equal(E_CardPos.Field, hidden.m_Pos);
        Assert.True(Said(View(), "闪退", false));

        // 封号 needs the enemy's field level above its level; then every non-virtual fighter goes.
        var banner = Give(My, 8, E_CardPos.Field, true);
        var low = Give(Enemy, 1, E_CardPos.Field);
        Send(E_PlayerAct.UsePower, banner, null, "封号");
        Assert.Equal(E_CardPos.Field, low.m_Pos);
        banner.TagAdd(E_FighterStatus.Active);
        var high = Give(Enemy, 3, E_CardPos.Field);
        Send(E_PlayerAct.UsePower, banner, null, "封号");
        Assert.Equal(E_CardPos.Group, low.m_Pos);
        Assert.Equal(E_CardPos.Group, high.m_Pos);
        Assert.Equal(E_CardPos.Field, hidden.m_Pos);
    }

    [Fact]
    public void ForcingAnEnemyHandCardOntoItsField()
    {
        Start(Six, Six);
        // Card 9's 预约: an enemy hand card goes onto the enemy field and stays the enemy's.
        var caster = Give(My, 9, E_CardPos.Field, true);
        Send(E_PlayerAct.UsePower, caster, null, "预约");
        Assert.Equal(3, Enemy.m_DicCard[E_CardPos.Hand].Count);
        Assert.Equal(E_Player.Enemy, Enemy.m_DicCard[E_CardPos.Field].Single().m_Player);
        Assert.False(caster.TagHave(E_FighterStatus.Active));
    }

    [Fact]
    public void GivingTheOldestDeadCardToTheEnemyDeck()
    {
        // One thrown card makes one dead card. Card 9's 蚊子腿 moves it to the enemy deck top, makes
        // it the enemy's, and leaves My at level 0.
        Start(Six, Six);
        var dead = My.m_DicCard[E_CardPos.Hand][0];
        Send(E_PlayerAct.Throw, dead);
        var caster = Give(My, 9, E_CardPos.Field, true);
        Send(E_PlayerAct.UsePower, caster, null, "蚊子腿");
        Assert.Empty(My.m_DicCard[E_CardPos.Death]);
        Assert.Equal(dead, Enemy.m_DicCard[E_CardPos.Group][0]);
        Assert.Equal(E_Player.Enemy, dead.m_Player);
        Assert.Equal(0, My.Level);
    }

    [Fact]
    public void CallingBackADeadCardInTheCastersPlace()
    {
        Start(Six, Six);
        // Card 10's 炒冷饭 needs a dead card.
        var caster = Give(My, 10, E_CardPos.Field, true);
        // Nothing dead: the act is spent for nothing.
        Send(E_PlayerAct.UsePower, caster, null, "炒冷饭");
        Assert.Equal(E_CardPos.Field, caster.m_Pos);
        Assert.False(caster.TagHave(E_FighterStatus.Active));

        var dead = My.m_DicCard[E_CardPos.Hand][0];
        Send(E_PlayerAct.Throw, dead);
        caster.TagAdd(E_FighterStatus.Active);
        // With one dead card, the caster goes to the dead pile and the dead card takes its place
        // on the field.
        Send(E_PlayerAct.UsePower, caster, null, "炒冷饭");
        Assert.Equal(E_CardPos.Field, dead.m_Pos);
        Assert.Equal(E_CardPos.Death, caster.m_Pos);
    }

    [Fact]
    public void DestroyingAFighterOfAtMostHalfTheCastersLevel()
    {
        Start(Six, Six);
        // Card 11's 劝退: card 4 is refused, card 3 falls.
        var caster = Give(My, 11, E_CardPos.Field, true);
        var tooHigh = Give(Enemy, 4, E_CardPos.Field);
        Send(E_PlayerAct.UsePower, caster, tooHigh, "劝退");
        Assert.Equal(E_CardPos.Field, tooHigh.m_Pos);
        Assert.True(Said(View(), "劝退", false));

        caster.TagAdd(E_FighterStatus.Active);
        var half = Give(Enemy, 3, E_CardPos.Field);
        Send(E_PlayerAct.UsePower, caster, half, "劝退");
        Assert.Equal(E_CardPos.Death, half.m_Pos);
    }

    [Fact]
    public void SanctionTakesActiveFromTheHighestEnemyFighterOnly()
    {
        Start(Six, Six);
        // Card 8 on My's field, not Active. Card 3 is the highest enemy fighter; adding Active to
        // it is undone at once, while card 1 keeps its Active.
        Give(My, 8, E_CardPos.Field);
        var low = Give(Enemy, 1, E_CardPos.Field);
        var high = Give(Enemy, 3, E_CardPos.Field);
        low.TagAdd(E_FighterStatus.Active);
        Assert.True(low.TagHave(E_FighterStatus.Active));
        high.TagAdd(E_FighterStatus.Active);
        Assert.False(high.TagHave(E_FighterStatus.Active));
        Assert.True(Said(View(), "制裁"));
    }

    [Fact]
    public void CopyingTheDamageOfAStrongerAttacker()
    {
        Start(Six, Six);
        // Card 15 with its Atk set to 1 by hand. The enemy card 2 hits with Atk 2, so the counter
        // is 2.
        var copier = Give(My, 15, E_CardPos.Field);
        copier.Atk = 1;
        // 2 taken from an attacker at least as strong: the counter hits for 2, not 1.
        var strong = Give(Enemy, 2, E_CardPos.Field, true);
        Send(E_PlayerAct.Attack, strong, copier);
        Assert.Equal(E_CardPos.Death, strong.m_Pos);
        Assert.True(Said(View(), "代理"));

        // A weaker attacker is countered with the card's own Atk.
        copier.Atk = 3;
        var weak = Give(Enemy, 3, E_CardPos.Field, true);
        Send(E_PlayerAct.Attack, weak, copier);
        Assert.Equal(E_CardPos.Death, weak.m_Pos);
        Assert.False(Said(View(), "代理"));
    }

    [Fact]
    public void GrindingAnEnemyFighterDownToOneLife()
    {
        Start(Six, Six);
        // Card 12's 爆肝 leaves card 4 at 1 life. A face-down fighter is refused and keeps its full
        // life from its data.
        var caster = Give(My, 12, E_CardPos.Field, true);
        var target = Give(Enemy, 4, E_CardPos.Field);
        Send(E_PlayerAct.UsePower, caster, target, "爆肝");
        Assert.Equal(1, target.Alive);

        caster.TagAdd(E_FighterStatus.Active);
        Enemy.DrawNum = 1;
        Send(E_PlayerAct.CallVirtual, E_Player.Enemy);
        var hidden = Enemy.m_DicCard[E_CardPos.Field].Single(c => c.IsHideview);
        Send(E_PlayerAct.UsePower, caster, hidden, "爆肝");
        Assert.Equal(hidden.m_Data.Alive, hidden.Alive);
        Assert.True(Said(View(), "爆肝", false));
    }

    [Fact]
    public void MiniGameAfterItsOwnCounterAttack()
    {
        // Seeds UnityEngine.Random so the mini-game roll repeats from run to run. The assertion
        // still accepts any of the four outcomes.
        UnityEngine.Random.InitState(3);
        Start(Six, Six);
        var player = Give(My, 5, E_CardPos.Field);
        var attacker = Give(Enemy, 1, E_CardPos.Field, true);
        Send(E_PlayerAct.Attack, attacker, player);
        var view = View();
        Assert.True(Said(view, "小游戏"));
        Assert.Contains(view, d => d.m_MsgPos == E_MsgPos.Public &&
            new[] { "<b>暗改补丁</b>恢复1点生命", "反击方获得1次机遇", "双方获得1次机遇、无变化", "无变化" }.Contains(d.m_Text));
    }

    [Fact]
    public void MoveTakesOnePlaceOnTheFieldAndSpendsActiveNotCall()
    {
        // Each Give ends ahead of the earlier fighter, so the field reads [second, first].
        Start(Six, Six);
        var first = Give(My, 1, E_CardPos.Field, true);
        var second = Give(My, 16, E_CardPos.Field);
        second.TagAdd(E_FighterStatus.Call);
        var field = My.m_DicCard[E_CardPos.Field];
        Assert.Equal(new[] { second, first }, field);

        // m_IntValue is the target place. first moves to index 0 and spends its Active.
        m_System.SendEvent(new EventData { m_PlayerAct = E_PlayerAct.Move, m_Player = E_Player.My, m_IntValue = 0, Actor = { first } });
        Assert.Equal(new[] { first, second }, field);
        Assert.False(first.TagHave(E_FighterStatus.Active));
        // A fighter tagged Call moves back to the front and keeps Call.
        m_System.SendEvent(new EventData { m_PlayerAct = E_PlayerAct.Move, m_Player = E_Player.My, m_IntValue = 0, Actor = { second } });
        Assert.Equal(new[] { second, first }, field);
        Assert.True(second.TagHave(E_FighterStatus.Call));
        // Off the field: ignored.
        m_System.SendEvent(new EventData { m_PlayerAct = E_PlayerAct.Move, m_Player = E_Player.My, m_IntValue = 2, Actor = { second } });
        Assert.Equal(new[] { second, first }, field);
    }
}
