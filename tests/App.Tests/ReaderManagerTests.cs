/*
 * Exercises the reader's start-up and managers: language choice and its header, request headers,
 * fields and files, the debug-log switches, offline handling, token refresh, VIP expiry, the
 * update download, the audio manager, a JSON file store, small UI helpers and book-type checks.
 * Tests that need the user's data call StartWithUser, which stores the init reply before the Start
 * scene opens; the rest start plainly, then set GlobalVars fields, environment values or network
 * state. Results are read back from Sent, PlayerPrefs, the shown objects or the printed Output, so
 * a test that checks prints has to wrap the calls that produce them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace App.Tests
{
    /// <summary>The reader's language, network calls and managers: jobs J13–J27 of shared/jobs/jobs-C.md.</summary>
    public class ReaderManagerTests : AppTest
    {
        /// <summary>
        /// Used both as the reply file's path and to pick the init requests out of Sent.
        /// </summary>
        const string Init = "api/v1/initUserData";

        /// <summary>The Start scene with the user's data in (the reply to api/v1/initUserData).</summary>
        void StartWithUser(string vipExpired = "2099-01-01 00:00:00")
        {
            // The default expiry lies far ahead, so the user is not overdue unless a test passes
            // another date.
            Reply(Init, Ok(new { ChildId = "7", Name = "Lily", VipExpired = vipExpired, IsVip = true }));
            Start("Start");
        }

        static void WritePackage(string bookId, string head)
        {
            // Writes into FileManager.PackagePath, the folder the program reads packages from.
            string dir = Directory.CreateDirectory(Path.Combine(FileManager.PackagePath, bookId)).FullName;
            // Only the head line is written, so the book has no pages.
            File.WriteAllText(Path.Combine(dir, "data.txt"), head + "\n");
        }

        // J13: no scene of the project carries a Localizer, so the label is one the test creates.
        [Theory]
        [InlineData("ChineseTraditional", "cn", "中文", "en", "English")]
        [InlineData("English", "en", "English", "cn", "中文")]
        public void LanguageFromSystemThenSwitchResetsLabelsAndHeader(string system, string first, string firstLabel, string other, string otherLabel)
        {
            // Set before Start so the first init already carries the chosen language; the harness
            // clears it for the next test.
            Environment.SetEnvironmentVariable("STUB_LANGUAGE", system);
            StartWithUser();
            Localizer label = new GameObject("Label").AddComponent<Localizer>();
            label.Key = "language";
            Run(0.1f);
            Assert.Equal(firstLabel, label.GetComponent<Text>().text);
            // The system language maps to a short code: ChineseTraditional to cn, English to en.
            Assert.Equal(first, Sent(Init)[0].Headers["lang"]);
            Assert.Equal(first, PlayerPrefs.GetString("Language"));

            // Switching the language and resending init is expected to update the label, the
            // stored preference and the second init's lang header together.
            Localization.Instance.CurrentLanguage = other;
            StartView.Instance.ReSendInitData();
            Run(0.2f);
            Assert.Equal(otherLabel, label.GetComponent<Text>().text);
            Assert.Equal(other, PlayerPrefs.GetString("Language"));
            Assert.Equal(other, Sent(Init)[1].Headers["lang"]);
        }

        // J14, with S7: the book-star save went to the voice-star prediction.
        [Fact]
        public void RequestsCarryTokenLanguageFormAndFiles()
        {
            Start("Start");
            // Set after Start, so only the requests made below carry this token and book id.
            GlobalVars.AUTH_TOKEN = "tok-1";
            GlobalVars.BookId = "b1";
            NetManager.Instance.GetDefaultChildInfo(null);
            NetManager.Instance.UpScreenShot(new byte[] { 1, 2, 3 }, null);
            NetManager.Instance.getSaveBookStarToServer(null);
            Run(0.2f);
            var child = Sent("api/v1/getDefaultChild").Single();
            Assert.Equal("tok-1", child.Headers["ACCESS-TOKEN"]);
            Assert.Equal("en", child.Headers["lang"]);
            // The default-child request is expected to send a form field named "null" whose value
            // is "null".
            Assert.Equal("null", child.Field("null"));
            // Bytes passed to UpScreenShot arrive as the file field screen_shot.
            Assert.Equal(new byte[] { 1, 2, 3 }, Sent("api/V2/app/uploadScreenShot").Single().Files["screen_shot"]);
            Assert.Equal("b1", Sent("api/V3/userVoice/saveBookStar").Single().Field("book_id"));

            // Offline, the child request is expected not to go out at all, while the download call
            // still prints its path.
            Player.SetNetwork(false);
            string output = Output(() =>
            {
                NetManager.Instance.GetDefaultChildInfo(null);
                NetManager.Instance.GetDownLoadBookToServer("b1", null);
                Run(0.2f);
            });
            Assert.DoesNotContain("getDefaultChild", output);
            Assert.Contains("book/downloadZip", output);
        }

        // J15
        [Theory]
        [InlineData(false, true, false, false)]
        [InlineData(true, false, true, false)]
        [InlineData(true, true, true, true)]
        public void DebugLogOnlyWithItsSwitches(bool openLog, bool appDebug, bool logged, bool uploaded)
        {
            Start("Start");
            // Rows: log switch alone prints but does not upload; debug switch alone does neither;
            // both print and upload.
            GlobalVars.IsOpenLog = openLog;
            GlobalVars.IsAppDebug = appDebug;
            string output = Output(() => { DebugLogManager.DebugErrorInfo("disk full"); Run(0.2f); });
            Assert.Equal(logged, output.Contains("Error: disk full"));
            // The upload carries the message as the info field.
            Assert.Equal(uploaded ? new[] { "disk full" } : new string[0], Sent("api/V3/app/saveDebug").Select(r => r.Field("info")));
        }

        // J16 (TimerObjManager's side; the panel is NetErrorView)
        [Fact]
        public void OfflineOpensNetworkPanelAndReconnectResendsStartData()
        {
            StartWithUser();
            Player.SetNetwork(false);
            Run(0.1f);
            // Show() dumps the whole scene, so a failure prints what was on screen instead.
            Assert.True(Shown("Canvas/NetErrorView"), Show());
            Player.SetNetwork(true);
            Run(0.2f);
            Assert.False(Shown("Canvas/NetErrorView"));
            // The reconnect sends init again, making two init requests in all.
            Assert.Equal(2, Sent(Init).Length);
        }

        // J18
        [Fact]
        public void TokenIsRefreshedThroughLoginController()
        {
            Reply("api/v1/refreshToken", Ok(new { access_token = "tok-2", refresh_token = "rt-2" }));
            StartWithUser();
            PlayerPrefs.SetString("refresh_token", "rt-1");
            // With a five-second timeout, the refresh falls due inside the 5.2 s run.
            GlobalVars.TOKEN_TIMEOUT = 5;
            Run(5.2f);
            Assert.Equal("rt-1", Sent("api/v1/refreshToken").Single().Field("refresh_token"));
            Assert.Equal("tok-2", GlobalVars.AUTH_TOKEN);
            Assert.Equal("rt-2", PlayerPrefs.GetString("refresh_token"));
            // After a refresh the timeout is expected back at 600.
            Assert.Equal(600, GlobalVars.TOKEN_TIMEOUT);
        }

        // J19: a licence check; an expiry that is missing or not later than today is overdue.
        [Theory]
        [InlineData("2020-01-01 00:00:00", true)]
        [InlineData(null, true)]
        [InlineData("2099-01-01 00:00:00", false)]
        public void VipOverdueFromExpiryAgainstToday(string expired, bool overdue)
        {
            StartWithUser(vipExpired: expired);
            // Rows: a past date is overdue, no date is overdue, a far-future date is not.
            Assert.Equal(overdue, GlobalVars.UserDatas.VipIsOverdue);
        }

        // J20: the start screen checks the version; the install needs Android, the stand-in prints the calls.
        [Theory]
        [InlineData("224", true)]
        [InlineData("224", false)]
        [InlineData("223", true)]
        public void UpdateFromTheStartIsCheckedByMd5(string newVersion, bool md5Matches)
        {
            byte[] apk = new byte[5000];
            // A fixed seed keeps the file's bytes, and so its MD5, the same on every run.
            new System.Random(1).NextBytes(apk);
            File.WriteAllBytes(Path.Combine(Replies, "app.apk"), apk);
            // Lower-case hex of the MD5; "0" never equals a real hash, so it forces a mismatch.
            string md5 = md5Matches ? string.Concat(MD5.HashData(apk).Select(b => b.ToString("x2"))) : "0";
            Reply("api/V3/app/checkUpgrade", Ok(new { NewVersion = newVersion, URL = "https://cdn.app.example/app.apk", ServerMD5 = md5 }));
            // The whole start is wrapped so the install and store calls it prints can be checked.
            string output = Output(() => StartWithUser());
            // The installed version sent is 223; a reply of 223 as well is expected to open no
            // update dialog and to download nothing.
            Assert.Equal("223", Sent("api/V3/app/checkUpgrade").Single().Field("version_code"));
            Assert.Equal(newVersion != "223", Shown("Canvas/VersionUpdate"));
            if (newVersion == "223")
            {
                Assert.Empty(Sent("app.apk"));
                Assert.False(Shown("Canvas/PromptUI"));
                return;
            }
            // The download is expected under TempPath, named after the new version.
            Assert.Equal(apk, File.ReadAllBytes(Path.Combine(FileManager.TempPath, "version_224.apk")));
            Assert.Equal(1f, Player.Find("Canvas/VersionUpdate/ProgressBar").GetComponent<Image>().fillAmount);
            // Only a matching hash leads to the install call; a mismatch shows the prompt instead.
            Assert.Equal(md5Matches, output.Contains("currentActivity.startActivity(android.content.Intent)"));
            Assert.Equal(!md5Matches, Shown("Canvas/PromptUI"));
            if (!md5Matches)
            {
                // The prompt's left button downloads again, making two downloads.
                Tap("Canvas/PromptUI/LeftBtn");
                Run(0.3f);
                Assert.Equal(2, Sent("app.apk").Length);
            }
            // Opening the store page prints the URL and then quits.
            output = Output(() => VersionChecker.Instance.ToUpdatePage("https://store.app.example/app"));
            Assert.Contains("Application.OpenURL: https://store.app.example/app", output);
            Assert.Contains("Application.Quit", output);
        }

        // J22, with S5: the end-callback was kept in one shared field, so of two overlapping clips
        // the first callback was lost and the second fired twice; and a clip after a looping one
        // looped too.
        [Fact]
        public void AudioPlaysPausesResumesAndEachCallbackFiresOnce()
        {
            // 44 header bytes then 16000 data bytes; the test expects AudioLengh to report 1 s for
            // this file.
            byte[] wav = new byte[44 + 16000];
            System.Text.Encoding.ASCII.GetBytes("RIFF").CopyTo(wav, 0);
            System.Text.Encoding.ASCII.GetBytes("WAVEfmt ").CopyTo(wav, 8);
            new byte[] { 16, 0, 0, 0, 1, 0, 1, 0, 0x40, 0x1F, 0, 0, 0x80, 0x3E, 0, 0, 2, 0, 16, 0 }.CopyTo(wav, 16);
            System.Text.Encoding.ASCII.GetBytes("data").CopyTo(wav, 36);
            BitConverter.GetBytes(16000).CopyTo(wav, 40);
            File.WriteAllBytes(Path.Combine(Replies, "a.wav"), wav);
            Start("Start");
            AudioManager audio = AudioManager.Instance;
            int first = 0, second = 0;
            // The second clip starts 0.3 s into the first, so the two overlap; each callback is
            // expected to fire exactly once.
            audio.LocalAudioCallBack("Audio/ReadTree/3", () => first++);
            Run(0.3f);
            audio.LocalAudioCallBack("Audio/net1", () => second++);
            Run(1.5f);
            Assert.Equal((1, 1), (first, second));

            audio.ServerAudio("https://media.app.example/a.wav", null, true);
            Run(0.5f);
            Assert.Equal((1f, "a.wav"), (audio.AudioLengh(), audio.GetPlayName()));
            // Paused about half a second into the 1 s clip; two seconds of pause do not end it,
            // and GetAudioPlay stays true while IsPlaying is false.
            audio.PauseAudio();
            Run(2);
            Assert.False(audio.IsPlaying());
            Assert.True(audio.GetAudioPlay());
            audio.ContinuPlayAudio();
            // 0.3 s after resuming the remaining half second still plays; 0.3 s more takes it past
            // its end.
            Run(0.3f);
            Assert.True(audio.IsPlaying());
            Run(0.3f);
            Assert.False(audio.IsPlaying());

            // A looping clip is still playing after 2 s, but a clip started after it without the
            // flag ends.
            audio.LocalAudio("Audio/net2", true);
            Run(2);
            Assert.True(audio.IsPlaying());
            audio.LocalAudio("Audio/net1");
            Run(2);
            Assert.False(audio.IsPlaying());
            audio.LocalAudio("Audio/net2", true);
            // Stop ends even a looping clip at once.
            audio.StopAudio();
            Assert.False(audio.IsPlaying());
        }

        /// <summary>
        /// Public field so the JSON serializer stores and restores the list.
        /// </summary>
        public class StoredNames { public List<string> Names = new List<string>(); }

        // J23: no caller in the project; a settings file as a caller would keep it.
        [Fact]
        public void JsonStoreCreatesLoadsSavesAndDeletesItsFile()
        {
            string path = Path.Combine(Data, "names.json");
            // Creating the store makes the file straight away, before any Save.
            var store = new JsonStore<StoredNames>(path);
            Assert.True(File.Exists(path));
            store.Load().Names.Add("Lily");
            store.Save();
            // A second store over the same path is expected to read what the first saved.
            Assert.Equal(new[] { "Lily" }, new JsonStore<StoredNames>(path).Load().Names);
            Assert.True(store.Delete());
            Assert.False(File.Exists(path));
            // Deleting a file that is already gone returns false.
            Assert.False(store.Delete());
        }

        // J25, J26: no callers in the project (ClickEvent and YindaoController are Inspector
        // events); each is created and called as its caller would.
        [Fact]
        public void SmallHelpersDoWhatTheirCallersAsk()
        {
            Start("Start");
            GameObject button = new GameObject("Button");
            ClickEvent click = button.AddComponent<ClickEvent>();
            click.EnterEvent();
            Run(0.6f);
            // Entering grows the button to 1.5× within 0.6 s; leaving brings it back to 1 within
            // 0.2 s.
            Assert.Equal(1.5f, button.transform.localScale.x, 3);
            click.ExitEvent();
            Run(0.2f);
            Assert.Equal(1f, button.transform.localScale.x, 3);

            TextManager title = new GameObject("Title").AddComponent<TextManager>();
            title.SetInfo(new string('a', 60));
            // 60 characters become the first 35 followed by "...".
            Assert.Equal(new string('a', 35) + "...", title.GetComponent<Text>().text);

            int clicks = 0;
            UIClickInput input = new GameObject("Input").AddComponent<UIClickInput>();
            input.GetCallBack(() => clicks++);
            input.OnClick();
            input.SetDisabled(true);
            input.OnClick();
            // Only the click before SetDisabled(true) is counted.
            Assert.Equal(1, clicks);

            CompentManager components = CompentManager.GetInstance();
            // Adding a component that is already there returns the same one.
            Assert.Same(components.AddCompent<AudioSource>(button), components.AddCompent<AudioSource>(button));
            components.DeleteCompent<AudioSource>(button);
            Assert.Null(components.GetCompent<AudioSource>(button));

            Color color = Color.white;
            // SetColor returns false when the colour is unchanged and true when it sets a new one.
            Assert.False(SetPropertyUtilityExt.SetColor(ref color, Color.white));
            Assert.True(SetPropertyUtilityExt.SetColor(ref color, new Color(1, 0, 0, 1)));

            YindaoController guide = new GameObject("Guide").AddComponent<YindaoController>();
            guide.m_saomiao.SetActive(false);
            // Opening the scanner guide shows its scan object.
            guide.OnOpenSaoMiao();
            Assert.True(guide.m_saomiao.activeSelf);

        }

        // J27
        [Theory]
        [InlineData("audio_read", true, true, false)]
        [InlineData("video_read", true, false, true)]
        [InlineData("text_read", false, false, false)]
        public void BookTypeChecksReadTheBooksFeature(string feature, bool quality, bool audio, bool video)
        {
            Start("Start");
            WritePackage("b1", "b1 feature=" + feature);
            // The book object is built after its package is written, since it is checked from that
            // head line.
            GlobalVars.currReadBook = new BookObject("b1");
            // Rows: audio_read is new-quality and audio, video_read new-quality and video,
            // text_read none of the three.
            Assert.Equal((quality, audio, video), (GlobalVars.GetNewQualityType(), GlobalVars.GetAudioReadType(), GlobalVars.GetVideoReadType()));
        }
    }
}
