/*
 * Declares internal XML node abstractions for declarations and elements, built on IXmlNode, plus
 * the public date-time serialization mode enum.
 */
using System;
using System.Xml.Serialization;

using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Utilities;

namespace Newtonsoft.Json.Converters
{
    internal interface IXmlDeclaration : IXmlNode
	{
		string Version { get; }

		string Encoding { get; set; }

		string Standalone { get; set; }
	}

	internal interface IXmlElement : IXmlNode
	{
		void SetAttributeNode(IXmlNode attribute);

		string GetPrefixOfNamespace(string namespaceURI);
	}

	/// <summary>
	/// Values follow declaration order from 0, so Local is 0 and RoundtripKind is 3.
	/// </summary>
	public enum JsonDateTimeSerializationMode
	{
		Local,
		Utc,
		Unspecified,
		RoundtripKind
	}

}
