/*
 * Boots the game and checks that the overworld is its first scene and that the root object carries
 * the progress service. It then checks that loading the overworld again runs the unloader and the
 * asset loader first, and still leaves a single GameProgress.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheFirstSceneHoldsTheServicesAndAChainLoadsPartByPart()
	{
		using var run = new Run().Boot();
		Assert.Equal(new[] { "nicevilleworld" }, run.Loaded());
		Assert.NotNull(Static.Root);
		Assert.Same(Static.Root, Static.GameProgress.gameObject);

		Static.Loader.LoadOverworld("nicevilleworld");
		run.Frames(60);

		Assert.Equal(new[] { "Unloader", "AssetLoader", "nicevilleworld" }, run.Loaded());
		Assert.True(Static.Loader.Loaded);
		Assert.Single(Object.FindObjectsOfType(typeof(GameProgress)));
	}
}
