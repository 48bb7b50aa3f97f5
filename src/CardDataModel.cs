/*
 * Loads card definitions, power descriptions and status-tag titles from JSON resources in Init,
 * then serves lookups by id, name or tag; Init must run first because every other member reads the
 * dictionaries it fills.
 */
using System.Collections.Generic;
using MyCardCore;
using MyCore;
using System.Linq;

public class CardDataModel : Singleton<CardDataModel>
{
    private Dictionary<int, CardData> m_dicCard;
    private Dictionary<string, PowerData> m_DicPowerData;
	private Dictionary<E_FighterStatus, string> m_TagTitel;

	public void Init()
	{
        CoreTool.JsonDeserializeFromResources(out m_TagTitel,"Data/TagTitel");
        if (m_TagTitel == null) { CoreTool.LogWarning("归属名称初始化失败"); }

        var powerData = CoreTool.JsonDeserializeFromResources<List<PowerData>>("Data/PowerText");
		if (powerData == null) { CoreTool.LogWarning("能力数据初始化失败"); }
		m_DicPowerData = powerData.ToDictionary(x => x.name, x => x);

		var data = CoreTool.JsonDeserializeFromResources<List<CardData>>("Data/CardData");
		if (data == null) { CoreTool.LogWarning("卡牌数据初始化失败"); }
		// Card ids must be unique, since ToDictionary throws on a repeated key.
		m_dicCard = data.ToDictionary(c => c.Id, c => c);
	}

	public CardData FindCard(int id)
	{
		// An unknown id leaves ret at its default, so the caller gets null instead of an
		// exception.
		m_dicCard.TryGetValue(id, out var ret);
		return ret;
	}

	public List<int> AllId => m_dicCard.Keys.ToList();

	public string GetTagTitel(E_FighterStatus tag)
	{
		try
		{
			return m_TagTitel[tag];
		}
		catch
		{
			return string.Empty;
		}
	}

	public PowerData GetPowerData(string name)
	{
		try
		{
			return m_DicPowerData[name];
		}
		catch
		{
			return null;
		}
	}

	public class PowerData
	{
		public string name;
		public E_Power key;
		public E_PowerTarget target;
		public string detail;
	}
}
