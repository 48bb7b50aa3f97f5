/*
 * Turns the canvas's My and Enemy children into the two player fighters and registers their card
 * entities in FightManager's m_DicPlayer. Each level's data shows both, sets the enemy image from
 * the level icon and adds them to FightManager's fighter map, and FightReset hides them again.
 */
using UnityEngine;
using MyCore;
using MyCardCore;

public class WorldPlayer : UguiExtend
{
    private class Data
    {
        public const string My = "My";
        public const string Enemy = "Enemy";
    }
    private Fighter my;
    private Fighter enemy;

    protected override void OnAwake()
    {
        EventDispatcher.AddListener(E_Message.FightReset, FightReset);
        EventDispatcher.AddListener<LevelData>(E_Message.LevelData, UseLevelData);
        my = GetChild(Data.My).gameObject.AddComponent<Fighter>();
        my.CardEntity = new CardEntity(E_Player.My);
        enemy = GetChild(Data.Enemy).gameObject.AddComponent<Fighter>();
        enemy.CardEntity = new CardEntity(E_Player.Enemy);
        // Dictionary Add throws on a repeated key, so this registration can run only once per
        // side.
        UnitySingleton<FightManager>.Instance.m_DicPlayer.Add(E_Player.My, my.CardEntity);
        UnitySingleton<FightManager>.Instance.m_DicPlayer.Add(E_Player.Enemy, enemy.CardEntity);
    }
    private void UseLevelData(LevelData levelData)
    {
        GetChild(Data.My).SetActive(true);
        GetChild(Data.Enemy).SetActive(true);
        ChangeImage(Data.Enemy, CoreTool.Load<Sprite>(levelData.icon));
        // FightManager clears its map on every reset, so both are added again for each level.
        UnitySingleton<FightManager>.Instance.DicFighter.Add(my.CardEntity, my);
        UnitySingleton<FightManager>.Instance.DicFighter.Add(enemy.CardEntity, enemy);
    }
    private void FightReset()
    {
        GetChild(Data.My).SetActive(false);
        GetChild(Data.Enemy).SetActive(false);
    }
}
