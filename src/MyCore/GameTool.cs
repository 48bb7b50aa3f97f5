/*
 * Static helpers used across the game: a hierarchy lookup that falls back to a depth-first search
 * by name, get-or-add of components, an in-place shuffle, construction by reflection, percentage
 * rolls, lenient int parsing and clipboard copy. It also reads the current time from the Date
 * header of an HTTP reply. That can run blocking on the calling thread, or through UnityGetNetTime
 * on a worker task that a coroutine polls each frame. Either way the outcome is reported through a
 * NetMsg.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
namespace MyCore
{
    /// <summary>
    /// 常用工具
    /// </summary>
    public static class GameTool
    {
        /// <summary>
        /// 网络时间的结果，date为日期，text为失败原因
        /// </summary>
        public class NetMsg
        {
            /// <summary>
            /// Left at default(DateTime) when the request fails.
            /// </summary>
            public DateTime date;
            /// <summary>
            /// After UnityGetNetTime this is null on success, because the result is first collected
            /// in a fresh NetMsg.
            /// </summary>
            public string text;
        }
        /// <summary>
        /// Time server address: the NET_TIME_URL setting, or a public web address.
        /// </summary>
        public static string NetTimeUrl
        {
            get { return Environment.GetEnvironmentVariable("NET_TIME_URL") ?? "http://www.baidu.com"; }
        }
        /// <summary>
        /// Seconds, passed to HttpClient.Timeout.
        /// </summary>
        const int NetTimeOut = 3;

        /// <summary>
        /// 路径下的子物体，否则第一个同名的后代物体，没有时为null
        /// </summary>
        public static Transform GetChild(Transform trans, string name)
        {
            // Find accepts a path such as "A/B" relative to trans; only when it fails does the
            // loop below match the bare name on each descendant.
            Transform child = trans.Find(name);
            if (child != null)
            {
                return child;
            }
            foreach (Transform item in trans)
            {
                // Each child's whole subtree is searched before its next sibling, so the first
                // match in depth-first order wins. The recursive call also tries the name as a
                // path relative to that child.
                child = item.gameObject.name == name ? item : GetChild(item, name);
                if (child != null)
                {
                    return child;
                }
            }
            return null;
        }
        public static T GetChild<T>(Transform trans, string name) where T : Component
        {
            Transform child = GetChild(trans, name);
            return child == null ? null : child.GetComponent<T>();
        }
        /// <summary>
        /// 获取子物体上的组件，没有则添加
        /// </summary>
        public static T AddComponent<T>(this Transform trans, string name) where T : Component
        {
            Transform child = GetChild(trans, name);
            // Returns null, and adds nothing, when no such descendant exists.
            return child == null ? null : AddComponent<T>(child);
        }
        public static T AddComponent<T>(this Transform trans) where T : Component
        {
            T t = trans.GetComponent<T>();
            if (t == null)
            {
                t = trans.gameObject.AddComponent<T>();
            }
            return t;
        }
        /// <summary>
        /// 原地打乱
        /// </summary>
        public static void RandomList<T>(List<T> list)
        {
            // Fisher–Yates: position i swaps with a uniformly chosen index in 0..i, which is why
            // the exclusive int Range uses i + 1. For three items, i=2 draws j from 0..2, then i=1
            // draws j from 0..1. Lists of 0 or 1 items are left as they are.
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T temp = list[i];
                list[i] = list[j];
                list[j] = temp;
            }
        }
        /// <summary>
        /// 按完整类名创建本程序集的实例，没有时为null
        /// </summary>
        public static object CreateInstance(string fullName)
        {
            Type type = typeof(GameTool).Assembly.GetType(fullName);
            // Only types in the assembly that holds GameTool are found, and the true argument lets
            // a non-public parameterless constructor be used.
            return type == null ? null : Activator.CreateInstance(type, true);
        }
        public static IEnumerator UpdateLayout(RectTransform rect)
        {
            // The rebuild happens one frame later rather than at once.
            yield return null;
            LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
        }
        /// <summary>
        /// percent%的概率为true
        /// </summary>
        public static bool GetRandomResult(int percent)
        {
            // Range(0, 100) yields 0..99, so percent 30 is true for 30 of the 100 values; 0 or
            // less is never true and 100 or more is always true.
            return UnityEngine.Random.Range(0, 100) < percent;
        }
        /// <summary>
        /// 非数字（如隐藏时的"?"）为0
        /// </summary>
        public static int ToInt(string s)
        {
            int value;
            return int.TryParse(s, out value) ? value : 0;
        }
        public static void CopyToClipboard(string s)
        {
            GUIUtility.systemCopyBuffer = s;
        }
        /// <summary>
        /// 向时间服务器请求，从回复的Date头得到日期，失败时text为原因
        /// </summary>
        public static void GetNetTime(NetMsg msg)
        {
            try
            {
                using (var client = new HttpClient() { Timeout = TimeSpan.FromSeconds(NetTimeOut) })
                using (var response = client.GetAsync(NetTimeUrl).Result)
                {
                    // The header is read from any reply, whatever its status code, because
                    // GetAsync does not fail on error statuses.
                    if (response.Headers.Date == null)
                    {
                        msg.text = "回复中没有时间";
                        return;
                    }
                    // Converted from the header's offset to the device's local time zone.
                    msg.date = response.Headers.Date.Value.LocalDateTime;
                }
            }
            catch (Exception e)
            {
                // HttpClient reports its timeout as a TaskCanceledException; GetBaseException
                // unwraps it from the AggregateException that .Result throws.
                msg.text = (e.GetBaseException() is TaskCanceledException) ? "请求超时" : e.GetBaseException().Message;
            }
        }
        /// <summary>
        /// 协程形式：请求在后台进行，结果在主线程写入msg，停止协程则结果不再写入
        /// </summary>
        public static IEnumerator UnityGetNetTime(NetMsg msg)
        {
            NetMsg result = new NetMsg();
            // The blocking request runs on a thread-pool thread and writes only to its own NetMsg,
            // so msg is touched only by the coroutine on the main thread.
            Task task = Task.Run(() => GetNetTime(result));
            // Waits at most one frame's time per frame.
            while (!task.Wait(TimeSpan.FromSeconds(Time.deltaTime)))
            {
                yield return null;
            }
            // Reached only after the task ends; if the coroutine is stopped earlier, the task
            // still runs to completion and its result is dropped.
            msg.text = result.text;
            msg.date = result.date;
        }
        /// <summary>
        /// 文本是否包含其中任何一个
        /// </summary>
        public static bool ContainsOneOf(this string s, params string[] values)
        {
            foreach (var item in values)
            {
                // Returns at the first match and gives false when values is empty; an empty string
                // among the values matches any s.
                if (s.Contains(item))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
