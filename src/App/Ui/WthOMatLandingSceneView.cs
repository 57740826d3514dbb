/*
 * Scene view for the landing scene, with no members of its own.
 */
namespace App.Ui {
    using Lib.Ui;
    using Lib.Ui.Comp;
	using Lib;

    public class WthOMatLandingSceneView : UiSceneView {
    }
}
