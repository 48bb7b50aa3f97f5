/*
 * Fills the info panel's version text with Application.version and its call text with Qun, then
 * wires the call text to copy Qun to the clipboard and the version text to open the version-log
 * popup.
 */
using MyCore;
using UnityEngine;

public class UIInfo : UiBase
{
    class Data
    {
        public const string TextCall = "TextCall";
        public const string TextVersion = "TextVersion";
        public const string Qun = "123456789";
    }
    
    protected override void OnAwake()
    {
        base.OnAwake();

        TextAdd(Data.TextVersion, Application.version);
        TextAdd(Data.TextCall, Data.Qun);
        GetChild(Data.TextCall).MyButton.OnClick.AddListener(ClickCall);
        GetChild(Data.TextVersion).MyButton.OnClick.AddListener(()=>MsgPopFullWidth.Set(E_MsgPopBtnType.Ok, "版本日志", CoreTool.Load<TextAsset>("Txt/版本日志").text));
    }

    void ClickCall()
    {
        GameTool.CopyToClipboard(Data.Qun);
    }
}
