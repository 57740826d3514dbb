/*
 * A main frame button whose Id is its GameObject name and which passes clicks on its CButton to
 * registered callbacks. Select swaps the sprite on every call. The extender's animation and width
 * change runs only on the first call or when the state flips. The interactable flag is separate
 * from the CButton: a non-interactable button is only greyed out and still fires its callbacks.
 */
using System;
using UnityEngine;

namespace Lib.Ui
{
	public class MainFrameButton : MonoBehaviour
	{
		#region MainFrameButton implementation

		[SerializeField]
		private Comp.CButton button;
		
		[SerializeField]
		private Sprite selectedSprite;

		private Animation animation;
		private Sprite normalSprite;
		private MainFrameButtonExtender buttonExtender;
		private UnityEngine.UI.LayoutElement layoutElement;

		public bool Selected
		{
			get
			{
				return selected;
			}
		}

		public Animation Animation
		{
			get
			{
				return animation;
			}
		}

		public UnityEngine.UI.LayoutElement LayoutElement
		{
			get
			{
				return layoutElement;
			}
		}

		public string Id 
		{
			get
			{
				return name;
			}
		}
		
		private void Awake() 
		{
            interactableFlag = true;
            normalSprite = button.image.sprite;
			buttonExtender = GetComponent<MainFrameButtonExtender>();
			animation = GetComponent<Animation>();
			layoutElement = GetComponent<UnityEngine.UI.LayoutElement>();
			// A MainFrameButtonExtender must be present. Init lets it find this button, whose
			// Animation and LayoutElement it uses when selecting.
			buttonExtender.Init();
			button.onClick.AddListener( OnClick );
		}

		private bool selected;

		public void Select( bool select ) 
		{
			this.button.image.sprite = select ? selectedSprite : normalSprite;
			// Example: a first Select(false) still plays the down animation and resets the width,
			// although selected was already false.
			if( !initialized || select != selected ) 
			{
				if( buttonExtender != null ) 
				{
					buttonExtender.Select( select );
				}
				initialized = true;
			}
			selected = select;
		}

		public Action<MainFrameButton> OnClickAction;

		public void RegisterCallback( Action<MainFrameButton> callback )
		{
			OnClickAction += callback;	
		}

		public void UnregisterCallback( Action<MainFrameButton> callback )
		{
			OnClickAction -= callback;
		}

		private bool interactableFlag;

		public bool Interactable
		{
			get
			{
				return interactableFlag;
			}
		}

		public void SetInteractable( bool state )
		{
			interactableFlag = state;
			button.SetGrayscale( state ? 0 : 1 );
		}

		private void OnClick( ) 
		{
			if( OnClickAction != null ) 
			{
				OnClickAction( this );
			}
		}

		private bool initialized;

		#endregion
	}
}
