/*
 * Shows one card's data on a UI card by writing each value into a named child through set-only
 * properties. Only Id is also stored. Set with an entity simply forwards that entity's data.
 */
using UnityEngine;
using UnityEngine.UI;

using MyCore;
using MyCardCore;

public class UguiCard : UguiExtend
{
    CardEntity m_Card;
    public void Set(CardEntity card)
    {
        Set(card.m_Data);
    }
    public void Set(CardData card)
    {
        Id            = card.Id;
        Name          = card.Name;
        Level         = card.Level;
        Atk           = card.Atk;
        Life          = card.Life;
        Alive         = card.Alive;
        PowerText     = card.PowerDetails;
        IconPath      = card.IconPath;
        ChangeText("PowerTitle", card.PowerTitel);

        // The float cast avoids integer division: Alive 3 and Life 4 give 0.75 rather than 0.
        Slider.value = (float) card.Alive / card.Life;

        Select = false;
    }


    int Id
    {
        get;
        set;
    }
    string Name
    {
        set { ChangeText("Name", value); }
    }
    int Level
    {
        set { ChangeText("Level", value.ToString()); }
    }
    int Atk
    {
        set { ChangeText("Atk", value.ToString()); }
    }
    int Life
    {
        set { ChangeText("Life", value.ToString()); }
    }
    int Alive
    {
        set { ChangeText("Alive", value.ToString()); }
    }
    string PowerText
    {
        set { ChangeText("Power", value); }
    }
    string IconPath
    {
        // Looks up the icon by name through CardIconModel and then shows it.
        set { ChangeImage("Icon", Singleton<CardIconModel>.Instance.Find(value)); }
    }
    /// <summary>
    /// Turns the Select image on or off; it indexes DicImage directly, so a card without that entry
    /// throws KeyNotFoundException.
    /// </summary>
    public bool Select
    {
        set { DicImage["Select"].enabled = value; }
    }
}
