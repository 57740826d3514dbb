/*
 * A response type with no fields, used where a reply's contents are not read.
 */
namespace App.Net.Api {
    public class EmptyResponse : ActionResponse {
    }
}
