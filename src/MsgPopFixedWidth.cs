/*
 * A message box of fixed width whose window height follows its text, with OK and cancel buttons.
 * It is recycled through MsgPopManager and shown on the highest UI layer.
 */
using MyCore;
using UnityEngine;
using UnityEngine.Events;

public class MsgPopFixedWidth : BaseMsgPop
{

    const string m_PrefabPath = "UguiPrefab/MsgPop/MsgFixedWidth";
    const E_UiLayer m_UiLayer = E_UiLayer.Highest;

    /// <summary>
    /// UI元素名
    /// </summary>
    class Data
    {
        // 按钮确认
        public const string BtnOk = "BtnOk";
        // 按钮取消
        public const string BtnCancel = "BtnCancel";
        // 文本区域
        public const string Text = "MsgText";
        // 背景区域
        public const string Window = "Window";
    }

    /// <summary>
    /// The text element drives the window's height, and the root image is registered with the blur
    /// layer so the background blurs behind the box.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

        UguiExtend msgText = GetChild(Data.Text);
        UguiExtend window = GetChild(Data.Window);
        msgText.MyRectFitterGroup.SetTarget(window, E_FitterType.Height, new Vector2(0, 360));

        UIGaussianBlurLayer.Add(RawImage);
    }


    #region 静态生成实例
    /// <summary>
    /// 提示窗口
    /// </summary>
    /// <returns>消息鉴赏窗口</returns>

    public static MsgPopFixedWidth Set(
        E_MsgPopBtnType btnType,
        string content,
        UnityAction okUnityAction = null,
        UnityAction cancelUnityAction = null)
    {
        // A stored instance is reused when the manager has one; only otherwise is the prefab
        // instantiated.
        MsgPopFixedWidth msg = UnitySingleton<MsgPopManager>.Instance.NewMsg<MsgPopFixedWidth>();
        if (msg == null)
            msg = New<MsgPopFixedWidth>(m_PrefabPath, m_UiLayer);
        msg.ResetState();

        // A button type other than these three leaves both buttons as the reused instance last had
        // them.
        switch (btnType)
        {
            case E_MsgPopBtnType.Ok:
                msg.GetChild(Data.BtnOk).gameObject.SetActive(true);
                msg.GetChild(Data.BtnCancel).gameObject.SetActive(false);
                break;
            case E_MsgPopBtnType.Double:
                msg.GetChild(Data.BtnOk).gameObject.SetActive(true);
                msg.GetChild(Data.BtnCancel).gameObject.SetActive(true);
                break;
            case E_MsgPopBtnType.Cancel:
                msg.GetChild(Data.BtnOk).gameObject.SetActive(false);
                msg.GetChild(Data.BtnCancel).gameObject.SetActive(true);
                break;
        }
        // Close is appended to each callback, so a click runs the caller's action first and then
        // closes; a null callback becomes just Close.
        okUnityAction += msg.Close;
        cancelUnityAction += msg.Close;
        // Old listeners are removed first because a reused instance still holds those from its
        // previous use.
        msg.GetChild(Data.BtnOk).MyButton.OnClick.RemoveAllListeners();
        msg.GetChild(Data.BtnCancel).MyButton.OnClick.RemoveAllListeners();
        msg.GetChild(Data.BtnOk).MyButton.OnClick.AddListener(okUnityAction);
        msg.GetChild(Data.BtnCancel).MyButton.OnClick.AddListener(cancelUnityAction);
        msg.ChangeText(Data.Text, content);
        // It is moved to last sibling so it draws above earlier pop-ups, and then the blur is
        // refreshed.
        msg.transform.SetAsLastSibling();
        UIGaussianBlurLayer.Refresh();
        return msg;
    }

    #endregion
}
