/*
 * Lines up one player's fighters in a row centred on the layout's centre position with equal
 * spacing. Add and Move snap fighters straight to their slots, while Remore waits 0.4 s and then
 * tweens the rest over 0.5 s, keeping the message queue paused until just after the tween ends.
 * Slot positions depend only on the fighter count and are cached per count, and each change
 * announces FighterPosChange so the info panels can follow.
 */
using MyCardCore;
using MyCore;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FighterLayout : MonoBehaviour
{
    private FighterLayoutInfo m_Info;
    private List<Fighter> m_Items;
    /// <summary>
    /// Slot positions cached by fighter count; filled lazily by ItemPos and never cleared.
    /// </summary>
    private Dictionary<int, List<Vector3>> m_DicPos;
    private List<Vector3> ItemPos {
        get {
            int n = m_Items.Count;
            if (!m_DicPos.ContainsKey(n))
            {
                m_DicPos[n] = new List<Vector3>();
                for (int i = 0; i < n; i++)
                {
                    // Centres the row on x 0: for n = 3 and spacing 2, i = 0, 1, 2 give x = -2, 0,
                    // 2, while y and z come from centrePos.
                    float resultX = (i - (n - 1) / 2f) * m_Info.fighterSpace;
                    var point = m_Info.centrePos;
                    point.x = resultX;
                    m_DicPos[n].Add(point);
                }
            }
            return m_DicPos[n];
        }
    }
    void Awake()
    {
        m_DicPos = new Dictionary<int, List<Vector3>>();
        m_Items = new List<Fighter>();
        EventDispatcher.AddListener(E_Message.FightReset, FightReset);
    }
    private void FightReset() { m_Items.Clear(); }
    public void Init(FighterLayoutInfo info)
    {
        // Must run before the first Add, since ItemPos reads m_Info.
        transform.localScale = info.scale;
        m_Info = info;
    }
    public void Add(Fighter fighter)
    {
        m_Items.Add(fighter);
        ChangePos();
    }
    public void Remore(Fighter fighter)
    {
        m_Items.Remove(fighter);
        ChangePosOnRemore();
    }

    /// <summary>
    /// Takes the row's new order, left to right, and snaps every fighter to its slot.
    /// </summary>
    public void Move(List<Fighter> fighters)
    {
        m_Items.Clear();
        m_Items.AddRange(fighters);
        ChangePos();
    }

    private void ChangePos()
    {
        for (int i = 0; i < m_Items.Count; i++)
        {
            m_Items[i].transform.position = ItemPos[i];
        }
        EventDispatcher.TriggerEvent(E_Message.FighterPosChange);
    }
    private void ChangePosOnRemore()
    {
        EventDispatcher.TriggerEvent(E_Message.GameMessagePause);
        UnityAction action = delegate ()
                {
                    for (int i = 0; i < m_Items.Count; i++)
                    {
                        m_Items[i].SetDoMove(ItemPos[i], 0.5f);
                    }
                    // 0.51 s is just past the 0.5 s move tween, so panels are re-placed and the
                    // queue resumes after the fighters arrive.
                    TimeManager.Instance.RunningOnTime(0.51f, delegate () { EventDispatcher.TriggerEvent(E_Message.FighterPosChange); });
                    TimeManager.Instance.StartTimer(0.51f, delegate ()
                    {
                        EventDispatcher.TriggerEvent(E_Message.GameMessageNext);
                    });
                };

        // The action reads m_Items when it fires 0.4 s later, so changes made in between are
        // included.
        TimeManager.Instance.StartTimer(0.4f, action);
    }
}
