/*
 * Sets up the deck-building screen by adding an editor and a list to this object, linking editor
 * selection to list display and list changes to editor refresh; showing plays music and shows
 * both, and back or Escape return to the main screen.
 */
using MyCore;
using UnityEngine;

public class UICardGroup : UiBase
{
    GroupEditor m_GroupEditor;
    GroupList m_GroupList;
    protected override void OnAwake()
    {
        base.OnAwake();
        m_GroupEditor = base.gameObject.AddComponent<GroupEditor>();
        m_GroupList = base.gameObject.AddComponent<GroupList>();

        m_GroupEditor.OnSelect.AddListener(m_GroupList.ShowGroup);

        this.GetChild("BtnBack").MyButton.OnClick.AddListener(() =>
        {
            UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIMain);
        });

        m_GroupList.OnValueChange.AddListener(m_GroupEditor.Refresh);
    }
    protected override void OnShow()
    {
        base.OnShow();
        UnitySingleton<AudioManager>.Instance.Play(E_Audio.CardGroup);

        m_GroupList.OnShow();
        m_GroupEditor.OnShow();
    }
    protected override void OnUpdata()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIMain);
        }
    }
}
