/*
 * Plays scripted touches on the room's objects and checks the printed unit tree, animations,
 * sounds, saved prefs and saved binary data. InRoom makes a Game with tutorials skipped and
 * optional prefs, and Save writes PlayerData into that game's data folder before it plays. Several
 * tests play twice on one Game, so the second run starts from what the first one saved. Some pass
 * a --seed argument so that random choices repeat.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>Issue G: the room's things as a player touches them, seasons and the role.</summary>
    public class RoomTests
    {
        /// <summary>
        /// prefs are key and value pairs in turn, passed to Prefs only when any are given; the
        /// caller disposes the returned Game.
        /// </summary>
        static Game InRoom(params object[] prefs)
        {
            var game = new Game();
            game.SkipTutorials();
            if (prefs.Length > 0) game.Prefs(prefs);
            return game;
        }

        static void Save(Game game, PlayerData data)
        {
            // persistentDataPath is pointed at the game's data folder first, so the file "p" is
            // written where that game's run reads it.
            Application.persistentDataPath = game.Data;
            SerializeHandler.SerializeToBinary(data, "p");
        }

        [Fact]
        public void TheBeggingCatIsPettedToBothAchievementsWhichPlayOverTheCover()
        {
            using (var game = InRoom("PhysicalPower", 20f))
            {
                // The cat begs after 11 s and its guide is closed. After 59 taps the cat and the
                // power are looked at. Each of four 1.2 s waits is followed by a tap on the
                // achievement. At the end the achievement frame is tapped.
                string output = game.Play(Game.Start + "wait 11\nlook\nclick CatGuideClose\nwait 0.2\n"
                    + string.Concat(Enumerable.Repeat("tap CatCoquetry(Clone)\n", 59)) + "look GameManager/UnitManager/Biology\nlook FixedForm(Clone)\n"
                    + "wait 8\nlook\nlook GameManager/UnitManager/Achievement\n" + string.Concat(Enumerable.Repeat("wait 1.2\ntap Achievement(Clone)\nlook GameManager/UnitManager/Achievement\n", 4)) + "wait 3\n"
                    + "look\nlook GameManager/UnitManager\ntap AchievementFrame(Clone)\nwait 0.5\nlook\n");
                Assert.Contains("BeginnerGuidance_Cat(Clone)", Game.Block(output, "Canvas(Clone)", 1));
                string petted = Game.Block(output, "Biology", 1);
                Assert.Contains("CatHead(Clone) animation=惊恐", petted);
                Assert.Contains("feelWell(Clone) animation=xiuxian", petted);
                Assert.Contains("Hand(Clone) animation=xia_lu", petted);
                Assert.Contains("Units sprite=连击9\n", petted);
                Assert.Contains("text=\"80/50\"", output);
                // The second canvas look, after the taps, shows the cover, and both achievement
                // animations play while it is there.
                Assert.Contains("CoverPanel(Clone)", Game.Block(output, "Canvas(Clone)", 2));
                Assert.Contains("Achievement(Clone) animation=one_", output);
                Assert.Contains("Achievement(Clone) animation=two_", output);
                // By the third canvas look the cover is gone.
                Assert.DoesNotContain("CoverPanel(Clone)", Game.Block(output, "Canvas(Clone)", 3));
                Assert.Contains("CatIdle(Clone)", Game.Block(output, "UnitManager", 1));
                // Tapping the achievement frame opens the achievements panel.
                Assert.Contains("AccomplishmentPanel(Clone)", Game.Block(output, "Canvas(Clone)", 4));
                Application.persistentDataPath = game.Data;
                Assert.Equal(new[] { "撸猫大师", "黄金手指" }, SerializeHandler.GetFile<AchievementData>("a").achievements.Select(a => a.name));
                Assert.Equal("", game.Pref("FTC"));

                // A second run with 60 taps shows no guide and no cover.
                string again = game.Play(Game.Start + "wait 11\nlook\n" + string.Concat(Enumerable.Repeat("tap CatCoquetry(Clone)\n", 60)) + "wait 12\nlook\n");
                Assert.DoesNotContain("BeginnerGuidance_Cat", again);
                Assert.DoesNotContain("CoverPanel(Clone)", Game.Block(again, "Canvas(Clone)", 2));
                // The second run adds no rows, so each achievement is saved once.
                Assert.Equal(2, SerializeHandler.GetFile<AchievementData>("a").achievements.Count);
            }
        }

        [Fact]
        public void TappingTheIdleCatPlaysAnActionOrSendsItIntoItsHole()
        {
            using (var game = InRoom())
            {
                string output = game.Play(Game.Start + string.Concat(Enumerable.Repeat("tap CatIdle(Clone)\nlook GameManager/UnitManager/Biology\n", 2)), "--seed 3");
                // Each match becomes the idle cat's animation name, or "hole" when a sleeping cat
                // appears instead.
                var states = Regex.Matches(output, "CatIdle\\(Clone\\) animation=(\\w+)|CatSleep\\(Clone\\)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : "hole");
                // With seed 3, the first tap plays an action and the second sends the cat into its
                // hole.
                Assert.Equal(new[] { "niu", "hole" }, states);
            }
        }

        [Fact]
        public void TheDoorLetsTheRoleOutWithDoubledRefillAndBackIn()
        {
            using (var game = InRoom())
            {
                // With the default full power the door only says that power is full.
                Assert.Contains("您现在体力充沛", game.Play(Game.Start + "tap Door(Clone)\nwait 0.2\nlook\nclick btnCancel\n"));

                game.Prefs("PhysicalPower", 20f);
                // The role goes out on confirm, and a door tap while it is out is looked at. After
                // two more seconds another tap on the door brings it back.
                string output = game.Play(Game.Start + "tap Door(Clone)\nwait 0.2\nlook\nclick btnConfirm\nwait 3\nlook GameManager/UnitManager\n"
                    + "tap Door(Clone)\nwait 0.2\nlook\nwait 2\ntap Door(Clone)\nwait 2.5\nlook GameManager/UnitManager\n");
                string ask = Game.Block(output, "Canvas(Clone)", 1);
                Assert.Contains("text=\"是否要出门（双倍回复体力）?\"", ask);
                Assert.Contains("GoOut sprite=出门提示", ask);
                string outside = Game.Block(output, "UnitManager", 1);
                Assert.DoesNotContain("Role(Clone)", outside);
                Assert.Contains("CatWork(Clone) animation=looksix", outside);
                Assert.Contains("信(Clone)", outside);
                // A door tap while the role is out opens no hint window.
                Assert.DoesNotContain("HintWindow(Clone)", Game.Block(output, "Canvas(Clone)", 2));
                string back = Game.Block(output, "UnitManager", 2);
                Assert.Contains("Role(Clone)", back);
                Assert.DoesNotContain("CatWork(Clone)", back);
                Assert.Equal("1", game.Pref("DOUBLEREPLYBOOL"));
                // A later run where the door prompt is cancelled still ends with the cat begging
                // after 11 s.
                Assert.Contains("CatCoquetry(Clone)", game.Play(Game.Start + "tap Door(Clone)\nwait 0.2\nclick btnCancel\nwait 11\nlook GameManager/UnitManager/Biology\n"));
            }
        }

        [Fact]
        public void TheRadioPlaysABoughtTapeWhileTheRoleDancesUntilTappedAgain()
        {
            using (var game = InRoom())
            {
                // Both tapes are unlocked, so the radio can play either channel.
                Save(game, new PlayerData { unlockJay = true, unlockMichaelJackson = true });
                string output = game.Play(Game.Start + "tap Radio(Clone)\nwait 0.5\nlook AudioManager\nwait 1\nlook AudioManager\nlook GameManager\n"
                    + "tap Radio(Clone)\nwait 0.5\nlook AudioManager\nlook GameManager\n", "--seed 4");
                // With seed 4 the radio plays its switch sound and then one tape, while the role
                // dances to music notes.
                Assert.Contains("sound=收音机切换音乐(playing)", output);
                Assert.Contains("AudioManager sound=Michael Jackson 收音机1(playing)", output);
                Assert.Contains("Role(Clone) animation=xia_skr", Game.Block(output, "GameManager", 1));
                Assert.Contains("music(Clone) animation=", Game.Block(output, "GameManager", 1));
                // A second tap brings the background music back and the role to its idle
                // animation.
                Assert.Contains("AudioManager sound=BGM(playing)", output);
                Assert.Contains("Role(Clone) animation=xia_gay", Game.Block(output, "GameManager", 2));
            }
        }

        [Fact]
        public void TheCalendarShowsTheSavedMonthAndItsNews()
        {
            using (var game = InRoom())
            {
                string first = game.Play(Game.Start + "tap Calendar(Clone)\nwait 0.5\nlook\n");
                // On a fresh run the calendar shows its guide and the default month's news.
                Assert.Contains("BeginnerGuidance_BreakingNews(Clone)", first);
                Assert.Contains("Head text=\"2008年05月\\n本月大事记录\"", first);
                Assert.Contains("面馆开张二十周年", first);

                // The saved year and month decide which page and news the calendar shows.
                game.Prefs("Year", "2008", "Month", "11");
                string output = game.Play(Game.Start + "look GameManager\ntap Calendar(Clone)\nwait 0.5\nlook\nclick NewsClose\nwait 0.2\nlook GameManager\n");
                Assert.Contains("First sprite=日历1\n", output);
                Assert.Contains("Second sprite=日历1\n", output);
                Assert.DoesNotContain("BeginnerGuidance_BreakingNews", output);
                Assert.Contains("Content text=\"第一场霜", output);
                // After the news closes, the role is back in the room.
                Assert.Contains("Role(Clone)", Game.Block(output, "GameManager", 2));
            }
        }

        [Fact]
        public void OwnedItemsGoIntoTheCabinetStayThereAndComeOut()
        {
            using (var game = InRoom("龙珠", "1"))
            {
                string output = game.Play(Game.Start + "tap Cabinet(Clone)\nwait 0.5\nclick Prop0\nlook OtherShowcasePanel(Clone)\nclick Prop1\nlook OtherShowcasePanel(Clone)\nclick ShowcaseClose\nwait 0.2\nquit\n");
                // Prop0, which is not owned, only shows a hint; Prop1, which is owned, is placed
                // in the cabinet.
                Assert.Contains("Hint text=\"还没有小爸王，去商城看看吧！\"", output);
                Assert.Contains("State text=\"龙珠：已摆放\"", output);
                // After the quit, the restarted room shows the placed item, and clicking Prop1
                // again takes it out.
                string kept = game.Play(Game.Start + "look Cabinet(Clone)\ntap Cabinet(Clone)\nwait 0.5\nclick Prop1\nlook Cabinet(Clone)\n");
                Assert.Contains("Node2 sprite=龙珠", Game.Block(kept, "Cabinet(Clone)", 1));
                Assert.DoesNotContain("sprite=", Game.Block(kept, "Cabinet(Clone)", 2));
            }
        }

        [Fact]
        public void ReadingIntoSpringDressesTheRoleAndStartsThePetalsSummerStopsThem()
        {
            // The file and page counters, with their largest values, put the next reading at the
            // season change; Season 1 is the starting season.
            using (var game = InRoom("FileNumber", 2, "_PageNnumber", 5, "_HistoryLargest_fileNumber", 2, "_HistoryLargest_pageNnumber", 5, "Season", 1))
            {
                string output = game.Play(Game.Start + "wait 2\nlook Petals(Clone)\ntap Workbench(Clone)\nwait 0.5\nclick ReadLetterWindow(Clone)/Close\nwait 3\n"
                    + "look GameManager\n");
                // No petals fall before the reading.
                Assert.DoesNotContain("sprite=花瓣", Game.Block(output, "Petals(Clone)"));
                Assert.Contains("Role(Clone) animation=chun_", output);
                // After the reading, numbered petal children appear under the room.
                Assert.Matches("\n +[0-9]+ sprite=花瓣", output);

                // Season 3 dresses the role for winter, adds its breath effect and has no petals.
                game.Prefs("Season", 3);
                string winter = game.Play(Game.Start + "wait 3\nlook GameManager\n");
                Assert.Contains("Role(Clone) animation=dong_gay", winter);
                Assert.Contains("haqi(Clone)", winter);
                Assert.DoesNotContain("sprite=花瓣", winter);
            }
        }

        [Fact]
        public void TheRoleStampsAndReadsEveryTenthStamp()
        {
            using (var game = InRoom())
            {
                // The role stamps at 5 s, reads at 10 s and stamps again at 12.5 s.
                string output = game.Play(Game.Start + "wait 5\nlook GameManager\nwait 5\nlook GameManager\nwait 2.5\nlook GameManager\n");
                Assert.Contains("Role(Clone) animation=xia_gay", Game.Block(output, "GameManager", 1));
                Assert.Contains("Role(Clone) animation=xia_read", Game.Block(output, "GameManager", 2));
                Assert.Contains("Role(Clone) animation=xia_gay", Game.Block(output, "GameManager", 3));

                // Low power and an empty FTC pref change the role's animation at 10 s.
                game.Prefs("PhysicalPower", 20f, "FTC", "");
                Assert.Contains("Role(Clone) animation=xia_tou", game.Play(Game.Start + "wait 10\nlook GameManager\n"));
            }
        }

        [Fact]
        public void ATouchOfAnObjectNoUnitHoldsIsIgnored()
        {
            // The manager gets null and a touch on an object that no unit holds; the test passes
            // when neither call throws.
            var units = new RoomUnit.UnitManager(null);
            units.MouseDown("Glass(Clone)");
            units.MouseUp("Glass(Clone)");
        }
    
        [Fact]
        public void TheCatFortuneDancesAfterHalfAnHourAndATapPaysItsCoins()
        {
            using (var game = InRoom())
            {
                Save(game, new PlayerData { isCatFortune = true });
                // With the fortune cat saved as owned and seed 1, the cat dances after the wait,
                // and a tap on it pays coins.
                string output = game.Play(Game.Start + "wait 120\nlook GameManager/UnitManager/Decorate\ntap CatFortune(Clone)\nwait 4\nlook FixedForm(Clone)\n", "--seed 1", 100000);
                Assert.Contains("CatFortune(Clone) animation=skrrr(playing)", output);
                // The coins rise from the default 50 by one to five.
                Assert.Matches("MonyText text=\"5[1-5]\"", output);
            }
        }
    }
}
