/*
 * Drives the main menu: saved data and settings, news from the web, the shop with unpaid and paid
 * purchases, coupons, rewards, leaderboards, the daily bonus, remote config, quitting and the menu
 * player's clothes. Prefs writes a temp file of tab-separated key/value lines, and each test
 * starts a Play on it or on a fresh one. Web and UnityPurchasing.Paid set what the server and the
 * store answer for the length of a test, and are set back in using blocks or finally. Sounds
 * counts a clip's play lines in the host's dump, so a test compares counts taken before and after
 * a step.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Tests of the menu scene, each starting its own Play.
	/// </summary>
	public class MenuTests
	{
		const string Ui = "menu/menuUI/", Shop = Ui + "panelShop/panelShopItems/buttonPanel/";

		/// <summary>A prefs file holding these saved values ("key", value, ...).</summary>
		static string Prefs(params object[] kv)
		{
			// A fresh temp file for each call, so tests share no saved data.
			string path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
			File.WriteAllLines(path, Enumerable.Range(0, kv.Length / 2).Select(i => kv[2 * i] + "\t" + kv[2 * i + 1]));
			return path;
		}

		/// <summary>
		/// Multiline lets $ match at the end of each line of the dump, so each ": playing clip"
		/// line counts once.
		/// </summary>
		static int Sounds(Play play, string clip) => Regex.Matches(play.Show(), ": playing " + clip + "$", RegexOptions.Multiline).Count;

		[Fact]
		public void BootShowsSavedDataSettingsNewsAndUpdatePopup()
		{
			// The news served here is marked version 4.
			using (new Web(motdVersion: "4"))
			{
				var play = new Play();
				play.Do("frames 10");
				Assert.Equal("You have 0", play.Value(Ui + "txtZcoinBalance"));
				Assert.StartsWith("Survivor", play.Value(Ui + "txtPlayerName"));
				Assert.Equal("ISLAND NEWS", play.Value(Ui + "panelFrontPage/txtTitle"));
				Assert.StartsWith("Welcome, survivor!", play.Value(Ui + "panelFrontPage/txtNews"));
				play.Do("touch 640 360");
				// The touch closes the news, and because the news is marked version 4, an update
				// popup follows.
				Assert.Equal("UPDATE AVAILABLE", play.Value("UI/Popups/VersionUpdate/PopupTitle"));
				play.Do("tap btnOk", "tap btnMenuSettings", "frames 1");
				Assert.Null(play.Value("UI/Popups/VersionUpdate/PopupTitle"));
				Assert.Equal("btnQuality2", play.Value(Ui + "panelSettings/panelSettingsQuality"));
				// With no saved settings, quality 2 and a draw distance of 500 are used.
				Assert.Equal("500", play.Value(Ui + "panelSettings/drawDistance"));
			}
		}

		[Fact]
		public void ServerDown_MenuBootsAndLogs_CouponCannotBeChecked()
		{
			var log = new StringWriter();
			TextWriter console = Console.Out;
			// Console output is captured so the test can check the logged news error. The finally
			// restores the console even if an assert fails.
			Console.SetOut(log);
			try
			{
				using (Web.Down())
				{
					var play = new Play();
					play.Do("frames 10", "tap btnMenuShop", "tap btnMenuShopCoupon", "type txtCouponCode FREE100", "tap btnRedeemCoupon", "frames 2");
					Assert.Equal("You have 0", play.Value(Ui + "txtZcoinBalance"));
					Assert.Equal("Sorry, not able to redeem coupon now.", play.Value(Ui + "panelShop/panelShopCoupon/txtCouponMessage"));
				}
			}
			finally { Console.SetOut(console); }
			// Checked after the console is restored, so a failure here is still reported on the
			// real console.
			Assert.Contains("Error: Unable to get news", log.ToString());
		}

		[Fact]
		public void SettingsAreSavedAndShownAgainNextStart()
		{
			var play = new Play();
			play.Do("frames 5", "tap btnMenuSettings", "tap btnQuality3", "tap btnSens1", "tap btnNoclipOn", "slide drawDistance 1200",
				"tap voiceChatToggle", "type txtPlayerName Ann", "tap btnSaveName");
			// A second Play on the same file starts the app again with what the first run saved.
			var again = new Play(play.PrefsPath);
			again.Do("frames 5", "tap btnMenuSettings", "frames 1");
			Assert.Equal("Ann", again.Value(Ui + "txtPlayerName"));
			Assert.Equal("btnQuality3", again.Value(Ui + "panelSettings/panelSettingsQuality"));
			Assert.Equal("btnSens1", again.Value(Ui + "panelSettings/panelSettingsSens"));
			Assert.Equal("btnNoclipOn", again.Value(Ui + "panelSettings/panelSettingsNoclip"));
			Assert.Equal("1200", again.Value(Ui + "panelSettings/drawDistance"));
			Assert.Equal("off", again.Value(Ui + "panelSettings/voiceChatToggle"));
		}

		[Fact]
		public void UnpaidShopButtonsFailWithSoundAndGiveNothing()
		{
			var play = new Play(Prefs("ppinvs0", "food-chips:AB12"));
			play.Do("frames 5", "tap btnMenuShop");
			// While unpaid, the store prices the special packs at $0.00.
			Assert.Equal("buy for $0.00", play.Value(Shop + "special1/buyCostPrompt"));
			string[] taps = { "tap btnShopNoAds", "tap btnShopSpecial1", "tap btnShopSpecial4", "tap btnShopSpecial2|tap btnDialogNo",
				"tap btnShopSpecial3|tap btnDialogYes", "tap btnShopSpecial5|tap btnDialogYes", "tap btnBuyZ|tap buy1000", "tap buy5000|tap cancel" };
			foreach (string t in taps)
			{
				int fails = Sounds(play, "purchaseFail");
				play.Do(t.Split('|'));
				// Each entry must add at least one purchaseFail sound. The entry is the assert's
				// message, so a failure names the tap.
				Assert.True(Sounds(play, "purchaseFail") > fails, t);
			}
			play.Do("tap btnShopSpecial5");
			// The one saved item counts as an item the player already has.
			Assert.StartsWith("You already have 1 item(s)", play.Value(Ui + "panelDialog/txtDialog"));
			play.Do("tap btnDialogNo", "tap btnRestorePurchases", "frames 1");
			aa a = aa.instance;
			// Nothing was credited: no coins, ammo, fuel or no-ads, and still only the one saved
			// item.
			Assert.Equal((0, 0, 0, 0, 1), (a.ppzcoins, a.ppammo, a.ppfuel, a.ppnoads, a.ppinvs.Count(s => s != "")));
			Assert.DoesNotContain(menu.instance.shopCheckMarks, m => m.activeSelf);
			Assert.Equal("You have 0", play.Value(Ui + "txtZcoinBalance"));
		}

		[Fact]
		public void Paid_EachProductDeliversItsGoods()
		{
			// A static flag, so it is cleared in finally to keep it from leaking into other tests.
			UnityPurchasing.Paid = true;
			try
			{
				var play = new Play();
				play.Do("frames 5", "tap btnMenuShop", "frames 1");
				aa a = aa.instance;
				a.zBonusDuration = a.zBonusInterval; // the Z-coin offer is live: 20% more and a week of daily bonuses
				play.Do("tap btnBuyZ", "tap buy1000");
				// With the offer live, 1000 coins plus 20% gives 1200, and the daily bonus is set
				// to 100.
				Assert.Equal((1200, 100), (a.ppzcoins, a.ppzdailybonus));
				Assert.Equal("BONUS RECEIVED", play.Value("UI/Popups/GetZ/offerReceived/Text"));
				a.zBonusDuration = 0; // the offer is over
				play.Do("tap cancel", "tap btnBuyZ", "tap buy5000", "tap cancel");
				// Without the offer, 5000 is credited as it is: 1200 + 5000 = 6200.
				Assert.Equal(6200, a.ppzcoins);
				play.Do("tap btnShopNoAds", "frames 1");
				Assert.Equal(1, a.ppnoads);
				Assert.Null(play.Value(Shop + "adfree/buyCostPrompt"));
				play.Do("tap btnShopSpecial1");
				// Special 1 adds 5000 coins and 200 each of ammo and fuel: 6200 + 5000 = 11200.
				Assert.Equal((11200, 200, 200), (a.ppzcoins, a.ppammo, a.ppfuel));
				play.Do("tap btnShopSpecial4");
				// Special 4 adds 4000 coins and 1000 fuel.
				Assert.Equal((15200, 200, 1200), (a.ppzcoins, a.ppammo, a.ppfuel));
				play.Do("tap btnShopSpecial3");
				// Special 3 adds 3000 coins and 1000 ammo, and puts seven guns into slots 0 to 6,
				// leaving slot 7 empty.
				Assert.Equal((18200, 1200), (a.ppzcoins, a.ppammo));
				Assert.Equal(new[] { "hand-guncarbine", "hand-gunm24", "hand-gunm24electrovibe", "hand-gunm24nskull", "hand-gunm24sweetleaf", "hand-guncarbinemg", "hand-gunautosniper", "" },
					a.ppinvs.Take(8).Select(s => s.Split(':')[0]));
				play.Do("tap btnShopSpecial2", "tap btnDialogYes");
				// Special 2 adds 4000 coins and fills every slot that was left.
				Assert.Equal(22200, a.ppzcoins);
				Assert.DoesNotContain("", a.ppinvs);
				play.Do("tap btnShopSpecial5", "tap btnDialogYes");
				// Special 5 adds 10000 coins and 3000 each of ammo and fuel: 1200 + 3000 = 4200.
				Assert.Equal((32200, 4200, 4200), (a.ppzcoins, a.ppammo, a.ppfuel));
				Assert.Equal("You have 32200", play.Value(Ui + "txtZcoinBalance"));
				// The check marks from index 3 on are all shown after these purchases.
				Assert.All(menu.instance.shopCheckMarks.Skip(3), m => Assert.True(m.activeSelf));
				play.Do("tap btnShopSpecial1");
				Assert.Equal(32200, a.ppzcoins); // a checked pack is not sold again
			}
			finally { UnityPurchasing.Paid = false; }
		}

		[Fact]
		public void CouponCheckShowsTheServersRefusal()
		{
			using (new Web())
			{
				var play = new Play();
				string coupon = Ui + "panelShop/panelShopCoupon/txtCouponMessage";
				play.Do("frames 5", "tap btnMenuShop", "tap btnMenuShopCoupon", "type txtCouponCode FREE100", "tap btnRedeemCoupon");
				// The waiting message shows at once, and the server's answer replaces it two
				// frames later.
				Assert.Equal("Checking your coupon...", play.Value(coupon));
				play.Do("frames 2");
				Assert.Equal("Coupon code not valid :(", play.Value(coupon));
				Assert.Null(play.Value("UI/Popups/VersionUpdate/PopupTitle")); // the news is of this version
			}
		}

		[Fact]
		public void RewardVideoGives20ZCoins()
		{
			var play = new Play();
			play.Do("frames 5", "tap btnMenuReward", "tap btnWatchReward", "frames 1");
			Assert.Equal("You have 20", play.Value(Ui + "txtZcoinBalance"));
			Assert.Equal("20 Z coins earned", play.Value(Ui + "panelReward/panelEarnedZcoins/txtEarnedZcoins"));
		}

		[Fact]
		public void LeadersShowOwnKillsAndBothTopLists()
		{
			using (new Web())
			{
				// Numbers are passed as ints, which Prefs writes as text.
				var play = new Play(Prefs("ppzkills", 7, "pppkills", 3));
				play.Do("frames 5", "tap btnMenuLeaders", "frames 2");
				Assert.Equal(("7", "3"), (play.Value(Ui + "panelLeaders/txtzkills"), play.Value(Ui + "panelLeaders/txtpkills")));
				// Each leaderboard row is found by its name field's path in the dump. The text
				// after ": " is the shown name.
				string[] rows = play.Show().Split('\n').Where(l => l.Contains("/btnTop50(Clone)/txtPlayerName")).ToArray();
				Assert.Equal(new[] { "DeadEye", "NightOwl", "Ranger", "Scout", "Sam" }, rows.Where(l => l.Contains("zkillsList")).Select(l => l.Split(": ")[1]));
				Assert.Equal(new[] { "Hunter", "Ghost", "Viper", "Rook" }, rows.Where(l => l.Contains("pkillsList")).Select(l => l.Split(": ")[1]));
				Assert.Equal("1520", play.Value(Ui + "panelLeaders/zkillsList/btnTop50(Clone)/txtPlayerScore"));
			}
		}

		[Fact]
		public void DailyBonusCreditsOnceADayAndTheOfferShows()
		{
			int today = aa.UTCDaysNow;
			string popup = "UI/Popups/ZBonusGranted/dailyZRewardText";
			// The last bonus day was yesterday and the bonus runs until six days from today, so
			// one credit is due now.
			var play = new Play(Prefs("ppzdailybonus", 100, "pplastbonusday", today - 1, "ppendbonusday", today + 6));
			play.Do("frames 2");
			Assert.Equal("Daily Z-COIN REWARD: 100", play.Value(popup));
			Assert.Null(play.Value(Ui + "zBonusMiniNotification")); // no offer runs
			play.Do("tap btnOk", "frames 90");
			Assert.Null(play.Value(popup));
			Assert.Equal(100, aa.instance.ppzcoins);
			// With the bonus ending at today + 6, six days remain.
			Assert.Equal("6 days", play.Value(Ui + "mainMenuManager/zBonusRemainingIndicator/zBonusDaysRemaining"));
			var again = new Play(play.PrefsPath);
			again.Do("frames 60");
			Assert.Null(again.Value(popup));
			// A second start on the same day finds the bonus already taken and credits nothing
			// more.
			Assert.Equal(100, aa.instance.ppzcoins);

			// Setting the duration equal to the interval makes the offer live, as in the paid shop
			// test.
			aa.instance.zBonusDuration = aa.instance.zBonusInterval; // the offer's time has come
			again.Do("frames 2");
			Assert.StartsWith("Z COIN BONUS OFFER!", again.Value(Ui + "zBonusNotification/Text"));
			again.Do("tap btnBuyZ", "frames 1");
			Assert.Equal("buy for $0.00", again.Value("UI/Popups/GetZ/buyCostPrompt5000"));
			Assert.Equal("BONUS OFFER: 20% EXTRA Z COINS", again.Value("UI/Popups/GetZ/offerText"));
		}

		[Fact]
		public void RemoteConfigSetsSpeedsBonusTimingsAndVersion()
		{
			// Values set here differ from the remote config's, so the asserts show the config
			// overwrote them at start.
			LocalPlayerMove.walkSpeed = 4f;
			ZombieAreaManager.MutantsEnabled = false;
			var play = new Play();
			play.Do("frames 2");
			Assert.Equal((3f, 6f, 1f), (LocalPlayerMove.walkSpeed, LocalPlayerMove.runSpeed, LocalPlayerMove.energyLossMultipler));
			Assert.Equal((5f, 2f, true), (Zombie.zombieRunSpeed, Zombie.zombieWalkSpeed, ZombieAreaManager.MutantsEnabled));
			Assert.Equal((120, 7200), (aa.instance.zBonusDuration, aa.instance.zBonusInterval));
			// The remote config gives a game version of 3 and an empty mod version.
			Assert.Equal(("3", ""), (photonVars.instance.gameVersion, photonVars.instance.gameVersion_mod));
		}

		[Fact]
		public void EscapeSavesThenQuitsAfterAnAdOrAtOnce()
		{
			var play = new Play();
			int ads = AdMediator.InterstitialsShown;
			var output = new StringWriter();
			// Commands.Run executes the script's lines as host steps and writes their output to
			// the writer.
			Commands.Run(new StringReader("frames 5\nkey Escape 1\nshow\n"), output);
			Assert.True(Engine.QuitRequested);
			// Escape quit the host, so show never ran and nothing was written.
			Assert.Equal("", output.ToString()); // the host ended before show
			// Two interstitials came from the start and the exit, counted from the value read
			// before this play.
			Assert.Equal(ads + 2, AdMediator.InterstitialsShown); // the start's and the exit's
			// The session count is saved before quitting.
			Assert.Contains("ppsessions\t1", File.ReadAllLines(play.PrefsPath));

			var noAds = new Play(Prefs("ppnoads", 1));
			ads = AdMediator.InterstitialsShown;
			noAds.Do("frames 5", "key Escape 1");
			Assert.True(Engine.QuitRequested);
			// With no ads bought, the quit shows no interstitial.
			Assert.Equal(ads, AdMediator.InterstitialsShown);
		}

		[Fact]
		public void PrivateChoiceShowsThePasswordFieldAfterThePanelStarted()
		{
			using var net = new Net();
			var play = net.Host();
			play.Do("tap btnMenuMulti", "frames 1", "tap btnPrivate");
			// Private shows an empty password field. Public removes it, so its value reads null.
			Assert.Equal("", play.Value(Ui + "panelMulti/panelCreateGame/panelPasswordCon/txtroom_ps"));
			play.Do("tap btnPublic");
			Assert.Null(play.Value(Ui + "panelMulti/panelCreateGame/panelPasswordCon/txtroom_ps"));
		}

		[Fact]
		public void MenuPlayerWearsSavedClothesAndHandItem()
		{
			var play = new Play(Prefs("ppinvHead", "head-armyhelmet:AB12", "ppinvLegs", "legs-bluejeans:CD34", "ppinvHand", "hand-gunm24:EF56"));
			play.Do("frames 2");
			string[] shown = menu.instance.menuplayer.GetComponentsInChildren<MeshRenderer>(true).Where(r => r.enabled).Select(r => r.name).ToArray();
			// Only the saved head, hand and legs items have their renderers enabled. Both lists
			// are sorted so that order does not matter.
			Assert.Equal(new[] { "head-armyhelmet", "hand-gunm24", "legs-bluejeans" }.OrderBy(s => s), shown.OrderBy(s => s));
			// Holding a gun in the hand plays the rifle-holding animation.
			Assert.True(menu.instance.menuplayer.GetComponentInChildren<Animation>().IsPlaying("holdRifleDownAnimation"));
		}
	}
}
