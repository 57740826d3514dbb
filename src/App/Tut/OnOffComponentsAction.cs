/*
 * Tutorial action that enables or disables specific interactive parts on named objects. Each
 * dictionary key names an object, found under the scene canvas with a "TopCanvas" fallback in UI
 * mode, under the named parent in scene mode, or by a global GameObject.Find when no parent name
 * is given. Its value maps component kinds to the enabled state to set. The changes stay in place
 * after Perform returns.
 */
using UnityEngine;
using System.Collections.Generic;
using Lib.Ui;
using Lib.Ui.Comp;
using Lib.Vis;
using UnityEngine.UI;


namespace App.Tut
{
    public class OnOffComponentsAction : TAction
    {
        /// <summary>
        /// Kinds of parts that can be switched, each handled by one branch in Perform.
        /// </summary>
        public enum ComponentType
        {
            DRAG_COMP,
            DROP_COMP,
            INPUT_FIELD,
            SPRITE_BUTTON,
            MISSION_BUTTON,
            BATTLE_BUTTON
        }

        /// <summary>
        /// Object name mapped to component kind and the enabled flag to apply.
        /// </summary>
        private Dictionary<string, Dictionary<ComponentType, bool>> objects;

        private bool isUI;
        /// <summary>
        /// Parent name for scene mode; empty means the object is found by name across the whole
        /// scene.
        /// </summary>
        private string objectParrent;

        public OnOffComponentsAction(Dictionary<string, Dictionary<ComponentType, bool>> objects, bool isUI = true, string objParrent = "")
        {
            this.objects = objects;
            this.isUI = isUI;
            this.objectParrent = objParrent;
        }

        public override void Perform()
        {
            base.Perform();
            foreach (var entry in objects)
            {
                GameObject objComponent = null;
                if (isUI)
                {
                    // Same lookup order as HighlightAction: scene canvas first, then "TopCanvas".
                    objComponent = Root.Instance.UiManager.Env.SceneCanvas.gameObject.FindDeep(entry.Key);
                    if (objComponent == null)
                    {

                        GameObject TopCanvas = GameObject.Find("TopCanvas");
                        objComponent = TopCanvas.FindDeep(entry.Key);
                    }
                }
                else
                if (!string.IsNullOrEmpty(objectParrent))
                {
                    GameObject parentObject = GameObject.Find(objectParrent);
                    objComponent = parentObject.FindDeep(entry.Key);
                }
                else
                    objComponent = GameObject.Find(entry.Key);

                // Each kind listed for an object is applied independently.
                foreach (var comp in entry.Value)
                {
                    if (comp.Key == ComponentType.DRAG_COMP)
                    {
                        // Drag and drop components are searched in children including inactive
                        // ones, so they can be switched while hidden.
                        var dragComponent = objComponent.GetComponentInChildren<DragComponent>(true);
                        if (dragComponent != null)
                            dragComponent.enabled = comp.Value;
                    }
                    else if (comp.Key == ComponentType.DROP_COMP)
                    {
                        var dropComponent = objComponent.GetComponentInChildren<DropComponent>(true);
                        if (dropComponent != null)
                            dropComponent.enabled = comp.Value;
                    }
                    else if (comp.Key == ComponentType.INPUT_FIELD)
                    {
                        // Input fields and sprite buttons are read from the object itself, not its
                        // children.
                        var inputField = objComponent.GetComponent<InputField>();
                        if (inputField != null)
                            inputField.enabled = comp.Value;
                    }
                    else if (comp.Key == ComponentType.SPRITE_BUTTON)
                    {
                        var spriteButton = objComponent.GetComponent<App.Vis.SpriteButton>();
                        if (spriteButton != null)
                            spriteButton.Enabled = comp.Value;
                    }
                    else if (comp.Key == ComponentType.MISSION_BUTTON)
                    {
                        // Every CircleCollider2D in the object's active children is switched.
                        var btnCollider = objComponent.transform.GetComponentsInChildren<CircleCollider2D>();
                        for (int i = 0; i < btnCollider.Length; i++)
                        {
                            btnCollider[i].enabled = comp.Value;
                        }
                    }
                    else if (comp.Key == ComponentType.BATTLE_BUTTON)
                    {
                        // This branch switches the whole object's active state and skips an object
                        // that was not found.
                        if (objComponent != null)
                            objComponent.SetActive(comp.Value);
                    }
                }
            }
        }
    }
}
