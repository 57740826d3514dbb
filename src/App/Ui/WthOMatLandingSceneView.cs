namespace App.Ui {
    using Lib.Ui;
    using Lib.Ui.Comp;
	using Lib;
	using App.Anal;

    public class WthOMatLandingSceneView : UiSceneView {
    }
}
