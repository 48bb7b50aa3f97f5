/*
 * Loads the shop's item ids and prices from a bundled JSON resource; m_ListId keeps the ids in the
 * file's order.
 */
using MyCore;
using System.Collections.Generic;
using System.Linq;

public class ShopModel : Singleton<ShopModel>
{

    class ItemData
    {
        public int id;
        public int money;
    }

    Dictionary<int, ItemData> m_ShopData;
    public List<int> m_ListId;


	public int GetMoney(int id)
	{
        ItemData item = null;
        m_ShopData.TryGetValue(id, out item);
		if(item!=null) { return item.money; }
		// An unknown id is priced at int.MaxValue, which no int amount of money can exceed.
		return int.MaxValue;
	}
    public void Init()
    {
		var data = CoreTool.JsonDeserializeFromResources<List<ItemData>>("Data/CardShop");
		if (data == null)
		{
            CoreTool.LogWarning("商店信息不存在");
            return;
		}
        m_ShopData = data.ToDictionary(j => j.id, j => j);
        m_ListId = new List<int> ( data.Select(j => j.id ));
    }
}
