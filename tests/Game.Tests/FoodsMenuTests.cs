/*
 * Drives the map's foods menu, the food reveal fired from a cutscene and the photo window through
 * clicks and timed PlayerLoop runs, then checks the resulting UI state. The constructor gives
 * every test a saved level-3 user with foods 1 and 8 unlocked and brings the game to the map
 * through ToTheMap with a shared static flag. Dish looks up one entry of the open FoodsMenu window
 * by food id, and several tests use it to check colours, names and positions.
 */
using System.Collections.Generic;
using CinemaDirector;
using ClientCore;
using UnityEngine;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The restaurant's foods: the map's FoodsMenu, ShowFoods from a cutscene, and TakePhoto.
    public class FoodsMenuTests
    {
        /// <summary>
        /// Static, so it outlives each test instance (xUnit builds a new instance for every test);
        /// it is passed by ref to ToTheMap so the flag it keeps carries over between tests.
        /// </summary>
        private static bool s_begun;

        public FoodsMenuTests()
        {
            NewUser("FoodsMenuTests", 3);
            // Foods 1 and 8 are unlocked. The menu test expects these two white and food 2 grey,
            // and the photo test expects the picture of food 8.
            GameRecord.User.UnlockFoods = new List<int> { 1, 8 };
            // Saved before ToTheMap so the stored user already holds these unlocks.
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            ToTheMap(ref s_begun);
            PlayerData.instance.ShowActivity = string.Empty;
            PlayerLoop.Run(1.5f);
        }

        /// <summary>
        /// Unity's GetComponentsInChildren skips inactive children by default, and Array.Find
        /// returns null when no dish has the id, which the menu test relies on for food 12.
        /// </summary>
        private static Fooditem Dish(int id)
        {
            FoodsMenu menu = (FoodsMenu)TSingleton<UIManager>.Singleton.GetWindow("FoodsMenu");
            return System.Array.Find(menu.GetComponentsInChildren<Fooditem>(), f => f.fooid == id);
        }

        [Fact]
        public void TheMapsFoodsMenuListsTheFoodsAndGreysTheLockedOnes()
        {
            Click("MainPanel/FoodsMenu");
            PlayerLoop.Run(0.5f);

            Assert.True(Visible("FoodsMenu"));
            FoodsMenu menu = (FoodsMenu)TSingleton<UIManager>.Singleton.GetWindow("FoodsMenu");
            Fooditem[] dishes = menu.GetComponentsInChildren<Fooditem>();
            // The menu holds three dishes fewer than FoodsTable has rows; food 12 is one of the
            // foods left out.
            Assert.Equal(TSingleton<TableDB>.Singleton.FoodsTable.RowCount() - 3, dishes.Length);
            Assert.Null(Dish(12));
            // The label is the food id, a space, then the table name, e.g. "8 " followed by food
            // 8's name.
            Assert.Equal("8 " + TSingleton<TableDB>.Singleton.FoodsTable[8].m_FoodName, Dish(8).foodname.text);
            // Unlocked foods (1 and 8) keep a white image, and a locked one (2) is tinted grey.
            Assert.Equal(Color.white, Dish(8).foodimg.color);
            Assert.Equal(Color.white, Dish(1).foodimg.color);
            Assert.Equal(Color.grey, Dish(2).foodimg.color);

            // Shown again, the menu holds one dish a food.
            Click("FoodsMenu/Close");
            PlayerLoop.Run(0.5f);
            Assert.False(Visible("FoodsMenu"));
            Click("MainPanel/FoodsMenu");
            PlayerLoop.Run(0.5f);
            // Closing and reopening must not add a second set of entries: the count stays equal to
            // the first showing.
            Assert.Equal(dishes.Length, menu.GetComponentsInChildren<Fooditem>().Length);
        }

        // 17 dishes in 9 columns; the scroll runs from column 3 (0-based) at 0 to column 7 at 1.
        [Fact]
        public void TheMenuScrollsToTheColumnOfTheShownDish()
        {
            Click("MainPanel/FoodsMenu");
            PlayerLoop.Run(0.5f);
            FoodsMenu menu = (FoodsMenu)TSingleton<UIManager>.Singleton.GetWindow("FoodsMenu");

            // Apple pie (15) is the 12th dish, after the three excluded cakes: column 5.
            menu.ChangeScrollPosWithID(15);
            // Worked number: 17 dishes over 9 columns is 2 a column, so dish 12 (index 11) is in
            // column 11/2 = 5, giving (5 - 3) / (7 - 3) = 0.5.
            Assert.Equal(0.5f, menu.foodScroll.horizontalNormalizedPosition, 3);
            // Spaghetti (8) is the 8th dish: column 3.
            menu.ChangeScrollPosWithID(8);
            // Dish 8 is index 7, column 7/2 = 3, the scroll's start, so (3 - 3) / 4 = 0.
            Assert.Equal(0f, menu.foodScroll.horizontalNormalizedPosition, 3);
        }

        [Fact]
        public void AShowFoodsEventUnlocksItsFoodAndHoldsTheCutsceneUntilClosed()
        {
            // Builds a 3-second cutscene in code with two ShowFoods children, food 5 firing at 0.1
            // s and food 6 at 0.5 s.
            GameObject go = new GameObject("FoodsCutscene");
            Cutscene cutscene = go.AddComponent<Cutscene>();
            cutscene.Duration = 3f;
            foreach (var fire in new[] { ("5", 0.1f), ("6", 0.5f) })
            {
                GameObject item = new GameObject("ShowFoods" + fire.Item1);
                item.transform.SetParent(go.transform);
                ShowFoods show = item.AddComponent<ShowFoods>();
                show.id = fire.Item1;
                show.Firetime = fire.Item2;
            }

            cutscene.Play();
            // After 2 s the cutscene is well past 0.5 s, yet food 6 is neither shown nor unlocked:
            // the open window for food 5 holds it.
            PlayerLoop.Run(2f);

            Assert.True(Visible("ShowFoods"));
            WShowFoods window = (WShowFoods)TSingleton<UIManager>.Singleton.GetWindow("ShowFoods");
            Assert.Equal(TSingleton<TableDB>.Singleton.FoodsTable[5].m_FoodName, window.foodName.text);
            Assert.Contains(5, GameRecord.User.UnlockFoods);
            Assert.DoesNotContain(6, GameRecord.User.UnlockFoods);

            Click("ShowFoods/Close");
            // Once the window is closed, 0.6 s is enough for the held event to fire, which reuses
            // the same window for food 6 and unlocks it.
            PlayerLoop.Run(0.6f);
            Assert.Equal(TSingleton<TableDB>.Singleton.FoodsTable[6].m_FoodName, window.foodName.text);
            Assert.Contains(6, GameRecord.User.UnlockFoods);
            // Removed so the cutscene object does not remain in the scene for later tests.
            Object.Destroy(go);
        }

        [Fact]
        public void TakePhoneShowsThePhotoWithTheMenuAndMovesItOntoItsDish()
        {
            // TakePhone opens both TakePhoto and FoodsMenu, and the photo shows the picture of
            // food 8.
            Click("MainPanel/TakePhone");
            PlayerLoop.Run(0.5f);

            Assert.True(Visible("TakePhoto"));
            Assert.True(Visible("FoodsMenu"));
            WTakePhoto photo = (WTakePhoto)TSingleton<UIManager>.Singleton.GetWindow("TakePhoto");
            Assert.Equal(TSingleton<TableDB>.Singleton.FoodsTable[8].m_PictureName, photo.foodImg.sprite.name);

            // After 2.5 s the photo has moved onto dish 8's position, shrunk to a quarter, and
            // been hidden with alpha 0, while the menu stays open.
            PlayerLoop.Run(2.5f);

            Fooditem dish = Dish(8);
            Assert.Equal(dish.transform.position, photo.transform.position);
            Assert.Equal(0.25f, photo.transform.localScale.x, 3);
            Assert.False(photo.visible);
            Assert.Equal(0f, photo.GetComponent<CanvasGroup>().alpha);
            Assert.True(Visible("FoodsMenu"));
        }
    }
}
