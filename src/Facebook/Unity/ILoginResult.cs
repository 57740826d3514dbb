/*
 * Login result carrying the AccessToken.
 */
namespace Facebook.Unity
{
	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}
}
