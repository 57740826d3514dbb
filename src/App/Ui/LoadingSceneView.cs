/*
 * Loading scene view with no behaviour beyond UiSceneView.
 */
using Lib.Ui;

namespace App.Ui
{
    public class LoadingSceneView : UiSceneView
    {
    }
}
