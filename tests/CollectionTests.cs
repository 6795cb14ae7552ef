using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CollectionTests
    {
        static GlobalWork gWork { get { return SingletonMonoBehaviour<GlobalWork>.Instance; } }

        // The collection's top opens the screen of the point its cursor's trigger meets (delivered
        // as the engine would); the category screen opens a category that holds a caught object,
        // whose list shows it; cancel walks back.
        [Fact]
        public void Top_OpensTheCategories_ACaughtObjectsCategoryListsIt_AndCancelWalksBack()
        {
            World.Begin();
            gWork.siGame.u8SwMonoCatch[0] = 1; // mono0001, of the first category shown (OT_CTG_001)
            World.Load("UI_Collection_Top");
            World.Run("frames 60");
            var point = GameObject.Find("MONO").GetComponent<Collider2D>();
            Object.FindObjectOfType<global::Cursor>().gameObject.SendMessage("OnTriggerEnter2D", point);
            World.Run("key Return", "frames 60");
            Assert.Contains("[scene] UI_Collection_Category", World.Screen);
            Assert.Contains("[text _text_Name] OT_CTG_001", World.Screen);

            World.Run("key Return", "frames 120");
            int mono = World.Screen.IndexOf("[scene] UI_Collection_Mono");
            Assert.True(mono >= 0);
            Assert.Contains("[text _text_name] OT_CTG_001", World.Screen.Substring(mono));

            World.Run("key Escape", "frames 60", "key Escape", "frames 60");
            Assert.Contains("[scene] UI_Collection_Category", World.Screen.Substring(mono));
            Assert.Contains("[scene] UI_Collection_Top", World.Screen.Substring(mono));
        }

        // Back from a list, the category screen puts its cursor on the category chosen before,
        // also one past the first page of eight (the twelfth), and Return opens it again.
        [Fact]
        public void CategoryScreen_RestoresACategoryPastTheFirstPage()
        {
            World.Begin();
            gWork.siGame.u8SwMonoCatch[11] = 1; // mono0012, of OT_CTG_012
            World.Load("UI_Collection_Top");
            World.Run("frames 60");
            gWork.selectedCategoryID = "OT_CTG_012";
            World.Load("UI_Collection_Category");
            World.Run("frames 60", "key Return", "frames 120");
            int mono = World.Screen.IndexOf("[scene] UI_Collection_Mono");
            Assert.True(mono >= 0);
            Assert.Contains("[text _text_name] OT_CTG_012", World.Screen.Substring(mono));
        }
    }
}
