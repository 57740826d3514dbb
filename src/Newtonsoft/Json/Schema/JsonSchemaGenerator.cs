/*
 * Declares how an undefined schema id is filled and the delegate type for validation event
 * handlers.
 */
using System.Xml.Serialization;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

using Newtonsoft.Json.Utilities;
namespace Newtonsoft.Json.Schema
{
	public enum UndefinedSchemaIdHandling
	{
		None,
		UseTypeName,
		UseAssemblyQualifiedName
	}

	public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
}
