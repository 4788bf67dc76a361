namespace RenviRel.Gui.Menus.MessageBox { public abstract class MessageBox : global::RenviRel.Gui.MessageBox.MessageBox {} }
