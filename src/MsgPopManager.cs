/*
 * Pools message pop-ups by concrete type, keeping shown instances in a list and hidden ones in a
 * stack for reuse. NewMsg pops a stored instance, marks it shown and activates it; MsgOnStore
 * hides a shown one and pushes it back.
 */
using MyCore;
using System;
using System.Collections.Generic;

public class MsgPopManager : UnitySingleton<MsgPopManager>
{

    private Dictionary<Type, List<BaseMsgPop>> m_DicMsgOnPop = new Dictionary<Type, List<BaseMsgPop>>();
    private Dictionary<Type, Stack<BaseMsgPop>> m_DicMsgOnStore = new Dictionary<Type, Stack<BaseMsgPop>>();

    private void Awake()
    {

	}


    /// <summary>
    /// 关闭所有文本气泡
    /// </summary>
    public void ClearMsgText()
    {
        try
        {
            // Iterates a copy because MsgOnStore removes each message from the shown list during
            // the loop; if no text pop-up was ever shown, the lookup throws and the empty catch
            // ends the call.
            foreach (var msg in new List<BaseMsgPop>(m_DicMsgOnPop[typeof(MsgPopOnlyText)]))
            {
                msg.Close();
                MsgOnStore(msg);
            }
        }
        catch { }
    }

    /// <summary>
    /// 回收信息框
    /// </summary>
    /// <param name="obj"></param>
    public void MsgOnStore<T>(T obj) where T : BaseMsgPop
    {
        var type = obj.GetType();
        if (!m_DicMsgOnStore.ContainsKey(type))
        {
            m_DicMsgOnStore.Add(type, new Stack<BaseMsgPop>());
        }
        //检查当前未显示
        if(!m_DicMsgOnPop[type].Contains(obj))
        { return; }
        m_DicMsgOnStore[type].Push(obj);
        m_DicMsgOnPop[type].Remove(obj);
        obj.SetActive(false);
    }


    /// <summary>
    /// 设置为正在使用
    /// </summary>
    /// <param name="obj"></param>
    public void MsgOnPop<T>(T obj) where T : BaseMsgPop
    {
        var type = obj.GetType();
        if (!m_DicMsgOnPop.ContainsKey(type))
        {
            m_DicMsgOnPop.Add(type, new List<BaseMsgPop>());
        }
        m_DicMsgOnPop[type].Add(obj);
    }

    /// <summary>
    /// 获取消息框
    /// </summary>
    /// <returns></returns>
    public T NewMsg<T>() where T : BaseMsgPop
    {
        try
        {
            var msg = m_DicMsgOnStore[typeof(T)].Pop();
            MsgOnPop(msg);
            msg.SetActive(true);
            return (T)msg;
        }
        catch { }
        return null;
    }
}
