/*
 * Round-trips item definitions served by a local GameServer through ItemsStorage. The "item" JSON
 * is fetched over HTTP and passed to UpdateData. Each entry must come back as its concrete info
 * class. SaveData then fills ItemDataList, which a second storage rebuilds with LoadData and no
 * server.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class ItemsStorageTests
{
    [Fact]
    public async System.Threading.Tasks.Task ServerItemsAreRebuiltAsTheirClassesAndSaveDataWritesThemBack()
    {
        // A random temp data path plus Reset gives the run a fresh data directory.
        EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "rules-" + Path.GetRandomFileName());
        EngineHost.Reset();
        string json;
        // Only the JSON string is kept, so the server and client are disposed before any storage
        // work.
        using (var server = new GameServer.Server())
        using (var http = new HttpClient())
        {
            server.Start();
            json = await http.GetStringAsync(server.Url + "item");
        }
        var storage = ScriptableObject.CreateInstance<ItemsStorage>();

        storage.UpdateData(json);

        var axe = Assert.IsType<WeaponItemInfo>(storage.Items.First(i => i.Name == "Stone_Axe"));
        Assert.Equal(InstrumentType.StoneAxe, axe.instrumentType);
        Assert.True(axe.maxDurability > 0);
        Assert.IsType<ResourceItemInfo>(storage.Items.First(i => i.Name == "Wood"));
        Assert.IsType<FoodItemInfo>(storage.Items.First(i => i.Name == "Coconut"));
        Assert.IsType<BagItemInfo>(storage.Items.First(i => i.Name == "Big_Bag"));
        Assert.Contains(storage.Items, i => i is ArmorItemInfo && i.InventorySlotType == InventorySlotType.Head);

        storage.SaveData();
        var copy = ScriptableObject.CreateInstance<ItemsStorage>();
        // Sharing ItemDataList tests LoadData alone, without UpdateData.
        copy.ItemDataList = storage.ItemDataList;
        copy.LoadData();

        // The sequence comparison checks the order of the classes as well as the classes
        // themselves.
        Assert.Equal(storage.Items.Select(i => i.GetType()), copy.Items.Select(i => i.GetType()));
        Assert.Equal(JsonUtility.ToJson(axe), JsonUtility.ToJson(copy.Items.First(i => i.Name == "Stone_Axe")));
    }
}
