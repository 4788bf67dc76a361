/*
 * Builds the game's whole data set in code and stores it in the shared values map under string
 * keys; career missions go into careerMissions instead. BuildData clears the map, then fills it in
 * one pass with GUI prefabs, blank sprites, ads, upgrade, car, trailer, boost and store databases,
 * and missions. The small helpers create each asset: Product is the common base for every shop
 * item, and Skin builds on it, while Vehicle assembles a whole car or trailer prefab and finishes
 * with Identify.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RenviRel.Cars.DerbyCar;
using RenviRel.Cars.DerbyCar.Components;
using RenviRel.Gameplay.Boosts;
using RenviRel.Gameplay.Missions;
using RenviRel.Gui.Components;
using RenviRel.Gui.Menus;
using RenviRel.Gui.Menus.BoostShop;
using RenviRel.Gui.Menus.Garage.Components;
using RenviRel.Gui.Menus.GameModes.Endless;
using RenviRel.Gui.Menus.MessageBox.Contents;
using RenviRel.Management.CarManagement;
using RenviRel.Management.CarManagement.Upgrading;
using RenviRel.Management.Statistics;
using RenviRel.Shop;
using RenviRel.Shop.VirtualProducts;
using RenviRel.Social.Services;
using RenviRel.Util;
using UnityEngine;
using ZalvaTor.Gui.Components;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using ZalvaTor.Tools;

/// <summary>
/// The game's data set, with blank placeholder art: cars, trailers, upgrades, boosts, products and missions as
/// assets (prefabs and ScriptableObjects), and the GUI prefabs the code instantiates.
/// </summary>
public static partial class GameScene
{
    /// <summary>
    /// Looked up once for every Product call; if ShopProduct has no non-public instance field named
    /// "id", this is null and the first Product call throws.
    /// </summary>
    static readonly FieldInfo productID = typeof(ShopProduct).GetField("id", BindingFlags.Instance | BindingFlags.NonPublic);

    /// <summary>
    /// The missions of the mission selection, one slot each in this order.
    /// </summary>
    static List<DerbyMission> careerMissions;

    static void BuildData()
    {
        // Emptied first, so running BuildData again leaves no keys from a previous run.
        values.Clear();
        // The prefab name is the key's last dot-separated segment with "Prefab" removed:
        // "GameOverMenu.PlayerProfileBar" becomes "PlayerProfileBar", and "RewardedAdButtonPrefab"
        // becomes "RewardedAdButton". The key itself is stored unchanged.
        foreach (var (field, type) in new[] { ("DefaultContent", typeof(DefaultMessageBoxContent)), ("RemoveAdsMessageBoxContent", typeof(RemoveAdsMessageBoxContent)),
            ("BuyCarMessageBoxContent", typeof(BuyCarMessageBoxContent)), ("XPRewardMessageBoxContent", typeof(XPRewardMessageBoxContent)),
            ("RewardedMessageBoxContent", typeof(BoostRewardedMessageBoxContent)), ("RewardedAdButtonPrefab", typeof(RewardedAdButton)),
            ("BoostSlotDisplayPrefab", typeof(BoostSlotDisplay)), ("BoostDisplayPrefab", typeof(BoostDisplay)), ("MultiplierTextEntryPrefab", typeof(MultiplierTextEntry)),
            ("PaywallTimer", typeof(PaywallTimer)), ("PageButtonPrefab", typeof(Button)), ("GameOverMenu.PlayerProfileBar", typeof(PlayerProfileBar)) })
            values[field] = Add(type, Host.CreatePrefab(field.Split('.').Last().Replace("Prefab", "")));
        // The button gets a child named "Price" that carries a TextMesh.
        var productButton = Prefab<Button>("ProductButton");
        Child(productButton.transform, "Price").AddComponent<TextMesh>();
        values["ProductButtonPrefab"] = productButton;
        values["BoostDisplaySlotTitles"] = Sprites(3);
        values["EndPositionSprites"] = Sprites(4);
        values["LevelRewards"] = new List<PlayerProfileManager.LevelReward> { new PlayerProfileManager.LevelReward { Level = 2, VC = 10 }, new PlayerProfileManager.LevelReward { Level = 5, VC = 25 } };
        values["GameServices"] = new List<GameService> { Host.CreatePrefab("GameCenter").AddComponent<GameCenterGameService>() };
        values["AdGameOver"] = Ad("gameover", SfAd.AdType.Interstitial);
        values["AdMoreGames"] = Ad("moregames", SfAd.AdType.MoreApps);

        // Upgrades, one category each; skins: the body's (Skins[SkinNumber - 1] of the car) and the wheels' materials.
        var upgrades = ScriptableObject.CreateInstance<CarUpgradeDatabase>();
        // In CarConfigurator's formula, a level of 1 multiplies the base value by one plus the
        // factor: with the default ArmorFactorPerLevel of 0.1, MaxHealth becomes 1.1 times its
        // base value.
        upgrades.Armor = new[] { Product<CarUpgrade>("ARMOR_1", "Armor plates", 500) };
        upgrades.Armor[0].Levels.Armor = 1;
        upgrades.Brakes = new[] { Product<CarUpgrade>("BRAKES_1", "Disc brakes", 400) };
        upgrades.Brakes[0].Levels.Brakes = 1;
        upgrades.Engine = new[] { Product<CarUpgrade>("ENGINE_1", "Turbo", 800) };
        upgrades.Engine[0].Levels.Engine = 1;
        // Only the engine upgrade sets HasPaywall in this data set.
        upgrades.Engine[0].HasPaywall = true;
        upgrades.Engine[0].PaywallSettings.InstallationDuration.Minutes = 2;
        upgrades.Engine[0].PaywallSettings.SkipPriceVC = 5;
        upgrades.Wheels = new[] { Product<CarUpgrade>("WHEELS_1", "Heavy tyres", 300) };
        upgrades.Wheels[0].Levels.Wheels = 1;
        // The same two Material objects are used by the body skin upgrades and, below, by the
        // visuals' Skins array, so the two cannot drift apart.
        var paint = new[] { new Material { name = "Factory paint" }, new Material { name = "Flames" } };
        upgrades.Skins = new[]
        {
            Skin("SKIN_BODY_1", "Factory paint", 0, paint[0], CarSkinTarget.Body, 1), Skin("SKIN_BODY_2", "Flames", 250, paint[1], CarSkinTarget.Body, 2),
            Skin("SKIN_WHEELS_1", "Steel rims", 0, new Material(), CarSkinTarget.Wheels, 1), Skin("SKIN_WHEELS_2", "Chrome rims", 200, new Material(), CarSkinTarget.Wheels, 2)
        };
        values["CarUpgradeDatabase"] = upgrades;
        // SKIN_BODY_1 has SkinNumber 1, which gives Skins[0], "Factory paint"; SKIN_BODY_2 has
        // number 2, which gives Skins[1], "Flames".
        values["AdvancedCarVisuals.Skins"] = paint;
        // Skins[0] and Skins[2] are the two skins priced at 0, one for the body and one for the
        // wheels.
        values["DefaultBodyUpgrade"] = upgrades.Skins[0];
        values["DefaultWheelsUpgrade"] = upgrades.Skins[2];
        values["TrailerPrefab"] = null;

        // Cars and trailers: each a vehicle prefab and a shop product with the same ID.
        var cars = ScriptableObject.CreateInstance<CarDatabase>();
        var carProducts = ScriptableObject.CreateInstance<ShopProductDatabase>();
        // Each car pairs with the product at the same position that has the same ID. TRUCK_001
        // keeps Product's default prices of 0, and it is also the car stored as DefaultUnlockedCar
        // below.
        cars.Cars = new List<AdvancedCar> { Vehicle("Red", "TRUCK_001", false), Vehicle("Blue", "TRUCK_002", false), Vehicle("Green", "TRUCK_003", false) };
        carProducts.Products = new List<ShopProduct> { Product<ShopProduct>("TRUCK_001", "Red Rammer"), Product<ShopProduct>("TRUCK_002", "Blue Bull", 5000, 50), Product<ShopProduct>("TRUCK_003", "Green Goliath", 12000, 120) };
        var trailers = ScriptableObject.CreateInstance<TrailerDatabase>();
        var trailerProducts = ScriptableObject.CreateInstance<ShopProductDatabase>();
        trailers.Trailers = new List<AdvancedCar> { Vehicle("Flatbed", "TRAILER_001", true), Vehicle("Tanker", "TRAILER_002", true) };
        trailerProducts.Products = new List<ShopProduct> { Product<ShopProduct>("TRAILER_001", "Flatbed"), Product<ShopProduct>("TRAILER_002", "Tanker", 3000, 30) };
        values["CarDatabase"] = cars;
        values["ProductDatabase"] = carProducts;
        values["TrailerDatabase"] = trailers;
        values["TrailerProductDatabase"] = trailerProducts;
        values["DefaultUnlockedCar"] = cars.Cars[0];

        var boosts = ScriptableObject.CreateInstance<CarBoostDatabase>();
        // Both boosts cost 0 dollars and are priced only in VC, at BoostShopMenu.BoostPrice.
        boosts.Boosts = new List<CarBoost> { Product<NitroBoost>("NITRO_001", "Nitro", 0, BoostShopMenu.BoostPrice), Product<ArmorBoost>("ARMOR_001", "Armor", 0, BoostShopMenu.BoostPrice) };
        values["CarBoostDatabase"] = boosts;

        // Store products (Sparrow has a purchase for each): a VC pack, and remove-ads with bonus dollars.
        var store = ScriptableObject.CreateInstance<VirtualProductDatabase>();
        var vcPack = Host.CreatePrefab("VCPack").AddComponent<CurrencyProduct>();
        vcPack.ID = "com.renvirel.vc100";
        vcPack.VCAmount = 100;
        // This object is both the second entry of store.Products and the value under
        // "RemoveAdsProduct", so both keys refer to the same object.
        var removeAds = Host.CreatePrefab("RemoveAds").AddComponent<CurrencyProduct>();
        removeAds.ID = "com.renvirel.removeads";
        removeAds.DollarAmount = 5000;
        removeAds.RemovesAds = true;
        store.Products = new List<VirtualProduct> { vcPack, removeAds };
        values["VirtualProductDatabase"] = store;
        values["RemoveAdsProduct"] = removeAds;

        // Only TrailerDerby uses a trailer. The endless mission is kept under its own key, outside
        // careerMissions.
        careerMissions = new List<DerbyMission> { Mission("Derby1", "Junkyard Derby", 3, false), Mission("Derby2", "Quarry Derby", 2, false), Mission("TrailerDerby", "Trailer Derby", 3, true) };
        values["EndlessMission"] = Mission("Endless", "Endless", 3, false);
    }

    /// <summary>
    /// Creates a prefab named by the ID and adds the product component. The ID is written through
    /// reflection, and the icon is a blank sprite. Prices left at their defaults are 0.
    /// </summary>
    static T Product<T>(string id, string name, int dollars = 0, int vc = 0) where T : ShopProduct
    {
        var product = Host.CreatePrefab(id).AddComponent<T>();
        productID.SetValue(product, id);
        product.Name = name;
        product.PriceDollars = dollars;
        product.PriceVC = vc;
        product.Icon = new Sprite();
        return product;
    }

    /// <summary>
    /// SkinNumber is 1-based. For body skins it selects the car's Skins[SkinNumber - 1].
    /// </summary>
    static CarUpgrade Skin(string id, string name, int dollars, Material skin, CarSkinTarget target, int number)
    {
        var upgrade = Product<CarUpgrade>(id, name, dollars);
        upgrade.Skin = skin;
        upgrade.SkinTarget = target;
        upgrade.SkinNumber = number;
        return upgrade;
    }

    static DerbyMission Mission(string id, string title, int opponents, bool useTrailer)
    {
        // The asset name and the ID get the same value, and every mission uses the level "Arena".
        var mission = ScriptableObject.CreateInstance<DerbyMission>();
        mission.name = mission.ID = id;
        mission.Title = title;
        mission.LevelName = "Arena";
        mission.Opponents = opponents;
        mission.UseTrailer = useTrailer;
        return mission;
    }

    static SfAd Ad(string placement, SfAd.AdType type)
    {
        // The prefab is named after the placement, for example "Ad_gameover".
        var ad = Host.CreatePrefab("Ad_" + placement).AddComponent<SfAd>();
        ad.placement = placement;
        ad.adType = type;
        return ad;
    }

    static Sprite[] Sprites(int count) => Enumerable.Range(0, count).Select(i => new Sprite()).ToArray();

    /// <summary>
    /// A derby car (six wheels, an exhaust with nitro flames, bumpers and a hinged hood) or a trailer (a joint to hitch
    /// it, no wheels or engine), as a prefab.
    /// </summary>
    static AdvancedCar Vehicle(string name, string id, bool trailer)
    {
        // Both kinds share the root setup: a rigidbody and a body box 2 by 1.5, which is 5 long
        // for a car and 3 long for a trailer. Only a trailer gets a ConfigurableJoint.
        var root = Host.CreatePrefab(name);
        root.layer = LayerMask.NameToLayer("Vehicles");
        root.AddComponent<Rigidbody>();
        var body = root.AddComponent<BoxCollider>();
        body.size = new Vector3(2f, 1.5f, trailer ? 3f : 5f);
        if (trailer)
            root.AddComponent<ConfigurableJoint>();

        var damage = (DerbyCarDamage)Add(typeof(DerbyCarDamage), root);
        // A single splitter covers the body box and keeps its default grid of 2 by 1 by 2
        // sections.
        damage.Colliders = new[] { new BoxColliderSplitter { BoxCollider = body } };
        // The bumpers and the hood are read from the damage component straight after Add, so they
        // must already be set or this loop throws.
        foreach (var part in new[] { damage.BumperFront, damage.BumperRear, damage.Hood })
            part.gameObject.AddComponent<BoxCollider>();
        // The hinge axis is local x, which runs across the box's 2 m width.
        damage.Hood.gameObject.AddComponent<HingePlaceholder>().Axis = Vector3.right;

        // Trailers get plain AdvancedCarVisuals and cars get DerbyCarVisuals. The DerbyCarVisuals
        // casts further down are only reached for cars.
        var visuals = (AdvancedCarVisuals)Add(trailer ? typeof(AdvancedCarVisuals) : typeof(DerbyCarVisuals), root);
        var mesh = Child(root.transform, "Body");
        mesh.AddComponent<MeshRenderer>();
        visuals.BodyMeshes = new[] { mesh.AddComponent<MeshFilter>() };
        visuals.BodyMeshes[0].sharedMesh = new Mesh();
        // A trailer returns here with an AdvancedCar component and no exhaust, audio, configurator
        // or wheels.
        if (trailer)
            return Identify((AdvancedCar)Add(typeof(AdvancedCar), root), id);

        var exhaust = Child(root.transform, "Exhaust");
        exhaust.AddComponent<BoxCollider>();
        // The same exhaust transform serves as a damage exhaust and as the intact emission root.
        // The broken root is a separate child.
        damage.Exhausts.Add(exhaust.transform);
        ((DerbyCarVisuals)visuals).ExhaustEmissionRoots = new[] { exhaust.transform };
        ((DerbyCarVisuals)visuals).ExhaustEmissionRootsBroken = new[] { Child(root.transform, "ExhaustBroken").transform };
        Add(typeof(AdvancedCarAudio), root);
        Add(typeof(CarConfigurator), root);
        var car = (AdvancedCar)Add(typeof(DerbyCar), root);
        for (var i = 0; i < 6; i++)
        {
            var anchor = Child(root.transform, "WheelAnchor" + i).transform;
            // Integer division pairs the wheels, with even indices on the left at x -1 and odd
            // ones on the right at x 1. i = 0 and 1 sit at z 1.8, i = 2 and 3 at z 0, and i = 4
            // and 5 at z -1.8. Car.UpdateSteering turns indices 0 and 1, so the front pair steers.
            anchor.localPosition = new Vector3(i % 2 == 0 ? -1f : 1f, -0.5f, 1.8f * (1 - i / 2));
            car.WheelAnchors.Add(anchor);
            // The colliders sit on their own "Wheel" children, not on the anchors. Car.SetupWheels
            // later gives each anchor a WheelData at the same index.
            car.WheelColliders.Add(Child(root.transform, "Wheel" + i).AddComponent<WheelCollider>());
        }
        return Identify(car, id);
    }

    static AdvancedCar Identify(AdvancedCar vehicle, string id)
    {
        // Returns the same vehicle, so the caller can set the ID and return in one expression.
        vehicle.ID = id;
        return vehicle;
    }
}
