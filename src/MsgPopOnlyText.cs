/*
 * Shows a short-lived text message on the MsgPopText layer and closes it after a delay. It can
 * animate in by fade, by scale or by sliding in from the right. Set takes a pooled instance from
 * MsgPopManager or builds one, resets font size and colour, places the message and then starts the
 * entry tween for the chosen mode. Each mode also adds a matching exit to m_CloseAniAct. The
 * parent overload runs the same setup and then moves the message under another transform.
 */
using UnityEngine;
using DG.Tweening;

public class MsgPopOnlyText : BaseMsgPop
{
    private const string m_PrefabPath    = "UguiPrefab/MsgPop/MsgOnlyText";
    private const MyCore.E_UiLayer m_UiLayer = MyCore.E_UiLayer.MsgPopText;

    /// <summary>
    /// Puts back the default size and white colour, which a reused instance may have lost.
    /// </summary>
    protected override void ResetState()
    {
        base.ResetState();
        TextMPU.fontSize = Data.DefaultSize;
        TextMPU.color    = Color.white;
    }

    public static MsgPopOnlyText Set(string content, Vector2 pos, float time = 3f, float aniTime = 0.3f, E_MsgShowMode showMode = E_MsgShowMode.Null)
    {
        var msg = MyCore.UnitySingleton<MsgPopManager>.Instance.NewMsg<MsgPopOnlyText>();
        if (msg == null) {
            msg = BaseMsgPop.New<MsgPopOnlyText>(m_PrefabPath, m_UiLayer);
        }

        //重置状态
        msg.ResetState();
        msg.m_AniTime = aniTime;
        msg.m_Time    = time;
        msg.ChangeText(content);
        // Reparenting to the layer undoes any move made by the parent overload on an earlier use.
        msg.transform.SetParent(MyCore.UnitySingleton<MyCore.UiManager>.Instance.GetLayerTransform(m_UiLayer));
        msg.transform.localPosition = pos;
        // Full alpha and unit scale are the resting state for the Null mode; the modes below then
        // change them to their starting values.
        msg.NormalAlpha = 1;
        msg.transform.localScale = Vector3.one;
        switch (showMode) {
            // Alpha starts at 0 and tweens to 1, and closing plays the same tween backwards to
            // fade the message out.
            case E_MsgShowMode.Shade:
                msg.NormalAlpha = 0;
                msg.SetDoAlpha(1, aniTime);
                msg.m_CloseAniAct += () =>
                { 
                    msg.TweenerAlpha.PlayBackwards();
                };
                break;
            case E_MsgShowMode.Scale:
                 msg.transform.localScale = Vector3.zero;
                msg.SetDoScale(1, aniTime);
                msg.m_CloseAniAct += () =>
                {
                    msg.TweenerScale.PlayBackwards();
                };
                break;
            case E_MsgShowMode.RightToLeft:
                // Starts half the canvas width plus half the message's own width to the right of
                // pos. With a canvas of 1920, a message of 400 and pos.x 0, it starts at x 1160
                // and slides to 0; closing slides it to -1160 and keeps its current y.
                msg.transform.localPosition += new Vector3((MyCore.UnitySingleton<MyCore.UiManager>.Instance.CanvasRect.rect.width + msg.RectTrans.rect.width) / 2, 0);
                msg.SetDoLocalMove( pos, aniTime);
                msg.m_CloseAniAct += () =>
                {
                    msg.SetDoLocalMove(new Vector3((MyCore.UnitySingleton<MyCore.UiManager>.Instance.CanvasRect.rect.width + msg.RectTrans.rect.width) / -2,msg.transform.localPosition.y), aniTime);
                };
                break;
        }
        // A time of zero or less starts no timer, so the message stays until something else closes
        // it.
        if (time > 0) {
            msg.m_CoroutineClose = MyCore.UnitySingleton<MyCore.TimeManager>.Instance.StartTimer(time, msg.Close);
        }
        return msg;
    }
    public static MsgPopOnlyText Set(string content, Transform parent, Vector2 offset, float time = 3f, float aniTime = 0.3f, E_MsgShowMode showMode = E_MsgShowMode.Null)
    {
        // Built at the offset on the text layer, then moved under the parent and placed at the
        // offset, where a slide-in also ends.
        var script = Set(content, offset, time, aniTime, showMode);

        script.transform.SetParent(parent);
        // SetParent keeps the world position by default, so the local position is set again under
        // the new parent.
        script.transform.localPosition = offset;
        return script;
    }

    private class Data
    {
        public const float DefaultSize = 50;
    }
}
