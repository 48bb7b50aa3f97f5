/*
 * Plain data for one level: named fields plus a map from int to int, with no logic.
 */
using System.Collections.Generic;

namespace MyCore
{
    public class LevelData
    {
        public string name;
        public string icon;
        public string tips;
        public int    loseNum;
        public int    prize;
        public string ai;
        public Dictionary<int, int> group;

        public int groupSum;
    }
}
