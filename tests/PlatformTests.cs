/*
 * Tests platform behaviour in two ways: host runs that script a user (rating, the quit alert on
 * the back key, an unpaid purchase, the music toggle), and in-process tests that reset the engine
 * and work on the static wallet directly. FreshWallet swaps in a wallet loaded from empty prefs,
 * so counts start from the catalog defaults. The purchase test turns DeviceBilling.PaysForTest on
 * only around its tap. Tests that gain all_packages end with FreshWallet so later tests do not
 * start rich.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PriveLio;
using PriveLio.Store;
using UnityEngine;
using Xunit;

/// <summary>
/// Platform, store, wallet and sound: through the host as a user would, then in-process where only the test may pay.
/// </summary>
public class PlatformTests {
	/// <summary>
	/// IndexOf returns -1 when the mark is missing, and Substring(-1) throws, so a missing mark
	/// fails the test.
	/// </summary>
	static string After(string output, string mark) { return output.Substring(output.IndexOf(mark)); }

	[Fact]
	public void IntroRateOpensStoreAndBackKeyAsksBeforeQuittingWithAModalAlert() {
		var prefs = HostRun.NewPrefs();
		// The first escape raises the quit alert; the second escape and the Classic tap are
		// refused while it is up. "no" dismisses it, a later escape raises it again, and "yes"
		// quits, so the final look never runs.
		var output = HostRun.Run("wait 2\ntap Close\nwait 1\ntap Rate\nkey escape\nkey escape\ntap Classic\ntap no\nwait 1\nlook\nkey escape\ntap yes\nlook\n", prefs);
		Assert.Contains("billing: store opened at the page of com.example.blockpuzzle", output);
		// Backslashes and spaces are stripped because the prefs file stores this value as escaped
		// JSON inside a string.
		Assert.Contains("\"isWriteReview\":true", File.ReadAllText(prefs).Replace("\\", "").Replace(" ", ""));
		Assert.Equal(2, HostRun.Count(output, "device: alert \"Quit\""));
		Assert.Contains("key escape is under SystemAlert", output);
		Assert.Contains("Classic is under SystemAlert", output);
		var afterNo = After(output, "> tap no");
		Assert.Contains("scene: IntroScene", afterNo);
		// Between dismissing the alert and the next escape, no alert is present.
		Assert.DoesNotContain("SystemAlert", afterNo.Substring(0, afterNo.IndexOf("> key escape")));
		Assert.DoesNotContain("> look", After(output, "> tap yes"));
	}

	[Fact]
	public void UnlockAllAnsweredUnpaidGainsNothingAndTheButtonStays() {
		var prefs = HostRun.NewPrefs();
		var output = HostRun.Run("wait 2\ntap Close\nwait 1\ntap Classic\nwait 2\ntap UnlockAll\nwait 1\nlook\n", prefs);
		var after = After(output, "> tap UnlockAll");
		// An unpaid purchase logs the refusal, leaves the button, and writes nothing to prefs.
		Assert.Contains("billing: purchase all_packages: not paid", after);
		Assert.Contains("UnlockAll [btn_unlock_all] (button)", after);
		Assert.DoesNotContain("all_packages", File.ReadAllText(prefs));
	}

	[Fact]
	public void MusicToggleStopsAndRestartsTheSceneMusic() {
		var output = HostRun.Run("wait 2\ntap Close\nwait 1\ntap Setting\nwait 1\ntap Music\nlook\ntap Music\nlook\n");
		var off = After(output, "> tap Music");
		// The first line after the tap must be the music stop; carriage returns are removed so
		// Windows line endings match.
		Assert.StartsWith("> tap Music\naudio: stop intro_bgm", off.Replace("\r", ""));
		// Searching from index 5 starts inside the first "> tap Music" mark, so IndexOf finds the
		// second tap and the check covers only the first one's output.
		Assert.Contains("MusicOff", off.Substring(0, off.IndexOf("> tap Music", 5)));
		var on = After(off.Substring(5), "> tap Music");
		Assert.Contains("audio: play intro_bgm", on);
		Assert.DoesNotContain("MusicOff", on);
	}

	/// <summary>A wallet of the catalog alone: the one Platform.Init loads is swapped for one loaded from empty prefs.</summary>
	static void FreshWallet() {
		// Platform.Init loads a wallet of its own; it is replaced, and prefs are cleared before
		// Load, so the new wallet holds only the catalog defaults.
		Engine.Reset();
		Platform.Init();
		Wallet.current = new WalletInstance(Context.UncleBill);
		PlayerPrefs.DeleteAll();
		Wallet.current.Load();
	}

	[Fact]
	public void WalletGainsUsesRefundsAndKeepsInfiniteItems() {
		FreshWallet();
		var changes = new List<int>();
		Action<InventoryItem, int> onChange = (item, count) => changes.Add(count);
		Wallet.itemChangedCallback += onChange;
		try {
			// Starting from 3 hints: the pack adds 5, making 8; using 10 succeeds and leaves 0; a
			// further use fails with no callback. Gain then refund twice floors at 0. The callback
			// receives the requested change, which gives 5, -10, 5, -5, -5.
			Assert.Equal(3, Wallet.GetItemCount("Hint"));
			var pack = UncleBill.GetShopItemByID("hint_pack");
			Wallet.Gain(pack);
			Assert.Equal(8, Wallet.GetItemCount("Hint"));
			Assert.True(Wallet.Use("Hint", 10));
			Assert.Equal(0, Wallet.GetItemCount("Hint"));
			Assert.False(Wallet.Use("Hint"));
			Assert.False(Wallet.Use("no_such_item"));
			Wallet.Gain(pack);
			Wallet.Refund(pack);
			Wallet.Refund(pack);
			Assert.Equal(0, Wallet.GetItemCount("Hint"));
			Assert.Equal(new[] { 5, -10, 5, -5, -5 }, changes);

			// A count of -1 makes the item infinite: using 5 still succeeds and another pack keeps
			// it infinite; refunding the infinite reward leaves 3.
			var forever = new ShopItem { id = "forever", rewards = { new ShopItem.Package { itemId = "Hint", count = -1 } } };
			Wallet.Gain(forever);
			Assert.True(Wallet.Use("Hint", 5));
			Wallet.Gain(pack);
			Assert.True(Wallet.Get("Hint").IsInfinite);
			Wallet.Refund(forever);
			Assert.Equal(3, Wallet.GetItemCount("Hint"));
			Assert.False(UncleBill.IsRich);

			// 3 minus 1 is saved, and a separate instance loads 2 from prefs.
			Wallet.Use("Hint");
			Wallet.Save();
			var reloaded = new WalletInstance(Context.UncleBill);
			reloaded.Load();
			Assert.Equal(2, reloaded.GetItemCount("Hint"));
		} finally {
			Wallet.itemChangedCallback -= onChange;
		}
	}

	[Fact]
	public void WalletSavesToTheCloudAndAnotherDeviceLoadsIt() {
		FreshWallet();
		// 3 default hints plus 4 makes 7. Save to the cloud, use all 7, and loading restores the
		// saved 7.
		Wallet.Gain("Hint", 4);
		Wallet.Gain("all_packages", 1);
		Wallet.current.SaveToPlaytomic();
		Wallet.Use("Hint", 7);
		Wallet.current.LoadFromPlaytomic();
		Assert.Equal(7, Wallet.GetItemCount("Hint"));

		// FreshWallet clears only prefs, so the cloud copy survives and a new wallet loads both
		// the hints and all_packages from it.
		FreshWallet();
		Assert.Equal(0, Wallet.GetItemCount("all_packages"));
		Wallet.current.LoadFromPlaytomic();
		Assert.Equal(7, Wallet.GetItemCount("Hint"));
		Assert.Equal(1, Wallet.GetItemCount("all_packages"));
		Assert.True(UncleBill.IsRich);
		FreshWallet();
	}

	static void Tap(string name) {
		// Clicks the last active object of that name that has a UI item, then steps once so the
		// click is processed.
		Engine.Active().Last(go => go.name == name && go.GetComponent<tk2dUIItem>() != null).GetComponent<tk2dUIItem>().Click();
		Engine.Step();
	}

	[Fact]
	public void PurchasePaidByTheTestGainsAllPackagesUnlocksExpansionsAndHidesTheButton() {
		Engine.Reset();
		// A daily reward date of now keeps the reward popup from covering the intro.
		PlayerPrefs.SetString("dailyRewardDate", DateTime.Now.ToString());
		Layouts.Register();
		Engine.Load(() => Layouts.FirstScene());
		Engine.Run(2);
		var expansion = DataContainer<Data.Root>.Data.packageExpansions.packages[0].levelTables.levels[0];
		// Locked first, so the test can see the purchase unlock it.
		expansion.record.locked = true;
		Tap("Classic");
		Engine.Run(2);
		Assert.False(UncleBill.IsRich);
		DeviceBilling.PaysForTest = true;
		try {
			Tap("UnlockAll");
		} finally {
			DeviceBilling.PaysForTest = false;
		}
		Engine.Run(1);
		Assert.Equal(1, Wallet.GetItemCount("all_packages"));
		Assert.False(expansion.record.locked);
		Assert.DoesNotContain(Engine.Active(), go => go.name == "UnlockAll");
		Assert.True(UncleBill.IsRich);
		// Clears the bought all_packages so later tests start with the catalog wallet.
		FreshWallet();
	}
}
