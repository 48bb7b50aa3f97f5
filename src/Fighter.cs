/*
 * A clickable fighter view on the world canvas: its button forwards click, long-press, enter, exit
 * and up gestures as messages carrying itself, and it animates entry and death. Call and Die pause
 * the game's message queue and resume it when their tween ends, so card events wait for the
 * animation. A per-instance material copy lets the hide effect change one fighter without touching
 * others that share the original material.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using MyCore;
using MyCardCore;

public class Fighter : UguiExtend
{
    private float m_AniTime = 0.5f;
    private float m_DieHeight = -2f;
    private CardEntity m_cardEntity;
    /// <summary>
    /// Needs CardEntity set first; the getter reads the entity directly.
    /// </summary>
    public bool IsPlayer { get { return m_cardEntity.m_IsPlayer; } }
    protected override void OnAwake()
    {
        MyButton.OnClick.AddListener(delegate () { EventDispatcher.TriggerEvent(E_Message.ClickFighter, this); });
        MyButton.OnLongDown.AddListener(delegate () { EventDispatcher.TriggerEvent(E_Message.LongDownFighter, this); });
        MyButton.OnExit.AddListener(delegate () { EventDispatcher.TriggerEvent(E_Message.ExitFighter, this); });
        MyButton.OnEnter.AddListener(delegate () { EventDispatcher.TriggerEvent(E_Message.EnterFighter, this); });
        MyButton.OnUp.AddListener(delegate () { EventDispatcher.TriggerEvent(E_Message.UpFighter, this); });
        m_Mat = new Material(Image.material);
        Image.material = m_Mat;
        QuickMsg.AddGameEvent(HideImg);
    }
    private void HideImg(EventData data)
    {
        // Reacts only to hide events naming this fighter's own card; m_BoolValue picks the hidden
        // (100) or shown (0) setting.
        if (data.m_GameEvent == E_GameEvent.HideFighter && data.Actor.Contains(m_cardEntity))
        {
            HideEffect(data.m_BoolValue);
        }
    }
    private void HideEffect(bool b)
    {
        if (b)
        {
            m_Mat.SetFloat("_ParticleForce", 100);
        }
        else
        {
            m_Mat.SetFloat("_ParticleForce", 0);
        }
    }
    private Tweener m_TweenHide;
    private Material m_Mat;
    public void Call()
    {
        SetActive(true);
        EventDispatcher.TriggerEvent(E_Message.GameMessagePause);
        // Grows from zero to full scale over m_AniTime, and GameMessageNext fires when that scale
        // tween completes.
        transform.localScale = Vector3.zero;
        SetDoScale(1, m_AniTime);
        TweenerScale.OnComplete(delegate () { EventDispatcher.TriggerEvent(E_Message.GameMessageNext); });
        EventDispatcher.TriggerEvent(E_Message.FighterInfoAdd, m_cardEntity);
        // Applies the card's current hide state so a hidden card enters already hidden.
        HideEffect(m_cardEntity.IsHideview);
    }
    public void Die()
    {
        EventDispatcher.TriggerEvent(E_Message.GameMessagePause);
        // Sinks to world y m_DieHeight; only after the tween does it remove the info panel, resume
        // the queue and deactivate itself.
        transform.DOMoveY(m_DieHeight, m_AniTime).OnComplete(delegate ()
        {
            EventDispatcher.TriggerEvent(E_Message.FighterInfoRemore, m_cardEntity);
            EventDispatcher.TriggerEvent(E_Message.GameMessageNext);
            SetActive(false);
        });
    }
    public CardEntity CardEntity { get { return m_cardEntity; } set { m_cardEntity = value; } }
    public E_Player Player { get { return CardEntity.m_Player; } }
}
