/*
 * Tutorial action that shows or hides each named object found under the scene canvas, with no
 * "TopCanvas" fallback.
 */
using System.Collections.Generic;
using Lib.Ui;
using Lib.Vis;


namespace App.Tut
{
    public class ShowHideObjectsAction : TAction
    {
        private bool show;
        private List<string> objects;

        public ShowHideObjectsAction(List<string> objects, bool show)
        {
            this.objects = objects;
            this.show = show;
        }

        public override void Perform()
        {
            base.Perform();
            objects.ForEach((x) =>
            {
                // Names that are not found are skipped.
                var showObj = Root.Instance.UiManager.Env.SceneCanvas.gameObject.FindDeep(x);
                if (showObj != null)
                    showObj.SetActive(show);
            });
        }
    }
}
