/*
 * Initialises each data model singleton on Awake, then on Start caps the frame rate at 30 and
 * opens the main menu.
 */
using MyCore;
using UnityEngine;

public class GameStart : MonoBehaviour
{
    private void Awake()
    {
        // These run in this order during Awake, before any Start.
        Singleton<PlayerModel>.Instance.Init();
        Singleton<CardIconModel>.Instance.Init();
        Singleton<CardDataModel>.Instance.Init();
        Singleton<HoldCardModel>.Instance.Init();
        Singleton<CardGroupModel>.Instance.Init();
        Singleton<ShopModel>.Instance.Init();
        Singleton<TestLevelModel>.Instance.Init();
    }
    private void Start()
    {
        Application.targetFrameRate = 30;
        UiManager.Instance.ShowUi(E_UiId.UIMain);
    }
}
