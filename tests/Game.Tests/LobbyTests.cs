/*
 * Tests the lobby's machine buttons and how machines are launched, the level catalogue's release
 * and expiry rules, the per-game bet and level tables, the level-up map and the in-game tutorial
 * hints. Each area has a builder (StartLobby, StartMap, StartGame) that sets up only the objects
 * the scene would hold, wiring private fields by reflection through Set. Many of these features
 * keep static state, so Dispose resets it, and KeepStaticFields takes a JSON snapshot of whole
 * static tables so a test that switches between games can restore them afterwards. The order of
 * steps inside the builders matters: setup callbacks run before the lobby objects exist, and
 * objects are activated only after their fields are assigned.
 */
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>Lobby machine buttons and launch, level catalogue and economy tables, level-up map, tutorial hints.</summary>
    public class LobbyTests : EngineTest, IDisposable
    {
        /// <summary>Game-wide state that these tests change.</summary>
        public new void Dispose()
        {
            // Each line resets a static that a test here changes; without these resets the flags
            // and tables would carry over into later tests.
            Game.currentScene = Game.GameScenes.mainMenu;
            Game.tournamentMode = false;
            Game.wasPlayingTournamentMode = false;
            Economy.initialized = false;
            GameControlUI.bettingTipShownThisSession = false;
            UITutorialManager.canShowStoreCloseTutorial = false;
            CurrencyMode.resetData();
            // Removing TZ and clearing the cached zone makes TimeZoneInfo read the machine's real
            // zone again after the UTC test has changed it.
            Environment.SetEnvironmentVariable("TZ", null);
            TimeZoneInfo.ClearCachedData();
            base.Dispose();
        }

        /// <summary>Each game builds its economy once per run; a test that plays several puts the static tables back.</summary>
        private static Action KeepStaticFields(params Type[] types)
        {
            // Only static fields that are neither const nor readonly are kept, because those are
            // the only ones SetValue can write back.
            var fields = types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsLiteral && !f.IsInitOnly).ToList();
            // The values are stored as JSON strings rather than references, so changes made to a
            // list or array in place are detected as well as fields that are reassigned.
            var values = fields.Select(f => JsonConvert.SerializeObject(f.GetValue(null))).ToList();
            return () =>
            {
                for (int i = 0; i < fields.Count; i++)
                {
                    // Only fields whose JSON has changed are written back, each deserialised into
                    // its declared type. Unchanged fields keep their existing objects.
                    if (JsonConvert.SerializeObject(fields[i].GetValue(null)) != values[i])
                        fields[i].SetValue(null, JsonConvert.DeserializeObject(values[i], fields[i].FieldType));
                }
            };
        }

        private static void Set(object target, string field, object value)
        {
            // Public and non-public instance fields are both searched. A misspelt name makes
            // GetField return null, and the SetValue call then throws.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        private static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        /// <summary>The started app with what the lobby scene holds: the atlas loader, the machine grid and the game UI that builds it.</summary>
        private static MachineStateManager StartLobby(Action setup = null)
        {
            StartApp();
            // The six frames let the started app finish its own startup before the setup callback
            // changes levels or dates.
            EngineLoop.Frames(6);
            if (setup != null)
            {
                // The setup runs before the grid is built, so the machine buttons are created with
                // the altered definitions.
                setup();
            }
            new GameObject("LevelAtlasLoader").AddComponent<LevelAtlasLoader>().symbolsReferenceAtlas = new GameObject("symbols").AddComponent<UIAtlas>();
            GameObject prefab = new GameObject("MachineButton");
            MachineDisplayRoot root = prefab.AddComponent<MachineDisplayRoot>();
            prefab.AddComponent<MachineButton>();
            // The Play child's ToggleBasedOnMachineLocked is the prefab's only display component.
            // Whether Play is active is how the tests read a machine as unlocked or locked.
            Set(root, "childDisplayComponents", new MachineDisplay[] { Child(prefab, "Play").AddComponent<ToggleBasedOnMachineLocked>() });
            MachineStateManager manager = new GameObject("MachineStateManager").AddComponent<MachineStateManager>();
            Set(manager, "machineDisplayPrefab", root);
            Set(manager, "machineDisplayParent", new GameObject("Grid"));
            GameUI();
            EngineLoop.Frame();
            Assert.True(EngineLoop.RunUntil(() => manager.isMachineLaunchingAllowed, 40)); // a button a frame
            return manager;
        }

        private static GameObject Machine(string name)
        {
            // The manager names each button after its level, under the Grid object the manager was
            // given.
            return GameObject.Find("Grid").transform.Find("MachineDisplayRoot_" + name).gameObject;
        }

        [Fact]
        public void Lobby_ClickOnAnUnlockedMachineSetsItUpAndLoadsTheGameScene()
        {
            StartLobby();
            // At the starting level Genesis is unlocked and Exodus is locked.
            Assert.True(Machine("Genesis").transform.Find("Play").gameObject.activeSelf);
            Assert.False(Machine("Exodus").transform.Find("Play").gameObject.activeSelf);
            Machine("Genesis").SendMessage("OnClick");
            Assert.Equal(SlotMachine.MachineType.ReelsOne, SlotsEngine.Instance.machine.type);
            // Clicking sets up the engine straight away (machine type, price and the level's
            // symbol atlas) before the scene load finishes a few frames later.
            Assert.Equal(1m, SlotsEngine.Instance.machinePrice);
            Assert.Equal("Genesis_symbols", GameObject.Find("symbols").GetComponent<UIAtlas>().replacement.name);
            Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SlotsGame", 20));
            Assert.Equal("Genesis", Game.levelName);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Lobby_LockedMachineIgnoresClicksUntilTheRefreshAfterThePlayerReachesItsLevel()
        {
            StartLobby();
            Machine("Exodus").SendMessage("OnClick");
            // The click on the locked machine must not load the game even after 20 frames.
            Assert.False(EngineLoop.RunUntil(() => Application.loadedLevelName == "SlotsGame", 20));
            // Raising the level alone does not unlock the button. Only the OnDataReady refresh
            // re-reads the level and updates Play.
            App.Player.level = 3;
            NotificationCenter.DefaultCenter.PostNotification(null, "OnDataReady");
            Assert.True(Machine("Exodus").transform.Find("Play").gameObject.activeSelf);
            Machine("Exodus").SendMessage("OnClick");
            Assert.Equal(SlotMachine.MachineType.Tumble, SlotsEngine.Instance.machine.type);
        }

        [Fact]
        public void Lobby_AServerRefreshKeepsAnUndownloadedMachineLockedAndTheUnlockSalesMachinesUnlocked()
        {
            TimedSale sale = new TimedSale { saleType = SaleType.TimedSale5_UnlockMachines, durationInMinutes = 60 };
            // A saved timed sale of the unlock-machines type is written before the app starts, so
            // it is loaded along with the rest of the saved data.
            PlayerPrefs.SetString("saved_time_sales", MiniJSON.Json.Serialize(new System.Collections.ArrayList { sale.Encode() }));
            StartLobby(() => LevelManager.Instance.GetLevelDefinition("Genesis").downloadOnly = true);
            NotificationCenter.DefaultCenter.PostNotification(null, "OnDataReady");
            // After the refresh, the downloadOnly flag keeps Genesis locked even though it is the
            // starting machine, and the sale unlocks Exodus even though the player's level is too
            // low.
            Assert.False(Machine("Genesis").transform.Find("Play").gameObject.activeSelf);
            Assert.True(Machine("Exodus").transform.Find("Play").gameObject.activeSelf);
        }

        [Fact]
        public void Lobby_TheDefaultCarouselLaysOutItsItemsOnceTheMachinesAreBuiltThoughAnotherRegisteredFirst()
        {
            CarouselRecycler carousel = null;
            StartLobby(() =>
            {
                // A carousel with an explicit ID registers first. The test checks that the unnamed
                // default carousel is still the one laid out once the machines exist.
                new GameObject("Other").AddComponent<CarouselRecycler>().carouselID = "other";
                carousel = new GameObject("Carousel").AddComponent<CarouselRecycler>();
                Child(carousel.gameObject, "Item0");
                Child(carousel.gameObject, "Item1");
            });
            Assert.True(carousel.IsReady);
            // The second item sits 300 along x, which shows the layout ran on the default
            // carousel.
            Assert.Equal(300f, carousel.transform.Find("Item1").localPosition.x);
        }

        [Fact]
        public void TournamentSlot_TakesTheFeeOnceAndLaunchesEvenALockedMachineInTournamentMode()
        {
            StartLobby();
            decimal credits = App.Player.credits;
            // The fee is taken once, tournament mode is switched on, and the locked Exodus machine
            // launches anyway.
            MachineStateManager.LaunchTournamentSlot("Exodus", 12.75m, false);
            Assert.Equal(credits - 12.75m, App.Player.credits);
            Assert.True(Game.tournamentMode);
            Assert.Equal(1, App.Player.Properties.LifetimeTournaments);
            Assert.Equal(SlotMachine.MachineType.Tumble, SlotsEngine.Instance.machine.type);
            Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SlotsGame", 20));
            Assert.Equal("Exodus", Game.levelName);
        }

        [Fact]
        public void TournamentAndBotLaunches_WhileAMachineIsLoadingAreRefusedWithoutFee()
        {
            StartLobby();
            decimal credits = App.Player.credits;
            Machine("Genesis").SendMessage("OnClick");
            // Both launches come while Genesis is still loading, so neither may charge a fee or
            // change the machine. Genesis is still the level that loads.
            MachineStateManager.LaunchTournamentSlot("Exodus", 50m, false);
            MachineStateManager.LaunchBYOCMachine("Exodus");
            Assert.Equal(credits, App.Player.credits);
            Assert.False(Game.tournamentMode);
            Assert.Equal(SlotMachine.MachineType.ReelsOne, SlotsEngine.Instance.machine.type);
            Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SlotsGame", 20));
            Assert.Equal("Genesis", Game.levelName);
        }

        [Fact]
        public void AtlasLoader_ALevelPassedInGetsItsOwnAtlasNotTheCurrentLevelsCustomOne()
        {
            StartApp();
            new GameObject("LevelAtlasLoader").AddComponent<LevelAtlasLoader>().symbolsReferenceAtlas = new GameObject("symbols").AddComponent<UIAtlas>();
            LevelManager.Instance.SetCurrentLevel("Genesis");
            // The current level has a custom atlas, but loading atlases for a level passed in must
            // use that level's own atlas instead.
            LevelManager.CurrentLevel.symbolsAtlas = new GameObject("Custom_symbols").AddComponent<UIAtlas>();
            LevelAtlasLoader.Instance.LoadAtlases(LevelManager.getLevelDefinition("Exodus"));
            Assert.Equal("Exodus_symbols", GameObject.Find("symbols").GetComponent<UIAtlas>().replacement.name);
        }

        // ---- level catalogue and economy tables ----

        private static LevelDefinition Dated(string level, bool timed, double releaseHours, bool limited, double expiryHours)
        {
            LevelDefinition def = LevelManager.Instance.GetLevelDefinition(level);
            def.isTimedRelease = timed;
            // The dates are written as UTC text offset by the given hours, in the layout
            // SetupTimeDate is expected to parse.
            def.releaseDate = DateTime.UtcNow.AddHours(releaseHours).ToString("yyyy-MM-dd HH:mm:ss");
            def.isLimitedTime = limited;
            def.expirationDate = DateTime.UtcNow.AddHours(expiryHours).ToString("yyyy-MM-dd HH:mm:ss");
            def.SetupTimeDate();
            return def;
        }

        [Theory]
        [InlineData(true, 48, false, 0, true, false, false)]
        [InlineData(true, -48, false, 0, false, false, true)]
        [InlineData(true, -24 * 20, false, 0, false, false, false)]
        [InlineData(false, -24 * 20, true, -1, false, true, false)]
        [InlineData(false, -24 * 20, true, 60, false, false, false)]
        public void Catalogue_ReleaseAndExpiryDatesDecideComingSoonExpiredNewAndAvailable(bool timed, double releaseHours, bool limited, double expiryHours, bool comingSoon, bool expired, bool isNew)
        {
            StartApp();
            LevelDefinition exodus = Dated("Exodus", timed, releaseHours, limited, expiryHours);
            Assert.Equal(comingSoon, LevelManager.isMachineComingsoon("Exodus"));
            Assert.Equal(expired, LevelManager.isMachineExpired("Exodus"));
            Assert.Equal(isNew, LevelManager.isMachineNew("Exodus"));
            Assert.Equal(!comingSoon && !expired, LevelManager.IsMachineTruelyAvailable("Exodus"));
            // The list of available machines is every level, less Exodus whenever it is coming
            // soon or expired.
            Assert.Equal(LevelManager.Instance.levels.Length - (!comingSoon && !expired ? 0 : 1), LevelManager.Instance.GetTruelyAvailableMachines().Count);
            if (limited && !expired)
            {
                // 60 hours is 2.5 days, and the count of days remaining is asserted as 3.
                Assert.Equal(3, LevelManager.getDaysRemaining(exodus));
            }
        }

        [Fact]
        public void Catalogue_UnknownOrUndownloadedMachinesAreNotAvailable()
        {
            StartApp();
            Assert.False(LevelManager.IsMachineTruelyAvailable("Leviticus"));
            LevelManager.Instance.GetLevelDefinition("Exodus").downloadOnly = true;
            Assert.False(LevelManager.IsMachineTruelyAvailable("Exodus"));
            // A machine that is download-only is still reported as the one unlocked at level 3.
            Assert.Equal("Exodus", LevelManager.getNewlyUnlockedMachine(3));
            LevelDefinition unlisted = new GameObject("Leviticus").AddComponent<LevelDefinition>();
            unlisted.levelName = "Leviticus";
            LevelManager.Instance.SetLevelDefinition(unlisted);
            // Adding a definition for a level that is not listed must leave the catalogue's first
            // entry as Genesis.
            Assert.Equal("Genesis", LevelManager.Instance.levels[0].levelName);
        }

        [Fact]
        public void Lobby_ReleaseAndExpiryHoldInUtcWhateverTheDeviceTimeZone()
        {
            // The device zone is set far from UTC before startup, so every date check has to hold
            // in UTC to pass.
            Environment.SetEnvironmentVariable("TZ", "Pacific/Pago_Pago");
            TimeZoneInfo.ClearCachedData();
            StartLobby(() =>
            {
                App.Player.level = 3;
                Dated("Genesis", true, -2, false, 0);
                Dated("Exodus", false, -24 * 20, true, -2);
            });
            // Genesis was released two hours ago in UTC, so it must show as unlocked and new.
            // Exodus expired two hours ago, so it must show as locked.
            Assert.True(Machine("Genesis").transform.Find("Play").gameObject.activeSelf);
            Assert.True(Machine("Genesis").GetComponent<MachineDisplayRoot>().MachineState.IsNew);
            Assert.False(Machine("Exodus").transform.Find("Play").gameObject.activeSelf);
        }

        [Fact]
        public void Economy_BetsAreTheGameTableTimesTheMachinePriceClampedToItsEnds()
        {
            StartApp();
            new GameObject("LevelAtlasLoader").AddComponent<LevelAtlasLoader>().symbolsReferenceAtlas = new GameObject("symbols").AddComponent<UIAtlas>();
            LevelManager.Instance.SetCurrentLevel("Exodus");
            Assert.Equal(5, Economy.getBetCount());
            // Exodus has five bets. Index -1 clamps to the lowest bet (2) and index 9 clamps to
            // the highest (200).
            Assert.Equal(new[] { 2m, 10m, 20m, 100m, 200m, 2m, 200m }, new[] { Economy.getBet(0), Economy.getBet(1), Economy.getBet(2), Economy.getBet(3), Economy.getBet(4), Economy.getBet(-1), Economy.getBet(9) });
        }

        [Fact]
        public void Economy_LevelsUnlockTheGamesBetsAndGoingDownRebuildsFromLevelOne()
        {
            // Economy is marked uninitialised so that SlotsHeaven builds its tables from scratch
            // when the app starts.
            Economy.initialized = false;
            GameObject container = new GameObject("App");
            // The container is created inactive so the game can be chosen before SlotsApp starts
            // up.
            container.SetActive(false);
            container.AddComponent<SlotsApp>().game = SlotsApp.GameNames.SlotsHeaven;
            container.SetActive(true);
            Assert.True(EngineLoop.RunUntil(() => App.appStarted, 10));
            Assert.Equal(2, Economy.getBetCount());
            // Level 5 unlocks two more bets than level 1 and turns on the secret gift with a level
            // bonus of 175.
            Economy.setLevel(5);
            Assert.Equal(4, Economy.getBetCount());
            Assert.Equal(175, Economy.levelCreditBonus);
            Assert.True(Economy.giveSecretGift);
            // Going down to level 3 rebuilds the tables from level one, giving three bets and no
            // secret gift.
            Economy.setLevel(3);
            Assert.Equal(3, Economy.currentLevel);
            Assert.Equal(3, Economy.getBetCount());
            Assert.False(Economy.giveSecretGift);

            // The tables of Economy and SlotsRNGGod are snapshotted before switching games and
            // restored in finally, so later tests see the SlotsHeaven tables again.
            Action restoreTables = KeepStaticFields(typeof(Economy), typeof(SlotsRNGGod));
            try
            {
                // each game's tables replay from level one as they were built the first time
                SlotsApp app = App.ObjectContainer.GetComponent<SlotsApp>();
                app.game = SlotsApp.GameNames.SlotsRomance;
                // Going up to 2 and then back down to 1 replays this game's tables from level one,
                // so the bet count is the game's level-one count.
                Economy.setLevel(2);
                Economy.setLevel(1);
                Assert.Equal(5, Economy.getBetCount());
                app.game = SlotsApp.GameNames.AgeOfEnchantments;
                Economy.initialized = false;
                Economy.setLevel(1);
                Assert.Equal(50m, Economy.xpNeeded);
                app.game = SlotsApp.GameNames.Shakespeare;
                Economy.initialized = false;
                Economy.setLevel(6);
                Economy.setLevel(5);
                Assert.Equal(1000000m, Economy.secretCreditBonus);
                app.game = SlotsApp.GameNames.PharaohsPlunder;
                Economy.initialized = false;
                Economy.setLevel(2);
                Economy.setLevel(1);
                Assert.Equal(1, Economy.getBetCount());
                Assert.True(Economy.incLevelCreditBonus);
                app.game = SlotsApp.GameNames.SlotsBest;
                Economy.initialized = false;
                Economy.setLevel(10);
                // At level 10 the next secret bonus comes seven levels later, at 17.
                Assert.Equal(10 + 7, Economy.nextSecretCreditBonusLevel);
            }
            finally
            {
                restoreTables();
            }
        }

        [Fact]
        public void CurrencyMode_TheMostPlayedBetSetsTheNextMachinesBetCappedAtItsTopBet()
        {
            StartApp();
            CurrencyMode.resetData();
            new GameObject("LevelAtlasLoader").AddComponent<LevelAtlasLoader>().symbolsReferenceAtlas = new GameObject("symbols").AddComponent<UIAtlas>();
            LevelManager.Instance.SetCurrentLevel("Genesis");
            Assert.Equal(1m, SlotsEngine.Instance.betLevelSelection);
            for (int i = 0; i < 5; i++)
            {
                // Bets of 500.9 are counted as 500. The five of them outnumber the three bets of
                // 1, so 500 becomes the most played bet.
                CurrencyMode.makeCreditBet(500.9m);
            }
            for (int i = 0; i < 3; i++)
            {
                CurrencyMode.makeCreditBet(1m);
            }
            Assert.Equal(500m, CurrencyMode.getCreditBetMode());
            LevelManager.Instance.SetCurrentLevel("Genesis");
            // The most played bet of 500 is capped at Genesis's top bet, which is 100.
            Assert.Equal(100m, SlotsEngine.Instance.betLevelSelection);
            for (int i = 0; i < 7; i++)
            {
                CurrencyMode.makeCreditBet(10m);
            }
            LevelManager.Instance.SetCurrentLevel("Genesis");
            // Seven bets of 10 now outnumber the five of 500, and 10 is in the table, so it is
            // used as it is.
            Assert.Equal(10m, SlotsEngine.Instance.betLevelSelection); // a usual bet that is in the table is kept
        }

        // ---- level-up map ----

        /// <summary>The map as the scenes hold it (MapHandler, MapRoot), spawned from its view.</summary>
        private static MapManager StartMap(int playerLevel)
        {
            StartApp();
            App.Player.level = playerLevel;
            new GameObject("MapHandler").AddComponent<MapHandler>();
            new GameObject("MapRoot").AddComponent<MapRoot>();
            // The map manager is spawned by the handler within a few frames of both objects
            // existing.
            Assert.True(EngineLoop.RunUntil(() => MapHandler.Instance.mapManager != null, 5));
            return MapHandler.Instance.mapManager;
        }

        private static string Banner(MapManager map)
        {
            return map.bannerLabel.text;
        }

        [Fact]
        public void Map_OpenerShowsThePlayersPageAndArrowsPageBackAndForth()
        {
            MapManager map = StartMap(15);
            Features.Lobby();
            decimal credits = App.Player.credits;
            Camera lobbyCamera = new GameObject("LobbyCamera").AddComponent<Camera>();
            new GameObject("MapButton").AddComponent<MapOpener>();
            // Sixteen frames give the opener time to show the map and switch off the lobby camera.
            EngineLoop.Frames(16);
            Assert.False(lobbyCamera.enabled);
            // At level 15 the map opens on the second page. Only the left arrow is shown there,
            // and paging left reaches the first page.
            Assert.Equal("Mount Sinai", Banner(map));
            Assert.True(map.leftButtonObject.activeSelf);
            Assert.False(map.rightButtonObject.activeSelf);
            map.leftButtonObject.SendMessage("OnClick");
            EngineLoop.Frames(12);
            Assert.Equal("Garden of Eden", Banner(map));
            Assert.False(map.leftButtonObject.activeSelf);
            Assert.True(map.rightButtonObject.activeSelf);
            map.rightButtonObject.SendMessage("OnClick");
            EngineLoop.Frames(12);
            Assert.Equal("Mount Sinai", Banner(map));
            map.closeButton.SendMessage("OnClick");
            EngineLoop.Frames(12);
            Assert.False(map.gameObject.activeSelf);
            Assert.True(lobbyCamera.enabled);
            // Opening and closing the map from the lobby must not pay any level bonus.
            Assert.Equal(credits, App.Player.credits); // a look around pays no level bonus
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Map_LevelUpWalksToTheIdolLevelThenContinueClaimAndCollectCloseAndTheLevelUpPays()
        {
            MapManager map = StartMap(9);
            Economy.setLevel(9);
            SpinScene.Build();
            // The experience is one point short, so a single spin levels the player up from 9 to
            // 10.
            App.Player.experience = Economy.xpNeeded - 1;
            decimal credits = App.Player.credits;
            Features.Spin();
            Assert.Equal(10, App.Player.level);
            LevelupPopup popup = SpinScene.Scene.transform.Find("ExpBar/LevelUp").GetComponent<LevelupPopup>();
            // The level-up popup stays hidden until the map is collected and closed.
            Assert.False(popup.gameObject.activeSelf); // held back while the map shows
            Assert.True(map.gameObject.activeSelf);
            // Close and paging are hidden during the walk, and Continue appears once the character
            // stands on the idol node.
            Assert.False(map.closeButton.activeSelf);
            Assert.False(map.leftButtonObject.activeSelf);
            Assert.True(EngineLoop.RunUntil(() => map.continueButton.activeSelf, 60));
            Assert.True(map.idolAniGroup.activeSelf);
            Assert.Equal("You found the Tablet of Stone!", map.idolDetailsLabel.text);
            // Node index 9 is the tenth node, the one for level 10.
            Assert.Equal(map.mapList[0].nodes[9].position.x, MapManager.character.transform.position.x);
            Assert.False(map.claimButton.activeSelf);
            map.continueButton.SendMessage("OnClick");
            // Continue leads to Claim, and Claim opens the reward window whose location sprite is
            // the one asserted.
            Assert.True(EngineLoop.RunUntil(() => map.claimButton.activeSelf, 20));
            map.claimButton.SendMessage("OnClick");
            Assert.True(map.levelUpWindow.activeSelf);
            Assert.Equal("map_location_eden", map.levelUpWindow.GetComponent<UIMapReward>().locationSprite.spriteName);
            map.levelUpWindow.transform.Find("CollectButton").gameObject.SendMessage("OnClick");
            EngineLoop.Frames(6);
            Assert.False(map.gameObject.activeSelf);
            Assert.False(map.levelUpWindow.activeSelf);
            Assert.True(popup.gameObject.activeSelf);
            // The credits are the spin's net result plus the level bonus. Collecting is what pays
            // the bonus.
            Assert.Equal(credits - Features.Machine.currentPlayPrice + Features.Machine.finalCreditPayout + Economy.levelCreditBonus, App.Player.credits);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Map_LevelUpBetweenIdolsShowsTheClaimAfterTheLevelText()
        {
            MapManager map = StartMap(7);
            // Queueing the map directly at level 7 plays a level-up with no idol: the level text
            // shows first, then the claim replaces it.
            MapHandler.Instance.QueueShowMap();
            Assert.True(EngineLoop.RunUntil(() => map.levelUpText.activeSelf, 40));
            Assert.False(map.idolAniGroup.activeSelf);
            Assert.True(EngineLoop.RunUntil(() => map.claimButton.activeSelf, 60));
            Assert.False(map.levelUpText.activeSelf);
        }

        [Fact]
        public void Map_PageLeftOnTheFirstPageKeepsThePageAndTheLeftButtonUsable()
        {
            MapManager map = StartMap(3);
            new GameObject("MapButton").AddComponent<MapOpener>();
            map.gameObject.SendMessage("PageLeft");
            EngineLoop.Frames(12);
            Assert.Equal("Garden of Eden", Banner(map));
            // Paging left on the first page must leave the page where it is and the left collider
            // enabled, so the arrow does not get stuck.
            Assert.True(map.leftButton.enabled);
        }

        /// <summary>A touch reaches a button only while its collider is enabled, as NGUI's camera finds it.</summary>
        private static void Press(Collider button)
        {
            // The press is ignored unless the collider is enabled and the object is active in the
            // hierarchy, as a real touch would be.
            if (button.enabled && button.gameObject.activeInHierarchy)
            {
                button.gameObject.SendMessage("OnClick");
            }
        }

        [Fact]
        public void Map_ArrowsWaitForThePageChangeSoOnlyTheShownPageIsUpAndAClosedMapPagesAgain()
        {
            MapManager map = StartMap(15);
            GameObject opener = new GameObject("MapButton");
            opener.AddComponent<MapOpener>();
            EngineLoop.Frames(16);
            // The second press comes one frame after the first, while the page is still changing.
            // It must be ignored, so only the first page change takes effect.
            Press(map.leftButton);
            EngineLoop.Frame();
            Press(map.rightButton);
            EngineLoop.Frames(12);
            // Only the page on show may be active, so exactly one of the two map pages is up.
            Assert.Equal(("Garden of Eden", true, false), (Banner(map), map.mapList[0].gameObject.activeSelf, map.mapList[1].gameObject.activeSelf));
            Press(map.rightButton);
            EngineLoop.Frame();
            Press(map.leftButton);
            EngineLoop.Frames(12);
            Assert.Equal(("Mount Sinai", false, true), (Banner(map), map.mapList[0].gameObject.activeSelf, map.mapList[1].gameObject.activeSelf));
            // This press and the close come together; the map must still close within 8 frames.
            Press(map.rightButton);
            map.closeButton.SendMessage("OnClick");
            EngineLoop.Frames(8);
            Assert.False(map.gameObject.activeSelf);
            // Switching the opener off and on reopens the map. After 16 frames the left arrow must
            // be usable again, which shows that closing during a page change does not leave it
            // disabled.
            opener.SetActive(false);
            opener.SetActive(true);
            EngineLoop.Frames(16);
            Assert.True(map.leftButton.enabled);
        }

        // ---- tutorial hints ----

        private static TutorialAnimationHandle Callout(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            // The callout is built inactive so its tween, anchor and sprite fields are assigned
            // before it wakes.
            go.SetActive(false);
            TutorialAnimationHandle callout = go.AddComponent<TutorialAnimationHandle>();
            callout.starPosition = Child(go, "Star").AddComponent<TweenPosition>();
            callout.starColor = callout.starPosition.gameObject.AddComponent<TweenColor>();
            callout.windowScale = Child(go, "Window").AddComponent<TweenScale>();
            callout.pointA = Child(go, "Point").transform;
            callout.pointAnchor = callout.pointA.gameObject.AddComponent<UIAnchor>();
            callout.windowTail = Child(go, "Tail");
            callout.windowCenterNode = Child(go, "Centre").transform;
            callout.baseLineTop = Child(go, "Top").transform;
            callout.baseLineBottom = Child(go, "Bottom").transform;
            callout.background = Child(go, "Background").AddComponent<UISprite>();
            return callout;
        }

        /// <summary>The game scene's bet, max bet, store and autospin buttons and the tutorial layer over them, on Genesis.</summary>
        private static UITutorialManager StartGame()
        {
            StartApp();
            EngineLoop.Frames(6);
            new GameObject("LevelAtlasLoader").AddComponent<LevelAtlasLoader>().symbolsReferenceAtlas = new GameObject("symbols").AddComponent<UIAtlas>();
            LevelManager.Instance.SetCurrentLevel("Genesis");
            GameUI();
            GameObject controls = new GameObject("Controls");
            GameObject bet = Child(controls, "Bet");
            // The bet object is built inactive so that UIPopupList is in place and the label is
            // wired before BetPopupList starts.
            bet.SetActive(false);
            bet.AddComponent<UIPopupList>();
            bet.AddComponent<BetPopupList>().betPopupLabel = Child(bet, "Label").AddComponent<UILabel>();
            bet.SetActive(true);
            Child(controls, "MaxBet").AddComponent<MaxBetButton>();
            Child(controls, "Store").AddComponent<ButtonOpenStore>();
            Child(controls, "AutoSpin").AddComponent<ButtonAutoSpin>();
            GameObject layer = new GameObject("Tutorial");
            // The tutorial layer is built inactive so that UITutorialManager starts up with its
            // panel, particles and callouts already assigned.
            layer.SetActive(false);
            UITutorialManager tutorial = layer.AddComponent<UITutorialManager>();
            GameObject panel = Child(layer, "Panel");
            panel.SetActive(false);
            tutorial.panel = panel.AddComponent<UIPanel>();
            tutorial.tweenAlphaBG = panel.AddComponent<TweenAlpha>();
            tutorial.windowBoxCollider = panel.AddComponent<BoxCollider>();
            tutorial.phaser = Child(layer, "Phaser").AddComponent<ParticleSystem>();
            tutorial.lightPhaser = Child(layer, "LightPhaser").AddComponent<ParticleSystem>();
            tutorial.changeBetTutorial = Callout(layer, "ChangeBet");
            tutorial.maxBetTutorial = Callout(layer, "MaxBet");
            tutorial.storeButtonTutorial = Callout(layer, "Store");
            layer.SetActive(true);
            EngineLoop.Frame();
            return tutorial;
        }

        /// <summary>A paid spin at the current bet as the engine plays it, with the reels' start and end of spin.</summary>
        private static void Spin()
        {
            // The token is inserted at the current bet so that every spin counts toward the
            // tutorial's record of spins per bet.
            SlotsEngine.Instance.machine.InsertToken(SlotMachine.SpinType.NORMAL, SlotsEngine.Instance.betLevelSelection);
            SlotsEngine.Instance.machine.RunMachineReelsSpinning();
            // The spin notifications are posted directly, in start then end order, in place of the
            // reels running.
            NotificationCenter.DefaultCenter.PostNotification(null, "OnSpinStarted");
            NotificationCenter.DefaultCenter.PostNotification(null, "OnSpinEnded");
            EngineLoop.Frame();
        }

        /// <summary>Spins until the tutorial window opens; false if it stays closed.</summary>
        private static bool SpinUntilHint(int spins)
        {
            for (int i = 0; i < spins; i++)
            {
                Spin();
                // One more frame lets the tutorial react to the spin that just ended before the
                // window is checked.
                EngineLoop.Frame();
                if (TutorialWindow().gameObject.activeSelf)
                {
                    return true;
                }
            }
            return false;
        }

        private static TutorialWindowHandle TutorialWindow()
        {
            return ConnectionlessPopupManager.GetWindow<TutorialWindowHandle>();
        }

        [Fact]
        public void Tutorial_SevenSpinsAtOneBetFocusTheBetButtonUntilABetIsPicked()
        {
            UITutorialManager tutorial = StartGame();
            GameObject bet = GameObject.Find("Bet");
            // Six spins at the lowest bet show no hint, and the seventh must show it.
            Assert.False(SpinUntilHint(6));
            Assert.True(SpinUntilHint(20));
            Assert.True(tutorial.IsFocused);
            // Focusing moves the bet button under the tutorial panel. The PlayerPrefs flag records
            // that this hint has been shown.
            Assert.Same(tutorial.panel.transform, bet.transform.parent);
            Assert.True(tutorial.changeBetTutorial.gameObject.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("CHANGEBETTUTORIAL"));
            // Picking a bet in the popup list sets the engine's bet, and the focus then ends on
            // its own. Within 60 frames the button is back under Controls and the panel and window
            // are hidden.
            bet.GetComponent<UIPopupList>().selection = "10";
            Assert.Equal(10m, SlotsEngine.Instance.betLevelSelection);
            EngineLoop.Frames(60);
            Assert.False(tutorial.IsFocused);
            Assert.Equal("Controls", bet.transform.parent.name);
            Assert.False(tutorial.panel.gameObject.activeSelf);
            Assert.False(TutorialWindow().gameObject.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Tutorial_NoBetHintAtTheTopBet()
        {
            StartGame();
            SlotsEngine.Instance.SetMaxBetLevel();
            // At the top bet there is nothing higher to suggest, so twenty spins bring no hint.
            Assert.False(SpinUntilHint(20));
        }

        [Theory]
        [InlineData(1, true)]
        [InlineData(50, false)]
        public void Tutorial_TenLowBetSpinsThenALosingSpinFocusMaxBetUntilATapAfterTwoSeconds(int bet, bool shown)
        {
            // Marking the change-bet hint as already shown keeps it from opening before the
            // max-bet hint this test checks.
            PlayerPrefs.SetInt("CHANGEBETTUTORIAL", 1);
            UITutorialManager tutorial = StartGame();
            GameObject maxBet = GameObject.Find("MaxBet");
            SlotsEngine.Instance.SetBetLevel(bet);
            // Ten low-bet spins alone open nothing. The hint comes from showBettingTip after them,
            // and only when the bet is low.
            Assert.False(SpinUntilHint(10));
            GameControlUI.Instance.showBettingTip();
            EngineLoop.Frames(2);
            Assert.Equal(shown, TutorialWindow().gameObject.activeSelf);
            if (!shown)
            {
                return;
            }
            Assert.Same(tutorial.panel.transform, maxBet.transform.parent);
            Assert.True(tutorial.maxBetTutorial.gameObject.activeSelf);
            // A tap straight away is ignored and the focus stays. After 40 frames a tap ends it.
            tutorial.windowBoxCollider.gameObject.SendMessage("OnClick");
            Assert.True(tutorial.IsFocused);
            EngineLoop.Frames(40);
            tutorial.windowBoxCollider.gameObject.SendMessage("OnClick");
            Assert.False(tutorial.IsFocused);
            EngineLoop.Frames(60);
            // Within 60 frames of the focus ending, the button is back under Controls and both the
            // window and the callout are hidden.
            Assert.Equal("Controls", maxBet.transform.parent.name);
            Assert.False(TutorialWindow().gameObject.activeSelf);
            Assert.False(tutorial.maxBetTutorial.gameObject.activeSelf);
        }

        [Fact]
        public void Tutorial_StoreHintFollowsTheStoreClosingOnceAfterTheStoreFocus()
        {
            UITutorialManager tutorial = StartGame();
            // Without canShowStoreCloseTutorial set, closing the store must not open a hint.
            NotificationCenter.DefaultCenter.PostNotification(null, "OnStoreClose");
            EngineLoop.Frames(2);
            Assert.False(TutorialWindow().gameObject.activeSelf);
            UITutorialManager.canShowStoreCloseTutorial = true;
            NotificationCenter.DefaultCenter.PostNotification(null, "OnStoreClose");
            EngineLoop.Frames(2);
            Assert.True(TutorialWindow().gameObject.activeSelf);
            Assert.Same(tutorial.panel.transform, GameObject.Find("Store").transform.parent);
            // The window's collider is moved to a depth of -200 in z while the store button is
            // focused.
            Assert.Equal(-200f, tutorial.windowBoxCollider.center.z);
            // The flag is cleared once the hint shows, so a later store close shows nothing.
            Assert.False(UITutorialManager.canShowStoreCloseTutorial);
        }
    }
}
