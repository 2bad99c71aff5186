/*
 * Drives the tournament features end to end inside the engine harness. Each case starts the app,
 * builds the level manager, tournament manager and any UI it needs from bare game objects, then
 * steps frames and checks labels, credits and tournament state. StartTournaments is the common
 * entry and runs before Lobby, Hud or MachineButtons, because those read the running tournaments
 * and the level manager it leaves behind. Build fills a view's serialized references with child
 * objects by reflection, so a component can wake without its prefab. Frozen stops bot activity, so
 * standings change only through the player's own plays, and Dispose resets the static state the
 * cases change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>Bot tournaments, tournament lobby and launch, in-machine HUD, results and claims, buy-in panel.</summary>
    public class TournamentTests : EngineTest, IDisposable
    {
        /// <summary>
        /// Waits are counted in these: Frames(Tick) gives one manager update time to run, so a
        /// moved end time or timestamp takes effect before the next check.
        /// </summary>
        private const int Tick = 21; // the manager's one-second update, in frames
        /// <summary>
        /// The four machines the first tournament covers, in the order its machine list holds them;
        /// the level manager also gets a fifth level that no tournament covers.
        /// </summary>
        private static readonly string[] QueensMachines = { "Hamlet", "Midsummer", "TamingOfTheShrew", "Tempest" };

        /// <summary>
        /// Hides the base Dispose with new. It resets the static scene, level name and tournament
        /// flags that launches set, and clears the specials schedule that the buy-in fee cases
        /// write by reflection, before the base teardown runs.
        /// </summary>
        public new void Dispose()
        {
            Game.currentScene = Game.GameScenes.mainMenu;
            Game.levelName = null;
            Game.tournamentMode = Game.wasPlayingTournamentMode = false;
            typeof(SpecialsManager).GetField("schedule", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            base.Dispose();
        }

        /// <summary>
        /// Writes an instance field, public or private, by name. A name the target's type lacks
        /// gives a null FieldInfo, so the call throws a NullReferenceException rather than doing
        /// nothing.
        /// </summary>
        private static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>An inactive object with the component, its widget, collider, tween and object fields filled with children as its view holds them.</summary>
        private static T Build<T>(string name) where T : Component
        {
            GameObject go = new GameObject(name);
            // Kept inactive so the component's Awake and OnEnable wait until the caller has filled
            // the fields it needs and activates it.
            go.SetActive(false);
            T c = go.AddComponent<T>();
            foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Arrays are judged by their element type. A GameObject field counts unless its
                // name ends in Prefab. A component field counts only if its type comes from
                // another assembly, such as the engine or UI library, or is Ordinal, so the game's
                // own nested views are left for the caller to build.
                Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                bool part = type == typeof(GameObject) ? !f.Name.EndsWith("Prefab") : typeof(Component).IsAssignableFrom(type)
                    && (type.Assembly != typeof(T).Assembly || type == typeof(Ordinal));
                // Only the fields a view would hold are filled: public ones or ones marked
                // SerializeField.
                if (!part || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))
                {
                    continue;
                }
                // Array fields are filled slot by slot in the array the component already
                // allocated, and a null array is left alone, which is why BuyInPanel makes its own
                // label arrays. For example, an array field named labels with three slots gets the
                // children labels0, labels1 and labels2.
                Array parts = f.GetValue(c) as Array;
                if (f.FieldType.IsArray && parts == null)
                {
                    continue;
                }
                for (int i = 0; i < (parts != null ? parts.Length : 1); i++)
                {
                    GameObject child = new GameObject(f.Name + i);
                    child.transform.parent = go.transform;
                    // GameObject fields take the child itself; component fields take a new
                    // component of the field's type added to it.
                    object value = type == typeof(GameObject) ? (object)child : child.AddComponent(type);
                    if (parts != null) parts.SetValue(value, i); else f.SetValue(c, value);
                }
            }
            return c;
        }

        /// <summary>The Shakespeare game with its machines in the level manager and its three bot tournaments running for the next hour.</summary>
        private static BYOCTournamentManager StartTournaments()
        {
            // Sets the configured game before any level manager or tournament manager is built, so
            // the tournaments made later come from this game's definitions.
            StartApp().game = SlotsApp.GameNames.Shakespeare;
            foreach (LevelManager other in UnityEngine.Object.FindObjectsOfType<LevelManager>())
            {
                UnityEngine.Object.DestroyImmediate(other.gameObject); // the start's daily goals may have loaded the configured game's one
            }
            GameObject levels = new GameObject("LevelManager");
            // Inactive while its arrays are filled, so its startup sees the empty tween and
            // transform lists and all five level definitions.
            levels.SetActive(false);
            LevelManager levelManager = levels.AddComponent<LevelManager>();
            levelManager.tweensToReverseOnLevelLoad = new UITweener[0];
            levelManager.activateOnLevelLaunch = new Transform[0];
            // The four tournament machines plus Sonnets, which no tournament covers and serves as
            // the out-of-tournament machine in the player spin case.
            levelManager.levels = QueensMachines.Concat(new[] { "Sonnets" }).Select(name =>
            {
                LevelDefinition def = new GameObject(name).AddComponent<LevelDefinition>();
                def.levelName = name;
                return def;
            }).ToArray();
            levels.SetActive(true);
            LaunchScene();
            // A few frames let the level manager and scene objects start before the tournament
            // manager is added.
            EngineLoop.Frames(6);
            BYOCTournamentManager manager = new GameObject("Tournaments").AddComponent<BYOCTournamentManager>();
            // The manager builds its tournaments on its own update. Waiting up to four update
            // periods for all three makes the case fail if they never appear.
            Assert.True(EngineLoop.RunUntil(() => manager.getTournamentList().Count == 3, 4 * Tick));
            // Pushes every end an hour ahead, so none ends during a case unless the case moves it;
            // the lobby's 0:59 time label relies on this.
            manager.getTournamentList().ForEach(t => t.timeEnd = DateTime.Now.AddHours(1));
            return manager;
        }

        /// <summary>What a machine's launch looks up: the level atlas loader, the game UI and the score.</summary>
        private static void LaunchScene()
        {
            new GameObject("LevelAtlasLoader").AddComponent<LevelAtlasLoader>().symbolsReferenceAtlas = new GameObject("symbols").AddComponent<UIAtlas>();
            new GameObject("GameControlUI").AddComponent<GameControlUI>();
            new GameObject("PlayerScore").AddComponent<PlayerScore>();
        }

        /// <summary>No bot plays or joins while the test reads the standings.</summary>
        private static BYOCTournament Frozen(BYOCTournament t)
        {
            // Both counters are in seconds; 100000 keeps bots from playing or joining for far
            // longer than any case runs.
            t.secondsTilBotsPlay = t.secondsTilNewBots = 100000;
            return t;
        }

        private static void MachineButtons()
        {
            // Builds a one-child button prefab and hands it, with a parent grid, to a fresh
            // machine state manager through its private fields, so generating buttons has a
            // template and a place to put them.
            GameObject prefab = new GameObject("MachineButton");
            MachineDisplayRoot root = prefab.AddComponent<MachineDisplayRoot>();
            GameObject play = new GameObject("Play");
            play.transform.parent = prefab.transform;
            Set(root, "childDisplayComponents", new MachineDisplay[] { play.AddComponent<ToggleBasedOnMachineLocked>() });
            MachineStateManager manager = new GameObject("MachineStateManager").AddComponent<MachineStateManager>();
            Set(manager, "machineDisplayPrefab", root);
            Set(manager, "machineDisplayParent", new GameObject("Grid"));
            // One frame lets the state manager start before its buttons are generated.
            EngineLoop.Frame();
            manager.InitializeAndGenerateButtons();
            Assert.True(EngineLoop.RunUntil(() => manager.isMachineLaunchingAllowed, 40)); // a button a frame
        }

        private static GlobalTournamentLobby Lobby()
        {
            TournamentGamePanel prefab = Build<TournamentGamePanel>("TournamentGamePanel");
            // The gold panel starts at the lower background width of 100 with its minus button
            // hidden. GoldPanel_ASecondPressRestartsTheExpandInsteadOfRacingIt expects the expand
            // to end at the upper limits: 300 for the background and 150 for the grid cells.
            prefab.bgWidthLimits = new Vector2(100, 300);
            prefab.gridWidthLimits = new Vector2(50, 150);
            prefab.goldPanel.transform.localScale = new Vector3(100, 1, 1);
            NGUITools.SetActive(prefab.minusButton, false);
            // The template is activated before the lobby copies it, so each copy starts active.
            prefab.gameObject.SetActive(true);
            // The lobby stays inactive here. Each case activates it once the tournaments exist,
            // and its grid of panels is built on that activation, as
            // Lobby_DropsThePanelsOfTournamentsNoLongerRunning shows when reopening.
            GlobalTournamentLobby lobby = Build<GlobalTournamentLobby>("Lobby");
            lobby.tournamentPrefab = prefab;
            return lobby;
        }

        private static GlobalTournamentStatsUI Hud()
        {
            GlobalTournamentStatsUI hud = Build<GlobalTournamentStatsUI>("TournamentHUD");
            // The HUD's mini logo template gets a level loader with its own sprite; the HUD's
            // logos are later read back through that sprite's name.
            hud.gameLogoPrefab = new GameObject("MiniLogo");
            hud.gameLogoPrefab.AddComponent<InGameLoadLevel>().logoSprite = hud.gameLogoPrefab.AddComponent<UISprite>();
            hud.thumbTweenScale.transform.localScale = Vector3.one;
            // The handler, not the case, decides when to show the HUD. It is given the HUD, and
            // the case waits up to 61 manager updates for the HUD to become active.
            new GameObject("HUDHandler").AddComponent<UIBYOCTournmanetHandler>().tournamentHUD = hud;
            Assert.True(EngineLoop.RunUntil(() => hud.gameObject.activeSelf, 61 * Tick));
            // A further update plus five frames lets the HUD fill its labels before they are read.
            EngineLoop.Frames(Tick + 5);
            return hud;
        }

        // ---------------------------------------------------------------- bot tournaments

        [Fact]
        public void BotTournaments_AreMadeFromTheGamesDefinitionsAndEveryBotStillInPlaySpends()
        {
            BYOCTournamentManager manager = StartTournaments();
            // The three tournaments appear in this order. Index 0, the Queen's tournament, is the
            // one most cases use.
            Assert.Equal(new[] { "The Queen's Grand Tournament", "The Three Witches' Tournament", "The Fairies' Jubilee Tournament" },
                manager.getTournamentList().Select(t => t.name));
            BYOCTournament queens = manager.getTournamentForMachine("Tempest");
            Assert.Equal(QueensMachines, queens.machineList);
            // Behaviors cycle through 5, 6 and 7, so no bot has behavior 4 and the final check
            // covers every bot.
            for (int i = 0; i < queens.botList.Count; i++)
            {
                queens.botList[i].behavior = 5 + i % 3;
            }
            // A timestamp ten seconds old and no wait before bots play let the next update have
            // the bots play.
            queens.lastTimestamp = DateTime.Now.AddSeconds(-10);
            queens.secondsTilBotsPlay = 0;
            decimal prize = queens.prize;
            EngineLoop.Frames(Tick);
            Assert.True(queens.prize > prize);
            Assert.All(queens.botList.Where(bot => bot.behavior != 4), bot => Assert.Equal(0, bot.playsToMake));
        }

        [Theory]
        [InlineData("Midsummer", true)]
        [InlineData("Sonnets", false)]
        public void PlayerSpin_ScoresItsWinAndPaysIntoThePoolOfTheMachinesTournament(string machine, bool inTournament)
        {
            BYOCTournamentManager manager = StartTournaments();
            // All three are frozen, so prize and score changes come only from the player's spin.
            List<BYOCTournament> tournaments = manager.getTournamentList().Select(Frozen).ToList();
            decimal[] prizes = tournaments.Select(t => t.prize).ToArray();
            // The selected machine ties the spin to a tournament: Midsummer is in the first
            // tournament's list, and Sonnets is in none.
            LevelManager.Instance.SetCurrentLevel(machine);
            // The spin's three engine stages are called directly, in order: press, reels stopped,
            // postspin finished.
            SlotsEngine.Instance.PlayerPressSpinButton();
            SlotsEngine.Instance.ReelsStopped();
            SlotsEngine.Instance.PostspinFinished();
            SlotMachine played = SlotsEngine.Instance.machine;
            BYOCTournament queens = tournaments[0];
            Assert.Equal(inTournament ? played.finalCreditPayout : 0, queens.playerScore);
            // The pool takes a thousandth of the play price, so a 200-credit spin adds 0.2. The
            // score is the spin's credit payout, and outside a tournament neither value changes.
            Assert.Equal(prizes[0] + (inTournament ? played.currentPlayPrice * 0.001m : 0), queens.prize);
            // The other two tournaments do not cover Midsummer, so their pools stay the same in
            // both cases.
            Assert.Equal(prizes.Skip(1), tournaments.Skip(1).Select(t => t.prize));
        }

        [Theory]
        [InlineData(100, 1, 4000)]
        [InlineData(100, 10, 250)]
        [InlineData(100, 11, 0)]
        [InlineData(250, 25, 100)]
        [InlineData(251, 50, 50)]
        [InlineData(251, 51, 0)]
        public void Payout_FollowsThePlaceAndTheFieldsSize(int players, int place, int payout)
        {
            // With a 10,000 prize, first of 100 players gets 4,000 and tenth gets 250, with
            // nothing past tenth. A field of 250 pays 100 at 25th. At 251 players payouts reach
            // down to 50th at 50, with nothing at 51st.
            Assert.Equal(payout, new BYOCTournament { prize = 10000, totalPlayers = players }.getPayoutAtPlace(place));
        }

        [Fact]
        public void EndedTournament_IsKeptForItsPrizeSavedAndLoadedWithTheRunningOnes()
        {
            BYOCTournamentManager manager = StartTournaments();
            // Frozen keeps the bot count fixed between here and the reload.
            BYOCTournament queens = Frozen(manager.getTournamentList()[0]);
            LevelManager.Instance.SetCurrentLevel("Midsummer");
            // In Midsummer this gives the player the score of 1,000,000,000 that the reloaded
            // tournament must keep.
            manager.playRound(30, 1000000000);
            int bots = queens.botList.Count;
            // An end one second past is picked up on the next update, which lists the tournament
            // as finished.
            queens.timeEnd = DateTime.Now.AddSeconds(-1);
            EngineLoop.Frames(Tick);
            Assert.Equal(new[] { queens }, manager.getFinishedTourneys());
            manager.lastSaved = DateTime.Now.AddSeconds(-5);
            App.Player.SaveState();
            // Destroying the manager and adding a new one makes the new one read the saved state
            // on its first frame. The finished tournament must come back with its name, player
            // score, bot count and prize, alongside three running ones.
            UnityEngine.Object.DestroyImmediate(manager.gameObject);
            BYOCTournamentManager loaded = new GameObject("Tournaments").AddComponent<BYOCTournamentManager>();
            EngineLoop.Frame();
            BYOCTournament kept = Assert.Single(loaded.getFinishedTourneys());
            Assert.Equal(("The Queen's Grand Tournament", 1000000000m, bots, queens.prize), (kept.name, kept.playerScore, kept.botList.Count, kept.prize));
            Assert.Equal(3, loaded.getTournamentList().Count);
        }

        // ---------------------------------------------------------------- tournament lobby and launch

        [Fact]
        public void Lobby_ShowsEachTournamentAndItsLogoLaunchesTheMachine()
        {
            BYOCTournamentManager manager = StartTournaments();
            MachineButtons();
            GlobalTournamentLobby lobby = Lobby();
            lobby.gameObject.SetActive(true);
            TournamentGamePanel[] panels = lobby.grid.GetComponentsInChildren<TournamentGamePanel>();
            Assert.Equal(3, panels.Length);
            BYOCTournament queens = manager.getTournamentList()[0];
            // The first tournament's game count is 4, its four machines. The claim count is 0
            // because nothing has finished yet.
            Assert.Equal(new[] { "The Queen's Grand Tournament", "4", queens.totalPlayers.ToString(), "0" },
                new[] { panels[0].tournamentLabel.text, panels[0].gameCountLabel.text, panels[0].playersLabel.text, lobby.claimAmount.text });
            EngineLoop.Frame();
            // After a frame the time-left label counts down from the hour set in StartTournaments,
            // shown as hours:minutes:seconds.
            Assert.Matches(@"^0:59:\d\d$", panels[0].timeLeftLabel.text);
            LaunchTournamentButton logo = panels[0].gameObject.AddComponent<LaunchTournamentButton>();
            Set(logo, "tournamentGamePanel", panels[0]);
            // Index 1 is the second machine of the list, Midsummer.
            Set(logo, "gameIndex", 1);
            // A press followed by a 20-pixel drag keeps the click from launching; only the plain
            // press and click that follows launches the machine.
            logo.SendMessage("OnPress", true);
            logo.SendMessage("OnDrag", new Vector2(20, 0));
            logo.SendMessage("OnClick");
            Assert.NotEqual("Midsummer", Game.levelName);
            logo.SendMessage("OnPress", true);
            logo.SendMessage("OnClick");
            Assert.Equal("Midsummer", Game.levelName);
            // The level name is set at once, and the scene load follows within 20 frames.
            Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SlotsGame", 20));
        }

        [Fact]
        public void LaunchInAMachine_SkipsMachinesThePlayerCannotPlayAndLeavesThroughTheTransition()
        {
            // The launch starts from inside a machine rather than from the menu.
            Game.currentScene = Game.GameScenes.game;
            BYOCTournamentManager manager = StartTournaments();
            // A download-only machine is skipped, so the count drops from 4 to 3 and index 0 now
            // maps to Midsummer instead of Hamlet.
            LevelManager.Instance.GetLevelDefinition("Hamlet").downloadOnly = true;
            GlobalTournamentLobby lobby = Lobby();
            lobby.gameObject.SetActive(true);
            TournamentGamePanel queens = lobby.grid.GetComponentsInChildren<TournamentGamePanel>()[0];
            Assert.Equal("3", queens.gameCountLabel.text);
            queens.LaunchMachine(0);
            Assert.Equal("Midsummer", Game.levelName);
            // Launching from the game scene puts a 1.5-second delay on the level load before the
            // scene changes.
            Assert.Equal(1.5f, LevelManager.Instance.loadLevelDelay);
            Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SlotsGame", 40));
        }

        [Fact]
        public void Lobby_DropsThePanelsOfTournamentsNoLongerRunning()
        {
            BYOCTournamentManager manager = StartTournaments();
            GlobalTournamentLobby lobby = Lobby();
            lobby.gameObject.SetActive(true);
            Assert.Equal(3, lobby.grid.transform.childCount);
            // The lobby is inactive while the tournaments change, so the case checks what it shows
            // on reopening.
            lobby.gameObject.SetActive(false);
            manager.getTournamentList()[0].lastTimestamp = DateTime.Now.AddMinutes(1); // the clock was turned back: all are dropped
            EngineLoop.Frames(Tick);
            // One tournament runs after the update, and the reopened lobby rebuilds its grid to
            // that single panel.
            Assert.Single(manager.getTournamentList());
            lobby.gameObject.SetActive(true);
            Assert.Equal(1, lobby.grid.transform.childCount);
            Assert.Equal("The Queen's Grand Tournament", lobby.grid.GetComponentInChildren<TournamentGamePanel>().tournamentLabel.text);
        }

        [Fact]
        public void GoldPanel_ASecondPressRestartsTheExpandInsteadOfRacingIt()
        {
            StartTournaments();
            GlobalTournamentLobby lobby = Lobby();
            lobby.gameObject.SetActive(true);
            TournamentGamePanel panel = lobby.grid.GetComponentsInChildren<TournamentGamePanel>()[0];
            // The second press comes 10 frames into the first expand. Twelve frames later the
            // panel is still short of 300 with plus showing, so the expand started over instead of
            // finishing on the first press's schedule.
            panel.plusButton.SendMessage("OnClick");
            EngineLoop.Frames(10);
            panel.plusButton.SendMessage("OnClick");
            EngineLoop.Frames(12);
            Assert.True(panel.plusButton.activeSelf);
            Assert.True(panel.goldPanel.transform.localScale.x < 300);
            EngineLoop.Frames(10);
            // Ten frames later it sits at the upper limits set in Lobby, 300 wide with 150-wide
            // grid cells, with plus hidden and minus shown.
            Assert.Equal((300f, false, true, 150f), (panel.goldPanel.transform.localScale.x, panel.plusButton.activeSelf, panel.minusButton.activeSelf, panel.gameGrid.cellWidth));
        }

        // ---------------------------------------------------------------- in-machine HUD, results and claims

        [Fact]
        public void Hud_OpensInTheTournamentsMachineWithThePrizesRivalsAndTheLastPlacedPlayersOwnRow()
        {
            BYOCTournamentManager manager = StartTournaments();
            BYOCTournament queens = Frozen(manager.getTournamentList()[0]);
            LevelManager.Instance.SetCurrentLevel("Midsummer");
            // Bot scores of 2000 downward all beat the player's 10 from playRound, so the player
            // places last, one past the bot count.
            for (int i = 0; i < queens.botList.Count; i++)
            {
                queens.botList[i].score = 2000 - i;
            }
            manager.playRound(30, 10);
            GlobalTournamentStatsUI hud = Hud();
            int last = queens.botList.Count + 1;
            // The mini logos list the tournament's other machines and leave out Midsummer, the one
            // being played.
            Assert.Equal(new[] { "Hamlet", "TamingOfTheShrew", "Tempest" }, hud.miniLogos.Select(l => l.logoSprite.spriteName));
            // The first prize label shows place 1's payout with thousands separators.
            Assert.Equal(queens.getPayoutAtPlace(1).ToString("#,##0"), hud.prizeLabels[0].text);
            Assert.Equal((last.ToString(), "10"), (hud.placeLabel.text, hud.pointsLabel.text));
            // The standings rows hold the bot just above the player and the player's own YOU row.
            // The third row is blank and its plate hidden, because nobody is below last place.
            Assert.Equal(new[] { (last - 1).ToString(), last.ToString(), "" }, hud.positionPlaceLabels.Select(l => l.text));
            Assert.Equal(new[] { "Player " + queens.botList.Last().botNumber, "YOU", "" }, hud.positionNameLabels.Select(l => l.text));
            Assert.Equal(new[] { true, true, false }, hud.placePlates.Select(p => p.activeSelf));
        }

        [Theory]
        [InlineData("winGroup/Collect", true)]
        [InlineData("Continue", false)]
        public void TournamentEnd_ShowsTheResultsWhereCollectPaysAndContinueDoesNot(string button, bool paid)
        {
            BYOCTournamentManager manager = StartTournaments();
            BYOCTournament queens = Frozen(manager.getTournamentList()[0]);
            LevelManager.Instance.SetCurrentLevel("Midsummer");
            // A score of 1,000,000,000 puts the player first, ahead of every bot.
            manager.playRound(30, 1000000000);
            GlobalTournamentStatsUI hud = Hud();
            decimal credits = App.Player.credits;
            decimal payout = queens.getPayoutAtPlace(1);
            // An end of now has passed by the next update, which shows the results pop-up.
            queens.timeEnd = DateTime.Now;
            EngineLoop.Frames(Tick);
            TournamentResultsPopUp results = ConnectionlessPopupManager.GetWindow<TournamentResultsPopUp>();
            Assert.True(results.gameObject.activeSelf);
            // The place is split into a number label and an ordinal suffix label, with the
            // first-place payout alongside.
            Assert.Equal(("1", "st", payout.ToString("#,##0")), (results.placeLabel.text, results.ordinal.GetComponent<UILabel>().text, results.amountLabel.text));
            Assert.Equal(new[] { queens }, manager.getFinishedTourneys());
            // The button is looked up by its path in the pop-up; Collect sits under winGroup.
            results.transform.Find(button).gameObject.SendMessage("OnClick");
            EngineLoop.Frames(Tick + 5);
            // Collect adds the payout to credits and Continue adds nothing, yet both clear the
            // finished list and close the pop-up and the HUD.
            Assert.Equal(credits + (paid ? payout : 0), App.Player.credits);
            Assert.Empty(manager.getFinishedTourneys());
            Assert.False(results.gameObject.activeSelf);
            Assert.False(hud.gameObject.activeSelf);
        }

        [Fact]
        public void LeavingTheTournament_HidesTheHudUntilTheMachinesNextTournament()
        {
            BYOCTournamentManager manager = StartTournaments();
            BYOCTournament queens = Frozen(manager.getTournamentList()[0]);
            LevelManager.Instance.SetCurrentLevel("Midsummer");
            GlobalTournamentStatsUI hud = Hud();
            GameObject leave = new GameObject("Leave");
            // A UIButtonMessage calls LeaveTournament on the HUD the way a view button would.
            leave.AddComponent<UIButtonMessage>().target = hud.gameObject;
            leave.GetComponent<UIButtonMessage>().functionName = "LeaveTournament";
            leave.SendMessage("OnClick");
            EngineLoop.Frames(Tick + 5);
            Assert.False(hud.gameObject.activeSelf);
            // Ending the left tournament lets the manager start a new one for the machine, and the
            // handler then shows the HUD again, up to 61 updates later.
            queens.timeEnd = DateTime.Now;
            EngineLoop.Frames(Tick);
            Assert.True(EngineLoop.RunUntil(() => hud.gameObject.activeSelf, 61 * Tick));
            Assert.NotSame(queens, GlobalTournamentStatsUI.currentBYOCTournament);
            Assert.Same(manager.getTournamentForMachine("Midsummer"), GlobalTournamentStatsUI.currentBYOCTournament);
        }

        [Fact]
        public void FinishedTournament_PrizeIsClaimedFromTheLobby()
        {
            BYOCTournamentManager manager = StartTournaments();
            BYOCTournament queens = Frozen(manager.getTournamentList()[0]);
            LevelManager.Instance.SetCurrentLevel("Midsummer");
            // The player wins the Queen's tournament and it ends with no HUD built, so the prize
            // waits in the finished list for the lobby.
            manager.playRound(30, 1000000000);
            queens.timeEnd = DateTime.Now;
            EngineLoop.Frames(Tick);
            decimal prize = queens.getPayoutAtPlace(1);
            GlobalTournamentLobby lobby = Lobby();
            lobby.gameObject.SetActive(true);
            // The claim count shows one finished tournament with a prize waiting.
            Assert.Equal("1", lobby.claimAmount.text);
            TournamentClaimPanel claimPrefab = Build<TournamentClaimPanel>("ClaimPanel");
            // Collect is wired by UIButtonMessage to OnCollectButtonClick on the panel, as the
            // view would wire it.
            UIButtonMessage collect = claimPrefab.collectButton.gameObject.AddComponent<UIButtonMessage>();
            collect.target = claimPrefab.gameObject;
            collect.functionName = "OnCollectButtonClick";
            claimPrefab.gameObject.SetActive(true);
            GlobalTournamentResults results = Build<GlobalTournamentResults>("Results");
            results.claimPanelPrefab = claimPrefab;
            results.gameObject.SetActive(true);
            // Inactive panels are searched too, so the single claim is found whatever its shown
            // state.
            TournamentClaimPanel panel = Assert.Single(results.grid.GetComponentsInChildren<TournamentClaimPanel>(true));
            // Here the place is one string with its ordinal, unlike the split labels of the
            // results pop-up.
            Assert.Equal(("The Queen's Grand Tournament", "1stPlace", prize.ToString("#,##0")), (panel.tournamentNameLabel.text, panel.placeLabel.text, panel.prizeAmountLabel.text));
            decimal credits = App.Player.credits;
            panel.collectButton.SendMessage("OnClick");
            EngineLoop.Frames(5);
            Assert.Equal(credits + prize, App.Player.credits);
            // Collecting pays the prize, empties the finished list and removes the claim's panel
            // from the grid.
            Assert.Empty(manager.getFinishedTourneys());
            Assert.Equal(0, results.grid.transform.childCount);
        }

        // ---------------------------------------------------------------- buy-in panel

        private static TournamentPanel BuyInPanel()
        {
            TournamentPlate plate = Build<TournamentPlate>("TournamentPlate");
            TournamentDetails details = Build<TournamentDetails>("TournamentDetails");
            // Build leaves null array fields alone, so the details' six prize labels and six
            // experience labels are made here.
            details.prizeLabels = Enumerable.Range(0, 6).Select(i => new GameObject("prize" + i).AddComponent<UILabel>()).ToArray();
            details.expLabels = Enumerable.Range(0, 6).Select(i => new GameObject("exp" + i).AddComponent<UILabel>()).ToArray();
            TournamentPanel panel = Build<TournamentPanel>("TournamentPanel");
            // The plate template is activated before the panel copies it. The panel is activated
            // last, after its template and details are set, so it builds its plates from them.
            plate.gameObject.SetActive(true);
            panel.platePrefab = plate.gameObject;
            panel.detailWindow = details;
            panel.gameObject.SetActive(true);
            return panel;
        }

        [Fact]
        public void BuyInPanel_AnAffordablePlateOpensItsDetailsWhosePlayLaunchesTheMachineForTheBuyIn()
        {
            StartApp();
            TournamentPanel panel = BuyInPanel();
            TournamentPlate[] plates = panel.grid.GetComponentsInChildren<TournamentPlate>(true);
            // The panel makes one plate per buy-in tournament, two here.
            Assert.Equal(new[] { "1_tournament", "2_tournament" }, plates.Select(p => p.name));
            // The pool of 45,000 is 90% of 100 players at a 500 buy-in; the second plate's buy-in
            // is 5,000.
            Assert.Equal(new[] { "500", "45,000", "100" }, new[] { plates[0].buyInLabel.text, plates[0].totalPrizeLabel.text, plates[0].playersLabel.text });
            Assert.Equal("5,000", plates[1].buyInLabel.text);
            // Clicking an affordable plate opens the shared details window, filled for that
            // tournament.
            plates[0].SendMessage("OnClick");
            TournamentDetails details = panel.detailWindow;
            Assert.True(details.gameObject.activeSelf);
            Assert.Equal(("Genesis Tournament", "Genesis", "500"), (details.nameLabel.text, details.iconSprite.spriteName, details.buyInLabel.text));
            // Prizes and experience rewards for places 1 to 6; the sixth prize is 0.
            Assert.Equal(new[] { "12,500", "7,500", "5,000", "2,500", "500", "0" }, details.prizeLabels.Select(l => l.text));
            Assert.Equal(new[] { "5,000", "4,000", "3,000", "2,000", "750", "500" }, details.expLabels.Select(l => l.text));
            // The launch scene objects and machine buttons are built only now, after the plate and
            // details checks, and before Play is pressed.
            LaunchScene();
            MachineButtons();
            decimal credits = App.Player.credits;
            details.playButton.SendMessage("OnClick");
            // Play takes the 500 buy-in from credits, turns on tournament mode and launches the
            // tournament's machine.
            Assert.Equal(("Genesis", true, credits - 500), (Game.levelName, Game.tournamentMode, App.Player.credits));
            Assert.Equal("Genesis Tournament", TournamentPanel.lastPlayedTournament);
        }

        [Theory]
        [InlineData(false, "NOT ENOUGH CREDITS")]
        [InlineData(true, "COMING SOON")]
        public void BuyInPlate_ThatCannotBePlayedShowsATipInsteadOfTheDetails(bool downloadOnly, string tip)
        {
            StartApp();
            // The second plate's machine is set download-only or not. Its 5,000 buy-in is more
            // than the starting credits, so both inputs block play, and download-only shows COMING
            // SOON instead of the credits tip.
            LevelManager.Instance.GetLevelDefinition("Exodus").downloadOnly = downloadOnly;
            TournamentPanel panel = BuyInPanel();
            TournamentPlate plate = panel.grid.GetComponentsInChildren<TournamentPlate>(true)[1];
            plate.SendMessage("OnClick");
            // The tip shows and the icon dims to half alpha, while the details window stays shut.
            Assert.Equal((true, tip, 0.5f), (plate.tip.activeSelf, plate.tipLabel.text, plate.iconTexture.alpha));
            Assert.False(panel.detailWindow.gameObject.activeSelf);
            // After 41 more frames the tip has gone and the icon is back to full alpha.
            EngineLoop.Frames(41);
            Assert.Equal((false, 1f), (plate.tip.activeSelf, plate.iconTexture.alpha));
        }

        [Theory]
        [InlineData("timed_sale", "250", "22,500", "6,250", "2,500")]
        [InlineData(SpecialsManager.double_xp_tournament, "500", "45,000", "12,500", "10,000")]
        [InlineData(SpecialsManager.ten_xp_top_tournament, "500", "45,000", "12,500", "50,000")]
        [InlineData(SpecialsManager.half_price_tournament, "250", "45,000", "12,500", "5,000")]
        public void BuyInPlate_FeeFollowsTheTournamentSaleAndTheSpecials(string offer, string buyIn, string pool, string firstPrize, string firstExp)
        {
            if (offer == "timed_sale")
            {
                // A timed tournament sale is stored where the app reads saved sales, as a list
                // holding one encoded 240-minute sale. StartApp follows, so the sale is loaded at
                // startup.
                PlayerPrefs.SetString("saved_time_sales", MiniJSON.Json.Serialize(new List<object> { new TimedSale { saleType = SaleType.TimedSale2_Tournament, durationInMinutes = 240 }.Encode() }));
            }
            else
            {
                // Specials are written straight into SpecialsManager's private schedule as one
                // entry with the offer's id, start 0 and the given end; Dispose clears it again.
                typeof(SpecialsManager).GetField("schedule", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new List<Dictionary<string, object>>
                    { new Dictionary<string, object> { { "id", offer }, { "start", 0 }, { "end", 4102444800 } } });
            }
            StartApp();
            TournamentPanel panel = BuyInPanel();
            TournamentPlate plate = panel.grid.GetComponentsInChildren<TournamentPlate>(true)[0];
            plate.SendMessage("OnClick");
            // From the 500 buy-in: the sale halves buy-in and pool to 250 and 22,500, with first
            // prize 6,250. Half price halves only the buy-in. Double experience raises first-place
            // experience from 5,000 to 10,000, and the ten-times top special makes it 50,000.
            Assert.Equal(new[] { buyIn, pool, firstPrize, firstExp },
                new[] { plate.buyInLabel.text, plate.totalPrizeLabel.text, panel.detailWindow.prizeLabels[0].text, panel.detailWindow.expLabels[0].text });
        }

        [Fact]
        public void TournamentAtlasLoader_HandsTheReferenceAtlasOnToTheGamesTournamentAtlas()
        {
            StartApp();
            UIAtlas reference = new GameObject("GlobalTournamentAtlas").AddComponent<UIAtlas>();
            GameObject loader = new GameObject("Loader");
            loader.SetActive(false);
            // The loader is filled while inactive. One frame after activation, the reference
            // atlas's replacement is the game's tournament atlas, checked by name.
            loader.AddComponent<TournamentAtlasLoader>().referenceAtlas = reference;
            loader.SetActive(true);
            EngineLoop.Frame();
            Assert.Equal("GlobalTournament_Atlas_BibleSlots", reference.replacement.name);
        }
    }
}
