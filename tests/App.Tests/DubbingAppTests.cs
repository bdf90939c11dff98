/*
 * Plays the dubbing app through the UIDemo scene with canned replies: Account registers the server
 * answers of one level-5 account, Raw puts small media under Replies, and Dub and DubClip record
 * lines with a score set through STUB_VOICE_SCORE. Each test starts the scene, taps UI objects by
 * hierarchy path, advances game time with Run and checks the requests seen by Sent and the texts
 * on screen. They cover launch routing, sign-up, level choice, the menu tabs, watching a clip,
 * dubbing line by line, the score report and its preview, sharing, and the paged works list with
 * edit, delete and reopening a saved work.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace App.Tests
{
    /// <summary>The dubbing app (scene UIDemo), jobs A1–A11 of shared/jobs/jobs-A.md.</summary>
    public class DubbingAppTests : AppTest
    {
        /// <summary>
        /// Reg is the sign-up form and PV the player screen with its info bar VI and panels O1
        /// (clip info), O2 (line list) and O3 (report); Line is completed with a row index, and Row
        /// is a works row indexed as [i].
        /// </summary>
        const string Reg = "Canvas/Register/", PV = "Canvas/PlayVideoUI/", VI = PV + "VideoInfo/", O1 = PV + "Obj/Obj1/",
            O2 = PV + "Obj/Obj2/", O3 = PV + "Obj/Obj3/", Line = O2 + "scrollRect/DubbingContent/DubbingItem",
            Works = "Canvas/DubbingListUI/", Scroll = Works + "ScrollView", Row = Scroll + "/Viewport/Content/ItemPrefab1(Clone)";

        /// <summary>
        /// Reads the Text component of the object at the path; the object must exist.
        /// </summary>
        static string Text(string path) { return Player.Find(path).GetComponent<Text>().text; }

        /// <summary>
        /// Writes 64 zero bytes at that path under Replies, creating its folder, so a download of
        /// that file name is answered.
        /// </summary>
        void Raw(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Replies, path)));
            File.WriteAllBytes(Path.Combine(Replies, path), new byte[64]);
        }

        /// <summary>
        /// A start-screen clip with Chinese name cn, English name EN plus id, and cover c plus
        /// id.png.
        /// </summary>
        static object Clip(string id, string cn) { return new { video_id = id, video_name_cn = cn, video_name_en = "EN" + id, video_img = "http://media.example/img/c" + id + ".png" }; }

        /// <summary>
        /// Line no of total: one second long, starting at second no, with English text Line plus no
        /// and the Chinese text built from no.
        /// </summary>
        static object Section(int no, int total) { return new { section_no = no, section_total = total, section_text_en = "Line " + no, section_text_cn = "句" + no, section_duration = 1, section_orign_sound = "http://media.example/s.wav", section_start = no }; }

        /// <summary>The replies of a level-5 account's menu: can dub unless told, clips 7 and 8 with 2 and 1 lines.</summary>
        void Account(int isBind = 1, string enable = "1")
        {
            // isBind 1 gives a bound account at level 5; isBind 0 gives level 0 unbound, which
            // launch routes to sign-up.
            Reply("api/user/init", Ok(new { user_level = isBind == 1 ? "5" : "0", is_bind = isBind }));
            // enable is the isEnableDubbing answer; 1 shows the dub button.
            Reply("api/user/isEnableDubbing", Ok(enable));
            Reply("api/index", Ok(new { recomment = new { video_id = "7" }, list = new[] { Clip("7", "佩奇"), Clip("8", "冰雪") } }));
            foreach (string id in new[] { "7", "8" })
            {
                // Each clip's detail points at v plus id.mp4, which Raw then serves, with rank 3.
                Reply("api/video/detail@video_id=" + id, Ok(new { video_name_cn = "片" + id, video_desc = "说明" + id, video_url = "http://media.example/v" + id + ".mp4", video_rank = 3 }));
                Raw("v" + id + ".mp4");
            }
            // Clip 7 has two lines and clip 8 one, which is why DubClip dubs rows 0 and 1 for 7
            // and row 0 for 8.
            Reply("api/video/dubbing@video_id=7", Ok(new[] { Section(1, 2), Section(2, 2) }));
            Reply("api/video/dubbing@video_id=8", Ok(new[] { Section(1, 1) }));
            Reply("api/video/getPreVideo", Ok(new { pre_video = "http://media.example/pre.mp4" }));
            Raw("pre.mp4");
            Reply("api/user/preRank", Ok(1));
            Reply("api/getCity", Ok(new[] { new { id = "1", name = "北京" }, new { id = "2", name = "上海" } }));
            // Two level groups of three: SelectUI Level2/Item1 is the second item of the second
            // group, id 5.
            Reply("api/getAllLevel", Ok(new[] { new { list = new[] { new { id = "1", level = "A" }, new { id = "2", level = "B" }, new { id = "3", level = "C" } } }, new { list = new[] { new { id = "4", level = "D" }, new { id = "5", level = "E" }, new { id = "6", level = "F" } } } }));
            Reply("api/user/setLevel", Ok(null));
        }

        /// <summary>Dubs the given rows of the open line list, each scored by the "voice".</summary>
        static void Dub(int score, params int[] rows)
        {
            // The score goes through the environment, so every line dubbed afterwards is scored
            // with it.
            Environment.SetEnvironmentVariable("STUB_VOICE_SCORE", score.ToString());
            foreach (int row in rows)
            {
                Tap(Line + row + "/Voice");
                // Each row is given 3 s of game time before the next one is tapped.
                Run(3);
            }
        }

        /// <summary>Opens clip 7 or 8 from the start screen, opens its lines and dubs them all.</summary>
        void DubClip(string id, int score)
        {
            // Clip 7 is the first start-screen item and clip 8 the second, in the order of the
            // api/index reply.
            Tap("Canvas/StartUI/contentObj/Item" + (id == "7" ? 0 : 1));
            Run(0.5f);
            Tap(O1 + "debbing");
            Run(0.5f);
            Dub(score, id == "7" ? new[] { 0, 1 } : new[] { 0 });
        }

        [Theory]
        [InlineData(0, "3", "Canvas/Register")]
        [InlineData(1, "0", "Canvas/SelectUI")]
        [InlineData(1, "3", "Canvas/StartUI")]
        public void LaunchRoutesByUserInit(int isBind, string level, string shown)
        {
            // Unbound goes to sign-up whatever the level; bound with level 0 to level choice;
            // bound with a level to the start screen, the only case with the menu bar.
            Reply("api/user/init", Ok(new { user_level = level, is_bind = isBind }));
            Start("UIDemo");
            Assert.True(Shown(shown), Show());
            Assert.Equal(shown == "Canvas/StartUI", Shown("Canvas/MenuUI"));
            // The first init carries the device token and the asset-bundle platform.
            Assert.Equal("stub-device", Sent("api/user/init")[0].Headers["ACCESS-TOKEN"]);
            Assert.Equal("windows", Sent("api/user/init")[0].Field("app_assetbundle"));
        }

        /// <summary>A2, with the mends: a refused code request shows why and frees Get, a new city drops the school picked before, a bind without a picked city is sent (the server's message shows), and a retry keeps the picked avatar.</summary>
        [Fact]
        public void SignUpBindsTheAccount()
        {
            Account(isBind: 0);
            Reply("api/getSchool@city_id=2", Ok(new[] { new { id = "11", name = "一小" }, new { id = "12", name = "二小" } }));
            Reply("api/sendSms", Ok(null));
            // The bind with code 0000 is refused with a message; any other code succeeds.
            Reply("api/user/bind@code=0000", new { errorcode = 1, msg = "验证码错误" });
            Reply("api/user/bind", Ok(null));
            string avatar = Path.Combine(Data, "head.png");
            File.WriteAllBytes(avatar, new byte[] { 1, 2, 3, 4, 5 });
            Start("UIDemo");
            // Ten digits fail the local phone check before any request is sent.
            Player.Type(Reg + "Phone", "1380013800");
            Tap(Reg + "RegisterBtn");
            Assert.Equal("手机号不符合规范！", Text(Reg + "PromptBG/PromptDesc"));
            Tap(Reg + "PromptBG");
            // This number's code request is refused with errorcode 3: the prompt shows the
            // server's message and Get goes back to its label instead of counting down.
            Reply("api/sendSms@mobile=13800138001", new { errorcode = 3, msg = "发送太频繁" });
            Player.Type(Reg + "Phone", "13800138001");
            Tap(Reg + "Get");
            Run(0.5f);
            Assert.Equal(new[] { "发送太频繁", "获取注册码" }, new[] { Text(Reg + "PromptBG/PromptDesc"), Text(Reg + "CodeTime") });
            Tap(Reg + "PromptBG");
            Player.Type(Reg + "Phone", "13800138000");
            Tap(Reg + "Get");
            Run(1.5f);
            // Index 1, because the refused request for 13800138001 is index 0.
            Assert.Equal("13800138000", Sent("api/sendSms")[1].Field("mobile"));
            // 1.5 s into the countdown its label shows 58.
            Assert.Equal("58秒后重发", Text(Reg + "CodeTime"));
            Tap(Reg + "HeadIconBtn");
            Tap(Reg + "SelectBG/PicBtn");
            // The album result arrives as a native message to Canvas carrying the image path.
            Player.UnitySendMessage("Canvas", "AlbumResult", avatar);
            Player.Type(Reg + "VerCode", "0000");
            Tap(Reg + "RegisterBtn");
            Run(0.5f);
            // No city is picked yet, so city_id goes out empty and the server's refusal is shown.
            Assert.Equal("", Sent("api/user/bind")[0].Field("city_id"));
            Assert.Equal("验证码错误", Text(Reg + "PromptBG/PromptDesc"));
            Tap(Reg + "PromptBG");
            Tap(Reg + "CityList");
            Tap(Reg + "CityUI/CityContent/TextPrefab(Clone)[1]");
            // 0.5 s lets getSchool@city_id=2 answer before the school list is opened.
            Run(0.5f);
            Tap(Reg + "SchoolList");
            Tap(Reg + "SchoolUI/SchoolContent/TextPrefab(Clone)[1]");
            Assert.Equal("上海", Text(Reg + "CityName"));
            Assert.Equal("二小", Text(Reg + "SchoolName"));
            Tap(Reg + "CityList");
            // Switching to the other city clears the school picked for the first.
            Tap(Reg + "CityUI/CityContent/TextPrefab(Clone)[0]");
            Assert.Equal(new[] { "北京", "" }, new[] { Text(Reg + "CityName"), Text(Reg + "SchoolName") });
            Tap(Reg + "CityList");
            Tap(Reg + "CityUI/CityContent/TextPrefab(Clone)[1]");
            Run(0.5f);
            Tap(Reg + "SchoolList");
            Tap(Reg + "SchoolUI/SchoolContent/TextPrefab(Clone)[1]");
            // 60 s lets the code countdown run out so CodeTime shows its label again.
            Run(60);
            Assert.Equal("获取注册码", Text(Reg + "CodeTime"));
            Player.Type(Reg + "VerCode", "1234");
            Tap(Reg + "RegisterBtn");
            Run(0.5f);
            var bind = Sent("api/user/bind")[1];
            // The retry carries the city and school picked last and the new code.
            Assert.Equal(new[] { "2", "12", "1234" }, new[] { bind.Field("city_id"), bind.Field("school_id"), bind.Field("code") });
            // The avatar picked before the refused bind is still sent, byte for byte.
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, bind.Files["head_img"]);
            // After binding, level choice opens and the form is gone.
            Assert.True(Shown("Canvas/SelectUI/Level2/Item1"), Show());
            Assert.False(Shown("Canvas/Register"));
        }

        /// <summary>A3.</summary>
        [Fact]
        public void ChoosingALevelOpensTheMenu()
        {
            Account();
            // Overrides Account's init so the bound account has level 0 and launch opens level
            // choice.
            Reply("api/user/init", Ok(new { user_level = "0", is_bind = 1 }));
            Start("UIDemo");
            Tap("Canvas/SelectUI/Level2/Item1");
            Run(0.5f);
            // Level2/Item1 maps to id 5 through getAllLevel, and the menu list is then requested
            // for that level.
            Assert.Equal("5", Sent("api/user/setLevel")[0].Field("level_id"));
            Assert.Equal("5", Sent("api/index")[0].Field("user_level"));
            Assert.True(Shown("Canvas/MenuUI") && Shown("Canvas/StartUI/contentObj/Item1") && !Shown("Canvas/SelectUI"), Show());
        }

        /// <summary>A4: the tabs switch screens, each entry to the menu asks isEnableDubbing, which shows or hides the dub button.</summary>
        [Theory]
        [InlineData("1")]
        [InlineData("0")]
        public void MenuTabsAndTheDubButton(string enable)
        {
            Account(enable: enable);
            Reply("api/user/recordList", Ok(new object[0]));
            Start("UIDemo");
            Tap("Canvas/MenuUI/works");
            Run(0.5f);
            Assert.True(Shown(Works) && !Shown("Canvas/StartUI") && Shown("Canvas/MenuUI/works/liang"), Show());
            Tap("Canvas/MenuUI/voice");
            Run(0.5f);
            Assert.True(!Shown(Works) && Shown("Canvas/StartUI") && Shown("Canvas/MenuUI/voice/liang"), Show());
            // isEnableDubbing is asked at launch and again on returning to the voice tab.
            Assert.Equal(2, Sent("api/user/isEnableDubbing").Length);
            Tap("Canvas/StartUI/contentObj/Item0");
            Run(0.5f);
            // The clip info shows either the dub button or DubbingDesc, by the enable answer.
            Assert.Equal(enable == "1", Shown(O1 + "debbing"));
            Assert.Equal(enable != "1", Shown(O1 + "DubbingDesc"));
        }

        /// <summary>A5.</summary>
        [Fact]
        public void StartScreenShowsTheClipsOfMyLevel()
        {
            Account();
            Start("UIDemo");
            // The item name is the Chinese name, a newline, then the English one.
            Assert.Equal("冰雪\nEN8", Text("Canvas/StartUI/contentObj/Item1/Name"));
            Assert.Contains("[image c8.png]", Show("Canvas/StartUI/contentObj/Item1"));
            Tap("Canvas/StartUI/contentObj/Item1");
            Run(0.5f);
            Assert.Equal("8", Sent("api/video/detail")[0].Field("video_id"));
            Assert.True(Shown(PV) && !Shown("Canvas/StartUI"), Show());
            Tap(VI + "Return");
            // The new index reply is set before the level change, so the reloaded start screen
            // holds clip 9 only and Item1 is hidden.
            Reply("api/index", Ok(new { recomment = new { video_id = "9" }, list = new[] { Clip("9", "新") } }));
            Tap("Canvas/StartUI/LevelBtn");
            Run(0.5f);
            Tap("Canvas/SelectUI/Level1/Item0");
            Run(0.5f);
            Assert.True(Text("Canvas/StartUI/contentObj/Item0/Name") == "新\nEN9" && !Shown("Canvas/StartUI/contentObj/Item1"), Show());
        }

        /// <summary>A6: the clip's info, the player and its controls; the mend: the clip is started once.</summary>
        [Fact]
        public void WatchAClip()
        {
            Account();
            Start("UIDemo");
            // With logging on, starting the clip logs a video finalPath line; exactly one must
            // appear.
            GlobalVars.IsOpenLog = true;
            string log = Output(() => { Tap("Canvas/StartUI/contentObj/Item0"); Run(0.5f); });
            Assert.Single(log.Split('\n'), l => l.StartsWith("video finalPath"));
            Assert.Equal(new[] { "片7", "说明7" }, new[] { Text(O1 + "name"), Text(O1 + "desc") });
            // video_rank 3 shows the One mark on three of the five stars.
            Assert.Equal(3, Enumerable.Range(0, 5).Count(i => Shown(VI + "star/Item" + i + "/One")));
            Assert.Contains("[raw v7.mp4]", Show(VI + "rawImage"));
            VoidVideoPlayer player = Player.Find(VI + "rawImage").GetComponent<VoidVideoPlayer>();
            Tap(VI + "Pause");
            Assert.False(player.isPlaying);
            Tap(VI + "Play");
            Assert.True(player.isPlaying);
            // The slider drag is done by hand: pointer down, value 0.5, pointer up, which seeks to
            // half of the STUB_VIDEO_SECONDS default of 10 s while playback goes on.
            var touch = Player.Find(VI + "Process").GetComponent<SliderTouchCheck>();
            touch.OnPointerDown(new PointerEventData());
            touch.GetComponent<Slider>().value = 0.5f;
            touch.OnPointerUp(new PointerEventData());
            Assert.Equal(5f, player.time, 1);
            Assert.True(player.isPlaying);
            Run(1.5f);
            // Times read minutes then seconds: 5 s plus 1.5 s gives 0'6'', and the total is
            // 0'10''.
            Assert.Equal(new[] { "0'6''", "0'10''" }, new[] { Text(VI + "CurTime"), Text(VI + "TotalTime") });
            // 5 more seconds pass the 10 s end, so END is raised and playing stops; Play then
            // plays from the start, so 1.5 s later it reads 0'1''.
            Run(5);
            Tap(VI + "Play");
            Run(1.5f);
            Assert.True(player.isPlaying && Text(VI + "CurTime") == "0'1''", Text(VI + "CurTime"));
            // Scale hides the Obj panels and a second tap brings them back.
            Tap(VI + "Scale");
            Assert.False(Shown(PV + "Obj"));
            Tap(VI + "Scale");
            Assert.True(Shown(O1 + "name"));
            Tap(VI + "Return");
            Run(0.5f);
            Assert.True(!Shown(PV) && Shown("Canvas/StartUI"), Show());
        }

        /// <summary>A7, with the mends: a row's pause stops the recording's playback, a row hidden while its
        /// reference audio plays can dub again, and ten lines fill the ten rows.</summary>
        [Fact]
        public void DubLineByLine()
        {
            Account();
            Start("UIDemo");
            Tap("Canvas/StartUI/contentObj/Item0");
            Run(0.5f);
            Tap(O1 + "debbing");
            Run(0.5f);
            Assert.Equal("7", Sent("api/video/dubbing")[0].Field("video_id"));
            Assert.Equal(new[] { "1/2", "Line 1\n句1", "1s" }, new[] { Text(Line + "0/CurAudioPro"), Text(Line + "0/Desc"), Text(Line + "0/Slider/num") });
            Assert.False(Shown(Line + "0/Play"));
            // Voice is tapped and the list left at once while the row's reference audio plays;
            // after 3 s the row must dub again.
            Tap(Line + "0/Voice");
            Tap(O2 + "DubbingReturn");
            Run(3);
            Tap(O1 + "debbing");
            Run(0.5f);
            Dub(85, 0);
            // The score set by Dub becomes the row's score.
            Assert.Equal("85", Text(Line + "0/Score"));
            // LookDubbing stays disabled while a line of the clip is undubbed; with row 1 done it
            // turns on.
            Assert.False(Player.Find(O2 + "LookDubbing").GetComponent<Button>().interactable);
            Tap(Line + "0/Play");
            Assert.True(Shown(Line + "0/Play/Pause"));
            // Pausing a row's playback must stop the recording's playback, which RecognizeVoice
            // logs.
            Assert.Contains("RecognizeVoice: playback stopped", Output(() => Tap(Line + "0/Play/Pause")));
            Tap(O2 + "DubbingReturn");
            // Leaving with dubbed lines asks first; PromptContinue stays on the list and
            // PromptSave leaves.
            Assert.True(Shown(PV + "PromptObj"), Show());
            Tap(PV + "PromptObj/PromptContinue");
            Dub(85, 1);
            Assert.True(Player.Find(O2 + "LookDubbing").GetComponent<Button>().interactable);
            // Clip 8 now has ten lines; row 9 showing its Desc means all ten rows are filled.
            Reply("api/video/dubbing@video_id=8", Ok(Enumerable.Range(1, 10).Select(n => Section(n, 10))));
            Tap(O2 + "DubbingReturn");
            Tap(PV + "PromptObj/PromptSave");
            Run(0.5f);
            Tap("Canvas/StartUI/contentObj/Item1");
            Run(0.5f);
            Tap(O1 + "debbing");
            Run(0.5f);
            Assert.True(Shown(Line + "9/Desc"), Show(O2));
        }

        /// <summary>A7/A8 mend: the lines of a video dubbed before don't count in the next video's score.</summary>
        [Fact]
        public void ReportScoresOnlyTheLinesOfThisVideo()
        {
            Account();
            Start("UIDemo");
            // Clip 7 is dubbed at 90 and saved, then clip 8 at 60: the report must read 60 alone,
            // not a mix with the earlier lines.
            DubClip("7", 90);
            Tap(O2 + "DubbingReturn");
            Tap(PV + "PromptObj/PromptSave");
            Run(0.5f);
            DubClip("8", 60);
            Tap(O2 + "LookDubbing");
            Run(0.5f);
            Assert.Equal("60", Text(O3 + "LastScore"));
            Assert.Equal("60", Sent("api/user/preRank").Last().Field("score"));
        }

        /// <summary>A8: the recordings go up zipped, the score to preRank, and after 10 s the preview plays.</summary>
        [Fact]
        public void ReportUploadsAndPlaysThePreview()
        {
            Account();
            Start("UIDemo");
            DubClip("7", 80);
            Tap(O2 + "LookDubbing");
            Run(0.5f);
            Assert.Equal("80", Text(O3 + "LastScore"));
            Assert.True(Shown(O3 + "ProcessBG"));
            // preRank gets the clip id and the score of its lines.
            Assert.Equal(new[] { "7", "80" }, new[] { Sent("api/user/preRank")[0].Field("video_id"), Sent("api/user/preRank")[0].Field("score") });
            var pre = Sent("api/video/getPreVideo")[0];
            Assert.Equal("7", pre.Field("video_id"));
            // The zip holds one mp3 per line, named by section_no, so clip 7 gives 1.mp3 and
            // 2.mp3.
            using (var zip = new ZipArchive(new MemoryStream(pre.Files["zip"])))
                Assert.Equal(new[] { "1.mp3", "2.mp3" }, zip.Entries.Select(e => e.Name).OrderBy(n => n));
            // After 10 s the progress bar is gone and the preview from getPreVideo plays.
            Run(10);
            Assert.False(Shown(O3 + "ProcessBG"));
            Assert.Contains("[raw pre.mp4]", Show(VI + "rawImage"));
        }

        /// <summary>A9: a guest is sent to sign up; others upload the work and share its url.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ShareMyWork(bool guest)
        {
            // A guest starts unbound; TouristBtn skips sign-up, and a level is chosen before
            // dubbing.
            Account(isBind: guest ? 0 : 1);
            Reply("api/video/dubbingUpload", Ok("http://share.example/w/9"));
            Start("UIDemo");
            if (guest)
            {
                Tap(Reg + "TouristBtn");
                Run(0.5f);
                Tap("Canvas/SelectUI/Level2/Item1");
                Run(0.5f);
            }
            DubClip("8", 70);
            Tap(O2 + "LookDubbing");
            Run(0.5f);
            Tap(O3 + "Share");
            // A guest's share shows TouristPrompt, then after 2.5 s the player gives way to
            // sign-up.
            if (guest)
            {
                Assert.True(Shown(PV + "TouristPrompt"));
                Run(2.5f);
                Assert.True(Shown("Canvas/Register") && !Shown(PV), Show());
                return;
            }
            // The friend-circle share uploads the work with its clip and score, shares the url
            // from dubbingUpload as type 1, and returns to the start screen.
            string log = Output(() => { Tap(PV + "ShareBG/ShareFriendCycle"); Run(0.5f); });
            Assert.Equal(new[] { "8", "70" }, new[] { Sent("api/video/dubbingUpload")[0].Field("video_id"), Sent("api/video/dubbingUpload")[0].Field("score") });
            Assert.Contains("share type=1 url=http://share.example/w/9 ", log);
            Assert.True(Shown("Canvas/StartUI") && !Shown(PV), Show());
        }

        /// <summary>
        /// Work i has record_id 100 + i, a name ending in i and score 60 + i; work 1 is record 101
        /// with score 61.
        /// </summary>
        static object Record(int i) { return new { record_id = (100 + i).ToString(), video_name = "作品" + i, time = 1700000000, score = (60 + i).ToString(), video_img = "http://media.example/w.png" }; }

        void WorksReplies()
        {
            // Page 1 holds works 0 to 9 and page 2 works 10 to 13.
            Reply("api/user/recordList@page_no=1", Ok(Enumerable.Range(0, 10).Select(Record)));
            Reply("api/user/recordList@page_no=2", Ok(Enumerable.Range(10, 4).Select(Record)));
            // Every detail answers with the same mixed video, no dubbing lines and rank 4.
            Reply("api/user/recordDetail", Ok(new { mix_video = "http://media.example/mix.mp4", dubbing = new object[0], video_id = "8", video_rank = 4, share_h5 = "http://share.example/h5" }));
            Raw("mix.mp4");
        }

        /// <summary>
        /// Names of the row clones [0] to [7] that exist, in index order; missing rows are skipped.
        /// </summary>
        static string[] RowNames() { return Enumerable.Range(0, 8).Select(i => Player.Find(Row + "[" + i + "]/Name")).Where(n => n != null).Select(n => n.GetComponent<Text>().text).ToArray(); }

        /// <summary>A10, with the mends: a pick dropped by 完成 deletes nothing, a picked row scrolled away and back stays picked, and after a delete the refetched page adds no duplicates and the load-more tip stays.</summary>
        [Fact]
        public void MyWorksPageByPageEditAndDelete()
        {
            Account();
            WorksReplies();
            Reply("api/user/deleteRecord", Ok(null));
            Start("UIDemo");
            Tap("Canvas/MenuUI/works");
            Run(0.5f);
            Assert.Equal("1", Sent("api/user/recordList")[0].Field("page_no"));
            Assert.Equal(new[] { "作品0", "作品1", "作品2", "作品3", "作品4" }, RowNames());
            // A long drag to the bottom asks for page 2; a second drag, given time to load, brings
            // work 10 into the rows.
            Player.Drag(Scroll, 3000);
            Run(0.5f);
            Assert.Equal("2", Sent("api/user/recordList")[1].Field("page_no"));
            Player.Drag(Scroll, 3000);
            Run(1.5f);
            Assert.Contains("作品10", RowNames());
            Player.Drag(Scroll, -9000);
            Tap(Works + "Edit");
            Assert.Equal("完成", Text(Works + "Edit/EditDesc"));
            // Row 2 is picked, then Edit leaves and enters edit mode again; leaving drops that
            // pick, so only rows 0 and 1 are deleted.
            Tap(Row + "[2]/Select");
            Tap(Works + "Edit");
            Tap(Works + "Edit");
            Tap(Row + "[0]/Select");
            Tap(Row + "[1]/Select");
            // Scrolling away and back must leave row 0 shown as picked.
            Player.Drag(Scroll, 600);
            Player.Drag(Scroll, -600);
            Assert.True(Shown(Row + "[0]/Select/SelectState"), Show(Scroll));
            Tap(Works + "DeleteObj/Delete");
            // After the delete the server's page 2 starts at work 12, so the refetched page 2
            // holds 12 and 13 only.
            Reply("api/user/recordList@page_no=2", Ok(Enumerable.Range(12, 2).Select(Record)));
            Run(0.5f);
            // The picked ids go out in one request, joined by commas.
            Assert.Equal("100,101", Sent("api/user/deleteRecord")[0].Field("record_id"));
            Assert.Equal("2", Sent("api/user/recordList").Last().Field("page_no"));
            // The model holds works 2 to 13 once each: 12 entries, none duplicated by the refetch.
            Assert.Equal(Enumerable.Range(2, 12).Select(i => "作品" + i), UIDemo_DubbingListMode.Instance.DubbingInfoList.Select(o => (string)o["video_name"]));
            Assert.Equal(new[] { "作品2", "作品3", "作品4", "作品5", "作品6" }, RowNames());
            Tap(Works + "Edit");
            Player.Drag(Scroll, 3000);
            // Out of edit mode, a drag to the bottom must show the mRoot of ItemPrefab0, the
            // load-more tip row, along with the last work.
            Assert.True(Shown(Scroll + "/Viewport/Content/ItemPrefab0(Clone)/mRoot"), Show(Scroll));
            Assert.Contains("作品13", RowNames());
        }

        /// <summary>A11, with the mends: a row made after the list entered delete mode can be picked, and after sharing a saved work, a clip from the start screen is loaded afresh.</summary>
        [Fact]
        public void OpenASavedWork()
        {
            Account();
            WorksReplies();
            Start("UIDemo");
            Tap("Canvas/MenuUI/works");
            Run(0.5f);
            Tap(Works + "Edit");
            // A row built by scrolling after edit mode began must be pickable: picking row 5 hides
            // DeleteState.
            Player.Drag(Scroll, 600);
            Tap(Row + "[5]/Select");
            Assert.False(Shown(Works + "DeleteObj/DeleteState"));
            Tap(Works + "Edit");
            Player.Drag(Scroll, -600);
            // Row 1 is work 1: record 101, score 61, four stars from rank 4 and the mixed video; a
            // saved work shows no SaveLocal.
            Tap(Row + "[1]/BG");
            Run(0.5f);
            Assert.Equal("101", Sent("api/user/recordDetail")[0].Field("record_id"));
            Assert.Equal("61", Text(O3 + "LastScore"));
            Assert.Equal(4, Enumerable.Range(0, 5).Count(i => Shown(VI + "star/Item" + i + "/One")));
            Assert.Contains("[raw mix.mp4]", Show(VI + "rawImage"));
            Assert.False(Shown(O3 + "SaveLocal"));
            // Return goes back to the works list; opening the row again plays the mixed video
            // again.
            Tap(VI + "Return");
            Assert.True(Shown(Works) && !Shown(PV), Show());
            Tap(Row + "[1]/BG");
            Run(0.5f);
            Assert.Contains("[raw mix.mp4]", Show(VI + "rawImage"));
            Tap(O3 + "Share");
            // A saved work shares the detail's share_h5 as type 3.
            Assert.Contains("share type=3 url=http://share.example/h5 ", Output(() => Tap(PV + "ShareBG/ShareFriend")));
            Run(0.5f);
            // After that share, a start-screen clip must load afresh: the detail for 7 is
            // requested and its name is shown.
            Tap("Canvas/StartUI/contentObj/Item0");
            Run(0.5f);
            Assert.Equal("7", Sent("api/video/detail").Last().Field("video_id"));
            Assert.Equal("片7", Text(O1 + "name"));
        }
    }
}
