/*
 * Keeps the player's saved deck list, each deck mapping card id to copy count, and writes the
 * whole list back to storage after every change. Init reads the saved data, falls back to a
 * bundled default, then refreshes every deck against the holdings in HoldCardModel, so that model
 * must be initialised first. Edits address decks by their index in the list.
 */
using MyCore;
using System.Collections.Generic;

public class CardGroupModel : Singleton<CardGroupModel>
{
	private List<CardGroup> m_CardGroups;

	public List<CardGroup> AllGroups => m_CardGroups;

	public class CardGroup
	{
		public string name;
		public int num;
		public Dictionary<int, int/*id,num*/> group = new Dictionary<int, int>();

		public int GetCardNum(int id)
		{
			group.TryGetValue(id, out var ret);
			return ret;
		}
		/// <summary>
		/// Drops entries whose count or holding is zero and caps the rest at the held amount; e.g.
		/// {5:3, 7:2} with 1 of card 5 and 0 of card 7 held becomes {5:1}, and num becomes 1.
		/// </summary>
		public void Refresh()
		{
			//删除持有为0或卡组为0的卡牌id
			List<int> undefine = new List<int>();
			//更新数量小于卡组的卡牌
			Dictionary<int, int> refreshnum = new Dictionary<int, int>();
			// Changes are collected first and applied after the loop because a Dictionary cannot
			// be modified while it is being enumerated.
			foreach (var item in group)
			{
				var hold = Singleton<HoldCardModel>.Instance.GetNum(item.Key);
				if (item.Value == 0 || hold == 0)
				{
					undefine.Add(item.Key);
				}
				else if (hold < item.Value)
				{
					refreshnum[item.Key] = hold;
				}
			}
			foreach (var item in undefine)
			{
				group.Remove(item);
			}
			foreach (var item in refreshnum)
			{
				group[item.Key] = item.Value;
			}
			num = 0;
			foreach (var g in group.Values)
			{
				num += g;
			}
		}
	}

	public void Init()
	{
		m_CardGroups = CoreTool.JsonDeserialize<List<CardGroup>>(GameDefine.Model.CardGroup);
		if (m_CardGroups == null)
		{
			m_CardGroups = CoreTool.JsonDeserializeFromResources<List<CardGroup>>("Data/CardGroup");
			if (m_CardGroups == null)
			{
				CoreTool.LogWarning("初始卡组不存在");
				m_CardGroups = new List<CardGroup>();
			}
		}
		Refresh();
	}

	void Save()
	{
		//刷新保存到本地
		CoreTool.Save(GameDefine.Model.CardGroup, m_CardGroups);
	}

	public void Remore(int index)
	{
		m_CardGroups.RemoveAt(index);
		Save();
	}

	public void Rename(int index, string name)
	{
		if (string.IsNullOrEmpty(name)) { return; }
		m_CardGroups[index].name = name;
		Save();
	}
	public void Create(int index, string name)
	{
		CardGroup group = new CardGroup();
		if (string.IsNullOrEmpty(name))
		{
			group.name = "卡组" + index.ToString();
		}
		else
		{
			group.name = name;
		}
		m_CardGroups.Insert(index, group);
		Save();
	}

	public void Refresh()
	{
		foreach (var group in m_CardGroups)
		{
			group.Refresh();
		}
		Save();
	}

	public void CardChange(int groupIndex, int id, int num)
	{
		m_CardGroups[groupIndex].group[id] = num;
		Save();
	}

}
