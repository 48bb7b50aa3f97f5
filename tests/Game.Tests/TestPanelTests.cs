/*
 * A canvas gets a TestPanel child and one engine frame runs; the panel is then clicked while
 * console output is captured.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>A TestPanel on an object logs its line when clicked.</summary>
public class TestPanelTests
{
    [Fact]
    public void ClickedTestPanelLogsItsLine()
    {
        var canvas = new GameObject("TestCanvas");
        canvas.AddComponent<Canvas>();
        var panel = new GameObject("Panel");
        panel.transform.SetParent(canvas.transform);
        panel.AddComponent<TestPanel>();
        Engine.Frame();

        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        // The finally restores the console even if the click or assertion throws.
        try { Assert.True(Engine.Click(Engine.Find("TestCanvas/Panel"))); }
        finally { Console.SetOut(console); }
        Assert.Contains("[Log] 嘤嘤嘤", log.ToString());
    }
}
