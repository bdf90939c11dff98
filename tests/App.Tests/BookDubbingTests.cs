/*
 * Drives the picture-book screens of the Start scene through the AppTest helpers: replies are
 * registered with Reply, the scene is started, UI objects are tapped by hierarchy path and game
 * time is advanced with Run, then the requests seen by Sent and the text from Show are checked.
 * Book writes a book package and makes it the current book, and RecordPage records one page
 * through the recording view. The tests cover page dubbing and upload, sharing, the paged works
 * list with details, page-by-page playback, the high-score view and a book video played through
 * VoidVideoPlayer.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace App.Tests
{
    /// <summary>Picture-book dubbing and book video, jobs B1–B6 of shared/jobs/jobs-A.md.</summary>
    public class BookDubbingTests : AppTest
    {
        /// <summary>
        /// Path prefix of the recording view; Tap, Shown and Show take full hierarchy paths built
        /// from it.
        /// </summary>
        const string Rec = "Canvas/RecordingView/";

        /// <summary>A downloaded book package b1 with that many pages, read as the reader would.</summary>
        void Book(int pages)
        {
            string dir = Path.Combine(Data, "persistent", "Package", "b1");
            Directory.CreateDirectory(dir);
            // data.txt starts with a header line naming the book and its feature, then has one
            // line per page pairing an audio file with its text; for pages = 2 that is p0.mp3 Page
            // 0 and p1.mp3 Page 1.
            File.WriteAllText(Path.Combine(dir, "data.txt"), "b1 name=Cat feature=audio_read\n" + string.Concat(Enumerable.Range(0, pages).Select(i => "p" + i + ".mp3 Page " + i + "\n")));
            // Makes b1 the current book only after its package is on disk.
            GlobalVars.currReadBook = new BookObject("b1");
        }

        /// <summary>
        /// Records one page: selects it, records for one second of game time and stops, then turns
        /// to the next page while the upload reply is still pending, so later checks can tell which
        /// page the upload marked.
        /// </summary>
        static void RecordPage(int page)
        {
            ARPagesController.Instance.currPageIndex = page;
            Singleton<DubbingManager>.Instance.Init();
            Tap(Rec + "Dubbing");
            Run(1);
            Tap(Rec + "Stop");
            // The reader turns the page before the upload's reply arrives.
            ARPagesController.Instance.currPageIndex = page + 1;
            // 0.2 s lets the upload reply arrive after the page has changed.
            Run(0.2f);
        }

        /// <summary>B1, with the mends: the uploaded page is the one marked, a refused upload marks none, and the panel opens again after it was closed or went with its scene.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RecordingPagesSavesUploadsAndOffersShare(bool online)
        {
            // The plain key answers every upload; the key with @page_no=1 answers page 1's uploads
            // instead and refuses them with errorcode 1.
            Reply("api/V2/book/uploadUserReadAudio", new { errorcode = 0, info = "https://share/b1" });
            Reply("api/V2/book/uploadUserReadAudio@page_no=1", new { errorcode = 1, msg = "login expired" });
            Start("Start");
            Book(2);
            // With the network off no upload is sent at all, so the sent list stays empty and
            // Share never shows.
            Player.SetNetwork(online);
            RecordPage(0);
            string mp3 = Path.Combine(Data, "persistent", "Record", "b1", "0.mp3");
            // One second of recording is expected to give an mp3 of 80 000 to 100 000 bytes.
            Assert.InRange(new FileInfo(mp3).Length, 80000, 100000);
            Assert.True(Shown(Rec + "Dubbing") && !Shown(Rec + "Share"), Show());
            RecordPage(1);
            // Page 1's upload is refused, so Share stays hidden.
            Assert.False(Shown(Rec + "Share"));
            // Deleting the reply file for page 1 leaves the plain reply to answer, so the retry of
            // page 1 succeeds.
            File.Delete(Path.Combine(Replies, "api/V2/book/uploadUserReadAudio@page_no=1.json"));
            RecordPage(1);
            Assert.Equal(online, Shown(Rec + "Share"));
            var sent = Sent("api/V2/book/uploadUserReadAudio");
            // Online, uploads go out for page 0, the refused page 1 and its retry, in that order;
            // offline none are sent.
            Assert.Equal(online ? new[] { "0", "1", "1" } : new string[0], sent.Select(r => r.Field("page_no")));
            if (online)
            {
                Assert.Equal("b1", sent[0].Field("book_id"));
                // The uploaded file field carries exactly the bytes saved for page 0.
                Assert.Equal(File.ReadAllBytes(mp3), sent[0].Files["file"]);
            }
            // Delete acts on the current page, so the index is set back to 1 first.
            ARPagesController.Instance.currPageIndex = 1;
            Tap(Rec + "Delete");
            Assert.False(File.Exists(Path.Combine(Data, "persistent", "Record", "b1", "1.mp3")));
            // OnStop closes the panel; recording page 1 again checks that it opens after being
            // closed.
            Singleton<DubbingManager>.Instance.OnStop();
            RecordPage(1);
            // Reloading Start takes the panel with its scene; deleting page 0's mp3 and recording
            // it again checks that the new panel records and saves.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Start");
            Run(0.1f);
            File.Delete(mp3);
            RecordPage(0);
            Assert.True(File.Exists(mp3));
        }

        [Fact]
        public void ShareReachesTheSdkAndItsCallbackFreesTheButton()
        {
            Reply("api/V2/book/uploadUserReadAudio", new { errorcode = 0, info = "https://share/b1" });
            Start("Start");
            Book(1);
            RecordPage(0);
            // Output captures the log written while Share is tapped, where the share request
            // appears.
            string log = Output(() => Tap(Rec + "Share"));
            Assert.Contains("share type=1 url=https://share/b1", log);
            Assert.Contains("Share [button disabled]", Show(Rec + "Share"));
            // The button stays disabled until the shareCallback message reaches WXConnector.
            Player.UnitySendMessage("WXConnector", "shareCallback", "0");
            Assert.Contains("Share [button]", Show(Rec + "Share"));
        }

        /// <summary>
        /// One reply page of the works list: a total of 13 and count works with ids from from
        /// onward, each named Book plus its id.
        /// </summary>
        static object Page(int no, int from, int count)
        {
            return new { errorcode = 0, total = 13, info = Enumerable.Range(from, count).Select(i => new { id = i, book_name = "Book " + i, date = "2026-12-01", score = 90 }) };
        }

        [Fact]
        public void WorksListPagesAndDeletesKeepingTheLoadMoreTip()
        {
            const string list = "Canvas/DubbingListView/ScrollView_TopToBottom";
            // The first page holds ids 1 to 10 and page_no=2 holds 11 to 13, which makes up the
            // total of 13.
            Reply("api/V3/userVoice/getList", Page(1, 1, 10));
            Reply("api/V3/userVoice/getList@page_no=2", Page(2, 11, 3));
            Reply("api/V3/userVoice/delVoice", new { errorcode = 0 });
            GlobalVars.AUTH_TOKEN = "tok";
            Start("Start");
            PanelManager.Instance.OpenPanel(UIPanelType.DubbingListPanel);
            Run(1);
            Assert.Contains("Desc \"共有13个配音作品\"", Show("Canvas/DubbingListView/TitleBG"));
            Assert.Contains("Name \"Book 10\"", Show(list));
            // Both pages are requested after opening, in order, before any scrolling.
            Assert.Equal(new[] { "1", "2" }, Sent("api/V3/userVoice/getList").Select(r => r.Field("page_no")));
            Assert.Equal("tok", Sent("api/V3/userVoice/getList")[0].Headers["ACCESS-TOKEN"]);

            Reply("api/V3/userVoice/getFileList", new { errorcode = 0, info = new { jInfo = new[] { new { url = "https://media/p0.wav" } }, icon = "https://img/c1.png", name = "Cat", title = "My reading", desc = "D", date = "2026-12-02", score = "95", star = 4 } });
            // Details for id 2 are refused; row [1] holds Book 2, so tapping it must leave the
            // details view closed.
            Reply("api/V3/userVoice/getFileList@id=2", new { errorcode = 1, msg = "gone" });
            Tap(list + "/Viewport/Content/ItemPrefab1(Clone)[1]/BG");
            Run(0.5f);
            Assert.False(Shown("Canvas/DubbingListDetailsView"));
            Tap(list + "/Viewport/Content/ItemPrefab1(Clone)/BG");
            Run(0.5f);
            // Ids are sent in tap order: the refused 2 first, then 1.
            Assert.Equal(new[] { "2", "1" }, Sent("api/V3/userVoice/getFileList").Select(r => r.Field("id")));
            Assert.True(Shown("Canvas/DubbingListDetailsView/ShareBG/ScoreBG/Star4"));
            string details = Show("Canvas/DubbingListDetailsView");
            // Each field of the details reply must reach its own text or image; the single page
            // url gives PageNum 0/1.
            Assert.True(new[] { "Icon [image c1.png]", "Text \"Cat\"", "BookName \"My reading\"", "Content \"D\"", "Date \"2026-12-02\"", "Score \"95\"", "PageNum \"0/1\"" }.All(details.Contains), details);

            // Deleting Book 1 takes Yes on the prompt; a drag and 1.5 s afterwards must still
            // bring up Book 12.
            Tap(list + "/Viewport/Content/ItemPrefab1(Clone)/Delete");
            Tap("Canvas/DubbingListView/DeletePrompt/Yes");
            Run(0.5f);
            Assert.Equal("1", Sent("api/V3/userVoice/delVoice").Single().Field("id"));
            Assert.DoesNotContain("\"Book 1\"", Show(list));
            Player.Drag(list, 300);
            Run(1.5f);
            Assert.Contains("Name \"Book 12\"", Show(list));
        }

        [Fact]
        public void DetailsPlayPagesInTurnAndPauseHoldsTheSequence()
        {
            const string bg = "Canvas/DubbingListDetailsView/ShareBG/";
            // Three two-second WAVs are written into Replies so the media urls of pages 0 to 2 are
            // answered.
            for (int i = 0; i < 3; i++) File.WriteAllBytes(Path.Combine(Replies, "p" + i + ".wav"), Wav(2));
            Reply("api/V3/userVoice/getShareInfo", new { errorcode = 0, info = new { link = "https://h5/7", title = "T", desc = "D", img = "https://img/7" } });
            GlobalVars.UserDatas = new BookReader.UserData { Name = "Lily" };
            DubbingListModel.Instance.CurStarNum = 3;
            Start("Start");
            PanelManager.Instance.OpenPanel(UIPanelType.DubbingListDetailsPanel);
            var pages = JArray.Parse("[{'url':'https://media/p0.wav'},{'url':'https://media/p1.wav'},{'url':'https://media/p2.wav'}]");
            ResManager.GetInstance().GetCompentForID<DubbingListDetailsView>(UIPanelType.DubbingListDetailsPanel).SetInfo(pages, 7, null, "Cat", "My reading", "Desc", "2026-12-01", "95");
            Run(0.2f);
            Assert.Contains("UserName \"Lily\"", Show(bg));
            Assert.True(Shown(bg + "ScoreBG/Star3"));
            Assert.Equal("7", Sent("api/V3/userVoice/getShareInfo").Single().Field("voice_id"));

            // Play, pause after 1 s of page 1, wait 3 s: a paused page must not advance, so
            // PageNum stays 1/3 and PlayIcon is back.
            Tap(bg + "PlayIcon");
            Run(1);
            Tap(bg + "PauseIcon");
            Run(3);
            Assert.True(Shown(bg + "PlayIcon"), Show(bg));
            Assert.Contains("PageNum \"1/3\"", Show(bg));
            // Resuming adds 0.9 s for 1.9 s of the 2 s page, so p1.wav is not fetched yet; 0.4 s
            // more passes 2 s and it is fetched once.
            Tap(bg + "PlayIcon");
            Run(0.9f);
            Assert.Empty(Sent("p1.wav"));
            Run(0.4f);
            Assert.Single(Sent("p1.wav"));
            Assert.Contains("PageNum \"2/3\"", Show(bg));

            string log = Output(() => Tap("Canvas/DubbingListDetailsView/WXCricle"));
            Assert.Contains("share type=1 url=https://h5/7 title=T desc=D image=https://img/7", log);
            // Sharing stores the entry mark, share type and voice id 7 on ShareCallManager.
            Assert.Equal(new[] { 1, 1, 7 }, new[] { ShareCallManager.EnterMark, ShareCallManager.ShareType, ShareCallManager.ShareId });
            // Return must stop the audio and the sequence: 3 s later, well past the end of page 2,
            // p2.wav is still never requested.
            Tap("Canvas/DubbingListDetailsView/TitleBG/Return");
            Assert.False(AudioManager.Instance.GetComponent<AudioSource>().isPlaying);
            Run(3);
            Assert.Empty(Sent("p2.wav"));
        }

        /// <summary>
        /// Builds a silent PCM WAV: RIFF header, a 16-byte fmt chunk for mono 16-bit at 8000 Hz,
        /// then a data chunk of zeros; two seconds give 2 * 8000 * 2 = 32 000 data bytes and a RIFF
        /// size of 36 + 32 000.
        /// </summary>
        static byte[] Wav(int seconds)
        {
            int rate = 8000, bytes = seconds * rate * 2;
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write("RIFF".ToCharArray()); w.Write(36 + bytes); w.Write("WAVEfmt ".ToCharArray());
            // Format 1 is PCM; the byte rate is rate * 2 and the block align 2 because each mono
            // sample takes two bytes.
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
            w.Write("data".ToCharArray()); w.Write(bytes); w.Write(new byte[bytes]);
            return ms.ToArray();
        }

        [Fact]
        public void HighScoreCountsUpShowsTheRateAndCloseGoesToTheScanner()
        {
            const string view = "Canvas/DubbingHeighScoreView";
            GlobalVars.UserDatas = new BookReader.UserData { Name = "Lily" };
            Start("Start");
            // SetInfo takes the last score, the new score and the rate; the new score counts up
            // from the last one.
            PanelManager.Instance.OpenPanel(74);
            ResManager.GetInstance().GetCompentForID<DubbingHeighScoreView>(74).SetInfo(80, 86, "75");
            // At 0.7 s the count from 80 toward 86 is under way, so CurScore starts with 8 and
            // Desc is still hidden.
            Run(0.7f);
            Assert.Contains("LastScore \"80\"", Show(view));
            Assert.Contains("CurScore \"8", Show(view));
            Assert.False(Shown(view + "/Desc"));
            // By 1.7 s the count has reached 86 and Desc shows the rate 75.
            Run(1);
            Assert.Contains("CurScore \"86\"", Show(view));
            Assert.Contains("Desc \"打败了全国75%的宝宝，立即保存吧\"", Show(view));
            // A new score below the last one is shown, with its rate, within 0.7 s.
            ResManager.GetInstance().GetCompentForID<DubbingHeighScoreView>(74).SetInfo(90, 70, "40");
            Run(0.7f);
            Assert.Contains("CurScore \"70\"", Show(view));
            Assert.Contains("Desc \"打败了全国40%的宝宝，立即保存吧\"", Show(view));
            Tap(view + "/Close");
            Run(0.1f);
            Assert.Equal(GlobalVars.SCANNER_SCENE, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void BookVideoPlaysFromTheCurrentBooksPackage()
        {
            // The package of b1 holds a 64-byte v1.mp4; nothing decodes it.
            Directory.CreateDirectory(Path.Combine(Data, "persistent", "Package", "b1"));
            File.WriteAllBytes(Path.Combine(Data, "persistent", "Package", "b1", "v1.mp4"), new byte[64]);
            GlobalVars.BookId = "b1";
            Start("Start");
            var page = new GameObject("Page");
            page.AddComponent<RawImage>();
            // Only a file name is given; the test expects it found in the package of
            // GlobalVars.BookId.
            page.AddComponent<VideoPlayController>().source = "v1.mp4";
            // 0.3 s covers the player's load, which reports READY the frame after it finishes.
            Run(0.3f);
            Assert.True(page.GetComponent<RawImage>().enabled);
            Assert.Equal("v1.mp4", page.GetComponent<RawImage>().texture.name);
            // The fitter's ratio comes from the default STUB_VIDEO_SIZE of 640x360, 1.778 to three
            // places.
            Assert.Equal(640f / 360f, page.GetComponent<AspectRatioFitter>().aspectRatio, 3);
        }
    }
}
