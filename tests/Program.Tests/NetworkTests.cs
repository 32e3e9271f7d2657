using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Server;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>Issue H: the message board and the gift, against the game server stand-in on this machine.</summary>
    public class NetworkTests
    {
        const string Board = "MessageBoardPanel(Clone)/";
        /// <summary>
        /// Opens the board from the room: a tap on the phone, then a click on the panel's Enter,
        /// each followed by a short wait.
        /// </summary>
        const string Open = Game.Start + "tap Phone(Clone)\nwait 0.3\nclick " + Board + "panel/Enter\nwait 0.3\n";
        /// <summary>
        /// Each use appends the typed text and a newline.
        /// </summary>
        const string Nickname = "type " + Board + "EditData/Nickname ";
        const string Confirm = "click " + Board + "EditData/Confirm\n";
        const string Message = "type " + Board + "MessageBoard/Input ";
        const string Send = "click " + Board + "MessageBoard/Send\n";
        const string LookBoard = "look " + Board + "MessageBoard\n";
        /// <summary>An address where no server listens.</summary>
        const string NoServer = "--server 127.0.0.9";

        /// <summary>The built stand-in server in a child process on 127.0.0.1:6688 (in a time zone when given), for the life of this object.</summary>
        sealed class GameServer : IDisposable
        {
            readonly Process _process;

            public GameServer(string timeZone = null)
            {
                // Walks up from the test output directory until a folder holds src/Resources, and
                // takes that folder as the root.
                string tests = AppContext.BaseDirectory, root = tests;
                while (!Directory.Exists(Path.Combine(root, "src", "Resources"))) root = Path.GetDirectoryName(root.TrimEnd('/', '\\'));
                // The build's relative path below tests/Program.Tests, such as its configuration
                // folder, is reused under stubs/GameServer to find the matching server build.
                string build = Path.GetRelativePath(Path.Combine(root, "tests", "Program.Tests"), tests);
                string dll = Path.Combine(root, "stubs", "GameServer", build, "Program.dll");
                var psi = new ProcessStartInfo("dotnet", "exec \"" + dll + "\"") { RedirectStandardOutput = true, UseShellExecute = false };
                // TZ sets the time zone of the child process only.
                if (timeZone != null) psi.Environment["TZ"] = timeZone;
                _process = Process.Start(psi);
                // Reading the first line also blocks until the server prints that it is listening.
                Assert.True(_process.StandardOutput.ReadLine()?.StartsWith("listening") == true, "the game server did not start; is port 6688 in use?");
                // The rest of the output is drained in the background and never awaited, so the
                // child's writes do not fill the pipe.
                _process.StandardOutput.ReadToEndAsync();
            }

            /// <summary>Sends the packages on one connection, as the game frames them, and returns the reply to the last.</summary>
            public CmdPackge Send(params (ProtocolFlag flag, ProtocolPkg pkg)[] packages)
            {
                // The 5000 ms receive timeout makes a read throw rather than wait forever for a
                // reply.
                using (var client = new TcpClient("127.0.0.1", 6688) { ReceiveTimeout = 5000 })
                {
                    var stream = client.GetStream();
                    foreach (var p in packages)
                    {
                        byte[] bytes = PksHelper.ProcessSendPkg(p.flag, p.pkg);
                        stream.Write(bytes, 0, bytes.Length);
                    }
                    var receive = new ReceivePkg();
                    CmdPackge reply = null;
                    // Each read fills receive's buffer from its Offset, and ParseMsg calls back
                    // once per whole package. The loop stops after the read that brings the first
                    // one.
                    while (reply == null)
                        receive.ParseMsg(stream.Read(receive.Buffer, receive.Offset, receive.Size), c => reply = c);
                    return reply;
                }
            }

            /// <summary>
            /// The process is killed and waited for, so it has exited before the next test starts
            /// another.
            /// </summary>
            public void Dispose() { _process.Kill(); _process.WaitForExit(); _process.Dispose(); }
        }

        /// <summary>
        /// Builds an upload command that carries one name and one message in the first slot of
        /// MsgPkg's arrays.
        /// </summary>
        static (ProtocolFlag, ProtocolPkg) Upload(string name, string msg)
        {
            var pkg = new MsgPkg();
            pkg.name[0] = name;
            pkg.msg[0] = msg;
            return (ProtocolFlag.MESSAGEBOARD, new ProtocolPkg { cmd = "upload", pkg = pkg });
        }

        /// <summary>A pull: a press arms it, the content goes past the edge and back, the request goes out after a second.</summary>
        static string Pull(int past, int back)
        {
            // The press arms the pull, the first scroll carries the content past the edge, the
            // second brings it back, and the 1.2 s wait covers the second before the request goes
            // out.
            return "press " + Board + "MessageBoard/Input\nscroll " + Board + "MessageBoard/Scroll " + past + "\nscroll " + Board + "MessageBoard/Scroll " + back + "\nwait 1.2\n";
        }

        static string[] Messages(string output)
        {
            // Only lines with " Text text=" inside the first Content block match, so TextName
            // lines are left out; the texts come back in printed order.
            return Regex.Matches(Game.Block(output, "Content"), " Text text=\"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void APostedMessageIsSeenOnASecondClientsFirstPage()
        {
            using (var server = new GameServer())
            using (var first = new Game())
            using (var second = new Game())
            {
                first.SkipTutorials();
                // Thirty-six characters are more than a message may hold.
                string tooLong = new string('长', 36);
                // An empty message and the overlong one are sent after the first message;
                // afterwards the board is left with Return and the panel with Close.
                string posting = first.Play(Open + Nickname + "小明\n" + Confirm + Message + "你好\n" + Send + Message + "\n" + Send +
                    Message + tooLong + "\n" + Send + "wait 0.3\n" + LookBoard +
                    "click " + Board + "MessageBoard/Return\nclick " + Board + "panel/Close\nlook\n", "--realtime");
                // The refused text stays in the input box.
                Assert.Contains("Input input=\"" + tooLong + "\"", posting);
                Assert.DoesNotContain("MessageBoardPanel", Game.Block(posting, "Canvas(Clone)"));

                second.SkipTutorials();
                second.Prefs("nickname", "小红");
                string reading = second.Play(Open + LookBoard, "--realtime");
                // The second client sees only the first message, so the empty and overlong ones
                // were never posted.
                Assert.Equal(new[] { "你好" }, Messages(reading));
                Assert.Contains("TextName text=\"小明\"", reading);
            }
        }

        [Fact]
        public void ANicknameIsRefusedWhenEmptyTooLongOrListed()
        {
            using (var game = new Game())
            {
                game.SkipTutorials();
                string confirm = Confirm + "look MessageBoardPanel(Clone)\n";
                // Confirm is tried empty, with eleven characters, and with a listed word. It is
                // then pressed again with the warning still in the box, and finally tried with ten
                // characters.
                string output = game.Play(Open + confirm + Nickname + "一二三四五六七八九十一\n" + confirm +
                    Nickname + "大笨蛋\n" + confirm + confirm + Nickname + "一二三四五六七八九十\n" + confirm, NoServer);
                Assert.Contains("Nickname input=\"\"", Game.Block(output, "EditData", 1));
                Assert.Contains("Nickname input=\"昵称过长\"", Game.Block(output, "EditData", 2));
                Assert.Contains("Nickname input=\"非法关键字\"", Game.Block(output, "EditData", 3));
                // A second confirm with the warning text in the box is refused as well.
                Assert.Contains("Nickname input=\"非法关键字\"", Game.Block(output, "EditData", 4));
                // Only the four refused tries print EditData, so the fifth confirm left the editor
                // and opened the board.
                Assert.Equal(4, Regex.Matches(output, "EditData").Count);
                Assert.Contains("MessageBoard\n", output);
                Assert.Equal("一二三四五六七八九十", game.Pref("nickname"));
            }
        }

        [Fact]
        public void PullingDownBringsNewerMessagesAndPullingUpOlderOnes()
        {
            using (var server = new GameServer())
            using (var game = new Game())
            {
                // All seven packages go over one connection. The returned reply to the update is
                // not used.
                server.Send(Upload("a", "1"), Upload("a", "2"), Upload("a", "3"), Upload("a", "4"), Upload("a", "5"), Upload("a", "6"),
                    (ProtocolFlag.MESSAGEBOARD, new ProtocolPkg { cmd = "update" }));
                game.SkipTutorials();
                game.Prefs("nickname", "小明");
                // Five entries put the bottom edge at 1204 (MessageBoardPanel's distance), the sixth at 1684.
                string output = game.Play(Open + LookBoard + Message + "7\n" + Send + Pull(-500, 0) + Pull(1934, 1724) + LookBoard, "--realtime");
                // The first page holds the five newest of the six seeded messages, newest first.
                Assert.Equal(new[] { "6", "5", "4", "3", "2" }, Messages(output));
                // After a pull down and a pull up, the last board look holds the new message 7 and
                // the oldest, 1.
                Assert.Equal(new[] { "7", "6", "5", "4", "3", "2", "1" }, Messages(output.Substring(output.LastIndexOf("MessageBoard\n"))));
            }
        }

        [Fact]
        public void WithoutAServerTheErrorShowsAfterThreeSeconds()
        {
            using (var game = new Game())
            {
                game.SkipTutorials();
                game.Prefs("nickname", "小明");
                string output = game.Play(Open + "wait 2.6\nlook " + Board + "errorText\nwait 0.2\nlook " + Board + "errorText\n", NoServer);
                // Only the look at 2.8 s shows the error; the look at 2.6 s comes before the three
                // seconds pass.
                Assert.Single(Regex.Matches(output, "errorText text=\"网络连接超时\""));
            }
        }

        /// <summary>A time zone whose local hour is now the given one (the Etc zones' signs are reversed).</summary>
        static string ZoneAt(int hour)
        {
            // Adding 36 keeps the dividend positive, and the offset falls from −12 to 11. For hour
            // 19 at UTC 10 it is (19 − 10 + 36) % 24 − 12 = 9, so the zone is Etc/GMT-9, UTC+9;
            // for hour 15 at UTC 20 it is −5, so the zone is Etc/GMT+5.
            int offset = (hour - DateTime.UtcNow.Hour + 36) % 24 - 12;
            return "Etc/GMT" + (offset <= 0 ? "+" : "-") + Math.Abs(offset);
        }

        /// <summary>
        /// The game and the server in one time zone, the last gift two days ago: the room for 22 s, a tap on the gift.
        /// A request that goes out while the game still connects is lost; the game asks again every 10 s.
        /// </summary>
        static string GiftAt(int hour)
        {
            string zone = ZoneAt(hour);
            using (var server = new GameServer(zone))
            using (var game = new Game { TimeZone = zone })
            {
                game.SkipTutorials();
                game.Prefs("PhysicalPower", 30f);
                Application.persistentDataPath = game.Data;
                // The last gift time is saved two days back, so a gift is due when the room opens.
                SerializeHandler.SerializeToBinary(new PlayerData { takeOutTimer = DateTime.Now.AddDays(-2).Ticks }, "p");
                // The 22 s wait covers more than one 10 s retry, so a request lost while the game
                // connects is sent again.
                return game.Play(Game.Start + "wait 22\nlook Gift(Clone)\ntap Gift(Clone)\nwait 0.5\nlook Gift(Clone)\nlook FixedForm(Clone)\n", "--realtime");
            }
        }

        [Fact]
        public void AtAMealHourTheGiftShowsFoodWhoseTapGivesTwentyAndOutsideItNone()
        {
            string meal = GiftAt(19);
            Assert.Contains("Food sprite=压缩饼干", Game.Block(meal, "Gift(Clone)", 1));
            Assert.DoesNotContain("Food", Game.Block(meal, "Gift(Clone)", 2));
            // The tapped food gives twenty, so the power goes from the 30 set in GiftAt to 50.
            Assert.Contains("text=\"50/50\"", meal);

            string afternoon = GiftAt(15);
            Assert.DoesNotContain("Food", afternoon);
            // Outside a meal hour the power stays at the 30 it started with.
            Assert.Contains("text=\"30/50\"", afternoon);
        }
    }
}
