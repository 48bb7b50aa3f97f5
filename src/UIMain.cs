/*
 * Runs the main menu. Its buttons switch screens through ChangeUi, which hides UIInfo first.
 * Showing the menu plays its music, shows UIInfo, and pops the version log once for each new
 * Application.version. The daily award has two routes: DayAwardOnNoNet uses the local clock, while
 * DayAward starts a coroutine that fills the shared m_NetMsg. OnUpdata polls m_NetMsg every frame
 * and clears each field once handled, so a date leads to one GetAward and a text to one timeout
 * popup. m_MsgPop holds the waiting popup so either outcome can close it.
 */
using MyCore;
using System;
using System.Threading;
using UnityEngine;

public class UIMain : UiBase
{
    class Data
    {
        public const string Set = "BtnSet";
        public const string Field = "BtnField";
        public const string BtnShop = "BtnShop";
        public const string BtnSetGroup = "BtnSetGroup";
        public const string BtnSupport = "BtnSupport";
        public const string BtnDayAward = "BtnDayAward";
        public const string BtnDayAwardTest = "BtnDayAwardTest";
    }

    private MsgPopFixedWidth m_MsgPop;

    protected override void OnAwake()
    {
        base.OnAwake();
        GameTool.AddComponent<UguiExtend>(transform, Data.Set).MyButton.OnClick.AddListener(() => UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIMenu));
        GameTool.AddComponent<UguiExtend>(transform, Data.Field).MyButton.OnClick.AddListener(() => ChangeUi(E_UiId.UILevelSelect));
        GetChild(Data.BtnSetGroup).MyButton.OnClick.AddListener(() => ChangeUi(E_UiId.UICardGroup));
        GetChild(Data.BtnShop).MyButton.OnClick.AddListener(() => ChangeUi(E_UiId.UIShop));
        GetChild(Data.BtnSupport).MyButton.OnClick.AddListener(() => ChangeUi(E_UiId.UiSupport));
        GetChild(Data.BtnDayAward).MyButton.OnClick.AddListener(DayAwardOnNoNet);
        GetChild(Data.BtnDayAwardTest).MyButton.OnClick.AddListener(DayAward);
        GetChild("Logo").MyButton.OnLongDown.AddListener(() =>
        {
            UnitySingleton<AudioManager>.Instance.Play(E_Audio.End);
            MsgPopOnlyText.Set("老板放碟", Vector2.down * 150, 3, 0.3f, E_MsgShowMode.Null);
        });
        // The Logo handler above fires after a one-second long press.
        GetChild("Logo").MyButton.TriggerLongDownSeconds = 1;
    }
    void ChangeUi(E_UiId id)
    {
        UnitySingleton<UiManager>.Instance.HideUi(E_UiId.UIInfo);
        UnitySingleton<UiManager>.Instance.ShowUi(id);
    }

    protected override void OnShow()
    {
        base.OnShow();
        UnitySingleton<AudioManager>.Instance.Play(E_Audio.Main);

        UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIInfo);
        // Comparing the stored version with the running one shows the log on first run and after
        // each version change. The new value is stored first, so the log appears only once per
        // version.
        if (Singleton<PlayerModel>.Instance.LastVersion != Application.version)
        {
            Singleton<PlayerModel>.Instance.LastVersion = Application.version;
            MsgPopFullWidth.Set(E_MsgPopBtnType.Ok,"版本日志",CoreTool.Load<TextAsset>("Txt/版本日志").text);
        }
    }
    protected override void OnUpdata()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIMenu);
        }

        // default(DateTime) means no time has arrived. Resetting it after use stops the award from
        // being granted again on the next frame.
        if (m_NetMsg.date != default(DateTime))
        {
            // The yy-MM-dd string is the day key saved in LastDayAwark, so claims are limited to
            // one per calendar day.
            GetAward(m_NetMsg.date.ToString("yy-MM-dd"));
            m_NetMsg.date = default;
        }

        // A non-null text is treated as a failed request and is appended to the timeout message.
        if (m_NetMsg.text != null)
        {
            MsgPopEnum("网络连接超时。\n" + m_NetMsg.text);
            m_NetMsg.text = null;
        }
    }

    GameTool.NetMsg m_NetMsg = new GameTool.NetMsg();
    /// <summary>
    /// The possible award amounts. Each claim picks one uniformly.
    /// </summary>
    int[] m_ArrDayAward = new int[]
    {
        28,39,58,66,68,77,78,88,98,99,188,388
    };

    void DayAward()
    {
         m_MsgPop=MsgPopFixedWidth.Set( E_MsgPopBtnType.Cancel, "联网获取时间中。。。");
        Coroutine coroutine = StartCoroutine(GameTool.UnityGetNetTime(m_NetMsg));
        // When the waiting popup's close action runs, it stops the time coroutine and drops the
        // popup reference, so a late result won't try to close it again.
        m_MsgPop.m_CloseAniAct += () =>
        {
            StopCoroutine(coroutine);
            m_MsgPop = null;
        };
    }

    void DayAwardOnNoNet()
    {
        GetAward(DateTime.Now.ToString("yy-MM-dd"));
    }

    void DayAwardOnThread()
    {
        m_MsgPop = MsgPopFixedWidth.Set( E_MsgPopBtnType.Cancel, "联网获取时间中。。。");
        Thread thread = new Thread(() => GameTool.GetNetTime(m_NetMsg));
        m_MsgPop.m_CloseAniAct += () =>
        {
            thread.Abort();
            m_MsgPop = null;
        };
        thread.Start();
    }

    void MsgPopEnum(string s)
    {
        // Closes the waiting popup, if one is open, before the result popup replaces it.
        if (m_MsgPop != null)
        {
            m_MsgPop.Close();
        }
        MsgPopFixedWidth.Set(E_MsgPopBtnType.Ok, s);
    }

    void GetAward(string date)
    {
        if (m_MsgPop != null)
        {
            m_MsgPop.Close();
        }
        string s = null;

        string lastAward = Singleton<PlayerModel>.Instance.LastDayAwark;
        // A claim pays out when no key is stored or the stored key differs from today's. A second
        // claim with the same key gets only the refusal text.
        if (string.IsNullOrEmpty(lastAward) || lastAward != date)
        {
            // Random.Range with int bounds excludes the maximum, so the index runs from 0 to 11
            // over the twelve amounts.
            int award = m_ArrDayAward[UnityEngine.Random.Range(0, m_ArrDayAward.Length)];
            s = $"恭喜你获得{date}每日福利 {award} 个球球币。";
            Singleton<PlayerModel>.Instance.Money += award;
            Singleton<PlayerModel>.Instance.LastDayAwark = date;
        }
        else
        {
            s = "每日只能领取一次，请明天再来。";
        }

        MsgPopFixedWidth.Set(E_MsgPopBtnType.Ok, s);
    }
}
