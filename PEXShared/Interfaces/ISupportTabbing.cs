using System.Windows.Forms;

namespace PEXShared.Interfaces
{
	/// <summary>
	/// Keyboard focus contract of a form's controls. A false result means the control cannot move
	/// any further itself, so the form moves focus to another control.
	/// </summary>
	public interface ISupportTabbing
	{
		bool MoveUp();
		bool MoveDown();
		bool MoveLeft(bool bRocker);
		bool MoveRight(bool bRocker);
		bool Action();
		bool SetFocus();
		bool LoseFocus();
		bool HandleKey(KeyEventArgs e);
	}
}
