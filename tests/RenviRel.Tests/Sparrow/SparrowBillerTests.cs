/*
 * Tests that starting a Sparrow scene picks the purchase backend from the configured Android
 * store. The editor case (store None) builds a Unibill config and writes an inventory JSON file
 * under the test's data folder. The Nokia store instead adds the OpenIAB event manager and
 * registers store-specific SKU mappings, and writes no file. A store with no biller, or a renamed
 * "integrations" child, leaves every purchase failing. Each test builds the hierarchy with the
 * base-class helpers and calls StartScene before checking, because the biller is set up during
 * those start-up frames.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using OnePF;
using UnityEngine;
using Xunit;

namespace RenviRel.Tests.SparrowSdk
{
    public class SparrowBillerTests : SparrowScene
    {
        /// <summary>
        /// The file sits under this test's own DataPath, so a file from another test never shows up
        /// here; tests check both its content and, for non-Unibill cases, that it is absent.
        /// </summary>
        string InventoryFile => Path.Combine(DataPath, "unibillInventory.json.txt");

        [Fact]
        public void TheEditorBillerIsUnibillBuiltFromTheInventoryFile()
        {
            Sparrow sparrow = BuildSparrow(Sparrow.AndroidStore.None);
            SfPurchase coins = AddPurchase(sparrow, "coins100", consumable: true);
            // Google Play and Amazon overrides are set even though the store is None; the
            // inventory must still carry them under each platform's "GooglePlay.Id" and
            // "AmazonAppstore.Id" entries.
            coins._googlePlay = new SfPurchase.SfPurchaseOverrideID { _override = true, _id = "gp.coins100" };
            coins._amazonAppStore = new SfPurchase.SfPurchaseOverrideID { _override = true, _id = "amz.coins100" };
            // consumable is left at its default of false, so this item must come out as
            // "NonConsumable".
            AddPurchase(sparrow, "noads");

            StartScene();

            Assert.NotNull(sparrow.GetComponentInChildren<SfUnibillConfig>());
            using JsonDocument inventory = JsonDocument.Parse(File.ReadAllText(InventoryFile));
            JsonElement items = inventory.RootElement.GetProperty("purchasableItems");
            JsonElement coinsItem = items.GetProperty("coins100");
            Assert.Equal("Consumable", coinsItem.GetProperty("@purchaseType").GetString());
            Assert.Equal("gp.coins100", coinsItem.GetProperty("platforms").GetProperty("GooglePlay").GetProperty("GooglePlay.Id").GetString());
            Assert.Equal("amz.coins100", coinsItem.GetProperty("platforms").GetProperty("AmazonAppstore").GetProperty("AmazonAppstore.Id").GetString());
            Assert.Equal("NonConsumable", items.GetProperty("noads").GetProperty("@purchaseType").GetString());
        }

        [Fact]
        public void TheNokiaStoreGetsTheNokiaBillerWithItsSkusMapped()
        {
            Sparrow sparrow = BuildSparrow(Sparrow.AndroidStore.NokiaStore);
            // Only this item gets a Nokia override; the exact-dictionary check below shows that
            // "noads", which has no override, gets no mapping at all.
            AddPurchase(sparrow, "coins100")._nokiaAppStore = new SfPurchase.SfPurchaseOverrideID { _override = true, _id = "nokia.coins100" };
            AddPurchase(sparrow, "noads");

            StartScene();

            Assert.NotNull(sparrow.GetComponentInChildren<OpenIABEventManager>());
            Assert.Equal(new Dictionary<(string, string), string> { [("coins100", OpenIAB_Android.STORE_NOKIA)] = "nokia.coins100" }, OpenIAB.MappedSkus);
            // No inventory file means the Unibill path did not run for the Nokia store.
            Assert.False(File.Exists(InventoryFile));
        }

        /// <summary>
        /// BuildSparrow configures no biller for GooglePlay, so keeping the name "integrations"
        /// changes nothing there. For None the Unibill config exists but is hidden once the child
        /// is renamed.
        /// </summary>
        [Theory]
        [InlineData(Sparrow.AndroidStore.GooglePlay, "integrations")]
        [InlineData(Sparrow.AndroidStore.None, "not integrations")]
        public void WithABillerOfNoneOrNoIntegrationsObjectThereIsNoBillerAndPurchasesFail(Sparrow.AndroidStore store, string integrationsName)
        {
            Sparrow sparrow = BuildSparrow(store);
            AddPurchase(sparrow, "noads");
            sparrow.transform.Find("integrations").name = integrationsName;
            var ended = new List<string>();
            sparrow.onPurchaseComplete += id => ended.Add("complete " + id);
            sparrow.onPurchaseFailed += id => ended.Add("failed " + id);
            StartScene();

            // A completion is queued so the failure cannot come from the fake biller's default
            // outcome: even with success waiting, the purchase fails because no biller was built.
            Unibiller.CompleteNextPurchase();
            sparrow.InitiatePurchase("noads", false);

            Assert.Equal(new[] { "failed noads" }, ended);
            Assert.Null(sparrow.GetComponentInChildren<SfUnibillConfig>());
            Assert.False(File.Exists(InventoryFile));
        }
    }
}
