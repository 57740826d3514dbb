/*
 * Declares the empty PartDef type, which has no members or behaviour.
 */
namespace App.Tut {

	public class PartDef {
	}
}
