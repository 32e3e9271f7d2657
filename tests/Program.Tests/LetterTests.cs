/*
 * Drives the built game end to end. Each test makes a Game, which owns a temporary data folder,
 * and seeds PlayerPrefs or a save file there. It then runs command scripts in a child process and
 * checks the printed text. Runs on one Game share that folder, so a later run sees the prefs and
 * saves left by an earlier one. Scripts mix clicks, taps, drags and waits with look commands, and
 * Game.Block picks the nth printed block of an object, so each look can be checked on its own.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>Issue D: the tutorial, letters, stamina, properties, hints, sharing and coins.</summary>
    public class LetterTests
    {
        /// <summary>
        /// Game.Start assumes the tutorials are marked done, so every test using this calls
        /// SkipTutorials first. The tap on the workbench brings up ReadLetterWindow(Clone), and the
        /// wait lets it appear before the next command.
        /// </summary>
        const string OpenLetters = Game.Start + "tap Workbench(Clone)\nwait 0.5\n";

        /// <summary>
        /// Each page turn is a click followed by a 0.8 s wait, so Pages(5) is five clicks spread
        /// over 4 s of waiting.
        /// </summary>
        static string Pages(int count)
        {
            return string.Concat(Enumerable.Repeat("click NextPage\nwait 0.8\n", count));
        }

        /// <summary>
        /// Writes save "p" holding only an outTime of now minus the given minutes, in ticks, so the
        /// next run starts as if the player had left that long ago. QuitMinutesAgo(game, 7.5) puts
        /// outTime 7.5 minutes back; all other PlayerData fields keep their defaults.
        /// </summary>
        static void QuitMinutesAgo(Game game, double minutes)
        {
            // The save is meant for the folder the child process gets through --data, so the
            // in-process path is pointed there before writing.
            Application.persistentDataPath = game.Data;
            SerializeHandler.SerializeToBinary(new PlayerData { outTime = DateTime.Now.AddMinutes(-minutes).Ticks }, "p");
        }

        [Fact]
        public void TheTutorialShowsTheRoleALetterAndThePageButton()
        {
            using (var game = new Game())
            {
                // Without SkipTutorials the tutorial panels show: Skip comes before the start
                // button, and each Next advances a panel. NextPage is pressed and released rather
                // than clicked, and panel 4 needs three Next clicks before the final look.
                string output = game.Play(Game.Boot + "click Skip\nclick Btn_Start\nwait 0.5\n"
                    + "click BeginnerGuidancePanel_1(Clone)/Next\nclick BeginnerGuidancePanel_2(Clone)/Next\nwait 0.5\nlook GameManager\n"
                    + "click BeginnerGuidancePanel_2(Clone)/Next\nwait 0.5\nlook\n"
                    + "press NextPage\nrelease NextPage\nwait 1\n" + string.Concat(Enumerable.Repeat("click BeginnerGuidancePanel_4(Clone)/Next\n", 3))
                    + "look\n");
                Assert.Contains("Role(Clone)", output);
                Assert.Contains("Finger sprite=手指", output);
                Assert.Contains("BeginnerGuidancePanel_3 sprite=引导3", output);
                // The second Canvas(Clone) block is taken from the last look, after panel 4 was
                // clicked through, so the panel must be gone by then.
                Assert.DoesNotContain("BeginnerGuidancePanel_4", Game.Block(output, "Canvas(Clone)", 2));
                Assert.Contains("Time text=\"2008-05-08\"", Game.Block(output, "Canvas(Clone)", 2));
                // Pref gives the stored int as text, so a tutorial marked done reads back as "1".
                Assert.Equal("1", game.Pref("Tutorial_2"));
            }
        }

        [Fact]
        public void ReadingTurnsPagesAcrossFilesForStaminaCoinsAndAPlotSlot()
        {
            using (var game = new Game())
            {
                game.SkipTutorials();
                // Canvas blocks 1 to 6 come from the looks in order: after five pages, after one
                // more, after dragging right, after dragging back left and five more pages, after
                // one more page, and after closing the window.
                string output = game.Play(OpenLetters + "click ReadLetterWindow(Clone)/Close\nwait 0.5\ntap Workbench(Clone)\nwait 0.5\n"
                    + Pages(5) + "look\n" + Pages(1) + "look\n" + "drag 300 0\nwait 0.8\nlook\n"
                    + "drag -300 0\nwait 0.8\n" + Pages(5) + "look\n" + Pages(1) + "look\n"
                    + "click ReadLetterWindow(Clone)/Close\nwait 0.5\nlook\n");
                Assert.Contains("Time text=\"2008-07-05\"", Game.Block(output, "Canvas(Clone)", 1));
                string nextFile = Game.Block(output, "Canvas(Clone)", 2);
                Assert.Contains("Time text=\"2008-09-01\"", nextFile);
                // The count 44/50 after six page turns fits one point per page from a full 50: 50
                // − 6 = 44.
                Assert.Contains("text=\"44/50\"", nextFile);
                // A 300-pixel drag to the right goes back a letter, so block 3 must show block 1's
                // date again.
                Assert.Contains("Time text=\"2008-07-05\"", Game.Block(output, "Canvas(Clone)", 3));
                string tenth = Game.Block(output, "Canvas(Clone)", 4);
                Assert.Contains("Time text=\"2009-03-03\"", tenth);
                Assert.Contains("MonyText text=\"60\"", tenth);
                Assert.Contains("Plot_1", tenth);
                Assert.Contains("全部信件", Game.Block(output, "Canvas(Clone)", 5));
                Assert.Contains("BeginnerGuidance_Plot(Clone)", Game.Block(output, "Canvas(Clone)", 6));
                Assert.Equal("1", game.Pref("SetPlotSlotObjects"));

                string back = string.Concat(Enumerable.Repeat("drag 300 0\nwait 0.8\n", 5));
                // A second run on the same folder continues the saved progress: one page, then
                // five rightward drags to page back. Occurrences 2 to 4 are the three look
                // ReadLetterWindow(Clone) prints, since the full look before them prints the first
                // one.
                string again = game.Play(OpenLetters + Pages(1) + "look\n" + back + "look ReadLetterWindow(Clone)\n"
                    + "drag 300 0\nwait 0.8\nclick ReadLetterWindow(Clone)/Close\nwait 0.5\ntap Workbench(Clone)\nwait 0.5\nlook ReadLetterWindow(Clone)\n"
                    + "drag 300 0\nwait 0.8\nlook ReadLetterWindow(Clone)\nclick ReadLetterWindow(Clone)/Close\nwait 0.5\nlook GameManager\n");
                Assert.Contains("全部信件", again);
                Assert.Contains("Time text=\"2008-09-01\"", Game.Block(again, "ReadLetterWindow(Clone)", 2));
                Assert.Contains("Time text=\"2008-07-05\"", Game.Block(again, "ReadLetterWindow(Clone)", 3));
                Assert.Contains("Time text=\"2008-06-20\"", Game.Block(again, "ReadLetterWindow(Clone)", 4));
                // The trailing \n makes the sprite name match exactly, so a longer name that
                // starts the same way cannot pass.
                Assert.Contains("First sprite=日历0\n", again);
                Assert.Contains("Second sprite=日历3\n", again);
                // Pref returns these as text; Month keeps its leading zero, which only a stored
                // string, not an int, can do.
                Assert.Equal("0", game.Pref("Season"));
                Assert.Equal("2009", game.Pref("Year"));
                Assert.Equal("03", game.Pref("Month"));
            }
        }

        [Fact]
        public void AHundredPagesGiveTheFirstReadingAchievementAndCoinsStopAtTheCap()
        {
            using (var game = new Game())
            {
                game.SkipTutorials();
                // Prefs stores Money, a float, as {"f": value}. The 90 pages plus the ten read
                // below make the hundred the achievement needs. 99995 plus the coins of ten pages
                // would pass 99999, where Money must stop.
                game.Prefs("NumberOfTotalPages", 90, "Money", 99995f);
                game.Play(OpenLetters + Pages(10) + "click ReadLetterWindow(Clone)/Close\nwait 0.5\n");
                // Pref unwraps the float object, giving "99999" for the capped value.
                Assert.Equal("99999", game.Pref("Money"));
                // The achievement file is read in this process, so the path is pointed at the
                // game's folder first. Single also proves that only one achievement was earned.
                Application.persistentDataPath = game.Data;
                Assert.Equal("你是职业邮差！", SerializeHandler.GetFile<AchievementData>("a").achievements.Single().name);
            }
        }

        [Fact]
        public void OfflineRefillIsCappedAndTheDoubledRefillSendsTheRoleOutWhereReadingIsFree()
        {
            using (var game = new Game())
            {
                game.SkipTutorials();
                game.Prefs("PhysicalPower", 10f);
                // With a clock rate of 1000000, each real second of the run is a million seconds
                // on the game's wall clock, far more than needed to refill from 10 to the cap of
                // 50.
                Assert.Contains("text=\"50/50\"", game.Play(Game.Start + "wait 1\nlook FixedForm(Clone)\n", "", 1000000));
                game.Prefs("PhysicalPower", 40f);
                // 7.5 minutes away turns 40 into 47, and 30 minutes turns 40 into 50 rather than
                // 70. Seven points for seven and a half minutes fits one point per whole minute,
                // capped at 50.
                QuitMinutesAgo(game, 7.5);
                Assert.Contains("text=\"47/50\"", game.Play(Game.Start + "look FixedForm(Clone)\n"));
                game.Prefs("PhysicalPower", 40f);
                QuitMinutesAgo(game, 30);
                Assert.Contains("text=\"50/50\"", game.Play(Game.Start + "look FixedForm(Clone)\n"));

                // DOUBLEREPLYBOOL is stored as the string "0". With it, three minutes away add 6
                // instead of 3, taking 10 to 16. The role is out, so the two pages read below cost
                // no stamina and are not counted in NumberOfTotalPages.
                game.Prefs("PhysicalPower", 10f, "DOUBLEREPLYBOOL", "0");
                QuitMinutesAgo(game, 3);
                string output = game.Play(Game.Start + "look GameManager\n" + "tap Workbench(Clone)\nwait 0.5\n" + Pages(2) + "look FixedForm(Clone)\n");
                Assert.DoesNotContain("Role(Clone)", output);
                Assert.Contains("CatWork(Clone) animation=looksix", output);
                Assert.Contains("text=\"16/50\"", output);
                Assert.Equal("0", game.Pref("NumberOfTotalPages"));

                // At 80, above the cap, the run still shows 80/50: the offline refill neither adds
                // nor trims. DOUBLEREPLYBOOL reads "1" after that run.
                game.Prefs("PhysicalPower", 80f, "DOUBLEREPLYBOOL", "0");
                QuitMinutesAgo(game, 3);
                Assert.Contains("text=\"80/50\"", game.Play(Game.Start + "look FixedForm(Clone)\n"));
                Assert.Equal("1", game.Pref("DOUBLEREPLYBOOL"));
            }
        }

        [Fact]
        public void AtZeroStaminaTheRoleSleepsAndTheDailyShareGivesThirtyOnceADay()
        {
            using (var game = new Game())
            {
                game.SkipTutorials();
                game.Prefs("PhysicalPower", 0f);
                // At zero stamina the DailyShare prompt shows both at the start and after the 21 s
                // wait and one page.
                string prompts = game.Play(Game.Start + "look FixedForm(Clone)/DailyShare\ntap Workbench(Clone)\nwait 21\n" + Pages(1) + "look FixedForm(Clone)/DailyShare\n");
                Assert.Contains("Press sprite=分享", Game.Block(prompts, "DailyShare", 1));
                Assert.Contains("Press sprite=分享", Game.Block(prompts, "DailyShare", 2));

                game.Prefs("PhysicalPower", 1f);
                // With one point left, the first page uses it and the role sleeps, and the next
                // page at zero opens the hint with the share prompt. Pressing Press shares to
                // WeChatMoments and grants 30, then WeChat shares again.
                string output = game.Play(OpenLetters + Pages(1) + "look GameManager\n" + Pages(1) + "look\n"
                    + "press Press\nrelease Press\nwait 0.2\nlook\nlook GameManager\n"
                    + "press WeChat\nrelease WeChat\nwait 0.2\nlook FixedForm(Clone)\n");
                Assert.Contains("Role(Clone) animation=xia_sleep", output);
                string prompt = Game.Block(output, "Canvas(Clone)", 1);
                Assert.Contains("DB animation=start", prompt);
                Assert.Contains("HintWindow(Clone)", prompt);
                Assert.Contains("text=\"体力不足,是否使用道具。\"", prompt);
                Assert.Contains("ShareSDK: shared to WeChatMoments", output);
                string shared = Game.Block(output, "Canvas(Clone)", 2);
                Assert.Contains("text=\"30/50\"", shared);
                Assert.DoesNotContain("DailyShare", shared);
                // Only the text after the last GameManager print is searched, so the animation
                // checked is the one after the share, not the earlier sleeping one.
                Assert.Contains("Role(Clone) animation=xia_gay", output.Substring(output.LastIndexOf("GameManager")));
                Assert.Contains("ShareSDK: shared to WeChat\n", output);
                // The third FixedForm(Clone) block is taken as the one after the WeChat share. It
                // still shows 30, so the second share added nothing.
                Assert.Contains("text=\"30/50\"", Game.Block(output, "FixedForm(Clone)", 3));
                Assert.EndsWith("_1", game.Pref("YearMonthDay"));
            }
        }

        [Fact]
        public void FoodFromThePropertiesWindowAddsStaminaUntilFull()
        {
            using (var game = new Game())
            {
                game.SkipTutorials();
                // The first food's count is stored as the string "2" under its name. The second
                // food is never set, so its count shows 0.
                game.Prefs("PhysicalPower", 45f, "嗨乐", "2");
                string output = game.Play(Game.Start + "click btnPhysicalPower\nwait 0.2\nlook\nclick Use0\nwait 0.2\nlook\n"
                    + "click Use0\nwait 0.2\nlook\nclick btnConfirm\nclick Use1\nwait 0.2\nlook\n");
                string window = Game.Block(output, "PropertiesWindow(Clone)", 1);
                Assert.Contains("text=\"45/50\"", window);
                Assert.Contains("text=\"嗨乐 X2\"", window);
                Assert.Contains("text=\"刘师傅泡面 X0\"", window);
                // Using the first food at 45 gives 55/50, so it adds 10 even past the cap. A
                // second use at that level only brings a hint, and the stored count stays "1".
                string used = Game.Block(output, "PropertiesWindow(Clone)", 2);
                Assert.Contains("text=\"55/50\"", used);
                Assert.Contains("text=\"嗨乐 X1\"", used);
                Assert.Contains("text=\"体力已经达到上限。\"", Game.Block(output, "Canvas(Clone)", 3));
                Assert.Equal("1", game.Pref("嗨乐"));
                // After btnConfirm closes that hint, Use1 with a count of 0 brings the prompt
                // toward the store.
                Assert.Contains("text=\"道具不足,是否前往商城。\"", Game.Block(output, "Canvas(Clone)", 4));
            }
        }
    
        [Fact]
        public void HintsLeadToThePropertiesOrTheFoodShelfOrJustClose()
        {
            using (var game = new Game())
            {
                game.SkipTutorials();
                game.Prefs("PhysicalPower", 0f);
                // At zero stamina each press and release of NextPage brings a hint: btnCancel
                // keeps the letter window, and btnConfirm replaces it with the properties window.
                // Use0 with no food brings another hint; cancel leaves the properties window, and
                // confirm goes to the store.
                string output = game.Play(OpenLetters + "press NextPage\nrelease NextPage\nwait 0.5\nclick btnCancel\nlook PopUp\n"
                    + "press NextPage\nrelease NextPage\nwait 0.5\nclick btnConfirm\nwait 0.2\nlook PopUp\n"
                    + "click Use0\nwait 0.2\nclick btnCancel\nlook PopUp\nclick Use0\nwait 0.2\nclick btnConfirm\nwait 1\nlook\n");
                // The two-space indent puts ReadLetterWindow(Clone) directly under PopUp, as its
                // first printed child.
                Assert.StartsWith("PopUp\n  ReadLetterWindow(Clone)", Game.Block(output, "PopUp", 1));
                Assert.DoesNotContain("HintWindow", Game.Block(output, "PopUp", 1));
                string properties = Game.Block(output, "PopUp", 2);
                Assert.Contains("PropertiesWindow(Clone)", properties);
                Assert.DoesNotContain("ReadLetterWindow", properties);
                Assert.Contains("PropertiesWindow(Clone)", Game.Block(output, "PopUp", 3));
                Assert.DoesNotContain("HintWindow", Game.Block(output, "PopUp", 3));
                string store = Game.Block(output, "Canvas(Clone)");
                Assert.Contains("GameStore(Clone)", store);
                Assert.Contains("text=\"180\"", store);
                Assert.DoesNotContain("PropertiesWindow", store);
            }
        }
    }
}
