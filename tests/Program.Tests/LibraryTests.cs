/*
 * Calls the game's library classes directly in the test process: CSV and bundle reading, width
 * conversion, file writing, package framing, events, the timer extension and achievements. The
 * constructor points Application's static paths into a fresh temporary folder, so files the code
 * reads or writes land there and are deleted on Dispose. Those paths and Console.Out are
 * process-wide statics that tests change, which is why the assembly attribute turns off parallel
 * test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Server;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    /// <summary>The calls job 32 offers, each through the game's own code, in this process.</summary>
    public class LibraryTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test has its own folder, and a version or
        /// achievement file from one test never reaches another.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "lib-" + Guid.NewGuid().ToString("N"));

        public LibraryTests()
        {
            Directory.CreateDirectory(_dir);
            Application.persistentDataPath = _dir;
            Application.dataPath = _dir;
            // StreamingAssets sits inside the same folder, so ExcelHandler finds the files the
            // test writes under it.
            Application.streamingAssetsPath = Path.Combine(_dir, "StreamingAssets");
        }

        public void Dispose() { Directory.Delete(_dir, true); }

        /// <summary>
        /// Runs the action with Console.Out swapped for a StringWriter and returns what it printed.
        /// The finally block restores the old writer even when the action throws, so later output
        /// still reaches the console.
        /// </summary>
        static string Captured(Action action)
        {
            var old = Console.Out;
            var sw = new StringWriter();
            Console.SetOut(sw);
            try { action(); } finally { Console.SetOut(old); }
            return sw.ToString();
        }

        [Fact]
        public void FileHandlerReadsRecordsConvertsWidthsAndWritesFiles()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "Resources", "CSV"));
            File.WriteAllText(Path.Combine(_dir, "Resources", "CSV", "letters.csv"),
                "甲,2008-05-01,1,hello, world\n乙,2008-06-02,3,first\nsecond\nthird\n丙,2008-07-03,1,last\n");
            var records = FileHandler.OnReadResExcel("letters");
            Assert.Equal(3, records.Count);
            Assert.Equal("hello, world", records[0].content);
            Assert.Equal("2008-05-01", records[0].timer);
            Assert.Equal("first\nsecond\nthird", records[1].content);
            Assert.Equal("丙", records[2].name);
            // A missing file gives null, not an empty list.
            Assert.Null(FileHandler.OnReadResExcel("missing"));

            string wide = FileHandler.ToSBC("Page 1!");
            // ToSBC widens printable ASCII, and the space becomes U+3000. ToDBC undoes it, and \n
            // and \t pass through unchanged.
            Assert.Equal("Ｐａｇｅ\u3000１！", wide);
            Assert.Equal("Page 1!", FileHandler.ToDBC(wide));
            Assert.Equal("Ａ\n\tＢ", FileHandler.ToSBC("A\n\tB"));

            // The chunks are written one after another to u/ab under persistentDataPath: {1,2} and
            // {3} give {1,2,3}.
            FileHandler.OnWriteAB("ab", new List<byte[]> { new byte[] { 1, 2 }, new byte[] { 3 } });
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(_dir, "u", "ab")));

            Application.version = "1.0";
            // A second call with another version leaves the first version written in the file.
            FileHandler.CheckVersionsFile();
            Application.version = "2.0";
            FileHandler.CheckVersionsFile();
            Assert.Equal("1.0", File.ReadAllText(Path.Combine(_dir, "u", "version")));
            File.WriteAllText(Path.Combine(_dir, "u", "md5.csv"), "a,1");
        }

        [Fact]
        public void FileHandlerReadsTheLinesOfABundle()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "c"));
            // Builds a zip at c/csv_ab with one entry. Both readers are coroutines, run to the end
            // by calling MoveNext until it returns false.
            using (var zip = ZipFile.Open(Path.Combine(_dir, "c", "csv_ab"), ZipArchiveMode.Create))
            using (var w = new StreamWriter(zip.CreateEntry("table.csv").Open()))
                w.Write("a,1\nb,2");
            foreach (var read in new Func<System.Collections.IEnumerator>[] { FileHandler.ReadAB, FileHandler.ReadFile })
            {
                string output = Captured(() => { var e = read(); while (e.MoveNext()) { } });
                // Dropping \r makes the check hold whatever line ending the console writes. The
                // output must end with 1 and then the entry's two lines.
                Assert.EndsWith("1\na,1\nb,2\n", output.Replace("\r", ""));
            }
        }

        [Fact]
        public void ExcelHandlerSkipsTheHeaderKeepsCommasAndWritesCsv()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "StreamingAssets", "Excel"));
            File.WriteAllText(Path.Combine(_dir, "StreamingAssets", "Excel", "t.csv"), "name,id,timer,content\nA,1,9:00,x,y\nB,2,10:00,z\n");
            // The header row is skipped. Columns are name, id, timer and content, and commas past
            // the fourth column stay in content.
            var rows = ExcelHandler.OnReadExcel("t.csv");
            Assert.Equal(2, rows.Count);
            Assert.Equal("x,y", rows[0].content);
            Assert.Equal("1", rows[0].id);
            Assert.Equal("z", rows[1].content);
            Assert.Null(ExcelHandler.OnReadExcel("none.csv"));

            ExcelHandler.OnWriteCsv("out.csv", new List<string> { "a,b", "c" });
            // Reading the file back as UTF-8 shows that a line with a comma is written as one
            // line, not split.
            Assert.Equal(new[] { "a,b", "c" }, File.ReadAllLines(Path.Combine(_dir, "u", "out.csv"), Encoding.UTF8));
        }

        [Fact]
        public void PackagesAreFramedAndReassembled()
        {
            // Each frame starts with a four-byte length that counts the bytes after it, so a
            // 54-byte frame would hold 50.
            byte[] one = PksHelper.ProcessSendPkg(ProtocolFlag.MESSAGEBOARD, new ProtocolPkg { cmd = "update" });
            byte[] two = PksHelper.ProcessSendPkg(ProtocolFlag.HOMEGIFT, new ProtocolPkg { cmd = "gift", pkg = new GiftPkg { ticks = 42 } });
            Assert.Equal(one.Length - 4, BitConverter.ToInt32(one, 0));

            var receive = new ReceivePkg();
            var got = new List<CmdPackge>();
            // Data is copied in at receive.Offset. After 10 bytes ParseMsg has no full frame and
            // keeps them, and the rest completes exactly one package.
            Array.Copy(one, 0, receive.Buffer, receive.Offset, 10);
            receive.ParseMsg(10, got.Add);
            Assert.Empty(got);
            Array.Copy(one, 10, receive.Buffer, receive.Offset, one.Length - 10);
            receive.ParseMsg(one.Length - 10, got.Add);
            Assert.Single(got);
            Assert.Equal(ProtocolFlag.MESSAGEBOARD, got[0].flag);
            Assert.Equal("update", got[0].pkg.cmd);

            var both = new byte[one.Length + two.Length];
            one.CopyTo(both, 0);
            two.CopyTo(both, one.Length);
            // Two frames arriving in one read give two packages, three in all, and Offset returns
            // to 0 once no partial frame is left.
            Array.Copy(both, 0, receive.Buffer, receive.Offset, both.Length);
            receive.ParseMsg(both.Length, got.Add);
            Assert.Equal(3, got.Count);
            Assert.Equal(ProtocolFlag.HOMEGIFT, got[2].flag);
            Assert.Equal(42, ((GiftPkg)got[2].pkg.pkg).ticks);
            Assert.Equal(0, receive.Offset);

            var page = new MsgPkg(100);
            for (int i = 0; i < 100; i++) page.msg[i] = new string('字', 35);
            byte[] large = PksHelper.ProcessSendPkg(ProtocolFlag.MESSAGEBOARD, new ProtocolPkg { cmd = "update", pkg = page });
            // Each pass copies at most receive.Size bytes, the free space. The loop also stops if
            // Size reaches 0, so a frame that never fits cannot keep it spinning.
            for (int sent = 0; sent < large.Length && receive.Size > 0; )
            {
                int len = Math.Min(receive.Size, large.Length - sent);
                Array.Copy(large, sent, receive.Buffer, receive.Offset, len);
                receive.ParseMsg(len, got.Add);
                sent += len;
            }
            // A fourth package with its last string intact shows the 100-string frame was
            // reassembled across chunks.
            Assert.Equal(4, got.Count);
            Assert.Equal(new string('字', 35), ((MsgPkg)got[3].pkg.pkg).msg[99]);
        }

        [Fact]
        public void EventManagerDispatchesToListenersAndRaisesOnlyOnChange()
        {
            var events = new EventManager();
            var seen = new List<object>();
            EventManager.OnEventHandler handler = (name, obj) => seen.Add(obj);
            events.AddEventListener("e", handler);
            // Only listeners of the dispatched name run, and a removed handler gets nothing, so
            // only 1 is recorded.
            events.DispatchEvent("e", 1);
            events.DispatchEvent("other", 2);
            events.RemoveEventListener("e", handler);
            events.DispatchEvent("e", 3);
            Assert.Equal(new object[] { 1 }, seen);

            var changes = new List<bool>();
            events.OnMouseBottomChange += changes.Add;
            events.OnMouseUpChange += changes.Add;
            // Events fire only on a change. Setting false first raises nothing, true raises once,
            // the repeated true raises nothing, and MouseUp true raises once, giving two trues.
            events.MouseBottom = false;
            events.MouseBottom = true;
            events.MouseBottom = true;
            events.MouseUp = true;
            Assert.Equal(new[] { true, true }, changes);
        }

        [Fact]
        public void GameTimerGivesTheTimeSinceATick()
        {
            long hourAgo = DateTime.Now.AddHours(-1).Ticks;
            // Timer, called on a zero TimeSpan, gives the time from the tick to now. An hour ago
            // yields 1 hour and 0 minutes, as long as the test takes under a minute.
            TimeSpan span = new TimeSpan().Timer(hourAgo);
            Assert.Equal(1, span.Hours);
            Assert.Equal(0, span.Minutes);
        }

        [Fact]
        public void AnAchievementIsAddedOnceAndSaved()
        {
            // Add returns true for a new name and false for a duplicate, and it saves to file "a".
            // The fresh folder means that file held nothing before this test.
            Assert.True(AchievementHelper.Add("撸猫大师"));
            Assert.False(AchievementHelper.Add("撸猫大师"));
            var saved = SerializeHandler.GetFile<AchievementData>("a");
            Assert.Single(saved.achievements);
            Assert.Equal(AchievementStage.Achieve, saved.achievements[0].achievementStage);
        }
    }
}
