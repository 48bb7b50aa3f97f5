/*
 * Holds the static definition of a card and turns a raw power string into lists of power names
 * plus display text, looking each name up in CardDataModel. CreateEntity then builds a live
 * CardEntity from this data.
 */
using MyCore;
using System.Collections.Generic;
using System;
namespace MyCardCore
{
    public class CardData
    {
        /// <summary>
        /// 卡牌ID编号
        /// </summary>
        public int Id = 0;
        public string Name;
        public int Atk;
        public int Life;
        public int Alive;
        public int Level;
        public List<string> ListAllPower = new List<string>();
        public List<string> ListUsePower = new List<string>();
        public string IconPath;
        /// <summary>
        /// 所有的描述
        /// </summary>
        public string PowerDetails;
        /// <summary>
        /// 带富文本的名字
        /// </summary>
        public string PowerTitel;
        public CardData(int id, string name,int level, int atk, int life,  string iconName, string powerRaw = null)
        {
            Id = id;
            Name = name;
            Atk = atk;
            Life = life;
            Level = level;
            IconPath = iconName;
            // A null or empty powerRaw leaves both lists empty and leaves PowerDetails and
            // PowerTitel null.
            if (!string.IsNullOrEmpty(powerRaw))
            {
                // Names are separated by '|' and empty pieces are dropped, so A||B yields A and B.
                string[] powers = powerRaw.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string item in powers)
                {
                    CardDataModel.PowerData powData = CardDataModel.Instance.GetPowerData(item);
                    // Names with no power data are skipped entirely: they enter no list and add no
                    // text.
                    if (powData != null)
                    {
                        string showName = item;
                        ListAllPower.Add(item);
                        // Powers with a target also go to ListUsePower and are shown in italics in
                        // the title.
                        if (powData.target != E_PowerTarget.Null)
                        {
                            ListUsePower.Add(item);
                            showName = "<i>" + item + "</i>";
                        }

                        // Separators are added only once PowerDetails already holds text, so the
                        // first entry gets none.
                        if (!string.IsNullOrEmpty(PowerDetails))
                        {
                            PowerDetails += "\n";
                            PowerTitel += " ";
                        }
                        PowerDetails += powData.detail;
                        PowerTitel += showName;
                    }

                }
            }
        }
        public CardEntity CreateEntity(PlayerEntity mode)
        {
            return new CardEntity(mode, this);
        }
    }
}
