/*
 * Empty PvE panel view type that adds nothing to MainFrameMiddleView.
 */
using Lib.Ui;

namespace App.Ui
{
    public class PveContentView : MainFrameMiddleView
    {
    }
}
