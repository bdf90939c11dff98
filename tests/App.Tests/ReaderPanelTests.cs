/*
 * Drives the reader's panels the way the app would. Each test registers canned server replies by
 * path, starts the app with Start, and opens a panel by id or calls its view or model directly. It
 * then advances time with Run and checks on-screen text, images and visibility, together with the
 * requests the app sent. A reply key with an "@field=value" suffix answers the requests carrying
 * that value, and a bare path answers the rest. Registering the same key again changes what later
 * requests get. Countdowns, auto-closing and pull-to-load are reached only through Run.
 */
using System;
using System.IO;
using System.Linq;
using BookReader;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace App.Tests
{
    /// <summary>The reader's record, download, parent-check, ranking, eye-rest, key, message, notice, task,
    /// today-result and network panels: jobs J12–J22 of shared/jobs/jobs-B.md, opened as their callers would.</summary>
    public class ReaderPanelTests : AppTest
    {
        /// <summary>
        /// Opens through the panel manager without advancing time, so each caller runs Run itself
        /// before reading the panel.
        /// </summary>
        static void Open(int id) { PanelManager.Instance.OpenPanel(id); }
        /// <summary>
        /// Fetches the component ResManager holds for a panel id, letting a test call view methods
        /// such as ShowProgress or SetAction directly.
        /// </summary>
        static T View<T>(int id) where T : Component { return ResManager.GetInstance().GetCompentForID<T>(id); }
        static string Text(string path) { return Player.Find(path).GetComponent<Text>().text; }
        static Image Img(string path) { return Player.Find(path).GetComponent<Image>(); }

        /// <summary>
        /// Builds one row per number from from to to inclusive: Rows(11, 13, row) gives the three
        /// rows 11, 12 and 13, as an object array handed to Ok.
        /// </summary>
        static object Rows(int from, int to, Func<int, object> row) { return Enumerable.Range(from, to - from + 1).Select(row).ToArray(); }

        [Fact]
        public void J12_BuyRecordsLoadTheNextPageOnPull()
        {
            // The balance falls with the row number, so row 1 carries 99, which the list shows as
            // "余额99".
            Func<int, object> row = i => new { time = "06-" + i, good_amount = "-" + i, good_name = "book " + i, balance = 100 - i };
            // Page 1 fills ten rows and page 2 only three, so the list holds 13 rows once both
            // pages arrive.
            Reply("api/V3/order/getAccountDetail@page_no=1", Ok(Rows(1, 10, row)));
            Reply("api/V3/order/getAccountDetail@page_no=2", Ok(Rows(11, 13, row)));
            Start("Start");
            Open((int)Panel.FamilyBuyRecordView);
            Run(0.5f);
            string list = Show("Canvas/FamilyBuyRecordView");
            Assert.Contains("ContentDesc \"book 10\"", list);
            Assert.Contains("balance \"余额99\"", list);
            Assert.DoesNotContain("book 11", list);
            // The request for page 2 is expected to have gone out already, before any pull, while
            // its rows stay off the list until the user pulls.
            Assert.Equal("2", Sent("api/V3/order/getAccountDetail")[1].Field("page_no"));
            // The first pull starts the load and Run lets it finish; only after the second pull is
            // row 13 expected in the list.
            Player.Drag("Canvas/FamilyBuyRecordView/ScrollView_TopToBottom", 600);
            Run(2);
            Player.Drag("Canvas/FamilyBuyRecordView/ScrollView_TopToBottom", 600);
            Assert.Contains("ContentDesc \"book 13\"", Show("Canvas/FamilyBuyRecordView"));
        }

        [Fact]
        public void J13_DownloadShowsProgressAndTheServerOrLocalCover()
        {
            // A 200x100 cover is served from the reply folder under the path of the URL later
            // passed to LoadIcon.
            Png(Path.Combine(Replies, "covers/b1.png"), 200, 100);
            Start("Start");
            // The local cover is found through the cover entry of the book's data.txt under
            // PackagePath, so both the 100x300 picture and that line are written for book b2.
            Png(Path.Combine(FileManager.PackagePath, "b2/c.png"), 100, 300);
            File.WriteAllText(Path.Combine(FileManager.PackagePath, "b2/data.txt"), "head cover=c.png version=3\n");
            GlobalVars.bookList = JArray.Parse("[{\"book_id\":\"b2\"}]");
            Open(2);
            DownLoadView view = View<DownLoadView>(2);
            view.ShowProgress(0.25f);
            view.ShowProgressMsg("25%");
            view.LoadIcon("https://media.app.example/covers/b1.png");
            Run(0.3f);
            // The fill follows the progress value directly; the arrow's angle is compared to three
            // decimal places.
            Assert.Equal(0.25f, Img("Canvas/DownLoadView/ProcessBG/ProcessIcon").fillAmount);
            Assert.Equal(-49.5f, Player.Find("Canvas/DownLoadView/ProcessBG/DirectionIcon").transform.localRotation.eulerAngles.z, 3);
            Assert.Equal("25%", Text("Canvas/DownLoadView/ProcessBG/Process"));
            Assert.Equal("b1.png", Img("Canvas/DownLoadView/BookIcon").sprite.name);
            // Both expected sizes keep the picture's aspect with its longer side at 400: 200x100
            // becomes 400x200 here, and 100x300 below gets a height of 400.
            Assert.Equal(new Vector2(400, 200), Img("Canvas/DownLoadView/BookIcon").rectTransform.sizeDelta);
            // LoadingModel is expected to hold the view's own BookIcon image, the very same
            // object.
            Assert.Same(Img("Canvas/DownLoadView/BookIcon"), LoadingModel.Instance.BookIcon);

            // LoadLocalIcon takes the book from GlobalVars.BookId, so it is set before the call.
            GlobalVars.BookId = "b2";
            view.LoadLocalIcon();
            Run(0.3f);
            Assert.Equal("c.png", Img("Canvas/DownLoadView/BookIcon").sprite.name);
            Assert.Equal(400, Img("Canvas/DownLoadView/BookIcon").rectTransform.sizeDelta.y);
        }

        [Fact]
        public void J14_CaptchaShowsTheNoticeRejectsAWrongAnswerAndClosesOnTheRightOne()
        {
            Png(Path.Combine(Replies, "covers/code.png"), 120, 40);
            // A captcha reply with maintaincode "1" and a notice is what opens NoticeView, checked
            // further down; info gives the URL of the captcha picture.
            Reply("api/V2/book/getCaptcha", new { errorcode = 0, msg = "ok", maintaincode = "1", maintain_notice = "Upkeep tonight", maintain_publisher = "Team", maintain_publish_time = "06-08", info = "https://media.app.example/covers/code.png" });
            // The bare checkCaptcha reply rejects every answer except 42, whose own keyed reply
            // succeeds.
            Reply("api/V2/book/checkCaptcha", new { errorcode = 1, msg = "wrong captcha" });
            Reply("api/V2/book/checkCaptcha@captcha_value=42", new { errorcode = 0, msg = "ok", maintaincode = "0" });
            Start("Start");
            GlobalVars.BookId = "b1";
            Open(6);
            Run(0.3f);
            // Opening the panel sends getCaptcha with the current book id.
            Assert.Equal("b1", Sent("api/V2/book/getCaptcha")[0].Field("book_id"));
            Assert.Equal("code.png", Img("Canvas/FamilySockView/VerificationIcon").sprite.name);
            // Two covers loading at once each reach their own image; a cover that fails to load
            // leaves the image as it was.
            Png(Path.Combine(Replies, "covers/plan.png"), 300, 300);
            // These images sit outside the canvas, so only the loader writes to them.
            Image first = new GameObject("First").AddComponent<Image>(), second = new GameObject("Second").AddComponent<Image>();
            LoadIconManager.Instance.GetServerCover("https://media.app.example/covers/code.png", first);
            LoadIconManager.Instance.GetServerCover("https://media.app.example/covers/plan.png", second);
            Run(0.3f);
            Assert.Equal(new[] { "code.png", "plan.png" }, new[] { first.sprite?.name, second.sprite?.name });
            // No file exists for missing.png, so this load fails.
            LoadIconManager.Instance.GetServerCover("https://media.app.example/covers/missing.png", first);
            Run(0.3f);
            Assert.Equal("code.png", first.sprite.name);
            Assert.Equal("Upkeep tonight", Text("Canvas/NoticeView/Content"));

            // A wrong answer shows the server's msg in PromptUI and keeps the captcha panel open.
            Player.Type("Canvas/FamilySockView/InputBG/InputField", "11");
            Tap("Canvas/FamilySockView/ContinueBtn");
            Run(0.3f);
            Assert.Equal("wrong captcha", Text("Canvas/PromptUI/Content"));
            Assert.True(Shown("Canvas/FamilySockView"));

            Player.Type("Canvas/FamilySockView/InputBG/InputField", "42");
            Tap("Canvas/FamilySockView/ContinueBtn");
            Run(0.3f);
            Assert.False(Shown("Canvas/FamilySockView"));
            // Both answers reach the server in order, the wrong one included.
            Assert.Equal(new[] { "11", "42" }, Sent("api/V2/book/checkCaptcha").Select(r => r.Field("captcha_value")));
        }

        [Fact]
        public void J15_RankingShowsOwnPositionThenTheTopListPageByPage()
        {
            // use_time 3725 seconds is 1 hour, 2 minutes and 5 seconds, shown as "1:2'5''";
            // child_id cN lets the user's own row be picked out.
            Func<int, object> row = i => new { id = i.ToString(), nickname = "kid " + i, rank = i, score = 1000 - i, zip_num = i, use_time = 3725, child_id = "c" + i };
            // The self list holds ranks 5 to 8, the top list ranks 1 to 10, and the page_no=2
            // reply ranks 11 and 12 for the top list's next page.
            Reply("api/V3/family/getRankForAll@position=self", Ok(new { rank_list = Rows(5, 8, row) }));
            Reply("api/V3/family/getRankForAll@position=top", Ok(new { rank_list = Rows(1, 10, row) }));
            Reply("api/V3/family/getRankForAll@page_no=2", Ok(new { rank_list = Rows(11, 12, row) }));
            // The user is child c7, the third row of the self list.
            Reply("api/v1/initUserData", Ok(new UserData { ChildId = "c7" }));
            Start("Start");
            Open(63);
            Run(0.3f);
            // Player.Find takes "Name[n]" for the n-th same-named sibling counted from zero, the
            // bare name being the first.
            const string rows = "Canvas/FamilyTotalRankView/ScrollView_TopToBottom/Viewport/Content/ItemPrefab1(Clone)";
            Assert.Equal("kid 5", Text(rows + "/Content/ContentDesc"));
            Assert.Equal("第5名", Text(rows + "/Content/Rank"));
            Assert.Equal("总时长：1:2'5''", Text(rows + "/Content/Time"));
            // Ranks 5, 6 and 7 sit at indexes 0, 1 and 2, so only index 2, child c7, gets MyBG.
            Assert.True(Shown(rows + "[2]/Content/BG/MyBG"));
            Assert.False(Shown(rows + "[1]/Content/BG/MyBG"));
            // The button offers the full list while the own position is shown, and its label flips
            // after the tap.
            Assert.Equal("查看总榜", Text("Canvas/FamilyTotalRankView/TitleBG/FindBtn/Text"));

            Tap("Canvas/FamilyTotalRankView/TitleBG/FindBtn");
            Run(0.3f);
            Assert.Equal("查看自己", Text("Canvas/FamilyTotalRankView/TitleBG/FindBtn/Text"));
            // Rank 1 shows the RankBG1 badge in place of the rank text, while rank 4, at index 3,
            // shows text.
            Assert.True(Shown(rows + "/Content/RankBG1"));
            Assert.False(Shown(rows + "/Content/Rank"));
            Assert.Equal("第4名", Text(rows + "[3]/Content/Rank"));
            // Page 2 of the top list is requested before any pull, so three requests are already
            // recorded.
            Assert.Equal(new[] { "self|1", "top|1", "top|2" }, Sent("api/V3/family/getRankForAll").Select(r => r.Field("position") + "|" + r.Field("page_no")));
            Player.Drag("Canvas/FamilyTotalRankView/ScrollView_TopToBottom", 700);
            Run(2);
            Player.Drag("Canvas/FamilyTotalRankView/ScrollView_TopToBottom", 700);
            Assert.Contains("ContentDesc \"kid 12\"", Show("Canvas/FamilyTotalRankView"));
        }

        [Fact]
        public void J16_EyeRestLockAsksAgainOnAWrongAnswerClosesOnTheRightOneAndTimesOut()
        {
            // EyeModelTime 1 makes the lock appear after 60 seconds of use, not after 59.
            Reply("api/v1/initUserData", Ok(new UserData { EyeModelTime = 1 }));
            Start("Start");
            Run(59);
            Assert.False(Shown("Canvas/HealthyTimeView"));
            Run(1);
            Assert.Equal("04:59", Text("Canvas/HealthyTimeView/ShowTime"));
            int product = Answer();
            // The wrong answer keeps the digit count of the right one: 9 becomes 0 rather than 10,
            // 3 becomes 4, 12 becomes 13.
            Enter(product < 10 ? (product + 1) % 10 : product + 1);
            Run(1.2f);
            Assert.Equal("结果错误，请重新输入！", Text("Canvas/PromptUI/Content"));
            // A wrong answer also clears the typed result.
            Assert.Equal("", Text("Canvas/HealthyTimeView/QuestionObj/result/Text"));
            Enter(Answer());
            Run(1.2f);
            Assert.False(Shown("Canvas/HealthyTimeView"));

            // After another 61 seconds of use the lock is shown again.
            Run(61);
            Assert.True(Shown("Canvas/HealthyTimeView"));
            // Left running, the countdown reaches 00:00, and an answer then still closes the lock.
            Run(298);
            Assert.Equal("00:00", Text("Canvas/HealthyTimeView/ShowTime"));
            Enter(Answer());
            Run(1);
            Assert.False(Shown("Canvas/HealthyTimeView"));
            Run(61);
            Enter(Answer());
            Run(1.2f);
            Assert.False(Shown("Canvas/HealthyTimeView"));
        }

        static int Answer()
        {
            // The right answer is the product of the two shown factors, read back from their Text
            // components.
            return int.Parse(Text("Canvas/HealthyTimeView/QuestionObj/num1/Text")) * int.Parse(Text("Canvas/HealthyTimeView/QuestionObj/num2/Text"));
        }

        static void Enter(int number)
        {
            // Taps one digit key per decimal digit, left to right: 42 taps Num4 then Num2.
            foreach (char digit in number.ToString()) Tap("Canvas/HealthyTimeView/NumObj/Num" + digit);
        }

        [Fact]
        public void J17_KeyCheckShowsTheServerMessageAndClosesOnlyOnSuccess()
        {
            // Any key other than K-123, the empty first entry included, gets errorcode 40001 and
            // its msg.
            Reply("api/V2/book/checkActiveCode", new { errorcode = 40001, msg = "key is wrong" });
            Reply("api/V2/book/checkActiveCode@active_code=K-123", new { errorcode = 0, msg = "key accepted" });
            Start("Start");
            GlobalVars.BookId = "b1";
            Open(5);
            int calls = 0;
            // The counter shows that the action runs only on an accepted key.
            View<KeyPanelView>(5).SetAction(() => calls++);
            // Tapping with nothing typed still sends a request, so the accepted key is the second
            // one recorded.
            Tap("Canvas/KeyPanelView/VerificationBtn");
            Run(0.3f);
            Assert.Equal("key is wrong", Text("Canvas/PromptUI/Content"));
            Assert.True(Shown("Canvas/KeyPanelView"));
            Assert.Equal(0, calls);

            Player.Type("Canvas/KeyPanelView/InputField", "K-123");
            Tap("Canvas/KeyPanelView/VerificationBtn");
            Run(0.3f);
            Assert.Equal("key accepted", Text("Canvas/PromptUI/Content"));
            Assert.False(Shown("Canvas/KeyPanelView"));
            Assert.Equal(1, calls);
            Assert.Equal("b1", Sent("api/V2/book/checkActiveCode")[1].Field("book_id"));
        }

        [Fact]
        public void J18_MessagesLoadOlderOnesOnPull()
        {
            // The first request carries notify_id -1, and each next one carries the id of the
            // oldest message shown: 30, 29, 28 lead to 28, and then 27, 26 lead to 26.
            Func<int, object> row = i => new { notify_id = i.ToString(), content = "message " + i, time = "06-" + i };
            Reply("api/V3/family/getUserNotification@notify_id=-1", Ok(new[] { row(30), row(29), row(28) }));
            Reply("api/V3/family/getUserNotification@notify_id=28", Ok(new[] { row(27), row(26) }));
            Start("Start");
            Open(7);
            Run(0.3f);
            Assert.Contains("ContentDesc \"message 28\"", Show("Canvas/FamilyMsgView"));
            Assert.DoesNotContain("message 27", Show("Canvas/FamilyMsgView"));
            Player.Drag("Canvas/FamilyMsgView/ScrollView_TopToBottom", 150);
            Run(2);
            Assert.Contains("ContentDesc \"message 26\"", Show("Canvas/FamilyMsgView"));
            Player.Drag("Canvas/FamilyMsgView/ScrollView_TopToBottom", 150);
            Run(2);
            // Splitting on the item tag counts its occurrences; with no reply registered for
            // notify_id 26, the list stays at five messages.
            Assert.Equal(5, Show("Canvas/FamilyMsgView").Split("<FamilyMsgItem>").Length - 1);
            Assert.Equal(new[] { "-1", "28", "26" }, Sent("api/V3/family/getUserNotification").Select(r => r.Field("notify_id")));
        }

        /// <summary>
        /// Each row gives the code, the path, whether NoticeView opens and whether the callback
        /// runs at once: code 2 opens only on the main path, code 1 opens only off it, and code 1
        /// on the main path runs the callback at once instead.
        /// </summary>
        [Theory]
        [InlineData("2", true, true, false)]
        [InlineData("1", true, false, true)]
        [InlineData("1", false, true, false)]
        [InlineData("2", false, false, false)]
        public void J19_NoticeOpensForCodeTwoOnTheMainPathAndCodeOneElsewhere(string code, bool isMain, bool shown, bool calledAtOnce)
        {
            Start("Start");
            int calls = 0;
            NoticeModel.Instance.OpenNotice(code, "Upkeep", "Team", "06-08", isMain, () => calls++);
            Assert.Equal(shown, Shown("Canvas/NoticeView"));
            Assert.Equal(calledAtOnce ? 1 : 0, calls);
            // Only an opened notice has content and a button to check.
            if (!shown) return;
            Assert.Equal("Upkeep", Text("Canvas/NoticeView/Content"));
            Tap("Canvas/NoticeView/BGBottom");
            Run(0.1f);
            Assert.Equal(code == "1", Shown("Canvas/NoticeView"));   // code 1 quits the app instead
            // Only code 2 runs the callback on the tap.
            Assert.Equal(code == "2" ? 1 : 0, calls);
        }

        [Fact]
        public void J20_BeginnerTaskFiveShowsTheRewardAndFetchesTheNextTask()
        {
            // The first getTask answers with beginner task 5.
            Reply("api/V3/task/getTask", Ok(new { has_task = 1, task_info = new { task_type = "new", task_id = 5, task_name = "Find the words" } }));
            Reply("api/V3/task/settleTask", Ok(new { status = 1, reward = new { deer_money = "10", user_balance = 110 } }));
            Reply("api/v1/initUserData", Ok(new UserData()));
            Start("Start");
            Open(1);
            // InitTaskInfoData fetches the task, and OpenTaskStart then shows it under the
            // beginner title.
            TaskModel.Instance.InitTaskInfoData();
            Run(0.3f);
            TaskModel.Instance.OpenTaskStart();
            Assert.Equal("Find the words", Text("Canvas/TaskView/Desc"));
            Assert.Equal("新手任务", Text("Canvas/TaskView/BGTitle/Title"));
            // Replacing the reply before settling means the fetch that follows settlement gets a
            // daily task.
            Reply("api/V3/task/getTask", Ok(new { has_task = 1, task_info = new { task_type = "daily", task_id = 1, task_name = "Read a book" } }));

            TaskModel.Instance.GetTaskResult(5);
            Run(0.5f);
            // Settlement sends the type and id of the task being settled.
            Assert.Equal(new[] { "new|5" }, Sent("api/V3/task/settleTask").Select(r => r.Field("task_type") + "|" + r.Field("task_id")));
            Assert.Equal("10", Text("Canvas/TaskView/TaskEndObj/GlodBG/Num"));
            // At task 5 the progress bar is full and the fifth step is open.
            Assert.Equal(1f, Img("Canvas/TaskView/ProcessBG/ProImg").fillAmount);
            Assert.True(Shown("Canvas/TaskView/ProcessBox/Step5/open"));
            // user_balance 110 becomes the gold shown on the main view.
            Assert.Equal("110", Text("Canvas/MainView/UserInfo/Gold"));
            // getTask is called twice, once by InitTaskInfoData and once after settlement, which
            // leaves the daily task current.
            Assert.Equal(2, Sent("api/V3/task/getTask").Length);
            Assert.Equal("daily", TaskModel.Instance.CurTaskType);
            Assert.True(Shown("Canvas/MainView/TaskState"));
            // The task panel closes by itself within five seconds.
            Run(5);
            Assert.False(Shown("Canvas/TaskView"));
        }

        [Theory]
        [InlineData(1, "NO.2任务完成鹿币*10", 1)]
        [InlineData(2, null, 1)]
        [InlineData(3, null, 0)]
        public void J20_DailyTaskSettlementByStatus(int status, string message, int state)
        {
            Reply("api/V3/task/getTask", Ok(new { has_task = 1, task_info = new { task_type = "daily", task_id = 2, task_name = "Read a book" } }));
            Reply("api/V3/task/settleTask", Ok(new { status, reward = new { deer_money = "10", user_balance = 110 } }));
            Reply("api/v1/initUserData", Ok(new UserData()));
            Start("Start");
            Open(1);
            TaskModel.Instance.InitTaskInfoData();
            Run(0.3f);
            int calls = 0;
            // CallBack runs once whatever the status.
            TaskModel.Instance.CallBack = () => calls++;
            TaskModel.Instance.GetTaskResult(2);
            Run(0.3f);
            Assert.Equal(1, calls);
            // A hidden message is compared as null.
            Assert.Equal(message, Shown("Canvas/MainView/EveryTask") ? Text("Canvas/MainView/EveryTask/Text") : null);
            Assert.Equal(state, TaskModel.Instance.CurTaskState);
            Assert.False(Shown("Canvas/TaskView"));
        }

        [Theory]
        [InlineData(true, false, false, null)]
        [InlineData(false, false, false, "阅读计划还没完成，继续阅读推荐绘本吧")]
        [InlineData(false, true, false, "阅读计划还没完成，继续阅读推荐绘本吧")]
        [InlineData(false, true, true, "恭喜完成阅读计划！")]
        public void J21_TodayResultLeadsToTheAwardOrRecommendation(bool isMain, bool today, bool all, string cover)
        {
            Png(Path.Combine(Replies, "covers/plan.png"), 300, 300);
            Start("Start");
            CoverModel.Instance.IconURL = "https://media.app.example/covers/plan.png";
            // The plan name shows when today's reading is not done, in place of the fireworks.
            CoverModel.Instance.PlanName = "Plan A";
            Open(PanelPath.TODAY_READ_COMPLTE_view);
            int closed = 0;
            View<TodayCompleteView>(PanelPath.TODAY_READ_COMPLTE_view).SetInfo(isMain, today, all, () => closed++);
            Run(0.3f);
            Assert.Equal(today, Shown("Canvas/TodayCompleteView/Fireworks"));
            Assert.Equal(!today, Shown("Canvas/TodayCompleteView/Image"));
            if (!today) Assert.Equal("Plan A", Text("Canvas/TodayCompleteView/PlanName"));
            // A second later the result panel has closed; on the main path the callback runs, and
            // elsewhere CoverUI opens.
            Run(1);
            Assert.False(Shown("Canvas/TodayCompleteView"));
            Assert.Equal(cover, Shown("Canvas/CoverUI") ? Text("Canvas/CoverUI/Desc") : null);
            Assert.Equal(isMain ? 1 : 0, closed);
        }
    }
}
