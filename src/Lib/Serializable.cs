/*
 * Round-trips an object through a string: Serialize writes it and Init rebuilds it from that
 * string.
 */
namespace Lib
{
	public interface Serializable
	{
		string Serialize ();
		void Init (string data);
	}
}
