/*
 * Drives the game with text scripts of click, wait, look, tap, set and drag commands passed to
 * Game.Play, then checks the printed scene text it returns. The tests cover the side menu's
 * screens, the settings volumes, both store shelves, achievements, the team window and the cover.
 * Each test owns one Game in a using block and calls SkipTutorials before it plays. Prefs seeds
 * saved values before a run, and Pref reads them back afterwards to check what was stored.
 * Game.Block picks the n-th printed block under a named node, which ties an assertion to one
 * particular look.
 */
using System.Linq;
using RoomUnit;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>Issue E: the side menu and its screens, settings, the store, achievements, credits, the cover.</summary>
    public class MenuTests
    {
        /// <summary>
        /// Every store test starts from this script: the start script, then the menu's second
        /// button, which the menu test shows opens GameStore(Clone), then a wait.
        /// </summary>
        const string Store = Game.Start + "click Button2\nwait\n";

        /// <summary>
        /// Returns times copies of line, each ended by a newline, for scripts that repeat a
        /// command; a count of zero gives an empty string.
        /// </summary>
        static string Repeat(string line, int times) { return string.Concat(Enumerable.Repeat(line + "\n", times)); }

        [Fact]
        public void TheMenuOpensEachScreenAndEachClosesBackToTheRoom()
        {
            using (var game = new Game())
            {
                game.SkipTutorials();
                // The menu button is looked at after each of two clicks, so its open and closed
                // sprites are both seen. Buttons one to six then each get a bare look, and every
                // screen except Button4's is closed by its own control. TeamWindow closes through
                // CloseWindow. A last bare look follows the settings close, and the radio is
                // tapped at the end.
                string output = game.Play(Game.Start + "click MenuButton\nwait 0.4\nlook MenuButton\nclick MenuButton\nwait 0.4\nlook MenuButton\n"
                    + "click Button1\nlook\nclick ScenarioPanel(Clone)/Close\nclick Button2\nlook\nclick GameStore(Clone)/Close\n"
                    + "click Button3\nlook\nclick AccomplishmentPanel(Clone)/Close\nclick Button4\nlook\nclick Button5\nlook\nclick CloseWindow\n"
                    + "click Button6\nlook\nclick SetPanel(Clone)/Close\nlook\ntap Radio(Clone)\nwait 1.1\nlook AudioManager\n");
                // The two looks have to print one right after the other, open sprite first.
                Assert.Contains("MenuButton sprite=菜单打开\nMenuButton sprite=菜单关闭", output);
                // Splitting on the canvas header and dropping what comes before the first one
                // leaves one entry per bare look, seven in this script.
                var screens = output.Split("Canvas(Clone)\n").Skip(1).ToArray();
                // forms[i] names the one screen the i-th bare look must show; null marks a look
                // where none of the named screens may show, after Button4 and after the settings
                // panel closes.
                string[] forms = { "ScenarioPanel", "GameStore", "AccomplishmentPanel", null, "TeamWindow", "SetPanel", null };
                Assert.Equal(forms.Length, screens.Length);
                // For every look, each named screen must appear exactly when it is the expected
                // one. At i = 1, for example, GameStore(Clone) must be present and
                // ScenarioPanel(Clone) absent, so a screen left open fails the next index.
                for (int i = 0; i < forms.Length; i++)
                    foreach (var form in forms.Where(f => f != null))
                        Assert.Equal(form == forms[i], screens[i].Contains(form + "(Clone)"));
                // The radio tap may play any of three clips, and the pattern accepts each of them.
                Assert.Matches("AudioManager sound=(收音机新闻2|新闻2|相声)\\(playing\\)", output);
            }
        }

        [Fact]
        public void SettingsShowTheSavedVolumesAndApplyThemOnCloseAlsoAfterARestart()
        {
            using (var game = new Game())
            {
                game.SkipTutorials();
                string first = game.Play(Game.Start + "click Button6\nlook SetPanel(Clone)\nset Music 0.4\nset Sound 0.7\nclick SetPanel(Clone)/Close\nlook AudioManager\n");
                // Before the sliders move, both volumes show a value of 1 out of a maximum of 1.
                Assert.Contains("Music value=1/1\n  Sound value=1/1", first);
                // Closing the panel applies both slider values to the playing sounds.
                Assert.Contains("AudioManager sound=BGM(playing) volume=0.4 sound=主页所有UI点击声(playing) volume=0.7", first);
                Assert.Equal("0.4", game.Pref("Music_Value"));

                // A second Play on the same Game restarts it with the saved prefs, so the music is
                // already at 0.4 before settings open, and the panel then shows both saved values.
                string later = game.Play(Game.Start + "look AudioManager\nclick Button6\nlook SetPanel(Clone)\n");
                Assert.Contains("AudioManager sound=BGM(playing) volume=0.4", later);
                Assert.Contains("Music value=0.4/1\n  Sound value=0.7/1", later);
            }
        }

        [Fact]
        public void TheStoreSellsAnItemOnceAndFoodByTheQuantityOnTheOtherShelf()
        {
            using (var game = new Game())
            {
                game.SkipTutorials();
                // The 800 coins cover the 250 item and three foods at 180 each.
                game.Prefs("Money", 800f);
                // Slot2 on the first shelf is bought, then a left drag moves to the food shelf.
                // There two Augments raise the quantity from 1 to 3 before the buy, and a right
                // drag returns to the first shelf.
                string output = game.Play(Store + "click Showcase1/Slot2\nlook Buy\nclick btnBuy\nlook MallTips\nclick AcquireClose\nlook Showcase1\n"
                    + "drag -300 0\nwait 0.5\nlook Showcase2\nclick Showcase2/Slot4\nclick Augment\nclick Augment\nlook Inquiry\nclick btnInquiry\nlook Acquire\nlook\n"
                    + "click AcquireClose\ndrag 300 0\nwait 0.5\nlook Showcase2\n");
                Assert.Contains("Image sprite=龙珠\n  Describe text=\"龙珠\"\n  Text text=\"是否花费 250 购买？\"", output);
                Assert.Contains("Acquire\n    Image sprite=龙珠\n    Text text=\"恭喜获得：龙珠\"", output);
                Assert.Contains("Slot2 sprite=龙珠\n    Price text=\"250\"\n    SoldOut sprite=售罄", output);
                // The first Showcase2 block is the look on the food shelf.
                Assert.Contains("Slot4 sprite=抗饿天使牌至尊饼干\n    Price text=\"180\"", Game.Block(output, "Showcase2"));
                // The third Showcase2 block is printed after the drag back, and the sold-out mark
                // is still on the bought slot.
                Assert.Contains("Slot2 sprite=龙珠\n    Price text=\"250\"\n    SoldOut sprite=售罄", Game.Block(output, "Showcase2", 3));
                Assert.Contains("Describe text=\"抗饿天使牌至尊饼干：体力+40\"\n  Hint text=\"抗饿天使牌至尊饼干 单件价格：180\"\n  Number text=\"3\"", output);
                Assert.Contains("Text text=\"恭喜获得：抗饿天使牌至尊饼干 X：3\"", output);
                Assert.Contains("Text text=\"55/50\"", output);
                // The coins run 800 − 250 − 3 × 180 = 10.
                Assert.Contains("MonyText text=\"10\"", output);
                // Owned counts are saved under each item's name: 1 for the single item and 3 for
                // the food.
                Assert.Equal("1", game.Pref("龙珠"));
                Assert.Equal("3", game.Pref("抗饿天使牌至尊饼干"));
            }
        }

        [Fact]
        public void TooFewCoinsOrAnOwnedItemAreRefused()
        {
            using (var game = new Game())
            {
                game.SkipTutorials();
                game.Prefs("龙珠", "1");
                // Slot1 is tried with the default coins, then Slot2, which the prefs already mark
                // as owned.
                string output = game.Play(Store + "click Showcase1/Slot1\nclick btnBuy\nlook Buy\nclick BuyClose\nclick Showcase1/Slot2\nclick btnBuy\nlook Buy\nlook\n");
                Assert.Contains("Text text=\"金币不够!\"", output);
                Assert.Contains("Text text=\"已拥有，无法再次购买！\"", output);
                // Both refusals leave the coins at 50.
                Assert.Contains("MonyText text=\"50\"", output);
                Assert.Contains("Text text=\"50/50\"", output);
                // The refused item's count stays "0".
                Assert.Equal("0", game.Pref("小爸王"));
            }
        }

        [Fact]
        public void ATapeUnlocksItsRadioChannelAndTheLuckyCatBringsTheCatFortune()
        {
            using (var game = new Game())
            {
                game.SkipTutorials();
                game.Prefs("Money", 800f);
                // Slot3 and Slot8 are bought, then the store is closed. After the GameManager
                // look, quit ends the run so its player data can be read.
                string output = game.Play(Store + "click Showcase1/Slot3\nclick btnBuy\nclick AcquireClose\nclick Showcase1/Slot8\nclick btnBuy\nclick AcquireClose\n"
                    + "click GameStore(Clone)/Close\nlook GameManager\nquit\n");
                Assert.Contains("CatFortune(Clone)", output);
                // SerializeHandler reads from persistentDataPath, so it is pointed at this game's
                // data folder first.
                Application.persistentDataPath = game.Data;
                var player = SerializeHandler.GetFile<PlayerData>("p");
                Assert.True(player.unlockJay);
                // Only one tape was bought, so the other channel stays locked.
                Assert.False(player.unlockMichaelJackson);
                Assert.True(player.isCatFortune);
            }
        }

        [Fact]
        public void FoodQuantityStaysFrom1To99AndTheSavedCountAt99()
        {
            using (var game = new Game())
            {
                game.SkipTutorials();
                // The food already has 2 owned, and 5000 coins leave room for any quantity.
                game.Prefs("Money", 5000f, "嗨乐", "2");
                // BtnFood switches to the food shelf. Subtract is tried at 1, then Augment is
                // clicked a hundred times. A buy is tried at 99, then two Subtracts come before
                // the second buy.
                string output = game.Play(Store + "click BtnFood\nwait 0.5\nclick Showcase1/Slot1\nclick Subtract\nlook Number\n" + Repeat("click Augment", 100)
                    + "look Number\nclick btnInquiry\nlook MallTips\nclick Subtract\nclick Subtract\nclick btnInquiry\nlook Acquire\nlook\n");
                // Subtract stops at 1, and a hundred Augments stop at 99. After the buy at 99 only
                // the Inquiry shows under MallTips.
                Assert.Contains("Number text=\"1\"\nNumber text=\"99\"\nMallTips\n  BackGround\n  Inquiry", output);
                Assert.Contains("Text text=\"恭喜获得：嗨乐 X：97\"", output);
                // The second buy takes 97 items: 2 + 97 saves 99, and 5000 − 150 = 4850 = 97 × 50.
                Assert.Contains("MonyText text=\"150\"", output);
                Assert.Equal("99", game.Pref("嗨乐"));
            }
        }

        [Fact]
        public void ClaimingAnAchievementPaysOnceAndMovesItsRowToTheTop()
        {
            using (var game = new Game())
            {
                game.SkipTutorials();
                Application.persistentDataPath = game.Data;
                // Three rows are saved before play: two unclaimed and the third already claimed.
                var data = new AchievementData();
                data.achievements.Add(new AchievementInfo { name = "撸猫大师" });
                data.achievements.Add(new AchievementInfo { name = "黄金手指" });
                data.achievements.Add(new AchievementInfo { name = "黑天鹅之死", achievementStage = AchievementStage.Accomplish });
                SerializeHandler.SerializeToBinary(data, "a");
                // 黄金手指 is claimed and the list is looked at after 0.1 s and again after 1 s. It is
                // then clicked again, 撸猫大师 is claimed, and the coins are read.
                string output = game.Play(Game.Start + "click Button3\nlook List\nclick 黄金手指/Button\nwait 0.1\nlook List\nwait 1\nlook List\n"
                    + "click 黄金手指/Button\nclick 撸猫大师/Button\nwait 1.1\nlook List\nlook FixedForm(Clone)/Money\n");
                // Splitting on the List header gives one entry per look of the list, four here.
                var looks = output.Split("List\n").Skip(1).ToArray();
                // The claimed row sorts first, the unclaimed rows follow in saved order, and one
                // more row comes from the game itself.
                Assert.StartsWith("  黑天鹅之死\n    Button sprite=已领取\n      Text text=\"已领取\"\n    Info\n      Text text=\"已获得\"\n"
                    + "  撸猫大师\n    Button sprite=领取\n      Text text=\"领取\"\n    Info\n      Text text=\"领取可获得50金币\"\n"
                    + "  黄金手指\n    Button sprite=领取\n      Text text=\"领取\"\n    Info\n      Text text=\"领取可获得100金币\"\n  你是职业邮差！\n", looks[0]);
                // Right after the claim the row shows as claimed and plays its claim animation,
                // still in its old place.
                Assert.Contains("黄金手指\n    Button sprite=已领取\n      Text text=\"已领取\"\n    Info\n      Text text=\"已获得\"\n    Claim animation=领取(playing)", looks[1]);
                // A second later the claimed row has moved to the top.
                Assert.StartsWith("  黄金手指\n", looks[2]);
                Assert.StartsWith("  撸猫大师\n    Button sprite=已领取", looks[3]);
                // The coins run 50 + 100 + 50 = 200, so the second click on the claimed row pays
                // nothing.
                Assert.Contains("MonyText text=\"200\"", output);
                // Every saved row ends up claimed, including both rows claimed in this run.
                Assert.All(SerializeHandler.GetFile<AchievementData>("a").achievements, a => Assert.Equal(AchievementStage.Accomplish, a.achievementStage));
            }
        }

        [Fact]
        public void EachTeamMemberSaysItsNextLineTheLastShowsTheLetterAndClosingResets()
        {
            using (var game = new Game())
            {
                game.SkipTutorials();
                // 策划 is clicked twice, then 程序 once, then 美术 four times, which opens the letter.
                // The letter and the window are closed, and after reopening 策划 is clicked once
                // more.
                string output = game.Play(Game.Start + "click Button5\nclick 策划\nclick 策划\nlook TeamWindow(Clone)\nclick 程序\nlook TeamWindow(Clone)\n"
                    + Repeat("click 美术", 4) + "look Letter\nclick CloseLeeter\nclick CloseWindow\nclick Button5\nclick 策划\nlook TeamWindow(Clone)\n");
                var looks = output.Split("TeamWindow(Clone)\n").Skip(1).ToArray();
                Assert.Contains("策划 sprite=策划\n    DB animation=Supreme(playing)\n    diolog\n      Text text=\"信里的故事，都是我们一起写的。\"\n    job\n      DB animation=Sprite", looks[0]);
                // Once 程序 speaks, 策划's second line is no longer shown.
                Assert.DoesNotContain("信里的故事", looks[1]);
                Assert.Contains("diolog\n      Text text=\"我是程序。\"", looks[1]);
                Assert.Contains("Letter sprite=信\n  CloseLeeter", output);
                // After the window is reopened, 策划 starts again from its first line and the letter
                // is gone.
                Assert.Contains("diolog\n      Text text=\"大家好，我是策划。\"", looks[2]);
                Assert.DoesNotContain("Letter", looks[2]);
            }
        }

        [Fact]
        public void TheCoverShowsOverTheRoomAchievementAndItsTapClosesIt()
        {
            using (var game = new Game())
            {
                game.SkipTutorials();
                // Low power and an empty FTC pref let the cat beg after the 11 s wait.
                game.Prefs("PhysicalPower", 20f, "FTC", "");
                string output = game.Play(Game.Start + "wait 11\n" + Repeat("tap CatCoquetry(Clone)", 50) + "wait 7.5\nlook PopUp\nclick CoverPanel(Clone)\nwait 1\nlook PopUp\n");
                Assert.Contains("PopUp\n  CoverPanel(Clone)\nPopUp\n", output);
                // The output ends with a PopUp that has no children, so the click on the cover
                // removed it.
                Assert.EndsWith("PopUp\n", output);
            }
        }
    }
}
