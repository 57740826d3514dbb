/*
 * Share result carrying the id of the post.
 */
namespace Facebook.Unity
{
	public interface IShareResult : IResult
	{			
		string PostId { get; }
	}
}
