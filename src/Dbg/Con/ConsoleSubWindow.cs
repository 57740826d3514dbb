/*
 * Base component for one page of the debug console. The owning window calls Init with its own
 * rectangle, which is stored before the OnInit hook runs. Subclasses draw in OnDraw and refresh in
 * UpdateData.
 */
using App;
using UnityEngine;
using Lib;

namespace Dbg.Con
{
    public class ConsoleSubWindow : MonoBehaviour
    {
        public IDataProvider DataProvider
        {
            get
            {
                return dataProvider;
            }

            // Every assignment calls UpdateData, including one that repeats the current value or
            // sets null.
            set
            {
                dataProvider = value;
                UpdateData ();
            }
        }

        public bool IsVisible {get;set;}

        /// <summary>
        /// The owner's rectangle, available to subclasses from OnInit on.
        /// </summary>
        protected Rect ParentRect {get; private set;}
        public string Name;
        public Vector2 Size;

        private IDataProvider dataProvider;

        public virtual void OnDraw(int id)
        {
        }

        public void Init(Rect parentRec)
        {
            ParentRect = parentRec;
            OnInit();
        }

        protected virtual void OnInit ()
        {

        }

        protected virtual void UpdateData()
        {
        }
    }
}
