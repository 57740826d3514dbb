/*
 * Maps a type to its serialization contract and declares a delegate that builds an object from a
 * params array.
 */
using System;
using Newtonsoft.Json.Utilities;

namespace Newtonsoft.Json.Serialization
{
	public interface IContractResolver
	{
		JsonContract ResolveContract(Type type);
	}

	public delegate object ObjectConstructor<T>(params object[] args);
}
