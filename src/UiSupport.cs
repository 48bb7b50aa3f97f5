/*
 * Support screen that switches one image among three loaded sprites by button, copies a fixed
 * string to the clipboard and returns to the main UI through its back button or Escape.
 */
using MyCore;
using UnityEngine;
using UnityEngine.UI;

public class UiSupport : UiBase {
    private class Data {
        // 退出
        public const string BtnBack = "BtnBack";

        // 二维码图
        public const string ImgQR = "ImgQR";
        // 支付宝
        public const string BtnZFB = "BtnZFB";
        // 微信
        public const string BtnWX = "BtnWX";
        // 复制
        public const string BtnCopy = "BtnCopy";
        // 红包
        public const string BtnRedCode = "BtnRedCode";
    }
    private Sprite m_Zfb;
    private Sprite m_Wx;
    private Sprite m_Red;
    const string redNum = "123456789";
    protected override void OnAwake() {
        base.OnAwake ();
        m_Zfb = CoreTool.Load<Sprite> ("Other/zfb");
        m_Wx = CoreTool.Load<Sprite> ("Other/wx");
        m_Red = CoreTool.Load<Sprite> ("Other/red");

        // m_Red is the image shown first; BtnZFB, BtnWX and BtnRedCode each swap in their own
        // sprite.
        ChangeImage (Data.ImgQR, m_Red);
        GetChild (Data.BtnBack).MyButton.OnClick.AddListener (() => {
            UnitySingleton<UiManager>.Instance.ShowUi (E_UiId.UIMain);
        });
        GetChild (Data.BtnZFB).MyButton.OnClick.AddListener (() => {
            ChangeImage (Data.ImgQR, m_Zfb);
        });
        GetChild (Data.BtnWX).MyButton.OnClick.AddListener (() => {
            ChangeImage (Data.ImgQR, m_Wx);
        });
        GetChild (Data.BtnRedCode).MyButton.OnClick.AddListener (() => {
            ChangeImage (Data.ImgQR, m_Red);
        });
        GetChild (Data.BtnCopy).MyButton.OnClick.AddListener (() => {
            // The copied text is always the redNum constant.
            GameTool.CopyToClipboard(redNum);
        });
    }

    protected override void OnUpdata()
    {
        // Escape is checked on every UI update, so it leaves to the main UI the same way BtnBack
        // does.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
        UnitySingleton<UiManager>.Instance.ShowUi (E_UiId.UIMain);
            
        }
    }
}
