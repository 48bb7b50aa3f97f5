/*
 * Loads test levels from a bundled JSON resource and stores in each level's groupSum the total of
 * its group's values; e.g. a group {3:2, 9:1} gives groupSum 3.
 */
using MyCore;
using System.Collections.Generic;
using System.Linq;

    public class TestLevelModel : Singleton<TestLevelModel>
    {
	List<LevelData> m_LevelDatas;
	    public List<LevelData> All => m_LevelDatas;

	public void Init()
        {
        m_LevelDatas = CoreTool.JsonDeserializeFromResources<List<LevelData>>("Data/TestLevel");
        if (m_LevelDatas == null)
        {
            CoreTool.LogWarning("测试关卡初始化失败");
            return;
		}
        foreach (var level in m_LevelDatas)
        {
            level.groupSum = level.group.Sum(x => x.Value);
        }
    }
}
