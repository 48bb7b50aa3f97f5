/*
 * Holds the player's name, money, last daily reward, last version and win count, loaded in Init
 * from saved data or a bundled default. Each property setter saves the whole record immediately,
 * so one assignment means one write.
 */
using MyCore;

public class PlayerModel : Singleton<PlayerModel>
{
    class PlayerData
	{
		public string name;
		public int money;
		public string lastDayAwark;
		public string lastVersion;
		public int winCount;
	}
	PlayerData m_Playerdata;


	public void Init()
	{
		m_Playerdata = CoreTool.JsonDeserialize<PlayerData>(GameDefine.Model.PlayerData);
		if (m_Playerdata == null)
		{
			m_Playerdata = CoreTool.JsonDeserializeFromResources<PlayerData>("Data/PlayerData");
			if (m_Playerdata == null)
			{
				CoreTool.LogWarning("玩家数据初始化失败");
				// With neither source present, fields start at their defaults: money and winCount
				// 0, the strings null.
				m_Playerdata = new PlayerData();
			}
		}
	}

	public int Money
	{
		get => m_Playerdata.money;
		set { m_Playerdata.money = value; Save(); }
	}

	public string LastDayAwark
	{
		get => m_Playerdata.lastDayAwark;
		set { m_Playerdata.lastDayAwark = value; Save(); }
	}

	public string LastVersion
	{
		get => m_Playerdata.lastVersion;
		set { m_Playerdata.lastVersion = value; Save(); }
	}

	public int WinCount
	{
		get => m_Playerdata.winCount;
		set { m_Playerdata.winCount = value; Save(); }
	}
	public void Save()
	{
		CoreTool.Save(GameDefine.Model.PlayerData, m_Playerdata);
	}

}
