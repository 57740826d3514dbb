/*
 * Keeps named objects on a GameObject that survives scene loads; CreateInstance builds it. Awake
 * creates the list, and AddComponent runs Awake on an active object, so the methods work once
 * CreateInstance returns. Lookups scan the list linearly by name.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Core;

namespace Lib{

	public class PersistentData : MonoBehaviourGod, IPersistentData
	{

		[Serializable]
		private class InternalData {
			public string Name;
			public object Obj;
		}


		[SerializeField]
		private List<InternalData> internalData;

		protected override void Awake()
		{
			internalData = new List<InternalData>();
		}

		/// <summary>
		/// If the name already exists and overwrite is false, the stored value stays and obj is
		/// dropped. Names therefore never repeat in the list.
		/// </summary>
		public void PushData(string name, object obj, bool overwrite = false)
		{
			//find already exists. 
			InternalData foundData = internalData.Find( x => x.Name == name );

			// if yes, operate according to data.
			if(foundData != null)
			{
				if(overwrite)
				{
					foundData.Obj = obj;
				}
				else
				{
				}
			}
			else
			{
				//if no, just insert data.
				internalData.Add( new InternalData(){Name = name, Obj = obj} );
			}

		}

		/// <summary>
		/// Returns the value and removes its entry. A missing name gives null, the same result as a
		/// stored null.
		/// </summary>
		public object PopData(string name)
		{
			//find already exists. 
			int index = internalData.FindIndex( x => x.Name == name );
			object result = null;

			// if yes, operate according to data.
			if(index != -1)
			{
				result = internalData[index].Obj;
				internalData.RemoveAt( index );
			}

			return result;
		}

		public object GetData(string name)
		{
			//find already exists. 
			InternalData foundData = internalData.Find( x => x.Name == name );

			return foundData != null ? foundData.Obj : null;
		}

		public static PersistentData CreateInstance() {
			GameObject go = new GameObject("PersistentData");
			// This keeps the store alive across scene changes.
			DontDestroyOnLoad(go);
			return go.AddComponent<PersistentData>();
		}
	}
}
