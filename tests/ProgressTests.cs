/*
 * Checks that level progress, currency, purchases and trigger states written in one booted run are
 * read back by a second boot on the same prefs file. It also checks that a level's progress
 * survives a JSON encode and decode, how stars and nights advance, which level ids count as
 * unlocked, and that an empty save starts with only the start level acquired.
 */
using System.Collections;
using Xunit;

public class ProgressTests
{
	[Fact]
	public void ASecondRunFindsWhatTheFirstSaved()
	{
		using var run = new Run().Boot();
		Assert.Equal(new[] { "start" }, Static.GameProgress.inventoryProgress.levelIds);
		Static.GameNavigator.CurrentWorld = "nicevilleworld";
		var diner = Static.GameProgress.GetLevel("diner");
		diner.SubmitScore(120);
		Static.GameProgress.HandleLevelEnd(diner, StarType.Silver);
		Static.GameProgress.AddCurency(50);
		Static.GameProgress.SavePurchase("shotgun");
		var triggers = new AllTriggerStates();
		triggers.states.Add(new TriggerState { id = "diner", used = 2 });
		triggers.SaveData("nicevilleworld");
		// Quitting before the second boot makes the reload see only what was saved.
		Host.Game.Quit();

		run.Boot();
		var again = Static.GameProgress.GetLevel("diner");
		// One completion moves the diner from night 0 to night 1.
		Assert.Equal(1, again.currentNightIndex);
		Assert.Equal(120, again.TotalScore);
		Assert.Equal((int)StarType.Silver, again.GetStars()[0]);
		Assert.Equal(50f, Static.GameProgress.Inventory.currency);
		Assert.True(Static.GameProgress.Owned("shotgun"));
		var loaded = new AllTriggerStates();
		loaded.LoadData("nicevilleworld");
		Assert.Equal(2, loaded.GetTriggerState("diner").used);
	}

	[Fact]
	public void LevelProgressSurvivesItsJsonRoundTrip()
	{
		var level = new LevelProgress("diner");
		level.SubmitScore(300);
		level.LevelComplete(StarType.Gold);
		level.SubmitScore(200);

		// Encodes the save data to JSON text and decodes it back to a Hashtable, the form the
		// loading constructor takes.
		var copy = new LevelProgress((Hashtable)JSON.JsonDecode(JSON.JsonEncode(level.GetSaveData())));

		Assert.Equal("diner", copy.id);
		Assert.Equal(1, copy.currentNightIndex);
		Assert.Equal(new[] { 3, 0, 0 }, copy.GetStars());
		// Scores add up across submissions, even across the completed night: 300 + 200 = 500.
		Assert.Equal(500, copy.TotalScore);
	}

	[Fact]
	public void ALevelKeepsTheBestStarPerNightAndCompletesItsStoryAfterTheThird()
	{
		var level = new LevelProgress("diner");
		level.LevelComplete(StarType.Silver);
		level.RestartLevel(false);
		level.LevelComplete(StarType.Bronze);
		// Bronze lands on the first night again after the restart and does not lower its silver
		// (2); GetNight reads 2 afterwards.
		Assert.Equal(new[] { 2, 0, 0 }, level.GetStars());
		Assert.Equal(2, level.GetNight());

		level.LevelComplete(StarType.Gold);
		level.LevelComplete(StarType.Gold);
		Assert.True(level.storyComplete);
		// After the third completion the story is complete, GetNight is back at 1, and no
		// achievement is reported.
		Assert.Equal(1, level.GetNight());
		Assert.False(level.CheckAchievement());
	}

	[Fact]
	public void TheDinerNeedsTheMilkHackAndOtherLevelsTheirItem()
	{
		using var run = new Run().Boot();
		var progress = Static.GameProgress;
		Assert.True(progress.LevelUnlocked("start"));
		Assert.False(progress.LevelUnlocked(null));

		progress.SaveAquisition("diner");
		// Acquiring the diner alone does not unlock it, yet a padded, differently cased id passes.
		Assert.False(progress.LevelUnlocked("diner"));
		Assert.True(progress.LevelUnlocked(" Diner "));

		progress.SaveAquisition("MILKHACK");
		// With the milk hack acquired, in upper case, the diner unlocks.
		Assert.True(progress.LevelUnlocked("diner"));
	}

	[Fact]
	public void AnEmptySaveStartsFreshWithStartAcquired()
	{
		using var run = new Run();
		// An empty JSON object becomes the save file before the boot reads it.
		System.IO.File.WriteAllText(run.Prefs, "{}");
		run.Boot();
		Assert.Equal(new[] { "start" }, Static.GameProgress.inventoryProgress.levelIds);
		Assert.Equal(0f, Static.GameProgress.Inventory.currency);
		Assert.False(Static.GameProgress.GameComplete());
	}
}
