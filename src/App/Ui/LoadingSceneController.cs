/*
 * Loading scene controller with no behaviour beyond UiSceneController.
 */
using Lib.Ui;

namespace App.Ui
{
    public class LoadingSceneController : UiSceneController
    {
    }
}
