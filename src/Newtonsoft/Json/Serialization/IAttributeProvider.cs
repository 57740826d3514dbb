/*
 * Declares get and set access to a value on a target object, and a lookup for a metadata class
 * type.
 */
using System;

namespace Newtonsoft.Json.Serialization
{
	public interface IValueProvider
	{
		void SetValue(object target, object value);

		object GetValue(object target);
	}

	internal interface IMetadataTypeAttribute
	{
		Type MetadataClassType { get; }
	}
}
