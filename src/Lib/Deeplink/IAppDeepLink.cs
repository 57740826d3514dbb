/*
 * Registers commands under base URIs; LinkTo follows a URI and returns a flag, and commands run
 * with string parameters.
 */
using System.Collections.Generic;

namespace Lib.Deeplink
{
    public interface IAppDeepLink
    {
        bool LinkTo(string uri);

        void AddCommand(string baseUri, ILinkCommand command);
    }

    public interface ILinkCommand
    {
        void Execute(Dictionary<string, string> param);
    }
}
