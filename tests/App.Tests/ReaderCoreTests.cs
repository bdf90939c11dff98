/*
 * Drives the reader's scenes and checks what they show, play and send: the read-along page list,
 * the level map with its avatar and loot panel, a no-pass panel, and two games built through
 * Player.Call. Each test first lays down its inputs (a book folder under Data, stored replies and
 * PNG heads under Replies, or fields on the project's singletons), then starts a scene and
 * advances time with Run before asserting. The clip and progress checks are timed against the page
 * lengths StartBook is given, so the Run durations and the ranges in the asserts change together.
 * The map tests share OpenPlanMap, which stores every reply and model field before Start so they
 * are in place once the scene runs.
 */
using System.IO;
using System.Linq;
using BookReader;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace App.Tests
{
    /// <summary>Read-along, the level map and its panels, the spelling tiles and the drag-card game: jobs J1–J12 of shared/jobs/jobs-C.md.</summary>
    public class ReaderCoreTests : AppTest
    {
        /// <summary>
        /// Prefix of one row in the read-along grid; the page index is appended, so Row + 1 names
        /// the row of the second page, whose name is "Page 1" because pages count from 0.
        /// </summary>
        const string Row = "Canvas/UI_TextRead/Grid/Item";

        /// <summary>Writes the downloaded book b1 (page i: pi.mp3 of seconds[i] s) and opens it as BookZIPItem leaves it: GlobalVars.BookId set.</summary>
        void StartBook(params int[] seconds)
        {
            // The folder sits under Data, the folder the harness passes to the program as
            // STUB_DATA, so each test gets its own copy of the book.
            string dir = Directory.CreateDirectory(Path.Combine(Data, "persistent", "Package", "b1")).FullName;
            // Head line of data.txt: the book id followed by key=value fields; the title assertion
            // expects the whole multi-word name value back, and the same head line format is
            // written by WritePackage in the manager tests.
            string pages = "b1 name=The Little Cat feature=text_read version=1";
            for (int i = 0; i < seconds.Length; i++)
            {
                // The file length grows with the page's seconds: in StartBook(2, 3), page 1 gets 3
                // × 16000 = 48000 bytes, and its row is expected to read 00:03.
                byte[] mp3 = new byte[seconds[i] * 16000];
                mp3[0] = 0xFF; mp3[1] = 0xFB; mp3[2] = 0x90;
                File.WriteAllBytes(Path.Combine(dir, "p" + i + ".mp3"), mp3);
                // One line per page: the clip's file name, then the page name that appears in that
                // page's row.
                pages += "\np" + i + ".mp3 Page " + i;
            }
            // Written after the loop so the file lists every page before the scene reads it.
            File.WriteAllText(Path.Combine(dir, "data.txt"), pages);
            // Set before Start so the scene opens b1 when it loads.
            GlobalVars.BookId = "b1";
            Start(GlobalVars.TextRead_SCENE);
        }

        /// <summary>
        /// The tests compare this with "-1" to mean that no clip is playing.
        /// </summary>
        static string Playing { get { return AudioManager.Instance.GetPlayName(); } }
        /// <summary>
        /// Expected to be 0 on an idle row and to grow through the clip, so a value between 0 and 1
        /// shows how far the page has played.
        /// </summary>
        static float Fill(int row) { return Player.Find(Row + row + "/ProcessIcon").GetComponent<Image>().fillAmount; }
        /// <summary>
        /// Throws on a path that is not shown, because Find then returns null; check absence with
        /// Shown instead.
        /// </summary>
        static string Text(string path) { return Player.Find(path).GetComponent<Text>().text; }
        static string Sprite(string path) { return Player.Find(path).GetComponent<Image>().sprite.name; }

        [Fact]
        public void ReadAlongPlaysPausesResumesAPageAndReturns()
        {
            StartBook(2, 3);
            Assert.Equal("The Little Cat", Text("Canvas/UI_TextRead/Title"));
            Assert.Equal("Page 1", Text(Row + "1/PageName"));
            // Page 1 is the three-second clip, so its time label reads 00:03.
            Assert.Equal("00:03", Text(Row + "1/TimeIcon/time"));
            Assert.False(Shown(Row + "1/StopBtn"));

            // Play for one second, then stop: one second of the three is spent.
            Tap(Row + "1/PlayBtn");
            Run(1);
            Assert.Equal("p1.mp3", Playing);
            Tap(Row + "1/StopBtn");
            Run(1);
            Assert.Equal("-1", Playing);
            Assert.True(Shown(Row + "1/PlayBtn"));
            // Resumed: the bar goes on from a third and the row ends with the clip, 2 s later.
            Tap(Row + "1/PlayBtn");
            Run(1);
            Assert.Equal("p1.mp3", Playing);
            // One second before the stop plus one after resuming is 2 of 3 s, so the fill is about
            // 0.667, inside 0.6–0.7; a restart from zero would give about 0.33.
            Assert.InRange(Fill(1), 0.6f, 0.7f);
            // The remaining second plus a 0.2 s margin, so the clip has ended by the check.
            Run(1.2f);
            Assert.Equal("-1", Playing);
            Assert.True(Shown(Row + "1/PlayBtn"));
            // The ring is expected to empty once the page ends, not stay full.
            Assert.Equal(0, Fill(1));

            // Returning from the read-along is expected to land on the scanner scene.
            Tap("Canvas/UI_TextRead/ReturnBtn");
            Run(0.1f);
            Assert.Equal(GlobalVars.SCANNER_SCENE, SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PlayAllPlaysEachPageOnceThenLeavesNoRowPlaying()
        {
            StartBook(2, 1);
            Tap("Canvas/UI_TextRead/OrderPlay");
            Run(0.5f);
            Assert.Equal("p0.mp3", Playing);
            Assert.True(Shown(Row + "0/StopBtn"));
            // A second tap while the sequence runs is expected to leave it going: at 0.5 + 2 s,
            // page 0 (2 s long) has ended and page 1 plays.
            Tap("Canvas/UI_TextRead/OrderPlay");
            Run(2);
            Assert.Equal("p1.mp3", Playing);
            Assert.False(Shown(Row + "0/StopBtn"));
            Assert.True(Shown(Row + "1/StopBtn"));
            // Page 1 is 1 s long and has been playing at most half a second, so one more second
            // takes it past its end.
            Run(1);
            Assert.Equal("-1", Playing);
            // Checks the whole grid's dump at once, so no row may be left showing a stop button.
            Assert.DoesNotContain("StopBtn", Show("Canvas/UI_TextRead/Grid"));
        }

        [Fact]
        public void PausingDuringPlayAllHoldsTheSequenceAndResumesThePage()
        {
            StartBook(2, 1);
            Tap("Canvas/UI_TextRead/OrderPlay");
            // One second into page 0 (2 s), then a pause; the two seconds that follow would have
            // finished page 0 had it kept playing.
            Run(1);
            Tap(Row + "0/StopBtn");
            Run(2);
            // Nothing plays while paused, and the sequence does not move on to page 1 in the
            // meantime.
            Assert.Equal("-1", Playing);
            Tap(Row + "0/PlayBtn");
            Run(0.5f);
            Assert.Equal("p0.mp3", Playing);
            // 1 s before the pause plus 0.5 s after is 1.5 of 2 s, a fill of 0.75.
            Assert.InRange(Fill(0), 0.7f, 0.8f);
            Run(0.7f);
            Assert.True(Shown(Row + "0/PlayBtn"));
            // After the resumed page ends, the sequence is not expected to go on into page 1.
            Assert.False(Shown(Row + "1/StopBtn"));
        }

        [Fact]
        public void PlayAfterAnotherPagePlaysThePageFromItsStart()
        {
            StartBook(2, 1);
            Tap(Row + "0/PlayBtn");
            Run(0.5f);
            // Page 0 stops at its 0.5 s mark, then page 1 starts before page 0 is played again.
            Tap(Row + "0/StopBtn");
            Tap(Row + "1/PlayBtn");
            Run(0.2f);
            Tap(Row + "0/PlayBtn");
            // Had page 0 resumed from 0.5 s, it would end at 1.5 s; started over, the 2 s clip is
            // still playing here.
            Run(1.5f);
            Assert.Equal("p0.mp3", Playing);
            // Starting page 0 is expected to stop page 1's row.
            Assert.False(Shown(Row + "1/StopBtn"));
        }

        // ---------- the level map ----------

        const string Map = "Canvas/MapView/Scroll View/Viewport/Content/";

        /// <summary>The plan book's reading-tree map, opened as BattleView opens it on the Battle scene, or the
        /// level game's map of game 7, opened by MapScene.</summary>
        void OpenPlanMap(string dress = null, string scene = "Battle")
        {
            // The Battle scene and the map scene ask different paths, so each gets the same level
            // list: level 3 current, a 3000-high map, and one other player on level 2.
            Reply(scene == "Battle" ? "api/V3/readplan/getMapList" : "api/V2/game/getLevelListByGameId", Ok(JObject.Parse(@"{my_level:'3',map_url:'http://media.app.example/img/map.png',map_height:3000,
                user_head_url:'',user_nickname:'Lily',game_pass:1,other_user_list:[{level_no:'2',user_nickname:'Tom'}],
                level_list:[{level_no:'1',pos_x:100,pos_y:2800},{level_no:'2',pos_x:300,pos_y:2400},{level_no:'3',pos_x:500,pos_y:1500}]}")));
            // Reply writes a string as it stands and serializes anything else, so a test can pass
            // a raw error body here.
            Reply("api/V2/game/getUserDress", dress ?? "{errorcode:0,msg:'ok',info:[{body_part:'hat',spine_name:'red_hat'}]}");
            // The PNG head says 768 × 40; the map is expected to take its width from the image and
            // its 3000 height from map_height.
            Png(Path.Combine(Replies, "img/map.png"), 768, 40);
            Png(Path.Combine(Replies, "img/hat.png"), 64, 48);
            // plan_id 7 here is the value getMapList is expected to send.
            Singleton<BuyBookZIPModel>.Instance.CurPlanBookInfo = JObject.Parse("{plan_info:{plan_id:'7'}}");
            Singleton<MapModel>.Instance.CurGameId = "7";
            // Runs two seconds, longer than Start's default, before the tests assert on the loaded
            // map.
            Start(scene, 2);
        }

        /// <summary>
        /// Levels give pos_y measured down from the map's top, so level 3 at (500, 1500) is
        /// expected at (500, −1500, 0).
        /// </summary>
        static Vector3 Avatar { get { return Singleton<MapModel>.Instance.SpineRect.anchoredPosition3D; } }

        [Fact]
        public void PlanMapShowsLevelsScrolledToTheCurrentOneWithTheAvatarAndOthers()
        {
            OpenPlanMap();
            Assert.Equal("7", Sent("api/V3/readplan/getMapList")[0].Field("plan_id"));
            // The plan's map is asked for by plan only, with no book_id field.
            Assert.Null(Sent("api/V3/readplan/getMapList")[0].Field("book_id"));
            Assert.Equal("map.png", Sprite(Map + "Map"));
            Assert.Equal(new Vector2(768, 3000), Player.Find(Map + "Map").GetComponent<RectTransform>().sizeDelta);
            // The content is expected to be scrolled to 3000 − 2 × 1024 = 952.
            Assert.Equal(3000 - 2 * 1024, Player.Find(Map.TrimEnd('/')).GetComponent<RectTransform>().anchoredPosition.y);
            // The new-level marker sits on level 3, the user's my_level.
            Assert.Equal(Player.Find(Map + "Map/Level_3").transform.position, Player.Find("Canvas/MapView/NewIcon").transform.position);
            Assert.Equal("Lily", Text(Map + "User/SpinePlayer/Text"));
            Assert.Equal(new Vector3(500, -1500, 0), Avatar);
            // Other players appear as clones named after the prefab, one per entry in
            // other_user_list.
            Assert.Equal("Tom", Text(Map + "User/OtherSpineObj(Clone)/Text"));
            // On the Battle scene the map has no return button; the map scene's map does, as the
            // mini-game test shows.
            Assert.False(Shown("Canvas/MapView/ReturnBtn"));
        }

        [Theory]
        [InlineData("stored", "gold_hat")]
        [InlineData("server", "red_hat")]
        [InlineData("error", null)]
        public void AvatarIsDressedFromStoredPropsElseFromTheServer(string from, string hat)
        {
            // A prop stored in the equipment model is expected to replace the server call
            // entirely.
            if (from == "stored")
            {
                Singleton<EquipmentInfoModel>.Instance.AddDataInitDic("hat", "gold_hat");
            }
            OpenPlanMap(from == "error" ? "{errorcode:3,msg:'no dress'}" : null);
            // Stored: no request; server or error: exactly one request.
            Assert.Equal(from == "stored" ? 0 : 1, Sent("api/V2/game/getUserDress").Length);
            // The hat's label names the dress worn; on an error no hat is shown, so Find is null
            // and the result is null.
            Assert.Equal(hat, Player.Find(Map + "User/SpinePlayer/hat")?.GetComponent<Text>().text);
            // On an error the server's msg is expected in the prompt; otherwise no prompt is open.
            Assert.Equal(from == "error" ? "no dress" : null, Player.Find("Canvas/PromptUI/Content")?.GetComponent<Text>().text);
        }

        [Fact]
        public void LevelUpShowsTheLootThenWalksTheAvatarToTheNewLevel()
        {
            // Loot with one item whose icon is the hat.png head that OpenPlanMap writes.
            Reply("api/V2/game/getPrizeByUpgrade", Ok(new[] { new { prop_name = "Gold hat", prop_icon = "http://media.app.example/img/hat.png" } }));
            Singleton<MapModel>.Instance.IsUpgrade = true;
            OpenPlanMap();
            // The prize is asked for game 7 at level 3, the level just reached.
            Assert.Equal("7", Sent("api/V2/game/getPrizeByUpgrade")[0].Field("game_id"));
            Assert.Equal("3", Sent("api/V2/game/getPrizeByUpgrade")[0].Field("level_no"));
            Assert.Equal("Gold hat", Text("Canvas/FallDownView/Grid/Item/Name"));
            Assert.Equal("hat.png", Sprite("Canvas/FallDownView/Grid/Item/Icon"));
            // While the loot panel is open, the avatar still stands on level 2, the level before.
            Assert.Equal(new Vector3(300, -2400, 0), Avatar);

            Tap("Canvas/FallDownView/CloseBtn");
            // Closing the panel starts the walk, which has reached level 3 after 1.5 s.
            Run(1.5f);
            Assert.False(Shown("Canvas/FallDownView"));
            Assert.Equal(new Vector3(500, -1500, 0), Avatar);
            Assert.Equal(Player.Find(Map + "Map/Level_3").transform.position, Player.Find("Canvas/MapView/NewIcon").transform.position);
        }

        [Fact]
        public void MiniGameReturnWalksTheAvatarAndReturnClosesTheMap()
        {
            Singleton<MapModel>.Instance.IsUpgrade = true;
            Singleton<MapModel>.Instance.IsEntryGame = true;
            Singleton<MapModel>.Instance.IsLevelEntermMap = true;
            GlobalVars.IsOpenMagic = true;
            OpenPlanMap(null, GlobalVars.MAP_SCENE);
            // Exactly one level-list request, carrying game 7, from=game_list and is_upgrade=1 in
            // that order.
            Assert.Equal("7|game_list|1", string.Join("|", new[] { "game_id", "from", "is_upgrade" }.Select(Sent("api/V2/game/getLevelListByGameId").Single().Field)));
            Run(3);
            // The flags set before the test are expected to be acted on during these three
            // seconds: the magic flag cleared, no prize request made, the level set marked all
            // complete.
            Assert.False(GlobalVars.IsOpenMagic);
            Assert.Empty(Sent("api/V2/game/getPrizeByUpgrade"));
            Assert.True(Singleton<MapModel>.Instance.IsLevelAllComplete);

            // The game's return arrives as a message to the MapView object, as a native plug-in
            // would send it.
            Player.UnitySendMessage("MapView", "gameReturn", "");
            Run(1.5f);
            Assert.Equal(new Vector3(500, -1500, 0), Avatar);
            // The walk clears IsUpgrade, so a later return does not walk again.
            Assert.False(Singleton<MapModel>.Instance.IsUpgrade);
            // On the map scene the return button exists and closes the map at once.
            Tap("Canvas/MapView/ReturnBtn");
            Assert.False(Shown("Canvas/MapView"));
        }

        [Fact]
        public void CompleteEffectPlaysThenTheGainPanelOpens()
        {
            OpenPlanMap();
            Singleton<MapModel>.Instance.mapView.ShowCompleteEffect();
            Run(0.5f);
            Assert.True(Shown("EffectCamera/Effect"));
            // During the effect, read30 plays; once the effect is gone, read29 plays and the gain
            // panel is open.
            Assert.Equal("Audio/Guide/read30", Playing);
            Run(1);
            Assert.False(Shown("EffectCamera/Effect"));
            Assert.Equal("Audio/Guide/read29", Playing);
            // Panel objects are named "Panel" followed by the enum member's name.
            Assert.True(Shown("Canvas/Panel" + UIPanelType.GainPanel));
        }

        [Fact]
        public void NoPassPanelShowsEachBoxIconAndContinueCloses()
        {
            Png(Path.Combine(Replies, "img/box.png"), 64, 48);
            // The panel needs no particular scene, so the scanner scene serves.
            Start(GlobalVars.SCANNER_SCENE);
            PanelManager.Instance.OpenPanel(UIPanelType.NoPassPanel);
            // One box is given, so one item is expected.
            ResManager.GetInstance().GetCompentForID<NoPassBoxView>(UIPanelType.NoPassPanel).ShowNoPassInfo(JArray.Parse("[{prop_icon:'http://media.app.example/img/box.png'}]"));
            Run(0.2f);
            Assert.Equal("box.png", Sprite("Canvas/NoPassBoxView/Grid/Item0"));
            // The item takes the size of its image, read from the PNG head: 64 × 48.
            Assert.Equal(new Vector2(64, 48), Player.Find("Canvas/NoPassBoxView/Grid/Item0").GetComponent<RectTransform>().sizeDelta);
            // No second item is made for a single box.
            Assert.False(Shown("Canvas/NoPassBoxView/Grid/Item1"));
            Tap("Canvas/NoPassBoxView/ContinueBtn");
            Assert.False(Shown("Canvas/NoPassBoxView"));
        }

        // ---------- games (no opener in the project: started as the example starts them) ----------

        [Fact]
        public void SpellingTilesHideOnARightLetterAndStayOnAWrongOrDisabledOne()
        {
            Start(GlobalVars.SCANNER_SCENE);
            // The view is built from an expression run by the player, with the word cat.
            Player.Call("new GameObject('Spell').AddComponent<SpellWordView>().Word = 'cat'");
            Run(0.1f);
            Assert.Equal("UIImage/Letter/a", Sprite("Spell/SelectWord/Item0"));
            Tap("Spell/SelectWord/Item0");
            Assert.True(Shown("Spell/SelectWord/Item0"));
            Tap("Spell/SelectWord/Item1");
            Assert.False(Shown("Spell/SelectWord/Item1"));
            WordSelectItem a = Player.Find("Spell/SelectWord/Item0").GetComponent<WordSelectItem>();
            // A disabled tile ignores its click and stays shown.
            a.SetDisabled(true);
            a.OnClick();
            Assert.True(Shown("Spell/SelectWord/Item0"));
            // The word's first letter, c, is already shown, and its slot has no needed-letter
            // image left.
            Assert.Equal("UIImage/Letter/c", Sprite("Spell/CookWord/Item0/ShowWord"));
            Assert.False(Shown("Spell/CookWord/Item0/NeedWord"));
            // The open slot for a shows the letter-background sprite, sized 117 × 115 at the check
            // below.
            Assert.Equal("UIImage/LetterBG/a", Sprite("Spell/CookWord/Item1/NeedWord"));
            Assert.Equal(new Vector2(117, 115), Player.Find("Spell/CookWord/Item1/NeedWord").GetComponent<RectTransform>().sizeDelta);
        }

        [Fact]
        public void DragCardSnapsBackFromFarLocksWhenNearAndCountsEachCardOnce()
        {
            // Opens the read-along scene with a one-second p0.mp3 for the cards' clip.
            StartBook(1);
            // The fields both cards share, left open so that each card closes its own brace:
            // target y 200, distance 50, clip p0.mp3; the second card adds x and endX of 100.
            const string card = "{endY:200,dis:50,audio:'p0.mp3'";
            Player.Call("new DragCardGame('Canvas/Cards', [" + card + "}, " + card + ",x:100,endX:100}], 'all placed')");
            Transform parent = Player.Find("Canvas/Cards").transform;
            // 400 is 200 away from the target y, beyond the distance of 50, so the card snaps back
            // to its start.
            Player.Drag("Canvas/Cards/Card", 400);
            Assert.Equal(Vector3.zero, parent.GetChild(0).localPosition);
            // 190 is 10 from the target, within 50, so the card locks at exactly y = 200 and plays
            // its clip.
            Player.Drag("Canvas/Cards/Card", 190);
            Run(0.2f);
            Assert.Equal(new Vector3(0, 200, 0), parent.GetChild(0).localPosition);
            Assert.Equal("p0.mp3", Playing);
            // The placed card is locked: dragging it again reports nothing.
            Assert.DoesNotContain("all placed", Output(() => Player.Drag("Canvas/Cards/Card", 5)));
            Assert.Equal(new Vector3(0, 200, 0), parent.GetChild(0).localPosition);
            // Tapping the second card stops the clip that is playing.
            Tap("Canvas/Cards/Card(Clone)");
            Assert.Equal("-1", Playing);
            // 210 is within 50 of the target, and with both cards placed the completion text is
            // printed.
            Assert.Contains("all placed", Output(() => Player.Drag("Canvas/Cards/Card(Clone)", 210)));
        }
    }
}
