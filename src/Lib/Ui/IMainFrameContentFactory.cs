/*
 * Builds the main frame's middle controller for a named piece of content.
 */
namespace Lib.Ui
{
    public interface IMainFrameContentFactory
    {
        MainFrameMiddleController CreateContent(string name);
    }
}
