/*
 * Base class for tutorial steps, where each step names one menu type. OnMenuActivated records
 * whether the activated menu's exact type matches, and IsInCorrectContext reports that by default.
 * OnEnteredContext fetches that menu into Menu for GetMenu to cast, and OnLeftContext clears it.
 */
using ZalvaTor.Core;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menu;

namespace RenviRel.Management.Tutorial.Steps
{
public abstract class TutorialStep
{
	private string Scene;
	private System.Type MenuType;
	
	public abstract ZalvaTor.Gui.Components.GuiComponent[] GetInteractableComponents ();

	#region Setup
	
	public TutorialStep(System.Type menuType)
	{
		MenuType = menuType;
	}
	
	#endregion
	
	#region Properties
	
	protected TutorialManager TutorialManager
	{
		get { return Manager<TutorialManager>.Instance; }
	}
	
	public ZalvaTor.Gui.Menu.Menu Menu { get; protected set; }
	
	protected bool isInCorrectMenu { get; set; }
	#endregion
	
	#region Methods
	
	public virtual void Update()
	{
	}
	
	public virtual void OnMenuActivated(ZalvaTor.Gui.Menu.Menu menu)
	{
		// This is an exact type comparison, so a subclass of MenuType does not match.
		isInCorrectMenu = (menu != null && menu.GetType() == MenuType);
	}
	
	public virtual bool IsInCorrectContext()
	{
		return isInCorrectMenu;
	}
	
	public virtual void OnEnteredContext()
	{
		Menu = Manager<MenuManager>.Instance.GetMenu(MenuType);
	}
	
	public virtual void OnLeftContext()
	{
		Menu = null;
	}
	
	#endregion
	
	protected T GetMenu<T>() where T : ZalvaTor.Gui.Menu.Menu
	{
		// Yields null when Menu is unset or is not a T.
		return Menu as T;
	}
	
}
}
