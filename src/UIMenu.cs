/*
 * Works as a pause overlay. Showing it records whether UIInfo was already visible, shows UIInfo,
 * shows the end-fight button only while FightManager reports play, sets timeScale to 0 and
 * refreshes the blur layer. Hiding it restores timeScale to 1 and hides UIInfo only if it wasn't
 * visible before. The buttons open text popups, close the Menu layer, or ask to confirm quitting
 * the application or leaving the fight.
 */
using MyCore;
using System;
using UnityEngine;

public class UIMenu : UiBase
{
    bool m_UIInfoIsShow;

    class Data
    {
        public const string Close = "Close";
        public const string ToQuit = "ToQuit";
        public const string BtnMaker = "BtnMaker";
        public const string BtnRule = "BtnRule";
        public const string BtnNoob = "BtnNoob";
        public const string BtnEnd = "BtnEnd";
        public const string Infos = "Infos";
        public struct Info
        {
            public const string Maker = "Maker";
            public const string Rule = "Rule";
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        GetChild(Data.BtnRule).MyButton.OnClick.AddListener(() => MsgPopFullWidth.Set(E_MsgPopBtnType.Ok, "规则", CoreTool.Load<TextAsset>("Txt/规则").text));
        GetChild(Data.BtnMaker).MyButton.OnClick.AddListener(() => MsgPopFullWidth.Set(E_MsgPopBtnType.Ok, "制作人员", CoreTool.Load<TextAsset>("Txt/制作人员").text));
        GetChild(Data.BtnNoob).MyButton.OnClick.AddListener(() => MsgPopFullWidth.Set(E_MsgPopBtnType.Ok, "新手教程", CoreTool.Load<TextAsset>("Txt/新手教程").text));
        GetChild(Data.Close).MyButton.OnClick.AddListener(Close);
        GetChild(Data.ToQuit).MyButton.OnClick.AddListener(Quit);
        GetChild(Data.BtnEnd).MyButton.OnClick.AddListener(ClickEnd);

        UIGaussianBlurLayer.Add(RawImage);
    }

    protected override void OnShow()
    {
        base.OnShow();

        // This must be read before the ShowUi call below, so it captures UIInfo's state from
        // before the menu opened. OnHide uses it to decide whether to hide UIInfo.
        m_UIInfoIsShow = UnitySingleton<UiManager>.Instance.IsShow(E_UiId.UIInfo);

        UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIInfo);

        GetChild(Data.BtnEnd).gameObject.SetActive(UnitySingleton<FightManager>.Instance.m_IsPlay);

        // A timeScale of 0 stops scaled-time updates while the menu is open. OnHide sets it back
        // to 1.
        Time.timeScale = 0f;

        UIGaussianBlurLayer.Refresh();
    }


    protected override void OnHide()
    {
        base.OnHide();

        if (!m_UIInfoIsShow)
        {
            UnitySingleton<UiManager>.Instance.HideUi(E_UiId.UIInfo);
        }

        Time.timeScale = 1f;
    }

    void Close()
    {
        UnitySingleton<UiManager>.Instance.HideLayerUi(E_UiLayer.Menu);
    }

    void Quit()
    {
        MsgPopFixedWidth.Set(E_MsgPopBtnType.Double, "即将关闭", delegate { Application.Quit(); });
    }

    void ClickEnd()
    {
        // The confirm callback closes the menu layer first and then ends the fight.
        MsgPopFixedWidth.Set(E_MsgPopBtnType.Double, "溜了溜了？", delegate { Close(); UnitySingleton<FightManager>.Instance.End(); });
    }

    protected override void OnUpdata()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !UnitySingleton<UiManager>.Instance.IsShowUiOnUpdate(E_UiId.UIMenu))
        {
            Close();
        }
    }
}
