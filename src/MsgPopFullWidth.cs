/*
 * Shows a modal pop-up with a title, an OK button, an optional Cancel button and a scrollable body
 * whose text object is rebuilt on every call. Set first asks MsgPopManager for a reusable instance
 * and builds a new one from the prefab only when none comes back. Because of that, each later step
 * must overwrite what an earlier use left behind: button listeners, Cancel visibility, title, body
 * children and scroll position. The FullText prefab is held in a static field and loaded in
 * OnAwake, so all instances share it.
 */
using UnityEngine;

public class MsgPopFullWidth : BaseMsgPop
{
    private const string m_PrefabPath    = "UguiPrefab/MsgPop/MsgFullWidthScroll";
    private const MyCore.E_UiLayer m_UiLayer = MyCore.E_UiLayer.Highest;

    static GameObject m_FullTextPrefab;

    protected override void OnAwake()
    {
        base.OnAwake();
        GetChild("Content").MyRectFitterGroup.SetTarget(GetChild("Window"), MyCore.E_FitterType.Height, new Vector2(0, 300), new Vector2(0, -100));
        // Only the first instance to wake loads the prefab; later instances reuse the shared
        // reference.
        if (m_FullTextPrefab == null) {
            m_FullTextPrefab = MyCore.CoreTool.Load<GameObject>("UguiPrefab/MsgPop/FullText");
        }

        UIGaussianBlurLayer.Add(RawImage);
    }

    public static MsgPopFullWidth Set(E_MsgPopBtnType btnType, string title, string content,
        UnityEngine.Events.UnityAction okUnityAction = null, UnityEngine.Events.UnityAction cancelUnityAction = null)
    {
        var msg = MyCore.UnitySingleton<MsgPopManager>.Instance.NewMsg<MsgPopFullWidth>();
        if (msg == null) {
            msg = BaseMsgPop.New<MsgPopFullWidth>(m_PrefabPath, m_UiLayer);
        }

        //重置状态
        msg.ResetState();
        //设置元素
        switch (btnType) {
            case E_MsgPopBtnType.Ok:
                msg.GetChild("BtnCancel").gameObject.SetActive(false);
                break;
            case E_MsgPopBtnType.Double:
                msg.GetChild("BtnCancel").gameObject.SetActive(true);
                break;
        }

        //关闭自己
        okUnityAction += msg.Close;
        cancelUnityAction += msg.Close;

        // A reused instance still holds the previous call's listeners, so they are removed before
        // the new ones are added.
        msg.GetChild("BtnOk").MyButton.OnClick.RemoveAllListeners();
        msg.GetChild("BtnCancel").MyButton.OnClick.RemoveAllListeners();
        msg.GetChild("BtnOk").MyButton.OnClick.AddListener(okUnityAction);
        msg.GetChild("BtnCancel").MyButton.OnClick.AddListener(cancelUnityAction);
        msg.ChangeText(Data.Title, title);

        //清理所有子物体
        foreach (Transform child in msg.GetChild("Content").transform) {
            Destroy(child.gameObject);
        }
        //实例化一个

        var textObj = Instantiate(m_FullTextPrefab, msg.GetChild("Content"))
            .AddComponent<MyCore.UguiExtend>();

        textObj.ChangeText(content);

        msg.GetChild("Content").MyRectFitterGroup.SetTarget(textObj.RectTrans, MyCore.E_FitterType.Width);

        //滚动条复位
        msg.GetChild("Scroll View").ScrollRect.verticalNormalizedPosition = 1;
        // Moving it to the last sibling draws it above the other children of the same parent.
        msg.transform.SetAsLastSibling();
        msg.GetChild("Scroll View").UpdateLayout();
        UIGaussianBlurLayer.Refresh();
        return msg;
    }


    private class Data
    {
        public const string BtnOk     = "BtnOk";
        public const string BtnCancel = "BtnCancel";
        public const string Title     = "Title";
        public const string Text      = "MsgText";

        public const string ViewContent = "Content";
        public const string Window      = "Window";
        public const string ScrollView  = "Scroll View";

    }
}
