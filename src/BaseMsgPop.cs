/*
 * Base for pop-up messages that are built from a prefab once and then recycled through
 * MsgPopManager. New instantiates the prefab under a UI layer and registers it with MsgOnPop.
 * Close runs the close action and hands the instance back with MsgOnStore, so subclasses call
 * ResetState before reuse.
 */
using MyCore;
using System;
using UnityEngine;
using UnityEngine.Events;

public class BaseMsgPop : UguiExtend
{
    public UnityAction m_CloseAniAct; // 关闭动画行为
    public Coroutine m_CoroutineClose;
    public float m_AniTime; // 消失时间
    public float m_Time; // 生命周期
    public Type m_Type;
    protected virtual void ResetState()
    {
        m_CloseAniAct = null;
        m_CoroutineClose = null;
    }
    protected static T New<T>(string prefabPath, E_UiLayer layer) where T : BaseMsgPop
    {
        GameObject go = CoreTool.Load<GameObject>(prefabPath);
        var parent = UnitySingleton<UiManager>.Instance.GetLayerTransform(layer);
        T msg = GameObject.Instantiate(go, parent).AddComponent<T>();
        UnitySingleton<MsgPopManager>.Instance.MsgOnPop(msg);
        return msg;
    }
    public void Close()
    {
        m_CloseAniAct?.Invoke();
        if (m_CoroutineClose != null)
        {
            UnitySingleton<TimeManager>.Instance.StopCoroutine(m_CoroutineClose);
        }
        // With a positive lifetime, storing waits m_AniTime so the close animation can finish;
        // otherwise the instance is stored at once.
        if (m_Time > 0)
        {
            UnitySingleton<TimeManager>.Instance.StartTimer(m_AniTime, () =>
             {
                 UnitySingleton<MsgPopManager>.Instance.MsgOnStore(this);
             });
        }
        else
        {
            UnitySingleton<MsgPopManager>.Instance.MsgOnStore(this);
        }
    }
}
