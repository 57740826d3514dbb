/*
 * Declares delegates for typed and untyped parameterless creation, and for calling a method on a
 * target with an argument array.
 */
using System.Reflection.Emit;
using System.Linq;
using Enumerable = System.Linq.Enumerable;
namespace Newtonsoft.Json.Utilities
{
	internal delegate T Creator<T>();

	public delegate object D1();

	internal delegate TResult MethodCall<T, TResult>(T target, params object[] args);
}
