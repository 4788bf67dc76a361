/*
 * Menu that holds a skip button and attaches no handler itself.
 */
using UnityEngine;
using ZalvaTor.Gui.Menu;
using ZalvaTor.Gui.Components;

namespace RenviRel.Gui.Menus {
    public class CutsceneControlMenu : Menu {
        public Button ButtonSkip;
    }
}
