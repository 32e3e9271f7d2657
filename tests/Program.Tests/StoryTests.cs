/*
 * Runs the story flow through the Game harness. A plot slot opens a story window, Next steps
 * through lines, a letter and a choice, and the tests check the chosen follow-up story, the
 * detective stage, the coming-soon panel and the Quick and Back buttons. WithSlots prepares a game
 * with tutorials skipped and two plot slots, and it writes the player save before any run when a
 * story or choice is given. Saved reads that save back afterwards. Both point
 * Application.persistentDataPath at the game's data folder first, because SerializeHandler reads
 * and writes there.
 */
using System.IO;
using DemoProject;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>Issue F: stories from a plot slot, choices, the detective stage, the end of the stories.</summary>
    public class StoryTests
    {
        /// <summary>
        /// Opening the first plot slot and waiting 3 seconds brings up the story window; Next
        /// advances one line and also waits 3 seconds.
        /// </summary>
        const string OpenStory = Game.Start + "click Plot_1\nwait 3\n";
        const string Next = "click Next\nwait 3\n";

        /// <summary>
        /// The caller owns and disposes the returned Game. Passing only choose still writes a save,
        /// with storyName falling back to 1_0. Passing the empty string writes a save with no story
        /// name.
        /// </summary>
        static Game WithSlots(string storyName = null, string choose = null)
        {
            var game = new Game();
            game.SkipTutorials();
            // Prefs takes name and value pairs: two plot slots, and Tutorial_5 stored as the
            // string 1.
            game.Prefs("SetPlotSlotObjects", 2, "Tutorial_5", "1");
            if (storyName != null || choose != null)
            {
                Application.persistentDataPath = game.Data;
                SerializeHandler.SerializeToBinary(new PlayerData { storyName = storyName ?? "1_0", choose = choose }, "p");
            }
            return game;
        }

        static PlayerData Saved(Game game)
        {
            Application.persistentDataPath = game.Data;
            return SerializeHandler.GetFile<PlayerData>("p");
        }

        [Fact]
        public void AStoryPlaysItsLinesALetterAndAChoiceThenTheNextStoryIsSet()
        {
            using (var game = WithSlots())
            {
                // Block indexes 1 to 4 below match the four looks at the story window: the first
                // line, the second line, the letter, and the choice after the letter is closed.
                string output = game.Play(OpenStory + "look StoryWindow(Clone)\n" + Next + "look StoryWindow(Clone)\n" + "click Next\nwait 2\nlook StoryWindow(Clone)\n"
                    + "click LetterClose\nwait 2\nlook StoryWindow(Clone)\nclick Choose2\nwait 1\nclick Next\nwait 1\nclick Next\nwait 3\nlook\nlook AudioManager\n");
                Assert.Contains("text=\"今天也要好好读信。\"", Game.Block(output, "StoryWindow(Clone)", 1));
                Assert.Contains("text=\"有你的信！\"", Game.Block(output, "StoryWindow(Clone)", 2));
                string letter = Game.Block(output, "StoryWindow(Clone)", 3);
                Assert.Contains("Content text=\"见字如面", letter);
                Assert.Contains("女主 animation=观望1反出", letter);
                string choice = Game.Block(output, "StoryWindow(Clone)", 4);
                // The letter must be gone before the choice shows, and there is no third choice
                // button.
                Assert.DoesNotContain("letter(Clone)", choice);
                Assert.Contains("text=\"是朋友寄来的，要回信吗？\"", choice);
                Assert.Contains("Text text=\"离开\"", choice);
                Assert.DoesNotContain("Choose3", choice);
                Assert.DoesNotContain("StoryWindow(Clone)", Game.Block(output, "Canvas(Clone)"));
                // The counter moves from its fresh 50/50 to 50/52 after this story.
                Assert.Contains("text=\"50/52\"", output);
                Assert.Contains("AudioManager sound=BGM(playing)", output);
                // Clicking Choose2 stores 离开 as the choice and 黑天鹅之死 as the next story.
                Assert.Equal("黑天鹅之死", Saved(game).storyName);
                Assert.Equal("离开", Saved(game).choose);
            }
        }

        [Fact]
        public void TheChosenStoryPlaysNextStoppingAndResumingTheMusicAndIsThenCleared()
        {
            using (var game = WithSlots("黑天鹅之死", "敲门"))
            {
                // The look at 1.6 seconds falls in the 敲门 part of the story, with BGM and the 敲门
                // sound both stopped; the later look, after more lines, finds BGM playing again.
                string output = game.Play(Game.Start + "click Plot_1\nwait 1.6\nlook AudioManager\nwait 1.4\n" + Next + "look AudioManager\n" + Next + "look\n" + Next);
                string knock = Game.Block(output, "AudioManager", 1);
                Assert.Contains("AudioManager sound=BGM(stopped)", knock);
                Assert.Contains("sound=敲门(stopped)", knock);
                Assert.Contains("AudioManager sound=BGM(playing)", Game.Block(output, "AudioManager", 2));
                Assert.Contains("text=\"谢谢！\"", output);
                // When the chosen story ends, the choice is cleared to the empty string while the
                // story name is kept.
                Assert.Equal("", Saved(game).choose);
                Assert.Equal("黑天鹅之死", Saved(game).storyName);
            }
        }

        [Fact]
        public void TheDetectiveStageRunsAndEndStageContinuesTheStoryToItsAchievement()
        {
            using (var game = WithSlots("黑天鹅之死"))
            {
                // The script breaks the seal, clicks Frame2 and Smoke, turns the page, then ends
                // the stage and plays the story on to its end.
                string output = game.Play(OpenStory + Next + "look\nclick Seal\nwait 0.5\nclick Frame2\nclick Smoke\nclick NextPage\nlook Proscenium(Clone)\n"
                    + "click EndStage\nwait 3\nlook StoryWindow(Clone)\nlook\n" + Next + "wait 2\nlook\n");
                Assert.Contains("StageEntrancePanel(Clone)\n      Text text=\"撕开封条进入案发现场！\"", output);
                string stage = Game.Block(output, "Proscenium(Clone)");
                Assert.Contains("Introduce text=\"烂苹果剧团台柱\"", stage);
                Assert.Contains("Figure sprite=人物16", stage);
                Assert.Contains("Logo sprite=人物9", stage);
                Assert.Contains("text=\"原来如此，凶手找到了。\"", Game.Block(output, "StoryWindow(Clone)", 1));
                // Taking the text from the last Canvas(Clone) limits these checks to the final
                // look, after the story is over.
                Assert.DoesNotContain("Riddle(Clone)", output.Substring(output.LastIndexOf("Canvas(Clone)")));
                Assert.DoesNotContain("StoryWindow(Clone)", output.Substring(output.LastIndexOf("Canvas(Clone)")));
                Application.persistentDataPath = game.Data;
                // Finishing the story adds an achievement with the story's name and clears the
                // saved story name.
                Assert.Contains(SerializeHandler.GetFile<AchievementData>("a").achievements, a => a.name == "黑天鹅之死");
                Assert.Equal("", Saved(game).storyName);
            }
        }

        [Fact]
        public void WithNoStoryLeftComingSoonPaysFifty()
        {
            // An empty storyName still writes a save, so the slot finds no story and shows the
            // coming-soon panel.
            using (var game = WithSlots(""))
            {
                string output = game.Play(Game.Start + "click Plot_1\nwait 1\nlook\nclick ComingSoonClose\nwait 0.5\nlook\n");
                Assert.Contains("ComingSoonPanel(Clone)", Game.Block(output, "Canvas(Clone)", 1));
                Assert.DoesNotContain("StoryWindow(Clone)", Game.Block(output, "Canvas(Clone)", 1));
                // Closing that panel raises money from the starting 50 to 100.
                Assert.Contains("MonyText text=\"100\"", Game.Block(output, "Canvas(Clone)", 2));
            }
        }

        [Fact]
        public void QuickShowsTheWholeLineAndTheStoryListEndsTheStory()
        {
            using (var game = WithSlots("黑天鹅之死", "离开"))
            {
                // Quick is clicked right after Next with no wait, and the whole line is expected
                // at once. Back then closes the story window and leaves the saved choice
                // unchanged.
                string output = game.Play(OpenStory + "click Next\nclick Quick\nlook StoryWindow(Clone)\nclick Back\nwait 2\nlook\n");
                Assert.Contains("text=\"信纸用完了，明天去文具店挑一张好看的信纸，再慢慢回信。\"", output);
                Assert.DoesNotContain("StoryWindow(Clone)", Game.Block(output, "Canvas(Clone)"));
                Assert.Equal("离开", Saved(game).choose);
            }
            // LoadAllStory reads from the source tree five folders above the test binaries, and
            // the names are expected in this order.
            Application.dataPath = Path.GetFullPath(Path.Combine(System.AppContext.BaseDirectory, "../../../../../src"));
            Assert.Equal(new[] { "1_0", "敲门", "离开", "黑天鹅之死" }, new LoadStoryHandler().LoadAllStory());
        }
    }
}
