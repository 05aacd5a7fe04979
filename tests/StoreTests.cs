/*
 * Drives the store and online-service features through the same Driver host. Purchase outcomes are
 * set through test hooks on AndroidInAppPurchaseManager, QBC.API and Tapjoy. Results are read from
 * shown values and from the window numbers and printed sounds in Do output. Credit packs are paid
 * in credits and checked at their price boundary. Real-money packs go through billing,
 * consumption, the purchase check and Tapjoy tracking, and ship packs unlock a ship and hide their
 * entry. Persistence is checked by a second Driver on the first one's PrefsPath.
 */
using System.Text.RegularExpressions;
using TapjoyUnity;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Store and online-service jobs from the menu: credit packs, real-money packs through billing and
    /// the purchase check, offer wall, review reward, Tapjoy currency, cloud save and load,
    /// achievements and the leaderboard.
    /// </summary>
    public class StoreTests
    {
        /// <summary>
        /// This message appears in the purchase dialog when the purchase check answers invalid, for
        /// both a credit pack and a ship pack.
        /// </summary>
        const string UnableToVerify = "Unable to verify purchase. Try to restart application or contact support service.";

        /// <summary>A fresh session, signed in and billing ready, with the store open and sounds printed.</summary>
        static Driver Store()
        {
            Driver game = new Driver();
            game.Do("wait 2", "open \"Store Panel\"", "set MasterAudio.PrintEvents true");
            return game;
        }

        /// <summary>The store's two taps (the product, then the confirm dialog's button) and a second.</summary>
        static string Buy(Driver game, int id)
        {
            // The output of all three steps is returned together, so callers can find window
            // numbers, sounds and billing messages from either tap.
            return game.Do("click GameStore PrePurchase " + id, "click GameStore ConfirmPurchase", "wait 1");
        }

        /// <summary>Test-only: billing pays, and the purchase check answers valid or not.</summary>
        static void PaidPurchases(bool valid)
        {
            // Billing is made to pay through a test method, because the host's set command cannot
            // reach purchasesSucceed, as the unpaid test shows.
            AndroidInAppPurchaseManager.SetPurchasesSucceedForTest(true);
            QBC.API.SetValidForTest(valid);
        }

        /// <summary>
        /// The header lives on the main menu panel and stays readable while the store is open.
        /// </summary>
        static string Header(Driver game, string member)
        {
            return game.Show("\"MainMenu Panel\" MenuHeader." + member);
        }

        [Fact]
        public void CreditPackConfirmedSpendsCreditsAndSavesThePowerPacks()
        {
            using (Driver game = Store())
            {
                game.Do("set GlobalController.PlayerCredits 1000");

                // Window 4 is the confirm dialog, and its message quotes the product's title
                // label.
                Assert.Contains("window 4 shown", game.Do("click GameStore PrePurchase 1"));
                Assert.Equal("Are you sure you want to purchase " + game.Show("P1Title UILabel.text") + "?",
                    game.Show("GameStore StoreProxy.ConfirmDialogMSg"));
                // Pack 1 costs 300, so 1000 becomes 700 credits, and it grants 5 power packs.
                // SkillLearned is the success sound.
                Assert.Contains("audio: play SkillLearned", game.Do("click GameStore ConfirmPurchase", "wait 1"));
                Assert.Equal("700", Header(game, "PlayerCreditsStr"));
                Assert.Equal("5", Header(game, "PowerPacksStr"));
                Assert.Empty(Engine.Errors);

                // The restarted host must show the same 700 and 5 from prefs.
                using (Driver again = new Driver(game.PrefsPath))
                {
                    again.Do("wait 1");
                    Assert.Equal("700", Header(again, "PlayerCreditsStr"));
                    Assert.Equal("5", Header(again, "PowerPacksStr"));
                }
            }
        }

        [Theory]
        [InlineData(1, 300, 5, 0)]
        [InlineData(2, 500, 10, 0)]
        [InlineData(3, 600, 0, 50)]
        [InlineData(4, 1000, 0, 100)]
        [InlineData(5, 10000, 0, 1000)]
        public void CreditPackIsRefusedAtItsPriceAndBoughtAboveIt(int id, int price, int powerPacks, int exp)
        {
            using (Driver game = Store())
            {
                // At exactly the price, the pack is refused and nothing changes. At price + 1 it
                // is bought and leaves 1 credit. Buying therefore needs strictly more credits than
                // the price.
                game.Do("set GlobalController.PlayerCredits " + price);
                Assert.Contains("audio: play Error", Buy(game, id));
                Assert.Equal(price.ToString(), game.Show("GlobalController.PlayerCredits"));
                Assert.Equal("0", game.Show("GlobalController.PowerUps"));
                Assert.Equal("0", game.Show("GlobalController.PlayerExp"));

                game.Do("set GlobalController.PlayerCredits " + (price + 1));
                Assert.Contains("audio: play SkillLearned", Buy(game, id));
                Assert.Equal("1", game.Show("GlobalController.PlayerCredits"));
                Assert.Equal(powerPacks.ToString(), game.Show("GlobalController.PowerUps"));
                Assert.Equal(exp.ToString(), game.Show("GlobalController.PlayerExp"));
            }
        }

        [Fact]
        public void RealMoneyPacksUnpaidGrantNothing()
        {
            using (Driver game = Store())
            {
                // The set command is refused with "no member", so billing stays unpaid for both
                // purchases.
                string refused = game.Do("set AndroidInAppPurchaseManager.purchasesSucceed true");
                string credits = Buy(game, 6);
                string ship = Buy(game, 10);

                Assert.Equal("no member AndroidInAppPurchaseManager.purchasesSucceed", refused.Trim());
                // The confirm dialog still opens for a real-money pack. The failure comes
                // afterwards from billing.
                Assert.Contains("window 4 shown", credits);
                Assert.Contains("Product Purchase Failed", credits);
                Assert.Contains("Product Purchase Failed", ship);
                Assert.Equal("0", Header(game, "PlayerCreditsStr"));
                // Ship n's purchase flag is iap(n+3), so ship 2's is iap5.
                Assert.Equal("False", game.Show("GlobalController.Player.iap5"));
                Assert.Equal("False", game.Show("R2 GameObject.activeSelf"));
                Assert.Equal("True", game.Show("Product10 GameObject.activeSelf"));
                Assert.Empty(Engine.Errors);
            }
        }

        [Theory]
        [InlineData(6, "iap_1", "5 000")]
        [InlineData(7, "iap_2", "50 000")]
        [InlineData(8, "iap_3", "500 000")]
        public void PaidCreditPackIsConsumedAndGrantedOnce(int id, string sku, string credits)
        {
            using (Driver game = Store())
            {
                PaidPurchases(true);
                string bought = Buy(game, id);

                // Credit packs are consumed, leaving the billing inventory's purchase list empty.
                // Pack 6 grants 5 000, pack 7 grants 50 000 and pack 8 grants 500 000.
                Assert.Contains("Product Consumed: " + sku, bought);
                Assert.Contains("window 5 shown", bought);
                Assert.Equal(credits, Header(game, "PlayerCreditsStr"));
                Assert.Equal(game.Show("P" + id + "Title UILabel.text") + " has been purchased and added to your inventory.",
                    game.Show("GameStore StoreProxy.PurchaseExecutedDlgMSg"));
                Assert.Equal("[]", game.Show("AndroidInAppPurchaseManager.inventory.purchases"));
                // Tapjoy records exactly one purchase, starting with the SKU followed by USD.
                Assert.StartsWith(sku + " USD", Assert.Single(Tapjoy.TrackedPurchases));
                Assert.Empty(Engine.Errors);
            }
        }

        /// <summary>The first Menu's billing handlers must not grant the pack a second time.</summary>
        [Fact]
        public void PaidCreditPackAfterReturningFromALevelIsGrantedOnce()
        {
            using (Driver game = new Driver())
            {
                // The Menu scene is loaded a second time. The 6 s wait covers the load back from
                // the level.
                game.EnterLevel(1, 1);
                game.Do("click HUD GoToMenu", "wait 6", "open \"Store Panel\"");
                Assert.Equal("Menu", game.Show("Engine.ActiveScene"));
                PaidPurchases(true);

                Buy(game, 6);

                // Pack 6 grants 5 000, so a double grant would show 10 000.
                Assert.Equal("5 000", Header(game, "PlayerCreditsStr"));
            }
        }

        /// <summary>
        /// Store ids 10 to 14 map to ships 2 to 6 (ship = id - 8), and the flag is iap(ship+3). For
        /// example, id 14 gives ship 6 and iap9.
        /// </summary>
        [Theory]
        [InlineData(10, 2)]
        [InlineData(11, 3)]
        [InlineData(12, 4)]
        [InlineData(13, 5)]
        [InlineData(14, 6)]
        public void PaidShipPackUnlocksTheShipAndHidesItsEntry(int id, int ship)
        {
            using (Driver game = Store())
            {
                PaidPurchases(true);
                // The extra second gives the hangar and the store list time to update.
                string bought = Buy(game, id) + game.Do("wait 1");

                Assert.Contains("window 5 shown", bought);
                Assert.Equal(game.Show("P" + id + "Title UILabel.text") + " has been purchased and applied.",
                    game.Show("GameStore StoreProxy.PurchaseExecutedDlgMSg"));
                Assert.Equal("True", game.Show("R" + ship + " GameObject.activeSelf"));
                Assert.Equal("False", game.Show("Product" + id + " GameObject.activeSelf"));
                Assert.Equal("True", game.Show("GlobalController.Player.iap" + (ship + 3)));
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void PaidShipPackForAnUnlockedShipOnlySetsItsFlag()
        {
            using (Driver game = Store())
            {
                // Ship 2 is already unlocked, so the purchase may only set iap5. No dialog or
                // success sound follows, and the message stays null.
                Singleton<GlobalController>.Instance.Player.UnlockShip(2);
                PaidPurchases(true);
                string bought = Buy(game, 10) + game.Do("wait 1");

                Assert.Equal("True", game.Show("GlobalController.Player.iap5"));
                Assert.DoesNotContain("window 5 shown", bought);
                Assert.DoesNotContain("audio: play SkillLearned", bought);
                Assert.Equal("null", game.Show("GameStore StoreProxy.PurchaseExecutedDlgMSg"));
                using (Driver again = new Driver(game.PrefsPath))
                {
                    // The flag must survive into a restarted host's prefs.
                    Assert.Equal("True", again.Show("GlobalController.Player.iap5"));
                }
            }
        }

        [Fact]
        public void InvalidPurchaseCheckShowsUnableToVerifyAndGrantsNothing()
        {
            using (Driver game = Store())
            {
                PaidPurchases(false);

                Assert.Contains("window 5 shown", Buy(game, 6));
                Assert.Equal(UnableToVerify, game.Show("GameStore StoreProxy.PurchaseExecutedDlgMSg"));
                Assert.Equal("0", Header(game, "PlayerCreditsStr"));

                // The message is cleared so that the next assert proves the ship purchase set it
                // again.
                game.Do("set GameStore StoreProxy.PurchaseExecutedDlgMSg null");
                Buy(game, 10);
                Assert.Equal(UnableToVerify, game.Show("GameStore StoreProxy.PurchaseExecutedDlgMSg"));
                Assert.Equal("False", game.Show("GlobalController.Player.iap5"));
                Assert.Equal("False", game.Show("R2 GameObject.activeSelf"));
                // Refused purchases are not reported to Tapjoy.
                Assert.Empty(Tapjoy.TrackedPurchases);
            }
        }

        [Fact]
        public void OfferWallWithoutContentSaysItIsNotAvailable()
        {
            using (Driver game = Store())
            {
                // Product 9 is the offer wall. With no content, it opens window 6, the general
                // dialog, rather than a confirm dialog.
                Assert.Contains("window 6 shown", game.Do("click GameStore PrePurchase 9"));
                Assert.Equal("Sorry, Offer Wall is not available at this moment", game.Show("Dialogs DialogController.DialogMessage"));
            }
        }

        [Fact]
        public void ReviewRewardOpensTheStorePageThenAddsExpAndCreditsASecondLater()
        {
            using (Driver game = Store())
            {
                // The review entry opens the store page within 0.5 s but grants nothing yet.
                Assert.Contains("OpenURL: market://details?id=", game.Do("click GameStore PrePurchase 15", "wait 0.5"));
                Assert.Equal("0", Header(game, "PlayerExpStr"));

                // One more second brings window 5 with 500 exp and 100 credits, and the entry
                // hides. The restart shows that both the credits and the hidden entry are kept.
                Assert.Contains("window 5 shown", game.Do("wait 1"));
                Assert.Equal("500", Header(game, "PlayerExpStr"));
                Assert.Equal("100", Header(game, "PlayerCreditsStr"));
                Assert.Equal("Thank you!", game.Show("GameStore StoreProxy.PurchaseExecutedDlgMSg"));
                Assert.Equal("False", game.Show("Product15 GameObject.activeSelf"));

                using (Driver again = new Driver(game.PrefsPath))
                {
                    again.Do("wait 1", "open \"Store Panel\"");
                    Assert.Equal("100", Header(again, "PlayerCreditsStr"));
                    Assert.Equal("False", again.Show("Product15 GameObject.activeSelf"));
                }
            }
        }

        [Fact]
        public void TapjoyBalanceBecomesCreditsOnceOnResume()
        {
            using (Driver game = Store())
            {
                Tapjoy.AddCurrencyForTest(150);

                // A resume fetches the Tapjoy balance. After 6 s the 150 becomes credits, and
                // window 6 reports it.
                Assert.Contains("window 6 shown", game.Do("app resume", "wait 6"));
                Assert.Equal("150", Header(game, "PlayerCreditsStr"));
                Assert.Equal("You have earned 150 credits.", game.Show("Dialogs DialogController.DialogMessage"));

                // A second resume must not grant the same 150 again, in either the header or the
                // stored _PlayerCredits.
                game.Do("app resume", "wait 6");
                Assert.Equal("150", Header(game, "PlayerCreditsStr"));
                Assert.Equal("150", game.Show("GlobalController.Player._PlayerCredits"));
            }
        }

        [Fact]
        public void CloudSaveStoresThePlayerAndLoadRestoresIt()
        {
            using (Driver game = Store())
            {
                game.Do("set GlobalController.PlayerCredits 1000");
                // Pack 1 takes 1000 down to 700 credits with 5 power packs. This is the state that
                // gets saved.
                Buy(game, 1);

                game.Do("click \"MainMenu Panel\" SaveGame", "wait 1");
                Assert.Equal("Game succesfully saved.", game.Show("Dialogs DialogController.DialogMessage"));
                // The save time shows a one- or two-digit day, a three-letter month, a four-digit
                // year and hours:minutes.
                Assert.Matches(new Regex(@"^\d{1,2} [A-Z][a-z]{2} \d{4} \d{2}:\d{2}$"), game.Show("\"MainMenu Panel\" MainMenu.LastSavedGame"));

                Buy(game, 1);
                // After the save, a second purchase takes 700 down to 400, which the load must
                // undo.
                Assert.Equal("400", Header(game, "PlayerCreditsStr"));
                game.Do("click \"MainMenu Panel\" LoadSavedGame");
                Assert.Equal("Game has been loaded!", game.Show("Dialogs DialogController.DialogMessage"));
                // Loading restores the saved 700 credits and 5 packs in both the header and the
                // stored player value.
                Assert.Equal("700", Header(game, "PlayerCreditsStr"));
                Assert.Equal("5", Header(game, "PowerPacksStr"));
                Assert.Equal("700", game.Show("GlobalController.Player._PlayerCredits"));
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void CloudLoadWithoutASnapshotSaysThereAreNoSavedGames()
        {
            using (Driver game = Store())
            {
                game.Do("click \"MainMenu Panel\" LoadSavedGame");
                // With no snapshot, the load is refused and the last-saved label reads "No saved
                // data".
                Assert.Equal("You don't have saved games!", game.Show("Dialogs DialogController.DialogMessage"));
                Assert.Equal("No saved data", game.Show("\"MainMenu Panel\" MainMenu.LastSavedGame"));
            }
        }

        [Fact]
        public void AchievementsAndLeaderboardButtonsReachPlayGames()
        {
            using (Driver game = Store())
            {
                // Both buttons are clicked before the single wait, and each must produce its own
                // Play Games line.
                string shown = game.Do("click \"MainMenu Panel\" ShowAchievements", "click \"MainMenu Panel\" ShowLeaderboard", "wait 1.5");
                Assert.Contains("Play Games: achievements shown", shown);
                Assert.Contains("Play Games: leaderboard leaderboard_best_scores shown", shown);
            }
        }

        [Fact]
        public void WinSubmitsTheScoreAndUnlocksRankAchievementsForTimePlayed()
        {
            using (Driver game = new Driver())
            {
                // TimePlayed is set before the level starts, so the win sees it.
                game.Do("wait 1", "set GlobalController.Player.TimePlayed 5000");
                game.PlayLevel(1, 1);
                // A score of 1234 and 100 pickups are set, and after 5 s the player reaches the
                // gate.
                game.Do("set GameController GameController.GameScore 1234", "set MissionController MissionController.EarnedPickups 100", "wait 5");

                Assert.Equal("OnGate", game.Show("Player PlayerController.PlayerState"));
                // The three rank achievements must be unlocked in this order for the TimePlayed
                // set above.
                Assert.Equal(new[] { "achievement_spaceman", "achievement_sergeant", "achievement_staff_sergeant" },
                    GooglePlayManager.UnlockedAchievements);
                Assert.Equal("0.1", game.Show("GlobalController.Player.BonusMultiplier"));
                // The leaderboard receives exactly one submission: best scores with 1234.
                Assert.Equal("[[leaderboard_best_scores, 1234]]", game.Show("GooglePlayManager.SubmittedScores"));
                Assert.Empty(Engine.Errors);
            }
        }
    }
}
