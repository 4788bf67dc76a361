using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RenviRel.Ads;
using RenviRel.Gameplay.GameModes.Derby;
using RenviRel.Gui.Menus;
using RenviRel.Gui.Menus.BoostShop;
using RenviRel.Gui.Menus.Garage;
using RenviRel.Gui.Menus.Garage.Components;
using RenviRel.Gui.Menus.GameModes.Endless;
using RenviRel.Gui.Menus.MessageBox.Contents;
using RenviRel.Gui.Menus.Shop;
using RenviRel.Gui.MessageBox;
using RenviRel.Management;
using RenviRel.Management.Statistics;
using RenviRel.Management.Tutorial;
using RenviRel.Shop;
using RenviRel.Shop.VirtualProducts;
using RenviRel.Social;
using UnityEngine;
using ZalvaTor.Audio;
using ZalvaTor.Core;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menu;
using ZalvaTor.Props.Vehicles.BaseVehicle;
using Object = UnityEngine.Object;

/// <summary>
/// Unity's part of the game: the main-menu scene ("Sparrow" and the persistent "Core" with the managers, the menus and
/// a small data set) and, for a mission's level, the derby arena, built as the scene files would hold them.
/// </summary>
public static partial class GameScene
{
    const string MainMenu = "MainMenu";

    /// <summary>
    /// The fields the scene sets by hand, by "Type.Field" or "Field"; Fill gives the others what the loader would.
    /// </summary>
    static readonly Dictionary<string, object> values = new Dictionary<string, object>();

    /// <summary>
    /// Component types a scene refers to but never holds inline: without a value such a field stays empty.
    /// </summary>
    static readonly Type[] assets = { typeof(Menu), typeof(MessageBoxContent), typeof(ShopProduct), typeof(VirtualProduct), typeof(Vehicle), typeof(SfAd) };

    /// <summary>
    /// Defines the project's layers and loads the main menu; its Start runs in the next frame.
    /// </summary>
    public static void Load()
    {
        string[] layers = { "Vehicles", "VehicleIgnore", "Props", "IgnoreDamage", "GUI" };
        for (var i = 0; i < layers.Length; i++)
            Host.DefineLayer(8 + i, layers[i]);
        Host.SceneBuilder = Build;
        Application.LoadLevel(MainMenu);
    }

    public static void Run(float seconds) => Host.RunSeconds(seconds);

    /// <summary>
    /// The first active GuiComponent whose GameObject has that name, or null.
    /// </summary>
    public static GuiComponent Find(string name)
    {
        // "Buy#2" is the second active component named Buy (clones share their prefab's name).
        var parts = name.Split('#');
        var nth = parts.Length > 1 && int.TryParse(parts[1], out var n) ? n : 1;
        return Object.FindObjectsOfType<GuiComponent>().Where(c => c.name == parts[0]).Skip(nth - 1).FirstOrDefault();
    }

    /// <summary>
    /// Presses it through GuiManager, so the tutorial's blockade and an open message box apply; false when nothing by
    /// that name takes the press. An exception from the game is logged, as Unity does.
    /// </summary>
    public static bool Press(string name)
    {
        var component = Find(name);
        try
        {
            return component != null && Manager<GuiManager>.Instance.Press(component);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return true;
        }
    }

    static void Build(string level)
    {
        if (level != MainMenu)
            BuildArena();
        else if (Manager<AwesomeCore>.Instance == null)
        {
            // Loaded again, the scene's Core and Sparrow would give way to the kept ones.
            BuildData();
            BuildSparrow();
            BuildCore();
        }
    }

    static void BuildSparrow()
    {
        var root = new GameObject("Sparrow");
        root.SetActive(false);
        var sparrow = root.AddComponent<Sparrow>();
        sparrow.androidStore = Sparrow.AndroidStore.GooglePlay;
        sparrow.adPlacements = new[] { "gameover=super?tp=Interstitial", "moregames=super?tp=MoreApps" };
        var integrations = Child(root.transform, "integrations");
        integrations.AddComponent<SfBillerConfig>()._googleBiller = SfBillerConfig.enBillers.UNIBILL;
        Child(integrations.transform, "supersonic").AddComponent<SfSupersonicConfig>();
        foreach (CurrencyProduct product in ((VirtualProductDatabase)values["VirtualProductDatabase"]).Products)
        {
            var purchase = Child(root.transform, product.ID).AddComponent<SfPurchase>();
            purchase._id = product.ID;
            purchase._isCurrency = product.VCAmount > 0;
            purchase._amount = product.VCAmount;
            purchase._consumable = !product.RemovesAds;
        }
        root.SetActive(true);
    }

    static void BuildCore()
    {
        var core = new GameObject("Core") { layer = LayerMask.NameToLayer("GUI") };
        core.SetActive(false);
        var root = (AwesomeCore)Add(typeof(AwesomeCore), core);
        foreach (var type in new[] { typeof(PlayerProfileManager), typeof(ShopManager), typeof(GarageManager), typeof(AdManager), typeof(GameServiceManager),
            typeof(AudioManager), typeof(GameModeManager), typeof(GuiManager), typeof(MessageBox), typeof(TutorialManager) })
            Add(type, Child(core.transform, type.Name));

        var menuManager = Add<MenuManager>(root, "MenuManager");
        var menus = menuManager.MenuTransform;
        values["OcMainMenu.PlayerProfileBar"] = Add<PlayerProfileBar>(menus, "PlayerProfileBar");
        var main = Menu<OcMainMenu>(menus);
        var missions = Menu<MissionSelectMenu>(menus);
        foreach (var type in new[] { typeof(CarSelectionMenu), typeof(TrailerSelectionMenu), typeof(CarUpgradeMenu), typeof(BoostShopMenu), typeof(ShopMenu),
            typeof(OcPauseMenu), typeof(GameOverCauseMenu), typeof(EndPositionMenu), typeof(GeneralGameOverMenu), typeof(EndlessGameOverMenu),
            typeof(EndlessWaveResultMenu), typeof(EndlessTutorialMenu) })
            Menu(type, menus);
        menuManager.StartMenu = main;
        menuManager.PauseMenu = menuManager.GetMenu<OcPauseMenu>();

        // The lists and arrays whose entries the scene holds.
        main.TouchInputModeSelector.gameObject.SetActive(false);
        main.TouchInputModeSelector.ModeButtons = new[] { Add<Button>(main.TouchInputModeSelector, "TouchMode1"), Add<Button>(main.TouchInputModeSelector, "TouchMode2") };
        Add<PlayerProfileBarSmall>(main.SmallPlayerProfileBarRoot, "PlayerProfileBarSmall");
        missions.MissionSlots = careerMissions.Select(mission =>
        {
            var slot = Add<MissionSlot>(missions, mission.ID);
            slot.Mission = mission;
            return slot;
        }).ToList();
        menuManager.GetMenu<GameOverCauseMenu>().CauseRearWheelsGone.gameObject.SetActive(false);
        var tutorialPages = new[] { "Survive each wave.", "Wreck the others for money.", "Each wave adds to your score." };
        for (var i = 0; i < tutorialPages.Length; i++)
        {
            var page = Add<TextMesh>(menuManager.GetMenu<EndlessTutorialMenu>().TextsRoot, "Page" + (i + 1));
            page.text = tutorialPages[i];
            page.gameObject.SetActive(false);
        }
        foreach (var stats in core.GetComponentsInChildren<CarStatsDisplay>(true))
        {
            stats.Bars = Enumerable.Range(0, 4).Select(i => Add<SegmentedBar>(stats, "Bar" + i)).ToArray();
            stats.PreviewBars = Enumerable.Range(0, 4).Select(i => Add<SegmentedBar>(stats, "PreviewBar" + i)).ToArray();
        }
        var upgrades = core.GetComponentInChildren<CarUpgradeSelector>(true);
        upgrades.BuyBox.Displays = new[] { (BuyBox.BuyBoxDisplay)Create(typeof(BuyBox.BuyBoxDisplay), upgrades.BuyBox.gameObject, "Display") };
        upgrades.ButtonRootGroups = new[] { upgrades.ArmorUpgrades, upgrades.BrakeUpgrades, upgrades.EngineUpgrades, upgrades.WheelUpgrades, upgrades.SkinUpgrades }
            .Select(group => new UpgradeGroup { Name = group.name, Transforms = new List<Transform> { group }, TimerRoot = group }).ToList();
        // A price box entry's price and button sit under its root, which hides them together.
        foreach (var entry in core.GetComponentsInChildren<PriceBox>(true).SelectMany(box => new[] { box.BoxCoins, box.BoxVC }))
            entry.Button.transform.parent = entry.TextMesh.transform.parent = entry.Root;
        core.SetActive(true);
    }

    /// <summary>
    /// A derby level: the arena with its game mode and four spawn points.
    /// </summary>
    static void BuildArena()
    {
        var arena = new GameObject("Arena");
        arena.SetActive(false);
        arena.AddComponent<DerbyGameMode>().SpawnPoints = Enumerable.Range(0, 4).Select(i =>
        {
            var point = Child(arena.transform, "SpawnPoint" + i).transform;
            point.localPosition = new Vector3(i % 2 * 30f - 15f, 0f, i / 2 * 30f - 15f);
            return point;
        }).ToArray();
        arena.SetActive(true);
    }

    static Menu Menu(Type type, Transform menus)
    {
        var menu = (Menu)Add(type, Child(menus, type.Name));
        menu.gameObject.SetActive(false);
        return menu;
    }

    static T Menu<T>(Transform menus) where T : Menu => (T)Menu(typeof(T), menus);

    static T Add<T>(Component parent, string name) where T : Component => (T)Add(typeof(T), Child(parent.transform, name));

    static T Prefab<T>(string name) where T : Component => (T)Add(typeof(T), Host.CreatePrefab(name));

    static GameObject Child(Transform parent, string name)
    {
        var child = new GameObject(name) { layer = parent.gameObject.layer };
        child.transform.parent = parent;
        child.transform.localPosition = Vector3.zero;
        return child;
    }

    /// <summary>
    /// Adds the component (a GUI widget with its sprite) and sets its serialized fields as the scene holds them.
    /// </summary>
    static Component Add(Type type, GameObject go)
    {
        if (typeof(GuiComponent).IsAssignableFrom(type) && go.GetComponent<SpriteRenderer>() == null)
            go.AddComponent<SpriteRenderer>();
        var component = go.AddComponent(type);
        Fill(component, go, "");
        return component;
    }

    /// <summary>
    /// Sets each serialized field of target from the hand-set values, else (when empty) as the loader would: a child
    /// object named after the field (without its "Button" prefix) for a widget, blank art, an empty list or array.
    /// </summary>
    static void Fill(object target, GameObject owner, string prefix)
    {
        for (var type = target.GetType(); type != typeof(object) && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)) || !field.IsPublic && !field.IsDefined(typeof(SerializeField)))
                    continue;
                var name = field.Name.StartsWith("button", StringComparison.OrdinalIgnoreCase) && field.Name.Length > 6 ? field.Name.Substring(6) : field.Name;
                if (values.TryGetValue(type.Name + "." + field.Name, out var value) || values.TryGetValue(field.Name, out value))
                    field.SetValue(target, value);
                else if (field.GetValue(target) == null)
                    field.SetValue(target, Create(field.FieldType, owner, prefix + name));
            }
        }
    }

    static object Create(Type type, GameObject owner, string name)
    {
        if (type == typeof(Sprite) || type == typeof(Material) || type == typeof(AudioClip))
            return Activator.CreateInstance(type);
        if (type == typeof(GameObject))
            return Child(owner.transform, name);
        if (type == typeof(Transform))
            return Child(owner.transform, name).transform;
        if (type.IsArray)
            return Array.CreateInstance(type.GetElementType(), 0);
        if (typeof(IList).IsAssignableFrom(type))
            return Activator.CreateInstance(type);
        if (typeof(Component).IsAssignableFrom(type))
            return type.IsAbstract || assets.Any(asset => asset.IsAssignableFrom(type)) ? null : Add(type, Child(owner.transform, name));
        if (!type.IsClass || !type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(object).Assembly)
            return null;
        var value = Activator.CreateInstance(type);
        Fill(value, owner, name);
        return value;
    }
}
