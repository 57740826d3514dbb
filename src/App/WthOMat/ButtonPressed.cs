/*
 * Callback signature that carries the index of the pressed button.
 */
namespace App.WthOMat
{
	public delegate void ButtonPressed(int index);
}
