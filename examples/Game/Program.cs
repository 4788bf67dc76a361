/*
 * Main loads the scene, runs one second and prints, then handles each input line as a GUI press, a
 * one-frame key or a plain wait, printing again after each. Print keeps no state of its own: each
 * call rereads the managers for the active menu, message box, profile bars, tutorial tooltip,
 * derby and pressable widgets. Pressable names carry the same "#n" numbering that GameScene.Find
 * reads.
 */
using System;
using System.Linq;
using RenviRel.Gameplay.GameModes.Derby;
using RenviRel.Gui.Menus;
using RenviRel.Gui.MessageBox;
using RenviRel.Management.Tutorial;
using UnityEngine;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menu;
using Object = UnityEngine.Object;

// The game's start: loads the main menu (GameScene), runs the frame loop and reads standard input. Each line names a
// GUI object to press (Name#2: the second of that name), or a key to hold for a frame (e.g. Escape, the back button),
// after which 0.1 s runs; an empty line runs one more second. After each line the game's log is followed by what the
// screen shows.
static class Program
{
    static void Main()
    {
        GameScene.Load();
        GameScene.Run(1f);
        Print();
        string line;
        // ReadLine returns null at the end of input, which also ends the loop.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            Console.WriteLine("> " + line);
            var found = GameScene.Find(line);
            if (line.Length == 0)
            {
                GameScene.Run(1f);
            }
            else
            {
                // A line counts as a key only when no active widget has that name, so a widget
                // wins over a key of the same name; the enum match is case-sensitive, so "escape"
                // is not a key.
                if (found == null && Enum.GetNames(typeof(KeyCode)).Contains(line))
                {
                    var key = Enum.Parse<KeyCode>(line);
                    // The key stays down for exactly one frame, then is released before the 0.1 s
                    // run.
                    Host.PressKey(key);
                    Host.RunFrame();
                    Host.ReleaseKey(key);
                }
                else if (!GameScene.Press(line))
                {
                    // A found widget that refuses the press was turned down by GuiManager (the
                    // tutorial's blockade or an open message box). Press returns true after a
                    // logged exception, so that case prints nothing here.
                    Console.WriteLine(found == null ? "  (nothing active is named " + line + ")" : "  (" + line + " takes no press now)");
                }
                GameScene.Run(0.1f);
            }
            Print();
        }
    }

    static void Print()
    {
        var menu = Manager<MenuManager>.Instance.ActiveMenu;
        // Only active renderers whose name starts with "Header" are listed, e.g. " (HeaderShop)".
        var headers = menu == null ? "" : string.Concat(menu.GetComponentsInChildren<SpriteRenderer>().Where(r => r.name.StartsWith("Header")).Select(r => " (" + r.name + ")"));
        Console.WriteLine("  menu: " + (menu != null ? menu.name : "none") + headers);
        var box = MessageBox.Instance;
        if (box.IsActive)
            Console.WriteLine("  message box: " + string.Join(" | ", box.GetComponentsInChildren<TextMesh>().Where(t => t.text.Length > 0).Select(t => t.text.Replace("\n", " "))));
        // Both bar kinds are reduced to an (XP, money, VC) triple of text meshes, so one line
        // format serves both.
        foreach (var (xp, dollars, vc) in Object.FindObjectsOfType<PlayerProfileBar>().Select(b => (b.TextXP, b.TextMoney, b.TextGears))
            .Concat(Object.FindObjectsOfType<PlayerProfileBarSmall>().Select(b => (b.TextXP, b.TextCoins, b.TextVC))))
            Console.WriteLine("  profile bar: level " + xp.text + ", " + dollars.text + " dollars, " + vc.text + " VC");
        var tooltip = Manager<TutorialManager>.Instance.ToolTipText;
        if (tooltip.Length > 0)
            Console.WriteLine("  tooltip: " + tooltip.Replace("\n", " "));
        if (Manager<GameModeManager>.Instance.GameMode is DerbyGameMode derby && derby.PlayerCar != null)
        {
            // Counted as hitched only when the first ConfigurableJoint under the player's car
            // connects to that car's own Rigidbody.
            var trailer = derby.PlayerCar.GetComponentInChildren<ConfigurableJoint>();
            Console.WriteLine("  derby: " + string.Join(", ", derby.SpawnedCars.Select(car => Plain(car.name) + (car.VehicleDamage.IsBroken ? " (wrecked)" : "")))
                + "; countdown " + (derby.IsCountdownFinished ? "over" : "running")
                + (trailer != null && trailer.connectedBody == derby.PlayerCar.GetComponent<Rigidbody>() ? "; " + Plain(trailer.name) + " hitched to " + Plain(derby.PlayerCar.name) : "")
                + (derby.HasFinished ? "; finished, player's place " + derby.FindPositionInRankings(derby.PlayerCar) : ""));
        }
        var gui = Manager<GuiManager>.Instance;
        var active = Object.FindObjectsOfType<GuiComponent>();
        // Duplicates are numbered by their position among all active widgets of that name,
        // interactable or not: two "Buy" widgets print as Buy#1 and Buy#2.
        Console.WriteLine("  pressable: " + string.Join(", ", active.Where(gui.IsInteractable).Select(c =>
        {
            var same = active.Where(x => x.name == c.name).ToList();
            return same.Count > 1 ? c.name + "#" + (same.IndexOf(c) + 1) : c.name;
        })));
    }

    /// <summary>
    /// "Truck(Clone)" becomes "Truck".
    /// </summary>
    static string Plain(string name) => name.Replace("(Clone)", "");
}
