/*
 * Drives whole game runs through the Game harness, which plays a newline-separated script of
 * commands such as wait, look, click and quit and returns the printed scene tree as text. The
 * tests cover the first-run loading and intro, skipping to the main menu, the tutorial or role
 * shown on start, the rotation between room and street music, saving on quit and loading on the
 * next start, and the DragonBones build and screen-scaling helpers. Prefs and save files persist
 * inside one Game instance, so a second Play sees what the first wrote. The DragonBones test
 * instead works on a temporary folder and the static Screen size.
 */
using System.IO;
using RoomUnit;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>Issue C: the start, the start screens, audio, saves and the DragonBones helpers.</summary>
    public class StartTests
    {
        [Fact]
        public void TheFirstRunLoadsTheRoomAndShowsTheIntroLaterRunsTheMainMenu()
        {
            using (var game = new Game())
            {
                // The first look comes 0.7 seconds in, while loading is still under way; the
                // second comes at 2 seconds, when the room, door and intro are expected to be up.
                string first = game.Play("wait 0.7\nlook\nwait 1.3\nlook\nlook GameManager\nlook AudioManager\n");
                // The pattern accepts slider values 10 through 28 out of 29, so the bar must be
                // partly but not fully filled at the first look.
                Assert.Matches("LoadInterface\\(Clone\\)\n +Slider value=(1[0-9]|2[0-8])/29", first);
                // Index 2 takes the Canvas block printed by the second look, which is where the
                // intro panel must be showing.
                Assert.Contains("OpenAnimationPanel(Clone)", Game.Block(first, "Canvas(Clone)", 2));
                Assert.Contains("Door(Clone) animation=close", first);
                Assert.Contains("AudioManager sound=主页BGM(playing)", first);
                Assert.Equal("1", game.Pref("Tutorial_1"));
                Assert.Equal("1", game.Pref("Music_Value"));

                // Prefs written by the first run stay in this Game, so this Play counts as a later
                // run and must open the main menu instead of the intro.
                string later = game.Play(Game.Boot + "look\n");
                Assert.Contains("MainMenuPanel(Clone)", later);
                Assert.DoesNotContain("OpenAnimationPanel", later);
            }
        }

        [Fact]
        public void TheIntroJumpsToTheMainMenu()
        {
            using (var game = new Game())
            {
                // Skip is clicked during the intro, and the look that follows must find the main
                // menu with no intro panel left.
                string output = game.Play(Game.Boot + "click Skip\nlook\n");
                Assert.Contains("MainMenuPanel(Clone)", output);
                Assert.DoesNotContain("OpenAnimationPanel", output);
            }
        }

        [Fact]
        public void StartOpensTheTutorialTheFirstTimeAndTheRoleLater()
        {
            using (var game = new Game())
            {
                // With Tutorial_1 set and Tutorial_2 unset, Start opens the first guidance panel
                // and no role.
                game.Prefs("Tutorial_1", 1);
                string tutorial = game.Play(Game.Start + "look\nlook GameManager\nlook AudioManager\n");
                Assert.Contains("FixedForm(Clone)", tutorial);
                // A fresh save shows the 50/50 counter and 50 money.
                Assert.Contains("text=\"50/50\"", tutorial);
                Assert.Contains("MonyText text=\"50\"", tutorial);
                Assert.Contains("Menu Panel(Clone)", tutorial);
                Assert.Contains("BeginnerGuidancePanel_1(Clone)", tutorial);
                Assert.DoesNotContain("Role(Clone)", tutorial);
                Assert.Contains("sound=BGM(playing)", tutorial);

                // Once Tutorial_2 is set, the next start skips the guidance and shows the role
                // playing its xia_gay animation.
                game.Prefs("Tutorial_2", 1);
                string later = game.Play(Game.Start + "look\nlook GameManager\n");
                Assert.DoesNotContain("BeginnerGuidancePanel_1", later);
                Assert.Contains("Role(Clone) animation=xia_gay(playing)", later);
            }
        }

        [Fact]
        public void TheRoomMusicPlaysTwiceThenTheStreetThenAgain()
        {
            using (var game = new Game())
            {
                game.SkipTutorials();
                // Music is sampled at 0, 241 and 361 seconds after start, and the expected order
                // is BGM, then 街道, then BGM again.
                string output = game.Play(Game.Start + "look AudioManager\nwait 241\nlook AudioManager\nwait 120\nlook AudioManager\n");
                // Each match captures the sound name before "(playing)" in output order, so the
                // three groups line up with the three samples.
                var sounds = System.Text.RegularExpressions.Regex.Matches(output, "AudioManager sound=(\\S+)\\(playing\\)");
                Assert.Equal(new[] { "BGM", "街道", "BGM" }, new[] { sounds[0].Groups[1].Value, sounds[1].Groups[1].Value, sounds[2].Groups[1].Value });
            }
        }

        [Fact]
        public void SavesAreWrittenOnQuitAndReadOnTheNextStart()
        {
            using (var game = new Game())
            {
                game.SkipTutorials();
                // Quit writes the player save. persistentDataPath must point at the game's data
                // folder before SerializeHandler reads it, or the read would look elsewhere.
                game.Play(Game.Start + "quit\n");
                Application.persistentDataPath = game.Data;
                // A nonzero outTime shows that quitting wrote a populated player save.
                Assert.NotEqual(0, SerializeHandler.GetFile<PlayerData>("p").outTime);

                // Collection, achievement and money data are written by hand between runs. Entry 1
                // of collectionPropName is expected to show on Node2, and a stored achievement to
                // give Box the 成就框 sprite.
                var collection = new CollectionData();
                collection.collectionPropName[1] = "龙珠";
                SerializeHandler.SerializeToBinary(collection, "c");
                var achievements = new AchievementData();
                achievements.achievements.Add(new AchievementInfo { name = "撸猫大师" });
                SerializeHandler.SerializeToBinary(achievements, "a");
                // Money is stored as a float pref and shown as the whole number 80.
                game.Prefs("Money", 80f);

                string output = game.Play(Game.Start + "look\nlook GameManager\n");
                Assert.Contains("MonyText text=\"80\"", output);
                Assert.Contains("Node2 sprite=龙珠", output);
                Assert.Contains("Box sprite=成就框", output);
            }
        }

        [Fact]
        public void DragonBonesHelpersBuildArmaturesAndScaleToTheScreen()
        {
            // A unique temporary folder becomes Application.dataPath, laid out with
            // Resources/Story/DBData and Resources/Res/DragonBones so that both lookup locations
            // used below can be served.
            string dir = Path.Combine(Path.GetTempPath(), "db-" + System.Guid.NewGuid().ToString("N"));
            // The skeleton JSON names the data Pack, with one armature Box and one animation spin
            // of 24 frames at 24 frames per second.
            string ske = "{\"name\":\"Pack\",\"frameRate\":24,\"armature\":[{\"name\":\"Box\",\"animation\":[{\"name\":\"spin\",\"duration\":24}]}]}";
            Directory.CreateDirectory(Path.Combine(dir, "Resources", "Story", "DBData"));
            Directory.CreateDirectory(Path.Combine(dir, "Resources", "Res", "DragonBones"));
            File.WriteAllText(Path.Combine(dir, "Resources", "Story", "DBData", "Box_ske.json"), ske);
            // The asset file ties dataName Pack to the skeleton through a res: path; the build by
            // name is expected to come back with this Pack data.
            File.WriteAllText(Path.Combine(dir, "Resources", "Story", "DBData", "Box.asset.json"),
                "{\"type\":\"DragonBones.UnityDragonBonesData\",\"dataName\":\"Pack\",\"dragonBonesJSON\":\"res:Story/DBData/Box_ske\"}");
            // Replacing Box with Ball gives Pack2 an armature named Ball, and its texture JSON is
            // an empty object.
            File.WriteAllText(Path.Combine(dir, "Resources", "Res", "DragonBones", "Pack2_ske.json"), ske.Replace("Box", "Ball"));
            File.WriteAllText(Path.Combine(dir, "Resources", "Res", "DragonBones", "Pack2_tex.json"), "{}");
            Application.dataPath = dir;
            try
            {
                var byName = DBHelper.BuildDragonBone("Box", "Box");
                Assert.Equal("Pack", byName.unityData.dataName);
                Assert.Equal("spin", byName.animation.Play("spin").name);
                // Passing an existing GameObject makes the helper build onto it, so the result
                // keeps the name own.
                var byData = DBHelper.BuildDragonBone(byName.unityData, "Box", new GameObject("own"));
                Assert.Equal("own", byData.name);
                // A null data object and an unknown name are both expected to yield null.
                Assert.Null(DBHelper.BuildDragonBone((DragonBones.UnityDragonBonesData)null, "Box"));
                Assert.Null(DBHelper.BuildDragonBone("Missing", "Box"));
                Assert.Equal("Ball", DBHelper.BuildDragonBone("Pack2_ske", "Pack2_tex", "Ball").armature.name);
                // At the 1080x1920 screen a UI scale of 1 stays 1, to three decimals.
                Assert.Equal(1f, DBHelper.GetUIScale(1f), 3);

                // A camera tagged MainCamera is created so that Camera.main exists for the
                // adaptive call and for the size check.
                new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
                var room = new GameObject("room").transform;
                // At the 1080x1920 design size itself the room keeps a scale of one.
                GameAdaptive.ScreenAdaptive(room, 1080, 1920);
                Assert.Equal(Vector3.one, room.localScale);
                // For 1125x2436 the expected camera size 12.18 equals 2436/200, and the expected
                // height scale 1.26875 equals 2436/1920.
                Screen.width = 1125;
                Screen.height = 2436;
                GameAdaptive.ScreenAdaptive(room, 1080, 1920);
                Assert.Equal(12.18f, Camera.main.orthographicSize, 0.001f);
                Assert.Equal(1.26875f, room.localScale.y, 0.001f);
                var view = new GameObject("view");
                view.transform.localScale = new Vector3(2, 2, 2);
                view.AddComponent<DBScaleHelper>();
                // One engine step lets DBScaleHelper run; the expected 2.5375 equals the existing
                // scale 2 times 1.26875.
                Engine.Step(0.01f);
                Assert.Equal(2.5375f, view.transform.localScale.y, 0.001f);
            }
            finally
            {
                // Screen size is static, so it is put back to 1080x1920 for other tests, and the
                // temporary folder is removed even when an assert fails.
                Screen.width = 1080;
                Screen.height = 1920;
                Directory.Delete(dir, true);
            }
        }
    }
}
