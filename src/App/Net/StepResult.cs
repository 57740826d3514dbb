/*
 * An immutable boot step outcome holding a success flag, a message and a code, all set only in the
 * constructor.
 */
using App.Db;

namespace App.Net {
    public class StepResult {
        public StepResult(bool success, string message, int code)
        {
            IsOk = success;
            Message = message;
            Code = code;
        }

        public bool IsOk { get;private set; }

        public string Message { get; private set; }

        public int Code { get; private set; }
    }
}
