/*
 * Exercises the in-game store by replaying scripted taps and drags at fixed screen points on runs
 * booted from prefs files written beforehand. It then checks coins, owned and equipped items,
 * analytics events and the store's dialog flags. Restart quits and boots again on the same file,
 * so persistence is checked by a second boot. The offer-wall currency keeps its pending total in
 * static fields. These are reset before every boot and when each test instance is disposed, so no
 * total carries from one run into the next.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

public class StoreTests : System.IDisposable
{
	// Screen points of the store's layout (StoreLayout_desktop.bundle).
	const string Grenades = "tap 86 265", Turrets = "tap 86 364", Coins = "tap 873 45", Back = "tap 86 582", Play = "tap 873 582";
	const string Buy = "tap 561 490", Yes = "tap 384 352", SmallPack = "tap 312 218", BuyPack = "tap 480 413";
	/// <summary>
	/// A drag from right to left pages to the next item and one from left to right to the previous;
	/// each then waits 1 for the page to settle.
	/// </summary>
	const string NextItem = "drag 900 200 100 200 0.3\nwait 1", PreviousItem = "drag 100 200 900 200 0.3\nwait 1", Close = "tap 734 94";

	/// <summary>Boots on a saved game holding the given prefs (ints and floats), as a new process would.</summary>
	static Run Boot(params (string key, object value)[] prefs)
	{
		var run = new Run();
		// The file is written only when prefs are given, so Boot() with none starts with no file
		// at all. Each pref becomes an object with a type tag, "i" for an int and "f" for anything
		// else, plus its value; ("FREE COINS", 2000) is written as {"t":"i","v":2000}.
		if (prefs.Length > 0)
			File.WriteAllText(run.Prefs, JsonSerializer.Serialize(prefs.ToDictionary(p => p.key, p => new Dictionary<string, object> { ["t"] = p.value is int ? "i" : "f", ["v"] = p.value })));
		return Start(run);
	}

	/// <summary>Quits and starts again on the same saved game.</summary>
	static Run Restart(Run run)
	{
		// The quit script command ends the game as a player would, so the boot that follows reads
		// only what was saved.
		run.Do("quit");
		return Start(run);
	}

	static Run Start(Run run)
	{
		// Statics are cleared first so the boot finds them as a new process would.
		FreshStatics();
		run.Boot();
		// 30 frames let the first scene settle before the test acts on it.
		run.Frames(30);
		return run;
	}

	// The offer-wall currency's pending total lives in statics, which a new process starts without (and the
	// tests after these shouldn't find).
	static void FreshStatics()
	{
		// Each non-constant static field of the currency type is reset to its type's default, zero
		// for value types and null otherwise; constants are skipped because they cannot be set.
		foreach (var field in typeof(TapjoyCurrency).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
			field.SetValue(null, field.FieldType.IsValueType ? System.Activator.CreateInstance(field.FieldType) : null);
	}

	public void Dispose()
	{
		// Resets again after the test so later tests find no pending total.
		FreshStatics();
	}

	static Store EnterStore(Run run)
	{
		// The store opens from the diner in nicevilleworld; the analytics test expects these as
		// the logged level.
		Static.GameNavigator.CurrentWorld = "nicevilleworld";
		Static.GameNavigator.CurrentLevel = "diner";
		Static.GameNavigator.Forward(Transition.Store);
		run.Frames(30);
		// The scene's Store component, read by the tests for its current item and dialog flags.
		return (Store)Object.FindObjectOfType(typeof(Store));
	}

	static float Currency { get { return Static.GameProgress.Inventory.currency; } }

	[Fact]
	public void BuyingAnItemTakesItsCoinsEquipsItAndIsFoundOnTheNextRun()
	{
		using var run = Boot(("INVENTORY_PROGRESS_KEY_CURRENCY", 5000f));
		var store = EnterStore(run);
		run.Do(Grenades + "\nframes 3\n" + NextItem);
		// One next-page drag from the start of the grenades list lands on the UFO.
		Assert.Equal("UFO", store.currentItem.name);

		run.Do(Buy + "\nwait 1");
		Assert.True(store.showYesNo);
		run.Do(Yes + "\nwait 1");
		// The UFO costs 2000: 5000 coins drop to 3000, and it is equipped in the grenade slot.
		Assert.Equal(3000, Currency);
		Assert.Equal("UFO", Static.Inventory.playerData.grenadeType.name);

		run.Loaded();
		run.Do(Back + "\nwait 1");
		// Back returns to the overworld, the last scene loaded.
		Assert.Equal("nicevilleworld", run.Loaded().Last());

		Restart(run);
		Assert.Equal(3000, Currency);
		Assert.True(Static.GameProgress.Owned("UFO"));
		Assert.Equal("UFO", Static.Inventory.playerData.grenadeType.name);
		EnterStore(run);
		run.Loaded();
		run.Do(Play + "\nwait 1");
		// Play from the store loads the level's main scene.
		Assert.Equal("Main Scene", run.Loaded().Last());
	}

	[Fact]
	public void WhileTheYesNoIsOpenTheCategoryStaysAndYesBuysTheItemAsked()
	{
		using var run = Boot(("INVENTORY_PROGRESS_KEY_CURRENCY", 5000f));
		var store = EnterStore(run);
		// The turrets tap comes while the yes/no dialog is open; it must change neither the
		// category nor the item that yes then buys.
		run.Do(Grenades + "\nframes 3\n" + NextItem + "\n" + Buy + "\nwait 1\n" + Turrets + "\nframes 3\n" + Yes + "\nwait 1");
		Assert.Equal("UFO", store.currentItem.name);
		Assert.Equal(3000, Currency);
		Assert.True(Static.GameProgress.Owned("UFO"));
	}

	[Fact]
	public void ACoinPackGoesToTheAndroidBridgeWhichAnswersUnpaid()
	{
		using var run = Boot(("INVENTORY_PROGRESS_KEY_CURRENCY", 500f));
		var store = EnterStore(run);
		AndroidBridge.Calls.Clear();
		// Opens the coin tab, picks the small pack and confirms it.
		run.Do(Coins + "\nwait 1\n" + SmallPack + "\n" + BuyPack + "\nframes 2");

		// The pack goes to the Android bridge as a single VCS call; the bridge answers unpaid, so
		// no coins are credited, the store shows its popup and the transaction state returns to
		// None.
		Assert.Equal(new[] { "VCS" }, AndroidBridge.Calls.Select(c => c.Method));
		Assert.Equal(500, Currency);
		Assert.True(store.showPopUp);
		Assert.Equal(TransactionState.None, Static.MicroTransactions.state);
	}

	[Fact]
	public void ACurrencyChangeIsSyncedAndAFailedSyncKeepsItsTotalForTheNextTry()
	{
		using var run = Boot();
		Static.GameProgress.AddCurency(1000);
		// A gain of 1000 syncs at once and leaves nothing pending.
		Assert.Equal(0, PlayerPrefs.GetInt("TAPJOY_CURRENCY_KEY_TRANSACTIONS"));

		Static.GameProgress.AddCurency(-1500);
		// The spend of 1500 stays pending in the pref as -1500.
		Assert.Equal(-1500, PlayerPrefs.GetInt("TAPJOY_CURRENCY_KEY_TRANSACTIONS"));

		Restart(run);
		Static.GameProgress.AddCurency(2000);
		// After the restart the next change syncs, taking the pending -1500 along, and the pref
		// drops back to 0.
		Assert.Equal(0, PlayerPrefs.GetInt("TAPJOY_CURRENCY_KEY_TRANSACTIONS"));
		run.Do("wait 4");
		// After four seconds the balance is 1000 - 1500 + 2000 = 1500.
		Assert.Equal(1500, Currency);
	}

	[Fact]
	public void ThePendingTotalIsReadWhenTheOfferWallWakesBeforeTheProgressLoads()
	{
		// The saved game already holds -1500 pending.
		using var run = Boot(("TAPJOY_CURRENCY_KEY_TRANSACTIONS", -1500));
		FreshStatics();
		// The currency component is created after its statics were cleared, so it must read the
		// pending total from the prefs itself, before the progress loads.
		new GameObject("Offer Wall", typeof(TapjoyCurrency));
		Static.GameProgress.LoadGame();
		Static.GameProgress.AddCurency(1000);
		// The -1500 pending plus a gain of 1000 leaves -500 pending.
		Assert.Equal(-500, PlayerPrefs.GetInt("TAPJOY_CURRENCY_KEY_TRANSACTIONS"));
	}

	[Fact]
	public void FreeCoinsAreAddedOnceAndRaiseTheRewardFlag()
	{
		using var run = Boot(("FREE COINS", 2000), ("INVENTORY_PROGRESS_KEY_CURRENCY", 100f));
		// The free coins are added to the saved balance at boot: 100 + 2000 = 2100.
		Assert.Equal(2100, Currency);
		// The reward is flagged through the level trigger named freecoins.
		Assert.True(new LevelTrigger { levelName = "freecoins" }.Triggered());

		Restart(run);
		// A second boot does not add the free coins again.
		Assert.Equal(2100, Currency);
	}

	[Fact]
	public void TheStoreLogsItsEventsToAnalytics()
	{
		using var run = Boot(("INVENTORY_PROGRESS_KEY_CURRENCY", 2500f));
		FlurryWrapper.Events.Clear();
		EnterStore(run);
		run.Do(Turrets + "\nframes 3\n" + NextItem + "\n" + Buy + "\nwait 1\n" + Yes + "\nwait 1");

		var events = FlurryWrapper.Events.ToDictionary(e => e.Key, e => e.Value);
		// Exactly two events are logged, in order: entering the store and the purchase.
		Assert.Equal(new[] { "Entered Store", "Purchased" }, FlurryWrapper.Events.Select(e => e.Key));
		Assert.Equal("diner", events["Entered Store"]["Level"]);
		Assert.Equal("1", events["Entered Store"]["Night"]);
		// Event values are logged as strings, the currency included.
		Assert.Equal("2500", events["Entered Store"]["Currency"]);
		// One next-page drag in the turrets list lands on the Spud Cannon.
		Assert.Equal("Spud Cannon", events["Purchased"]["Item"]);
	}

	[Fact]
	public void OnlyTheNextItemInOrderCanBeBoughtAndOnlyWithEnoughCoins()
	{
		using var run = Boot(("INVENTORY_PROGRESS_KEY_CURRENCY", 3000f));
		var store = EnterStore(run);
		// Two drags from the first grenade land on ToyBrain; buying it while the item before it is
		// unowned opens no dialog.
		run.Do(Grenades + "\nframes 3\n" + NextItem + "\n" + NextItem + "\n" + Buy + "\nwait 1");
		Assert.Equal("ToyBrain", store.currentItem.name);
		Assert.False(store.showYesNo || store.showPopUp);

		run.Do(PreviousItem + "\n" + Buy + "\nwait 1\n" + Yes + "\nwait 1\n" + NextItem + "\n" + Buy + "\nwait 1");
		// The UFO takes 2000 of the 3000, and the 1000 left opens no dialog for ToyBrain, which
		// stays unowned.
		Assert.Equal(1000, Currency);
		Assert.Equal("ToyBrain", store.currentItem.name);
		Assert.False(store.showYesNo || store.showPopUp);
		Assert.False(Static.GameProgress.Owned("ToyBrain"));
	}

	[Fact]
	public void EachItemGoesToTheSlotOfItsTypeAndIsFoundAgainByName()
	{
		using var run = Boot();
		var store = EnterStore(run);
		// Takes the last item of each type, in inventory order, and equips each through the
		// store's equipment manager.
		foreach (var item in Static.Inventory.items.GroupBy(i => i.itemType).Select(g => g.Last()))
			store.equipmentManager.Equip(item);
		var expected = new[] { "Shock", "FleshEater", "LightningGrenade", "CannonHat", "Roomba" };
		var data = Static.Inventory.playerData;
		// Each item lands in the slot for its type; the five names are checked in slot order.
		Assert.Equal(expected, new BrilarelItem[] { data.bulletType, data.altBulletType, data.grenadeType, data.turretType, data.cleanerType }.Select(i => i.name));

		Restart(run);
		data = Static.Inventory.playerData;
		// After a restart the same names fill the same slots.
		Assert.Equal(expected, new BrilarelItem[] { data.bulletType, data.altBulletType, data.grenadeType, data.turretType, data.cleanerType }.Select(i => i.name));
	}

	[Fact]
	public void SavedAndFreeCoinsStayWhenAPayoutIsSyncedToTheOfferWall()
	{
		using var run = Boot(("FREE COINS", 2000), ("INVENTORY_PROGRESS_KEY_CURRENCY", 5000f));
		Static.GameProgress.AddCurency(17);
		// Ten seconds give the payout sync time to finish.
		run.Do("wait 10");
		// The total is 5000 saved + 2000 free + 17 = 7017; the sync must lose neither of the first
		// two.
		Assert.Equal(7017, Currency);
		// Nothing is left pending once the sync is done.
		Assert.Equal(0, PlayerPrefs.GetInt("TAPJOY_CURRENCY_KEY_TRANSACTIONS"));

		Restart(run);
		Assert.Equal(7017, Currency);
	}

	[Fact]
	public void APluginPurchaseEndsUnpaidAndTheStoreSaysSo()
	{
		using var run = Boot();
		var store = EnterStore(run);
		run.Do(Coins + "\nwait 1");
		// Starts a purchase of the first coin pack directly instead of through the taps.
		Static.MicroTransactions.StartTransaction(Static.MicroTransactions.coins[0]);
		run.Frames(1);
		var screen = new StringWriter();
		// The screen command writes the text shown on screen into the writer.
		Host.Script.Execute("screen", screen);
		Assert.Equal(TransactionState.Fail, Static.MicroTransactions.state);
		Assert.Contains("Unable to complete transaction", screen.ToString());
		// A failed purchase credits nothing.
		Assert.Equal(0, Currency);

		run.Do(Close + "\nwait 1");
		// The close tap hides the failure popup.
		Assert.False(store.showPopUp);
	}
}
