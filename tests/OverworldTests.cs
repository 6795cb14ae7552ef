using System.Collections.Generic;
using PMod.Overworld;
using UnityEngine;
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

        // E from the Earth flies (backwards, as its flights play) to the cousins' planet, which
        // loads the versus screen: X shows and hides its play guide, Y opens the controller screen.
        [Fact]
        public void FlightToTheCousinsPlanet_LoadsTheVersusScreen()
        {
            World.Begin();
            World.Load("UI_MainMenu");
            World.Run("frames 60", "key E", "frames 400");
            Assert.Contains("[scene] UI_Kinoko (additive)", World.Screen);
            var guide = GameObject.Find("GO_uiKinoko").transform.Find("_go_guidePlay").gameObject;
            World.Run("key X", "frames 5");
            Assert.True(guide.activeSelf);
            World.Run("key X", "frames 5");
            Assert.False(guide.activeSelf);
        }
    }
}
