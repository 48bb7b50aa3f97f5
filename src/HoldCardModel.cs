/*
 * Tracks how many copies of each card id the player holds and saves the map after every change.
 * Init loads saved counts, falls back to bundled defaults, then drops ids that CardDataModel does
 * not define, so that model must be initialised first.
 */
using System.Collections.Generic;
using MyCore;

public class HoldCardModel : Singleton<HoldCardModel>
{
	private Dictionary<int, int/*id,num*/> m_DicCardNum;

	public void Init()
	{
		m_DicCardNum = CoreTool.JsonDeserialize<Dictionary<int, int>>(GameDefine.Model.HoldCard);
		if (m_DicCardNum == null)
		{
			//如果不存在,则拷贝工程初始化文件
			m_DicCardNum = CoreTool.JsonDeserializeFromResources<Dictionary<int, int>>("Data/HoldCard");
			if (m_DicCardNum == null)
			{
				CoreTool.LogWarning("初始持有卡牌不存在");
				m_DicCardNum = new Dictionary<int, int>();
			}
		}
		//自动清空不合法的id
		var undefineId = new List<int>();
		var model = Singleton<CardDataModel>.Instance;
		foreach (var id in m_DicCardNum.Keys)
		{
			if (model.FindCard(id) == null)
			{
				undefineId.Add(id);
			}
		}
		foreach (var id in undefineId)
		{
			m_DicCardNum.Remove(id);
		}
		Save();
	}

	public void Set(int id, int num)
	{
		if (num > 0)
		{
			m_DicCardNum[id] = num;
		}
		else
		{
			m_DicCardNum.Remove(id);
		}
		Save();
	}

	public void Add(int id, int num)
	{
		m_DicCardNum.TryGetValue(id, out int count);
		m_DicCardNum[id] = count + num;
		// Entries never stay at zero or below: e.g. holding 2 and adding -3 gives -1, so the id is
		// removed and GetNum then reports 0.
		if (m_DicCardNum[id] <= 0)
		{
			m_DicCardNum.Remove(id);
		}
		Save();
	}

	public int GetNum(int id)
	{
		m_DicCardNum.TryGetValue(id, out int count);
		return count;
	}

	private void Save()
	{
		CoreTool.Save(GameDefine.Model.HoldCard, m_DicCardNum);
	}

}
