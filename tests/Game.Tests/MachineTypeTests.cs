/*
 * Checks that each machine type with its own reel behaviour, opened from the lobby the way a
 * player would, produces its special outcome on the reels, in the win boxes and in the credits.
 * Launch puts the player at the machine's unlock level, clicks its lobby button, waits for the
 * SlotsGame scene and builds the spin scene. SpinWithMiddleRow then forces one middle row through
 * the SlotsEngine debug fields and checks the balance moved by exactly price and payout. Respins,
 * free spins and prize choices play out over many frames, so those tests poll EngineLoop.RunUntil
 * with a step limit instead. The force flags sit on the shared SlotsEngine instance, so tests
 * switch them back off right after the spin that needs them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>The machine types with their own reels paths, each launched as a level of the catalogue and spun.</summary>
    public class MachineTypeTests : EngineTest, IDisposable
    {
        /// <summary>
        /// Declared with new, so the base Dispose is hidden. Because this class lists IDisposable
        /// itself, the interface call made at the end of each test reaches this method. It puts
        /// Game.currentScene back to the main menu first and only then runs the base cleanup.
        /// </summary>
        public new void Dispose()
        {
            Game.currentScene = Game.GameScenes.mainMenu;
            base.Dispose();
        }

        /// <summary>
        /// Read from SlotsEngine.Instance on every access, so it always refers to the machine the
        /// latest launch set. Casts such as (CasinoSlotMachine)Machine only work after Launch has
        /// picked that machine type.
        /// </summary>
        private static SlotMachine Machine { get { return SlotsEngine.Instance.machine; } }

        /// <summary>
        /// Transform.Find gives null when the path is missing, so reading .gameObject throws unless
        /// SpinScene.Build created GameUI/SpinControls.
        /// </summary>
        private static GameObject SpinControls { get { return SpinScene.Scene.transform.Find("GameUI/SpinControls").gameObject; } }

        /// <summary>The level's button clicked in the lobby, once the player has its level, and the game scene built for it.</summary>
        private static void Launch(string level)
        {
            // A fresh app is started for every launch, so nothing carries over from earlier tests
            // except the flags on the engine singletons.
            StartApp();
            // Sets the player's level to exactly the definition's unlockLevel, which places the
            // player right at the machine's threshold before the lobby opens.
            App.Player.level = LevelManager.Instance.GetLevelDefinition(level).unlockLevel;
            Features.Lobby();
            Features.MachineButton(level).SendMessage("OnClick");
            // The click must already have switched the engine's machine type before any frame
            // runs, because the type is compared straight after SendMessage.
            Assert.Equal(level, Machine.type.ToString());
            // RunUntil returns false once its 20 steps are used up, so a scene that loads too
            // slowly fails the assert instead of hanging.
            Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SlotsGame", 20));
            // The spin scene can only be built after SlotsGame has loaded, because Build works on
            // the loaded level.
            SpinScene.Build(level);
        }

        /// <summary>The level launched, one paid spin with the middle row given, and its payout in the credits.</summary>
        private static void SpinWithMiddleRow(string level, params string[] middleRow)
        {
            Launch(level);
            // The balance is read after the launch, so launch costs or bonuses are not counted as
            // part of the spin.
            decimal credits = App.Player.credits;
            SlotsEngine.Instance.debugForceFixed = true;
            // One symbol per reel, from left to right, for the middle row. The fixed results stay
            // forced for as long as debugForceFixed is set.
            SlotsEngine.Instance.debugFixedResults = middleRow;
            Features.Spin();
            Assert.Empty(EngineLoop.Exceptions);
            // The spin must cost exactly its price and add exactly the final payout. For example,
            // 1000 credits, a price of 20 and a payout of 50 must leave 1030.
            Assert.Equal(credits - Machine.currentPlayPrice + Machine.finalCreditPayout, App.Player.credits);
        }

        /// <summary>
        /// Takes the reel index first and then the row. The tests use row 1 for the middle row they
        /// force.
        /// </summary>
        private static WinBoxHighlighter Box(int reel, int row)
        {
            return WinBoxes.Instance.GetWinBoxHighlighter(reel, row);
        }

        [Fact]
        public void GoldenDragon_SpecialSymbolsOnBothOuterReelsPayThePrizeSplitOverThem()
        {
            // Special "bo" symbols on the two outer reels with three plain symbols between them.
            SpinWithMiddleRow("GoldenDragon", "bo", "01", "02", "03", "bo");
            decimal price = Machine.currentPlayPrice;
            // The prize must be a whole multiple of the bet from the listed set. A price of 20 and
            // a prize of 200 gives 10.
            Assert.Contains(Machine.minigameCreditValue / price, new[] { 5m, 10m, 15m, 20m, 25m, 50m });
            // The final payout holds at least the prize, so line wins can only add to it.
            Assert.True(Machine.finalCreditPayout >= Machine.minigameCreditValue);
            Assert.Equal(Color.red, Box(0, 1).box.color);
            Assert.Equal(Color.red, Box(4, 1).box.color);
            // The label shows half the prize, one share for each of the two special symbols,
            // formatted with the same extra arguments the win cycler is expected to use.
            Assert.Equal(MetricSystem.ConvertCurrencyToMetric(Machine.minigameCreditValue / 2, 2, 0, 2, 3), ReelWinCycler.Instance.winLabel.text);
        }

        [Fact]
        public void FortunateWheel_SpecialSymbolOnTheWheelReelPaysItsMultiple()
        {
            // Only reel 4, the wheel reel, carries "bo", which is enough to trigger the hit.
            SpinWithMiddleRow("FortunateWheel", "01", "02", "03", "04", "bo");
            // Here the multiple is taken from minigameHitCreditValue rather than
            // minigameCreditValue, and its set includes 1 times the bet.
            Assert.Contains(Machine.minigameHitCreditValue / Machine.currentPlayPrice, new[] { 1m, 2m, 3m, 5m, 10m, 25m });
            Assert.Equal(Color.magenta, Box(4, 1).box.color);
            Assert.Equal(MetricSystem.ConvertCurrencyToMetric(Machine.minigameHitCreditValue, 2, 0, 2, 10), ReelWinCycler.Instance.winLabel.text);
        }

        [Fact]
        public void BlazingSevens_AFullLinePaysWithoutTheFiveOfAKindWindowOnItsWideReels()
        {
            // Five sevens across the middle row must form a full winning line.
            SpinWithMiddleRow("BlazingSevens", "07", "07", "07", "07", "07");
            Assert.Contains(0, Machine.fullWinningLines);
            // The five-of-a-kind window stays hidden even though all five symbols match.
            Assert.False(ConnectionlessPopupManager.GetWindow<FiveOfAKind>().gameObject.activeSelf);
            // The distance between the first two reels on x must be 0.81, checked to three decimal
            // places, which is the wide layout for this machine.
            Assert.Equal(0.81f, ReelsManager.Instance.reels[1].transform.localPosition.x - ReelsManager.Instance.reels[0].transform.localPosition.x, 3);
        }

        /// <summary>
        /// Reads whether the expanding-symbol effect object of that reel is active.
        /// </summary>
        private static bool ExpandingWildShown(int reel)
        {
            return ReelsManager.Instance.reelFX.GetReelFX<ReelFX.ReelFXTypeExpandingSymbol>(reel).gameObject.activeSelf;
        }

        /// <summary>
        /// Checks every row of the reel twice: once in the machine's symbols and once in the sprite
        /// that is drawn. This way the game logic and the screen both show wilds.
        /// </summary>
        private static void AssertReelShowsWilds(int reel)
        {
            for (int row = 0; row < Machine.numberOfRows; row++)
            {
                Assert.Equal(SlotMachine.SYMBOL_WILD, Machine.GetSymbol(reel, row));
                Assert.Equal(SlotMachine.SYMBOL_WILD, ReelsManager.Instance.GetSymbolObject(reel, row).sprite.spriteName);
            }
        }

        /// <summary>
        /// Reel 1 must lock and show wilds, and stay that way after the respin. Reel 0, the outer
        /// reel, never locks.
        /// </summary>
        [Fact]
        public void Starburst_AWildOnAnInnerReelExpandsLocksAndWinsARespin()
        {
            Launch("Starburst");
            int plays = App.Player.LifetimePlays;
            SlotsEngine.Instance.debugForceWildCount = 2; // wilds on the middle row of reels 0 and 1
            SpinScene.SpinButton.SendMessage("OnClick");
            // Switched off right after the click, so the respin that follows gets no forced wilds.
            SlotsEngine.Instance.debugForceWildCount = 0;
            // Two lifetime plays are expected: the paid spin and the respin it wins. The loop
            // allows up to 400 steps.
            Assert.True(EngineLoop.RunUntil(() => App.Player.LifetimePlays == plays + 2, 400));
            Assert.Equal(SlotMachine.SpinType.RESPIN, Machine.spinType);
            Assert.True(Machine.reelsLocked[1]);
            Assert.False(Machine.reelsLocked[0]);
            Assert.True(ExpandingWildShown(1));
            AssertReelShowsWilds(1);
            // Waits until the machine is idle and has no further spin token queued, so the respin
            // sequence has fully ended.
            Assert.True(EngineLoop.RunUntil(() => Features.Idle() && Machine.NextToken() == SlotMachine.SpinType.NONE, 2000));
            // Checked again after the sequence to show the locked wilds were not replaced when the
            // respin stopped.
            AssertReelShowsWilds(1);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void WomanDeluxe_DuringFreeSpinsAWildOnAnOddReelFillsIt()
        {
            Launch("WomanDeluxe");
            FreeSpinUI ui = FreeSpinUI.Instance;
            // Forces only the next spin to trigger free spins. The flag is cleared straight after,
            // so the free spins themselves are not forced.
            SlotsEngine.Instance.debugForceFreespin = true;
            Features.Spin();
            SlotsEngine.Instance.debugForceFreespin = false;
            WomanDeluxeSlotMachine machine = (WomanDeluxeSlotMachine)Machine;
            int expanded = 0;
            // Starts the free spins the way the start button would. The loop below then watches
            // every poll until the results panel appears.
            ui.OnStartFreeSpinPressed();
            Assert.True(EngineLoop.RunUntil(() =>
            {
                // Reels are only inspected while a free spin is in play and the reels have
                // stopped. When stopped is false, the for condition skips the loop completely.
                bool stopped = machine.spinType == SlotMachine.SpinType.FREESPIN && ReelsManager.Instance.GetSpinState() == ReelsManager.SpinState.Idle;
                // Odd indexes only, 1 and 3 on five reels, which are the reels this machine may
                // expand.
                for (int reel = 1; stopped && reel < machine.numberOfReels; reel += 2)
                {
                    if (machine.reelsExpanding[reel])
                    {
                        // Counted on every poll while a reel stays expanded, so one reel can add
                        // several times. Only expanded > 0 matters.
                        expanded++;
                        Assert.True(ExpandingWildShown(reel));
                        AssertReelShowsWilds(reel);
                    }
                }
                // Polling ends when the free-spin results panel is active and the game is idle,
                // with a limit of 3000 steps.
                return ui.freeSpinResults.gameObject.activeSelf && Features.Idle();
            }, 3000));
            Assert.True(expanded > 0);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Casino_EachWinOfAStreakTurnsTheNextReelLeftWildUpToTheFirst()
        {
            Launch("Casino");
            CasinoSlotMachine casino = (CasinoSlotMachine)Machine;
            List<int> wildReels = new List<int>();
            for (int spin = 0; spin < 7; spin++) // the seed's first six spins win
            {
                // The streak is read before the spin, so it is the streak this spin starts from.
                int streak = casino.winningStreak;
                Features.Spin();
                if (streak > 1)
                {
                    // The wild reel moves one step left for each win, starting from reel 3 at a
                    // streak of 2. The expected list below asks for streaks 2, 3, 4, 5 and 5,
                    // giving reels 3, 2, 1, 0 and 0.
                    int reel = 5 - streak;
                    wildReels.Add(reel);
                    // All three rows of that reel must be "wi", both in the machine and in the
                    // drawn sprite.
                    for (int row = 0; row < 3; row++)
                    {
                        Assert.Equal("wi", Machine.GetSymbol(reel, row));
                        Assert.Equal("wi", ReelsManager.Instance.GetSymbolObject(reel, row).sprite.spriteName);
                    }
                }
            }
            Assert.Equal(new[] { 3, 2, 1, 0, 0 }, wildReels);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Chicken_SpecialSymbolsOnThreeReelsHoldThePayoutUntilThePrizeChoiceCloses()
        {
            Launch("Chicken");
            // Creates an inactive PrizeChoice object under FreeSpinUI and makes it the prize
            // selection, so the machine has something to open.
            GameObject prizes = SpinScene.Go("PrizeChoice", FreeSpinUI.Instance.gameObject, false);
            FreeSpinUI.Instance.prizeSelection = prizes;
            decimal credits = App.Player.credits;
            SlotsEngine.Instance.debugForceFixed = true;
            // Special "bo" symbols on reels 0 to 2 are needed to trigger the prize choice.
            SlotsEngine.Instance.debugFixedResults = new[] { "bo", "bo", "bo", "01", "02" };
            SpinScene.SpinButton.SendMessage("OnClick");
            Assert.True(EngineLoop.RunUntil(() => prizes.activeSelf, 200));
            Assert.True(((ChickenSlotMachine)Machine).bonusPrizeTriggered);
            // Sixty frames later the engine is still in SPINNING. Only the 20-credit spin cost has
            // been taken, so the payout is held while the choice stays open.
            EngineLoop.Frames(60);
            Assert.True(SlotsEngine.Instance.HasState(SlotsEngine.State.SPINNING));
            Assert.Equal(credits - 20, App.Player.credits);
            prizes.SetActive(false); // the pick closes the choice
            Assert.True(EngineLoop.RunUntil(Features.Idle, 200));
            // Closing the choice releases the held payout, after which the spin controls come
            // back.
            Assert.Equal(credits - 20 + Machine.finalCreditPayout, App.Player.credits);
            Assert.True(SpinControls.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Werewolf_AWinLocksTheBetAndRespinsFreeUntilASpinWithoutAWin()
        {
            Launch("Werewolf");
            decimal credits = App.Player.credits;
            int plays = App.Player.LifetimePlays;
            SpinScene.SpinButton.SendMessage("OnClick");
            Assert.True(EngineLoop.RunUntil(() => Machine.spinType == SlotMachine.SpinType.RESPIN, 300)); // the seed's first spin wins
            // A win sets hotStreak, and the spin controls stay hidden while the respins run.
            Assert.True(((WerewolfSlotMachine)Machine).hotStreak);
            Assert.False(SpinControls.activeSelf);
            // During the streak, clicking bet plus leaves the bet level at 1.
            SpinScene.BetPlus.SendMessage("OnClick");
            Assert.Equal(1m, SlotsEngine.Instance.betLevelSelection);
            Assert.True(EngineLoop.RunUntil(Features.Idle, 1000));
            Assert.False(((WerewolfSlotMachine)Machine).hotStreak);
            // The streak ends on a spin that pays nothing, which turns hotStreak off.
            Assert.Equal(0m, Machine.finalCreditPayout);
            // More than plays + 1 means the paid spin plus at least one free respin.
            Assert.True(App.Player.LifetimePlays > plays + 1);
            // Only the 20-credit first spin costs anything. The streak's winnings are expected to
            // equal the Werewolf machine total in the player's properties.
            Assert.Equal(credits - 20 + App.Player.Properties.MachineTotals["Werewolf"], App.Player.credits);
            Assert.True(SpinControls.activeSelf);
            SpinScene.BetPlus.SendMessage("OnClick");
            // Once the streak has ended, bet plus works again and moves the level from 1 to 5.
            Assert.Equal(5m, SlotsEngine.Instance.betLevelSelection);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void BirthdayParty_TheFeatureSetPickedWhenFreeSpinsStartMultipliesTheirWins()
        {
            Launch("BirthdayParty");
            FreeSpinUI ui = FreeSpinUI.Instance;
            // Builds an inactive choice window with three buttons and a random-pick button, then
            // hands it to FreeSpinUI to open when free spins start.
            BirthdayPartyChoiceSelection choice = ui.birthdayPartyChoice = SpinScene.Add<BirthdayPartyChoiceSelection>("PartyChoice", ui.gameObject, false);
            choice.choiceButtons = new[] { "Cake", "Balloons", "Presents" }.Select(name => SpinScene.Go(name, choice.gameObject)).ToList();
            choice.randomPick = SpinScene.Add<UIButton>("Random", choice.gameObject);
            SlotsEngine.Instance.debugForceFreespin = true;
            SpinScene.SpinButton.SendMessage("OnClick");
            Assert.True(EngineLoop.RunUntil(() => choice.gameObject.activeSelf, 300));
            SlotsEngine.Instance.debugForceFreespin = false;
            // One frame passes after the window opens, before a button is clicked.
            EngineLoop.Frame();
            choice.choiceButtons[1].SendMessage("OnClick"); // the second set: three times
            Assert.False(choice.gameObject.activeSelf);
            // The start bar must appear after the pick, with the game idle, before free spins can
            // be started.
            Assert.True(EngineLoop.RunUntil(() => Features.Idle() && ui.freeSpinStartBar.gameObject.activeSelf, 200));

            int plays = App.Player.LifetimePlays;
            ui.OnStartFreeSpinPressed();
            // One free spin has played once lifetime plays rise and the engine leaves SPINNING.
            Assert.True(EngineLoop.RunUntil(() => App.Player.LifetimePlays > plays && !SlotsEngine.Instance.HasState(SlotsEngine.State.SPINNING), 300));
            Assert.Equal(SlotMachine.SpinType.FREESPIN, Machine.spinType);
            Assert.Equal(3, Machine.creditWinningsMult);
            Assert.True(Machine.finalCreditPayout > 0);
            // The payout must be three times the sum of the line wins. Lines worth 10 and 40 give
            // 150.
            Assert.Equal(3 * Machine.lineCreditValues.Sum(), Machine.finalCreditPayout);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
