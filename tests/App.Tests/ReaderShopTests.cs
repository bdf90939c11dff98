/*
 * Checks how the reader unlocks, buys, downloads and opens picture-book packages, and how it shows
 * its statistics and promotion panels. Every test begins in Reader, which zips a one-line data.txt
 * into the reply folder as the book's package and records its MD5. Reader then registers the user,
 * upgrade and plan-check replies, starts the app, and installs a series list whose hash fields
 * carry that MD5. Books come from Book, a free default merged with per-test flags, so each case
 * changes only the fields it is about. After a tap or a model call, tests read panels by path and
 * use Sent to see what was fetched.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using BookReader;
using Newtonsoft.Json.Linq;
using Stubs.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace App.Tests
{
    /// <summary>The reader's statistics, activation, promotion, purchase and book-series panels, jobs J1–J11 of shared/jobs/jobs-B.md.</summary>
    public class ReaderShopTests : AppTest
    {
        /// <summary>
        /// Series tiles are named Item followed by their index, so Tile + "0" is the first book.
        /// </summary>
        const string Tile = "Canvas/BookZIPView/Scroll View/Viewport/Content/Item";
        /// <summary>
        /// The package URL whose path matches the zips/101.zip file that Reader writes.
        /// </summary>
        const string Zip = "https://media.app.example/zips/101.zip";

        /// <summary>A book of a series list: free, no lock; flags (JSON) override the defaults.</summary>
        static JObject Book(string flags = "{}")
        {
            // Newtonsoft reads the unquoted names and single quotes here; the defaults make the
            // book free, unlocked and bought, in a six-book set at 40 coins.
            JObject book = JObject.Parse(@"{book_bunch_name:'Animals',book_thumb:'https://media.app.example/covers/s.png',book_feature:'quality_read',
                book_star:0,book_id:'101',book_version:'3',quality_union_lock:0,book_zip:'" + Zip + @"',book_zip_hash:'',book_name:'The Cat',
                book_short_name:'Cat',book_price:0,sale_by_package:0,has_active_code:0,only_vip:0,only_active_code:0,book_active:0,
                only_channel:0,book_channel:0,book_buy:1,vipfree:1,book_package_count:6,book_package_price:40}");
            // Merge replaces the fields present in flags and keeps the rest, so "{book_price:8}"
            // changes only the price.
            book.Merge(JObject.Parse(flags));
            return book;
        }

        /// <summary>
        /// MD5 of the package last written by Reader, kept so J10 can put the right checksum back
        /// after forcing a mismatch.
        /// </summary>
        string zipMd5;

        /// <summary>Starts the reader on a user, no newer version and a series list (their book_zip_hash the package's MD5), with the book's package and an ordinary-book plan check on the server.</summary>
        void Reader(int gold, JArray books = null, bool vip = false, string expired = "2999-01-01", string net = "all")
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // The archive is disposed at the end of this statement, before the bytes are read,
                // because a zip is complete only once its central directory is written on dispose.
                using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create))
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("data.txt").Open()))
                    w.Write("book version=3 cover=cover.png\n");
                // The zips folder is created if absent, and the file name matches the path of Zip.
                File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(Path.Combine(Replies, "zips")).FullName, "101.zip"), ms.ToArray());
                // ToHexString gives upper case, so the hash is lower-cased before it is stored.
                zipMd5 = Convert.ToHexString(MD5.HashData(ms.ToArray())).ToLowerInvariant();
            }
            // By default no downloaded book is in a reading plan; J10 registers its own answer.
            Reply("api/V3/readplan/checkPlanBookOnDownload", Ok(new { is_book_in_plan = 0 }));
            Reply("api/v1/initUserData", Ok(new UserData { UserGold = gold, IsVip = vip, VipExpired = expired, NetworkState = net }));
            Reply("api/V3/app/checkUpgrade", Ok(new { }));
            Start("Start", 0.1f);
            // The series list is set after Start, and the hash is written into every book,
            // including ones passed in, so the download's MD5 check passes.
            GlobalVars.bookList = books ?? new JArray(Book());
            foreach (JToken book in GlobalVars.bookList) book["book_zip_hash"] = zipMd5;
            // Clearing the scene lets a test see which scene a later tap or download chooses.
            GlobalVars.CurLoadScene = null;
            Run(0.1f);
        }

        /// <summary>
        /// Unlike the panel tests' Open, this one runs 0.3 seconds so the panel is built before it
        /// is read.
        /// </summary>
        static void Open(int panel) { Singleton<PanelManager>.Instance.OpenPanel(panel); Run(0.3f); }
        static T View<T>(int panel) where T : Component { return ResManager.GetInstance().GetCompentForID<T>(panel); }
        static string Text(string path) { return Player.Find(path).GetComponent<Text>().text; }
        static void Type(string path, string text) { Player.Type(path, text); }
        /// <summary>
        /// True when the package was requested exactly once.
        /// </summary>
        bool Downloaded() { return Sent("zips/101.zip").Length == 1; }

        [Fact]
        public void J1_StatisticsFromOneReplyAndDetailButtons()
        {
            // One readplan/show reply feeds the totals, plan and English sections; Assert.Single
            // below checks that it is fetched once.
            Reply("api/V3/readplan/show", Ok(JObject.Parse(@"{total_info:{book_num:'12',days:'5',cn_num:'30',duration:'120',en_num:'8'},
                plan_info:{open_num:'2',finish_num:'1'},en_info:{days:'4',duration:'60',word_num:'150',word_skilled:'90',level:'A2',sentence_num:'40',daily_time:'15'}}")));
            Reader(0);
            Open(1);
            Open(86);
            Assert.Equal("12", Text("Canvas/AchievementView/ContentBG/BaseInfo/ReadTotalNum"));
            Assert.Equal("1", Text("Canvas/AchievementView/ContentBG/ReadInfo/EndNum"));
            Assert.Equal("A2", Text("Canvas/AchievementView/ContentBG/EnglishInfo/ReadLevel"));
            Assert.Equal("15", Text("Canvas/AchievementView/ContentBG/EnglishInfo/EveryDayTime"));
            // Each detail button opens its own panel without closing this one.
            Tap("Canvas/AchievementView/ContentBG/EnglishInfo/EnglishDetails");
            Tap("Canvas/AchievementView/ContentBG/ReadInfo/ReadDetails");
            Assert.True(Shown("Canvas/EnglishAchievementView") && Shown("Canvas/Panel47"));
            // Returning closes the panel and turns the camera and magic flags back on.
            Tap("Canvas/AchievementView/Return");
            Assert.False(Shown("Canvas/AchievementView"));
            Assert.True(GlobalVars.CameraIsShow && GlobalVars.IsOpenMagic);
            Assert.Single(Sent("api/V3/readplan/show"));
        }

        [Fact]
        public void J2_EnglishRecordsLoadPageByPageOnPull()
        {
            // Pages 1 and 2 hold ten books and page 3 holds three; page 1 is keyed by the bare
            // path, the others by page_no.
            for (int page = 1; page <= 3; page++)
            {
                JArray rows = new JArray();
                for (int i = 0; i < (page < 3 ? 10 : 3); i++)
                    rows.Add(new JObject { ["book_name"] = "Book " + page + "-" + i, ["duration"] = "6" + i, ["word_num"] = "" + i });
                Reply("api/V3/readplan/showEnBookList" + (page == 1 ? "" : "@page_no=" + page), Ok(rows));
            }
            Reader(0);
            Open(87);
            const string list = "Canvas/EnglishAchievementView/ScrollView_TopToBottom";
            // Index 9 is the tenth row, Book 1-9, the last of page 1; after one pull, index 11 is
            // Book 2-1.
            Assert.Equal("Book 1-9", Text(list + "/Viewport/Content/ItemPrefab1(Clone)[9]/Content/BookName"));
            Player.Drag(list, 900);
            Run(1.5f);
            Assert.Equal("Book 2-1", Text(list + "/Viewport/Content/ItemPrefab1(Clone)[11]/Content/BookName"));
            Player.Drag(list, 2000);
            Run(1.5f);
            Assert.Contains("\"Book 3-1\"", Show(list));
            // The first request also carries page_no 1.
            Assert.Equal(new[] { "1", "2", "3" }, Array.ConvertAll(Sent("api/V3/readplan/showEnBookList"), r => r.Field("page_no")));
        }

        [Theory]
        [InlineData("", "请输入激活码！")]
        [InlineData("BAD", "激活码无效")]
        [InlineData("GOOD1", null)]
        public void J3_ActivationCodeUnlocksOnlyWhenTheServerTakesIt(string code, string prompt)
        {
            Reply("api/V3/order/buyZipByActiveCode", new { errorcode = 1, msg = "激活码无效" });
            Reply("api/V3/order/buyZipByActiveCode@active_code=GOOD1", Ok(""));
            // only_active_code with book_active sends the tile tap to ActiveCodeView.
            Reader(0, new JArray(Book("{only_active_code:1,book_active:1}")));
            Open(3);
            Tap(Tile + "0");
            Type("Canvas/ActiveCodeView/InputField", code);
            Tap("Canvas/ActiveCodeView/ActiveBtn");
            Run(0.5f);
            Assert.Equal(prompt != null, Shown("Canvas/ActiveCodeView"));
            if (prompt != null) Assert.Equal(prompt, Text("Canvas/PromptUI/Content"));
            Assert.Equal(code == "" ? 0 : 1, Sent("api/V3/order/buyZipByActiveCode").Length);
            Assert.Equal(prompt == null, Downloaded());
            // A good code downloads the package and unpacks data.txt under the book id's folder.
            Assert.Equal(prompt == null, File.Exists(Path.Combine(FileManager.PackagePath, "101/data.txt")));
        }

        [Fact]
        public void J4_PromotionShowsIconAndButtonAndFollowsTheLink()
        {
            // A 600x300 icon is expected at 400x200, keeping its aspect with the longer side at
            // 400.
            Png(Path.Combine(Replies, "covers/a.png"), 600, 300);
            Reader(0);
            Open(67);
            bool closed = false;
            View<ActivityView>(67).SetInfo("https://media.app.example/covers/a.png", "https://www.app.example/summer", "Go and see", () => closed = true);
            Run(0.2f);
            Assert.Equal("Go and see", Text("Canvas/ActivityView/Button/Text"));
            Assert.Equal(new Vector2(400, 200), Player.Find("Canvas/ActivityView/Icon").GetComponent<Image>().rectTransform.sizeDelta);
            // Output captures the log, where the opened URL is recorded.
            Assert.Contains("Application.OpenURL: https://www.app.example/summer", Output(() => Tap("Canvas/ActivityView/Button")));
            Run(0.1f);
            // The button closes the panel without calling the close callback.
            Assert.False(Shown("Canvas/ActivityView") || closed);
        }

        [Theory]
        [InlineData("AllBtn", 40, "package")]
        [InlineData("OneBtn", 40, "single")]
        [InlineData("AllBtn", 60, null)]
        public void J5_SetOrBookBoughtWithCoinsAfterFamilyCenter(string button, int packagePrice, string option)
        {
            Reply("api/V3/order/buyZipByDeerMoney", new { errorcode = 0, msg = "购买成功", info = 2 });
            Reader(50, new JArray(Book("{book_price:8,sale_by_package:1,book_package_price:" + packagePrice + "}")));
            Open(3);
            Tap(Tile + "0");
            // The set count 6 comes from book_package_count.
            Assert.Equal("全套6本购买需要", Text("Canvas/AllPackageBuyView/Desc2"));
            Assert.Equal(packagePrice.ToString(), Text("Canvas/AllPackageBuyView/AllPrice"));
            Tap("Canvas/AllPackageBuyView/" + button);
            Assert.Equal(option == null, Shown("Canvas/BuyDiamondsView"));
            if (option != null)
            {
                // Nothing is bought while FamilyCenterView is open; the purchase starts on
                // returning from it.
                Assert.Empty(Sent("api/V3/order/buyZipByDeerMoney"));
                Tap("Canvas/FamilyCenterView/TitleBG/Return");
                Run(0.5f);
                ReceivedRequest buy = Sent("api/V3/order/buyZipByDeerMoney")[0];
                // The price sent is 8 for a single book and the set price 40 for the package.
                Assert.Equal((option == "single" ? "8" : "40", "101", option), (buy.Field("book_price"), buy.Field("book_id"), buy.Field("buy_option")));
                // The reply's info 2 becomes the new coin balance.
                Assert.Equal(2, GlobalVars.UserDatas.UserGold);
            }
            Assert.Equal(option != null, Downloaded());
        }

        [Fact]
        public void J6_AwardShowsTheCoins()
        {
            Reader(0);
            Open(4);
            View<AwardView>(4).SetInfo("20");
            Assert.Equal("20", Text("Canvas/AwardView/Text/gold"));
        }

        [Fact]
        public void J7_SeriesTilesShowStarsLockDownloadStateAndGroupOfTheBookShown()
        {
            // Book 101 has two stars and the quality feature; 102 is a normal book with
            // quality_union_lock set.
            Reader(0, new JArray(Book("{book_star:2}"), Book("{book_id:'102',book_feature:'normal',quality_union_lock:1,book_short_name:'Dog'}")));
            // Only 101 is on disk, with a data.txt whose feature is text_read.
            Directory.CreateDirectory(Path.Combine(FileManager.PackagePath, "101"));
            File.WriteAllText(Path.Combine(FileManager.PackagePath, "101/data.txt"), "book version=3 feature=text_read\n");
            Open(3);
            Assert.Equal("Animals", Text("Canvas/BookZIPView/TitleBG/Title"));
            Assert.Equal(("Cat", "Dog"), (Text(Tile + "0/Name"), Text(Tile + "1/Name")));
            Assert.True(Shown(Tile + "0/ShowStar/Star1") && !Shown(Tile + "0/ShowStar/Star2") && Shown(Tile + "1/Lock") && !Shown(Tile + "0/Lock"));
            // The locked normal book shows the NOQLock sprite.
            Assert.Equal("UIImage/BookZIP/NOQLock", Player.Find(Tile + "1/Lock").GetComponent<Image>().sprite.name);
            // A package already on disk hides the download icon.
            Assert.True(!Shown(Tile + "0/DownloadIcon") && Shown(Tile + "1/DownloadIcon"));
            Tap(Tile + "1");
            Tap(Tile + "1/Details");
            Run(0.2f);
            // Tapping a locked tile or its details opens neither the download panel nor the detail
            // panel.
            Assert.False(Shown("Canvas/DownLoadView") || Shown("Canvas/BookZIPDetailView"));
            // The panel is reopened once with quality_union_id on the first book and once without
            // it.
            GlobalVars.bookList[0]["quality_union_id"] = 5;
            PanelManager.Instance.ClosePanel(3);
            Open(3);
            ((JObject)GlobalVars.bookList[0]).Remove("quality_union_id");
            PanelManager.Instance.ClosePanel(3);
            Open(3);
            // Tapping the downloaded book sends the plan check with its id, downloads nothing, and
            // chooses the text-reading scene named in its data.txt.
            Tap(Tile + "0");
            Assert.False(GlobalVars.IsGroupPackage);
            Run(0.2f);
            Assert.Equal("101", Sent("api/V3/readplan/checkPlanBookOnDownload")[0].Field("book_id"));
            Assert.False(Downloaded());
            Assert.Equal(GlobalVars.TextRead_SCENE, GlobalVars.CurLoadScene);
        }

        [Theory]
        [InlineData("{only_vip:1}", false, 50, null)]
        [InlineData("{only_vip:1}", true, 50, "download")]
        [InlineData("{only_active_code:1,book_active:1}", false, 50, "Canvas/ActiveCodeView")]
        [InlineData("{only_active_code:1}", false, 50, "download")]
        [InlineData("{only_channel:1,book_channel:1}", false, 50, "Canvas/ChannelSetUI")]
        [InlineData("{book_buy:0,book_price:8}", false, 0, "download")]
        [InlineData("{book_price:8,sale_by_package:1}", false, 0, "Canvas/AllPackageBuyView")]
        [InlineData("{book_price:8,vipfree:0}", true, 0, "download")]
        [InlineData("{book_price:8}", false, 50, "Canvas/ConfirmBuyView")]
        [InlineData("{book_price:80}", false, 50, null)]
        [InlineData("{book_price:80}", true, 50, null)]
        [InlineData("{book_price:0}", false, 0, "download")]
        public void J8_UnlockRulesInTheirOrder(string flags, bool vip, int gold, string result)
        {
            Reader(gold, null, vip);
            bool downloaded = false;
            Singleton<BuyBookZIPModel>.Instance.BuyBookZIP(Book(flags), () => downloaded = true, true);
            Run(0.1f);
            Assert.Equal(result == "download", downloaded);
            // Every listed panel is checked, so each outcome also proves the other panels stayed
            // closed.
            foreach (string panel in new[] { "Canvas/ActiveCodeView", "Canvas/ChannelSetUI", "Canvas/AllPackageBuyView", "Canvas/ConfirmBuyView", "Canvas/PromptUI" })
                Assert.Equal(panel == result, Shown(panel));
        }

        [Fact]
        public void J8_LapsedVipIsPromptedWithDateAndPriceAndBuysWithCoins()
        {
            Reply("api/V3/order/buyZipByDeerMoney", new { errorcode = 0, msg = "购买成功", info = 42 });
            // IsVip stays true, but the expiry date is in the past.
            Reader(50, null, true, "2020-09-01 12:00:00");
            GlobalVars.BookId = "101";
            bool downloaded = false;
            Singleton<BuyBookZIPModel>.Instance.BuyBookZIP(Book("{only_vip:1}"), () => downloaded = true, true);
            Run(0.1f);
            // A members-only book under a lapsed membership sends the Book_UserData15 statistics
            // event.
            Assert.Equal("Book_UserData15", Sent("api/V3/app/appStatistics")[0].Field("event_id"));
            Singleton<BuyBookZIPModel>.Instance.BuyBookZIP(Book("{book_price:8,vipfree:0}"), () => downloaded = true, true);
            // The prompt quotes the expiry date without its time, along with the price of 8.
            Assert.Equal("您的会员已于2020-09-01到期,\n使用8鹿币购买此资源包或续费.", Text("Canvas/PromptUI/Content"));
            Assert.False(downloaded);
            // LeftBtn buys the single book with coins; the reply's info 42 becomes the balance,
            // and the download runs.
            Tap("Canvas/PromptUI/LeftBtn");
            Run(0.2f);
            Assert.Equal("single", Sent("api/V3/order/buyZipByDeerMoney")[0].Field("buy_option"));
            Assert.True(downloaded && GlobalVars.UserDatas.UserGold == 42);
        }

        [Theory]
        [InlineData("wifi-only", NetworkReachability.ReachableViaCarrierDataNetwork, true)]
        [InlineData("all", NetworkReachability.ReachableViaCarrierDataNetwork, false)]
        [InlineData("wifi-only", NetworkReachability.ReachableViaLocalAreaNetwork, false)]
        public void J9_MobileDataWarnsWhenParentsAskForWifi(string setting, NetworkReachability reach, bool warned)
        {
            Reader(0, null, false, "2999-01-01", setting);
            Open(3);
            // Reachability is set after the panel opens and before the tap that checks it.
            Application.internetReachability = reach;
            Tap(Tile + "0");
            Run(0.1f);
            Assert.Equal(warned, Shown("Canvas/PromptUI"));
            Assert.Equal(!warned, Downloaded());
            if (warned)
            {
                Assert.Equal("下载提示", Text("Canvas/PromptUI/Title"));
                // LeftBtn accepts the warning, and the download goes ahead.
                Tap("Canvas/PromptUI/LeftBtn");
                Run(0.2f);
                Assert.True(Downloaded());
            }
        }

        [Theory]
        [InlineData(1, 0, 1, true)]
        [InlineData(1, 0, 0, false)]
        [InlineData(1, 1, 1, false)]
        [InlineData(0, 0, 1, false)]
        public void J10_PlanBookShowsThePlanCoverBeforeOpening(int inPlan, int planOpen, int display, bool cover)
        {
            Reader(0);
            // This reply replaces the one Reader registered.
            Reply("api/V3/readplan/checkPlanBookOnDownload", Ok(new { is_book_in_plan = inPlan, before_is_plan_open = planOpen, is_display = display, plan_info = new { plan_cover = "https://media.app.example/covers/p.png", plan_id = 7 } }));
            // A wrong expected MD5 makes the first download fail with a retry prompt and nothing
            // unpacked.
            Singleton<DownloadModel>.Instance.CurMd5 = "bad";
            PackageController.Instance.SelectBook(Zip, "101", "The Cat", "3", false);
            Run(0.1f);
            Assert.True(Text("Canvas/PromptUI/Content") == "下载异常，请重试" && !File.Exists(Path.Combine(FileManager.PackagePath, "101/data.txt")));
            // With the right MD5 back, LeftBtn retries the download.
            Singleton<DownloadModel>.Instance.CurMd5 = zipMd5;
            Tap("Canvas/PromptUI/LeftBtn");
            Run(0.1f);
            Assert.Equal(cover, Shown("Canvas/CoverUI"));
            Assert.Equal(cover, Shown("Canvas/DownLoadView") && Text("Canvas/DownLoadView/ProcessBG/Process") == "下载完成");
            Assert.Equal(inPlan == 1 ? BookType.ReadPlanBook : BookType.OrdinaryBook, Singleton<BuyBookZIPModel>.Instance.bookType);
            // While the cover is up, the AI scene is not yet chosen; three seconds later every row
            // ends in it.
            Assert.Equal(cover, GlobalVars.CurLoadScene != GlobalVars.AI_SCENE);
            Run(3);
            Assert.Equal(GlobalVars.AI_SCENE, GlobalVars.CurLoadScene);
            // The plan check's whole reply is kept, so plan_id 7 can be read back.
            Assert.Equal(7, Singleton<BuyBookZIPModel>.Instance.CurPlanBookInfo["plan_info"]["plan_id"].Value<int>());
        }

        [Fact]
        public void J11_KeyScreenRedeemsACodeOrGoesToBuy()
        {
            Reply("api/V3/order/buyZipByActiveCode", Ok(""));
            Reader(0);
            GlobalVars.BookId = "101";
            Open(55);
            bool exchanged = false;
            View<BuyDiamondsView>(55).SetCallBack(() => exchanged = true);
            Type("Canvas/BuyDiamondsView/InputField", "KEY-1");
            Tap("Canvas/BuyDiamondsView/ActiveBtn");
            Run(0.2f);
            // The request carries the book from GlobalVars.BookId and the typed key.
            Assert.Equal(("101", "KEY-1"), (Sent("api/V3/order/buyZipByActiveCode")[0].Field("book_id"), Sent("api/V3/order/buyZipByActiveCode")[0].Field("active_code")));
            Assert.True(exchanged && !Shown("Canvas/BuyDiamondsView"));
            // PromptUI is expected to show "ok" from the successful reply.
            Assert.Equal("ok", Text("Canvas/PromptUI/Content"));
            Open(55);
            // BuyBtn leads through FamilyCenterView, and returning from it shows the buy records.
            Tap("Canvas/BuyDiamondsView/BuyBtn");
            Tap("Canvas/FamilyCenterView/TitleBG/Return");
            Assert.True(Shown("Canvas/FamilyBuyRecordView"));
        }
    }
}
