using System.Collections.Generic;
using MyCardCore;
using Xunit;

/// <summary>The rules engine as FightManager joins it: PlayerInitData for two players, GameStart.</summary>
public class RulesTests
{
    static List<CardData> Deck(int count, int level = 1)
    {
        var list = new List<CardData>();
        for (int i = 0; i < count; i++) list.Add(new CardData(i + 1, "斗士" + i, level, 2, 3, "icon"));
        return list;
    }

    static GameSystem Start(List<CardData> my, List<CardData> enemy, int loseNum = 10)
    {
        var init = new Dictionary<E_Player, PlayerInitData>();
        init[E_Player.My] = new PlayerInitData();
        init[E_Player.Enemy] = new PlayerInitData();
        init[E_Player.My].Init(my, new Dictionary<E_Power, string>(), loseNum);
        init[E_Player.Enemy].Init(enemy, new Dictionary<E_Power, string>(), loseNum);
        var system = new GameSystem();
        system.GameStart(init);
        return system;
    }

    [Fact]
    public void GameStartDealsEachOpeningHand()
    {
        var system = Start(Deck(10), Deck(3));
        var my = system.m_DicPlayerEntity[E_Player.My].m_DicCard;
        var enemy = system.m_DicPlayerEntity[E_Player.Enemy].m_DicCard;
        Assert.Equal(4, my[E_CardPos.Hand].Count);
        Assert.Equal(6, my[E_CardPos.Group].Count);
        // A deck smaller than the opening hand is dealt whole.
        Assert.Equal(3, enemy[E_CardPos.Hand].Count);
        Assert.Empty(enemy[E_CardPos.Group]);
        Assert.All(my[E_CardPos.Hand], c => Assert.Equal(E_CardPos.Hand, c.m_Pos));
    }
}
