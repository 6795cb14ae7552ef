using System.Collections.Generic;
using PMod.Overworld;
using Xunit;

namespace Game.Tests
{
    public class OverworldTests
    {
        // The overworld's category key (EarchRotator calls AdvanceActiveCategory) moves through the
        // categories of the active groups and wraps back to the first; the title shown follows.
        [Fact]
        public void CategoryKey_CyclesTheActiveGroupsCategories_AndTheTitleFollows()
        {
            World.Begin();
            World.Load("UI_MainMenu");
            var overworld = SingletonMonoBehaviour<PModOverworld>.Instance;
            var first = overworld.ActiveCategoryTag();
            var seen = new List<PMod.Category.CATEGORY_TAG> { first };
            for (int i = 0; i < 50; i++)
            {
                overworld.AdvanceActiveCategory();
                if (overworld.ActiveCategoryTag() == first) break;
                Assert.DoesNotContain(overworld.ActiveCategoryTag(), seen);
                seen.Add(overworld.ActiveCategoryTag());
            }
            Assert.Equal(first, overworld.ActiveCategoryTag());
            Assert.Contains(PMod.Category.CATEGORY_TAG.NO_BOOST, seen);

            overworld.AdvanceActiveCategory();
            World.Run("frames 1");
            Assert.Contains(PMod.PModStrings.GetLocalCategoryName(overworld.ActiveRunID()), World.Screen);
        }
    }
}
