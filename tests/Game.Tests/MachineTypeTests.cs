using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>Issue 24: the machine types with their own subclass and ReelsManager path, each launched as the lobby does and spun.</summary>
    public class MachineTypeTests : EngineTest, IDisposable
    {
        public new void Dispose()
        {
            Game.currentScene = Game.GameScenes.mainMenu;
            base.Dispose();
        }

        private static SlotMachine Machine { get { return Features.Machine; } }

        private static GameObject SpinControls { get { return SpinScene.Scene.transform.Find("GameUI/SpinControls").gameObject; } }

        [Fact]
        public void Casino_EachWinOfAStreakTurnsTheNextReelLeftWildUpToTheFirst()
        {
            StartApp();
            SpinScene.Build("Casino");
            CasinoSlotMachine casino = (CasinoSlotMachine)Machine;
            List<int> wildReels = new List<int>();
            for (int spin = 0; spin < 7; spin++) // the seed's first six spins win
            {
                int streak = casino.winningStreak;
                Features.Spin();
                if (streak > 1)
                {
                    int reel = 5 - streak;
                    wildReels.Add(reel);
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
            StartApp();
            SpinScene.Build("Chicken");
            GameObject prizes = SpinScene.Go("PrizeChoice", FreeSpinUI.Instance.gameObject, false);
            FreeSpinUI.Instance.prizeSelection = prizes;
            decimal credits = App.Player.credits;
            SlotsEngine.Instance.debugForceFixed = true;
            SlotsEngine.Instance.debugFixedResults = new[] { "bo", "bo", "bo", "01", "02" };
            SpinScene.SpinButton.SendMessage("OnClick");
            Assert.True(EngineLoop.RunUntil(() => prizes.activeSelf, 200));
            Assert.True(((ChickenSlotMachine)Machine).bonusPrizeTriggered);
            EngineLoop.Frames(60);
            Assert.True(SlotsEngine.Instance.HasState(SlotsEngine.State.SPINNING));
            Assert.Equal(credits - 20, App.Player.credits);
            prizes.SetActive(false); // the pick closes the choice
            Assert.True(EngineLoop.RunUntil(Features.Idle, 200));
            Assert.Equal(credits - 20 + Machine.finalCreditPayout, App.Player.credits);
            Assert.True(SpinControls.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Werewolf_AWinLocksTheBetAndRespinsFreeUntilASpinWithoutAWin()
        {
            StartApp();
            SpinScene.Build("Werewolf");
            decimal credits = App.Player.credits;
            int plays = App.Player.LifetimePlays;
            SpinScene.SpinButton.SendMessage("OnClick");
            Assert.True(EngineLoop.RunUntil(() => Machine.spinType == SlotMachine.SpinType.RESPIN, 300)); // the seed's first spin wins
            Assert.True(((WerewolfSlotMachine)Machine).hotStreak);
            Assert.False(SpinControls.activeSelf);
            SpinScene.BetPlus.SendMessage("OnClick");
            Assert.Equal(1m, SlotsEngine.Instance.betLevelSelection);
            Assert.True(EngineLoop.RunUntil(Features.Idle, 1000));
            Assert.False(((WerewolfSlotMachine)Machine).hotStreak);
            Assert.Equal(0m, Machine.finalCreditPayout);
            Assert.True(App.Player.LifetimePlays > plays + 1);
            Assert.Equal(credits - 20 + App.Player.Properties.MachineTotals["Werewolf"], App.Player.credits);
            Assert.True(SpinControls.activeSelf);
            SpinScene.BetPlus.SendMessage("OnClick");
            Assert.Equal(5m, SlotsEngine.Instance.betLevelSelection);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void BirthdayParty_TheFeatureSetPickedWhenFreeSpinsStartMultipliesTheirWins()
        {
            StartApp();
            SpinScene.Build("BirthdayParty");
            FreeSpinUI ui = FreeSpinUI.Instance;
            BirthdayPartyChoiceSelection choice = ui.birthdayPartyChoice = SpinScene.Add<BirthdayPartyChoiceSelection>("PartyChoice", ui.gameObject, false);
            choice.choiceButtons = new[] { "Cake", "Balloons", "Presents" }.Select(name => SpinScene.Go(name, choice.gameObject)).ToList();
            choice.randomPick = SpinScene.Add<UIButton>("Random", choice.gameObject);
            SlotsEngine.Instance.debugForceFreespin = true;
            SpinScene.SpinButton.SendMessage("OnClick");
            Assert.True(EngineLoop.RunUntil(() => choice.gameObject.activeSelf, 300));
            SlotsEngine.Instance.debugForceFreespin = false;
            EngineLoop.Frame();
            choice.choiceButtons[1].SendMessage("OnClick"); // the second set: three times
            Assert.False(choice.gameObject.activeSelf);
            Assert.True(EngineLoop.RunUntil(() => Features.Idle() && ui.freeSpinStartBar.gameObject.activeSelf, 200));

            int plays = App.Player.LifetimePlays;
            ui.OnStartFreeSpinPressed();
            Assert.True(EngineLoop.RunUntil(() => App.Player.LifetimePlays > plays && !SlotsEngine.Instance.HasState(SlotsEngine.State.SPINNING), 300));
            Assert.Equal(SlotMachine.SpinType.FREESPIN, Machine.spinType);
            Assert.Equal(3, Machine.creditWinningsMult);
            Assert.True(Machine.finalCreditPayout > 0);
            Assert.Equal(3 * Machine.lineCreditValues.Sum(), Machine.finalCreditPayout);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
