/*
 * Registers a handler for every scene load. The handler creates a new inactive Canvas with a
 * CanvasScaler, lets the builder for that scene name add view scripts and reparent or hide
 * children by name, and then activates the Canvas. BuildPanel does the same job for a single
 * PanelManager panel before its first activation. Shared helpers do the repeated work: List
 * attaches list scripts and templates, Slots puts a script on numbered children, Point redirects a
 * public field by reflection and discards the object it held, Move reparents while keeping local
 * layout, and Hide deactivates.
 */
using System.Reflection;
using SuperScrollView;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 场景搭建：场景文件里的物体在这里创建——画布、各界面及其脚本、界面之间的引用、列表模板和场景里的管理器。
/// 物体先以未激活状态创建并连好引用，再激活，Awake和Start看到的是连好的场景。
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Unity calls this once at startup, so OnSceneLoaded is registered only once.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void Init()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    /// <summary>
    /// The load mode is not checked, so an additively loaded scene also gets its own new Canvas.
    /// </summary>
    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        GameObject canvas = new GameObject("Canvas");
        canvas.SetActive(false);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>();
        // Dispatch is by scene name. A scene that matches no branch just gets an empty Canvas.
        if (scene.name == "UIDemo")
        {
            BuildUIDemo(canvas);
        }
        else if (scene.name == GlobalVars.START_SCENE)
        {
            BuildStart(canvas);
        }
        else if (scene.name == GlobalVars.TextRead_SCENE)
        {
            BuildTextRead(canvas);
        }
        else if (scene.name == GlobalVars.BATTLE_SCENE || scene.name == GlobalVars.MAP_SCENE)
        {
            // 地图完成特效（MapView按路径EffectCamera/Effect查找）
            new GameObject("EffectCamera").transform.Find("Effect").gameObject.SetActive(false);
            if (scene.name == GlobalVars.BATTLE_SCENE)
            {
                // The battle scene's only script sits on the Canvas itself.
                canvas.AddComponent<BattleView>();
            }
        }
        // Activation runs Awake and OnEnable for every component added above, now that their
        // references are set.
        canvas.SetActive(true);
        // This runs after activation because PanelManager locates the Canvas with GameObject.Find,
        // which only returns active objects.
        if (scene.name == GlobalVars.MAP_SCENE)
        {
            // 关卡地图：关卡游戏设好MapModel（CurGameId等）后加载本场景
            Singleton<MapModel>.Instance.OpenMapUI();
        }
    }

    /// <summary>
    /// 绘本的起始场景：启动界面、版本检查与常驻的计时管理（面板由PanelManager打开）
    /// </summary>
    static void BuildStart(GameObject canvas)
    {
        canvas.AddComponent<StartView>();
        VersionChecker checker = canvas.AddComponent<VersionChecker>();
        // The view is assigned before activation so VersionChecker has it from Awake on. It stays
        // hidden until StartView shows it for a download.
        checker.versionView = canvas.transform.Find("VersionUpdate").gameObject.AddComponent<VersionUpdateView>();
        checker.versionView.gameObject.SetActive(false);
        // A second TimerObjManager is created only when none is present.
        if (Object.FindObjectOfType<TimerObjManager>() == null)
        {
            new GameObject("TimerObjManager").AddComponent<TimerObjManager>();
        }
    }

    /// <summary>
    /// 文字读绘本：TextReadController与其子界面UI_TextRead，网格的行模板挂TextReadItemInfo
    /// </summary>
    static void BuildTextRead(GameObject canvas)
    {
        canvas.AddComponent<TextReadController>();
        GameObject view = canvas.transform.Find("UI_TextRead").gameObject;
        view.AddComponent<TextReadView>();
        view.transform.Find("Grid").gameObject.AddComponent<UILoopGrid>();
        view.transform.Find("Grid/Item").gameObject.AddComponent<TextReadItemInfo>();
        // Only the row template's StopBtn is hidden here.
        view.transform.Find("Grid/Item/StopBtn").gameObject.SetActive(false);
    }

    /// <summary>
    /// 配音应用：UIDemo_Manager与各界面
    /// </summary>
    static void BuildUIDemo(GameObject canvas)
    {
        new GameObject("DubbingAudioManager").AddComponent<DubbingAudioManager>();
        UIDemo_Manager manager = canvas.AddComponent<UIDemo_Manager>();
        // The three tab buttons are moved under MenuUI, keeping their local layout.
        foreach (Button tab in new[] { manager.voice, manager.works, manager.face })
        {
            tab.transform.SetParent(manager.MenuUI.transform, false);
        }

        UIDemo_Register register = manager.Register.AddComponent<UIDemo_Register>();
        // The manager's reference is set to the component just added.
        manager.UIDemoRegister = register;
        // Register's own SelectUI is replaced by the manager's screen, and the object it held is
        // destroyed.
        Point(register, "SelectUI", manager.SelectUI);
        register.HeadIcon = register.transform.Find("HeadIcon").GetComponent<CircleImage>();
        Move(register.SchoolContent, register.SchoolUI);
        Move(register.CityContent, register.CityUI);
        Move(register.PromptDesc, register.PromptBG.gameObject);
        Move(register.PicBtn, register.SelectBG);
        Move(register.CamBtn, register.SelectBG);
        // The template and the school, city, prompt, select and click layers all start hidden.
        Hide(register.TextPrefab, register.SchoolUI, register.CityUI, register.PromptBG.gameObject, register.SelectBG, register.ClickBG.gameObject);

        UIDemo_SelectLevel select = manager.SelectUI.AddComponent<UIDemo_SelectLevel>();
        select.manager = manager;
        // Both level rows get three visible slots, Item0 to Item2.
        Slots<UIDemo_LevelItem>(select.Level1, 3, true);
        Slots<UIDemo_LevelItem>(select.Level2, 3, true);

        UIDemo_Start start = manager.StartUI.AddComponent<UIDemo_Start>();
        Point(start, "LevelUI", manager.SelectUI);
        Point(start, "MenuUI", manager.MenuUI);
        // Six start items, Item0 to Item5, start inactive.
        Slots<UIDemo_StartItem>(start.contentObj, 6, false);

        BuildPlayVideo(manager);
        BuildDubbingList(manager);
        // Every screen starts hidden once its subtree is wired.
        Hide(manager.Register, manager.SelectUI, manager.MenuUI, manager.StartUI, manager.PlayVideoUI, manager.DubbingListUI);
    }

    /// <summary>
    /// 配音界面：视频与控制条（VideoInfo），Obj下的三个分页（1视频信息，2配音句子，3生成的作品），分享、提示层
    /// </summary>
    static void BuildPlayVideo(UIDemo_Manager manager)
    {
        UIDemo_PlayVideo play = manager.PlayVideoUI.AddComponent<UIDemo_PlayVideo>();
        UIDemo_VideoInfo info = play.VideoInfo.AddComponent<UIDemo_VideoInfo>();
        info.Process.gameObject.AddComponent<SliderTouchCheck>();
        // Both scripts now share the same rawImage, the one inside VideoInfo.
        Point(play, "rawImage", info.rawImage);
        // Points at the existing register screen, and the object the field held before is
        // discarded.
        Point(play, "ResgisterObj", manager.Register);
        Move(play.Return, play.VideoInfo);
        Move(play.Obj1, play.Obj);
        Move(play.Obj2, play.Obj);
        Move(play.Obj3, play.Obj);
        Move(play.star, play.VideoInfo);
        // GameObject members go into the Component array through their transform.
        foreach (Component c in new Component[] { play.name, play.desc, play.debbing, play.DubbingDesc.transform })
        {
            Move(c, play.Obj1);
        }
        foreach (Component c in new Component[] { play.DubbingName, play.DubbingStar.transform, play.DubbingReturn, play.scrollRect, play.LookDubbing, play.LookDubbingState.transform })
        {
            Move(c, play.Obj2);
        }
        foreach (Component c in new Component[] { play.LastScore, play.Rank, play.SaveLocal, play.Share, play.ProcessBG.transform, play.ProcessBGBG.transform })
        {
            Move(c, play.Obj3);
        }
        // The dubbing rows sit directly under the scroll rect's object.
        Move(play.DubbingContent, play.scrollRect.gameObject);
        Move(play.Process, play.ProcessBG);
        Move(play.ProcessNum, play.ProcessBG);
        Move(play.ShareFriend, play.ShareBG);
        Move(play.ShareFriendCycle, play.ShareBG);
        Move(play.ShareBGClose, play.ShareBG);
        Move(play.PromptContinue, play.PromptObj);
        Move(play.PromptSave, play.PromptObj);
        Move(play.PromptDelete, play.PromptObj);
        // Both star rows get five visible items. Each item's One and Half children start hidden.
        foreach (GameObject stars in new[] { play.star, play.DubbingStar })
        {
            Slots<UIDemo_PlayVideoItem>(stars, 5, true);
            foreach (Transform item in stars.transform)
            {
                Hide(item.Find("One").gameObject, item.Find("Half").gameObject);
            }
        }
        // 句子行的名字在场景里唯一：录音播放完后原生按名字回调PlayAudioCallBack
        Slots<UIDemo_PlayVideoDubbingItem>(play.DubbingContent, 10, false, "DubbingItem");
        // The rows are named DubbingItem0 to DubbingItem9. Each starts with Play, Play/Pause and
        // Voice/State hidden.
        foreach (Transform row in play.DubbingContent.transform)
        {
            Hide(row.Find("Play").gameObject, row.Find("Play/Pause").gameObject, row.Find("Voice/State").gameObject);
        }
        // The overlays and both progress backgrounds start hidden.
        Hide(play.PromptObj, play.ShareBG, play.TouristPrompt, play.ProcessBG, play.ProcessBGBG);
    }

    /// <summary>
    /// 我的作品：页签、编辑与删除条，LoopListView2列表（Viewport/Content下的条目模板ItemPrefab1、提示条模板ItemPrefab0），
    /// 数据源DataSourceMgr（Inspector里的条数是一页10条）
    /// </summary>
    static void BuildDubbingList(UIDemo_Manager manager)
    {
        UIDemo_DubbingList list = manager.DubbingListUI.AddComponent<UIDemo_DubbingList>();
        GameObject scroll = list.transform.Find("ScrollView").gameObject;
        list.mLoopListView = scroll.AddComponent<LoopListView2>();
        list.dubbingPullToMore = scroll.AddComponent<DubbingPullToMore>();
        // Content is redirected to the Viewport/Content object that holds both item templates.
        Point(list, "Content", scroll.transform.Find("Viewport/Content").gameObject);
        GameObject row = list.Content.transform.Find("ItemPrefab1").gameObject;
        row.AddComponent<DubbingItemInfo>();
        ((RectTransform)row.transform).sizeDelta = new Vector2(700, 220);
        // SelectState is moved under the Select button's object and then hidden.
        Move(row.GetComponent<DubbingItemInfo>().SelectState, row.GetComponent<DubbingItemInfo>().Select.gameObject);
        Hide(row.GetComponent<DubbingItemInfo>().SelectState);
        list.Content.transform.Find("ItemPrefab0").gameObject.AddComponent<ListItem0>();
        list.dataSourceMgr = list.transform.Find("DataSourceMgr").gameObject.AddComponent<DataSourceMgr>();
        list.dataSourceMgr.mTotalDataCount = 10;
        // The three tabs go under TabObj.
        foreach (Button tab in new[] { list.Release, list.NoRelease, list.Drafts })
        {
            Move(tab, list.TabObj);
        }
        Move(list.EditDesc, list.Edit.gameObject);
        Move(list.Delete, list.DeleteObj);
        Move(list.DeleteState, list.DeleteObj);
        // The delete bar starts hidden.
        Hide(list.DeleteObj);
    }

    /// <summary>
    /// 面板预制体里的内容（列表、子界面），PanelManager在面板激活前调用
    /// </summary>
    public static void BuildPanel(GameObject panel)
    {
        // Checks run in order and only the first match builds. A panel whose view matches none of
        // them is activated unchanged.
        if (panel.GetComponent<FamilyTotalRankView>() != null)
        {
            List<TotalRankPullToMore, TotalRankItem>(panel);
        }
        else if (panel.GetComponent<EnglishAchievementView>() != null)
        {
            List<AchievementPullToMore, EnglishAchievementItem>(panel);
        }
        else if (panel.GetComponent<FamilyMsgView>() != null)
        {
            List<MsgPullToMore, FamilyMsgItem>(panel);
        }
        else if (panel.GetComponent<FamilyBuyRecordView>() != null)
        {
            List<BuyRecordPullToMore, BuyRecordItem>(panel);
        }
        else if (panel.GetComponent<DubbingListView>() != null)
        {
            List<DubbingPullToMore, DubbingListItem>(panel);
            // The delete prompt starts hidden.
            panel.transform.Find("DeletePrompt").gameObject.SetActive(false);
        }
        else if (panel.GetComponent<DubbingListDetailsView>() != null)
        {
            // 星级：1到5星各一张图，ShowStar显示其中一张
            for (int i = 1; i <= 5; i++)
            {
                // Star1 to Star5 all start hidden.
                panel.transform.Find("ShareBG/ScoreBG/Star" + i).gameObject.SetActive(false);
            }
        }
        else if (panel.GetComponent<TaskView>() != null)
        {
            panel.transform.Find("VideoGuildeObj").gameObject.AddComponent<VideoGuideView>();
            // 新手任务进度条的5格，每格的open是完成标记
            for (int i = 1; i <= 5; i++)
            {
                panel.transform.Find("ProcessBox/Step" + i + "/open");
            }
        }
        else if (panel.GetComponent<HealthyTimeView>() != null)
        {
            // 数字键0~9：按钮的序号就是它的数字
            for (int i = 0; i < 10; i++)
            {
                panel.transform.Find("NumObj/Num" + i);
            }
        }
        else if (panel.GetComponent<BookZIPView>() != null)
        {
            // 预设的12个绘本格子，各有3个星星位（BookZIPItem在ShowUpdate时加上）
            for (int i = 0; i < 36; i++)
            {
                // The index walks cell by star: for i = 7 the path is Item2/ShowStar/Star1, with
                // i/3 picking the cell and i%3 the star.
                panel.transform.Find("Scroll View/Viewport/Content/Item" + i / 3 + "/ShowStar/Star" + i % 3);
            }
        }
        else if (panel.GetComponent<MapView>() != null)
        {
            panel.transform.Find("SpineObj/SpinePlayer").gameObject.AddComponent<SpineTool>();
            // MapView.NewImage is redirected to the NewIcon child, and the object the field held
            // is discarded.
            Point(panel.GetComponent<MapView>(), "NewImage", panel.transform.Find("NewIcon").GetComponent<RectTransform>());
        }
        else if (panel.GetComponent<NoPassBoxView>() != null)
        {
            // 横向网格里预置的宝箱格子
            GameObject grid = panel.transform.Find("Grid").gameObject;
            grid.AddComponent<GridLayoutGroup>();
            // GridLayoutGroup arranges the four slots, Item0 to Item3, which start inactive.
            Slots<Image>(grid, 4, false);
        }
    }

    /// <summary>
    /// 下拉加载列表：ScrollView_TopToBottom上的LoopListView2与加载脚本（有数据后才启用），
    /// 提示条模板ItemPrefab0、条目模板ItemPrefab1，以及数据源DataSourceMgr
    /// </summary>
    static void List<TPull, TItem>(GameObject owner) where TPull : Behaviour where TItem : Component
    {
        GameObject scroll = owner.transform.Find("ScrollView_TopToBottom").gameObject;
        scroll.AddComponent<LoopListView2>();
        // The pull-to-load script is added disabled.
        scroll.AddComponent<TPull>().enabled = false;
        scroll.transform.Find("ItemPrefab0").gameObject.AddComponent<ListItem0>();
        scroll.transform.Find("ItemPrefab1").gameObject.AddComponent<TItem>();
        // DataSourceMgr is a child of the owner, not of the scroll view.
        owner.transform.Find("DataSourceMgr").gameObject.AddComponent<DataSourceMgr>();
    }

    /// <summary>
    /// 列表的预设格子：count个挂着T的子物体
    /// </summary>
    static void Slots<T>(GameObject parent, int count, bool active, string name = "Item") where T : Component
    {
        for (int i = 0; i < count; i++)
        {
            // Slots are found by name and index. For count 3 with the default name these are
            // Item0, Item1 and Item2. A missing slot fails on .gameObject of a null Transform.
            GameObject slot = parent.transform.Find(name + i).gameObject;
            slot.AddComponent<T>();
            slot.SetActive(active);
        }
    }

    /// <summary>
    /// 字段指向场景里的另一个物体（去掉按字段名新建的子物体）
    /// </summary>
    static void Point(Component owner, string field, Object target)
    {
        // GetField without binding flags only finds public fields, so field must name a public
        // field of the owner's type.
        FieldInfo info = owner.GetType().GetField(field);
        // The old value is read before overwriting so its object can be removed afterwards.
        Object created = info.GetValue(owner) as Object;
        info.SetValue(owner, target);
        // Resolves the old value to a GameObject whether the field held a component or a
        // GameObject.
        GameObject createdObj = created is Component ? ((Component)created).gameObject : created as GameObject;
        // Nothing is destroyed when the field already referred to the target's own object.
        if (createdObj != null && createdObj != (target is Component ? ((Component)target).gameObject : target as GameObject))
        {
            // DestroyImmediate removes the object at once. Object.Destroy would leave it in the
            // hierarchy for the rest of this frame while building continues.
            Object.DestroyImmediate(createdObj);
        }
    }

    static void Move(Component child, GameObject parent)
    {
        // worldPositionStays false keeps the child's local position and size relative to its new
        // parent.
        child.transform.SetParent(parent.transform, false);
    }

    static void Move(GameObject child, GameObject parent)
    {
        child.transform.SetParent(parent.transform, false);
    }

    static void Hide(params GameObject[] objs)
    {
        foreach (GameObject obj in objs)
        {
            obj.SetActive(false);
        }
    }
}
