using System;
using UnityEngine;

//---------------------------------------------------------------------------
// Class :   MonoBehaviourGod
//---------------------------------------------------------------------------
// top level MonoBehaviour class, holding common functions.
//---------------------------------------------------------------------------
namespace Core {
	/// <summary>
	/// Base component holding common lookup and colouring helpers for game controllers.
	/// </summary>
	public class MonoBehaviourGod : MonoBehaviour{
		//---------------------------------------------------------------------------
		// Function : Init
		//---------------------------------------------------------------------------
		// void init as entry point for each controller/MonoBehaviour class
		//---------------------------------------------------------------------------
		public virtual void Init() {}
		/// <summary>
		/// Optional entry point taking an untyped parameter; the base versions do nothing.
		/// </summary>
		public virtual void Init(object param) {}

		//---------------------------------------------------------------------------
		// Function : Awake
		//---------------------------------------------------------------------------
		// Called when the MonoBehaviour instance is being loaded
		//---------------------------------------------------------------------------
		protected virtual void Awake() {}


		//---------------------------------------------------------------------------
		// Function : Start
		//---------------------------------------------------------------------------
		// Entry point for MonoBehaviour
		//---------------------------------------------------------------------------
		protected virtual void Start() {
		}


		//---------------------------------------------------------------------------
		// Function : FindChild
		//---------------------------------------------------------------------------
		// Finds a child object by name
		//---------------------------------------------------------------------------
		public GameObject FindChild(string name) {
			// GetComponentsInChildren includes this object's own Transform and skips inactive
			// children, so a matching own name returns this object.
			Transform match = Array.Find( gameObject.GetComponentsInChildren<Transform>(), x => x.name == name );
			return match != null ? match.gameObject : null;
		}

		//---------------------------------------------------------------------------
		// Function : FindParent
		//---------------------------------------------------------------------------
		// Finds a parent object by name
		//---------------------------------------------------------------------------
		public GameObject FindParent(string name) {
			// The search starts at the direct parent, so this object's own name is never matched.
			var parent = transform.parent;
			while(parent != null) {
				if(parent.name == name)
					break;
				
				parent = parent.parent;
			}
			return parent != null ? parent.gameObject : null;
		}

		//---------------------------------------------------------------------------
		// Function : FindParent
		//---------------------------------------------------------------------------
		// Finds a parent object with the specified GetComponent<T> is a parent of
		//---------------------------------------------------------------------------
		public T FindParent<T>() where T : UnityEngine.Behaviour
		{
			// The search starts at the parent, so a T on this object itself is not returned; the
			// first and closest match wins.
			Transform parent = transform.parent;
			T result = null;
			while(parent != null) {
				result = parent.GetComponent<T>();
				if(result != null)
					break;
				
				parent = parent.parent;
			}
			return result;
		}

		protected void SetColor(Color color) {
			// Applies to this object and every active child that has a SpriteRenderer.
			Array.ForEach( gameObject.GetComponentsInChildren<SpriteRenderer>(), x => {
				x.color = color;
			});
		}

	}//<--- end of Class MonoBehaviourGod

}
