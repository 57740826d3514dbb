/*
 * Holds the card slots of one team panel on the versus screen, filled by index.
 */
namespace App.WthOMat
{
    using Lib.Ui;
    using App.Ui;
    using System.Collections.Generic;

    public class WthOMatVersusTeamController : Controller
    {
        public List<SlotController> Slots;
    }
}
