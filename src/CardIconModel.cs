/*
 * Loads every Sprite under the CardIcons resource folder into a map keyed by sprite name; Find
 * returns null for an unknown name.
 */
using System.Collections.Generic;
using UnityEngine;
using MyCore;

public class CardIconModel : Singleton<CardIconModel>
{
    private Dictionary<string, Sprite> m_DicIcon;

    public Sprite Find(string path)
    {
        m_DicIcon.TryGetValue(path, out var ret);
        return ret;
    }

    public void Init()
    {
        m_DicIcon = new Dictionary<string, Sprite>();
        foreach (var item in CoreTool.LoadAll<Sprite>("CardIcons"))
        {
            m_DicIcon[item.name] = item;
        }
    }

}
