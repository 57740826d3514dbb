/*
 * Three internal wrapper interfaces, one each for list, collection and dictionary, that expose
 * non-generic access and return the wrapped underlying object.
 */
using System.Collections.Generic;
using System.Collections;
namespace Newtonsoft.Json.Utilities
{
	internal interface IWrappedCollection : IList, ICollection, IEnumerable
	{
		object UnderlyingCollection { get; }
	}

	internal interface IWrappedList : IList, ICollection, IEnumerable
	{
		object UnderlyingList { get; }
	}

	internal interface IWrappedDictionary : IDictionary, ICollection, IEnumerable
	{
		object UnderlyingDictionary { get; }
	}
}
