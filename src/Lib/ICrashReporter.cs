/*
 * Starts crash reporting with a project id and an optional version and user id.
 */
namespace Lib
{
	public interface ICrashReporter
	{
		void Init (string projectId, string version = "", string userId = "");
	}
}
