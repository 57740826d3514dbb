/*
 * Switches which boss title text is visible under a text container, and can add a sorting-layer
 * component.
 */
using UnityEngine;

using Core;
using Lib.Vis;
using SortingLayer = Lib.Vis.SortingLayer;

namespace App.Vis
{
	public class BossIntroController : MonoBehaviourGod
	{
		[SerializeField]
		private GameObject textContainer;

		public void Set( string bossId )
		{
			string goName = bossId + "Text";
			// Passing true includes inactive children, so a text hidden by an earlier call can be
			// shown again; if no child is named bossId plus "Text", every text ends up hidden.
			TextMesh[] texts = textContainer.GetComponentsInChildren<TextMesh>( true );
			foreach( TextMesh go in texts )
			{
				go.gameObject.SetActive( go.gameObject.name == goName );
			}
		}

		public void SetToSortingLayer( string layerName )
		{
			SortingLayer sl = GetComponent<SortingLayer>();
			if ( sl == null )
			{
				sl = gameObject.AddComponent<SortingLayer>();
				sl.ApplySortingLayer( layerName );
			}
		}
	}
}
