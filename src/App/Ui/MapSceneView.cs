/*
 * Scene view that exposes only the map's quit button.
 */
namespace App.Ui
{
    using Lib.Ui;
    using Lib.Ui.Comp;

    public class MapSceneView : UiSceneView
    {
		public CButton BtnQuit;
    }
}
