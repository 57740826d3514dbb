/*
 * Receives the selected main frame button together with its frame controller.
 */
namespace Lib.Ui
{
    public interface IMainFrameHandler
    {
        void OnMainButtonSelected(MainFrameButton button, MainFrameController mainFrameController);
    }
}
