/*
 * Tests the static coin API. Balances survive an engine reset on the same data folder, and each
 * real change raises OnCoinChange with the before and after values. Calls that change nothing
 * raise nothing. The constructor subscribes after the base constructor has cleared the SDK
 * statics, so each test starts at zero coins with a single handler.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace RenviRel.Tests.SparrowSdk
{
    public class SparrowCoinTests : SparrowScene
    {
        readonly List<string> changes = new List<string>();

        public SparrowCoinTests()
        {
            SfpAPI.OnCoinChange += (before, after) => changes.Add(before + ">" + after);
        }

        [Fact]
        public void CoinsAddedAndSpentPersistAndAreAnnounced()
        {
            SfpAPI.AddCoins(50);
            SfpAPI.SpendCoins(20);

            // Resetting on the same DataPath reloads stored state, so a result of 30 shows the
            // balance was saved and not just held in memory.
            Host.Reset(DataPath);
            Assert.Equal(30, SfpAPI.GetCoins());
            Assert.Equal(new[] { "0>50", "50>30" }, changes);
        }

        [Fact]
        public void SpendingMoreThanHeldOrNothingAndAddingNothingChangeNothing()
        {
            SfpAPI.AddCoins(10);
            // Clearing drops the "0>10" entry so only the calls below are counted.
            changes.Clear();

            // 11 is one more than the 10 held; the balance stays at 10 instead of dropping to
            // zero.
            SfpAPI.SpendCoins(11);
            SfpAPI.SpendCoins(0);
            SfpAPI.AddCoins(0);

            Assert.Equal(10, SfpAPI.GetCoins());
            Assert.Empty(changes);
        }

        [Fact]
        public void IapPurchaseAnnouncesTheCompletedItem()
        {
            string completed = null;
            SfpAPI.OnIapComplete += id => completed = id;

            SfpAPI.IapPurschase("coins100");

            Assert.Equal("coins100", completed);
        }
    }
}
