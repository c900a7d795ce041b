/*
 * Drives the game navigator through level, store and overworld transitions on a booted run. After
 * each transition it checks the scenes logged as loaded and the current and previous steps the
 * navigator records. Back from a store loads the overworld it came from. A world change made with
 * the level cleared keeps that empty level in the previous step.
 */
using Xunit;

public class NavigationTests
{
	[Fact]
	public void ForwardAndBackLoadTheRightChainsAndKeepTheSteps()
	{
		using var run = new Run().Boot();
		var navigator = Static.GameNavigator;
		navigator.CurrentWorld = "nicevilleworld";
		navigator.CurrentLevel = "diner";
		// Empties the boot's scene log so the next Loaded call holds only what Forward brings in.
		run.Loaded();

		navigator.Forward(Transition.Level);
		run.Frames(60);
		// A level transition runs the full chain: the unloader, then the level, narrative and
		// asset loaders, then the level's own scene.
		Assert.Equal(new[] { "Unloader", "LevelLoader", "NarrativeLoader", "AssetLoader", "Main Scene" }, run.Loaded());
		Assert.Equal("Main Scene", navigator.currentStep.scene);

		navigator.Forward(Transition.Store);
		run.Frames(60);
		Assert.Equal(new[] { "Unloader", "AssetLoader", "StoreScene" }, run.Loaded());
		Assert.Equal("diner", navigator.previousStep.level);
		Assert.Equal("Main Scene", navigator.previousStep.scene);

		navigator.Forward(Transition.Overworld);
		run.Frames(60);
		Assert.Equal(new[] { "Unloader", "AssetLoader", "nicevilleworld" }, run.Loaded());
		Assert.Equal("StoreScene", navigator.previousStep.scene);

		navigator.Forward(Transition.Store);
		run.Frames(60);
		run.Loaded();
		navigator.Back();
		run.Frames(60);
		// Back from the second store visit loads the overworld again and leaves the store as the
		// previous step.
		Assert.Equal(new[] { "Unloader", "AssetLoader", "nicevilleworld" }, run.Loaded());
		Assert.Equal("nicevilleworld", navigator.currentStep.scene);
		Assert.Equal("StoreScene", navigator.previousStep.scene);

		// the map clears the level before it goes to the museum, which then opens at its spawn with its menu
		navigator.CurrentLevel = string.Empty;
		navigator.CurrentWorld = "museum";
		navigator.Forward(Transition.Overworld);
		run.Frames(60);
		Assert.Equal(string.Empty, navigator.previousStep.level);
		// The museum's overworld HUD must come up with its menu button enabled.
		Assert.True(Static.InGameGUIs["Overworld_HUD"].GetEnabled("Menu_Btn"));
	}
}
