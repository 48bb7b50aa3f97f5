/*
 * Coroutine timers hosted on the TimeManager singleton. Each method returns the Coroutine, which
 * can be passed to StopCoroutine to cancel it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
namespace MyCore
{
    /// <summary>
    /// 计时器，按游戏时间计时
    /// </summary>
    public class TimeManager : UnitySingleton<TimeManager>
    {
        /// <summary>
        /// 经过seconds后回调一次
        /// </summary>
        public Coroutine StartTimer(float seconds, UnityAction action)
        {
            return StartCoroutine(Timer(seconds, action));
        }
        /// <summary>
        /// seconds内每帧回调
        /// </summary>
        public Coroutine RunningOnTime(float seconds, UnityAction action)
        {
            return StartCoroutine(Running(seconds, action));
        }
        IEnumerator Timer(float seconds, UnityAction action)
        {
            // WaitForSeconds follows Time.timeScale, so a time scale of 0 holds the callback back
            // for as long as it stays 0.
            yield return new WaitForSeconds(seconds);
            action();
        }
        IEnumerator Running(float seconds, UnityAction action)
        {
            float time = 0;
            while (time < seconds)
            {
                // Called before the first yield, so it also runs on the starting frame; seconds of
                // 0 or less give no call. With 1 s at 60 fps it runs about 60 times.
                action();
                yield return null;
                time += Time.deltaTime;
            }
        }
    }
}
