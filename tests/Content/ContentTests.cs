/*
 * Boots a seeded account to its spawn and checks that the content the server sends at start has
 * filled each storage: items of every kind, recipes, technologies, quests, dialogs, rewards, the
 * base stats and localization. The spawn is awaited first, so every download has finished before a
 * storage is read.
 */
using System.Linq;
using Tests.Boot;
using Xunit;

namespace Tests.Content
{
    public class ContentTests
    {
        [Fact]
        public void BootDownloadsTheServersContentIntoTheStorages()
        {
            using var f = new GameFixture();
            f.SeedPlayer();
            var game = f.Start();
            f.RunUntilSpawned();
            var a = game.assets;

            Assert.Contains(a.itemsStorage.Items, i => i is WeaponItemInfo w && w.Name == "Stone_Axe" && w.maxDurability > 0);
            Assert.Contains(a.itemsStorage.Items, i => i is ArmorItemInfo);
            Assert.Contains(a.itemsStorage.Items, i => i is FoodItemInfo);
            Assert.Contains(a.itemsStorage.Items, i => i is BagItemInfo);
            Assert.Contains(a.recipesStorage.Recipes, r => r is StackableRecipe);
            Assert.Contains(a.recipesStorage.Recipes, r => r.recipeType == RecipeType.Technology);
            Assert.NotEmpty(a.technologiesTree.technologies);
            Assert.NotEmpty(a.dailyQuestsStorge.quests);
            Assert.IsType<SpeakQuest>(a.plotStorage.quests[0]);
            Assert.Contains(a.dialogsStorage.beginQuestDialogs, d => d.id == -1);
            Assert.NotEmpty(a.rewardsStorage.rewards);
            // The player's base maximum health comes from the server content as well, and is 100.
            Assert.Equal(100, PlayerStats.playerBase.playerMaximumHP);
            Assert.Equal("Speed up", a.localizationDictionary.GetLocalizedValueName("_map_speed_up", "not localized"));
        }
    }
}
