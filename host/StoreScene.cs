// The store: the scene "StoreScene" (the Store with its EquipmentManager, art, fonts and sounds; its layout
// "StoreLayout" is loaded from its bundle before the scene, as the level settings list it, or held by the scene
// when it is the first one), and the coin packs sold for real money.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
	public static partial class Scenes
	{
		static partial void RegisterStore()
		{
			Engine.RegisterScene(GameNavigator.StoreScene, () =>
			{
				Services();
				Store();
			});
		}

		static partial void StoreServices(GameObject root)
		{
			foreach (var scene in root.GetComponent<LevelLoader>().settings.Scenes)
				if (scene.scene_name == GameNavigator.StoreScene)
					scene.layout_names = new[] { "StoreLayout" };
			// The store draws and sells the first three packs (Small, Medium, Large); the three places after them
			// (Down1..3) are never drawn, and stay empty.
			root.GetComponent<MicroTransactions>().coins = new List<BrilarelCoins>
			{
				Coins(10000, "6", "10,000 coins"),
				Coins(30000, "12", "30,000 coins"),
				Coins(80000, "25", "80,000 coins"),
				null, null, null,
			};
		}

		static BrilarelCoins Coins(int number, string price, string description)
		{
			var coins = ScriptableObject.CreateInstance<BrilarelCoins>();
			coins.name = "Coins" + number;
			coins.numberOfCoins = number;
			coins.price = price;
			coins.currencySymbol = "¥";
			coins.description = description;
			coins.androidPurchaseID = "coins_" + number;
			return coins;
		}

		static void Store()
		{
			// Started outside a scene chain (the first scene), no AssetLoader has loaded the layout: the scene holds it.
			if (!Static.Loader.Loaded)
				PlaceLayout(new GameObject("StoreLayout"), "StoreLayout");
			var go = new GameObject("Store");
			go.AddComponent<EquipmentManager>();
			var store = go.AddComponent<Store>();

			store.small_coins = Placeholder("small_coins", 128, 128);
			store.medium_coins = Placeholder("medium_coins", 128, 128);
			store.large_coins = Placeholder("large_coins", 128, 128);
			store.weaponinfinite = Placeholder("weaponinfinite", 128, 128);
			store.ammoinfinite = Placeholder("ammoinfinite", 128, 128);
			store.weaponadd = Placeholder("weaponadd", 128, 128);
			store.small_coins_selected = Placeholder("small_coins_selected", 128, 128);
			store.medium_coins_selected = Placeholder("medium_coins_selected", 128, 128);
			store.large_coins_selected = Placeholder("large_coins_selected", 128, 128);
			store.weaponinfinite_selected = Placeholder("weaponinfinite_selected", 128, 128);
			store.ammoinfinite_selected = Placeholder("ammoinfinite_selected", 128, 128);
			store.weaponadd_selected = Placeholder("weaponadd_selected", 128, 128);
			store.popUpBG = Placeholder("popUpBG", 512, 512);
			store.vcCoinImage = Placeholder("vcCoinImage", 32, 32);
			store.close = Placeholder("close", 64, 64);
			store.yesNoPopUpBackground = Placeholder("yesNoPopUpBackground", 512, 256);
			store.modalBackground = Placeholder("modalBackground", Screen.width, Screen.height);
			store.tapjoy_offer = Placeholder("tapjoy_offer", 128, 64);
			// Slider card of an item: owned, for sale, equipped.
			store.slider_bgs = new List<Texture2D> { Placeholder("slider_owned", 512, 512), Placeholder("slider_for_sale", 512, 512), Placeholder("slider_equipped", 512, 512) };
			store.bars = Enumerable.Range(0, 10).Select(i => Placeholder("bar_" + i, 128, 16)).ToList();

			// One text look per screen size (Store.PlatformInt: 0..3).
			store.nameFonts = Fonts(24);
			store.descriptionFonts = Fonts(16);
			store.priceFonts = Fonts(20);
			store.coinsTextFont = Fonts(18);
			store.buyEquipFonts = Fonts(22);
			store.barFonts = Fonts(14);
			store.yesNoButtonFonts = Fonts(22);
			store.yesNoTitleFonts = Fonts(20);

			store.equip = Sound("equip");
			store.buy = Sound("buy");
			store.playSound = Sound("play");
			store.backSound = Sound("back");
			store.yesSound = Sound("yes");
			store.noSound = Sound("no");
			store.selectCategorySound = Sound("select_category");
		}

		static List<FontType> Fonts(int size)
		{
			return Enumerable.Range(0, 4).Select(i => new FontType { style = new GUIStyle { fontSize = size } }).ToList();
		}

		static AudioClip Sound(string name)
		{
			return new AudioClip { name = name, length = 0.3f };
		}
	}
}
