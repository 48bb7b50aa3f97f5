/*
 * Singleton with empty Awake and Send and a logging flag fixed at false.
 */
using UnityEngine;
using MyCore;

public class ConsoleManager : UnitySingleton<ConsoleManager>
{
    UguiExtend m_console;
    public const bool m_LogEnable = false;

    private void Awake()
    {
    }
    public void Send(string s)
    {
    }
}
