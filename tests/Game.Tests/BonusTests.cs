/*
 * Runs the game's bonus features end to end inside a simulated engine loop and checks their
 * results. Each test starts the app, builds or loads the scene objects a feature needs, and clicks
 * buttons by sending "OnClick" messages. It then checks credits, saved player properties,
 * PlayerPrefs and which UI objects are active. Saved state is written before the code that reads
 * it runs: goals and knobs before StartApp, and the treasure save before the menu scene loads.
 * Random outcomes are pinned with SeedSoThat just before the click that draws, and
 * EngineLoop.Exceptions shows whether anything threw during frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>Daily treasure, bonus wheel, daily goals, scrapbook, eggs, collect bonus, news flash.</summary>
    public class BonusTests : EngineTest
    {
        /// <summary>
        /// Creates a named object under parent, so tests can build hierarchies that the game code
        /// and the tests later look up by name through transform.Find.
        /// </summary>
        private static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        /// <summary>
        /// Adds a UILabel on a new named child; several scene fields may share one such label when
        /// the tests never read them apart.
        /// </summary>
        private static UILabel Label(GameObject parent, string name)
        {
            return Child(parent, name).AddComponent<UILabel>();
        }

        /// <summary>
        /// Invokes OnClick on every component of the object directly, with no input, raycast or
        /// collider involved.
        /// </summary>
        private static void Click(GameObject button)
        {
            button.SendMessage("OnClick");
        }

        /// <summary>The app started, then the lobby's game UI.</summary>
        private static void StartLobby()
        {
            // The six frames let startup work finish before the lobby's game UI is built on top of
            // it.
            StartApp();
            EngineLoop.Frames(6);
            LobbyUI();
        }

        /// <summary>The lobby's game UI, once the data is ready.</summary>
        private static void LobbyUI()
        {
            // The extra frame lets the freshly built UI run its first update before a test
            // inspects or clicks it.
            GameUI();
            EngineLoop.Frame();
        }

        /// <summary>Seeds the shared random numbers so that the next draw passes the check.</summary>
        private static void SeedSoThat(Func<bool> nextDraw)
        {
            // Tries seeds 1, 2, 3 and so on, drawing once after each; for example, if
            // Range(1,9)==5 first holds at seed 7, the loop stops there. The loop never ends if no
            // seed passes the check.
            int seed = 0;
            do
            {
                UnityEngine.Random.seed = ++seed;
            }
            while (!nextDraw());
            // The check consumed a draw, so the winning seed is set again to rewind the generator;
            // the game's next draw then repeats the value that passed.
            UnityEngine.Random.seed = seed;
        }

        // ---- daily treasure ----

        private static readonly int[] OneChestClosed = { 1, 1, 1, 1, 1, 1, 1, 1, 0 };

        /// <summary>The player's saved treasure, then the menu scene with the treasure manager, run past the data.</summary>
        private static DailyTreasureManager StartMenuWithTreasure(double hoursSinceReset, int chances)
        {
            StartApp();
            // The reset time lies hoursSinceReset hours in the past, so values of 24 or more
            // exercise the daily reset and smaller ones do not.
            App.Player.Properties.SaveTreasures(DateTime.UtcNow.AddHours(-hoursSinceReset), chances, new[] { 250, 250, 250, 250, 500, 1000, 2500, 5000, 10000 }, OneChestClosed);
            // The scene factory only creates the manager; loading "LobbyMenu" then runs it, and
            // DailyTreasureManager.Instance is expected to point at it afterwards.
            EngineLoop.RegisterScene("LobbyMenu", () => new GameObject("DailyTreasure").AddComponent<DailyTreasureManager>());
            Application.LoadLevel("LobbyMenu");
            EngineLoop.Frames(8);
            LobbyUI();
            return DailyTreasureManager.Instance;
        }

        /// <summary>The shown window once its shuffle is over and a closed chest takes clicks.</summary>
        private static DailyTreasureWindow ReadyTreasureWindow()
        {
            // The window comes from the popup manager and must already be shown; the helper fails
            // rather than waits when it is hidden.
            DailyTreasureWindow window = ConnectionlessPopupManager.GetWindow<DailyTreasureWindow>();
            Assert.True(window.gameObject.activeInHierarchy);
            // Waits until the shuffle animation ends and some closed chest has its collider on,
            // since only then does a click open a chest; RunUntil stops at the 2000 limit and a
            // false result fails the assert.
            Assert.True(EngineLoop.RunUntil(() => !window.IsPlayingAnimation && Array.Exists(window.treasureChests, c => !c.isOpen && c.collider.enabled), 2000));
            return window;
        }

        [Fact]
        public void DailyTreasure_ADayAfterTheResetTheChestsCloseAndTheFreeChancePaysAChestsPrize()
        {
            // Twenty-five hours is past a day, so all nine chests close again and the saved chest
            // states are replaced.
            DailyTreasureManager manager = StartMenuWithTreasure(25, 0);
            Assert.True(EngineLoop.RunUntil(() => manager.ChestRemainingCount == 9, 20));
            DailyTreasureWindow window = ReadyTreasureWindow();
            // No chances were saved, yet the label shows one: the free daily chance.
            Assert.EndsWith(" 1", window.chanceLabel.text);
            decimal before = App.Player.credits;

            // Which prize a chest pays does not depend on its position, so the test does not
            // predict it from chest 4.
            Click(window.treasureChests[4].gameObject);

            // The opened prize is found as the entry whose second element is 1; its first element
            // is the credit amount, and the same index is checked in the saved chest states.
            int opened = Array.FindIndex(manager.dailyTreasureOddsPrizes, p => p[1] == 1);
            Assert.Equal(before + manager.dailyTreasureOddsPrizes[opened][0], App.Player.credits);
            // Spending the free chance clears the Free_Treasure_Chest pref, and the more-chances
            // button appears because no chances remain.
            Assert.Equal(0, PlayerPrefs.GetInt("Free_Treasure_Chest"));
            Assert.Equal(1, App.Player.Properties.chest_states[opened]);
            Assert.True(window.getMoreChancesButton.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void DailyTreasure_BeforeADayNothingResetsAndAPaidChanceIsSpentOnceTheFreeOneIsUsed()
        {
            // With the free chance already used, opening a chest has to spend one of the two saved
            // chances.
            PlayerPrefs.SetInt("Free_Treasure_Chest", 0);
            // Twenty-three hours is under a day, so the saved states stay and only the chest at
            // index 8 is closed.
            DailyTreasureManager manager = StartMenuWithTreasure(23, 2);
            DailyTreasureWindow window = ReadyTreasureWindow();
            // The extra frames give a reset the chance to happen if it wrongly would; the count
            // must still be 1.
            EngineLoop.Frames(30);
            Assert.Equal(1, manager.ChestRemainingCount);
            decimal before = App.Player.credits;

            Click(Array.Find(window.treasureChests, c => !c.isOpen).gameObject);

            // The remaining chest is index 8, whose prize is 10000, and the chances drop from 2 to
            // 1.
            Assert.Equal(before + 10000, App.Player.credits);
            Assert.Equal(1, App.Player.Properties.treasure_chances);
        }

        [Fact]
        public void DailyTreasure_WithoutChancesAChestShowsTheChancePacksWhichGoToBillingAndBoughtChancesOpenChests()
        {
            PlayerPrefs.SetInt("Free_Treasure_Chest", 0);
            // One hour since the reset, with no chances and no free chance, leaves the window
            // hidden at startup until QueShowWindow is called.
            DailyTreasureManager manager = StartMenuWithTreasure(1, 0);
            Assert.False(ConnectionlessPopupManager.GetWindow<DailyTreasureWindow>().gameObject.activeSelf);
            manager.QueShowWindow();
            DailyTreasureWindow window = ReadyTreasureWindow();
            decimal before = App.Player.credits;

            // With nothing to spend, the click switches to the chance panel instead of opening a
            // chest, and no credits move.
            Click(Array.Find(window.treasureChests, c => !c.isOpen).gameObject);
            Assert.True(window.chancePanel.activeSelf);
            Assert.False(window.treasurePanel.activeSelf);
            Assert.Equal(before, App.Player.credits);
            Assert.Equal("$4.99", window.chancePackLabels[2].text);

            GameObject buy = window.chancePanel.transform.Find("buyItemThree").gameObject;
            // The first purchase is not answered as paid, so it adds no chances; only after
            // AnswerNextPurchasePaid does the same button add 8.
            Click(buy);
            Assert.Equal(0, manager.NumChances);
            PurchasesComponent.AnswerNextPurchasePaid();
            Click(buy);
            Assert.Equal(8, App.Player.Properties.treasure_chances);
            Assert.EndsWith(" 8", window.chanceLabel.text);

            // The chest panel must be visible again after the purchase for the next click to reach
            // a chest.
            DailyTreasureChest chest = Array.Find(window.treasureChests, c => !c.isOpen);
            Assert.True(chest.gameObject.activeInHierarchy);
            Click(chest.gameObject);
            Assert.Equal(before + 10000, App.Player.credits);
            // The bought chances pay for the chest: 8 drop to 7, and the index 8 prize of 10000 is
            // paid.
            Assert.Equal(7, App.Player.Properties.treasure_chances);
        }

        // ---- bonus wheel, daily goals ----

        private static BonusWheelWindow OpenBonusWheel()
        {
            StartLobby();
            // Shows the wheel window through the popup manager; the two frames let it set up its
            // labels before they are read.
            ConnectionlessPopupManager.EnableWindow<BonusWheelWindow>(128);
            EngineLoop.Frames(2);
            return BonusWheelWindow.Instance;
        }

        [Fact]
        public void BonusWheel_ASpinPaysTheResultThenTheBuyOfferGoesToBillingAndCloseClosesTheWheel()
        {
            BonusWheelWindow window = OpenBonusWheel();
            // A fresh player starts with one spin, and the jackpot label shows the wheel's top
            // value.
            Assert.Equal("1", window.numSpinsLabel.text);
            Assert.Equal("10,000,000", window.jackpotLabel.text);
            decimal before = App.Player.credits;

            Click(window.spinButton);
            // The spin is counted at once and Economy.bonusWheelResult already holds the rolled
            // value, but credits stay unchanged while the wheel turns.
            Assert.True(window.IsSpinning);
            Assert.Equal(0, App.Player.Properties.wheel_spins);
            decimal result = Economy.bonusWheelResult;
            EngineLoop.Frames(20);
            Assert.Equal(before, App.Player.credits);

            Assert.True(EngineLoop.RunUntil(() => !window.IsSpinning, 400));
            // The rolled result is paid only once the spin has stopped.
            Assert.Equal(before + result, App.Player.credits);
            BonusWheelManager manager = BonusWheelManager.Instance;
            // The wheel must stop on the angle of the wedge graded for the result.
            float angle = manager.wedgeGrades[manager.GetGradeIndexFromValue(result)].angle;
            // Converting through Quaternion.Euler brings the expected angle into the 0 to 360
            // range that localEulerAngles reports; the last argument compares the two to two
            // decimal places.
            Assert.Equal(Quaternion.Euler(0, 0, angle).eulerAngles.z, window.grid.transform.localEulerAngles.z, 2);

            // With no spins left, this click neither spins nor pays; it brings up the store group
            // instead.
            Click(window.spinButton);
            Assert.False(window.IsSpinning);
            Assert.Equal(before + result, App.Player.credits);
            Assert.Empty(EngineLoop.Exceptions);

            // No spins left: the click goes to the buy button, which shows the store group; its offer goes to billing.
            Assert.True(window.storeGroup.activeSelf);
            Assert.False(window.wheelGroup.activeSelf);
            GameObject offer = window.storeGroup.transform.Find("buyJackpotWedge").gameObject;
            Click(offer);
            // The unanswered purchase fails and shows the store's PurchaseFailed window, leaving
            // the jackpot wedge unbought.
            Assert.True(StoreViewUI.Instance.transform.Find("StoreCamera/Windows/PurchaseFailed").gameObject.activeSelf);
            Assert.False(BonusWheelManager.Instance.HasPurchasedJackpotWedge);
            PurchasesComponent.AnswerNextPurchasePaid();
            Click(offer);
            Assert.True(BonusWheelManager.Instance.HasPurchasedJackpotWedge);
            // the wheel's wedges and odds carry the second jackpot wedge at once
            Assert.Equal(2, window.grid.GetComponentsInChildren<BonusWheelWedge>(true).Count(w => w.valueLabel.text == "10,000,000"));
            // A fresh roll returns one result plus the other wedge values; between them the
            // jackpot value must appear twice, once for each jackpot wedge.
            Economy.rollBonusWheel();
            Assert.Equal(2, Economy.bonusWheelOtherResults.Count(v => v == 10000000m) + (Economy.bonusWheelResult == 10000000m ? 1 : 0));

            // Closing hides the window; reopening it must show the wheel group again rather than
            // the store group the window was left on.
            Click(window.closeButton);
            Assert.False(window.gameObject.activeSelf);
            ConnectionlessPopupManager.EnableWindow<BonusWheelWindow>(128);
            EngineLoop.Frames(2);
            Assert.True(window.wheelGroup.activeSelf);
            Assert.True(EngineLoop.RunUntil(() => window.lightEffects.lights.Any(light => light.activeSelf), 40)); // the idle lights run
        }

        [Fact]
        public void DailyGoals_AWheelSpinCompletesTheCollectGoalWhoseRewardIsCollectedOnce()
        {
            // Level 8 is set after the lobby starts; the unlock test below shows goal events count
            // only from that level.
            BonusWheelWindow wheel = OpenBonusWheel();
            App.Player.level = 8;
            List<GoalInfo> goals = DailyGoalsManager.Instance.DailyGoals;
            Assert.Equal(3, goals.Count);
            Assert.Equal("goal_collect_bonus_credits", goals[0].identifier);
            Click(wheel.spinButton);
            Assert.True(EngineLoop.RunUntil(() => !wheel.IsSpinning, 400));
            // Hiding the wheel lets the goals window come up, and the two frames let it show the
            // completed goal.
            NGUITools.SetActive(wheel.gameObject, false);
            EngineLoop.Frames(2);

            DailyGoalsWindow window = ConnectionlessPopupManager.GetWindow<DailyGoalsWindow>();
            Assert.True(window.gameObject.activeInHierarchy);
            // The collect goal needs one event, so a single spin gives "1/1", and the header
            // counts one of three goals done.
            Assert.Equal("1/1", window.progressLabels[0].text);
            Assert.Equal("1/3", window.header.goalsCompletedLabel.text);
            decimal before = App.Player.credits;

            Click(window.collectButtons[0]);
            // The reward is one of 300 to 500 in steps of 50, and it is paid exactly once by the
            // collect button.
            Assert.Contains(goals[0].reward, new[] { 300m, 350m, 400m, 450m, 500m });
            Assert.Equal(before + goals[0].reward, App.Player.credits);
            Assert.False(window.collectButtons[0].activeSelf);
            // The collected flag is saved in the daily_goals pref, so the reward stays collected
            // across restarts.
            Assert.Contains("\"collected\":true", PlayerPrefs.GetString("daily_goals"));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void DailyGoals_EventsCountOnlyOnceTheFeatureIsUnlocked()
        {
            StartApp();
            // At the starting level the event is ignored, and the same event counts once level 8
            // is reached.
            DailyGoalsManager.sendEvent(GoalType.Collect, 1, 1);
            Assert.False(DailyGoalsManager.Instance.DailyGoals[0].completed);
            App.Player.level = 8;
            DailyGoalsManager.sendEvent(GoalType.Collect, 1, 1);
            Assert.True(DailyGoalsManager.Instance.DailyGoals[0].completed);
        }

        private static void SaveGoal(DateTime day, params string[] goals)
        {
            // Builds the daily_goals JSON: the day as yyyy-MM-dd, and each goal with zero
            // progress, reward 600, neither completed nor collected, and an empty machine_diff.
            // Callers write it before StartApp so the goals manager loads it.
            PlayerPrefs.SetString("daily_goals", "{\"day\": \"" + day.ToString("yyyy-MM-dd") + "\", \"goals\": [" + string.Join(", ", Array.ConvertAll(goals, goal => "{\"identifier\": \"" + goal
                + "\", \"progress\": \"0\", \"reward\": \"600\", \"completed\": false, \"collected\": false, \"parameters\": {\"machine_diff\": \"\"}}")) + "]}");
            // Save writes the pref out at once rather than waiting.
            PlayerPrefs.Save();
        }

        [Fact]
        public void DailyGoals_TheSpinsOfTheDayCountEachMachineOnceAndAPaidPurchaseAndBonusSpinsAdvanceTheirGoals()
        {
            SaveGoal(DateTime.Now, "goal_play_machines", "goal_purchase", "goal_bonus_spins");
            StartApp();
            App.Player.level = 8;
            List<GoalInfo> goals = DailyGoalsManager.Instance.DailyGoals;
            GoalInfo goal = goals[0];
            // The repeated Genesis counts once, so progress goes 1, 1, 2, 3; the goal is checked
            // incomplete before each event and is complete only after the fourth.
            foreach (string machine in new[] { "Genesis", "Genesis", "Exodus", "Psalms" })
            {
                Assert.False(goal.completed);
                DailyGoalsManager.sendEvent(GoalType.Play, 6, 1, null, true, new Dictionary<string, object> { { "machine", machine }, { "machine_diff", machine } });
            }
            Assert.Equal(3m, goal.progress);
            Assert.True(goal.completed);
            // Completing a goal brings up the goals window.
            Assert.True(ConnectionlessPopupManager.GetWindow<DailyGoalsWindow>().gameObject.activeSelf);

            // Purchases need the store view, so the test waits for it before buying.
            Assert.True(EngineLoop.RunUntil(() => StoreViewUI.Instance != null, 20));
            PurchasesComponent.AnswerNextPurchasePaid();
            App.Purchases.Purchase("slots_credits1");
            Assert.True(goals[1].completed);
            DailyGoalsWindow window = ConnectionlessPopupManager.GetWindow<DailyGoalsWindow>();
            EngineLoop.Frame();
            // The window stays up after the purchase goal completes and offers its collect button,
            // with the header at two of three.
            Assert.True(window.gameObject.activeSelf); // still up: it shows the second goal done
            Assert.True(window.collectButtons[1].activeSelf);
            Assert.Equal("2/3", window.header.goalsCompletedLabel.text);
            GameUI();
            Button5BonusSpins bonusSpins = new GameObject("BonusSpins").AddComponent<Button5BonusSpins>();
            bonusSpins.bonusSpinWindow = new GameObject("ChooseMachine");
            bonusSpins.SendMessage("OnClick");
            // The first click leaves progress at 5 without completing the goal, and the second
            // click completes it.
            Assert.Equal(5m, goals[2].progress);
            bonusSpins.SendMessage("OnClick");
            Assert.True(goals[2].completed);
        }

        [Fact]
        public void DailyGoals_YesterdaysGoalsAreReplacedByFreshOnes()
        {
            // A save dated yesterday must be replaced on startup by fresh goals, which are saved
            // with today's date.
            SaveGoal(DateTime.Now.AddDays(-1), "goal_play_machines");
            StartApp();
            Assert.Equal("goal_collect_bonus_credits", DailyGoalsManager.Instance.DailyGoals[0].identifier);
            Assert.Contains(DateTime.Now.ToString("yyyy-MM-dd"), PlayerPrefs.GetString("daily_goals"));
        }

        // ---- scrapbook ----

        private static Scrap Piece(GameObject parent, string name)
        {
            // One object carries the Scrap and its texture, tween and smoke, enough for the album
            // and chest code to show and animate a piece.
            GameObject go = Child(parent, name);
            Scrap scrap = go.AddComponent<Scrap>();
            scrap.texture = go.AddComponent<UITexture>();
            scrap.scrapPiece = go.AddComponent<TweenScale>();
            scrap.smoke = go.AddComponent<ParticleSystem>();
            return scrap;
        }

        /// <summary>What the scrapbook scene holds: the album window with its pieces, counters, completed albums and three chests.</summary>
        private static void BuildScrapbookScene()
        {
            // The window stays inactive while it is wired up, so the components do not start until
            // every reference they read is set.
            GameObject window = new GameObject("ScrapbookWindow");
            window.SetActive(false);
            GameObject album = Child(window, "Scrapbook");
            Scrapbook book = album.AddComponent<Scrapbook>();
            // scraps[i] holds piece i + 1, matching the piece numbers in the saves, so piece 5 is
            // scraps[4].
            for (int i = 0; i < 8; i++)
            {
                book.scraps[i] = Piece(album, "piece" + (i + 1));
            }
            book.keysGroup = book.creditsGroup = album;
            book.viewCompletedButton = Child(album, "viewCompletedButton");
            // Many show and hide targets share the album object because these tests never check
            // them separately.
            book.hideViewCompletedCredits = book.hideViewCompletedKeys = book.showViewCompletedCredits = book.showViewCompletedKeys = album;
            book.keysLabel = Label(album, "keys");
            book.creditsLabel = Label(album, "credits");
            book.daysLabel = book.timestampLabel = book.bgAmountLabel = book.completedScrapbookLabel = Label(album, "labels");
            GameObject completed = Child(album, "viewCompleted");
            CompletedScrapbooks pages = book.viewCompletedWindow = completed.AddComponent<CompletedScrapbooks>();
            pages.scrapbookTexture = completed.AddComponent<UITexture>();
            pages.backButton = Child(completed, "back").AddComponent<UIButton>();
            pages.forwardButton = Child(completed, "forward").AddComponent<UIButton>();
            pages.currentLabel = Label(completed, "current");
            pages.totalLabel = Label(completed, "total");
            book.chests = new List<Chest>();
            for (int i = 0; i < 3; i++)
            {
                GameObject go = Child(album, "chest" + i);
                go.AddComponent<BoxCollider>();
                Chest chest = go.AddComponent<Chest>();
                // Each chest gets its own piece, also kept in chestScraps; this is the piece it
                // reveals when opened.
                chest.scrap = book.chestScraps[i] = Piece(album, "chestPiece" + i);
                chest.scrap.isChestPiece = true;
                chest.popUpLabel = Label(album, "sellPopUp" + i);
                chest.popUp = chest.popUpLabel.gameObject;
                chest.completePopUpLabel = Label(album, "completePopUp" + i);
                chest.completePopUp = chest.completePopUpLabel.gameObject;
                chest.chestTween = go.AddComponent<TweenScale>();
                chest.chestSlider = Child(album, "chestSlider" + i);
                chest.smoke = chest.sparkles = go.AddComponent<ParticleSystem>();
                book.chests.Add(chest);
            }
            // Links each chest to the other two: chest 0 to chests 1 and 2, chest 1 to chests 2
            // and 0, chest 2 to chests 0 and 1.
            for (int i = 0; i < 3; i++)
            {
                book.chests[i].otherChest1 = book.chests[(i + 1) % 3];
                book.chests[i].otherChest2 = book.chests[(i + 2) % 3];
            }
            // Activating the window last starts the album with every reference already in place.
            window.SetActive(true);
        }

        /// <summary>
        /// A full older album and the current one with these pieces, its image cached; the lobby's
        /// scrapbook button clicked and run until the scrapbook scene has loaded.
        /// </summary>
        private static Scrapbook OpenScrapbook(int keys, params int[] pieces)
        {
            StartLobby();
            // Chest.opening is static, so a value left over from an earlier test would otherwise
            // block chest clicks.
            Chest.opening = false; // static, as in a fresh process
            // album0 is a full, older album, so it always counts among the completed albums;
            // album1 is the current album with the given pieces.
            App.Player.Properties.AddScrapbook("album0", DateTime.UtcNow.AddDays(-30));
            App.Player.Properties.Scrapbooks["album0"]["scraps"] = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8 };
            App.Player.Properties.AddScrapbook("album1", DateTime.UtcNow.AddDays(-1));
            App.Player.Properties.Scrapbooks["album1"]["scraps"] = new List<int>(pieces);
            App.Player.Properties.keys = keys;
            Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "images"));
            // An empty file at the image path makes the album's image look cached, so no download
            // is needed.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "images", "album1v0.png"), "");
            EngineLoop.RegisterScene("ScrapbookScene", BuildScrapbookScene);
            GameObject button = new GameObject("ScrapbookButton");
            button.AddComponent<BoxCollider>();
            // The button needs a collider before it is clicked; the click loads the registered
            // scene, and the wait gives up after 30.
            Click(button.AddComponent<ScrapbookOpenButton>().gameObject);
            Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "ScrapbookScene", 30));
            EngineLoop.Frames(2);
            return Scrapbook.Instance;
        }

        private static List<int> Pieces()
        {
            // The current album's pieces, in the order they were saved.
            return App.Player.Properties.GetPlayerScrapsForScrapbook("album1");
        }

        [Fact]
        public void Scrapbook_AKeyOpensAChestForANewPieceShownInTheAlbum()
        {
            Scrapbook book = OpenScrapbook(3, 1, 2);
            Assert.True(book.scraps[0].gameObject.activeSelf);
            Assert.False(book.scraps[4].gameObject.activeSelf);
            // The chest draws Range(1, 9), a piece from 1 to 8; the seed makes the draw give 5, a
            // piece the album lacks.
            SeedSoThat(() => UnityEngine.Random.Range(1, 9) == 5);

            Click(book.chests[0].gameObject);

            // The new piece is appended to the saved list, its album slot appears, and one of the
            // three keys is spent.
            Assert.Equal(new List<int> { 1, 2, 5 }, Pieces());
            Assert.True(book.scraps[4].gameObject.activeSelf);
            Assert.Equal("2", book.keysLabel.text);
            // The other chests hide while one opens and come back once the opening has run.
            Assert.False(book.chests[1].gameObject.activeSelf);
            Assert.True(EngineLoop.RunUntil(() => book.chests[0].gameObject.activeSelf && book.chests[1].gameObject.activeSelf, 100));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Scrapbook_ADuplicatePiecePaysCreditsShownOnTheCounter()
        {
            // With all eight pieces, any draw is a duplicate.
            Scrapbook book = OpenScrapbook(1, 1, 2, 3, 4, 5, 6, 7, 8);
            decimal before = App.Player.credits;

            Click(book.chests[2].gameObject);

            decimal paid = App.Player.credits - before;
            // A duplicate pays between 135 and 215 credits and adds no piece; the chest's popup
            // then shows the amount paid.
            Assert.InRange(paid, 135m, 215m);
            Assert.Equal(App.Player.credits.ToString(), book.creditsLabel.text);
            Assert.Equal(8, Pieces().Count);
            Assert.True(EngineLoop.RunUntil(() => book.chests[2].popUp.activeSelf, 20));
            Assert.Equal(paid.ToString(), book.chests[2].popUpLabel.text);
        }

        [Fact]
        public void Scrapbook_TheLastPieceCompletesTheAlbumAndPays2000()
        {
            Scrapbook book = OpenScrapbook(1, 1, 2, 3, 4, 5, 6, 7);
            decimal before = App.Player.credits;
            // Drawing 8 supplies the one missing piece and completes the album.
            SeedSoThat(() => UnityEngine.Random.Range(1, 9) == 8);

            Click(book.chests[1].gameObject);

            // Completing the album pays 2000, which the complete popup then shows.
            Assert.Equal(before + 2000, App.Player.credits);
            Assert.True(EngineLoop.RunUntil(() => book.chests[1].completePopUp.activeSelf, 70));
            Assert.Equal("2000", book.chests[1].completePopUpLabel.text);
        }

        [Fact]
        public void Scrapbook_WithoutKeysAChestOpensTheKeyStoreAndSpendsNothing()
        {
            Scrapbook book = OpenScrapbook(0);
            // The store must exist before the click, since a chest with no keys opens the key
            // store.
            Assert.True(EngineLoop.RunUntil(() => StoreViewUI.Instance != null, 20));

            Click(book.chests[0].gameObject);

            // With no keys nothing is drawn or spent, and the chest stays where it is.
            Assert.Empty(Pieces());
            Assert.True(book.chests[0].gameObject.activeSelf);
            Assert.True(StoreViewUI.Instance.StoreCameraActive());
        }

        [Fact]
        public void Scrapbook_APieceTheAlbumHasNotSetUpIsStillSavedAndTheChestsComeBack()
        {
            Scrapbook book = OpenScrapbook(1);
            // The chest now reveals a piece that is missing from the album's chestScraps; the draw
            // must still be saved, and the chests must return without an exception.
            book.chests[0].scrap = Piece(book.gameObject, "newChestPiece");

            Click(book.chests[0].gameObject);

            Assert.Single(Pieces());
            Assert.True(EngineLoop.RunUntil(() => book.chests[0].gameObject.activeSelf && book.chests[1].gameObject.activeSelf, 100));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Scrapbook_CompletedAlbumsArePagedThrough()
        {
            // album1 is complete here, so together with album0 there are two completed albums to
            // page through.
            CompletedScrapbooks pages = OpenScrapbook(0, 1, 2, 3, 4, 5, 6, 7, 8).viewCompletedWindow;
            Assert.Equal("1", pages.currentLabel.text);
            Assert.Equal("2", pages.totalLabel.text);
            // On the first page the back button is hidden; moving forward to the last page shows
            // back and hides forward.
            Assert.False(pages.backButton.gameObject.activeSelf);

            Click(pages.forwardButton.gameObject);

            Assert.Equal("2", pages.currentLabel.text);
            Assert.True(pages.backButton.gameObject.activeSelf);
            Assert.False(pages.forwardButton.gameObject.activeSelf);
        }

        // ---- eggs ----

        /// <summary>The egg coop scene: the egg table and its egg view prefab, for eggs hatching at these times.</summary>
        private static UIEgg[] OpenEggTable(params DateTime[] hatchTimes)
        {
            StartLobby();
            // Clears the eggs first so only the given ones exist, keyed from 1 in the order of
            // hatchTimes.
            App.Player.Properties.Eggs.Clear();
            for (int i = 0; i < hatchTimes.Length; i++)
            {
                App.Player.Properties.Eggs[i + 1] = hatchTimes[i];
            }
            GameObject prefab = new GameObject("Egg");
            // The prefab stays inactive as a template; the table builds its egg views from it.
            prefab.SetActive(false);
            UIEgg egg = prefab.AddComponent<UIEgg>();
            egg.fullEgg = Child(prefab, "full");
            egg.crackEgg = Child(prefab, "cracked");
            egg.emptyNest = egg.creditIcon = Child(prefab, "nest");
            egg.creditLabel = Label(prefab, "credits");
            egg.eggShells = prefab.AddComponent<ParticleSystem>();
            egg.eggTimer = Label(prefab, "timer");
            // Clicks on an egg view are routed to its ProcessClick method.
            prefab.AddComponent<UIButtonMessage>().functionName = "ProcessClick";

            GameObject root = new GameObject("EggCoop");
            GameObject grid = Child(root, "Grid");
            // The grid stays inactive until the table is wired, so the table does not start with
            // unset references.
            grid.SetActive(false);
            UIEggTable table = grid.AddComponent<UIEggTable>();
            table.eggGrid = grid.AddComponent<UIGrid>();
            table.eggPrefab = prefab;
            table.dragPanel = root.AddComponent<UIDraggablePanel>();
            table.centerOnChild = root.AddComponent<UICenterOnChild>();
            table.eggCountLabel = table.creditsLabel = Label(root, "labels");
            table.noEggsArrow = Child(root, "noEggsArrow").AddComponent<UISprite>();
            table.scrollbar = table.scrollbarSlider = Child(root, "scrollbar");
            grid.SetActive(true);
            EngineLoop.Frames(2);
            // Returns the egg views the table built under its grid, one for each saved egg.
            return table.GetComponentsInChildren<UIEgg>();
        }

        [Theory]
        [InlineData(false, 1200)]
        [InlineData(true, 6000)]
        public void Eggs_AHatchedEggCollectedPaysAndLeavesAnEmptyNest(bool lucky, int prize)
        {
            // The first egg hatched a minute ago, and the second hatches in two days.
            UIEgg[] eggs = OpenEggTable(DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddDays(2));
            Assert.Equal(2, eggs.Length);
            UIEgg hatched = Array.Find(eggs, e => e.getIsCracked);
            Assert.True(hatched.crackEgg.activeSelf);
            Assert.Equal("Ready to\nHatch!", hatched.eggTimer.text);
            decimal before = App.Player.credits;
            // The egg draws Random.value; a draw at or below 0.2 is the lucky case, which pays
            // 6000 instead of 1200.
            SeedSoThat(() => UnityEngine.Random.value <= 0.2f == lucky);

            Click(hatched.gameObject);

            Assert.Equal(before + prize, App.Player.credits);
            Assert.Equal("+" + prize, hatched.creditLabel.text);
            // Collecting removes the egg from the saved eggs, and after a few frames its nest
            // shows empty.
            Assert.False(App.Player.Properties.Eggs.ContainsKey(1));
            EngineLoop.Frames(3);
            Assert.True(hatched.emptyNest.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Eggs_AnEggBeforeItsHatchTimeShowsItsCountdownAndCannotBeOpened()
        {
            // Three days minus the moments spent starting up leaves two whole days, so the timer
            // starts with "2 ".
            UIEgg egg = OpenEggTable(DateTime.UtcNow.AddDays(3))[0];
            Assert.True(egg.fullEgg.activeSelf);
            Assert.StartsWith("2 ", egg.eggTimer.text);
            decimal before = App.Player.credits;

            Click(egg.gameObject);

            // An unhatched egg pays nothing and stays saved.
            Assert.Equal(before, App.Player.credits);
            Assert.True(App.Player.Properties.Eggs.ContainsKey(1));
        }

        // ---- collect bonus, milestone chest ----

        private static BonusCollect StartLobbyWithBonusButton()
        {
            StartLobby();
            GameObject go = new GameObject("BonusCollect");
            // Built inactive so its button and label are set before it starts.
            go.SetActive(false);
            BonusCollect button = go.AddComponent<BonusCollect>();
            button.collectButton = Child(go, "button").AddComponent<UIButton>();
            button.timerLabel = Label(go, "timer");
            go.SetActive(true);
            EngineLoop.Frames(2);
            return button;
        }

        /// <summary>The lobby's bonus button clicked: the collect window opens.</summary>
        private static PostLoadCollectBonus OpenCollectBonus(BonusCollect lobbyButton)
        {
            // Clicking the lobby button opens the collect window, which must be shown after one
            // frame.
            Click(lobbyButton.collectButton.gameObject);
            EngineLoop.Frame();
            PostLoadCollectBonus window = ConnectionlessPopupManager.GetWindow<PostLoadCollectBonus>();
            Assert.True(window.gameObject.activeInHierarchy);
            return window;
        }

        private static void Collect(PostLoadCollectBonus window)
        {
            // The window's collect button is found by its child name.
            Click(window.transform.Find("collectButton").gameObject);
        }

        [Fact]
        public void CollectBonus_TheBonusIsCollectedAndTheCountdownStartsAgain()
        {
            BonusCollect lobbyButton = StartLobbyWithBonusButton();
            // A player who has never collected sees "COLLECT" instead of a countdown.
            Assert.Equal("COLLECT", lobbyButton.timerLabel.text);
            PostLoadCollectBonus window = OpenCollectBonus(lobbyButton);
            Assert.Equal(Economy.periodicCreditBonus.ToString(Game.numberFormat), window.TotalLabel.text);
            // Records whether the UpdatePlayerStats notification is sent when the bonus is
            // collected.
            NotificationRecorder recorder = NotificationRecorder.Observe("UpdatePlayerStats");
            decimal before = App.Player.credits;

            Collect(window);

            Assert.Equal(before + Economy.periodicCreditBonus, App.Player.credits);
            Assert.False(window.gameObject.activeSelf);
            // Collecting stamps last_daily_credits with the current time, allowing up to five
            // seconds of slack.
            Assert.InRange((DateTime.UtcNow - App.Player.last_daily_credits).TotalSeconds, 0, 5);
            Assert.Contains("UpdatePlayerStats", recorder.received);
            EngineLoop.Frames(25);
            // After collecting, the lobby timer counts down from just under four hours, so it
            // reads "03:59:".
            Assert.StartsWith("03:59:", lobbyButton.timerLabel.text);
        }

        [Fact]
        public void CollectBonus_ReopenedWhileTheTimerRunsItPaysNothingAgain()
        {
            BonusCollect lobbyButton = StartLobbyWithBonusButton();
            Collect(OpenCollectBonus(lobbyButton));
            EngineLoop.Frame();
            decimal before = App.Player.credits;

            PostLoadCollectBonus window = OpenCollectBonus(lobbyButton);
            // While the countdown runs, the window offers a total of 0.
            Assert.Equal("0", window.TotalLabel.text);
            // Opening the window again must not add a second click handler to its button.
            Assert.Single(UIEventListener.Get(window.gotoMoreGamesButton).onClick.GetInvocationList());
            Collect(window);

            // Collecting during the countdown pays nothing and still closes the window.
            Assert.Equal(before, App.Player.credits);
            Assert.False(window.gameObject.activeSelf);
        }

        [Fact]
        public void CollectBonus_ACountdownEndingWhileTheWindowIsUpPaysTheBonus()
        {
            BonusCollect lobbyButton = StartLobbyWithBonusButton();
            // Backdates the last collect so only half a second of the interval is left.
            App.Player.last_daily_credits = DateTime.UtcNow.AddSeconds(0.5 - Economy.periodicIntervalSeconds);
            PostLoadCollectBonus window = OpenCollectBonus(lobbyButton);
            // The real wait of 700 ms lets the countdown end on the clock, and the frames let the
            // open window update its total.
            System.Threading.Thread.Sleep(700);
            EngineLoop.Frames(30);
            // The window now offers the full bonus and pays it when collected.
            Assert.Equal(Economy.periodicCreditBonus.ToString(Game.numberFormat), window.TotalLabel.text);
            decimal before = App.Player.credits;

            Collect(window);

            Assert.Equal(before + Economy.periodicCreditBonus, App.Player.credits);
        }

        [Fact]
        public void CollectBonus_AVipPlayersBonusGrowsByThePercentTheLabelShows()
        {
            BonusCollect lobbyButton = StartLobbyWithBonusButton();
            // Having purchased makes the player a VIP, and the level label shows the ten percent
            // boost.
            App.Player.TotalPurchase = 5;
            PostLoadCollectBonus window = OpenCollectBonus(lobbyButton);
            Assert.EndsWith(" 1 (+10%)", window.PlayerLevelLabel.text);
            decimal before = App.Player.credits;

            Collect(window);

            // The boosted bonus is bonus × 110 / 100; for example, 1000 becomes 1100.
            Assert.Equal(before + Economy.periodicCreditBonus * 110 / 100, App.Player.credits);
        }

        [Fact]
        public void ChestMilestone_TheOpenedChestPaysItsRewardAndGoes()
        {
            StartLobby();
            GameObject popup = new GameObject("ChestMilestone");
            ChestMilestone milestone = popup.AddComponent<ChestMilestone>();
            milestone.rewardLabel = Label(popup, "reward");
            milestone.chestIcon = Child(popup, "icon").AddComponent<UISprite>();
            // The milestone popup is built by hand, and its collect button calls DestroyPopUp on
            // it.
            milestone.atlas = popup.AddComponent<UIAtlas>();
            milestone.coinEffect = milestone.present = milestone.coin = Child(popup, "art");
            UIButtonMessage collect = Child(popup, "collect").AddComponent<UIButtonMessage>();
            collect.target = popup;
            collect.functionName = "DestroyPopUp";
            // SetUp takes the reward, and the label shows it formatted with a thousands separator:
            // 2500 becomes "+2,500".
            milestone.SetUp(2500);
            Assert.Equal("+2,500", milestone.rewardLabel.text);
            milestone.ShowOpen();
            decimal before = App.Player.credits;

            Click(collect.gameObject);

            // Collecting pays the reward, and one frame later the popup is destroyed, which
            // Unity's == reports as null.
            Assert.Equal(before + 2500, App.Player.credits);
            EngineLoop.Frame();
            Assert.True(popup == null);
        }

        // ---- news flash ----

        /// <summary>The server's knobs carry a news flash; the app starts and the menu's game UI comes up.</summary>
        private static ErrorPopup StartMenuWithNewsFlash(int level, double hoursToExpiry)
        {
            // Stores the server knobs under "knobs", including a news flash whose expiration is
            // written in the round-trip "o" format, before the app starts and reads them.
            new pririto.storage.utils.DataStoring().SaveData(new Dictionary<string, object>
            {
                { "rng_god_enabled", true }, { "high_balance_threshold", 10000 }, { "high_balance_drain", 0.1 },
                { "news_flash", new Dictionary<string, object> { { "message", "Double XP all weekend!" }, { "expiration", DateTime.UtcNow.AddHours(hoursToExpiry).ToString("o") } } }
            }, "knobs");
            StartApp();
            // The level is set after StartApp, and the main menu scene is set so the news flash
            // logic treats this as the menu.
            App.Player.level = level;
            Game.currentScene = Game.GameScenes.mainMenu;
            EngineLoop.Frames(6);
            LobbyUI();
            // The news flash is shown in the shared ErrorPopup window.
            return ConnectionlessPopupManager.GetWindow<ErrorPopup>();
        }

        [Fact]
        public void NewsFlash_IsShownUntilTheMessageIsMarkedRead()
        {
            ErrorPopup popup = StartMenuWithNewsFlash(2, 24);
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal("News Flash!", popup.titleLabel.text);
            Assert.Equal("Double XP all weekend!", popup.messageLabel.text);
            // Hiding the popup does not mark the message read, so the next DataReady shows it
            // again.
            NGUITools.SetActive(popup.gameObject, false);
            EngineLoop.Frame();
            NewsFlash.DataReady();
            Assert.True(popup.gameObject.activeSelf);

            // Continue marks the message read and hides the popup; after that DataReady does not
            // show it again.
            Click(popup.transform.Find("Continue").gameObject);
            Assert.False(popup.gameObject.activeSelf);
            EngineLoop.Frame();
            NewsFlash.DataReady();

            Assert.False(popup.gameObject.activeSelf);

            EngineLoop.Reset(); // a restart after another run read it: the mark as every run saves it
            PlayerPrefs.SetString("player_stats", "{\"new_flash_hash\": 650235406}");
            // With that mark in player_stats, a fresh start with the same knobs shows no popup.
            Assert.False(StartMenuWithNewsFlash(2, 24).gameObject.activeSelf);
        }

        [Theory]
        [InlineData(1, 24)]
        [InlineData(2, -1)]
        public void NewsFlash_IsNotShownToABrandNewPlayerNorOnceExpired(int level, double hoursToExpiry)
        {
            // Level 1 counts as a brand new player, and an expiration one hour in the past counts
            // as expired; neither sees the popup.
            Assert.False(StartMenuWithNewsFlash(level, hoursToExpiry).gameObject.activeSelf);
        }
    }
}
