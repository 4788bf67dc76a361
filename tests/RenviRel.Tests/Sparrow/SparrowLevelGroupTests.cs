/*
 * Tests level-group configs placed under a Sparrow. Starting the scene fills each group's
 * previous-group link from the groups that name it as next. Level states exist only for indices
 * inside the group's level count, and a group set to zero levels is raised to one at start.
 */
using UnityEngine;
using Xunit;

namespace RenviRel.Tests.SparrowSdk
{
    public class SparrowLevelGroupTests : SparrowScene
    {
        readonly Sparrow sparrow;

        public SparrowLevelGroupTests()
        {
            sparrow = BuildSparrow(Sparrow.AndroidStore.None);
        }

        SfLevelGroupConfig Group(string name, int levels)
        {
            // Each group is a child of the Sparrow built in the constructor, so StartScene starts
            // them with it.
            SfLevelGroupConfig group = Child(sparrow.gameObject, name).AddComponent<SfLevelGroupConfig>();
            group.nrOfLevels = levels;
            return group;
        }

        [Fact]
        public void StartLinksEachGroupBackToThePreviousOne()
        {
            SfLevelGroupConfig first = Group("first", 3), second = Group("second", 3);
            first.nextGroupConfig = second;

            StartScene();

            // Only the forward link was set; the reverse link is filled in at start, and the first
            // group has none because no group points to it.
            Assert.Same(first, second.GetPrevGroup());
            Assert.Null(first.GetPrevGroup());
        }

        [Fact]
        public void ALevelStateExistsOnlyForTheGroupsLevels()
        {
            // No StartScene here, so level states can be read before the scene starts.
            SfLevelGroupConfig group = Group("first", 3);

            Assert.Equal(0, group.GetLevelUserState().Level);
            Assert.Equal(2, group.GetLevelUserState(2).Level);
            // With 3 levels the valid indices are 0 to 2; 3 and -1 give null rather than throwing,
            // and no argument means level 0.
            Assert.Null(group.GetLevelUserState(3));
            Assert.Null(group.GetLevelUserState(-1));
        }

        [Fact]
        public void AGroupHasAtLeastOneLevel()
        {
            SfLevelGroupConfig group = Group("first", 0);

            StartScene();

            // Zero was raised to the minimum of one during start.
            Assert.Equal(1, group.nrOfLevels);
        }
    }
}
