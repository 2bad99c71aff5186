using System;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>Issue 24: the machine types with their own reels paths, each launched as a level of the catalogue and spun.</summary>
    public class MachineTypeTests : EngineTest, IDisposable
    {
        public new void Dispose()
        {
            Game.currentScene = Game.GameScenes.mainMenu;
            base.Dispose();
        }

        private static SlotMachine Machine { get { return SlotsEngine.Instance.machine; } }

        /// <summary>The level's button clicked in the lobby, once the player has its level, and the game scene built for it.</summary>
        private static void Launch(string level)
        {
            StartApp();
            App.Player.level = LevelManager.Instance.GetLevelDefinition(level).unlockLevel;
            Features.Lobby();
            Assert.True(EngineLoop.RunUntil(() => MachineStateManager.Instance.isMachineLaunchingAllowed, 40)); // one button a frame
            Features.MachineButton(level).SendMessage("OnClick");
            Assert.Equal(level, Machine.type.ToString());
            Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SlotsGame", 20));
            SpinScene.Build(level);
        }

        /// <summary>The level launched, one paid spin with the middle row given, and its payout in the credits.</summary>
        private static void SpinWithMiddleRow(string level, params string[] middleRow)
        {
            Launch(level);
            decimal credits = App.Player.credits;
            SlotsEngine.Instance.debugForceFixed = true;
            SlotsEngine.Instance.debugFixedResults = middleRow;
            Features.Spin();
            Assert.Empty(EngineLoop.Exceptions);
            Assert.Equal(credits - Machine.currentPlayPrice + Machine.finalCreditPayout, App.Player.credits);
        }

        private static WinBoxHighlighter Box(int reel, int row)
        {
            return WinBoxes.Instance.GetWinBoxHighlighter(reel, row);
        }

        [Fact]
        public void GoldenDragon_SpecialSymbolsOnBothOuterReelsPayThePrizeSplitOverThem()
        {
            SpinWithMiddleRow("GoldenDragon", "bo", "01", "02", "03", "bo");
            decimal price = Machine.currentPlayPrice;
            Assert.Contains(Machine.minigameCreditValue / price, new[] { 5m, 10m, 15m, 20m, 25m, 50m });
            Assert.True(Machine.finalCreditPayout >= Machine.minigameCreditValue);
            Assert.Equal(Color.red, Box(0, 1).box.color);
            Assert.Equal(Color.red, Box(4, 1).box.color);
            Assert.Equal(MetricSystem.ConvertCurrencyToMetric(Machine.minigameCreditValue / 2, 2, 0, 2, 3), ReelWinCycler.Instance.winLabel.text);
        }

        [Fact]
        public void FortunateWheel_SpecialSymbolOnTheWheelReelPaysItsMultiple()
        {
            SpinWithMiddleRow("FortunateWheel", "01", "02", "03", "04", "bo");
            Assert.Contains(Machine.minigameHitCreditValue / Machine.currentPlayPrice, new[] { 1m, 2m, 3m, 5m, 10m, 25m });
            Assert.Equal(Color.magenta, Box(4, 1).box.color);
            Assert.Equal(MetricSystem.ConvertCurrencyToMetric(Machine.minigameHitCreditValue, 2, 0, 2, 10), ReelWinCycler.Instance.winLabel.text);
        }

        [Fact]
        public void BlazingSevens_AFullLinePaysWithoutTheFiveOfAKindWindowOnItsWideReels()
        {
            SpinWithMiddleRow("BlazingSevens", "07", "07", "07", "07", "07");
            Assert.Contains(0, Machine.fullWinningLines);
            Assert.False(ConnectionlessPopupManager.GetWindow<FiveOfAKind>().gameObject.activeSelf);
            Assert.Equal(0.81f, ReelsManager.Instance.reels[1].transform.localPosition.x - ReelsManager.Instance.reels[0].transform.localPosition.x, 3);
        }

        private static bool ExpandingWildShown(int reel)
        {
            return ReelsManager.Instance.reelFX.GetReelFX<ReelFX.ReelFXTypeExpandingSymbol>(reel).gameObject.activeSelf;
        }

        private static void AssertReelShowsWilds(int reel)
        {
            for (int row = 0; row < Machine.numberOfRows; row++)
            {
                Assert.Equal(SlotMachine.SYMBOL_WILD, Machine.GetSymbol(reel, row));
                Assert.Equal(SlotMachine.SYMBOL_WILD, ReelsManager.Instance.GetSymbolObject(reel, row).sprite.spriteName);
            }
        }

        [Fact]
        public void Starburst_AWildOnAnInnerReelExpandsLocksAndWinsARespin()
        {
            Launch("Starburst");
            int plays = App.Player.LifetimePlays;
            SlotsEngine.Instance.debugForceWildCount = 2; // wilds on the middle row of reels 0 and 1
            SpinScene.SpinButton.SendMessage("OnClick");
            SlotsEngine.Instance.debugForceWildCount = 0;
            Assert.True(EngineLoop.RunUntil(() => App.Player.LifetimePlays == plays + 2, 400));
            Assert.Equal(SlotMachine.SpinType.RESPIN, Machine.spinType);
            Assert.True(Machine.reelsLocked[1]);
            Assert.False(Machine.reelsLocked[0]);
            Assert.True(ExpandingWildShown(1));
            AssertReelShowsWilds(1);
            Assert.True(EngineLoop.RunUntil(() => Features.Idle() && Machine.NextToken() == SlotMachine.SpinType.NONE, 2000));
            AssertReelShowsWilds(1);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void WomanDeluxe_DuringFreeSpinsAWildOnAnOddReelFillsIt()
        {
            Launch("WomanDeluxe");
            FreeSpinUI ui = FreeSpinUI.Instance;
            SlotsEngine.Instance.debugForceFreespin = true;
            Features.Spin();
            SlotsEngine.Instance.debugForceFreespin = false;
            WomanDeluxeSlotMachine machine = (WomanDeluxeSlotMachine)Machine;
            int expanded = 0;
            ui.OnStartFreeSpinPressed();
            Assert.True(EngineLoop.RunUntil(() =>
            {
                bool stopped = machine.spinType == SlotMachine.SpinType.FREESPIN && ReelsManager.Instance.GetSpinState() == ReelsManager.SpinState.Idle;
                for (int reel = 1; stopped && reel < machine.numberOfReels; reel += 2)
                {
                    if (machine.reelsExpanding[reel])
                    {
                        expanded++;
                        Assert.True(ExpandingWildShown(reel));
                        AssertReelShowsWilds(reel);
                    }
                }
                return ui.freeSpinResults.gameObject.activeSelf && Features.Idle();
            }, 3000));
            Assert.True(expanded > 0);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
