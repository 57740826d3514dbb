/*
 * Button panel: raises OnButtonPressed with an index, sets each button's active state and the
 * energy, and clears listeners.
 */
using System.Collections.Generic;

namespace App.WthOMat
{
	public interface IWthOMatController
	{
		event ButtonPressed OnButtonPressed;

		void SetButtonsStates(List<bool> active);
		void SetEnergy(int energy);

		void ClearListeners();
	}
}
