/*
 * Decides, for a given session, whether the asset server may be contacted.
 */
using App.Net;

namespace App.Res.Ab
{
    public interface IAssetBundlesCondition
    {
        bool CanContactAssetServer(Session session);
    }
}
